/*
 * Runs a blackjack table as a state machine over BlackjackGameData and a BlackjackCardData shoe.
 * ChangeState stores the new state, saves both objects through BlackjackEventHandler (except for
 * StopEngine) and dispatches to one handler. Most handlers end by calling ChangeState again, so a
 * round advances synchronously until it waits for a bet or a hand action, which arrive later
 * through BlackjackPlayerBetEvent or BlackjackPlayerActionEvent. Inside PlayHands,
 * CurrentPlayersTurn and CurrentHandTurn select the hand in play and SetNextTurn moves them. A
 * Hold makes the next transition be remembered instead of run, and Continue runs it later;
 * StartBlackjack must be called first to subscribe the handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.RT;
using Object = UnityEngine.Object;

public class BlackjackEngine : MonoBehaviour
{
    #region Events

    #endregion

    #region Fields

    /// <summary>
    /// Decks combined into the shoe at every shuffle: 4 × 52 = 208 cards.
    /// </summary>
    private const int DECK_AMOUNT = 4;

    [SerializeField]
    public BlackjackGameData mGameData = new BlackjackGameData();
    /// <summary>
    /// The shoe; replaced as a whole when resuming from a save or on Reset.
    /// </summary>
    private BlackjackCardData mCardData = new BlackjackCardData();

    // Extra functionality
    private bool mStartedEngine;
    /// <summary>
    /// Once StopEngine sets this, ChangeState ignores every further transition.
    /// </summary>
    private bool mStoppedEngine;
    /// <summary>
    /// Passed to StartRoom and cleared at the next NewRound.
    /// </summary>
    private bool mStartedFromSave;
    /// <summary>
    /// True only for the first EndRound after resuming a save at EndRound; it suppresses chip
    /// payouts and the end-round game event.
    /// </summary>
    private bool mStartedFromEndRound;
    /// <summary>
    /// Bankruptcy threshold: zero chips, or fewer than this, moves the table to Bankrupt.
    /// </summary>
    private int mMinimalBet;

    /// <summary>
    /// Set by HoldEvent and consumed by the next ChangeState or HandlePlayHands, which stores the
    /// target state in mContinueState instead of running it.
    /// </summary>
    private bool mForceHold;
    private BlackjackState mContinueState;

    #endregion

    #region Monobehaviour

    private void Awake()
    {

    }

    #endregion

    #region Debug

    private void DebugLog(string msg)
    {
        if (!GameManager.Instance.releaseBuild)
        {
            Debug.Log(msg);
        }
    }

    #endregion

    #region Setup

    /// <summary>
    /// Start the Blackjack engine. Can optionally start from a previous save
    /// </summary>
    /// <param name="saveData"></param>
    public void StartBlackjack(BlackjackSaveData saveData = null)
    {
        // Guards against a second start, which would subscribe every handler again and make each
        // event fire twice.
        if (mStartedEngine)
        {
            return;
        }

        mStartedEngine = true;
        mStoppedEngine = false;

        // Register events
        BlackjackEventHandler.ContinueEvent += HandleContinue;
        BlackjackEventHandler.HoldEvent += HandleHold;

        BlackjackEventHandler.BlackjackPlayerBetEvent += HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent += HandlePlayHandAction;
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;

        // Find sync bet
        if (Singleton<BlackJackManager>.Instance.CurrentBlackjackInfo != null && Singleton<BlackJackManager>.Instance.CurrentBlackjackInfo.bettingAmounts.Count > 0)
        {
            // The minimum bet is the fiche value of the first configured betting amount.
            mMinimalBet = FicheManager.Instance.GetFicheValue(Singleton<BlackJackManager>.Instance.CurrentBlackjackInfo.bettingAmounts[0]);
        }
        else
        {
            // Without configured amounts it falls back to GetFicheValue of the inline list's first
            // element, 0.
            mMinimalBet = FicheManager.Instance.GetFicheValue(new List<int>()
            {
                0, 1, 2, 3
            }[0]);
        }

        if (saveData != null)
        {
            mStartedFromSave = true;
            // Resuming replaces the fresh objects with the saved ones and runs the saved state's
            // handler again. For example, a save taken during PlayHands asks the current hand for
            // its action once more.
            mGameData = saveData.gameData;
            mCardData = saveData.cardData;
            if (mGameData.State == BlackjackState.EndRound)
            {
                mStartedFromEndRound = true;
            }
            BlackjackEventHandler.StartRoom(mGameData, true);
            ChangeState(mGameData.State);
        }
        else
        {
            ChangeState(BlackjackState.StartEngine);
        }
    }

    private void ChangeState(BlackjackState _state)
    {
        if (mStoppedEngine)
        {
            return;
        }

        // The state is stored before the hold check, so a held state already shows in
        // mGameData.State while it waits for Continue.
        mGameData.State = _state;

        if (mForceHold)
        {
            mContinueState = _state;
            mForceHold = false;
            return;
        }

        // Every transition except StopEngine writes a save before its handler runs, so a save
        // holds the state about to execute.
        if (_state != BlackjackState.StopEngine)
        {
            BlackjackEventHandler.SaveGame(mGameData, mCardData);
        }

        switch (_state)
        {
            case BlackjackState.StartEngine:
                HandleStart();
                break;
            case BlackjackState.AddPlayers:
                HandleAddPlayers();
                break;

            case BlackjackState.NewRound:
                HandleNewRound();
                break;
            case BlackjackState.Betting:
                HandleBetting();
                break;
            case BlackjackState.DealCards:
                HandleDealCards();
                break;

            case BlackjackState.PlayHands:
                HandlePlayHands();
                break;
            case BlackjackState.PlayDealerHand:
                HandlePlayDealerHand();
                break;

            case BlackjackState.EndRound:
                HandleEndRound();
                break;
            case BlackjackState.EndGame:
                HandleEndGame();
                break;

            case BlackjackState.StopEngine:
                HandleStopEngine();
                break;

            case BlackjackState.Bankrupt:
                HandleBankrupt();
                break;
        }
    }

    #endregion

    #region Game

    private void HandleStart()
    {
        DebugLog("#### Starting the Blackjack Engine! ####");

        mGameData.DealerInfo = new BlackjackPlayerInfo();
        // Takes fresh dealer info and the seated players from PlayerManager.
        mGameData.TotalPlayers = PlayerManager.Instance.GetBlackjackPlayers();

        // Shuffle decks
        mCardData.ShuffleDecks(DECK_AMOUNT);

        BlackjackEventHandler.StartRoom(mGameData, mStartedFromSave);
        ChangeState(BlackjackState.AddPlayers);
    }

    private void HandleAddPlayers()
    {
        mGameData.Players = new List<BlackjackPlayerInfo>();

        for (int i = 0; i < mGameData.TotalPlayers.Count; ++i)
        {
            // Every player gets seat index 0 and is added by reference, so changes made through
            // Players also show in TotalPlayers.
            mGameData.TotalPlayers[i].SeatIndex = 0;
            mGameData.Players.Add(mGameData.TotalPlayers[i]);
        }

        BlackjackEventHandler.AddPlayers(mGameData);
        ChangeState(BlackjackState.NewRound);
    }

    private void HandleNewRound()
    {
        DebugLog("#### Starting new round! ####");

        mGameData.CurrentHandTurn = 0;
        mGameData.CurrentPlayersTurn = 0;

        // Shuffle decks
        mCardData.ShuffleDecks(DECK_AMOUNT);

        mGameData.DealerInfo.Hands = new List<BlackjackHandInfo>();
        mGameData.BetChipValues = null;
        // Clearing both resume flags here makes later rounds pay out normally.
        mStartedFromSave = false;
        mStartedFromEndRound = false;

        for (int i = 0; i < mGameData.Players.Count; ++i)
        {
            mGameData.Players[i].WonChips = 0;
            mGameData.Players[i].Hands = new List<BlackjackHandInfo>();
            mGameData.Players[i].Hands.Add(new BlackjackHandInfo());

            // The check reads the user's chip total rather than this player's. The first failure
            // ends the round setup at Bankrupt without raising NewRound.
            if (CheckPlayerBankrupt(PlayerManager.Instance.UserChips))
            {
                ChangeState(BlackjackState.Bankrupt);
                return;
            }
        }

        BlackjackEventHandler.NewRound(mGameData);
        ChangeState(BlackjackState.Betting);
    }

    private bool CheckPlayerBankrupt(long userChips)
    {
        // With mMinimalBet 10, 5 chips count as bankrupt and 10 do not.
        if (userChips == 0 || userChips < mMinimalBet)
        {
            return true;
        }

        return false;
    }

    private bool CheckEnoughChips(long userChips, long minChips)
    {
        if (userChips >= minChips)
        {
            return true;
        }

        return false;
    }

    private void HandleBankrupt()
    {
        BlackjackEventHandler.Bankrupt();
    }

    private void OnUserChipsChanged(long arg1, long arg2)
    {
        // This is the only way out of Bankrupt: once chips reach the minimum, a new round starts.
        if (mGameData.State == BlackjackState.Bankrupt)
        {
            if (!CheckPlayerBankrupt(PlayerManager.Instance.UserChips))
            {
                ChangeState(BlackjackState.NewRound);
            }
        }
    }

    private void HandleBetting()
    {
        // Only the first player's first hand is asked for a bet; the round then waits for
        // BlackjackPlayerBetEvent.
        BlackjackEventHandler.WaitingForBet(mGameData.Players[0].Hands[0], mGameData.Players[0], mGameData);
    }

    private void HandleBetAction(int _playerId, long _bet, List<List<int>> _chipValues)
    {
        DebugLog("#### HandleBetAction; playerId:" + _playerId + ", bet:" + _bet + ", mGameData.Players.Count:" + mGameData.Players.Count + " ####");

        // _playerId indexes Players directly; a bet of 0 leaves the hand counted as not yet bet.
        mGameData.Players[_playerId].Hands[0].Bet = _bet;

        // The chip breakdown is replaced on every bet, so it holds only the latest one, with each
        // inner list wrapped for storage.
        mGameData.BetChipValues = new List<ListWrapper>();
        for (int i = 0; i < _chipValues.Count; i++)
        {
            mGameData.BetChipValues.Add(new ListWrapper(_chipValues[i]));
        }

        if (mGameData.Players[_playerId].IsHuman)
        {
            // Human stakes leave the chip balance as soon as they are placed; payouts come back in
            // HandleEndRound.
            ApplyBet(_bet);
        }

        bool allPlayersBetted = true;

        for (int i = 0; i < mGameData.Players.Count; ++i)
        {
            if (mGameData.Players[i].Hands[0].Bet == 0)
            {
                allPlayersBetted = false;
                break;
            }
        }

        BlackjackEventHandler.PlayerBetAction(mGameData.Players[_playerId].Hands[0], mGameData.Players[_playerId]);

        // Dealing starts only once every player's first hand has a non-zero bet.
        if (allPlayersBetted)
        {
            ChangeState(BlackjackState.DealCards);
        }
    }

    private void HandleDealCards()
    {
        // Deal cards to players
        int amountOfPlayerHands = 0;

        for (int i = 0; i < mGameData.Players.Count; ++i)
        {
            DebugLog("Set Player Hand");

            BlackjackHandInfo hand = mGameData.Players[i].Hands[0];

            // Each player draws two cards from the front of the shoe. A two-card 21 marks the hand
            // as blackjack, which PlayHands then skips.
            hand.AddCards(mCardData.GetPlayerCards());
            hand.SetHandValue(mCardData.GetHandValue(hand.Cards));

            if (hand.HighValue == 21)
            {
                hand.Blackjack = true;
            }
            else
            {
                amountOfPlayerHands++;
            }
        }

        // Dealer
        DebugLog("Set Dealer Hand");

        // The dealer also draws two cards, but its value uses only the first card, so the second
        // stays hidden until HandlePlayDealerHand rescores the full hand. King then Five is scored
        // as 10 for now.
        BlackjackHandInfo dealerHand = new BlackjackHandInfo(mCardData.GetPlayerCards());
        dealerHand.SetHandValue(mCardData.GetHandValue(dealerHand.Cards.GetRange(0, 1)));
        dealerHand.HandValues.Add(dealerHand.HighValue);
        mGameData.DealerInfo.Hands.Add(dealerHand);

        BlackjackEventHandler.DealCards(mGameData);

        // Check playerHands
        if (amountOfPlayerHands == 0)
        {
            // When every player has blackjack there is nothing to play, so the dealer acts at
            // once.
            ChangeState(BlackjackState.PlayDealerHand);
        }
        else
        {
            ChangeState(BlackjackState.PlayHands);
        }
    }

    private void HandlePlayHands()
    {
        // The hold check is repeated here because SetNextTurn and the action handlers call this
        // method directly, bypassing ChangeState's own check.
        if (mForceHold)
        {
            mContinueState = BlackjackState.PlayHands;
            mForceHold = false;
            return;
        }

        BlackjackPlayerInfo player = mGameData.Players[mGameData.CurrentPlayersTurn];
        BlackjackHandInfo hand = player.Hands[mGameData.CurrentHandTurn];
        // The list of cards added during a turn starts empty each time the hand is visited.
        hand.AddedCards = new List<CardInfo>();

        // Blackjack
        if (hand.Blackjack)
        {
            SetNextTurn();
            return;
        }

        // Split
        if (hand.Split && hand.Cards[0].Value == 1)
        {
            // Hand split on aces only gets one card, stand immediate
            hand.LastAction = BlackjackAction.STAND;
            SetNextTurn();
            return;
        }

        // Hit/Stand
        List<BlackjackAction> actions = new List<BlackjackAction>();

        // A LowValue below 21 asks for input, exactly 21 stands automatically, and above 21 loses
        // at once, before the dealer plays.
        if (hand.LowValue < 21)
        {
            DebugLog("HandlePlayHands; AskPlayerAction");

            // Default actions
            actions.Add(BlackjackAction.HIT);
            actions.Add(BlackjackAction.STAND);

            // Can only double if 2 cards in hand
            if (hand.LastAction == BlackjackAction.NONE || hand.LastAction == BlackjackAction.SPLIT)
            {
                // DOUBLE and SPLIT stay open only while the hand has had no HIT or STAND.
                // LastAction SPLIT counts as untouched because a freshly split hand was just
                // redrawn to two cards.
                actions.Add(BlackjackAction.DOUBLE);
            }

            //Can only split if 2 cards in hand and < 3 splits
            if (hand.LastAction == BlackjackAction.NONE || hand.LastAction == BlackjackAction.SPLIT)
            {
                if (hand.Splittable && player.Hands.Count < 4)
                {
                    actions.Add(BlackjackAction.SPLIT);
                }
            }

            // Set available actions
            player.AvailableActions = actions;

            // Ask player action if human, else perform automatic action
            BlackjackEventHandler.SaveGame(mGameData, mCardData);
            // Saving before waiting lets a resume reopen this same decision; the answer arrives
            // through BlackjackPlayerActionEvent.
            BlackjackEventHandler.WaitingForHandAction(actions, hand, player, mGameData);
        }
        else if (hand.LowValue == 21)
        {
            DebugLog("HandlePlayHands; 21!");
            hand.LastAction = BlackjackAction.STAND;
            SetNextTurn();
        }
        else
        {
            DebugLog("HandlePlayHands; " + hand.LowValue + " :'(");
            hand.Result = BlackjackResult.LOST;
            SetNextTurn();
        }
    }

    private void HandlePlayHandAction(int _playerId, BlackjackAction _action)
    {
        DebugLog("HandlePlayHandAction; playerId:" + _playerId + ", action:" + _action);
        // The action always applies to the hand whose turn it is; _playerId is only logged.
        BlackjackPlayerInfo player = mGameData.Players[mGameData.CurrentPlayersTurn];
        BlackjackHandInfo hand = player.Hands[mGameData.CurrentHandTurn];
        // LastAction is recorded first; for SPLIT this keeps DOUBLE and SPLIT open on the original
        // hand when HandlePlayHands revisits it.
        hand.LastAction = _action;

        switch (_action)
        {
            case BlackjackAction.HIT:
                {
                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));

                    BlackjackEventHandler.PlayerHandAction(hand, player, mGameData);
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);

                    // Re-entering HandlePlayHands on the same turn either offers actions again or,
                    // at 21 or above, stands or loses the hand automatically.
                    HandlePlayHands();
                }
                break;
            case BlackjackAction.STAND:
                {
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);
                    SetNextTurn();
                }
                break;
            case BlackjackAction.DOUBLE:
                {
                    if (player.IsHuman)
                    {
                        // The extra stake equals the current bet and must be charged before Bet is
                        // doubled; a bet of 50 charges 50 more and becomes 100.
                        ApplyBet(hand.Bet);
                    }

                    // Double bet
                    hand.Bet *= 2;
                    hand.Doubled = true;

                    // Add card
                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));

                    BlackjackEventHandler.PlayerHandAction(hand, player, mGameData);

                    // Set next state
                    if (hand.LowValue < 22)
                    {
                        // A doubled hand gets exactly one card: under 22 it stands, otherwise it
                        // is lost, and play moves on either way.
                        hand.LastAction = BlackjackAction.STAND;
                    }
                    else
                    {
                        hand.Result = BlackjackResult.LOST;
                    }

                    BlackjackEventHandler.SaveGame(mGameData, mCardData);
                    SetNextTurn();
                }
                break;
            case BlackjackAction.SPLIT:
                {
                    // RemoveCard takes one card off this hand to start the new hand; each hand
                    // then draws one fresh card.
                    CardInfo splittedCard = hand.RemoveCard();

                    // Old hand
                    hand.Split = true;
                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));

                    // New hand
                    BlackjackHandInfo splittedHand = new BlackjackHandInfo(new List<CardInfo>()
                    {
                        splittedCard,
                        mCardData.GetCard()
                    });
                    // The new hand carries the same bet, and a human pays it again below.
                    splittedHand.Bet = hand.Bet;
                    splittedHand.Split = true;
                    splittedHand.SetHandValue(mCardData.GetHandValue(splittedHand.Cards));

                    // Add: after curr and apply bet
                    player.Hands.Insert(mGameData.CurrentHandTurn + 1, splittedHand);


                    if (player.IsHuman)
                    {
                        // Apply bet
                        ApplyBet(hand.Bet);
                    }

                    // Send update
                    BlackjackEventHandler.PlayerHandAction(hand, player, mGameData);
                    // CurrentHandTurn is unchanged, so the next call replays the original hand,
                    // and the inserted hand sits right after it to be played next; split aces
                    // stand at once on each.
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);

                    // Get next turn
                    HandlePlayHands();
                }
                break;
        }
    }

    private void ApplyBet(long bet)
    {
        // Deducts the stake from the user's chips and reports it as a blackjack buy-in sink, with
        // the amount cast to int.
        PlayerManager.Instance.UserChips -= bet;
        GameEvents.Sink(SinkType.BUYIN_BLACKJACK,
            ShopProductCurrencyType.CHIPS, (int)bet);
    }

    private void SetNextTurn()
    {
        DebugLog("#### SetNextTurn ####");

        // A player with two hands on hand 1 moves to 2, which wraps to hand 0 of the next player;
        // past the last player, the dealer plays.
        mGameData.CurrentHandTurn++;

        if (mGameData.CurrentHandTurn >= mGameData.Players[mGameData.CurrentPlayersTurn].Hands.Count)
        {
            mGameData.CurrentHandTurn = 0;
            mGameData.CurrentPlayersTurn++;
        }

        if (mGameData.CurrentPlayersTurn >= mGameData.Players.Count)
        {
            ChangeState(BlackjackState.PlayDealerHand);
        }
        else
        {
            // Turns chain recursively through SetNextTurn and HandlePlayHands, so a run of
            // blackjack or bust hands advances without waiting.
            HandlePlayHands();
        }
    }

    private void HandlePlayDealerHand()
    {
        DebugLog("#### Play Dealer's hand ####");

        // stopped means some hand stood, and blackjack means some player hand is a natural. If
        // neither holds, every hand busted and the dealer neither draws nor rescores.
        bool stopped = false;
        bool blackjack = false;

        // Check for stands
        for (int i = 0; i < mGameData.Players.Count; ++i)
        {
            for (int j = 0; j < mGameData.Players[i].Hands.Count; ++j)
            {
                if (mGameData.Players[i].Hands[j].LastAction == BlackjackAction.STAND)
                {
                    stopped = true;
                    break;
                }
                else if (mGameData.Players[i].Hands[j].Blackjack)
                {
                    blackjack = true;
                    break;
                }
            }
        }

        // Dealer hand
        if (stopped || blackjack)
        {
            BlackjackHandInfo hand = mGameData.DealerInfo.Hands[0];
            // Rescoring the full hand reveals the second card hidden at deal time.
            hand.SetHandValue(mCardData.GetHandValue(hand.Cards));
            hand.HandValues.Add(hand.HighValue);

            // Blackjack?
            if (hand.HighValue == 21)
            {
                DebugLog("HandlePlayDealerHand; blackjack!");
                // A dealer 21 here is on two cards: player naturals push and every other hand
                // loses, overwriting earlier results.
                hand.Blackjack = true;

                // Handle push for blackjacks, loss for others, hand wons are checked at request needed factors
                for (int i = 0; i < mGameData.Players.Count; ++i)
                {
                    for (int j = 0; j < mGameData.Players[i].Hands.Count; ++j)
                    {
                        if (mGameData.Players[i].Hands[j].Blackjack)
                        {
                            mGameData.Players[i].Hands[j].Result = BlackjackResult.PUSH;
                        }
                        else
                        {
                            mGameData.Players[i].Hands[j].Result = BlackjackResult.LOST;
                        }

                    }
                }
            }
            else if (stopped)
            {
                // The dealer draws until HighValue is at least 17 and records each new value; 12
                // draws a Four to reach 16, then a Two to reach 18, and stops.
                while (hand.HighValue < 17)
                {
                    DebugLog("HandlePlayDealerHand hand.HighValue:" + hand.HighValue);

                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));
                    hand.HandValues.Add(hand.HighValue);
                }

                DebugLog("HandlePlayDealerHand; value:" + hand.HighValue);

                // A dealer bust wins every standing hand; hands already lost keep that result.
                if (hand.HighValue > 21)
                {
                    // Dealer busted, only winners now
                    for (int i = 0; i < mGameData.Players.Count; ++i)
                    {
                        for (int j = 0; j < mGameData.Players[i].Hands.Count; ++j)
                        {
                            BlackjackHandInfo thisHand = mGameData.Players[i].Hands[j];
                            if (thisHand.LastAction == BlackjackAction.STAND)
                            {
                                thisHand.Result = BlackjackResult.WON;
                            }
                        }
                    }
                }
                else
                {
                    DebugLog("HandlePlayDealerHand; compare to player hands; value:" + hand.HighValue);
                    for (int i = 0; i < mGameData.Players.Count; ++i)
                    {
                        for (int j = 0; j < mGameData.Players[i].Hands.Count; ++j)
                        {
                            BlackjackHandInfo thisHand = mGameData.Players[i].Hands[j];

                            // Only standing hands are compared; busted hands were already marked
                            // LOST during their turn.
                            if (thisHand.LastAction == BlackjackAction.STAND)
                            {
                                // Compare to dealer
                                if (thisHand.HighValue > hand.HighValue)
                                {
                                    thisHand.Result = BlackjackResult.WON;
                                }
                                else if (thisHand.HighValue == hand.HighValue)
                                {
                                    thisHand.Result = BlackjackResult.PUSH;
                                }
                                else
                                {
                                    thisHand.Result = BlackjackResult.LOST;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Player blackjack, winner is instantly set
                DebugLog("HandlePlayDealerHand; player blackjack;");
                // Reached when no hand stood but some player has blackjack; those hands win
                // outright.
                for (int i = 0; i < mGameData.Players.Count; ++i)
                {
                    for (int j = 0; j < mGameData.Players[i].Hands.Count; ++j)
                    {
                        BlackjackHandInfo thisHand = mGameData.Players[i].Hands[j];
                        if (thisHand.Blackjack)
                        {
                            thisHand.Result = BlackjackResult.WON;
                        }
                    }
                }
            }
        }

        ChangeState(BlackjackState.EndRound);
    }

    private void HandleEndRound()
    {
        // Calculate won chips
        List<int> winnings = new List<int>();
        for (int i = 0; i < mGameData.Players.Count; ++i)
        {
            for (int j = 0; j < mGameData.Players[i].Hands.Count; ++j)
            {
                BlackjackPlayerInfo player = mGameData.Players[i];
                BlackjackHandInfo hand = mGameData.Players[i].Hands[j];

                long wonChips = 0;

                // Payouts include the returned stake because bets were already deducted. Blackjack
                // pays 2.5×, truncated to an integer: 100 gives 150 + 100 = 250, and 15 gives 37.
                // A win pays 2×, a push 1× and a loss nothing.
                if (hand.Result == BlackjackResult.WON && hand.Blackjack)
                {
                    float baseReward = hand.Bet * 1.5f; //x2.5 because of chip return
                    float total = baseReward + hand.Bet;
                    wonChips = (int)total;
                    // winnings collects 1, 0 or -1 per human hand for the end-round game event.
                    if (player.IsHuman) winnings.Add(1);
                }
                else if (hand.Result == BlackjackResult.WON)
                {
                    wonChips = hand.Bet * 2;
                    if (player.IsHuman) winnings.Add(1);
                }
                else if (hand.Result == BlackjackResult.PUSH)
                {
                    wonChips = hand.Bet;
                    if (player.IsHuman) winnings.Add(0);
                }
                else if (hand.Result == BlackjackResult.LOST)
                {
                    if (player.IsHuman) winnings.Add(-1);
                }

                hand.WonChips = wonChips;
                player.WonChips += wonChips;

                DebugLog("wonChips:" + wonChips + ", player.IsHuman:" + player.IsHuman);
                // After resuming at EndRound, results are recomputed and shown, but no chips are
                // credited.
                if (player.IsHuman && !mStartedFromEndRound)
                {
                    ApplyWonChips(wonChips);
                }
            }
        }

        // Saved with State still EndRound and chips already credited; the next ChangeState saves
        // again as NewRound.
        BlackjackEventHandler.SaveGame(mGameData, mCardData);
        if (!mStartedFromEndRound) GameEvents.BlackjackEndRound(winnings);

        BlackjackEventHandler.EndRound(mGameData);
        // The next round starts immediately and reshuffles the shoe.
        ChangeState(BlackjackState.NewRound);
    }

    private void ApplyWonChips(long wonChips)
    {
        // Credits chips, including 0 for a lost hand, and reports the amount as a blackjack win
        // source.
        PlayerManager.Instance.UserChips += wonChips;
        GameEvents.Source(SourceType.WIN_BLACKJACK,
            ShopProductCurrencyType.CHIPS, (int)wonChips);
    }

    private void HandleEndGame()
    {
        BlackjackEventHandler.EndGame(mGameData);
        // EndGame leads straight to StopEngine, after which ChangeState does nothing.
        ChangeState(BlackjackState.StopEngine);
    }

    private void HandleStopEngine()
    {
        mStoppedEngine = true;
    }

    private void HandleHold()
    {
        mForceHold = true;
    }

    private void HandleContinue()
    {
        // Re-enters the state captured during the hold through ChangeState, which saves and runs
        // it.
        ChangeState(mContinueState);
    }

    #endregion

    #region Getters/Setters
    #endregion

    #region Public

    public void StopBlackjack()
    {
        // Handlers are removed before EndGame runs, so no bet or action events reach the engine
        // afterwards.
        BlackjackEventHandler.ContinueEvent -= HandleContinue;
        BlackjackEventHandler.HoldEvent -= HandleHold;

        BlackjackEventHandler.BlackjackPlayerBetEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent -= HandlePlayHandAction;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
        ChangeState(BlackjackState.EndGame);
    }

    #endregion

    #region Test

    /// <summary>
    /// Rebuilds the engine for a fresh game. mForceHold and mStartedFromEndRound are not cleared
    /// here. Earlier subscriptions are removed before StartBlackjack subscribes the handlers again.
    /// </summary>
    public void Reset()
    {
        BlackjackEventHandler.ContinueEvent -= HandleContinue;
        BlackjackEventHandler.HoldEvent -= HandleHold;

        BlackjackEventHandler.BlackjackPlayerBetEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent -= HandlePlayHandAction;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
        mGameData = new BlackjackGameData();
        mCardData = new BlackjackCardData();

        // Clearing mStartedEngine is what lets StartBlackjack pass its guard again.
        mStartedEngine = false;
        mStoppedEngine = false;
        mStartedFromSave = false;

        StartBlackjack();
    }

    #endregion

    #region Exit

    void OnDestroy()
    {
        // Static events keep a reference to this component, so the handlers are detached when it
        // is destroyed.
        BlackjackEventHandler.ContinueEvent -= HandleContinue;
        BlackjackEventHandler.HoldEvent -= HandleHold;

        BlackjackEventHandler.BlackjackPlayerBetEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent -= HandlePlayHandAction;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
    }

    #endregion
}
