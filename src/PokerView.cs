/*
 * Draws a poker table in Unity and animates it in response to poker events. Awake subscribes
 * handlers to PokerEventHandler, GameEvents and AdManager events, and OnDestroy removes the same
 * handlers. Start shows an interstitial ad, and the ad-finished callback opens the start popup.
 * Init configures the table, and for a saved game it also restores players, table cards, pot and
 * dealer button. The other handlers create seat panels and chip stacks, deal cards, move bets to
 * the pot and the pot to winners, then reset for the next hand. Most handlers call
 * PokerEventHandler.Hold, and call Continue only after delays divided by mSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Seats are found two ways: by seat index and by player id. Both lookups search _playerPanels and
/// _chipBets, so a panel or chip stack missing from those lists is invisible to every handler.
/// </summary>
public class PokerView : MonoBehaviour {
    public GameObject playersPanel;
    public GameObject tableCardsPanel;
    public GameObject table;

    public ChipBet pot;
    public ChipBet userChipBet;

    public DecisionButtonPanel userDecisionPanel;
    public DecisionInterface decisionInterface;

    public Text SpeedButtonText;

    public PlayerInfoPanel userPanel;

    public TablePositions tablePositions;

    public PokerTween pokerTween;

    public TableCards tableCards;

    public PokerSpotLights pokerSpotLights;


    public WonText wonText;
    public RectTransform dealerButton;
    public Text blindsIncreasedText;
    /// <summary>
    /// Cached in Awake. It fades the dealer button out while seats are rebuilt or a hand is paid
    /// out, and back in when blinds are posted or a save is restored.
    /// </summary>
    private Image _dealerButtonImage;

    /// <summary>
    /// Holds one panel per seated player, the scene's userPanel included. AddPlayers rebuilds it.
    /// NewRoundRoutineContinue removes busted players from it and appends new ones.
    /// </summary>
    private List<PlayerInfoPanel> _playerPanels;
    /// <summary>
    /// Allocated in AddPlayers with five slots, one per community card.
    /// </summary>
    private CardImage[] _tableCards;
    /// <summary>
    /// Holds one ChipBet per seat, userChipBet included. A ChipBet is active only while it shows a
    /// bet for the current street.
    /// </summary>
    private List<ChipBet> _chipBets;

    /// <summary>
    /// Largest LastBet seen in the current betting street. It is reset to zero when bets are pushed
    /// into the pot and at each new round.
    /// </summary>
    private long _highestBet;

    /// <summary>
    /// Every animation delay and duration is divided by this value, so 2 halves each wait and 0.5
    /// doubles it. UpdateSpeed and PokerSpeedToggle set it.
    /// </summary>
    private float mSpeed = 1f;

    private PokerGameData _pokerGameData;
    private PokerGameSaveData _pokerGameSaveData;


    private PokerController _pokerController;

    /// <summary>
    /// Read by AddPlayers to decide whether that method owes a Continue for its Hold.
    /// </summary>
    private bool _startedFromSaveData;

    /// <summary>
    /// Set by the skip flag on decision and betting events and by SkipRoundEvent. It makes
    /// table-card and showdown handlers return early, and NewRoundRoutineContinue clears it.
    /// </summary>
    private bool _skipRound;

    /// <summary>
    /// Rebuilt for each showdown from the main-pot winners' result cards, then passed to
    /// tableCards.ShowHandResult.
    /// </summary>
    private List<CardInfo> _tableCardsToHighlight;

    /// <summary>
    /// Name text of the last panel reused by AddPlayersToTableRoutine. It stops the same vacated
    /// panel from being chosen for two new players in a row.
    /// </summary>
    string prevPlayer = string.Empty;

    #region MonoBehaviour

    private void Update() {
    }

    private void Awake() {
        // Each subscription here has a matching removal in OnDestroy. The events are on types, not
        // instances, so a handler left attached would still be called after this view is
        // destroyed.
        PokerEventHandler.PokerRoomStartEvent += Init;
        PokerEventHandler.PokerRoomAddPlayersEvent += AddPlayersEvent;
        PokerEventHandler.PokerRoomPlayerBettingActionEvent += ShowBettingAction;
        PokerEventHandler.PokerRoomDealPlayerCards += AddPlayerCards;
        PokerEventHandler.PokerRoomDealTableCards += AddTableCards;
        PokerEventHandler.PokerRoomNewRoundEvent += ShowNewRound;
        PokerEventHandler.PokerRoomWaitingForDecisionEvent += ShowWaitingForDecision;
        PokerEventHandler.PokerRoomDivideChipsEvent += ShowDivideChips;
        PokerEventHandler.PokerRoomPostBlindsEvent += ShowBlinds;
        PokerEventHandler.PokerRoomEndGameEvent += ShowEndGame;
        PokerEventHandler.PokerSpeedUpdated += UpdateSpeed;
        PokerEventHandler.SkipRoundEvent += OnSkipRound;
        GameEvents.OnUserAvatarChanged += OnUserAvatarChanged;
        AdManager.OnInterstitialFinished += OnInterstitialFinished;

        NotificationManager.Instance.RemoveAllNotifications();

        // The dealer button's Image is cached once here. Every later fade goes through this field,
        // guarded by a null check.
        _dealerButtonImage = dealerButton.GetComponent<Image>();
        // Hidden until a bet or a restored RoundBet gives the user's chips an amount.
        userChipBet.gameObject.SetActive(false);
    }

    private void OnDestroy() {
        PokerEventHandler.PokerRoomStartEvent -= Init;
        PokerEventHandler.PokerRoomAddPlayersEvent -= AddPlayersEvent;
        PokerEventHandler.PokerRoomPlayerBettingActionEvent -= ShowBettingAction;
        PokerEventHandler.PokerRoomDealPlayerCards -= AddPlayerCards;
        PokerEventHandler.PokerRoomDealTableCards -= AddTableCards;
        PokerEventHandler.PokerRoomNewRoundEvent -= ShowNewRound;
        PokerEventHandler.PokerRoomWaitingForDecisionEvent -= ShowWaitingForDecision;
        PokerEventHandler.PokerRoomDivideChipsEvent -= ShowDivideChips;
        PokerEventHandler.PokerRoomPostBlindsEvent -= ShowBlinds;
        PokerEventHandler.PokerRoomEndGameEvent -= ShowEndGame;
        PokerEventHandler.PokerSpeedUpdated -= UpdateSpeed;
        PokerEventHandler.SkipRoundEvent -= OnSkipRound;
        GameEvents.OnUserAvatarChanged -= OnUserAvatarChanged;
        AdManager.OnInterstitialFinished -= OnInterstitialFinished;

        // DOKill stops any fade still running on the button, so no tween touches it after
        // destruction.
        if (_dealerButtonImage != null)
            _dealerButtonImage.DOKill();
    }

    private void OnUserAvatarChanged(Sprite obj) {
        userPanel.ChangeAvatar(obj);
    }

    /// <summary>
    /// The game does not start here. Only the ad placement depends on whether a saved game exists,
    /// and the start popup follows from OnInterstitialFinished.
    /// </summary>
    private void Start() {
        _pokerGameSaveData = MatchManager.Instance.GetPokerGameSaveData();
        if (_pokerGameSaveData == null) {
            AdManager.Instance.ShowInterstitialAd(AdTiming.POKER_START);
        }
        else {
            AdManager.Instance.ShowInterstitialAd(AdTiming.POKER_START_SAVEGAME);
        }
    }

    /// <summary>
    /// The popup opens whether or not an ad was actually shown, because showedAd is ignored.
    /// </summary>
    private void OnInterstitialFinished(bool showedAd) {
        ShowPokerStart();
    }

    /// <summary>
    /// Chooses the start popup by the current spot's type. Any type other than the three checked
    /// falls back to the generic StartPokerPopup.
    /// </summary>
    void ShowPokerStart() {
        var spot = MatchManager.Instance.CurrentSpot;
        if (spot.spotType == SpotType.NotoriousSpot) {
            MenuManager.Instance.Show<StartNotoriousPokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
        else if (spot.spotType == SpotType.MainSpot) {
            MenuManager.Instance.Show<StartMainPokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
        else if (spot.spotType == SpotType.DailyChallengeSpot) {
            MenuManager.Instance.Show<StartDailyChallengePokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
        else {
            MenuManager.Instance.Show<StartPokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
    }

    #endregion

    #region Game Start

    /// <summary>
    /// Table size must reach positions, spotlights and win text before any seat is placed, since
    /// later handlers ask tablePositions for coordinates. Speed is read before the save branch,
    /// because its card stagger divides by mSpeed.
    /// </summary>
    private void Init(PokerGameData gameInfo, PokerMemory pokerMemory, bool startedFromSaveData) {
        _pokerGameData = gameInfo;
        _startedFromSaveData = startedFromSaveData;
        tablePositions.Init(gameInfo.tableSize);
        pokerSpotLights.Init(gameInfo.tableSize);
        wonText.Init(gameInfo.tableSize);

        UpdateSpeed();

        // The chip denominations depend on the total chips in play. For example, a buy-in of 1000
        // with 6 players gives 6000.
        FichesCalculator.currentAvailable =
            FichesCalculator.GetAvailableValues(gameInfo.buyinChips * gameInfo.playerAmount);

        // loaded from a save
        if (startedFromSaveData) {
            GameEvents.SaveDataFound();

            // addFromSave is true here, so AddPlayers restores cards, folds and round bets, and
            // calls no Continue itself.
            AddPlayers(gameInfo.Players, true);
            int tableCardIndex = 0;
            for (int i = 0; i < gameInfo.TableCards.Count; i++) {
                // Restored cards are staggered 0.15 s apart divided by speed. At speed 1, a saved
                // flop appears at 0, 0.15 and 0.3 s.
                StartCoroutine(AddTableCard(tableCardIndex, gameInfo.TableCards[i], i * 0.15f / mSpeed));
                tableCardIndex++;
            }

            pot.SetScale(new Vector3(0.6f, 0.6f, 1f));
            pot.UpdateAmount(gameInfo.CurrentTotalChipsInPot);

            if (_dealerButtonImage != null) {
                // AddPlayers has just started a 0.2 s fade-out. Killing it first keeps that fade
                // from overriding this fade-in.
                _dealerButtonImage.DOKill();
                _dealerButtonImage.DOFade(1f, 0.1f);
            }

            dealerButton.anchoredPosition = tablePositions.GetDealerButtonPos(gameInfo.DealerIndex);
        }
    }

    private void AddPlayersEvent(List<PokerPlayerInfo> players) {
        AddPlayers(players);
    }

    /// <summary>
    /// Calls Hold, then rebuilds the seat lists from scratch. The user reuses the scene's userPanel
    /// and userChipBet; every other player gets a "Player" and a "ChipBet" prefab loaded from
    /// Resources.
    /// </summary>
    void AddPlayers(List<PokerPlayerInfo> players, bool addFromSave = false) {
        PokerEventHandler.Hold();
        int amount = players.Count;
        _playerPanels = new List<PlayerInfoPanel>();
        _tableCards = new CardImage[5];
        _chipBets = new List<ChipBet>();

        if (_dealerButtonImage != null) {
            _dealerButtonImage.DOFade(0f, 0.2f);
        }

        Vector2 pos = Vector2.zero;
        Object prefab = null;
        GameObject go = null;
        for (int i = 0; i < amount; i++) {
            int seatIndex = players[i].SeatIndex;
            // The local user is recognised only by PlayerId matching PlayerManager's user.
            if (players[i].PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
                userPanel.Init(players[i]);
                _playerPanels.Add(userPanel);
                userChipBet.gameObject.SetActive(false);
                userChipBet.seatIndex = seatIndex;
                _chipBets.Add(userChipBet);
                if (addFromSave) {
                    // Reads indexes 0 and 1 whenever the list is non-empty, so a restored hand
                    // must hold two cards.
                    if (players[i].HandCards != null && players[i].HandCards.Count > 0) {
                        userPanel.AddCard(players[i].HandCards[0], 0);
                        userPanel.AddCard(players[i].HandCards[1], 1);
                    }

                    // A folded user's cards stay face down and the panel is put straight into its
                    // folded look.
                    if (!players[i].Folded) {
                        userPanel.UpdateHandType(players[i].HandValue, 1.1f);
                        userPanel.ShowCardsFront();
                    }
                    else {
                        userPanel.Fold(false);
                    }

                    userChipBet.UpdateAmount(players[i].RoundBet);
                }
            }
            else {
                pos = tablePositions.GetPlayerPos(seatIndex);
                prefab = Resources.Load("Player");
                go = Instantiate(prefab) as GameObject;
                // SetAsFirstSibling puts the seat panel behind earlier siblings. The chip stack
                // below uses SetAsLastSibling, so it draws above all panels.
                go.transform.SetParent(playersPanel.transform, false);
                go.transform.SetAsFirstSibling();
                go.GetComponent<RectTransform>().anchoredPosition = pos;
                go.name = "Player " + players[i].Name;

                PlayerInfoPanel iPanel = go.GetComponent<PlayerInfoPanel>();
                iPanel.Init(players[i]);
                _playerPanels.Add(iPanel);

                prefab = Resources.Load("ChipBet");
                GameObject chips = Instantiate(prefab) as GameObject;
                chips.transform.SetParent(playersPanel.transform, false);
                chips.transform.SetAsLastSibling();
                chips.GetComponent<RectTransform>().anchoredPosition = tablePositions.GetChipsPosition(seatIndex);
                chips.SetActive(false);
                ChipBet chipBet = chips.GetComponent<ChipBet>();
                chipBet.seatIndex = seatIndex;
                _chipBets.Add(chipBet);

                if (addFromSave) {
                    // Folded opponents restored from a save get no cards at all.
                    if (!players[i].Folded && players[i].HandCards != null && players[i].HandCards.Count > 0) {
                        iPanel.AddCard(players[i].HandCards[0], 0);
                        iPanel.AddCard(players[i].HandCards[1], 1);
                    }

                    chipBet.UpdateAmount(players[i].RoundBet);
                }
            }
        }

        // Continue is reached only for the add-players event in a game that started from a save.
        // In every other case this method calls no Continue after its Hold.
        if (_startedFromSaveData && !addFromSave) {
            PokerEventHandler.Continue();
        }
    }

    /// <summary>
    /// playerCount acts as this player's 1-based position in the deal. The first card waits
    /// (playerCount - 1) × 0.05 s, and the second waits Players.Count × 0.05 s more. With 6
    /// players, the third gets cards at 0.1 s and 0.4 s. These delays ignore mSpeed.
    /// </summary>
    private void AddPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> cards, int playerCount) {
        PokerEventHandler.Hold();
        float firstDelay = 0.05f;
        float firstDelayByPlayer = (playerCount - 1) * firstDelay;
        float secondDelayByPlayer = _pokerGameData.Players.Count * firstDelay;
        StartCoroutine(AddCard(_playerInfo, cards, playerCount, firstDelayByPlayer, secondDelayByPlayer));
    }

    IEnumerator AddCard(PokerPlayerInfo playerInfo, List<CardInfo> cards, int playerCount, float firstDelay,
        float secondDelay) {
        // Looked up by seat before the wait. A player without a panel makes panel null when
        // AddCard is called below.
        PlayerInfoPanel panel = GetPanelBySeatIndex(playerInfo.SeatIndex);
        yield return new WaitForSeconds(firstDelay);

        if (playerInfo.PlayerId != PlayerManager.Instance.UserInfo.PlayerId) {
            SoundManager.Instance.PlaySound("DealCard1", 0f, -1f, Random.Range(0.8f, 1.1f), false);
        }
        else {
            SoundManager.Instance.PlaySound("DealUserCards", 0f, -1f, Random.Range(0.8f, 1.1f), false);
        }

        panel.AddCard(cards[0], 0, true);
        yield return new WaitForSeconds(secondDelay);
        if (playerInfo.PlayerId != PlayerManager.Instance.UserInfo.PlayerId) {
            SoundManager.Instance.PlaySound("DealCard2", 0f, -1f, Random.Range(0.8f, 1.1f), false);
        }

        panel.AddCard(cards[1], 1, true);
        // The hand type is shown only after both cards are on the panel.
        panel.UpdateHandType(playerInfo.HandValue, 1.1f);

        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
            // Only the user's own cards are turned face up when dealt.
            panel.ShowCardsFront();
        }

        // Each call does a Hold, but only the coroutine for the last player in the deal calls
        // Continue.
        if (playerCount == _pokerGameData.Players.Count) {
            PokerEventHandler.Continue();
        }
    }

    private void AddTableCards(PokerGameData gameData, List<CardInfo> cards, PokerPlayerInfo user) {
        // Returns before Hold when skipping, so no Continue is owed.
        if (_skipRound) return;

        PokerEventHandler.Hold();
        StartCoroutine(AddBetsToPot(gameData, cards, user));
    }

    /// <summary>
    /// Runs in two stages: it moves this street's bets into the pot, then reveals the new community
    /// cards. It checks _skipRound after each wait and then calls Continue, so the Hold from
    /// AddTableCards is matched on every path through it.
    /// </summary>
    private IEnumerator AddBetsToPot(PokerGameData gameData, List<CardInfo> cards, PokerPlayerInfo user) {
        // At speed 1.25 the pause before new cards is 0.88 s, and the chip tween lasts 0.32 s.
        float delay = 1.1f / mSpeed;
        float duration = 0.4f / mSpeed;

        //	1. PUSH BETS INTO POT
        for (int i = 0; i < _chipBets.Count; i++) {
            ChipBet chipBet = _chipBets[i];
            // Only active stacks held a bet this street. Each one is hidden as soon as its tween
            // starts, so the flying chips replace it.
            if (chipBet.gameObject.activeInHierarchy) {
                Vector2 from = chipBet.GetComponent<RectTransform>().anchoredPosition + chipBet.GetChipsPos();
                Vector2 to = pot.GetComponent<RectTransform>().anchoredPosition + pot.GetChipsPos();
                pokerTween.TweenChips(chipBet.chipAmount, from, to, 0f / mSpeed, duration, null);
                chipBet.gameObject.SetActive(false);
            }
        }

        int playersAmount = _playerPanels.Count;
        for (int playerIndex = 0; playerIndex < playersAmount; playerIndex++) {
            PlayerInfoPanel iPanel = _playerPanels[playerIndex];
            iPanel.UpdateState(PokerAction.NONE, 1f);
        }

        _highestBet = 0;

        // Counts players still in the hand. If every one of them is all-in, or all but one, the
        // opponents' cards are turned up and the wait grows by 0.4 s. Example: 4 players, 1
        // folded, 2 all-in gives 3 in the pot and 2 + 1 == 3, so the cards are revealed.
        var foldedPlayers = gameData.Players.Count(x => (x.Folded));

        var allInPlayers = gameData.Players.Count(x => (x.AllIn));
        var playersInPot = gameData.Players.Count - foldedPlayers;
        if (allInPlayers == playersInPot || allInPlayers + 1 == playersInPot) {
            for (int i = 0; i < gameData.Players.Count; i++) {
                if (!(gameData.Players[i].PlayerId == PlayerManager.Instance.UserInfo.PlayerId) &&
                    !gameData.Players[i].Folded) {
                    GetPanelByPlayerId(gameData.Players[i].PlayerId).ShowCardsFront();
                }
            }
            delay += 0.4f / mSpeed;
        }

        yield return new WaitForSeconds(delay);

        if (_skipRound) {
            PokerEventHandler.Continue();
            yield break;
        }

        //2. SHOW NEW CARDS
        int cardIndex = 0;
        // The flop starts at slot 0, the turn at slot 3 and the river at slot 4. Any other state
        // also starts at 0. A null card is skipped, but it still advances the slot.
        if (gameData.RoundState == RoundState.Turn) {
            cardIndex = 3;
        }
        else if (gameData.RoundState == RoundState.River) {
            cardIndex = 4;
        }

        int amount = cards.Count;
        // This wait covers the last card's stagger plus 0.15 s. For three flop cards at speed 1 it
        // is 0.6 s.
        delay = (0.15f * amount + 0.15f) / mSpeed;
        for (int i = 0; i < amount; i++) {
            if (cards[i] != null) {
                StartCoroutine(AddTableCard(cardIndex, cards[i], i * 0.15f / mSpeed));
            }

            cardIndex++;
        }

        yield return new WaitForSeconds(delay);

        if (_skipRound) {
            PokerEventHandler.Continue();
            yield break;
        }

        // The user's hand type is refreshed only after the new board cards have appeared.
        userPanel.UpdateHandType(user.HandValue, 0f);
        PokerEventHandler.Continue();
    }

    private IEnumerator AddTableCard(int index, CardInfo cardInfo, float delay) {
        yield return new WaitForSeconds(delay);

        // Checked again after the delay, so cards already scheduled stop appearing once a skip
        // starts.
        if (_skipRound) yield break;

        if (tableCards != null) {
            Vector2 cardPos = tablePositions.GetTableCardPos(index);
            // A zero position from tablePositions is treated as "no slot", and the card is not
            // drawn.
            if (cardPos != Vector2.zero) {
                tableCards.ShowCard(index, cardPos, cardInfo);
            }
        }
    }

    /// <summary>
    /// Moves the dealer button to the dealer's seat, provided that seat has a panel. The Hold is
    /// released by a fixed 0.5 s delayed Continue that ignores mSpeed.
    /// </summary>
    private void ShowBlinds(PokerPlayerInfo dealer, PokerPlayerInfo smallBlind, PokerPlayerInfo bigBlind) {
        PokerEventHandler.Hold();
        int amount = _playerPanels.Count;
        for (int i = 0; i < amount; i++) {
            PlayerInfoPanel player = _playerPanels[i];
            if (dealer.PlayerId == player.playerId) {
                if (_dealerButtonImage != null) {
                    _dealerButtonImage.DOFade(1f, 0.2f);
                }

                dealerButton.anchoredPosition = tablePositions.GetDealerButtonPos(dealer.SeatIndex);
            }
        }

        StartCoroutine(DelayedPokerContinue(0.5f));
    }

    #endregion

    #region Betting

    /// <summary>
    /// No Hold is taken here. The skip flag is stored first, so a skipping decision shows no turn
    /// highlight and no buttons.
    /// </summary>
    private void ShowWaitingForDecision(PokerPlayerInfo playerInfo, float decisionTime, PokerGameData gameData,
        bool skip) {
        _skipRound = skip;

        if (_skipRound) return;

        PlayerInfoPanel panel = GetPanelBySeatIndex(playerInfo.SeatIndex);
        if (panel) {
            panel.ShowPlayerTurn(true);
            pokerSpotLights.ShowSpot(playerInfo.SeatIndex);
        }

        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
            // The user's call amount is capped at the stack. Example: highest total bet 400,
            // user's total 100, stack 250 gives 300, which is capped to 250.
            long amountAvailable = gameData.CurrentHighestTotalBet - playerInfo.TotalBet;

            if (amountAvailable > playerInfo.Stack) {
                amountAvailable = playerInfo.Stack;
            }

            decisionInterface.ShowActiveButtons(playerInfo.AvailableActions, playerInfo, gameData.bigBlindAmount,
                gameData.MinimalBet, amountAvailable, gameData.CurrentTotalChipsInPot);
        }
    }

    /// <summary>
    /// The turn highlight and spotlights are cleared before the skip check, so a skipped round
    /// still leaves no stale highlight.
    /// </summary>
    private void ShowBettingAction(PokerPlayerInfo _playerInfo, long _currentTotalChipsInPot, bool skip) {
        _skipRound = skip;

        PlayerInfoPanel panel = GetPanelBySeatIndex(_playerInfo.SeatIndex);
        panel.ShowPlayerTurn(false);
        pokerSpotLights.HideAllSpots(0.2f);

        if (_skipRound) return;

        PokerEventHandler.Hold();

        // The panel's stack is updated at once. The matching chip stack and pot update later, in
        // OnChipsTweenCompleted.
        panel.UpdateChips(_playerInfo.Stack, false);

        if (_playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
            decisionInterface.DeactivateButtons();
            if (_playerInfo.LastAction == PokerAction.FOLD) {
                // Once the user folds, the skip button replaces the decision buttons.
                decisionInterface.ShowSkipButton();
            }
        }

        if (_playerInfo.LastAction == PokerAction.CHECK) {
            SoundManager.Instance.PlaySound("Check", 0f, -1f, Random.Range(0.8f, 1.1f), false);
        }

        if (_playerInfo.LastBet > _highestBet) {
            _highestBet = _playerInfo.LastBet;
        }

        ChipBet chipBet = GetChipBetBySeatIndex(_playerInfo.SeatIndex);
        // A fold greys out the panel. A positive bet flies chips from the panel to its chip stack,
        // and the action label is set when that tween completes. Any other action is labelled
        // straight away.
        if (_playerInfo.LastAction == PokerAction.FOLD) {
            Fold(_playerInfo);
            panel.UpdateState(PokerAction.FOLD, 0f);
        }
        else if (_playerInfo.LastBet > 0) {
            Vector2 from = panel.GetComponent<RectTransform>().anchoredPosition + panel.GetChipsPos();
            Vector2 to = chipBet.GetComponent<RectTransform>().anchoredPosition + chipBet.GetChipsPos();
            pokerTween.TweenChips(_playerInfo.LastBet, from, to, 0f / mSpeed, 0.2f / mSpeed, OnChipsTweenCompleted,
                _playerInfo, _currentTotalChipsInPot, _playerInfo.LastAction);
        }
        else {
            panel.UpdateState(_playerInfo.LastAction, 0f);
        }

        // During the Blinds state this method calls no Continue after its Hold.
        if (_pokerGameData.pokerState != PokerState.Blinds) {
            StartCoroutine(DelayedPokerContinue(0.3f));
        }
    }

    IEnumerator DelayedPokerContinue(float delay) {
        yield return new WaitForSeconds(delay);
        PokerEventHandler.Continue();
    }

    /// <summary>
    /// The args order must match the extra arguments given to TweenChips in ShowBettingAction:
    /// player info, pot total, then action.
    /// </summary>
    private void OnChipsTweenCompleted(params object[] args) {
        PokerPlayerInfo _playerInfo = (PokerPlayerInfo) args[0];
        long amount = (long) args[1];
        PokerAction action = (PokerAction) args[2];

        PlayerInfoPanel panel = GetPanelBySeatIndex(_playerInfo.SeatIndex);
        ChipBet chipBet = GetChipBetBySeatIndex(_playerInfo.SeatIndex);
        // Shows RoundBet, the player's whole total for this street, not just the last raise.
        chipBet.UpdateAmount(_playerInfo.RoundBet);
        panel.UpdateState(action, 0f);

        pot.SetScale(new Vector3(0.6f, 0.6f, 1f));
        // The pot shows the total reported when the action happened, not a sum of the stacks on
        // the table.
        pot.UpdateAmount(amount);
    }

    private void Fold(PokerPlayerInfo _playerInfo) {
        int seatIndex = _playerInfo.SeatIndex;
        PlayerInfoPanel panel = GetPanelBySeatIndex(seatIndex);
        // The flag passed to Fold is true only for the local user.
        panel.Fold(_playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId);
    }

    #endregion

    #region New Round

    private void ShowDivideChips(List<PokerPotInfo> pokerPots) {
        StartCoroutine(showDivideChips(pokerPots));
    }

    /// <summary>
    /// Pays out a finished hand. It pushes the remaining bets into the pot, records hand results,
    /// animates each winner once, reports the user's results to GameEvents, then calls Continue
    /// after a closing pause. A skipped round records results only and calls Continue at once.
    /// </summary>
    private IEnumerator showDivideChips(List<PokerPotInfo> pokerPots) {
        PokerEventHandler.Hold();
        _tableCardsToHighlight = new List<CardInfo>();

        // Worked out from this view's game data, not from the pots.
        var wonByFold =
            false; // true when only one player is left in the hand, so no cards are compared
        var foldedPlayers = 0;
        for (var i = 0; i < _pokerGameData.Players.Count; i++) {
            if (_pokerGameData.Players[i].Folded)
                foldedPlayers++;
        }

        if (_pokerGameData.Players.Count - foldedPlayers == 1)
            wonByFold = true;

        int amount = _playerPanels.Count;
        for (int i = 0; i < amount; i++) {
            PlayerInfoPanel iPanel = _playerPanels[i];
            iPanel.ResetState();
        }

        // In a skipped round nothing is animated. Results are still recorded unless the hand was
        // won by fold, so the last-hand data stays filled in.
        if (_skipRound) {
            if (!wonByFold) {
                MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Clear();
                foreach (var player in _pokerGameData.Players) {
                    if (!player.Folded) {
                        UpdateHandResults(player, GetPanelByPlayerId(player.PlayerId));
                    }
                }

                UpdateTableCardsInResults();
                // A LastHandResultData instance is passed as the comparer for sorting the list.
                MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Sort(new LastHandResultData());
            }

            PokerEventHandler.Continue();
            yield break;
        }

        decisionInterface.HideSkipButton();
        yield return new WaitForSeconds(0.3f / mSpeed);

        // The pot label is updated only after this 0.6 s (scaled) tween has finished.
        float duration = 0.6f;
        for (int i = 0; i < _chipBets.Count; i++) {
            ChipBet chipBet = _chipBets[i];
            if (chipBet.gameObject.activeInHierarchy) {
                Vector2 from = chipBet.GetComponent<RectTransform>().anchoredPosition + chipBet.GetChipsPos();
                Vector2 to = pot.GetComponent<RectTransform>().anchoredPosition + pot.GetChipsPos();
                pokerTween.TweenChips(chipBet.chipAmount, from, to, 0f / mSpeed, duration / mSpeed, null);
                chipBet.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(duration / mSpeed);

        pot.UpdateAmount(_pokerGameData.CurrentTotalChipsInPot);

        if (_dealerButtonImage != null) {
            _dealerButtonImage.DOFade(0f, 0.2f);
        }

        float delay = 2f; // time to remove all the elements at the end of the match. And show the results
        if (wonByFold) {
            delay = 0.2f; // faster transition
        }

        yield return new WaitForSeconds(delay / mSpeed);

        // A player who wins several pots is animated once, at the first pot that lists them.
        // Winning the main and a side pot therefore shows only the main-pot effects.
        List<int> winnersAlreadyAnimated = new List<int>();

        duration = 0.6f;
        bool userHasWon = false;
        if (!wonByFold) {
            MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Clear();
            foreach (var player in _pokerGameData.Players) {
                if (!player.Folded) {
                    UpdateHandResults(player, GetPanelByPlayerId(player.PlayerId));
                }
            }

            UpdateTableCardsInResults();
            MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Sort(new LastHandResultData());
        }

        for (int i = 0; i < pokerPots.Count; i++) {
            //Usually mainpot
            PokerPotInfo pokerPot = pokerPots[i];
            int winnerCount = pokerPot.Winners.Count;

            for (int j = 0; j < winnerCount; j++) {
                PokerPlayerInfo pokerPlayerInfo = pokerPot.Winners[j].PlayerInfo;
                if (winnersAlreadyAnimated.Contains(pokerPlayerInfo.PlayerId))
                    continue;
                winnersAlreadyAnimated.Add(pokerPlayerInfo.PlayerId);

                PlayerInfoPanel winnersPlayerPanel = GetPanelByPlayerId(pokerPlayerInfo.PlayerId);
                // If a winner has no panel, the coroutine ends here, before the final Continue.
                if (winnersPlayerPanel == null) yield break;

                // Only pot index 0 counts as the high hand. It drives the big-win sound, the
                // spotlight, card highlighting and the win text.
                bool highHand = i == 0;
                if (pokerPlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
                    userHasWon = true;
                    if (i == 0 && !wonByFold) {
                        SoundManager.Instance.PlaySound("PlayerWinsBigHand");
                    }
                    else {
                        SoundManager.Instance.PlaySound("PlayerWinsHand");
                    }
                }

                if (!wonByFold) {
                    if (highHand) {
                        winnersPlayerPanel.ShowWon();
                        pokerSpotLights.ShowSpot(pokerPlayerInfo.SeatIndex);
                        _tableCardsToHighlight.AddRange(pokerPlayerInfo.LastHandResult.SideCards);
                        _tableCardsToHighlight.AddRange(pokerPlayerInfo.LastHandResult.CardsForResult);
                    }

                    winnersPlayerPanel.ShowHandResult(pokerPlayerInfo.LastHandResult, highHand);

                    // Win text appears for the main pot, or for any pot split between several
                    // winners. When the hand was won by fold, it appears only for split pots and
                    // carries no hand result.
                    if (highHand || winnerCount > 1) {
                        wonText.ShowText(pokerPlayerInfo.SeatIndex, pokerPlayerInfo.LastHandResult, i);
                    }
                }
                else {
                    if (winnerCount > 1) {
                        wonText.ShowText(pokerPlayerInfo.SeatIndex, null, i);
                    }
                }

                // Each winner's payout runs as its own coroutine, so every winner's chips move at
                // the same time.
                StartCoroutine(MovePot(pokerPlayerInfo, winnersPlayerPanel, duration));
            }
        }

        if (!wonByFold) {
            tableCards.ShowHandResult(_tableCardsToHighlight);
        }

        if (!userHasWon) {
            SoundManager.Instance.PlaySound("PlayerLosesHand");
        }

        for (int i = 0; i < _pokerGameData.Players.Count; i++) {
            PokerPlayerInfo player = _pokerGameData.Players[i];
            if (player != null && player.IsHuman) {
                GameEvents.UserHandPlayed(player.Folded);
            }
        }

        // Unfolded players who won nothing still show their hand result. Every panel then gets its
        // visual state from the final player data.
        for (int i = 0; i < _pokerGameData.Players.Count; i++) {
            PokerPlayerInfo pokerPlayerInfo = _pokerGameData.Players[i];
            PlayerInfoPanel panel = GetPanelByPlayerId(pokerPlayerInfo.PlayerId);
            if (panel == null) continue;

            if (!pokerPlayerInfo.Folded && !winnersAlreadyAnimated.Contains(pokerPlayerInfo.PlayerId) &&
                pokerPlayerInfo.LastHandResult != null) {
                panel.ShowHandResult(pokerPlayerInfo.LastHandResult, false);
            }

            panel.UpdateVisualStates(pokerPlayerInfo);

            // For each unfolded non-human player with a result, a defeat is reported when the user
            // is among the winners of CurrentChipsPerPot[0]. When that pot is split, the report is
            // skipped if the player's hand value equals that of Players[0].
            if (pokerPlayerInfo.LastHandResult != null && !pokerPlayerInfo.IsHuman && !pokerPlayerInfo.Folded) {
                var pokerPot = _pokerGameData.CurrentChipsPerPot[0];
                for (var j = 0; j < pokerPot.Winners.Count; j++) {
                    if (pokerPot.Winners[j].PlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
                        if (pokerPot.Winners.Count > 1) {
                            if (_pokerGameData.Players[0].LastHandResult.HandValue !=
                                pokerPlayerInfo.LastHandResult.HandValue) {
                                GameEvents.UserHandDefeated((HandValue) pokerPlayerInfo.LastHandResult.HandValue);
                            }
                        }
                        else {
                            GameEvents.UserHandDefeated((HandValue) pokerPlayerInfo.LastHandResult.HandValue);
                        }
                    }
                }
            }
        }


        delay = 5f; //time to remove all the elements at the end of the match. And show the results
        if (wonByFold) {
            delay = 3f; // faster in case of win by fold
        }

        // The table stays on screen for 5 s (3 s after a fold win), divided by speed, before
        // Continue lets the next event through.
        yield return new WaitForSeconds(delay / mSpeed);

        PokerEventHandler.Continue();
    }

    /// <summary>
    /// Copies the saved game's table cards into the last-hand record. If any link in that chain is
    /// null, it logs which one and returns without changing anything.
    /// </summary>
    private void UpdateTableCardsInResults() {
        if (MatchManager.Instance.GetPokerGameSaveData() == null) {
            Debug.LogError("MatchManager.Instance.GetPokerGameSaveData() = null");
            return;
        }

        if (MatchManager.Instance.GetPokerGameSaveData().pokerGameData == null) {
            Debug.LogError("MatchManager.Instance.GetPokerGameSaveData().pokerGameData = null");
            return;
        }

        if (MatchManager.Instance.GetPokerGameSaveData().pokerGameData.TableCards == null) {
            Debug.LogError("MatchManager.Instance.GetPokerGameSaveData().pokerGameData.TableCards = null");
            return;
        }

        if (MatchManager.Instance.GetLastHandResultData() == null) {
            Debug.LogError("MatchManager.Instance.GetLastHandResultData() = null");
            return;
        }

        if (MatchManager.Instance.GetLastHandResultData().cardsOnTable == null) {
            Debug.LogError("MatchManager.Instance.GetLastHandResultData().cardsOnTable = null");
            return;
        }

        MatchManager.Instance.GetLastHandResultData().cardsOnTable.Clear();
        MatchManager.Instance.GetLastHandResultData().cardsOnTable
            .AddRange(MatchManager.Instance.GetPokerGameSaveData().pokerGameData.TableCards);
    }

    private void UpdateHandResults(PokerPlayerInfo info, PlayerInfoPanel infoPanel) {
        if (info.LastHandResult == null)
            return;

        var cardsForResult = new List<CardInfo>();
        cardsForResult.AddRange(info.LastHandResult.CardsForResult);
        // The result cards come first, then the side cards.
        cardsForResult.AddRange(info.LastHandResult.SideCards);
        long lastStack = 0;
        if (infoPanel != null) {
            // Read before OnTweenChipsToWinnerCompleted calls UpdateChips with the new stack.
            // Example: a final Stack of 1500 against a panel showing 1000 gives chipsWon 500. With
            // no panel, the whole stack counts as won.
            lastStack = infoPanel.stack;
        }

        var lastHandResultDataList = MatchManager.Instance.GetLastHandResultData().lastHandResultDataList;

        LastHandResultData lastHandResultData = new LastHandResultData();

        lastHandResultData.playerID = info.PlayerId;

        lastHandResultData.playerName = info.Name;
        lastHandResultData.handCards = new List<CardInfo>(info.HandCards);
        lastHandResultData.winningCards = cardsForResult;
        lastHandResultData.handValue = (HandValue) info.LastHandResult.HandValue;
        lastHandResultData.chipsWon = info.Stack - lastStack;

        lastHandResultDataList.Add(lastHandResultData);
    }

    /// <summary>
    /// Flies the winner's gain, which is new Stack minus the panel's stack, from the pot to the
    /// winner. After the same 0.5 s delay as the tween, it sets the pot display to 0. With several
    /// winners, each coroutine zeroes the pot again.
    /// </summary>
    IEnumerator MovePot(PokerPlayerInfo winnersPokerPlayerInfo, PlayerInfoPanel winnersPlayerPanel, float duration) {
        Vector2 from = pot.GetComponent<RectTransform>().anchoredPosition + pot.GetChipsPos();
        Vector2 to = winnersPlayerPanel.GetComponent<RectTransform>().anchoredPosition +
                     winnersPlayerPanel.GetChipsPos();
        to.x += 17f;
        to.y -= 37f;

        if (winnersPokerPlayerInfo.IsHuman) {
            // The human's panel is cast to UserInfoPanel for its curved path. The first point is
            // replaced by the pot's chip holder, a world position rather than an anchored one.
            var points = (winnersPlayerPanel as UserInfoPanel).GetPotPath();
            points[0] = pot.chipStackHolder.position;


            var chipsToTween = winnersPokerPlayerInfo.Stack - winnersPlayerPanel.stack;
            GameEvents.UserPotWon(chipsToTween);
            pokerTween.TweenChipsOverPath(chipsToTween, points, 0.5f / mSpeed, duration / mSpeed,
                OnTweenChipsToWinnerCompleted, winnersPlayerPanel, winnersPokerPlayerInfo);
        }
        else {
            // Other winners use a straight tween to the panel's chip point, nudged by a fixed 17 /
            // -37 offset.
            pokerTween.TweenChips(winnersPokerPlayerInfo.Stack - winnersPlayerPanel.stack, from, to, 0.5f / mSpeed,
                duration / mSpeed, OnTweenChipsToWinnerCompleted, winnersPlayerPanel, winnersPokerPlayerInfo);
        }

        yield return new WaitForSeconds(0.5f / mSpeed);

        pot.UpdateAmount(0);
    }

    /// <summary>
    /// The args order must match the arguments given after the callback in MovePot: panel, then
    /// player info. The panel's stack changes only when the chips arrive.
    /// </summary>
    private void OnTweenChipsToWinnerCompleted(object[] args) {
        PlayerInfoPanel panelPlayer_ = (PlayerInfoPanel) args[0];
        PokerPlayerInfo playerInfo = (PokerPlayerInfo) args[1];
        panelPlayer_.UpdateChips(playerInfo.Stack, true);
    }

    /// <summary>
    /// Places a temporary ChipBet at a fixed world position. After a 1 s delay it moves over 1 s to
    /// 0.4 above the seat position, then destroys itself. Neither time is scaled by speed.
    /// </summary>
    void ShowWonChips(long chips, int seatIndex) {
        GameObject prefab = Resources.Load("ChipBet") as GameObject;
        GameObject instance = Instantiate(prefab) as GameObject;
        instance.transform.SetParent(playersPanel.transform, false);
        instance.transform.position = new Vector3(0f, 1.4f, 0f);
        instance.transform.SetAsLastSibling();
        ChipBet chipBet = instance.GetComponent<ChipBet>();
        chipBet.UpdateAmount(chips);
        Vector3 movePos = tablePositions.GetPlayerPos(seatIndex);
        movePos.y += 0.4f;

        instance.transform.DOMove(movePos, 1f).SetDelay(1f)
            .OnComplete(() => {
                Destroy(instance);
            });
    }

    // not always new round, blind went up
    void ShowNewRound(PokerGameData gameData) {
        // Calls Hold, then sorts panels into busted and staying. A panel is busted when its player
        // id is absent from the new player list. The staying panels are reset and given their new
        // stacks. The coroutine calls Continue when removals and additions finish.
        PokerEventHandler.Hold();

        List<PlayerInfoPanel> bustedPlayers = new List<PlayerInfoPanel>();

        int playerCounter = _playerPanels.Count;
        for (int i = playerCounter - 1; i >= 0; i--) {
            PlayerInfoPanel panel = _playerPanels[i];
            if (IsPlayerStillPlaying(gameData.Players, panel.playerId) == false) {
                bustedPlayers.Add(panel);
            }
            else {
                panel.ResetForNewRound();
                panel.UpdateState(PokerAction.NONE, 1f);
                panel.UpdateChips(GetPlayerChips(gameData.Players, panel.playerId), false);
            }
        }

        // Every chip stack and all five board slots are cleared, whatever state the last hand left
        // them in.
        for (int i = 0; i < _chipBets.Count; i++) {
            _chipBets[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < 5; i++) {
            tableCards.HideCard(i);
        }

        _highestBet = 0;
        wonText.HideAllText();

        StartCoroutine(NewRoundRoutineContinue(bustedPlayers, gameData));
    }

    IEnumerator NewRoundRoutineContinue(List<PlayerInfoPanel> bustedPlayers, PokerGameData gameData) {
        //clear skip round
        if (_skipRound) {
            PokerNotifications.Instance.ShowNotification(PokerNotificationType.SkipRound);
            yield return new WaitForSeconds(1.9f);
        }

        _skipRound = false;

        //remove busted players 
        if (bustedPlayers.Count > 0) {
            for (int i = 0; i < bustedPlayers.Count; i++) {
                bustedPlayers[i].HideAndDestroy(1f);
                // Panels leave the list at once, so lookups stop finding them, while their
                // hide-and-destroy animation runs for 1 s.
                _playerPanels.Remove(bustedPlayers[i]);
            }

            yield return new WaitForSeconds(1.5f);
        }

        //add new players
        if (gameData.AddedPlayers.Count > 0) {
            float delay = 0;
            for (int i = 0; i < gameData.AddedPlayers.Count; i++) {
                PokerPlayerInfo playerInfo = gameData.AddedPlayers[i];
                Vector2 pos = tablePositions.GetPlayerPos(playerInfo.SeatIndex);
                GameObject playerPrefab = Resources.Load("Player") as GameObject;
                GameObject player = Instantiate(playerPrefab) as GameObject;
                player.transform.SetParent(playersPanel.transform, false);
                player.transform.SetAsFirstSibling();
                player.GetComponent<RectTransform>().anchoredPosition = pos;
                player.name = "Player " + playerInfo.Name;

                PlayerInfoPanel iPanel = player.GetComponent<PlayerInfoPanel>();
                // New seats appear 0.5 s apart. With three new players they appear at 0.5, 1.0 and
                // 1.5 s, and the wait below is 2.0 s.
                iPanel.InitWithDelay(0.5f + delay, playerInfo);
                _playerPanels.Add(iPanel);
                delay += 0.5f;

                // A seat that already has a chip stack reuses it. Busted players' stacks stay in
                // _chipBets, keyed by seat.
                if (GetChipBetBySeatIndex(playerInfo.SeatIndex) == null) {
                    GameObject chipsPrefab = Resources.Load("ChipBet") as GameObject;
                    GameObject chips = Instantiate(chipsPrefab) as GameObject;
                    chips.transform.SetParent(playersPanel.transform, false);
                    chips.transform.SetAsLastSibling();
                    chips.GetComponent<RectTransform>().anchoredPosition =
                        tablePositions.GetChipsPosition(playerInfo.SeatIndex);
                    chips.SetActive(false);
                    ChipBet chipBet = chips.GetComponent<ChipBet>();
                    chipBet.seatIndex = playerInfo.SeatIndex;
                    _chipBets.Add(chipBet);
                }
            }

            yield return new WaitForSeconds(delay + 0.5f);
        }

        // Continue comes before the blinds banner, so its 1.5 s display does not delay the next
        // event.
        PokerEventHandler.Continue();

        if (gameData.blindsIncreased) {
            blindsIncreasedText.text = LanguageManager.GetText("BLINDS_INCREASED").ToUpper() + " \n $" +
                                       gameData.smallBlindAmount + " / $" +
                                       gameData.bigBlindAmount;
            blindsIncreasedText.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(1.5f);
            blindsIncreasedText.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// Linear search by player id. It also detects departures in ShowNewRound and
    /// AddPlayersToTableRoutine.
    /// </summary>
    bool IsPlayerStillPlaying(List<PokerPlayerInfo> players, int playerId) {
        int amount = players.Count;
        for (int i = 0; i < amount; i++) {
            if (playerId == players[i].PlayerId) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns 0 when the player is not in the list.
    /// </summary>
    long GetPlayerChips(List<PokerPlayerInfo> players, int playerId) {
        int amount = players.Count;
        for (int i = 0; i < amount; i++) {
            if (playerId == players[i].PlayerId) {
                return players[i].Stack;
            }
        }

        return 0;
    }

    void AddPlayersToTable(List<PokerPlayerInfo> newPlayers) {
        StartCoroutine(AddPlayersToTableRoutine(newPlayers));
    }

    /// <summary>
    /// Gives each new player the first panel whose player has left, unless that panel's name
    /// matches prevPlayer. The panel's old seat index is put back after InitWithDelay's 1 s wait
    /// and copied onto the new player. A new player with no eligible panel is left unchanged.
    /// </summary>
    private IEnumerator AddPlayersToTableRoutine(List<PokerPlayerInfo> newPlayers) {
        //Makes the UI look like the newly added player already sits to the table, so the correct seat index will be assigned
        PokerEventHandler.Hold();
        for (int i = 0; i < newPlayers.Count; i++) {
            PokerPlayerInfo newPlayer = newPlayers[i];
            for (int k = 0; k < _playerPanels.Count; k++) {
                PlayerInfoPanel panel = _playerPanels[k];
                if (IsPlayerStillPlaying(_pokerGameData.Players, panel.playerId) == false &&
                    prevPlayer != panel.playerName.text) {
                    int prevSeatIndex = panel.seatIndex;
                    prevPlayer = panel.playerName.text;
                    panel.ResetForNewRound();
                    panel.InitWithDelay(1f, newPlayer);
                    yield return new WaitForSeconds(1f);
                    panel.seatIndex = prevSeatIndex;
                    newPlayer.SeatIndex = prevSeatIndex;
                    break;
                }
            }
        }

        PokerEventHandler.Continue();
    }

    /// <summary>
    /// Returns the first panel with that seat, or null. Callers that use the result at once assume
    /// every acting seat has a panel.
    /// </summary>
    PlayerInfoPanel GetPanelBySeatIndex(int seatIndex) {
        int amount = _playerPanels.Count;
        for (int i = 0; i < amount; i++) {
            if (seatIndex == _playerPanels[i].seatIndex) {
                return _playerPanels[i];
            }
        }

        return null;
    }

    PlayerInfoPanel GetPanelByPlayerId(int playerId) {
        int amount = _playerPanels.Count;
        for (int i = 0; i < amount; i++) {
            if (playerId == _playerPanels[i].playerId) {
                return _playerPanels[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first chip stack with that seat, or null. NewRoundRoutineContinue uses null to
    /// decide whether to create one.
    /// </summary>
    ChipBet GetChipBetBySeatIndex(int seatIndex) {
        int amount = _chipBets.Count;
        for (int i = 0; i < amount; i++) {
            if (seatIndex == _chipBets[i].seatIndex) {
                return _chipBets[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Looked up in the scene on first use, then cached.
    /// </summary>
    PokerController GetPokerController() {
        if (_pokerController == null) {
            _pokerController = FindObjectOfType<PokerController>();
        }

        return _pokerController;
    }

    #endregion

    /// <summary>
    /// The fiche stacks of every chip widget are cleared. The players list is used only in the log
    /// line.
    /// </summary>
    void ShowEndGame(List<PokerPlayerInfo> players, bool leftTable) {
        Debug.Log("PokerView: ShowEndGame " + players.Count);

        for (int i = 0; i < _chipBets.Count; i++) {
            _chipBets[i].ClearFicheStacks();
        }
    }

    void UpdateSpeed() {
        // Maps the controller's speed to a gentler animation speed: 1 stays 1, 3 gives 1 + 2 ×
        // 0.25 = 1.5, and 5 gives 2.
        mSpeed = 1f + (PokerController.Instance.GetSpeed() - 1f) * 0.25f;
    }

    void OnSkipRound() {
        _skipRound = true;
    }

    public void ExitMatch() {
        MenuManager.Instance.Show<LeavePokerMenu>();
    }

    public void ForceWin() {
        // Both force methods hand a fixed code to ForceEndPokerGame through the lazily found
        // controller.
        GetPokerController().ForceEndPokerGame(3, false);
    }

    public void ForceLose() {
        GetPokerController().ForceEndPokerGame(4, false);
    }

    /// <summary>
    /// Turns every opponent's cards face up. The user's panel is left as it is.
    /// </summary>
    public void ShowPlayerCards() {
        int players = _playerPanels.Count;
        for (int i = 0; i < players; i++) {
            PlayerInfoPanel iPlayer = _playerPanels[i];
            if (iPlayer.playerId != PlayerManager.Instance.UserInfo.PlayerId) {
                iPlayer.ShowCardsFront();
            }
        }
    }

    public void PokerSpeedToggle() {
        // Doubling cycles 1 → 2 → 4 → 0.25 → 0.5 → 1, since 8 exceeds 4 and wraps to 0.25. A value
        // from UpdateSpeed such as 1.5 goes to 3, then 6, which wraps to 0.25.
        mSpeed *= 2;

        if (mSpeed > 4) {
            mSpeed = 0.25f;
        }

        SpeedButtonText.text = "Speed" + mSpeed + "x";
        PokerController.Instance.SetSpeed(mSpeed, true);
    }
}
