/*
 * Draws a blackjack table in Unity by reacting to the static BlackjackEventHandler events it
 * subscribes to in Awake and drops in OnDestroy. Card prefabs are created under one parent
 * Transform per player hand and one for the dealer, then laid out and animated with DOTween. Each
 * card's two outline children are tracked in highlight and lowlight lists, indexed by hand and
 * card, so a whole hand can be lit or dimmed at once. Handlers that animate call
 * BlackjackEventHandler.Hold and start a coroutine that ends with Continue, so the event flow
 * waits for the animation to finish. Value labels, chip stacks, spotlights and result texts are
 * refreshed from the BlackjackGameData passed with each event, with player hands mostly read from
 * Players[0].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlackjackView : MonoBehaviour
{
    public Transform dealerCardsParent;
    /// <summary>
    /// One parent per hand slot. The same index selects that hand's entry in chipBets,
    /// m_CardValues, cardHighlights and cardLowlights.
    /// </summary>
    [SerializeField] private List<Transform> playerCardsParents;

    public BlackjackSpotLights blackjackSpotLights;
    public BlackjackResultTexts blackjackResultTexts;

    public BlackjackBetInterface betInterface;
    public BankruptInterface bankruptInterface;

    public List<BlackjackChipBet> chipBets;

    [SerializeField] private BlackjackDecisionInterface m_BlackJackDecisionInterface;
    [SerializeField] private Text m_DealerActionText;
   
    /// <summary>
    /// Outline objects of each dealer card, in creation order. Entry 1 is swapped out when
    /// EndRoundDelay rebuilds the dealer's second card.
    /// </summary>
    private List<GameObject> dealerCardHighlights;

    /// <summary>
    /// Per-hand lists of each card's outline child, indexed [hand][card]. The list is null until
    /// DestroyHands first runs, and CreateHand must add a hand's list before CreateCard appends to
    /// it.
    /// </summary>
    private List<List<GameObject>> cardHighlights;
    private List<GameObject> dealerCardLowlights;
    private List<List<GameObject>> cardLowlights;

    private int handsWon;
    private float m_PitchSound;

    /// <summary>
    /// Dealer cards placed so far. Its Count gives the index of the next dealer card in
    /// EndRoundDelay.
    /// </summary>
    private List<CardInfo> m_DealerHandInfo = new List<CardInfo>();
    /// <summary>
    /// Number of dealer cards drawn when the dealer hand is built instantly on restore, even if the
    /// hand holds more.
    /// </summary>
    private int m_DealerCards = 2;

    private float m_HandSpacing = 19f; // Distance between each hand
    /// <summary>
    /// Negative, so each later card lies further toward negative x. A value nearer zero packs the
    /// cards tighter.
    /// </summary>
    private float m_CardMaxSpacing = -4f; // Distance between each card in each hand
    /// <summary>
    /// Split cards that CreateCard keeps hidden until SplitCardDelay drops them in one at a time;
    /// the list is cleared afterwards.
    /// </summary>
    private List<GameObject> m_PlayerCards = new List<GameObject>();

    /// <summary>
    /// Yellow marks the active or winning hand, red a lost one, and blue an idle or finished one.
    /// </summary>
    private Color32 m_Yellow = new Color32(255, 181, 15, 255);
    private Color32 m_Red = new Color32(171, 0, 56, 255);
    private Color32 m_Blue = new Color32(43, 86, 121, 255);

    [SerializeField]
    private List<BlackjackCardValue> m_CardValues;
    [SerializeField]
    private BlackjackCardValue m_CardValueDealer;

    private GameObject cardPrefab;

    private void Awake()
    {
        // Each += here is matched by a -= in OnDestroy. Because these events are static, a handler
        // left subscribed would keep being called on a destroyed view.
        BlackjackEventHandler.BlackjackStartEvent += BlackjackStartEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent += BlackjackWaitingForBetEvent;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent += BlackjackPlayerBetActionEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent += BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackDealCardsEvent += BlackjackDealCardsEvent;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent += BlackjackWaitingForHandActionEvent;
        BlackjackEventHandler.BlackjackHandActionEvent += BlackjackHandActionEvent;
        BlackjackEventHandler.BlackjackEndRoundEvent += BlackjackEndRoundEvent;
        BlackjackEventHandler.BankruptEvent += BankruptEvent;
        BlackjackEventHandler.BlackjackEndGameEvent += BlackjackEndGameEvent;

        AdManager.OnInterstitialFinished += OnInterstitialFinished;
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;
    }

    private void Start()
    {
        AdManager.Instance.ShowInterstitialAd(AdTiming.BLACKJACK_START);
    }

    private void OnDestroy()
    {
        BlackjackEventHandler.BlackjackStartEvent -= BlackjackStartEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent -= BlackjackWaitingForBetEvent;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent -= BlackjackPlayerBetActionEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent -= BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackDealCardsEvent -= BlackjackDealCardsEvent;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent -= BlackjackWaitingForHandActionEvent;
        BlackjackEventHandler.BlackjackHandActionEvent -= BlackjackHandActionEvent;
        BlackjackEventHandler.BlackjackEndRoundEvent -= BlackjackEndRoundEvent;
        BlackjackEventHandler.BankruptEvent -= BankruptEvent;
        BlackjackEventHandler.BlackjackEndGameEvent -= BlackjackEndGameEvent;

        AdManager.OnInterstitialFinished -= OnInterstitialFinished;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;

        // Stops any Hold/Continue coroutine still running. DOTween.KillAll kills every active
        // tween, including tweens started outside this view.
        StopAllCoroutines();
        DOTween.KillAll();
    }

    private void OnInterstitialFinished(bool showedAd)
    {
    }

    // Set hand high card position for active hands
    private float GetCardSpacing(int currentHandTurn, int handIndex)
    {
        // Starts at -4. For a hand other than the current one, the later if/else overrides the
        // more-than-three result, so it ends as -1.75 with more than five cards and -2.5
        // otherwise. For the current hand it is -4 up to three cards, -3.5 for four or five, and
        // -3 beyond five. The count is the parent's existing children, so when a card is being
        // added the value reflects the count before it.
        float val = m_CardMaxSpacing;
        if (handIndex != currentHandTurn)
        {
            if(playerCardsParents[handIndex].transform.childCount > 3)
            {
                val = -2f;
            }
            if (playerCardsParents[handIndex].transform.childCount > 5)
            {
                val = -1.75f;
            } else
            {
                val = -2.5f;
            }
        }
        else
        {
            if (playerCardsParents[handIndex].transform.childCount > 3)
            {
                val = m_CardMaxSpacing + 0.5f;
            }

            if (playerCardsParents[handIndex].transform.childCount > 5)
            {
                val = m_CardMaxSpacing + 1f;
            }
        }
        return val;
    }

    // Set parents and cards position according to players hands amount
    private void SetActiveHandPositions(int handAmount, int currentHandTurn, bool animate = false)
    {
        var moveTime = 0.2f;
        // handX is the x of hand 0, so the row is centred on the parent origin. With 2 hands it is
        // 9.5, putting hand 0 at 9.5 and hand 1 at -9.5 before card offsets; with 3 hands the
        // slots are 19, 0 and -19.
        var handX = m_HandSpacing * ((float)handAmount - 1f) / 2;
        for (int i = 0; i < handAmount; i++)
        {
            var cardAmount = playerCardsParents[i].transform.childCount;
            float cardIndexSpace = GetCardSpacing(currentHandTurn, i);
            // Cards run toward negative x, so the hand is shifted right by half the width added
            // past two cards. Example: a current hand of 3 cards at spacing -4 gives (3-2)*2 = 2.
            // Fewer than two cards would give a negative shift, hence the clamp.
            var childHand = ((float)cardAmount - 2) * (cardIndexSpace / -2);

            if (childHand < 0)
            {
                childHand = 0;
            }
            // When spacing is tighter than -4, a further (4 + spacing)/2 is subtracted. For -2.5
            // that is 0.75, so an inactive two-card hand sits 0.75 left of its slot. This runs
            // after the clamp, so the result can be negative.
            if(cardIndexSpace > m_CardMaxSpacing)
            {
                childHand -= (m_CardMaxSpacing - cardIndexSpace) / -2;
            }   
                
            // animate picks a 0.2 s tween over immediate placement. The immediate path assigns a
            // Vector2, which also resets the parent's local y and z to 0.
            if (animate)
            {
                playerCardsParents[i].transform.DOLocalMoveX(handX - (m_HandSpacing * i) + childHand, moveTime, false);
            }
            else
            {
                playerCardsParents[i].transform.localPosition = new Vector2(handX - (m_HandSpacing * i) + childHand, 0.0f);
            }

            for (int j = 0; j < cardAmount; j++)
            {
                var card = playerCardsParents[i].transform.GetChild(j);

                if (animate)
                {
                    card.DOLocalMoveX(j * cardIndexSpace, moveTime, false);
                }
                else
                {
                    card.localPosition = new Vector2(j * cardIndexSpace, card.localPosition.y);
                }
                // Sorting is refreshed for every card because the active hand decides which hand
                // draws on top.
                SetCardSortingOrder(card, i, j, currentHandTurn);
            }
        }
    }

    // Sets the sorting effect for cards, highlights and lowlights when there are multiple hands
    private void SetCardSortingOrder(Transform card, int handIndex, int cardIndex, int currentHandTurn)
    {
        // Cards of the active hand get 20*hand + card + 102, above its highlight (20*hand + 100)
        // and lowlight (20*hand + 101). Inactive cards get 20*hand + card, with both outlines
        // pushed down to -2 and -1. Example: with hand 1 active, its card 2 gets 124 and outlines
        // 120 and 121; card 2 of inactive hand 0 gets 2.
        card.GetComponent<MeshRenderer>().sortingOrder = 20 * handIndex + cardIndex + (handIndex != currentHandTurn ? 0 : 102);
        cardHighlights[handIndex][cardIndex].GetComponent<MeshRenderer>().sortingOrder = handIndex != currentHandTurn ? -2 : 20 * handIndex + 100;
        cardLowlights[handIndex][cardIndex].GetComponent<MeshRenderer>().sortingOrder = handIndex != currentHandTurn ? -1 : 20 * handIndex + 101;
    }

    private void SetDealerCardSpacing(bool animate = false)
    {
        var moveTime = 0.2f;
        // Same centring as a player hand, but with a fixed -4 spacing and base x 2.22. Three
        // dealer cards move the parent to 2.22 + 2 = 4.22, and the parent's local y and z are
        // kept.
        var dealerX = 2.22f;
        var cardAmount = dealerCardsParent.transform.childCount;
        float cardIndexSpace = m_CardMaxSpacing;
        var childHand = ((float)cardAmount - 2) * (cardIndexSpace / -2);

        if (childHand < 0)
        {
            childHand = 0;
        }

        if (animate)
        {
            dealerCardsParent.transform.DOLocalMoveX(dealerX + childHand, moveTime, false);
        }
        else
        {
            dealerCardsParent.transform.localPosition = new Vector3(dealerX + childHand, dealerCardsParent.transform.localPosition.y, dealerCardsParent.transform.localPosition.z);
        }

        for (int j = 0; j < cardAmount; j++)
        {
            var card = dealerCardsParent.transform.GetChild(j);
            if (animate)
            {
                card.DOLocalMoveX(j * cardIndexSpace, moveTime, false);
            }
            else
            {
                card.localPosition = new Vector2(j * cardIndexSpace, card.localPosition.y);
            }
        }
    }

    private IEnumerator ShowDelayedHUDChips(long chips)
    {
        yield return new WaitForSeconds(0.01f);
        HUD.Instance.ShowFakeChips(chips);
    }

    private void BlackjackStartEvent(BlackjackGameData gameData, bool startedFromSave)
    {
        // The card prefab is loaded on every start, restored or not, because CreateCard
        // instantiates it.
        cardPrefab = Resources.Load("BlackjackCard") as GameObject;

        if (startedFromSave)
        {
            if (gameData.State == BlackjackState.EndRound)
            {
                // Restoring into an ended round shows HUD chips without that round's winnings,
                // which are the first player's WonChips.
                StartCoroutine(ShowDelayedHUDChips(PlayerManager.Instance.UserChips - gameData.Players[0].WonChips));
            }

            betInterface.Init(gameData.BetChipValues);
            // Clearing first also builds fresh outline lists for CreateHand to append to.
            DestroyHands();


            for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
            {
                BlackjackHandInfo hand = gameData.Players[0].Hands[i];
                // highValue true builds each restored hand instantly with no deal animation, and
                // only the current hand gets a lit outline.
                CreateHand(gameData, hand, playerCardsParents[i].transform, i, gameData.CurrentHandTurn == i, true, false);

                playerCardsParents[i].gameObject.SetActive(true);
            }

            if (gameData.DealerInfo.Hands != null && gameData.DealerInfo.Hands.Count > 0)
            {
                // Only the first m_DealerCards dealer cards are recorded and drawn, and FlipCard
                // is called on the second.
                for (int i = 0; i < m_DealerCards; i++)
                {
                    m_DealerHandInfo.Add(gameData.DealerInfo.Hands[0].Cards[i]);
                }
                CreateHand(gameData, gameData.DealerInfo.Hands[0], dealerCardsParent, gameData.CurrentHandTurn, false, true);
            }

            // Decision buttons reappear only when it is the local user's turn in the PlayHands
            // state.
            if (gameData.State == BlackjackState.PlayHands)
            {
                BlackjackPlayerInfo player = gameData.Players[gameData.CurrentPlayersTurn];
                if (player.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
                {
                    m_BlackJackDecisionInterface.ShowActiveButtons(player.AvailableActions, player, gameData);
                }
            }
            SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn);
            SetDealerCardSpacing();
        }
    }

    private void BlackjackWaitingForBetEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        // Only the local user's bet prompt opens the bet interface.
        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            betInterface.Init();
        }
    }

    private void OnUserChipsChanged(long arg1, long arg2)
    {
        // Unity's overloaded != also treats a destroyed interface as null, so a chip change after
        // teardown is ignored.
        if (betInterface != null)
        {
            betInterface.SetButtonsActive();
        }
    }

    private void BlackjackPlayerBetActionEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo)
    {
        // Every Hold in this class is followed by a coroutine whose last step is Continue, so the
        // event sequence resumes only after the animation.
        BlackjackEventHandler.Hold();
        StartCoroutine(BetActionDelay(handInfo, playerInfo));
    }

    private IEnumerator BetActionDelay(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo)
    {
        yield return new WaitForSeconds(0.1f);
        SoundManager.Instance.PlaySound("Bet1");
        // The bet chip uses slot 0. It pops from scale 0 to 1 over 0.15 s, giving about 0.45 s in
        // all before Continue.
        chipBets[0].UpdateAmount(betInterface.GetBetSprites(), handInfo.Bet);
        chipBets[0].gameObject.SetActive(true);
        chipBets[0].gameObject.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
        chipBets[0].gameObject.transform.DOScale(1, 0.15f);
        yield return new WaitForSeconds(0.25f);
        BlackjackEventHandler.Continue();
    }

    private void BlackjackNewRoundEvent(BlackjackGameData gameData)
    {
        Reset();
    }

    private void BlackjackDealCardsEvent(BlackjackGameData gameData)
    {
        BlackjackEventHandler.Hold();
        StartCoroutine(DealCardsDelay(gameData));
    }

    private IEnumerator DealCardsDelay(BlackjackGameData gameData)
    {
        SoundManager.Instance.PlaySound("DealCard1");
        for (int i = 0; i < gameData.Players.Count; i++)
        {
            for (int j = 0; j < gameData.Players[i].Hands.Count; j++)
            {
                // Hand j of each player goes under parent j. CreateHand receives CurrentHandTurn
                // as its hand index, which picks the outline list and spacing for these cards, and
                // with that index the hand is dealt animated through CreateCardHand.
                CreateHand(gameData, gameData.Players[i].Hands[j], playerCardsParents[j].transform, gameData.CurrentHandTurn);
                playerCardsParents[j].gameObject.SetActive(true);
            }
        }
        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn, false);

        // Player cards are dealt first and the dealer's follow after 0.3 s.
        yield return new WaitForSeconds(0.3f);

        // Every card in the dealer's Cards is recorded and dealt here, 0.15 s apart, with FlipCard
        // on the second.
        for (int i = 0; i < gameData.DealerInfo.Hands[0].Cards.Count; i++)
        {
            m_DealerHandInfo.Add(gameData.DealerInfo.Hands[0].Cards[i]);
        }
        CreateHand(gameData, gameData.DealerInfo.Hands[0], dealerCardsParent, gameData.CurrentHandTurn);
        SetDealerCardSpacing();

        yield return new WaitForSeconds(0.6f);

        // A blackjack on the first hand has its highlight and value shown right away, with 0.5 s
        // added before Continue.
        if (gameData.Players[0].Hands[0].Blackjack)
        {
            PlayerTurn(gameData);
            yield return new WaitForSeconds(0.5f);
        }

        BlackjackEventHandler.Continue();
    }

    private void BlackjackWaitingForHandActionEvent(List<BlackjackAction> actions, BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        // PlayerTurn clears every lowlight before CheckPlayerHandLostDuringPlay re-applies red to
        // lost hands, so the order matters.
        PlayerTurn(gameData);

        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            m_BlackJackDecisionInterface.ShowActiveButtons(actions, playerInfo, gameData);
        }
        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn, true);

        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
		{
            CheckPlayerHandLostDuringPlay(gameData, i);
        }
    }

    private void BlackjackHandActionEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        // Labels and chip stacks are refreshed before the card or split animation starts.
        PlayerMoveDone(gameData);

        if (handInfo.Split)
        {
            // Clearing the flag on every hand means a later event carrying one of these same hand
            // objects takes the add-card branch.
            for (int i = 0; i < playerInfo.Hands.Count; i++)
            {
                playerInfo.Hands[i].Split = false;
            }

            SoundManager.Instance.PlaySound("Bet1");
            BlackjackEventHandler.Hold();
            // Buttons are switched off so no decision can be made while the animation runs.
            m_BlackJackDecisionInterface.DeactivateButtons();
            StartCoroutine(SplitCardDelay(gameData, handInfo, playerInfo, gameData.CurrentHandTurn));
        }
        else
        {
            BlackjackEventHandler.Hold();
            m_BlackJackDecisionInterface.DeactivateButtons();
            StartCoroutine(AddCardDelay(handInfo, playerInfo, gameData));
        }
    }

    private IEnumerator AddCardDelay(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        // The new card is AddedCards[0]. CreatePlayerCard appends it at the current hand's child
        // count and re-lays out the row.
        CreatePlayerCard(gameData, handInfo.AddedCards[0], playerCardsParents[gameData.CurrentHandTurn].transform, gameData.CurrentHandTurn);
        yield return new WaitForSeconds(0.50f);
        BlackjackEventHandler.Continue();
    }


    private IEnumerator SplitCardDelay(BlackjackGameData gameData, BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, int currentHandTurn)
    {
        HandleEndHandTurn(gameData, currentHandTurn);

        // Hands before the current one move 9.5 (half of m_HandSpacing) further right and later
        // hands 9.5 further left, opening room. The current hand's first two cards slide apart to
        // 9.5 and -10.75.
        for (int i = 0; i < playerInfo.Hands.Count; i++)
        {
            if (i < currentHandTurn)
            {
                playerCardsParents[i].transform.DOLocalMoveX(playerCardsParents[i].transform.localPosition.x + 9.5f, 0.25f, false);
            }

            if (i > currentHandTurn)
            {
                playerCardsParents[i].transform.DOLocalMoveX(playerCardsParents[i].transform.localPosition.x - 9.5f, 0.25f, false);
            }
        }

        playerCardsParents[currentHandTurn].transform.GetChild(0).transform.DOLocalMoveX(9.5f, 0.25f, false);
        playerCardsParents[currentHandTurn].transform.GetChild(1).transform.DOLocalMoveX(-10.75f, 0.25f, false);
        yield return new WaitForSeconds(0.25f);

        // DestroyHands(true) clears only player cards and outline lists, leaving the dealer's.
        // Every hand is then rebuilt with split true, so in each animated hand card 0 appears in
        // place while card 1 is created hidden and queued in m_PlayerCards.
        DestroyHands(true);

        for (int i = 0; i < playerInfo.Hands.Count; i++)
        {
            CreateHand(gameData, playerInfo.Hands[i], playerCardsParents[i].transform, i, currentHandTurn == i, false, true);
            playerCardsParents[i].gameObject.SetActive(true);
        }
        Debug.Log("gameData.Players[0].Hands.Count:" + gameData.Players[0].Hands.Count + ", gameData.CurrentHandTurn:" + gameData.CurrentHandTurn);
        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn, false);
        // This 0.2 s wait is longer than the 0.15 s gap in CreateCardHand, so the hidden second
        // cards are queued before the reveal loop reads m_PlayerCards.
        yield return new WaitForSeconds(0.2f);

        // Each queued card is shown, lifted to y 10 and dropped in 0.35 s. HighlightHand runs each
        // time because queued cards were made with their outline unlit.
        for (int i = 0; i < m_PlayerCards.Count; i++)
        {
            var mesh = m_PlayerCards[i].GetComponent<MeshRenderer>();
            mesh.enabled = true;
            SoundManager.Instance.PlaySound("DealCard2", 0.0f, -1.0f, UnityEngine.Random.Range(0.8f, 1.1f));
            m_PlayerCards[i].transform.localPosition = new Vector3(m_PlayerCards[i].transform.localPosition.x, 10, 0);
            m_PlayerCards[i].transform.DOLocalMoveY(0f, 0.35f, false);

            HighlightHand(currentHandTurn);
            yield return new WaitForSeconds(0.35f);
        }

        m_PlayerCards.Clear();
        yield return new WaitForSeconds(0.15f);
        BlackjackEventHandler.Continue();
    }

    private void BlackjackEndRoundEvent(BlackjackGameData gameData)
    {
        BlackjackEventHandler.Hold();
        PlayerTurnIsOver(gameData);
        // A hand turn of -1 lays out every hand as inactive.
        SetActiveHandPositions(gameData.Players[0].Hands.Count, -1, true);
        StartCoroutine(EndRoundDelay(gameData));
    }

    private IEnumerator EndRoundDelay(BlackjackGameData gameData)
    {
        yield return new WaitForSeconds(0.25f);

        // Check if last hand is user lost hand (over 21), not needed if dealer has blackjack since player still gets a chance to tie
        if (gameData.Players[0].Hands[gameData.Players[0].Hands.Count - 1].HighValue > 21)
        {
            // A busted final hand is dimmed red. The player view is then cleared again with
            // lastHandLost, which leaves the chip stacks untouched.
            CheckPlayerHandLostDuringPlay(gameData, gameData.Players[0].Hands.Count - 1);
            yield return new WaitForSeconds(0.75f);
            PlayerTurnIsOver(gameData, true);
            SetActiveHandPositions(gameData.Players[0].Hands.Count, -1, true);
        }

        // The dealer's second card is revealed only if at least one hand is 21 or under. That card
        // and its outline entries are removed, a new card is built from Cards[1] at index 1 with
        // the rotating dealerFlip entrance, and DealerTurn(1) shows the two-card value.
        if (PlayerIsNotBusted(gameData))
        {
            dealerCardHighlights.RemoveAt(1);
            dealerCardLowlights.RemoveAt(1);
            Destroy(dealerCardsParent.GetChild(1).gameObject);
            CreateCard(gameData, gameData.DealerInfo.Hands[0].Cards[1], dealerCardsParent, 0, 1, true, true);
            DealerTurn(gameData, 1);

            // If dealer drew no extra cards, show the final value now
            if (gameData.DealerInfo.Hands[0].AddedCards.Count == 0)
            {
                DealerTurn(gameData, gameData.DealerInfo.Hands[0].HandValues.Count-1);
                yield return new WaitForSeconds(0.5f);
            }
        }

        // Dealer extra cards
        if (gameData.DealerInfo.Hands[0].AddedCards.Count != 0)
		{
            yield return new WaitForSeconds(1f);
            // For each added card i, the code shows HandValues[i + 2] and the action for index i +
            // 1, then places the card at the next dealer index and re-centres. On the last card,
            // unless the first player hand is a blackjack, it shows the final value and action and
            // ends the dealer view. Example: with one added card it shows index 2, then the action
            // for 1, then the last index.
            for (int i = 0; i < gameData.DealerInfo.Hands[0].AddedCards.Count; i++)
            {
                DealerTurn(gameData, i + 2);

                ShowDealerAction(gameData, i+1);
                
                m_DealerHandInfo.Add(gameData.DealerInfo.Hands[0].AddedCards[i]);
                CreateCard(gameData, gameData.DealerInfo.Hands[0].AddedCards[i], dealerCardsParent, 0, m_DealerHandInfo.Count - 1, true);
                SetDealerCardSpacing(true);

                if (!gameData.Players[0].Hands[0].Blackjack)
                {
                    if(i == gameData.DealerInfo.Hands[0].AddedCards.Count - 1)
                    {
                        DealerTurn(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
                        yield return new WaitForSeconds(1f);
                        ShowDealerAction(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
                        yield return new WaitForSeconds(0.5f);
                        DealerTurnIsOver(gameData);
                    }  
                }
                yield return new WaitForSeconds(1f);
            }
            
        }
        else
        {
            // With no added cards, the action text is skipped when the first hand is a blackjack,
            // and the dealer value then turns blue.
            yield return new WaitForSeconds(0.5f);
            if (!gameData.Players[0].Hands[0].Blackjack)
            {
                ShowDealerAction(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
            }

            // Dealer turn is over
            yield return new WaitForSeconds(0.5f);
            DealerTurnIsOver(gameData);
            yield return new WaitForSeconds(0.5f);
        }

        // Pitch starts at 1 - 0.05 per hand, e.g. 0.9 for two hands. GetPitchSound raises it for
        // each consecutive win.
        m_PitchSound = (1f - ((float)gameData.Players[0].Hands.Count * 0.05f));
        int hands = gameData.Players[0].Hands.Count;
        // Hands are resolved one at a time. Each is drawn as the active hand for 1 s before its
        // outlines, spotlight and result text are cleared.
        for (int i = 0; i < hands; i++)
        {
            CheckIfPlayerHandHasWon(gameData, i, m_PitchSound);
            SetActiveHandPositions(hands, i, true);

            yield return new WaitForSeconds(1f);

            HandleEndHandTurn(gameData, i);
            yield return new WaitForSeconds(0.25f);
        }

        SetActiveHandPositions(hands, -1, true);
        yield return new WaitForSeconds(0.25f);

        var lost = false;
        // Won and pushed hands animate their chip stack in yellow or white and spawn chip
        // particles, while lost hands only set the flag. Because each branch overwrites lost, it
        // ends up reflecting the last hand only.
        for (int i = 0; i < hands; i++)
        {  
            chipBets[i].GetCardValuePosition(hands); 

            if (gameData.Players[0].Hands[i].Result == BlackjackResult.WON)
            { 
                chipBets[i].SetAllValues(chipBets[i].chipAmount, 0, 0.5f, m_Yellow);
                yield return new WaitForSeconds(0.35f);
                MenuParticleManager.Instance.SpawnParticles(chipBets[i].m_PresetPositions[i], ParticleTarget.Chips, 100, 0.15f);
                lost = false;
            }
            else if (gameData.Players[0].Hands[i].Result == BlackjackResult.LOST)
            {
                lost = true;
            } else if (gameData.Players[0].Hands[i].Result == BlackjackResult.PUSH)
            {   
                chipBets[i].SetAllValues(chipBets[i].chipAmount, 0, 0.5f, Color.white);
                yield return new WaitForSeconds(0.35f);
                MenuParticleManager.Instance.SpawnParticles(chipBets[i].m_PresetPositions[i], ParticleTarget.Chips, 100, 0.15f);
                lost = false;
            }

            yield return new WaitForSeconds(0.25f);
        }

        // The final pause is 0.75 s only for a single lost hand. Any other single-hand outcome, or
        // any multi-hand round, waits 1.5 s.
        if (lost == false || gameData.Players[0].Hands.Count > 1)
        {
            yield return new WaitForSeconds(1.5f);
        } else
        {
            yield return new WaitForSeconds(0.75f);
        }

        BlackjackEventHandler.Continue();
    }

    private void BankruptEvent()
    {
        Reset();

        // Reset runs first, so the bankrupt panel appears over an emptied table.
        bankruptInterface.gameObject.SetActive(true);
    }

    private void BlackjackEndGameEvent(BlackjackGameData obj)
    {
        // Hiding the parents leaves their cards in place until the next Reset destroys them.
        for (int i = 0; i < playerCardsParents.Count; i++)
        {
                playerCardsParents[i].gameObject.SetActive(false);
        }
        dealerCardsParent.gameObject.SetActive(false);
    }

	private void CreateHand(BlackjackGameData gameData, BlackjackHandInfo handInfo, Transform parent, int currentHand, bool highlight = false, bool highValue = false, bool split = false)
    {
		// Each player hand adds one new outline list. Hands must therefore be created in index
		// order from 0 after DestroyHands for cardHighlights[currentHand] to line up.
		if (parent != dealerCardsParent)
        {
            cardHighlights.Add(new List<GameObject>());
            cardLowlights.Add(new List<GameObject>());

            // Hands before the current one, or more than one past it, are drawn instantly; only
            // the current hand and the next are dealt with animation. Example: CurrentHandTurn 1
            // makes hands 0 and 3 instant and hands 1 and 2 animated.
            if (currentHand < gameData.CurrentHandTurn || currentHand > gameData.CurrentHandTurn + 1)
            {
                highValue = true;
            }
        }

		if (highValue)
        {
            // On the instant path the dealer gets only m_DealerCards cards, even if Cards holds
            // more, and FlipCard is called on the dealer's second card.
            int count = handInfo.Cards.Count;
            if (parent == dealerCardsParent)
            {
                count = m_DealerCards;
            }
			for (int i = 0; i < count; i++)
            {
                var prefab = CreateCard(gameData, handInfo.Cards[i], parent, currentHand, i, highlight, false, highValue, split);
                if (parent == dealerCardsParent && i == 1)
                {
                    prefab.GetComponent<BlackjackCardImage>().FlipCard();
                }
            }
        }
        else
        {
            // The animated path deals all of Cards, 0.15 s apart, in a coroutine, so cards keep
            // appearing over later frames after this returns.
            StartCoroutine(CreateCardHand(gameData, handInfo, parent, currentHand, highlight, highValue, split));
        }

        if (parent != playerCardsParents[currentHand].transform)
        {
            return;
        }
    }

    private IEnumerator CreateCardHand(BlackjackGameData gameData, BlackjackHandInfo handInfo, Transform parent, int currentHand, bool highlight = false, bool highValue = false, bool split = false)
    {
        for (int i = 0; i < handInfo.Cards.Count; i++)
        {
            var prefab = CreateCard(gameData, handInfo.Cards[i], parent, currentHand, i, highlight, false, highValue, split);
            if (parent == dealerCardsParent && i == 1)
            {
                prefab.GetComponent<BlackjackCardImage>().FlipCard();
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    private GameObject CreateCard(BlackjackGameData gameData, CardInfo cardInfo, Transform parent, int currentHand, int cardIndex, bool highlight = false, bool dealerFlip = false, bool highValue = false, bool split = false)
    {
        // Spacing is read before the card is added, so it reflects the hand's current child count.
        // Dealer cards always use -4.
        float cardSpacing = GetCardSpacing(gameData.CurrentHandTurn, currentHand);
        if (parent == dealerCardsParent)
        {
            cardSpacing = m_CardMaxSpacing;
        }
        GameObject prefab = Instantiate(cardPrefab);

        // SetParent with worldPositionStays false keeps these coordinates as the local position
        // under the parent.
        prefab.transform.position = new Vector3(cardIndex * cardSpacing, 0, 0);
        prefab.transform.SetParent(parent, false);

        // highValue cards appear in place. A normal deal drops from y 10 in 0.35 s at a pitch
        // between 0.8 and 1.1. In a split only card 1 is hidden at y 10 and queued with its
        // outline unlit. A dealerFlip card starts turned 90° on z and rotates toward 360°.
        if (!highValue)
        {
            if (!dealerFlip)
            {
                if (!split)
                {
                    SoundManager.Instance.PlaySound("DealCard2", 0.0f, -1.0f, UnityEngine.Random.Range(0.8f, 1.1f));
                    prefab.transform.localPosition = new Vector3(cardIndex * cardSpacing, 10, 0);
                    prefab.transform.DOLocalMoveY(0, 0.35f);
                }
                else
                {
                    if (cardIndex == 1)
                    {
                        var mesh = prefab.GetComponent<MeshRenderer>();
                        mesh.enabled = false;
                        prefab.transform.localPosition = new Vector3(cardIndex * cardSpacing, 10, 0);
                        m_PlayerCards.Add(prefab);
                        highlight = false;
                    }
                }
            }
            else
            {
                SoundManager.Instance.PlaySound("DealCard2", 0.0f, -1.0f, UnityEngine.Random.Range(0.8f, 1.1f));
                prefab.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                prefab.transform.DOLocalRotate(new Vector3(0, 0, 360f), 0.35f);
            }
        }

        prefab.GetComponent<BlackjackCardImage>().Init(cardInfo.cardColor, cardInfo.cardValue);

        // Both outlines are child objects found by name. The lowlight always starts hidden, and
        // the highlight stays on only when highlight is true.
        var highlightSprite = prefab.transform.Find("BlackjackCardOutline").gameObject;
        var lowlightSprite = prefab.transform.Find("BlackjackRedOutline").gameObject;

        lowlightSprite.SetActive(false);

        if (!highlight)
        {
            highlightSprite.SetActive(false);
        }

        // Outlines are appended in creation order, so list position matches the card index only
        // while cards are added in order.
        if (parent == dealerCardsParent)
        {
            dealerCardHighlights.Add(highlightSprite);
            dealerCardLowlights.Add(lowlightSprite);
        }
        else
        {
            cardHighlights[currentHand].Add(highlightSprite);
            cardLowlights[currentHand].Add(lowlightSprite);
        }

        if (parent != dealerCardsParent)
        {
            SetCardSortingOrder(prefab.transform, currentHand, cardIndex, gameData.CurrentHandTurn);
        }
        else
        {
            // Dealer cards sort by index alone, so later cards draw above earlier ones.
            prefab.GetComponent<MeshRenderer>().sortingOrder = cardIndex;
        }

        return prefab;
    }

    private void CreatePlayerCard(BlackjackGameData gameData, CardInfo cardInfo, Transform parent, int currentHand)
    {
        // The new card's index is the hand's child count, placing it after the existing cards with
        // a lit outline. The row is re-laid out with a tween only when the card went under that
        // hand's own parent.
        CreateCard(gameData, cardInfo, parent, currentHand, playerCardsParents[currentHand].transform.childCount, true);

        if (parent != playerCardsParents[currentHand].transform)
        {
            return;
        }
        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn, true);
    }

    private void DestroyHands(bool player = false)
    {
        cardHighlights = new List<List<GameObject>>();
        cardLowlights = new List<List<GameObject>>();

        for (int i = 0; i < playerCardsParents.Count; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every child is reached. DetachChildren then removes them at once, so code
            // reading childCount in the same frame sees empty hands.
            for (int j = 0; j < playerCardsParents[i].transform.childCount; j++)
            {
                Destroy(playerCardsParents[i].transform.GetChild(j).gameObject);
            }

            playerCardsParents[i].transform.DetachChildren();
        }

        for (int i = 0; i < playerCardsParents.Count; i++)
        {
            playerCardsParents[i].gameObject.SetActive(false);
        }

        // With player true, the dealer's cards and outline lists are kept, which SplitCardDelay
        // relies on.
        if (player)
        {
            return;
        }

        dealerCardHighlights = new List<GameObject>();
        dealerCardLowlights = new List<GameObject>();

        // Dealer cards are destroyed but not detached, so dealerCardsParent.childCount still
        // counts them until the frame ends.
        for (int i = 0; i < dealerCardsParent.childCount; i++)
        {
            Destroy(dealerCardsParent.GetChild(i).gameObject);
        }
    }

    private void AddCardValueHand(int hand, BlackjackGameData gameData)
    {
        if (gameData.Players[0].Hands[hand].LowValue == gameData.Players[0].Hands[hand].HighValue)
        {
            m_CardValues[hand].cardText.text = gameData.Players[0].Hands[hand].HighValue + "";
        }
        else
        {
            m_CardValues[hand].cardText.text = gameData.Players[0].Hands[hand].LowValue + "/" + gameData.Players[0].Hands[hand].HighValue + "";
        }

        m_CardValues[hand].transform.localPosition += new Vector3(m_CardValues[hand].IncreaseX(), 0, 0);
    }

    private void DealerTurn(BlackjackGameData gameData, int getHandValue)
	{
        // Lights the dealer's cards and shows HandValues[getHandValue] in yellow. Callers pass the
        // dealer card count minus one: 1 for the two starting cards and i + 2 for added card i.
        HighlightHandDealer();

        m_CardValueDealer.transform.localPosition = m_CardValueDealer.DealerPosition();
        m_CardValueDealer.cardText.text = gameData.DealerInfo.Hands[0].HandValues[getHandValue].ToString();
        m_CardValueDealer.cardValueImage.color = m_Yellow;
        m_CardValueDealer.cardText.color = Color.black;
        m_CardValueDealer.gameObject.SetActive(true);
    }

    private void DealerTurnIsOver(BlackjackGameData gameData)
	{
        // The final dealer state has all outlines off and HighValue on blue with white text.
        UnHighlightHand();

        m_CardValueDealer.transform.localPosition = m_CardValueDealer.DealerPosition(); 
        m_CardValueDealer.cardText.text = gameData.DealerInfo.Hands[0].HighValue.ToString();
        m_CardValueDealer.cardValueImage.color = m_Blue;
        m_CardValueDealer.cardText.color = Color.white;
        m_CardValueDealer.gameObject.SetActive(true);
    }

    private void ShowDealerAction(BlackjackGameData gameData, int getHandValue)
	{
        // With a dealer blackjack the text reads as a win. With more than two cards it reads hits,
        // unless getHandValue is the last index and that value is 21 or under, in which case it
        // reads stands: HandValues [12, 15, 19] called with 2 stands and with 1 hits. Otherwise it
        // reads stands only while some player hand is not busted, and the text is left unchanged
        // if every hand busted.
        if (gameData.DealerInfo.Hands[0].Blackjack)
		{
            m_DealerActionText.gameObject.SetActive(true);
            m_DealerActionText.text = LanguageManager.GetText("WON_WITH_BLACKJACK").ToUpper();
        }
        else if (gameData.DealerInfo.Hands[0].Cards.Count > 2)
        {
            m_DealerActionText.gameObject.SetActive(true);
            m_DealerActionText.text = LanguageManager.GetText("DEALER_HITS").ToUpper();
            if(getHandValue == gameData.DealerInfo.Hands[0].HandValues.Count - 1 && gameData.DealerInfo.Hands[0].HandValues[getHandValue] < 22)
			{
                m_DealerActionText.text = LanguageManager.GetText("DEALER_STANDS").ToUpper();
            }
        }
        else if(PlayerIsNotBusted(gameData))
        {
            m_DealerActionText.gameObject.SetActive(true);
            m_DealerActionText.text = LanguageManager.GetText("DEALER_STANDS").ToUpper();
        }
    }

    private void PlayerTurn(BlackjackGameData gameData)
	{
        // Spotlights and lights the current hand and clears all lowlights, then refreshes labels
        // and chip stacks.
        blackjackSpotLights.ShowSpot(gameData.CurrentHandTurn, gameData.Players[0].Hands.Count, true);
        HighlightHand(gameData.CurrentHandTurn);
        UnLowlightHand();

        ShowHandValuePlayer(gameData);
        UpdateChipBet(gameData);
    }

    private void PlayerMoveDone(BlackjackGameData gameData)
	{
        ShowHandValuePlayer(gameData);
        UpdateChipBet(gameData);
    }

    private void PlayerTurnIsOver(BlackjackGameData gameData, bool lastHandLost = false)
	{
        m_BlackJackDecisionInterface.DeactivateButtons();
        blackjackSpotLights.HideAllSpots();
        blackjackResultTexts.HideAllSpots();
        UnHighlightHand();
        UnLowlightHand();

        ShowHandValuePlayer(gameData);
        // lastHandLost skips the chip refresh so stacks already drawn are left as they are.
        if(!lastHandLost)
		{
            UpdateChipBet(gameData);
        }

        // After the refresh, every label shows HighValue alone on blue, dropping any low/high
        // pair.
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {        
            m_CardValues[i].cardText.text = gameData.Players[0].Hands[i].HighValue.ToString();
            m_CardValues[i].cardValueImage.color = m_Blue;
            m_CardValues[i].cardText.color = Color.white;
        }	
    }

	private void CheckIfPlayerHandHasWon(BlackjackGameData gameData, int hand, float pitchSound)
	{
        // The pitch is computed before the branch, so any non-win resets it for the next hand.
        blackjackResultTexts.GetBlackjackResultHands(gameData.Players[0].Hands.Count);
        float pitchSoundWin = GetPitchSound(gameData, hand, pitchSound);
        
        if (gameData.Players[0].Hands[hand].Result == BlackjackResult.WON)
        {     
            // A win animates the stack toward WonChips in yellow at the rising pitch. A loss turns
            // it red and lowlights the hand, and a push plays its sound and shows the push text.
            chipBets[hand].SetAllValues(chipBets[hand].chipAmount, gameData.Players[0].Hands[hand].WonChips, 0.5f, m_Yellow, true);

            SoundManager.Instance.PlaySound("PlayerWinsHand", 0.0f, -1.0f, pitchSoundWin);
            PlayerHandHasWon(gameData, hand);
            handsWon++;
        }
        else if (gameData.Players[0].Hands[hand].Result == BlackjackResult.LOST)
        {
            SoundManager.Instance.PlaySound("PlayerLosesHand");

            chipBets[hand].SetAllValues(chipBets[hand].chipAmount, 0, 0.5f, m_Red);
            PlayerHandHasLost(gameData, hand);
        }
        else if(gameData.Players[0].Hands[hand].Result == BlackjackResult.PUSH)
        {
            SoundManager.Instance.PlaySound("AddTickets");
            PlayerHandHasPush(gameData, hand);
        }
    }

    private void CheckPlayerHandLostDuringPlay(BlackjackGameData gameData, int hand)
	{
        // Only LOST hands change: the label turns red and that hand's red outline is lit, which
        // LowlightHand does by turning off every other hand's lowlight.
        if(gameData.Players[0].Hands[hand].Result == BlackjackResult.LOST)
		{
            m_CardValues[hand].cardValueImage.color = m_Red;
            m_CardValues[hand].cardText.color = Color.white;
            LowlightHand(hand);
        }
    }

    private void PlayerHandHasWon(BlackjackGameData gameData, int hand)
	{
        m_CardValues[hand].cardValueImage.color = m_Yellow;
        m_CardValues[hand].cardText.color = Color.black;

        blackjackSpotLights.ShowSpot(hand, gameData.Players[0].Hands.Count);
        HighlightHand(hand);

        // The text depends on whether the hand was a blackjack; the colour equals m_Yellow.
        if (gameData.Players[0].Hands[hand].Blackjack)
		{
            blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("WON_WITH_BLACKJACK").ToUpper();
            blackjackResultTexts.currentHands[hand].color = new Color32(255, 181, 15, 255);
            blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
        }
		else
		{
            blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("WIN").ToUpper();
            blackjackResultTexts.currentHands[hand].color = new Color32(255, 181, 15, 255);
            blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
        }
    }

    private void PlayerHandHasLost(BlackjackGameData gameData, int hand)
	{
        m_CardValues[hand].cardValueImage.color = m_Red;
        m_CardValues[hand].cardText.color = Color.white;

        LowlightHand(hand);

        blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("LOSE").ToUpper();
        // Same colour as m_Red.
        blackjackResultTexts.currentHands[hand].color = new Color32(171, 0, 56, 255);
        blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
    }

    private void PlayerHandHasPush(BlackjackGameData gameData, int hand)
    {
        m_CardValues[hand].cardValueImage.color = m_Blue;
        m_CardValues[hand].cardText.color = Color.white;

        blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("PUSH").ToUpper();
        blackjackResultTexts.currentHands[hand].color = Color.white;
        blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
    }

    private void HandleEndHandTurn(BlackjackGameData gameData, int hand)
	{
        // Clears all outlines and spotlights and hides only this hand's result text.
        UnHighlightHand();
        UnLowlightHand();
        blackjackSpotLights.HideAllSpots();
        blackjackResultTexts.HideSpot(hand);
    }

    private bool PlayerIsNotBusted(BlackjackGameData gameData)
	{
        // Returns true as soon as any hand's HighValue is 21 or less. It returns false when every
        // hand is over 21 or there are no hands. Example: [24, 19] returns true at index 1.
        var handResult = false;
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            if (gameData.Players[0].Hands[i].HighValue > 21)
            {
                handResult = false;
            }
            else
            {
                handResult = true;
            }

            if(handResult)
			{
                break;
            }
        }

        return handResult;
    }

    private float GetPitchSound(BlackjackGameData gameData, int hand, float pitchSound)
	{
        // Steps m_PitchSound: a win adds 0.05 and anything else resets it to 1 - 0.05 per hand.
        // With two hands it starts at 0.9, a win gives 0.95 and another 1.0, while a loss in
        // between resets it to 0.9.
        if (gameData.Players[0].Hands[hand].Result == BlackjackResult.WON)
        {
            m_PitchSound += 0.05f;
        }
        else
        {
            m_PitchSound = (1f - ((float)gameData.Players[0].Hands.Count * 0.05f));
        }
        return m_PitchSound;
    }

	private void ShowHandValuePlayer(BlackjackGameData gameData)
    {
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            m_CardValues[i].GetCardValuePosition(gameData.Players[0].Hands.Count);

            // Shows low/high, such as 7/17, when the two values differ. It shows HighValue alone
            // when they match or the hand is a blackjack.
            if (gameData.Players[0].Hands[i].LowValue == gameData.Players[0].Hands[i].HighValue || gameData.Players[0].Hands[i].Blackjack)
            {
                m_CardValues[i].cardText.text = gameData.Players[0].Hands[i].HighValue + "";
            }
            else
            {
                m_CardValues[i].cardText.text = gameData.Players[0].Hands[i].LowValue + "/" + gameData.Players[0].Hands[i].HighValue + "";
            }

            // Only the current hand's label is yellow with black text; the rest are blue with
            // white.
            if(i == gameData.CurrentHandTurn)
            {
                m_CardValues[i].cardValueImage.color = m_Yellow;
                m_CardValues[i].cardText.color = Color.black;
              
            } else
            {
                m_CardValues[i].cardValueImage.color = m_Blue;
                m_CardValues[i].cardText.color = Color.white;
            }

            // Each label snaps to the preset position for its own index.
            m_CardValues[i].transform.localPosition = m_CardValues[i].m_PresetPositions[i];

            // Labels are only switched on here, for hands with a value above zero; Reset is what
            // hides them.
            if(gameData.Players[0].Hands[i].HighValue > 0)
            {
                m_CardValues[i].gameObject.SetActive(true);
            }
        }
    }

    private void UpdateChipBet(BlackjackGameData gameData)
	{
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            BlackjackHandInfo handInfo = gameData.Players[0].Hands[i];
            // Hands with no bet are skipped and keep their previous visibility. Doubled hands use
            // the double sprite set.
            if (handInfo.Bet > 0)
            {
                if (handInfo.Doubled)
                {
                    chipBets[i].UpdateAmount(betInterface.GetDoubleBetSprites(), handInfo.Bet);
                }
                else
                {
                    chipBets[i].UpdateAmount(betInterface.GetBetSprites(), handInfo.Bet);
                }
                chipBets[i].gameObject.SetActive(true);
            }
        }
    }

	private void HighlightHand(int currentHandTurn = -1)
	{
        // Lights only the given hand's outlines and turns every other hand's off. The default -1
        // turns all of them off.
        for (int i = 0; i < cardHighlights.Count; i++)
        {
            for (int j = 0; j < cardHighlights[i].Count; j++)
            {
                cardHighlights[i][j].SetActive(i == currentHandTurn);
            }
        }
    }

    private void HighlightHandDealer()
    {
        for (int i = 0; i < dealerCardHighlights.Count; i++)
        {
            dealerCardHighlights[i].SetActive(true);
        }
    }

    private void UnHighlightHand()
	{
        for (int i = 0; i < dealerCardHighlights.Count; i++)
        {
            dealerCardHighlights[i].SetActive(false);
        }

        for (int i = 0; i < cardHighlights.Count; i++)
        {
            for (int j = 0; j < cardHighlights[i].Count; j++)
            {
                cardHighlights[i][j].SetActive(false);
            }
        }
    }

    private void LowlightHand(int currentHandTurn = -1)
    {
        // Same rule as HighlightHand, for the red outlines: only the given hand stays lit.
        for (int i = 0; i < cardLowlights.Count; i++)
        {
            for (int j = 0; j < cardLowlights[i].Count; j++)
            {
                cardLowlights[i][j].SetActive(i == currentHandTurn);
            }
        }
    }

    private void LowlightHandDealer()
    {
        for (int i = 0; i < dealerCardLowlights.Count; i++)
        {
            dealerCardLowlights[i].SetActive(true);
        }
    }

    private void UnLowlightHand()
    {
        for (int i = 0; i < dealerCardLowlights.Count; i++)
        {
            dealerCardLowlights[i].SetActive(false);
        }

        for (int i = 0; i < cardLowlights.Count; i++)
        {
            for (int j = 0; j < cardLowlights[i].Count; j++)
            {
                cardLowlights[i][j].SetActive(false);
            }
        }
    }


    private void Reset()
    {
        // Empties the table for a new round or bankruptcy by hiding chip stacks, cards, outline
        // lists, texts, recorded dealer cards and labels, with label colours reset to white.
        for (int i = 0; i < chipBets.Count; i++)
        {
            chipBets[i].gameObject.SetActive(false);
        }

        bankruptInterface.gameObject.SetActive(false);
        
        // A full DestroyHands also rebuilds the dealer outline lists, which CreateCard appends to
        // in the next deal.
        DestroyHands();

        blackjackSpotLights.HideAllSpots();
        blackjackResultTexts.HideAllSpots();
        m_DealerActionText.gameObject.SetActive(false);
        m_DealerHandInfo.Clear();

        for (int i = 0; i < m_CardValues.Count; i++)
        {
            m_CardValues[i].gameObject.SetActive(false);
            m_CardValues[i].cardValueImage.color = Color.white;
            m_CardValues[i].cardText.color = Color.white;
        }

        m_CardValueDealer.gameObject.SetActive(false);

        handsWon = 0;
    }
}
