/*
 * Drives one seat's panel at a poker table: it shows the name, chip count, avatar, hole cards,
 * last action and status effects, and animates each change with DOTween tweens. Init, or
 * InitWithDelay (which hides the pieces and later calls Show), loads a PokerPlayerInfo into the
 * panel. Callers then push changes through UpdateChips, UpdateState, Fold, ShowHandResult and
 * UpdateVisualStates. Chip counts animate frame by frame in Update through shared counting fields,
 * and action labels run in a coroutine whose handle is kept so a newer request cancels an older
 * one. Status effects compare the current info with stored previous values and react to changes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPanel : MonoBehaviour
{
    public Text playerName;
    public Text playerChips;
    public LanguageText playerState;
    public LanguageText handResult;
    public Image playerStateBG;
    public Image activeIndicator;
    public Image avatar;
    public Image ring;
    public Image notoriousBadge;

    public WinIndicator winIndicator;
    public CardImage[] cards;

    public RectTransform chipStackHolder;
    [SerializeField] private FicheStack m_FicheStack;

    public GameObject avatarHolder;
    public GameObject avatarShadow;

    [HideInInspector]
    public int seatIndex;
    [HideInInspector]
    public int playerId;
    [HideInInspector]
    public long stack;

    private GameObject _dealerButton;

    /// <summary>
    /// Read by DelayedUpdateState, where a FOLD or ALLIN value makes a following NONE exit early.
    /// ResetState sets it back to NONE.
    /// </summary>
    private PokerAction _previousAction;

    [Header("Animation")]
    public CanvasGroup avatarContainer;
    public CanvasGroup chipStackContainer;
    public Image shadow;
    /// <summary>
    /// ShowStateText uses a quarter of this (0.375 s) for the pop-in and the full 1.5 s for the
    /// fade and rise, which start after stateTextDelay.
    /// </summary>
    float stateTextAnimationTime = 1.5f;
    float stateTextDelay = 0.4f;

    [Header("Chipstack animation")]
    // chipstack animation
    private long currentAmount;
    private long targetAmount;
    private float timer;
    private float duration;
    private bool updateChips;

    protected bool _folded;

    /// <summary>
    /// Set by Init, UpdateVisualStates and DebugStates. OnClick, ShowPlayerTurn, the status checks
    /// and PulseLowOnChips all read it, so it must be set before those run.
    /// </summary>
    private PokerPlayerInfo _info;
    /// <summary>
    /// Handle of the pending label coroutine, kept so UpdateState can stop it before starting
    /// another.
    /// </summary>
    private Coroutine delayedUpdateState;

    public AudioSource soundBusted;
    public AudioSource soundFold;
    #region POKER_STATES
    [Header("Poker states")]
    public Image lowOnChipsEffect;

    public ImageAnimation onFireEffect;
    public ImageAnimation bigStackBullyEffect;

    public Text onFireStateText;
    public Text lowOnChipsStateText;
    public Text bigStackBullyStateText;

    public Image bigStackBullyShine;

    /// <summary>
    /// OnFire thresholds: 70 or more shows the partial fire effect and 90 or more the full one,
    /// with a state text and TriggerOnFireEvent.
    /// </summary>
    const int ONFIRE_PARTIAL = 70;
    const int ONFIRE_FULL = 90;

    /// <summary>
    /// Previous OnFire value, starting at 0. CheckOnFire acts only when the new value differs from
    /// it.
    /// </summary>
    float prevOnFire;
    /// <summary>
    /// Set by CheckOnFire when a fire effect started. CheckPokerStates reads it to wait before
    /// showing the stack effects.
    /// </summary>
    bool onFireTriggered;

    Coroutine lowOnChipsRoutine;

    /// <summary>
    /// Previous stack flags. They stop the entry effects and state texts from replaying while a
    /// flag stays set.
    /// </summary>
    bool prevBigStackBully;
    bool prevLowOnChips;

    [Header("DEBUG")]
    public bool debugLowOnChips;
    public bool debugBigStackBully;
    public bool debugOnFire1;
    public bool debugOnFire2;
    #endregion

    /// <summary>
    /// Hides the turn indicator, avatar, shadow and badge until Init fills the panel. The static
    /// InputManager event subscription is removed again in OnDestroy, because a static event would
    /// otherwise keep calling into a destroyed panel.
    /// </summary>
    private void Awake()
    {
        activeIndicator.gameObject.SetActive(false);

        avatarHolder.SetActive(false);
        avatarShadow.SetActive(false);

        notoriousBadge.gameObject.SetActive(false);

        InputManager.OnKeyDownInput += OnKeyDownInput;

    }

    private void OnKeyDownInput(KeyCode key)
    {
    }

    /// <summary>
    /// When any flag is set, _info is replaced by a fresh PokerPlayerInfo, which drops whatever
    /// info the panel held. With both fire flags set, 70 runs first and then 90: from prevOnFire 0
    /// the partial effect plays, then 90 &gt; 70 crosses the full threshold.
    /// </summary>
    public void DebugStates()
    {
        if (debugLowOnChips || debugBigStackBully || debugOnFire1 || debugOnFire2)
        {
            _info = new PokerPlayerInfo();
        }

        if (debugLowOnChips)
        {

            _info.LowOnChips = true;
            CheckShortAndBigStack();
        }


        if (debugBigStackBully)
        {
            _info.BigStackBully = true;
            CheckShortAndBigStack();
        }

        if (debugOnFire1)
        {
            _info.OnFire = 70;
            CheckOnFire();
        }
        if (debugOnFire2)
        {
            _info.OnFire = 90;
            CheckOnFire();
        }
    }
    /// <summary>
    /// Clears the flags on the current info and reruns both checks. Their decreasing paths then
    /// hide the fire effect (0 is below 70) and run the stack clean-up.
    /// </summary>
    public void ResetDebugStates()
    {
        if (_info != null)
        {
            _info.LowOnChips = false;
            _info.BigStackBully = false;
            _info.OnFire = 0;
            CheckOnFire();
            CheckShortAndBigStack();
        }
    }

    /// <summary>
    /// With null info, only the state label is hidden and the cards are removed. With info, the
    /// panel takes the seat, id, name, chips, last action, avatar and fold state, then starts the
    /// status checks. RemoveCards runs in both cases at the end.
    /// </summary>
    public virtual void Init(PokerPlayerInfo info = null)
    {
        avatarHolder.SetActive(true);
        avatarShadow.SetActive(true);
        activeIndicator.gameObject.SetActive(false);
        _folded = false;
        if (info == null)
        {
            playerState.gameObject.SetActive(false);
            playerState.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _info = info;
            seatIndex = info.SeatIndex;
            playerId = info.PlayerId;
            // The name stays hidden until ShowPlayerTurn or OnClick shows it.
            playerName.gameObject.SetActive(false);
            playerName.text = info.Name;

            // If stack already equals info.Stack, UpdateChips returns without touching the label,
            // so the next line writes the formatted amount in every case.
            UpdateChips(info.Stack, true);
            UpdateState(info.LastAction);

            playerChips.text = UITools.ShortFormatNumber(info.Stack, true, 10000, 3);

            SetAvatar(info);

            // Matches Fold(false): both cards are scaled to zero and the avatar is dimmed to 0.3
            // alpha.
            if (info.Folded)
            {
                _folded = true;
                cards[0].transform.localScale = Vector3.zero;
                cards[1].transform.localScale = Vector3.zero;
                avatar.GetComponent<CanvasGroup>().alpha = 0.3f;
            }

            StartCoroutine(CheckPokerStates());

        }
        RemoveCards();
    }

    public void ChangeAvatar(Sprite avatarSprite)
    {
        avatar.sprite = avatarSprite;
    }
    /// <summary>
    /// Runs the delayed entrance as a coroutine so the caller does not wait for it.
    /// </summary>
    public void InitWithDelay(float delay, PokerPlayerInfo info = null)
    {
        StartCoroutine(InitWithDelayRoutine(delay, info));
    }

    /// <summary>
    /// Init runs at once, then every piece is pushed out of place and made transparent. After the
    /// delay, Show moves the pieces back by the same 100 units over the same time. For example,
    /// delay 0.5 keeps the panel hidden for 0.5 s and then slides it in over 0.5 s. The offsets
    /// here and in Show must stay equal.
    /// </summary>
    public IEnumerator InitWithDelayRoutine(float delay, PokerPlayerInfo info = null)
    {
        float duration = delay;
        Init(info);

        RectTransform avatarContRect = avatarContainer.GetComponent<RectTransform>();
        RectTransform chipStackContRect = chipStackContainer.GetComponent<RectTransform>();
        Text stateText = playerState.GetComponent<Text>();

        avatarContRect.anchoredPosition = new Vector2(avatarContRect.anchoredPosition.x, avatarContRect.anchoredPosition.y + 100);
        avatarContainer.alpha = 0;

        chipStackContRect.anchoredPosition = new Vector2(chipStackContRect.anchoredPosition.x - 100, chipStackContRect.anchoredPosition.y);
        chipStackContainer.alpha = 0;

        shadow.rectTransform.anchoredPosition = new Vector2(shadow.rectTransform.anchoredPosition.x - 100, shadow.rectTransform.anchoredPosition.y);
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);

        playerChips.color = new Color(playerChips.color.r, playerChips.color.g, playerChips.color.b, 0);
        playerName.color = new Color(playerName.color.r, playerName.color.g, playerName.color.b, 0);

        // The badge is faded only when it is active, which is the same check Show uses before
        // fading it back in.
        if (notoriousBadge && notoriousBadge.isActiveAndEnabled)
        {
            notoriousBadge.color = new Color(notoriousBadge.color.r, notoriousBadge.color.g, notoriousBadge.color.b, 0);
        }

        playerStateBG.color = new Color(playerStateBG.color.r, playerStateBG.color.g, playerStateBG.color.b, 0);
        stateText.color = new Color(stateText.color.r, stateText.color.g, stateText.color.b, 0);

        yield return new WaitForSeconds(duration);

        Show(duration);
        // The state background returns to 0.49 alpha, not full opacity. Show does not touch the
        // state label, so it is faded here.
        playerStateBG.DOFade(0.49f, duration);
        stateText.DOFade(1f, duration);
    }

    /// <summary>
    /// Puts the panel back in its between-hands look: no cards, no label, compact card layout, no
    /// turn highlight and a full-alpha avatar.
    /// </summary>
    public void ResetForNewRound()
    {
        if (activeIndicator != null)
        {
            ParticleSystem p = activeIndicator.GetComponentInChildren<ParticleSystem>();
            if (p != null)
            {
                ParticleSystem.MainModule pm = p.main;
                // Restores the particle gravity that ShowWon sets to -0.08.
                pm.gravityModifier = -0.04f;
            }
        }

        RemoveCards();
        ResetState();
        HideHandResult();
        ShowPlayerTurn(false);

        CanvasGroup avatarGroup = avatar.GetComponent<CanvasGroup>();

        // Kills any running avatar fade, such as the dim from Fold, so it cannot fight the fade
        // back to 1.
        avatarGroup.DOKill();
        avatarGroup.DOFade(1.0f, 0.33f);

        _folded = false;

        handResult.ClearText();
    }

    /// <summary>
    /// Picks the avatar sprite, then sets the notoriety badge. A friend whose displayName equals
    /// the player's name and who has a non-empty avatarString gets that base64 image, and the loop
    /// stops there. In every other case the PlayerManager avatar for the id is used.
    /// </summary>
    private void SetAvatar(PokerPlayerInfo info)
    {
        avatar.GetComponent<CanvasGroup>().alpha = 1.0f;
        if (Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count > 0)
        {
            for (int i = 0; i < Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count; i++)
            {
                if (Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].displayName == info.Name)
                {
                    string avatarString = Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].avatarString;

                    if (!string.IsNullOrEmpty(avatarString))
                    {

                        byte[] b64_avatar_bytes = System.Convert.FromBase64String(avatarString);

                        Texture2D avatarTex;

                        // LoadImage replaces the texture's size with that of the decoded image, so
                        // 200x200 is only the starting size. The sprite pivot (0, 0) is the
                        // bottom-left corner.
                        avatarTex = new Texture2D(200, 200);
                        ImageConversion.LoadImage(avatarTex, b64_avatar_bytes);
                        avatarTex.Apply();


                        avatar.sprite = Sprite.Create(avatarTex, new Rect(0, 0, avatarTex.width, avatarTex.height), new Vector2(0f, 0f));
                        break;
                    }
                    else
                    {


                        avatar.sprite = PlayerManager.Instance.GetAvatar(info.PlayerId);
                    }
                }
                else
                {
                    avatar.sprite = PlayerManager.Instance.GetAvatar(info.PlayerId);
                }
            }
        }
        else
        {
            avatar.sprite = PlayerManager.Instance.GetAvatar(info.PlayerId);
        }

        // Ids of 1000 and above are shifted down by 1000 before the placement lookup: id 1004
        // looks up placement 4. Placements up to 9 get a laurel sprite, and any other value hides
        // the badge.
        if (info.PlayerId >= 1000)
        {
            int placement = NotoriousList.Instance.GetCurrentNotoriousPlayerPlacement(info.PlayerId - 1000);
            if (placement <= 9)
            {
                notoriousBadge.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(placement);
                notoriousBadge.gameObject.SetActive(true);
            }
            else
            {
                notoriousBadge.gameObject.SetActive(false);
            }
        }
        else if (info.PlayerId == 0)
        {
            if (NotoriousList.Instance.UserNotoriousPosition <= 9)
            {
                notoriousBadge.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(NotoriousList.Instance.UserNotoriousPosition);
                notoriousBadge.gameObject.SetActive(true);
            }
            else
            {
                notoriousBadge.gameObject.SetActive(false);
            }
        }
        else
        {
            notoriousBadge.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing _previousAction means a later NONE is not held back by an old FOLD or ALLIN.
    /// </summary>
    public void ResetState()
    {
        _previousAction = PokerAction.NONE;
        playerState.ClearText();
        playerState.transform.parent.gameObject.SetActive(false);
        activeIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the newest request is shown. For example, UpdateState(CALL, 1f) followed at once by
    /// UpdateState(FOLD) stops the CALL coroutine before it ever shows, so only FOLD appears.
    /// </summary>
    public virtual void UpdateState(PokerAction action, float delay = 0.0f)
    {
        if (delayedUpdateState != null)
        {
            StopCoroutine(delayedUpdateState);
        }

        delayedUpdateState = StartCoroutine(DelayedUpdateState(action, delay));
    }

    /// <summary>
    /// The label is always cleared and hidden first. A NONE that follows FOLD or ALLIN exits early:
    /// the label stays hidden, no pop-in plays and _previousAction keeps the fold or all-in value.
    /// Any other NONE also ends hidden but records NONE.
    /// </summary>
    private IEnumerator DelayedUpdateState(PokerAction action, float delay)
    {
        yield return new WaitForSeconds(delay);
        playerState.ClearText();
        playerState.transform.parent.gameObject.SetActive(false);

        if (action == PokerAction.NONE)
        {
            if (_previousAction == PokerAction.FOLD || _previousAction == PokerAction.ALLIN)
            {
                yield break;
            }
        }

        playerState.transform.parent.gameObject.SetActive(true);
        playerState.transform.parent.transform.localScale = Vector3.zero;
        // Pops the label in from zero to 0.8 scale, with an OutBack overshoot.
        playerState.transform.parent.transform.DOScale(0.8f, 0.33f).SetEase(Ease.OutBack);

        if (action == PokerAction.SMALLBLIND)
        {
            playerState.ShowText("SB");
        }
        else if (action == PokerAction.BIGBLIND)
        {
            playerState.ShowText("BB");
        }
        else if (action == PokerAction.NONE)
        {
            playerState.transform.parent.gameObject.SetActive(false);
            playerState.ClearText();
        }
        else
        {
            // Every other action is passed to ShowText by its enum name.
            playerState.ShowText(action.ToString());
        }

        _previousAction = action;
    }

    /// <summary>
    /// Without animation the label is written at once. With animation, CountUp runs toward the new
    /// amount over 0.5 s. The fiche stack is updated right away in both cases.
    /// </summary>
    public void UpdateChips(long amount, bool animate)
    {
        if (stack == amount) return;
        stack = amount;

        if (!animate)
        {
            playerChips.text = UITools.ShortFormatNumber(amount, true, 10000, 3);
        }
        else
        {
            duration = 0.5f;
            targetAmount = amount;
            // The count starts from the current label text. If that text does not parse as a plain
            // integer, TryParse sets currentAmount to 0 and the count starts from zero.
            long.TryParse(playerChips.text, out currentAmount);
            updateChips = true;
        }

        // A zero amount empties the fiche stack and returns, so the calculator only ever gets
        // positive amounts.
        if (amount == 0)
        {
            if (m_FicheStack != null)
                m_FicheStack.ClearStack();
            else
                Debug.Log("no FicheStack :(");
            return;
        }

        m_FicheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5, true));
    }

    /// <summary>
    /// Advances the chip count-up once per frame while UpdateChips has one running.
    /// </summary>
    void Update()
    {
        if (updateChips)
        {
            CountUp();
        }
    }

    /// <summary>
    /// Each frame lerps from the current value, not the start value, toward the target, so the
    /// count slows near the end. For example, with duration 0.5, 0 to 1000 and 0.1 s frames: 200,
    /// then 200 + 0.4 × 800 = 520, and so on until the percentage reaches 1 and gives exactly 1000.
    /// timer is reset only when the count finishes, so a new target set during a count keeps the
    /// elapsed time.
    /// </summary>
    void CountUp()
    {
        timer += Time.deltaTime;
        float percentage = timer / duration;
        if (percentage > 1.0f) percentage = 1f;

        currentAmount = (long)Mathf.Lerp(currentAmount, targetAmount, percentage);
        playerChips.text = UITools.ShortFormatNumber(currentAmount, true, 10000, 3);

        if (currentAmount == targetAmount)
        {
            updateChips = false;
            currentAmount = targetAmount;
            timer = 0.0f;
        }
    }

    /// <summary>
    /// The anchored position is relative to the holder's parent and anchors, not a world position.
    /// </summary>
    public Vector2 GetChipsPos()
    {
        return chipStackHolder.GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// Clicks on human players do nothing. For other players whose name matches a friend, this
    /// opens the friend profile, using facebookAvatar when present. Otherwise it decodes
    /// avatarString, which requires SocialManager authentication, and that decoded image also
    /// replaces the panel's avatar. It then toggles the name in every non-human case.
    /// </summary>
    public void OnClick()
    {
        if (!_info.IsHuman)
        {
            List<PlayerItem> friendsList = Singleton<FriendManager>.Instance.GetPlayerFriendsList;
            if (friendsList.Count > 0)
            {
                for (int i = 0; i < friendsList.Count; i++)
                {
                    if (playerName.text == friendsList[i].displayName)
                    {
                        GameEvents.ButtonClicked("friendProfileMenuOpenedInPoker");
                        if (friendsList[i].facebookAvatar != null)
                        {
                            MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, friendsList[i], friendsList[i].facebookAvatar);
                        }
                        else
                        {
                            string avatarString = Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].avatarString;

                            if (!string.IsNullOrEmpty(avatarString) && Singleton<SocialManager>.Instance.HasAuthentication())
                            {

                                byte[] b64_avatar_bytes = System.Convert.FromBase64String(avatarString);

                                Texture2D avatarTex;

                                avatarTex = new Texture2D(200, 200);
                                ImageConversion.LoadImage(avatarTex, b64_avatar_bytes);
                                avatarTex.Apply();


                                avatar.sprite = Sprite.Create(avatarTex, new Rect(0, 0, avatarTex.width, avatarTex.height), new Vector2(0f, 0f));
                                MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, friendsList[i], avatar.sprite);

                            }

                        }


                    }
                }

            }
            if (playerName.gameObject.activeSelf)
            {
                HideName();
            }
            else
            {
                ShowName();
            }
        }
    }

    /// <summary>
    /// The activeSelf check stops repeated calls from restarting the pop-in. Alpha is reset to 1 at
    /// once because HideName leaves it faded to 0.
    /// </summary>
    private void ShowName()
    {
        if (playerName.gameObject.activeSelf) return;

        playerName.DOFade(1.0f, 0);
        playerName.gameObject.SetActive(true);
        playerName.transform.localScale = Vector3.zero;
        playerName.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Shrinks and fades the name over 0.2 s, and deactivates it only when the fade ends.
    /// </summary>
    private void HideName()
    {
        playerName.transform.localScale = Vector3.one;
        playerName.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack);
        playerName.DOFade(0.0f, 0.2f).OnComplete(delegate ()
        {
            playerName.gameObject.SetActive(false);
        });
    }



    /// <summary>
    /// Marks the seat whose turn it is by showing the indicator and enlarging the ring's parent to
    /// 1.15 (ShowWon uses the same scale). For non-human players it also shows the name and sends
    /// UpdateState(NONE), which hides the action label. Turning the marker off reverses this.
    /// </summary>
    public void ShowPlayerTurn(bool active)
    {
        if (active)
        {
            activeIndicator.gameObject.SetActive(true);
            ring.transform.parent.DOScale(1.15f, 0.33f).SetEase(Ease.OutBack);
            if (!_info.IsHuman)
            {
                ShowName();
                UpdateState(PokerAction.NONE);
            }

            active = true;
        }
        else
        {
            activeIndicator.gameObject.SetActive(false);
            ring.transform.parent.DOScale(1f, 0.33f).SetEase(Ease.OutBounce);
            if (!_info.IsHuman)
            {
                HideName();
            }

            active = false;
        }
    }

    /// <summary>
    /// index selects the card slot. ShowHandResult later compares the CardInfo set here.
    /// </summary>
    public virtual void AddCard(CardInfo cardInfo, int index, bool animate = true)
    {
        cards[index].Init(cardInfo, animate);
    }

    /// <summary>
    /// Switches the two cards to the large reveal layout. HideHandResult restores the small layout,
    /// so the two sets of positions and scales belong together.
    /// </summary>
    public virtual void ShowCardsFront()
    {
        cards[0].ShowCardImage();
        cards[1].ShowCardImage();
        cards[0].transform.parent.localScale = new Vector2(0.8f, 0.8f);
        cards[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, 110);
        cards[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(152f, 0);
    }

    public virtual void RemoveCards()
    {
        cards[0].Hide();
        cards[1].Hide();
    }

    /// <summary>
    /// DOKill stops any running avatar fade before dimming. Without animation the cards are scaled
    /// to zero and the avatar dimmed at once. With animation the second card starts shrinking 0.15
    /// s after the first.
    /// </summary>
    public virtual void Fold(bool animate)
    {
        _folded = true;

        CanvasGroup avatarGroup = avatar.GetComponent<CanvasGroup>();
        avatarGroup.DOKill();

        if (!animate)
        {
            cards[0].transform.localScale = Vector3.zero;
            cards[1].transform.localScale = Vector3.zero;
            avatarGroup.alpha = 0.3f;
        }
        else
        {
            cards[0].transform.DOScale(0f, 0.3f).SetEase(Ease.OutBounce);
            cards[1].transform.DOScale(0f, 0.3f).SetEase(Ease.OutBounce).SetDelay(0.15f);
            SoundManager.Instance.PlaySound(soundFold, 0, 0.5f);
            avatarGroup.DOFade(0.3f, 0.3f);
        }
    }

    /// <summary>
    /// The base version does nothing. It is virtual so a subclass can override it.
    /// </summary>
    public virtual void UpdateHandType(HandValue handValue, float showDelay = 0.0f)
    {
    }


    /// <summary>
    /// Reuses the turn indicator with stronger negative particle gravity. ResetForNewRound sets it
    /// back to -0.04.
    /// </summary>
    public virtual void ShowWon()
    {
        activeIndicator.gameObject.SetActive(true);

        ParticleSystem p = activeIndicator.GetComponentInChildren<ParticleSystem>();
        ParticleSystem.MainModule pm = p.main;
        pm.gravityModifier = -0.08f;

        ring.transform.parent.DOScale(1.15f, 0.33f).SetEase(Ease.OutBack);
    }



    /// <summary>
    /// Collects the side cards and result cards into one list, switches to the reveal layout, and
    /// finds each panel card whose suit and value appear in that list. Matching cards are
    /// highlighted only when showHighlight is true. Each card needs a CardInfo from AddCard first.
    /// </summary>
    public virtual void ShowHandResult(PokerHandInfo info, bool showHighlight = false)
    {
        List<CardInfo> handCards = new List<CardInfo>(info.SideCards);
        handCards.AddRange(info.CardsForResult);

        ShowCardsFront();
        for (int i = 0; i < cards.Length; i++)
        {
            CardImage card = cards[i];
            bool isHand = false;
            for (int j = 0; j < handCards.Count; j++)
            {
                CardInfo handCard = handCards[j];
                if (card.CardInfo.Suit == handCard.Suit && card.CardInfo.Value == handCard.Value)
                {
                    isHand = true;
                    break;
                }
            }

            if (isHand)
            {
                if (showHighlight)
                    card.ShowHighlight();
            }
        }
    }

    public virtual void HideHandResult()
    {
        cards[0].transform.parent.localScale = new Vector2(0.35f, 0.35f);
        cards[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(43f, 7);
        cards[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(102f, 0f);
    }

    /// <summary>
    /// Maps the four bot types to two-letter codes. Any other value returns an empty string.
    /// </summary>
    private string GetBotTypeText(PlayerTypes type)
    {
        string botType = string.Empty;
        switch (type)
        {
            case PlayerTypes.loose_a:
                botType = "LA";
                break;
            case PlayerTypes.loose_p:
                botType = "LP";
                break;
            case PlayerTypes.thight_a:
                botType = "TA";
                break;
            case PlayerTypes.thight_p:
                botType = "TP";
                break;

        }
        return botType;
    }

    /// <summary>
    /// Moves each piece relative to where it is now (avatar down 100, chip stack and shadow right
    /// 100) while fading it in. Calling it twice moves the pieces twice, so it pairs with the
    /// opposite offsets in InitWithDelayRoutine or Hide.
    /// </summary>
    public virtual void Show(float duration)
    {
        RectTransform avatarContRect = avatarContainer.GetComponent<RectTransform>();
        RectTransform chipStackContRect = chipStackContainer.GetComponent<RectTransform>();

        avatarContRect.DOAnchorPosY(avatarContRect.anchoredPosition.y - 100, duration);
        avatarContainer.DOFade(1f, duration);

        chipStackContRect.DOAnchorPosX(chipStackContRect.anchoredPosition.x + 100, duration);
        chipStackContainer.DOFade(1f, duration);

        shadow.rectTransform.DOAnchorPosX(shadow.rectTransform.anchoredPosition.x + 100f, duration);
        shadow.DOFade(1f, duration);

        playerChips.DOFade(1f, duration);
        playerName.DOFade(1f, duration);

        if (notoriousBadge && notoriousBadge.isActiveAndEnabled)
        {
            notoriousBadge.DOFade(1f, duration);
        }
    }

    /// <summary>
    /// Plays the reverse of Show: the same 100-unit offsets in the other direction, with everything
    /// fading out.
    /// </summary>
    public void Hide(float duration)
    {
        RectTransform avatarContRect = avatarContainer.GetComponent<RectTransform>();
        RectTransform chipStackContRect = chipStackContainer.GetComponent<RectTransform>();

        if (avatarContRect == null) return;


        avatarContRect.DOAnchorPosY(avatarContRect.anchoredPosition.y + 100, duration);
        avatarContainer.DOFade(0f, duration);

        chipStackContRect.DOAnchorPosX(chipStackContRect.anchoredPosition.x - 100, duration);
        chipStackContainer.DOFade(0f, duration);

        shadow.rectTransform.DOAnchorPosX(shadow.rectTransform.anchoredPosition.x - 100f, duration);
        shadow.DOFade(0f, duration);

        playerChips.DOFade(0f, duration);
        playerName.DOFade(0f, duration);

        if (notoriousBadge != null && notoriousBadge.gameObject.activeInHierarchy)
        {
            notoriousBadge.DOFade(0f, duration);
        }
    }

    /// <summary>
    /// Resets the round visuals, plays the bust sound, then plays the Hide motion. The GameObject
    /// is destroyed when the name fade completes, which runs OnDestroy. If that tween is killed
    /// first, its completion callback does not run.
    /// </summary>
    public void HideAndDestroy(float duration)
    {
        ResetForNewRound();

        SoundManager.Instance.PlaySound(soundBusted);
        RectTransform avatarContRect = avatarContainer.GetComponent<RectTransform>();
        RectTransform chipStackContRect = chipStackContainer.GetComponent<RectTransform>();

        if (avatarContRect == null) return;

        avatarContRect.DOAnchorPosY(avatarContRect.anchoredPosition.y + 100, duration);
        avatarContainer.DOFade(0f, duration);

        chipStackContRect.DOAnchorPosX(chipStackContRect.anchoredPosition.x - 100, duration);
        chipStackContainer.DOFade(0f, duration);

        shadow.rectTransform.DOAnchorPosX(shadow.rectTransform.anchoredPosition.x - 100f, duration);
        shadow.DOFade(0f, duration);

        playerChips.DOFade(0f, duration);
        playerName.DOFade(0f, duration).OnComplete(delegate ()
        {
            Destroy(this.gameObject);
        });

        if (notoriousBadge != null && notoriousBadge.gameObject.activeInHierarchy)
        {
            notoriousBadge.DOFade(0f, duration);
        }



    }


    #region POKER_STATES


    /// <summary>
    /// Stores the latest info and reruns the fire and stack checks against the previous values.
    /// </summary>
    public void UpdateVisualStates(PokerPlayerInfo info)
    {
        this._info = info;
        StartCoroutine(CheckPokerStates());
    }

    /// <summary>
    /// The stack effects wait 0.75 s when a fire effect has just started, so the two do not play at
    /// the same moment.
    /// </summary>
    IEnumerator CheckPokerStates()
    {
        CheckOnFire();
        if (onFireTriggered)
        {
            yield return new WaitForSeconds(0.75f);
        }
        CheckShortAndBigStack();
    }

    /// <summary>
    /// Traces: prevOnFire 0 to 95 starts the full effect, the state text and TriggerOnFireEvent. 95
    /// to 80 drops to the half-visible effect with a slower speed of 0.05. 80 to 60 hides it. An
    /// unchanged value does nothing. A rise that stays between 70 and 89 refades the partial effect
    /// to 0.3.
    /// </summary>
    internal void CheckOnFire()
    {
        // Shows on fire effects depending on the onFireState
        // 3 states - off (off), partial on fire (onFire 70 and more) and full on fire (onFire 90 or more)

        float value = _info.OnFire;
        onFireTriggered = false;

        // INCREASING
        if (value > prevOnFire)
        {
            // MORE THAN 90% ON FIRE
            if (value >= ONFIRE_FULL)
            {
                // The full effect plays only when the value crosses 90 from below, so a rise from
                // 92 to 97 changes nothing.
                if (prevOnFire < ONFIRE_FULL)
                {
                    if (onFireEffect != null)
                    {
                        onFireEffect.gameObject.SetActive(true);
                        onFireEffect.active = true;
                        onFireEffect.switchSpeed = 0.06f;
                        onFireEffect.imageSource.DOFade(1f, 0.4f).SetDelay(0.1775f);
                        onFireTriggered = true;
                    }


                    if (onFireStateText != null)
                    {
                        onFireStateText.color = new Color(1, 0, 0.14117648f);
                        ShowStateText(onFireStateText);
                        onFireTriggered = true;
                    }

                    TriggerOnFireEvent();
                }
            }
            else if (value >= ONFIRE_PARTIAL)
            {
                // JUST SIZZLING WEAK!!
                if (onFireEffect != null)
                {
                    onFireEffect.gameObject.SetActive(true);
                    onFireEffect.active = true;
                    onFireEffect.switchSpeed = 0.06f;
                    onFireEffect.imageSource.DOFade(0.3f, 0.4f);
                    onFireTriggered = true;
                }

            }
        }
        // DECREASING
        else if (value < prevOnFire)
        {
            // WAS ON FIRE, NO LONGER ON FIRE
            if (value < ONFIRE_PARTIAL)
            {
                if (onFireEffect != null)
                {
                    onFireEffect.gameObject.SetActive(false);
                    onFireEffect.active = false;
                    onFireEffect.imageSource.DOFade(0, 0.33f);
                    onFireTriggered = false;
                }

            }
            // LOWERED FROM MORE THAN 90 TO LESS
            else if (value < ONFIRE_FULL)
            {
                if (onFireEffect != null)
                {
                    onFireEffect.gameObject.SetActive(true);
                    onFireEffect.active = true;
                    onFireEffect.switchSpeed = 0.05f;
                    onFireEffect.imageSource.DOFade(0.5f, 0.4f);
                    onFireTriggered = true;
                }
            }
        }
        prevOnFire = value;
    }



    /// <summary>
    /// The base version does nothing. It is called only when OnFire crosses into the full range.
    /// </summary>
    public virtual void TriggerOnFireEvent()
    {
    }

    /// <summary>
    /// The big-stack branch takes precedence through the else-if: when both flags are set, the
    /// short-stack entry effects are skipped. The two clearing blocks below test each flag on its
    /// own. The early returns on the previous flags also skip those clearing blocks.
    /// </summary>
    internal void CheckShortAndBigStack()
    {
        if (_info.BigStackBully)
        {
            if (prevBigStackBully) return;

            if (bigStackBullyEffect != null)
            {
                bigStackBullyEffect.transform.DOScale(1f, 0.4f).SetDelay(0.1775f).SetEase(Ease.OutBack);

                bigStackBullyShine.transform.DOScale(1f, 0.4f).SetDelay(0.1775f).SetEase(Ease.OutExpo);
                bigStackBullyShine.gameObject.SetActive(true);

                bigStackBullyEffect.gameObject.SetActive(true);
                bigStackBullyEffect.active = true;
            }

            if (bigStackBullyStateText != null)
            {
                ShowStateText(bigStackBullyStateText);
            }

            // ANALYTICS EVENT
            TriggerBigStackBullyEvent();

            prevBigStackBully = true;
        }
        // SHORT STACK
        else if (_info.LowOnChips)
        {
            if (prevLowOnChips) return;

            // The pulse coroutine is started only once. Its handle is cleared when LowOnChips goes
            // false.
            if (lowOnChipsRoutine == null)
            {
                if (lowOnChipsEffect != null)
                {
                    lowOnChipsEffect.DOFade(0f, 0f);
                    lowOnChipsRoutine = StartCoroutine(PulseLowOnChips());
                }
            }

            if (lowOnChipsStateText != null)
            {
                ShowStateText(lowOnChipsStateText);
            }

            prevLowOnChips = true;

        }

        if (!_info.LowOnChips)
        {
            if (lowOnChipsRoutine != null)
            {
                StopCoroutine(lowOnChipsRoutine);
                lowOnChipsEffect.DOFade(0, 0f);
                lowOnChipsRoutine = null;
            }
            // Resets the name color in both clearing blocks.
            playerName.color = Color.white;
            prevLowOnChips = false;
        }

        if (!_info.BigStackBully)
        {
            if (prevBigStackBully)
            {

                // The effects are shrunk to zero but left active, and the next entry scales them
                // back up to 1.
                bigStackBullyEffect.transform.DOScale(0f, 0.4f).SetEase(Ease.OutBack);
                bigStackBullyShine.transform.DOScale(0f, 0.4f).SetEase(Ease.OutExpo);
            }
            playerName.color = Color.white;
            prevBigStackBully = false;
        }
    }



    public virtual void TriggerBigStackBullyEvent()
    {
    }

    /// <summary>
    /// Pops the text to full scale, waits stateTextDelay, then fades its CanvasGroup and moves it
    /// up to y 200. On completion it snaps back to y 113, scale 0 and full alpha, so the same text
    /// object is ready for the next call. It requires a CanvasGroup on the text object.
    /// </summary>
    private void ShowStateText(Text stateText)
    {
        stateText.gameObject.SetActive(true);
        stateText.transform.DOScale(1.0f, stateTextAnimationTime / 4).SetEase(Ease.OutBack).OnComplete(delegate ()
        {


            stateText.GetComponent<CanvasGroup>().DOFade(0, stateTextAnimationTime).SetEase(Ease.InExpo).SetDelay(stateTextDelay);
            stateText.rectTransform.DOAnchorPosY(200.0f, stateTextAnimationTime).SetEase(Ease.InQuart).SetDelay(stateTextDelay).OnComplete(() =>
            {
                stateText.rectTransform.DOAnchorPosY(113.0f, 0.0f);
                stateText.transform.localScale = Vector3.zero;
                stateText.DOFade(1, 0f);
                stateText.GetComponent<CanvasGroup>().DOFade(1, 0f);
            });

        });
    }

    /// <summary>
    /// One cycle fades to 0.3, 0, 0.5, then 0 over 0.2 + 0.2 + 0.2 + 0.7 = 1.3 s. The flag is
    /// rechecked only at the start of each cycle, and CheckShortAndBigStack also stops the
    /// coroutine directly.
    /// </summary>
    IEnumerator PulseLowOnChips()
    {
        while (_info.LowOnChips)
        {
            lowOnChipsEffect.DOFade(0.3f, 0.2f).SetEase(Ease.InExpo);
            yield return new WaitForSeconds(0.2f);

            lowOnChipsEffect.DOFade(0.0f, 0.2f).SetEase(Ease.InExpo);
            yield return new WaitForSeconds(0.2f);

            lowOnChipsEffect.DOFade(0.5f, 0.2f).SetEase(Ease.InExpo);
            yield return new WaitForSeconds(0.2f);

            lowOnChipsEffect.DOFade(0.0f, 0.7f).SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(0.7f);
        }
    }
    #endregion


    /// <summary>
    /// Removes the static input subscription and kills tweens on this panel's objects, so no tween
    /// or completion callback keeps working on them after destruction. Optional references are
    /// null-checked before their transforms are used.
    /// </summary>
    public void OnDestroy()
    {
        InputManager.OnKeyDownInput -= OnKeyDownInput;
        StopCoroutine("PulseLowOnChips");
        StopCoroutine("CheckPokerStates");
        StopCoroutine("InitWithDelayRoutine");
        StopCoroutine("DelayedUpdateState");

        Text stateText = playerState.GetComponent<Text>();
        CanvasGroup avatarGroup = avatar.GetComponent<CanvasGroup>();

        RectTransform avatarContRect = null;
        if (avatarContainer != null)
        {
            avatarContRect = avatarContainer.GetComponent<RectTransform>();
        }

        RectTransform chipStackContRect = null;
        if (chipStackContainer != null)
        {
            chipStackContRect = chipStackContainer.GetComponent<RectTransform>();
        }

        //Kill all animations!
        DOTween.Kill(lowOnChipsEffect);
        DOTween.Kill(playerName);
        DOTween.Kill(playerStateBG);
        DOTween.Kill(avatarContainer);
        DOTween.Kill(chipStackContainer);
        DOTween.Kill(shadow);
        DOTween.Kill(playerChips);
        DOTween.Kill(notoriousBadge);

        DOTween.Kill(playerState.transform.parent.transform);
        DOTween.Kill(playerName.transform);
        DOTween.Kill(ring.transform.parent);
        DOTween.Kill(stateText);
        DOTween.Kill(avatarGroup);

        if (chipStackContRect != null)
            DOTween.Kill(chipStackContRect);
        if (avatarContRect != null)
            DOTween.Kill(avatarContRect);
        if (cards != null && cards[0])
            DOTween.Kill(cards[0].transform);
        if (cards != null && cards[1])
            DOTween.Kill(cards[1].transform);
        if (shadow != null)
            DOTween.Kill(shadow.rectTransform);
        if (onFireEffect != null)
            DOTween.Kill(onFireEffect.imageSource);
        if (bigStackBullyEffect != null)
            DOTween.Kill(bigStackBullyEffect.transform);
        if (bigStackBullyShine != null)
            DOTween.Kill(bigStackBullyShine.transform);
        if (stateText != null)
            DOTween.Kill(stateText.rectTransform);
        if (stateText != null)
            DOTween.Kill(stateText.GetComponent<CanvasGroup>());

    }

}
