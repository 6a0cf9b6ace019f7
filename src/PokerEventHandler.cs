using System;
using System.Collections.Generic;

/// <summary>
/// Static relay between the poker room and the rest of the game (view, bots, match manager). The
/// room raises the PokerRoom* events; views take Hold while they animate and call Continue when
/// done, and the room waits for that before its next step. Decisions come back through
/// PokerDecision.
/// </summary>
public class PokerEventHandler
{
    #region Events

    public static Action<PokerGameData, PokerMemory, bool> PokerRoomStartEvent;
    public static Action<List<PokerPlayerInfo>> PokerRoomAddPlayersEvent;
    public static Action<PokerGameData> PokerRoomNewRoundEvent;
    public static Action<PokerPlayerInfo, PokerPlayerInfo, PokerPlayerInfo> PokerRoomPostBlindsEvent;
    public static Action<PokerPlayerInfo, List<CardInfo>, int> PokerRoomDealPlayerCards;
    public static Action<PokerGameData, List<CardInfo>, PokerPlayerInfo> PokerRoomDealTableCards;
    public static Action<PokerPlayerInfo, float, PokerGameData, bool> PokerRoomWaitingForDecisionEvent;
    public static Action<PokerPlayerInfo, long, bool> PokerRoomPlayerBettingActionEvent;
    public static Action<List<PokerPotInfo>> PokerRoomDivideChipsEvent;
    public static Action<PokerGameData> PokerRoomEndRoundEvent;
    public static Action<List<PokerPlayerInfo>, bool> PokerRoomEndGameEvent;

    /// <summary>
    /// Raised at every step of the room, with the live objects, so the match can be resumed.
    /// </summary>
    public static Action<PokerGameData, PokerMemory> SaveGameEvent;
    public static Action PokerSpeedUpdated;
    public static Action SkipRoundEvent;

    /// <summary>
    /// Hold makes the room wait after the event being handled; Continue lets it go on.
    /// </summary>
    public static Action HoldEvent;
    public static Action ContinueEvent;

    /// <summary>
    /// Input into the room: player id, action and the chips it adds (0 lets the room work it out).
    /// </summary>
    public static Action<int, PokerAction, long> PokerDecisionEvent;

    #endregion

    #region Send Events

    public static void StartRoom(PokerGameData gameData, PokerMemory pokerMemory, bool startedFromSaveData)
    {
        if (PokerRoomStartEvent != null)
        {
            PokerRoomStartEvent(gameData, pokerMemory, startedFromSaveData);
        }
    }

    public static void AddPlayers(List<PokerPlayerInfo> players)
    {
        if (PokerRoomAddPlayersEvent != null)
        {
            PokerRoomAddPlayersEvent(players);
        }
    }

    public static void NewRound(PokerGameData gameData)
    {
        if (PokerRoomNewRoundEvent != null)
        {
            PokerRoomNewRoundEvent(gameData);
        }
    }

    public static void PostBlinds(PokerPlayerInfo dealer, PokerPlayerInfo smallBlind, PokerPlayerInfo bigBlind)
    {
        if (PokerRoomPostBlindsEvent != null)
        {
            PokerRoomPostBlindsEvent(dealer, smallBlind, bigBlind);
        }
    }

    public static void DealPlayerCards(PokerPlayerInfo player, List<CardInfo> cards, int playerCount)
    {
        if (PokerRoomDealPlayerCards != null)
        {
            PokerRoomDealPlayerCards(player, cards, playerCount);
        }
    }

    public static void DealTableCards(PokerGameData gameData, List<CardInfo> cards, PokerPlayerInfo user)
    {
        if (PokerRoomDealTableCards != null)
        {
            PokerRoomDealTableCards(gameData, cards, user);
        }
    }

    public static void WaitingForDecision(PokerPlayerInfo player, float decisionTime, PokerGameData gameData, bool skip)
    {
        if (PokerRoomWaitingForDecisionEvent != null)
        {
            PokerRoomWaitingForDecisionEvent(player, decisionTime, gameData, skip);
        }
    }

    public static void PlayerBettingAction(PokerPlayerInfo player, long currentTotalChipsInPot, bool skip)
    {
        if (PokerRoomPlayerBettingActionEvent != null)
        {
            PokerRoomPlayerBettingActionEvent(player, currentTotalChipsInPot, skip);
        }
    }

    public static void DivideChips(List<PokerPotInfo> pots)
    {
        if (PokerRoomDivideChipsEvent != null)
        {
            PokerRoomDivideChipsEvent(pots);
        }
    }

    public static void EndRound(PokerGameData gameData)
    {
        if (PokerRoomEndRoundEvent != null)
        {
            PokerRoomEndRoundEvent(gameData);
        }
    }

    /// <summary>
    /// Ends the match with the given ranking (Rank set on each player); leftTable is true when the
    /// user quit.
    /// </summary>
    public static void EndGame(List<PokerPlayerInfo> ranking, bool leftTable)
    {
        if (PokerRoomEndGameEvent != null)
        {
            PokerRoomEndGameEvent(ranking, leftTable);
        }
    }

    public static void SaveGame(PokerGameData gameData, PokerMemory pokerMemory)
    {
        if (SaveGameEvent != null)
        {
            SaveGameEvent(gameData, pokerMemory);
        }
    }

    public static void SpeedUpdated()
    {
        if (PokerSpeedUpdated != null)
        {
            PokerSpeedUpdated();
        }
    }

    #endregion

    #region Commands

    public static void Hold()
    {
        if (HoldEvent != null)
        {
            HoldEvent();
        }
    }

    public static void Continue()
    {
        if (ContinueEvent != null)
        {
            ContinueEvent();
        }
    }

    /// <summary>
    /// Skips the animations of the rest of the current hand (the user has folded).
    /// </summary>
    public static void SkipRound()
    {
        if (SkipRoundEvent != null)
        {
            SkipRoundEvent();
        }
    }

    public static void PokerDecision(int playerId, PokerAction action, long chips)
    {
        if (PokerDecisionEvent != null)
        {
            PokerDecisionEvent(playerId, action, chips);
        }
    }

    /// <summary>
    /// The bet slider's amount is a float; it is rounded to whole chips.
    /// </summary>
    public static void PokerDecision(int playerId, PokerAction action, float chips)
    {
        PokerDecision(playerId, action, (long)System.Math.Round(chips));
    }

    #endregion
}
