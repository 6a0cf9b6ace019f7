/*
 * Acts as a static hub between the blackjack engine and the rest of the game. Each public static
 * Action field is an event, and each send method raises its event only when it has subscribers, so
 * a call with no listener does nothing. The engine calls the outbound methods, from StartRoom
 * through SaveGame and Bankrupt, as its states change. Other code calls Hold, Continue,
 * BlackjackPlayerBet and BlackjackPlayerAction to pause or resume the engine and to feed it bets
 * and hand actions. Handlers run synchronously inside the call, so one inbound call can carry the
 * engine through several states.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackEventHandler
{
    #region Events

    /// <summary>
    /// The bool is true when the engine resumed from save data.
    /// </summary>
    public static Action<BlackjackGameData, bool> BlackjackStartEvent;
    public static Action<BlackjackGameData> BlackjackAddPlayersEvent;
    public static Action<BlackjackGameData> BlackjackNewRoundEvent;
    /// <summary>
    /// Raised with the first player's first hand whenever a bet is needed.
    /// </summary>
    public static Action<BlackjackHandInfo, BlackjackPlayerInfo, BlackjackGameData> BlackjackWaitingForBetEvent;
	public static Action<BlackjackHandInfo, BlackjackPlayerInfo> BlackjackPlayerBetActionEvent;
	public static Action<BlackjackGameData> BlackjackDealCardsEvent;
	/// <summary>
	/// Carries the actions the current hand may take; the reply comes back through
	/// BlackjackPlayerAction.
	/// </summary>
	public static Action<List<BlackjackAction>, BlackjackHandInfo, BlackjackPlayerInfo, BlackjackGameData> BlackjackWaitingForHandActionEvent;
	public static Action<BlackjackHandInfo, BlackjackPlayerInfo, BlackjackGameData> BlackjackHandActionEvent;
	public static Action<BlackjackGameData> BlackjackEndRoundEvent;
	public static Action<BlackjackGameData> BlackjackEndGameEvent;
    /// <summary>
    /// Receives the engine's live game and card objects, not copies.
    /// </summary>
    public static Action<BlackjackGameData, BlackjackCardData> SaveGameEvent;

    public static Action BankruptEvent;

    /// <summary>
    /// Hold makes the engine remember its next state instead of running it, and Continue runs that
    /// remembered state.
    /// </summary>
    public static Action ContinueEvent;
	public static Action HoldEvent;

    /// <summary>
    /// Arguments are an index into the engine's Players, the bet amount and the chip breakdown,
    /// which the engine wraps into ListWrapper entries.
    /// </summary>
    public static Action<int, long, List<List<int>>> BlackjackPlayerBetEvent;
    /// <summary>
    /// The engine logs the index but applies the action to the hand whose turn it is.
    /// </summary>
    public static Action<int, BlackjackAction> BlackjackPlayerActionEvent;

    #endregion

	#region Send Events

	public static void StartRoom(BlackjackGameData _gameInfo, bool _startedFromSaveData)
	{
		if (BlackjackStartEvent != null)
		{
			BlackjackStartEvent(_gameInfo, _startedFromSaveData);
		}
	}

	public static void AddPlayers(BlackjackGameData _gameInfo)
	{
		if (BlackjackAddPlayersEvent != null)
		{
			BlackjackAddPlayersEvent(_gameInfo);
		}
	}

	public static void NewRound(BlackjackGameData _gameInfo)
	{
		if (BlackjackNewRoundEvent != null)
		{
			BlackjackNewRoundEvent(_gameInfo);
		}
	}

	public static void WaitingForBet(BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo, BlackjackGameData _gameInfo)
	{
		if (BlackjackWaitingForBetEvent != null)
		{
			BlackjackWaitingForBetEvent(_handInfo, _playerInfo, _gameInfo);
		}
	}

	public static void PlayerBetAction(BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo)
	{
		if (BlackjackPlayerBetActionEvent != null)
		{
			BlackjackPlayerBetActionEvent(_handInfo, _playerInfo);
		}
	}

	public static void DealCards(BlackjackGameData _gameInfo)
	{
		if (BlackjackDealCardsEvent != null)
		{
			BlackjackDealCardsEvent(_gameInfo);
		}
	}

	public static void WaitingForHandAction(List<BlackjackAction> _actions, BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo, BlackjackGameData _gameInfo)
	{
		if (BlackjackWaitingForHandActionEvent != null)
		{
			BlackjackWaitingForHandActionEvent(_actions, _handInfo, _playerInfo, _gameInfo);
		}
	}

	public static void PlayerHandAction(BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo, BlackjackGameData _gameInfo)
	{
		if (BlackjackHandActionEvent != null)
		{
			BlackjackHandActionEvent(_handInfo, _playerInfo, _gameInfo);
		}
	}

	public static void EndRound(BlackjackGameData _gameInfo)
	{
		if (BlackjackEndRoundEvent != null)
		{
			BlackjackEndRoundEvent(_gameInfo);
		}
	}

	public static void EndGame(BlackjackGameData _gameInfo)
	{
		if (BlackjackEndGameEvent != null)
		{
			BlackjackEndGameEvent(_gameInfo);
		}
	}


    /// <summary>
    /// The engine raises this before each state handler runs, except StopEngine, and again around
    /// hand actions.
    /// </summary>
    public static void SaveGame(BlackjackGameData _gameInfo, BlackjackCardData _cardData)
    {
        if (SaveGameEvent != null)
        {
            SaveGameEvent(_gameInfo, _cardData);
        }
    }

    public static void Bankrupt()
    {
        if (BankruptEvent != null)
        {
            BankruptEvent();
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
	/// Must come before the transition it should catch; the engine then stores that state until
	/// Continue.
	/// </summary>
	public static void Hold()
	{
		if (HoldEvent != null)
		{
			HoldEvent();
		}
	}

    /// <summary>
    /// When this supplies the last missing bet, dealing and the first hand's turn happen inside
    /// this call.
    /// </summary>
    public static void BlackjackPlayerBet(int _playerIndex, long _betAmount, List<List<int>> _chipValues)
    {
        if (BlackjackPlayerBetEvent != null)
        {
            BlackjackPlayerBetEvent(_playerIndex, _betAmount, _chipValues);
        }
    }

    /// <summary>
    /// A HIT or SPLIT can lead straight to the next prompt, and a STAND on the last hand can run
    /// the dealer and start a new round, all within this call.
    /// </summary>
    public static void BlackjackPlayerAction(int _playerIndex, BlackjackAction _action)
    {
        if (BlackjackPlayerActionEvent != null)
        {
            BlackjackPlayerActionEvent(_playerIndex, _action);
        }
    }
    #endregion
}
