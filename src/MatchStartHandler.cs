/*
 * Sets up and launches a poker game for a spot. For a new match, Execute gets the players, sets
 * their stacks and charges the user's buy-in, seats the user first, records the chip prize pool,
 * and then starts the poker game or shows the Spin-n-Go prize menu. That menu later calls
 * StartSpinGo, which depends on the fields kept from the last new-match Execute. The resume
 * overload passes saved game data straight to the poker controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchStartHandler
{
    //Classes
    private MatchInfo _matchInfo;

    private Spot _spot;

    private List<PokerPlayerInfo> playersForPokerView;

    /// <summary>
    /// Buy-ins must come before seating so every seated player already has a stack. The prize pool
    /// written into the match info is read later by MatchManager.GetChipsPrize.
    /// </summary>
    public void Execute(Spot spot)
    {
        _spot = spot;
        _matchInfo = spot.matchInfo;
        List<PokerPlayerInfo> players = PlayerManager.Instance.GetAllPlayersForMatch(spot);
        HandleBuyins(players);
        playersForPokerView = GetPlayersForPokerView(players); 
        SetChipsPrizePool();
        if (_matchInfo.pokerType != PokerType.SPIN_N_GO)
        {
            PokerController.Instance.StartPoker(GetPokerGameData(), playersForPokerView);
        }
        else
        {
            // Spin-n-Go waits for the prize menu, which receives this handler so it can call
            // StartSpinGo.
            MenuManager.Instance.Show<SpinNGoPrizeMenu>(this);
        }
    }

    /// <summary>
    /// Does not set _spot or players; a saved Spin-n-Go match is not restarted by this overload.
    /// </summary>
    public void Execute(Spot spot, PokerGameData savedData, PokerMemory pokerMemory)
    {
        _matchInfo = spot.matchInfo;
        
        if (_matchInfo.pokerType != PokerType.SPIN_N_GO)
        {
            PokerController.Instance.StartPoker(savedData, pokerMemory);
        }
    }

    public void StartSpinGo()
    {
        PokerController.Instance.StartPoker(GetPokerGameData(), playersForPokerView);
    }

    /// <summary>
    /// Spin-n-Go keeps whatever pool is already set. A daily challenge uses its fixed reward.
    /// Otherwise the pool is buy-in times players, e.g. 1000 × 8 = 8000.
    /// </summary>
    private void SetChipsPrizePool()
    {
        if (_matchInfo.pokerType == PokerType.SPIN_N_GO)
        {
            return;
        }
        else if (_spot.spotType == SpotType.DailyChallengeSpot)
        {
            _matchInfo.calculatedChipsPrizePool = _matchInfo.chipsReward;
            return;
        }
        else
        {
            _matchInfo.calculatedChipsPrizePool = _matchInfo.buyinChips * _matchInfo.players;
        }
    }

    /// <summary>
    /// Every player's stack is set to the chip buy-in. Only the user is charged: tickets are always
    /// subtracted (0 when the match costs none), and chips only when there is no ticket buy-in and
    /// the spot is not a daily challenge.
    /// </summary>
    private void HandleBuyins(List<PokerPlayerInfo> allPlayersForMatch)
    {
        int amountOfPlayers = allPlayersForMatch.Count;
        for (int i = 0; i < amountOfPlayers; i++)
        {
            PokerPlayerInfo player = allPlayersForMatch[i];
            player.Stack = _matchInfo.buyinChips;

            if (PlayerManager.Instance.UserInfo.PlayerId == player.PlayerId)
            {
                PlayerManager.Instance.UserTickets -= _matchInfo.buyinTickets;
                if (_matchInfo.buyinTickets > 0)
                {
                    // Spend events are sent only for main, normal and notorious spots; other spot
                    // types are charged with no event.
                    switch (_spot.spotType)
                    {
                        case SpotType.MainSpot:
                        case SpotType.Normal:
                            GameEvents.Sink(SinkType.BUYIN_TOURNAMENT, ShopProductCurrencyType.TICKET, _matchInfo.buyinTickets);
                            break;
                        case SpotType.NotoriousSpot:
                            GameEvents.Sink(SinkType.BUYIN_WORLD_TOP10, ShopProductCurrencyType.TICKET, _matchInfo.buyinTickets);
                            break;
                    }
                    
                }

                // A match that costs tickets never also costs chips here.
                if (!(_spot.spotType == SpotType.DailyChallengeSpot) && _matchInfo.buyinTickets == 0)
                {
                    PlayerManager.Instance.UserChips -= _matchInfo.buyinChips;
                    if (_matchInfo.buyinChips > 0)
                    {
                        switch (_spot.spotType)
                        {
                            case SpotType.MainSpot:
                            case SpotType.Normal:
                                GameEvents.Sink(SinkType.BUYIN_TOURNAMENT, ShopProductCurrencyType.CHIPS, (int)_matchInfo.buyinChips);
                                break;
                            case SpotType.NotoriousSpot:
                                GameEvents.Sink(SinkType.BUYIN_WORLD_TOP10, ShopProductCurrencyType.CHIPS, (int)_matchInfo.buyinChips);
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Add player first and then add the rest of the players to fill the table.
    /// </summary>
    /// <returns></returns>
    private List<PokerPlayerInfo> GetPlayersForPokerView(List<PokerPlayerInfo> allPlayersForMatch)
    {
        // Changes the list passed in: the user is removed, then the next players-1 entries are
        // moved out. GetRange throws if fewer than players-1 remain, and without the user only
        // players-1 seats are filled.
        List<PokerPlayerInfo> playerInfoList = new List<PokerPlayerInfo>();
        for (int i = 0; i < allPlayersForMatch.Count; i++)
        {
            if (allPlayersForMatch[i].PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
            {
                playerInfoList.Add(allPlayersForMatch[i]);
                allPlayersForMatch.RemoveAt(i);
                break;
            }
        }

        playerInfoList.AddRange(allPlayersForMatch.GetRange(0, _matchInfo.players - 1));
        allPlayersForMatch.RemoveRange(0, _matchInfo.players - 1);
        return playerInfoList;
    }
    private PokerGameData GetPokerGameData()
    {
        // Game id is fixed at 1; the big blind is twice the small blind, and each increase adds
        // the starting small blind again.
        PokerGameData pokerGameData = new PokerGameData();

        pokerGameData.gameId = 1;
        pokerGameData.playerAmount = _matchInfo.players;
        pokerGameData.tableSize = (int)_matchInfo.tableSize;
        pokerGameData.buyinChips = _matchInfo.buyinChips;
        pokerGameData.buyinTickets = _matchInfo.buyinTickets;
        // Push-or-fold divides the buy-in by 10 and other types by 40, so push-or-fold blinds are
        // four times higher for the same buy-in.
        pokerGameData.smallBlindAmount = (_matchInfo.pokerType != PokerType.PUSH_OR_FOLD) ? GetSmallBlindAmount(_matchInfo.buyinChips, 40) : GetSmallBlindAmount(_matchInfo.buyinChips, 10);
        pokerGameData.bigBlindAmount = pokerGameData.smallBlindAmount * 2;
        pokerGameData.increaseBlindsInterval = 5;
        pokerGameData.increaseSmallBlindAmount = pokerGameData.smallBlindAmount;
        pokerGameData.decisionTimer = 3;
        pokerGameData.pokerType = _matchInfo.pokerType;

        // Only logs a problem; the data is returned unchanged either way.
        CheckIfMatchInfoIsValid(_matchInfo);

        return pokerGameData;
    }

    private long GetSmallBlindAmount(long buyin, float smallBlindBuyinDivision)
    {
        // Divides by a float and truncates. Results of up to three digits round down to a multiple
        // of 10, with 10 as the minimum: 1000/40 = 25 gives 20, and 100/40 = 2 gives 10.
        long calculatedSmallBlind = (long)(buyin / smallBlindBuyinDivision);
        int length = calculatedSmallBlind.ToString().Length;
        if (length > 3)
        {
            // Longer values use the factor 10 × (digits − 2). Example: 100000/40 = 2500 has 4
            // digits, so the factor is 20; 2500/20 = 125, 125/10 = 12.5 truncates to 12, and 10 ×
            // 12 × 20 = 2400.
            double increaseFactor = (10 * (length - 2));
            long smallBlindToSec = (long)(calculatedSmallBlind / increaseFactor);
            long roundOffSecValue = (long)(smallBlindToSec / 10.0f);
            if (roundOffSecValue == 0) roundOffSecValue = 1;
            return (long)(10.0f * roundOffSecValue * increaseFactor);
        }
        else
        {
            long roundOffFirstValue = (long)(calculatedSmallBlind / 10.0f);
            if (roundOffFirstValue == 0) roundOffFirstValue = 1;
            return (long)(10.0f * roundOffFirstValue);
        }
    }

    private void CheckIfMatchInfoIsValid(MatchInfo matchInfo)
    {
        switch (matchInfo.pokerType)
        {
            case PokerType.ROYAL_POKER:
                // Logs only when both the player count and the table size exceed the limit; each
                // check limits Royal Poker to 6 seats and Spin-n-Go to 3.
                if ((int)matchInfo.players > 6 && (int)matchInfo.tableSize > 6)
                {
                    Debug.LogErrorFormat("ERROR: GetPokerGameData; MatchId= {0}, PokerType={1}, Table size is {2}, BUT only maximum 6 seats per table are allowed!", _matchInfo.spotId, _matchInfo.pokerType, _matchInfo.tableSize);
                }
                break;
            case PokerType.SPIN_N_GO:
                if ((int)matchInfo.players > 3 && (int)matchInfo.tableSize > 3)
                {
                    Debug.LogErrorFormat("ERROR: GetPokerGameData; MatchId= {0}, PokerType={1}, Table size is {2}, BUT only maximum 3 seats per table are allowed!", _matchInfo.spotId, _matchInfo.pokerType, _matchInfo.tableSize);
                }
                break;
            default:
                // No PokerType;
                break;
        }
    }
}
