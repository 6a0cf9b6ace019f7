/*
 * Runs the objectives menu panel shown when new objectives may be on offer: it loads three offered
 * objectives from ObjectivesManager, fills their chip or ticket rewards, and reveals the cards
 * either through the Spine deal animation or by dropping them into stored positions. Spine
 * animation events drive a three-step flag sequence that places the cards one by one and then
 * unlocks their buttons. Clicking a card selects it, syncs the toggles and shows the start button,
 * which activates the chosen objective. OnDisable resets flags, cards and tweens so the next
 * OnEnable starts from a clean state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class IdleWithObjectivesPanel : MonoBehaviour
{
    #region FIELDS
    [SerializeField] private Button _startButton;
    /// <summary>
    /// Parallel arrays indexed by card: objectives, objectiveButtons, objectivesPosition,
    /// objectivesPositionCanvas, showChips, showTickets, chipHolder and ticketHolder are all read
    /// with the same index up to objectives.Length.
    /// </summary>
    [SerializeField] private ObjectiveItemOffered[] objectives;
    [SerializeField] private Button[] objectiveButtons;
    [SerializeField] private RectTransform[] objectivesPosition;
    [SerializeField] private CanvasGroup[] objectivesPositionCanvas;
    private ObjectiveItemOffered _currentObjective;
    private int _currentObjectiveIndex;
    [SerializeField] private ChipRewardImages[] showChips;
    [SerializeField] private TicketRewardImages[] showTickets;
    [SerializeField] private GameObject[] chipHolder;
    [SerializeField] private GameObject[] ticketHolder;
    [SerializeField] private ObjectiveMenu _objectiveMenu;
    [SerializeField] private GameObject _titles;
    [SerializeField] private RectTransform[] m_chipsOnSide;
    private bool _selected;
    [SerializeField] private SkeletonGraphic _cardDeck;

    [Space(20f)]
    [SerializeField] private Toggle[] m_Toggles;
    [SerializeField] private CanvasGroup m_ToggleGroupAlpha;

    /// <summary>
    /// Step flags for AnimationState_Event, set in order first, second, third and cleared together
    /// by Reset.
    /// </summary>
    private bool firstCard = false, secondCard = false, thirdCard = false;
    /// <summary>
    /// Per-card transform values, either randomized during the deal or captured from the scene,
    /// reused for the quiet entrance.
    /// </summary>
    private float[] rotation = new float[3];
    private float[] positionX = new float[3];
    private float[] positionY = new float[3];
    private int currentCard;
    private List<ObjectiveData> objectiveList;
    /// <summary>
    /// Stays true across disables, so capture or restore of card transforms runs at most once per
    /// component lifetime.
    /// </summary>
    private bool hasStoredValues = false;

    #endregion

    #region UNITY CYCLE METHODS
    private void OnEnable()
    {
        // Reinitializing with overwrite rebuilds the skeleton so its AnimationState is ready
        // before the event subscription below.
        _cardDeck.Initialize(true);
        SetTogglesOff();
        m_ToggleGroupAlpha.alpha = 0f;
        // Toggles start invisible and collapsed; ShowToggles later tweens them to full alpha and
        // scale.
        m_ToggleGroupAlpha.transform.localScale = Vector2.zero;

        _cardDeck.AnimationState.Event += AnimationState_Event;
        // New objectives get the full deal animation; otherwise the cards simply appear in their
        // stored spots.
        if (ObjectivesManager.Instance.AreThereNewObjectives())
        {
            // This plays the whole shebang
            GetNewObjectives();
            StartCoroutine(AnimateIdleWithObjectives());
        }
        else
        {
            GetNewObjectives();

            if (!hasStoredValues)
            {
                for (int i = 0; i < objectives.Length; ++i)
                {
                    // Restores only when all three X values are non-zero; otherwise it records the
                    // scene's current card transforms as the stored layout.
                    if (positionX[0] != 0 && positionX[1] != 0 && positionX[2] != 0)
                    {
                        objectivesPosition[i].transform.localPosition = new Vector3(positionX[i], positionY[i], 0);
                        objectivesPosition[i].transform.localRotation = Quaternion.Euler(0f, 0f, rotation[i]);
                    }
                    else
                    {
                        positionX[i] = objectivesPosition[i].transform.localPosition.x;
                        positionY[i] = objectivesPosition[i].transform.localPosition.y;
                        rotation[i] = objectivesPosition[i].transform.localEulerAngles.z; 
                    }
                }
                hasStoredValues = true;
            }
            // Slight animations
            StartCoroutine(AnimateIdleWithObjectives(false));
        }
    }
    private void OnDisable()
    {
        for (int i = 0; i < objectives.Length; ++i)
        {
            if (showChips[i].transform.childCount > 0)
            {
                showChips[i].Reset();
            }
        }
        // Reset runs before KillTweens, so its instant deck fade is a zero-duration tween that the
        // kill then clears.
        Reset();
        StopCoroutine(AnimateIdleWithObjectives());
        StopCoroutine(ButtonAnimation());

        KillTweens();
        _cardDeck.AnimationState.Event -= AnimationState_Event;
        // CardDeckDelayedHide may have deactivated the deck, so it is turned back on for the next
        // OnEnable's Initialize and event subscription.
        _cardDeck.gameObject.SetActive(true);

        DOTween.Kill("ObjectiveToggles");
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Assumes the manager returns at least objectives.Length entries, because item i feeds card i.
    /// A reward type that is neither CHIPS nor TICKET leaves that card's holders as they were.
    /// </summary>
    private void GetNewObjectives()
    {
        objectiveList = ObjectivesManager.Instance.GetNewObjectives();

        for (int i = 0; i < objectives.Length; ++i)
        {
            objectives[i].SetObjectiveData(objectiveList[i]);
            if (objectives[i].GetObjectiveData.rewardType == ShopProductCurrencyType.CHIPS)
            {
                chipHolder[i].gameObject.SetActive(true);
                ticketHolder[i].gameObject.SetActive(false);
                showChips[i].Show((long)objectives[i].GetObjectiveData.rewardAmount);
            }
            else if (objectives[i].GetObjectiveData.rewardType == ShopProductCurrencyType.TICKET)
            {
                chipHolder[i].gameObject.SetActive(false);
                ticketHolder[i].gameObject.SetActive(true);
                showTickets[i].Show(objectives[i].GetObjectiveData.rewardAmount);
            }
        }
    }

    /// <summary>
    /// Each Spine event from the deal animation reveals the next card. Random.Range with ints
    /// excludes the maximum, so card 0 gets a tilt of 3 to 8 degrees and X from -30 to 19. Events
    /// after the third fall through every branch and do nothing.
    /// </summary>
    private void AnimationState_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (!firstCard)
        {
            currentCard = 0;
            objectives[currentCard].gameObject.SetActive(true);
            rotation[currentCard] = Random.Range(3, 9);
            positionX[currentCard] = Random.Range(-30, 20);
            positionY[currentCard] = Random.Range(-20, 10);
            objectivesPosition[currentCard].transform.localPosition = new Vector3(positionX[currentCard], positionY[currentCard], 0);
            objectivesPosition[currentCard].transform.localRotation = Quaternion.Euler(0f, 0f, rotation[currentCard]);
            firstCard = true;
        }
        else if (firstCard && !secondCard)
        {
            currentCard = 1;
            objectives[currentCard].gameObject.SetActive(true);
            rotation[currentCard] = Random.Range(-6, 0);
            positionX[currentCard] = Random.Range(320, 370);
            positionY[currentCard] = Random.Range(-65, -60);
            objectivesPosition[currentCard].transform.localPosition = new Vector3(positionX[currentCard], positionY[currentCard], 0);
            objectivesPosition[currentCard].transform.localRotation = Quaternion.Euler(0f, 0f, rotation[currentCard]);
            secondCard = true; 
        }
        else if (secondCard && !thirdCard)
        {
            currentCard = 2;
            objectives[currentCard].gameObject.SetActive(true);
            rotation[currentCard] = Random.Range(-15, -9);
            positionX[currentCard] = Random.Range(680, 720);
            positionY[currentCard] = Random.Range(-130, -100);
            objectivesPosition[currentCard].transform.localPosition = new Vector3(positionX[currentCard], positionY[currentCard], 0);
            objectivesPosition[currentCard].transform.localRotation = Quaternion.Euler(0f, 0f, rotation[currentCard]);
            thirdCard = true;

            // Cards become clickable only after the third card lands.
            for (int i = 0; i < objectives.Length; ++i)
            {
                objectiveButtons[i].interactable = true;
            }

        }
    }
    /// <summary>
    /// Clears the step flags so the next deal starts again at card 0, and hides every card with its
    /// button disabled.
    /// </summary>
    private void Reset()
    {

        _cardDeck.AnimationState.SetAnimation(0, "empty", true);

        firstCard = false;
        secondCard = false;
        thirdCard = false;
        _selected = false;
        _startButton.gameObject.SetActive(false);
        // A zero duration makes the fade take effect at once.
        _cardDeck.DOFade(0f, 0f);
        for (int i = 0; i < objectives.Length; ++i)
        {
            objectives[i].ResetOffer();
            objectives[i].gameObject.SetActive(false);
            objectiveButtons[i].interactable = false;
        }

    }
    private void KillTweens()
    {
        _titles.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        // Completing before killing snaps any running deck fade to its end value instead of
        // leaving it midway.
        _cardDeck.DOComplete();
        _cardDeck.DOKill();
        _startButton.DOKill();
        for (int i = 0; i < objectives.Length; ++i)
        {
            objectivesPosition[i].DOKill();
            objectivesPositionCanvas[i].DOKill();
        }
    }
    #endregion

    #region COROUTINES

    private IEnumerator AnimateIdleWithObjectives(bool animate = true)
    {
        _titles.transform.localScale = Vector3.zero;
        // Side chips jump off-screen instantly so they can bounce back in at the end of the
        // sequence.
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700, -1100), 0f);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700, -1100), 0f);

        if (animate) // If it is based on the animation
        {
            _cardDeck.DOFade(0f, 0f);

            yield return new WaitForSeconds(0.1f);
            _cardDeck.AnimationState.SetAnimation(0, "objectives_total", false);

            // Both delays are counted from the start of the deal animation, since the coroutines
            // launch right after SetAnimation.
            StartCoroutine(DelayedShowToggles(1.566f)); // Delayed animation of toggles
            StartCoroutine(CardDeckDelayedHide(2.233f)); // Delayed deactivation of card deck

            SoundManager.Instance.PlaySound("DealCardFirst", 0.5f);
            _cardDeck.DOFade(1f, 0.2f);
        }
        else
        {
            ShowToggles(); // Present controls immediately

            for (int i = 0; i < objectives.Length; ++i)
            {
                // Each card starts 100 units below its stored Y and fully transparent, then
                // bounces up and fades in, 0.1 s after the previous card.
                objectivesPosition[i].anchoredPosition = new Vector2(positionX[i], positionY[i] - 100f);
                objectivesPositionCanvas[i].alpha = 0f;
                objectives[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < objectives.Length; ++i)
            {
                yield return new WaitForSeconds(0.1f);
                objectivesPosition[i].DOAnchorPosY(positionY[i], 0.5f).SetEase(Ease.OutBounce);
                objectivesPositionCanvas[i].DOFade(1f, 0.5f);

                objectiveButtons[i].interactable = true;
            }
        }

        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1f).SetEase(Ease.OutBounce);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1f).SetEase(Ease.OutBounce);
    }
    /// <summary>
    /// Waits the given seconds, then reveals the toggles.
    /// </summary>
    private IEnumerator DelayedShowToggles(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowToggles();
    }
    private void SetTogglesOff()
    {
        for (int i = 0; i < m_Toggles.Length; ++i)
        {
            m_Toggles[i].isOn = false;
        }
    }
    /// <summary>
    /// Checks against _currentObjectiveIndex, which ObjectiveClicked sets just before calling this,
    /// turning on exactly one toggle.
    /// </summary>
    private void EnableToggle(int index)
    {
        for (int i = 0; i < m_Toggles.Length; ++i)
        {
            if (i == _currentObjectiveIndex)
            {
                m_Toggles[i].isOn = true;
            }
            else
            {
                m_Toggles[i].isOn = false;
            }
        }
    }
    private void ShowToggles()
    {
        // The shared id lets OnDisable kill both toggle tweens with one DOTween.Kill call.
        m_ToggleGroupAlpha.DOFade(1, 0.3f).SetDelay(0.2f).SetId("ObjectiveToggles");
        m_ToggleGroupAlpha.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce).SetId("ObjectiveToggles");
    }
    /// <summary>
    /// Pops the start button in and hides the deck by switching to the empty animation and zero
    /// alpha.
    /// </summary>
    private IEnumerator ButtonAnimation()
    {
        _startButton.gameObject.SetActive(true);
        _startButton.transform.localScale = Vector3.zero;
        _cardDeck.AnimationState.SetAnimation(0, "empty", true);
        _cardDeck.DOFade(0f, 0f);
        yield return new WaitForSeconds(0.1f);
        _startButton.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);

    }
    private IEnumerator CardDeckDelayedHide(float delay)
    {
        yield return new WaitForSeconds(delay);
        _cardDeck.gameObject.SetActive(false);
    }
    #endregion

    #region BUTTON METHODS
    /// <summary>
    /// _selected keeps the start button animation to the first click; later clicks only change the
    /// selection until Reset clears the flag.
    /// </summary>
    public void ObjectiveClicked(int index)
    {
        if (!_selected)
        {
            StartCoroutine(ButtonAnimation());
            _selected = true;
        }
        _currentObjective = objectives[index];
        _currentObjectiveIndex = index;
        ToggleObjectiveState();
        EnableToggle(index);
    }
    private void ToggleObjectiveState()
    {
        for (int i = 0; i < objectives.Length; ++i)
        {
            if (i == _currentObjectiveIndex)
            {
                objectives[i].SetAsSelected();
            }
            else
            {
                objectives[i].Deselect();
            }
        }
    }
    /// <summary>
    /// The start button becomes visible only through ButtonAnimation, which runs on the first card
    /// click, so _currentObjective has been set by the time this is called.
    /// </summary>
    public void OnStartClicked()
    {
        ObjectivesManager.Instance.ActivateObjective(_currentObjective.GetObjectiveData);
        _objectiveMenu.GetCurrentState();
    }
    #endregion
}
