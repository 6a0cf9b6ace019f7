using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The poker tournament itself: seats, button, blinds, dealing, the four betting rounds, side pots,
/// showdown, busted players and the final ranking. A plain class; PokerController runs its
/// IEnumerators as coroutines, so every wait is virtual time divided by the table speed. It talks
/// only through PokerEventHandler: after each event it waits while a view holds, and it saves the
/// table at every step (SaveGameEvent) so a resumed match goes on from the same step.
/// </summary>
public class PokerRoom
{
    /// <summary>
    /// A view that never releases its hold must not freeze the table for good.
    /// </summary>
    private const float MAX_HOLD_SECONDS = 60f;

    private readonly PokerController _controller;
    private PokerGameData _data;
    private PokerMemory _memory;

    private bool _held;
    private bool _stopped;
    private bool _skipRound;

    private int _waitingForPlayerId = -1;
    private bool _decisionReceived;
    private PokerAction _decisionAction;
    private long _decisionChips;

    public PokerGameData GameData
    {
        get { return _data; }
    }

    public PokerRoom(PokerController controller)
    {
        _controller = controller;
        PokerEventHandler.HoldEvent += OnHold;
        PokerEventHandler.ContinueEvent += OnContinue;
        PokerEventHandler.PokerDecisionEvent += OnDecision;
        PokerEventHandler.SkipRoundEvent += OnSkipRound;
    }

    public void Stop()
    {
        _stopped = true;
        PokerEventHandler.HoldEvent -= OnHold;
        PokerEventHandler.ContinueEvent -= OnContinue;
        PokerEventHandler.PokerDecisionEvent -= OnDecision;
        PokerEventHandler.SkipRoundEvent -= OnSkipRound;
    }

    #region Start

    /// <summary>
    /// Seats the user and the first others at this table (seat order as given, the user at seat 0)
    /// and puts the rest at other tables, then waits for the start popup before the first hand.
    /// </summary>
    public IEnumerator StartGame(PokerGameData gameData, List<PokerPlayerInfo> players)
    {
        _data = gameData;
        _memory = new PokerMemory();

        _data.Players = new List<PokerPlayerInfo>();
        _data.OtherTablePlayers = new List<PokerPlayerInfo>();
        _data.AddedPlayers = new List<PokerPlayerInfo>();
        _data.TotalPlayers = new List<PokerPlayerInfo>(players);
        if (_data.CardData == null)
        {
            _data.CardData = new PokerCardData();
        }

        int tableSize = _data.tableSize > 0 ? _data.tableSize : players.Count;
        for (int i = 0; i < players.Count; i++)
        {
            PokerPlayerInfo player = players[i];
            ResetForHand(player);
            player.Rank = 0;
            if (_data.Players.Count < tableSize)
            {
                player.SeatIndex = _data.Players.Count;
                _data.Players.Add(player);
            }
            else
            {
                player.SeatIndex = -1;
                _data.OtherTablePlayers.Add(player);
            }
        }

        _data.RoundNumber = 0;
        _data.pokerState = PokerState.Start;

        _held = false;
        PokerEventHandler.StartRoom(_data, _memory, false);
        PokerEventHandler.AddPlayers(_data.Players);
        yield return WaitForViews(false);

        _data.pokerState = PokerState.NewRound;
        Save();
        yield return Play();
    }

    /// <summary>
    /// Resumes a saved table. The save holds copies, so the lists are linked back to the seated
    /// players' objects first.
    /// </summary>
    public IEnumerator ResumeGame(PokerGameData savedData, PokerMemory pokerMemory)
    {
        _data = savedData;
        _memory = pokerMemory != null ? pokerMemory : new PokerMemory();
        if (_data.CardData == null)
        {
            _data.CardData = new PokerCardData();
        }

        List<PokerPlayerInfo> live = new List<PokerPlayerInfo>(_data.Players);
        live.AddRange(_data.OtherTablePlayers);
        RelinkPlayers(_data.TotalPlayers, live);
        RelinkPlayers(_data.AddedPlayers, live);

        if (_data.pokerState == PokerState.Start || _data.pokerState == PokerState.EndGame)
        {
            _data.pokerState = PokerState.NewRound;
        }

        _held = false;
        PokerEventHandler.StartRoom(_data, _memory, true);
        yield return WaitForViews(false);

        yield return Play();
    }

    private static void RelinkPlayers(List<PokerPlayerInfo> list, List<PokerPlayerInfo> live)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int playerId = list[i].PlayerId;
            PokerPlayerInfo player = live.Find(p => p.PlayerId == playerId);
            if (player != null)
            {
                list[i] = player;
            }
        }
    }

    #endregion

    #region Steps

    private IEnumerator Play()
    {
        while (!_stopped)
        {
            switch (_data.pokerState)
            {
                case PokerState.NewRound:
                    if (!StartNewHand())
                    {
                        EndTournament();
                        yield break;
                    }
                    PokerEventHandler.NewRound(_data);
                    yield return WaitForViews(true);
                    _data.pokerState = PokerState.Blinds;
                    break;

                case PokerState.Blinds:
                    PostBlinds();
                    yield return WaitForViews(true);
                    _data.pokerState = PokerState.DealCards;
                    break;

                case PokerState.DealCards:
                    DealPlayerCards();
                    yield return WaitForViews(true);
                    _data.pokerState = PokerState.Betting;
                    break;

                case PokerState.Betting:
                    yield return Betting();
                    break;

                case PokerState.DealTableCards:
                    DealTableCards();
                    yield return WaitForViews(true);
                    if (CountActive() > 1 && BettingPossible())
                    {
                        _data.CurrentPlayerIndex = NextSeat(_data.DealerIndex);
                        _data.pokerState = PokerState.Betting;
                    }
                    else
                    {
                        _data.pokerState = _data.RoundState == RoundState.River ? PokerState.Showdown : PokerState.DealTableCards;
                    }
                    break;

                case PokerState.Showdown:
                    Showdown();
                    yield return WaitForViews(true);
                    PokerEventHandler.EndRound(_data);
                    _data.pokerState = PokerState.NewRound;
                    break;

                default:
                    yield break;
            }

            if (!_stopped)
            {
                Save();
            }
        }
    }

    /// <summary>
    /// Clears the last hand, ranks out busted players, plays the other tables, fills free seats,
    /// raises the blinds every increaseBlindsInterval hands and moves the button. False when the
    /// tournament is over for the user.
    /// </summary>
    private bool StartNewHand()
    {
        _skipRound = false;
        _data.Players.RemoveAll(p => p.Stack <= 0);

        PlayOtherTables();

        bool userPlays = _data.Players.Exists(p => p.IsHuman);
        if (!userPlays || _data.Players.Count + _data.OtherTablePlayers.Count <= 1)
        {
            return false;
        }

        // Seats freed by busted players are taken by players from the other tables.
        _data.AddedPlayers = new List<PokerPlayerInfo>();
        int tableSize = Math.Max(_data.tableSize, 2);
        while (_data.Players.Count < tableSize && _data.OtherTablePlayers.Count > 0)
        {
            PokerPlayerInfo player = _data.OtherTablePlayers[0];
            _data.OtherTablePlayers.RemoveAt(0);
            player.SeatIndex = FreeSeat(tableSize);
            _data.Players.Add(player);
            _data.AddedPlayers.Add(player);
        }
        _data.Players.Sort((a, b) => a.SeatIndex.CompareTo(b.SeatIndex));

        _data.RoundNumber++;
        _data.blindsIncreased = false;
        if (_data.RoundNumber > 1 && _data.increaseBlindsInterval > 0 && (_data.RoundNumber - 1) % _data.increaseBlindsInterval == 0)
        {
            _data.smallBlindAmount += _data.increaseSmallBlindAmount;
            _data.bigBlindAmount = _data.smallBlindAmount * 2;
            _data.blindsIncreased = true;
        }

        for (int i = 0; i < _data.Players.Count; i++)
        {
            ResetForHand(_data.Players[i]);
        }
        UpdateMoods();

        _data.TableCards = new List<CardInfo>();
        _data.CurrentChipsPerPot = new List<PokerPotInfo>();
        _data.CurrentTotalChipsInPot = 0;
        _data.CurrentRoundHighestBet = 0;
        _data.CurrentHighestTotalBet = 0;
        _data.MinimalRaise = _data.bigBlindAmount;
        _data.MinimalBet = _data.bigBlindAmount;
        _data.RoundState = RoundState.PreFlop;

        if (_data.RoundNumber == 1)
        {
            _data.DealerIndex = _data.Players[UnityEngine.Random.Range(0, _data.Players.Count)].SeatIndex;
        }
        else
        {
            _data.DealerIndex = NextSeat(_data.DealerIndex + 1);
        }
        return true;
    }

    private void PostBlinds()
    {
        PokerPlayerInfo dealer = PlayerAtSeat(_data.DealerIndex);
        PokerPlayerInfo smallBlind = _data.Players.Count == 2 ? dealer : PlayerAtSeat(NextSeat(dealer.SeatIndex + 1));
        PokerPlayerInfo bigBlind = PlayerAtSeat(NextSeat(smallBlind.SeatIndex + 1));

        _data.pokerState = PokerState.Blinds;
        PokerEventHandler.PostBlinds(dealer, smallBlind, bigBlind);

        PutChips(smallBlind, Math.Min(_data.smallBlindAmount, smallBlind.Stack), PokerAction.SMALLBLIND);
        PokerEventHandler.PlayerBettingAction(smallBlind, _data.CurrentTotalChipsInPot, _skipRound);
        PutChips(bigBlind, Math.Min(_data.bigBlindAmount, bigBlind.Stack), PokerAction.BIGBLIND);
        PokerEventHandler.PlayerBettingAction(bigBlind, _data.CurrentTotalChipsInPot, _skipRound);

        // A short blind still sets the bet the others have to call to a full big blind.
        _data.CurrentRoundHighestBet = Math.Max(_data.CurrentRoundHighestBet, _data.bigBlindAmount);
        _data.MinimalRaise = _data.bigBlindAmount;
        _data.CurrentPlayerIndex = NextSeat(bigBlind.SeatIndex + 1);
    }

    /// <summary>
    /// Two cards each, starting left of the button; playerCount tells the views which deal is the
    /// last.
    /// </summary>
    private void DealPlayerCards()
    {
        if (_controller != null && _controller.useTestDeck)
        {
            _data.CardData = new PokerCardTestData();
        }
        _data.CardData.ShuffleDecks(_data.pokerType);

        int seat = NextSeat(_data.DealerIndex + 1);
        for (int i = 0; i < _data.Players.Count; i++)
        {
            PokerPlayerInfo player = PlayerAtSeat(seat);
            player.HandCards = _data.CardData.GetPlayerCards();
            player.HandValue = PokerHandInfo.Evaluate(player.HandCards).HandValue;
            if (player.IsHuman)
            {
                GameEvents.DealUserCards(player.HandCards);
            }
            PokerEventHandler.DealPlayerCards(player, player.HandCards, i + 1);
            seat = NextSeat(seat + 1);
        }
    }

    /// <summary>
    /// Asks the players in turn until the betting round is settled, then moves on to the next
    /// street or the showdown. Saved before every question, so a resume asks the same player.
    /// </summary>
    private IEnumerator Betting()
    {
        while (!_stopped)
        {
            if (CountActive() <= 1)
            {
                EndBettingRound(PokerState.Showdown);
                yield break;
            }

            PokerPlayerInfo player = BettingPossible() ? FindNextToAct(_data.CurrentPlayerIndex) : null;
            if (player == null)
            {
                EndBettingRound(_data.RoundState == RoundState.River ? PokerState.Showdown : PokerState.DealTableCards);
                yield break;
            }

            _data.CurrentPlayerIndex = player.SeatIndex;
            SetAvailableActions(player);
            Save();

            yield return WaitForDecision(player);
            if (_stopped)
            {
                yield break;
            }

            ApplyDecision(player, _decisionAction, _decisionChips);
            PokerEventHandler.PlayerBettingAction(player, _data.CurrentTotalChipsInPot, _skipRound);
            yield return WaitForViews(true);

            _data.CurrentPlayerIndex = NextSeat(player.SeatIndex + 1);
        }
    }

    private IEnumerator WaitForDecision(PokerPlayerInfo player)
    {
        _decisionReceived = false;
        _waitingForPlayerId = player.PlayerId;

        float decisionTime = _data.decisionTimer / Speed;
        PokerEventHandler.WaitingForDecision(player, decisionTime, _data, _skipRound);

        // Bots answer within the decision time; one that does not is checked. The user's turn
        // waits for the user's decision: the view shows the user no timer.
        float timeout = decisionTime * 2f + 1f;
        float waited = 0f;
        while (!_decisionReceived && !_stopped)
        {
            if (!player.IsHuman && waited > timeout)
            {
                _decisionAction = PokerAction.CHECK;
                _decisionChips = 0;
                break;
            }
            yield return null;
            waited += Time.deltaTime;
        }
        _waitingForPlayerId = -1;
    }

    private void EndBettingRound(PokerState next)
    {
        for (int i = 0; i < _data.Players.Count; i++)
        {
            PokerPlayerInfo player = _data.Players[i];
            player.RoundBet = 0;
            player.RoundTimesRaised = 0;
            player.LastBet = 0;
            player.AvailableActions = new List<PokerAction>();
            if (!player.Folded && !player.AllIn)
            {
                player.LastAction = PokerAction.NONE;
            }
        }
        _data.CurrentRoundHighestBet = 0;
        _data.MinimalRaise = _data.bigBlindAmount;
        _data.MinimalBet = _data.bigBlindAmount;
        _data.pokerState = next;
    }

    /// <summary>
    /// Flop (three cards), turn and river (one each), no burn cards.
    /// </summary>
    private void DealTableCards()
    {
        int amount = 1;
        if (_data.RoundState == RoundState.PreFlop)
        {
            _data.RoundState = RoundState.Flop;
            amount = 3;
        }
        else if (_data.RoundState == RoundState.Flop)
        {
            _data.RoundState = RoundState.Turn;
        }
        else
        {
            _data.RoundState = RoundState.River;
        }

        List<CardInfo> cards = _data.CardData.GetCards(amount);
        _data.TableCards.AddRange(cards);

        PokerPlayerInfo user = null;
        for (int i = 0; i < _data.Players.Count; i++)
        {
            PokerPlayerInfo player = _data.Players[i];
            if (player.HandCards != null && player.HandCards.Count > 0)
            {
                player.HandValue = PokerHandInfo.Evaluate(AllCards(player)).HandValue;
            }
            if (player.IsHuman)
            {
                user = player;
            }
        }

        PokerEventHandler.DealTableCards(_data, cards, user);
    }

    /// <summary>
    /// Splits the chips into the main pot and the side pots, gives each to the best hand among the
    /// players in it (equal hands split, odd chips to the first seats), then ranks out the busted
    /// players.
    /// </summary>
    private void Showdown()
    {
        List<PokerPlayerInfo> active = _data.Players.FindAll(p => !p.Folded);
        bool wonByFold = active.Count == 1;

        if (!wonByFold)
        {
            for (int i = 0; i < active.Count; i++)
            {
                active[i].LastHandResult = PokerHandInfo.Evaluate(AllCards(active[i]));
                active[i].HandValue = active[i].LastHandResult.HandValue;
            }
        }

        List<PokerPotInfo> pots = BuildPots();
        PokerPlayerInfo user = _data.Players.Find(p => p.IsHuman);
        bool userWon = false;
        List<PokerPlayerInfo> potWinners = new List<PokerPlayerInfo>();

        for (int i = 0; i < pots.Count; i++)
        {
            PokerPotInfo pot = pots[i];
            List<PokerPlayerInfo> winners = new List<PokerPlayerInfo>();
            for (int j = 0; j < active.Count; j++)
            {
                PokerPlayerInfo player = active[j];
                if (!pot.PlayerIds.Contains(player.PlayerId))
                {
                    continue;
                }

                if (winners.Count == 0 || wonByFold)
                {
                    winners.Add(player);
                    continue;
                }

                int compare = player.LastHandResult.CompareTo(winners[0].LastHandResult);
                if (compare > 0)
                {
                    winners.Clear();
                    winners.Add(player);
                }
                else if (compare == 0)
                {
                    winners.Add(player);
                }
            }

            if (winners.Count == 0)
            {
                continue;
            }

            winners.Sort((a, b) => SeatDistance(a.SeatIndex).CompareTo(SeatDistance(b.SeatIndex)));
            long share = pot.Amount / winners.Count;
            long oddChips = pot.Amount - share * winners.Count;
            for (int j = 0; j < winners.Count; j++)
            {
                long won = share + (j < oddChips ? 1 : 0);
                winners[j].Stack += won;
                pot.Winners.Add(new PokerPotWinner { PlayerInfo = winners[j], ChipsWon = won });
                if (!potWinners.Contains(winners[j]))
                {
                    potWinners.Add(winners[j]);
                }
                if (winners[j].IsHuman)
                {
                    userWon = true;
                }
            }
        }

        _data.CurrentChipsPerPot = pots;
        _data.CurrentTotalChipsInPot = 0;
        for (int i = 0; i < pots.Count; i++)
        {
            _data.CurrentTotalChipsInPot += pots[i].Amount;
        }

        // A streak of won hands sets a player on fire; a lost showdown puts it out.
        for (int i = 0; i < active.Count; i++)
        {
            if (potWinners.Contains(active[i]))
            {
                bool wasOnFire = active[i].OnFire >= 90;
                active[i].OnFire = Math.Min(100, active[i].OnFire + 35);
                if (active[i].IsHuman && !wasOnFire && active[i].OnFire >= 90)
                {
                    GameEvents.PlayerIsOnFire();
                }
            }
            else
            {
                active[i].OnFire = 0;
            }
        }

        if (userWon)
        {
            GameEvents.UserWonRound();
            if (!wonByFold)
            {
                List<CardInfo> resultCards = new List<CardInfo>(user.LastHandResult.CardsForResult);
                resultCards.AddRange(user.LastHandResult.SideCards);
                GameEvents.UserHandWon(user.LastHandResult.HandValue);
                GameEvents.WinHand(resultCards, user.LastHandResult.HandValue, user.HandCards);
            }
        }

        RankBustedPlayers(userWon);

        _data.pokerState = PokerState.Showdown;
        PokerEventHandler.DivideChips(pots);
    }

    /// <summary>
    /// One pot per all-in level: each takes from every player (folded ones too) up to that level,
    /// and only the unfolded players who reached it can win it.
    /// </summary>
    private List<PokerPotInfo> BuildPots()
    {
        List<long> levels = new List<long>();
        for (int i = 0; i < _data.Players.Count; i++)
        {
            PokerPlayerInfo player = _data.Players[i];
            if (!player.Folded && player.TotalBet > 0 && !levels.Contains(player.TotalBet))
            {
                levels.Add(player.TotalBet);
            }
        }
        levels.Sort();

        List<PokerPotInfo> pots = new List<PokerPotInfo>();
        long previous = 0;
        for (int l = 0; l < levels.Count; l++)
        {
            long level = levels[l];
            PokerPotInfo pot = new PokerPotInfo();
            for (int i = 0; i < _data.Players.Count; i++)
            {
                PokerPlayerInfo player = _data.Players[i];
                pot.Amount += Math.Min(player.TotalBet, level) - Math.Min(player.TotalBet, previous);
                if (!player.Folded && player.TotalBet >= level)
                {
                    pot.PlayerIds.Add(player.PlayerId);
                }
            }

            // Levels with the same players make one pot.
            PokerPotInfo last = pots.Count > 0 ? pots[pots.Count - 1] : null;
            if (last != null && last.PlayerIds.Count == pot.PlayerIds.Count)
            {
                last.Amount += pot.Amount;
            }
            else
            {
                pots.Add(pot);
            }
            previous = level;
        }

        // Chips folded players put in above every level go to the last pot.
        long rest = 0;
        for (int i = 0; i < _data.Players.Count; i++)
        {
            rest += Math.Max(0, _data.Players[i].TotalBet - previous);
        }
        if (rest > 0 && pots.Count > 0)
        {
            pots[pots.Count - 1].Amount += rest;
        }

        if (pots.Count == 0)
        {
            // Nobody put in a chip: the pot is empty and goes to the players still in.
            PokerPotInfo pot = new PokerPotInfo();
            _data.Players.FindAll(p => !p.Folded).ForEach(p => pot.PlayerIds.Add(p.PlayerId));
            pots.Add(pot);
        }
        return pots;
    }

    /// <summary>
    /// Players who lost their last chip get the places after everyone still in the tournament; of
    /// two busted in the same hand the one who started it with more chips ranks higher.
    /// </summary>
    private void RankBustedPlayers(bool userWon)
    {
        List<PokerPlayerInfo> busted = _data.Players.FindAll(p => p.Stack <= 0 && p.Rank == 0);
        if (busted.Count == 0)
        {
            return;
        }

        busted.Sort((a, b) => b.TotalBet.CompareTo(a.TotalBet));
        int alive = CountAlive();
        for (int i = 0; i < busted.Count; i++)
        {
            busted[i].Rank = alive + 1 + i;
        }

        if (userWon && !busted.Exists(p => p.IsHuman))
        {
            GameEvents.UserBustedPlayer();
            GameEvents.BustedPlayer(busted.Count);
        }
    }

    /// <summary>
    /// The other tables are not shown; each plays one short hand per hand here: two of its players
    /// clash over a few big blinds, now and then all-in.
    /// </summary>
    private void PlayOtherTables()
    {
        List<PokerPlayerInfo> others = _data.OtherTablePlayers;
        if (others.Count < 2)
        {
            return;
        }

        int tableSize = Math.Max(_data.tableSize, 2);
        for (int start = 0; start < others.Count; start += tableSize)
        {
            int count = Math.Min(tableSize, others.Count - start);
            if (count < 2)
            {
                continue;
            }

            int a = start + UnityEngine.Random.Range(0, count);
            int b = start + (a - start + 1 + UnityEngine.Random.Range(0, count - 1)) % count;
            PokerPlayerInfo winner = others[a];
            PokerPlayerInfo loser = others[b];
            if (UnityEngine.Random.value < 0.5f)
            {
                winner = others[b];
                loser = others[a];
            }

            long chips = Math.Min(winner.Stack, loser.Stack);
            if (UnityEngine.Random.value >= 0.25f)
            {
                chips = Math.Min(chips, _data.bigBlindAmount * UnityEngine.Random.Range(1, 6));
            }
            loser.Stack -= chips;
            winner.Stack += chips;
        }

        List<PokerPlayerInfo> busted = others.FindAll(p => p.Stack <= 0);
        others.RemoveAll(p => p.Stack <= 0);
        int alive = CountAlive();
        for (int i = 0; i < busted.Count; i++)
        {
            busted[i].Rank = alive + 1 + i;
        }
    }

    /// <summary>
    /// Ranks the players still in by their chips and ends the match with the whole ranking.
    /// </summary>
    private void EndTournament()
    {
        List<PokerPlayerInfo> alive = new List<PokerPlayerInfo>(_data.Players.FindAll(p => p.Stack > 0));
        alive.AddRange(_data.OtherTablePlayers);
        alive.Sort((a, b) => b.Stack.CompareTo(a.Stack));
        for (int i = 0; i < alive.Count; i++)
        {
            alive[i].Rank = i + 1;
        }

        _data.pokerState = PokerState.EndGame;
        SendEndGame(false);
    }

    /// <summary>
    /// Ends the match at once with the user at the given place; the others fill the other places
    /// in their current order (still playing by chips, then busted by rank). A match that has
    /// already ended keeps its result (the user leaves the table after the end).
    /// </summary>
    public void ForceEnd(int place, bool leftTable)
    {
        Stop();
        if (_data == null || _data.pokerState == PokerState.EndGame)
        {
            return;
        }

        List<PokerPlayerInfo> others = _data.TotalPlayers.FindAll(p => !p.IsHuman);
        others.Sort((a, b) =>
        {
            if ((a.Rank == 0) != (b.Rank == 0))
            {
                return a.Rank == 0 ? -1 : 1;
            }
            return a.Rank == 0 ? b.Stack.CompareTo(a.Stack) : a.Rank.CompareTo(b.Rank);
        });

        int total = _data.TotalPlayers.Count;
        place = Mathf.Clamp(place, 1, Math.Max(total, 1));
        int rank = 1;
        for (int i = 0; i < others.Count; i++)
        {
            if (rank == place)
            {
                rank++;
            }
            others[i].Rank = rank;
            rank++;
        }

        PokerPlayerInfo user = _data.TotalPlayers.Find(p => p.IsHuman);
        if (user != null)
        {
            user.Rank = place;
        }

        _data.pokerState = PokerState.EndGame;
        SendEndGame(leftTable);
    }

    private void SendEndGame(bool leftTable)
    {
        List<PokerPlayerInfo> ranking = new List<PokerPlayerInfo>(_data.TotalPlayers);
        ranking.Sort((a, b) => a.Rank.CompareTo(b.Rank));
        Stop();
        PokerEventHandler.EndGame(ranking, leftTable);
    }

    #endregion

    #region Betting rules

    /// <summary>
    /// What the player to act may do. PUSH_OR_FOLD only knows all-in and fold (or check).
    /// </summary>
    private void SetAvailableActions(PokerPlayerInfo player)
    {
        long toCall = Math.Max(0, _data.CurrentRoundHighestBet - player.RoundBet);
        _data.MinimalBet = toCall + Math.Max(_data.MinimalRaise, _data.bigBlindAmount);

        List<PokerAction> actions = new List<PokerAction>();
        if (_data.pokerType == PokerType.PUSH_OR_FOLD)
        {
            actions.Add(toCall == 0 ? PokerAction.CHECK : PokerAction.FOLD);
            actions.Add(PokerAction.ALLIN);
        }
        else if (player.Stack <= toCall)
        {
            actions.Add(PokerAction.FOLD);
            actions.Add(PokerAction.ALLIN);
        }
        else
        {
            actions.Add(PokerAction.FOLD);
            actions.Add(toCall == 0 ? PokerAction.CHECK : PokerAction.CALL);
            // Raising only makes sense while someone else can still answer it.
            if (_data.Players.Exists(p => p != player && !p.Folded && !p.AllIn))
            {
                actions.Add(toCall == 0 ? PokerAction.BET : PokerAction.RAISE);
            }
        }
        player.AvailableActions = actions;
    }

    /// <summary>
    /// Applies a decision as the decision buttons and bots send it: the action is fitted to what
    /// the player may do (a call with nothing to call is a check, a call of the whole stack an
    /// all-in, a bet below the minimum is raised to it), and chips is what the player adds.
    /// </summary>
    private void ApplyDecision(PokerPlayerInfo player, PokerAction action, long chips)
    {
        long toCall = Math.Min(Math.Max(0, _data.CurrentRoundHighestBet - player.RoundBet), player.Stack);
        List<PokerAction> available = player.AvailableActions;

        if (action == PokerAction.BET || action == PokerAction.RAISE)
        {
            if (!available.Contains(PokerAction.BET) && !available.Contains(PokerAction.RAISE))
            {
                action = available.Contains(PokerAction.ALLIN) ? PokerAction.ALLIN : PokerAction.CALL;
            }
        }
        if (action == PokerAction.CHECK || action == PokerAction.CALL || action == PokerAction.NONE ||
            action == PokerAction.SMALLBLIND || action == PokerAction.BIGBLIND)
        {
            if (toCall == 0)
            {
                action = PokerAction.CHECK;
            }
            else if (available.Contains(PokerAction.CALL))
            {
                action = PokerAction.CALL;
            }
            else
            {
                action = PokerAction.ALLIN;
            }
        }

        _memory.AddDecision(player.PlayerId, action);

        switch (action)
        {
            case PokerAction.FOLD:
                player.Folded = true;
                player.LastAction = PokerAction.FOLD;
                player.LastBet = 0;
                break;

            case PokerAction.CHECK:
                player.LastAction = PokerAction.CHECK;
                player.LastBet = 0;
                break;

            case PokerAction.CALL:
                PutChips(player, toCall, PokerAction.CALL);
                break;

            case PokerAction.BET:
            case PokerAction.RAISE:
                long put = Math.Max(chips, _data.MinimalBet);
                if (put >= player.Stack)
                {
                    PutChips(player, player.Stack, PokerAction.ALLIN);
                }
                else if (put <= toCall)
                {
                    PutChips(player, toCall, toCall == 0 ? PokerAction.CHECK : PokerAction.CALL);
                }
                else
                {
                    PutChips(player, put, _data.CurrentRoundHighestBet == 0 ? PokerAction.BET : PokerAction.RAISE);
                }
                break;

            default:
                PutChips(player, player.Stack, PokerAction.ALLIN);
                break;
        }

        if (player.IsHuman && player.AllIn)
        {
            GameEvents.UserAllin();
        }
    }

    /// <summary>
    /// Moves chips from the stack into the pot; a player left without chips is all-in.
    /// </summary>
    private void PutChips(PokerPlayerInfo player, long chips, PokerAction action)
    {
        chips = Math.Min(chips, player.Stack);
        player.Stack -= chips;
        player.RoundBet += chips;
        player.TotalBet += chips;
        player.LastBet = chips;
        player.LastAction = action;
        if (player.Stack == 0)
        {
            player.AllIn = true;
            player.LastAction = PokerAction.ALLIN;
        }

        _data.CurrentTotalChipsInPot += chips;
        if (player.RoundBet > _data.CurrentRoundHighestBet)
        {
            long raise = player.RoundBet - _data.CurrentRoundHighestBet;
            if (raise >= _data.MinimalRaise)
            {
                _data.MinimalRaise = raise;
            }
            if (action != PokerAction.SMALLBLIND && action != PokerAction.BIGBLIND)
            {
                player.RoundTimesRaised++;
                player.TotalTimesRaised++;
            }
            _data.CurrentRoundHighestBet = player.RoundBet;
        }
        _data.CurrentHighestTotalBet = Math.Max(_data.CurrentHighestTotalBet, player.TotalBet);
    }

    /// <summary>
    /// A player has to act while not folded or all-in and either has not acted this betting round
    /// (blinds do not count) or has not matched the highest bet.
    /// </summary>
    private bool NeedsToAct(PokerPlayerInfo player)
    {
        if (player.Folded || player.AllIn)
        {
            return false;
        }
        return player.LastAction == PokerAction.NONE || player.LastAction == PokerAction.SMALLBLIND ||
               player.LastAction == PokerAction.BIGBLIND || player.RoundBet < _data.CurrentRoundHighestBet;
    }

    /// <summary>
    /// Betting goes on while two players can still bet, or one can and has a bet to answer.
    /// </summary>
    private bool BettingPossible()
    {
        List<PokerPlayerInfo> canAct = _data.Players.FindAll(p => !p.Folded && !p.AllIn);
        if (canAct.Count >= 2)
        {
            return true;
        }
        return canAct.Count == 1 && canAct[0].RoundBet < _data.CurrentRoundHighestBet;
    }

    private PokerPlayerInfo FindNextToAct(int fromSeat)
    {
        int seat = NextSeat(fromSeat);
        for (int i = 0; i < _data.Players.Count; i++)
        {
            PokerPlayerInfo player = PlayerAtSeat(seat);
            if (NeedsToAct(player))
            {
                return player;
            }
            seat = NextSeat(seat + 1);
        }
        return null;
    }

    #endregion

    #region Helpers

    private float Speed
    {
        get
        {
            float speed = _controller != null ? _controller.GetSpeed() : 1f;
            return speed > 0f ? speed : 1f;
        }
    }

    /// <summary>
    /// Lets the views start their work (a hold may be taken in a coroutine's first frame), then
    /// waits until no view holds the table.
    /// </summary>
    private IEnumerator WaitForViews(bool limited)
    {
        yield return null;
        float waited = 0f;
        while (_held && !_stopped)
        {
            if (limited && waited > MAX_HOLD_SECONDS)
            {
                Debug.LogWarning("PokerRoom: a view did not release its hold, going on");
                _held = false;
                break;
            }
            yield return null;
            waited += Time.deltaTime;
        }
    }

    private void Save()
    {
        if (!_stopped && _data.pokerState != PokerState.EndGame)
        {
            PokerEventHandler.SaveGame(_data, _memory);
        }
    }

    /// <summary>
    /// The seat of the first player at or after the given seat, going round the table.
    /// </summary>
    private int NextSeat(int seat)
    {
        int tableSize = Math.Max(_data.tableSize, MaxSeat() + 1);
        for (int i = 0; i < tableSize; i++)
        {
            int s = ((seat + i) % tableSize + tableSize) % tableSize;
            if (_data.Players.Exists(p => p.SeatIndex == s))
            {
                return s;
            }
        }
        return _data.Players.Count > 0 ? _data.Players[0].SeatIndex : 0;
    }

    private int MaxSeat()
    {
        int max = 0;
        for (int i = 0; i < _data.Players.Count; i++)
        {
            max = Math.Max(max, _data.Players[i].SeatIndex);
        }
        return max;
    }

    /// <summary>
    /// Seats counted from the one left of the button, for handing out odd chips.
    /// </summary>
    private int SeatDistance(int seat)
    {
        int tableSize = Math.Max(_data.tableSize, MaxSeat() + 1);
        return ((seat - _data.DealerIndex - 1) % tableSize + tableSize) % tableSize;
    }

    private int FreeSeat(int tableSize)
    {
        for (int seat = 0; seat < tableSize; seat++)
        {
            if (!_data.Players.Exists(p => p.SeatIndex == seat))
            {
                return seat;
            }
        }
        return _data.Players.Count;
    }

    private PokerPlayerInfo PlayerAtSeat(int seat)
    {
        return _data.Players.Find(p => p.SeatIndex == seat);
    }

    private int CountActive()
    {
        return _data.Players.FindAll(p => !p.Folded).Count;
    }

    private int CountAlive()
    {
        return _data.Players.FindAll(p => p.Stack > 0).Count + _data.OtherTablePlayers.FindAll(p => p.Stack > 0).Count;
    }

    private List<CardInfo> AllCards(PokerPlayerInfo player)
    {
        List<CardInfo> cards = new List<CardInfo>(player.HandCards);
        cards.AddRange(_data.TableCards);
        return cards;
    }

    private static void ResetForHand(PokerPlayerInfo player)
    {
        player.HandCards = new List<CardInfo>();
        player.HandValue = HandValue.HIGH_CARD;
        player.LastHandResult = null;
        player.AvailableActions = new List<PokerAction>();
        player.LastAction = PokerAction.NONE;
        player.LastBet = 0;
        player.RoundBet = 0;
        player.TotalBet = 0;
        player.RoundTimesRaised = 0;
        player.TotalTimesRaised = 0;
        player.Folded = false;
        player.AllIn = false;
    }

    /// <summary>
    /// Low on chips under ten big blinds; the big stack bully has the most chips at the table and at
    /// least twice the average.
    /// </summary>
    private void UpdateMoods()
    {
        long total = 0;
        long most = 0;
        for (int i = 0; i < _data.Players.Count; i++)
        {
            total += _data.Players[i].Stack;
            most = Math.Max(most, _data.Players[i].Stack);
        }
        long average = _data.Players.Count > 0 ? total / _data.Players.Count : 0;

        for (int i = 0; i < _data.Players.Count; i++)
        {
            PokerPlayerInfo player = _data.Players[i];
            bool wasBully = player.BigStackBully;
            player.LowOnChips = player.Stack < _data.bigBlindAmount * 10;
            player.BigStackBully = player.Stack == most && player.Stack >= average * 2;
            if (player.IsHuman && player.BigStackBully && !wasBully)
            {
                GameEvents.PlayerIsBigStackBully();
            }
        }
    }

    #endregion

    #region Event handlers

    private void OnHold()
    {
        _held = true;
    }

    private void OnContinue()
    {
        _held = false;
    }

    private void OnSkipRound()
    {
        _skipRound = true;
    }

    /// <summary>
    /// Only the answer of the player being asked counts; anything else (a late click) is ignored.
    /// </summary>
    private void OnDecision(int playerId, PokerAction action, long chips)
    {
        if (playerId != _waitingForPlayerId || _decisionReceived)
        {
            return;
        }

        _decisionAction = action;
        _decisionChips = chips;
        _decisionReceived = true;
    }

    #endregion
}
