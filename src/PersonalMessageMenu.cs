/*
 * Shows a personal message from a notorious player or the buddy as a popup: an avatar, a
 * typewriter-revealed text and up to three buttons. Show resets the visuals, reads the sender and
 * button setup from args, then chains GetNumberOfLines, AnimateIn and AnimateText through
 * callbacks so that each phase starts when the previous one ends. Update advances the typewriter
 * each frame. When it finishes, or ForceFinishTypewriter cuts it short, m_CanShowButtons releases
 * AnimateText to pop the buttons in. The buttons' default action runs AnimateBack, which ends in
 * Hide. Hide resets state, raises OnMessageClosed and kills the tweens tagged
 * "PersonalMessageTween".
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selects the branch in SetPersonalMessageInfo: Notorious reads the player from args[2], while
/// Buddy reads from BuddyManager and may prefix the text using args[7].
/// </summary>
public enum PersonalMessageType
{
    Notorious,
    Buddy,
}
public class PersonalMessageMenu : BaseMenu
{
    [Header("Components for values")]
    private System.Action m_LeftButtonAction;
    [SerializeField]
    private Text m_LeftButtonText;
    private System.Action m_RightButtonAction;
    [SerializeField]
    private Text m_RightButtonText;

    [Space]
    [SerializeField]
    private Image m_MessageAvatar;
    [SerializeField]
    private CanvasGroup m_MessageAvatarAlpha;
    [SerializeField]
    private Image m_MessageAvatarLaurel;
    [SerializeField]
    private Text m_MessageText;
    /// <summary>
    /// The sender prefix is kept apart from the body so the typewriter always shows the prefix
    /// whole and reveals only the body.
    /// </summary>
    private string m_MessageTextSender;
    private string m_MessageTextString;

    [Space]
    [Header("Components for animation")]
    [SerializeField]
    private RectTransform m_Message;
    [SerializeField]
    private CanvasGroup m_MessageAlpha;
    [SerializeField]
    private ContentSizeFitter m_MessageCSF;
    [SerializeField]
    private CanvasGroup m_MessageTextAlpha;
    [SerializeField]
    private RectTransform m_MessageRoot;
    [SerializeField]
    private Transform m_Avatar;
    [SerializeField]
    private Transform m_Alert;
    [SerializeField]
    private CanvasGroup m_Background;
    [SerializeField]
    private Transform[] m_Buttons;
    private AudioSource m_NotificationSound;
    private AudioSource m_BlipSound;

    /// <summary>
    /// One-shot guard shared by the left, right and close buttons; SetStartValues clears it.
    /// </summary>
    private bool m_ButtonClicked;
    private bool m_IsTypewriting;

    private bool m_ForcedFinished;

    // Symbol blip.
    private float m_TimeElapsed;

    // Cached message to avoid string concat and GC.
    private string m_CachedMessageString;

    // Buttons.
    private bool m_CanShowButtons;

    private PersonalMessageType m_CurrentType;

    /// <summary>
    /// Measured in GetNumberOfLines. Each line beyond 2 adds 50 to the panel height.
    /// </summary>
    private int m_NumberOfLines;

    // On Typewriter finished.
    public static System.Action OnTypewriterEnded;

    // Audio.
    private const int m_NextBlipSoundInterval = 5;
    /// <summary>
    /// Armed when m_PlayNextBlipSoundInt reaches 5 frames and cleared when a blip plays, so blips
    /// come at most once per 5 frames.
    /// </summary>
    private bool m_PlayNextBlipSound;
    /// <summary>
    /// The message root starts and ends here, sliding to x 0 on the way in.
    /// </summary>
    private Vector2 m_Middlepoint = new Vector2(450, 0);

    private float m_MinMessageWidth = 1000;
    private float m_MinMessageHeight = 223;
    private float m_SymbolsPerSecond = 60;
    /// <summary>
    /// Starts at 60, above the interval of 5, so the first typewriter frame arms a blip at once.
    /// </summary>
    int m_PlayNextBlipSoundInt = 60;

    private System.Action m_MessageAction;
    private System.Action m_CloseButtonAction;

    public static System.Action OnMessageClosed;

    private void Awake()
    {
        // Caches the two audio sources once so they can be replayed later without new lookups.
        m_NotificationSound = SoundManager.Instance.GetSound("PersonalMessageNotification");
        m_BlipSound = SoundManager.Instance.GetSound("PersonalMessageBlip");
    }
    private void Update()
    {
        UpdateTypewriting();
    }
    /// <summary>
    /// SetStartValues runs first so that a reused menu starts collapsed. Each nested coroutine
    /// starts only from the previous one's completion callback.
    /// </summary>
    public override void Show(params object[] args)
    {
        SetStartValues();
        SetPersonalMessageInfo(args);
        base.Show(args);

        StartCoroutine(GetNumberOfLines(() =>
        {
            StartCoroutine(AnimateIn(() =>
            {
                StartCoroutine(AnimateText());
            }));
        }));
    }
    /// <summary>
    /// OnMessageClosed fires on every Hide, including the one at the end of AnimateBack and the one
    /// from CloseButtonClicked.
    /// </summary>
    public override void Hide()
    {
        SetStartValues();
        MessageClosed();
        SetTypewriterActive(false);
        DOTween.Kill("PersonalMessageTween");
        StopAllCoroutines();
        base.Hide();
    }

    private void SetPersonalMessageInfo(params object[] args)
    {
        // Layout: [0] type, [1] text key, [2] NotoriousPlayer, [3]/[4] right button key and
        // action, [5]/[6] left, [7] buddy prefix key, [8] message action, [9] close action.
        // Indices 8 and 9 are always read.
        m_CurrentType = (PersonalMessageType) args[0];
        switch (m_CurrentType)
        {
            case PersonalMessageType.Notorious:
                NotoriousPlayer notoriousPlayer = (NotoriousPlayer) args[2];
                m_MessageAvatar.sprite = notoriousPlayer.avatar;
                m_MessageTextSender = "<color=#FFDD69FF><b>" + notoriousPlayer.playerName + "</b></color> - ";
                m_MessageTextString = LanguageManager.GetText((string) args[1]);

                m_MessageAvatarLaurel.gameObject.SetActive(true);
                m_MessageAvatarLaurel.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(notoriousPlayer.notoriousListPosition);

                break;
            case PersonalMessageType.Buddy:
                m_MessageAvatar.sprite = Singleton<BuddyManager>.Instance.buddy.avatar;
                m_MessageTextSender = "<color=#51AEFAFF><b>" + Singleton<BuddyManager>.Instance.buddy.playerName + "</b></color> - ";
                m_MessageTextString = LanguageManager.GetText((string) args[1]);

                string containingIDStr = (string) args[7];
                if (!string.IsNullOrEmpty(containingIDStr))
                {
                    // The localized prefix is joined to the body with " : ", e.g. "prefix : body".
                    m_MessageTextString = LanguageManager.GetText(containingIDStr) + " : " + m_MessageTextString;
                }

                m_MessageAvatarLaurel.gameObject.SetActive(false);

                break;
        }
        // THIS IS NECESSARY TO AVOID PLAYERS ENDING UP IN NO MAN'S LAND FOREVER
        if (!string.IsNullOrEmpty((string)args[1]))
        {
            string txtIDStr = (string)args[1];
            // Any other non-empty key sets this to false, while an empty key leaves the previous
            // value.
            dontHideOnQuit = (txtIDStr == "CONSENT_MESSAGE") ;
        }
        // m_Buttons index 1 is the right button, 0 the left and 2 the close button.
        if (string.IsNullOrEmpty((string) args[3]))
        {
            m_Buttons[1].gameObject.SetActive(false);
        }
        else
        {
            m_Buttons[1].gameObject.SetActive(true);

            // Right Button.
            m_RightButtonText.text = LanguageManager.GetText((string) args[3]).ToUpper();

            // Right Button Action
            if (args[4] == null)
            {
                // A right button with no supplied action just plays the close animation.
                m_RightButtonAction = () =>
                {
                    CloseMessage();
                };
            }
            else
            {
                m_RightButtonAction = (System.Action) args[4];
            }
        }
        if (string.IsNullOrEmpty((string) args[5]))
        {
            m_Buttons[0].gameObject.SetActive(false);
        }
        else
        {
            m_Buttons[0].gameObject.SetActive(true);
            // Left Button.
            m_LeftButtonText.text = LanguageManager.GetText((string) args[5]).ToUpper();

            if (args[6] == null)
            {
                m_LeftButtonAction = () =>
                {
                    CloseMessage();
                };
            }
            else
            {
                m_LeftButtonAction = (System.Action) args[6];
            }
        }
        m_MessageAction = (System.Action) args[8];
        m_CloseButtonAction = (System.Action) args[9];
        if (m_CloseButtonAction == null)
        {
            m_Buttons[2].gameObject.SetActive(false);
        }
        else
        {
            m_Buttons[2].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Sets the collapsed start state: zero width at minimum height, everything transparent or
    /// scaled to zero, and the root snapped to m_Middlepoint by a zero-length tween.
    /// </summary>
    private void SetStartValues()
    {
        m_MessageText.text = string.Empty;
        // The fitter stays on during line measuring. AnimateIn turns it off so the sizeDelta
        // tweens are not overridden.
        m_MessageCSF.enabled = true;
        TouchAlpha = false;

        menuCanvas.alpha = 1.0f;

        m_Message.sizeDelta = new Vector2(0, m_MinMessageHeight);
        m_MessageAlpha.alpha = 0.0f;
        m_Background.alpha = 0.0f;
        m_MessageTextAlpha.alpha = 0.0f;

        m_Avatar.localScale = Vector2.zero;
        m_Alert.localScale = Vector2.zero;

        m_MessageRoot.DOAnchorPos(m_Middlepoint, 0.0f, true);

        m_CanShowButtons = false;
        m_NumberOfLines = 0;
        m_MessageAvatarAlpha.alpha = 1.0f;

        m_ButtonClicked = false;
        m_ForcedFinished = false;
        m_PlayNextBlipSoundInt = 60;
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].localScale = Vector2.zero;
        }
    }

    private IEnumerator GetNumberOfLines(System.Action onComplete = null)
    {
        m_MessageText.text = m_MessageTextSender + m_MessageTextString;
        // Forcing a canvas update lets cachedTextGenerator report the line count of the full text
        // in this same frame.
        Canvas.ForceUpdateCanvases();
        m_NumberOfLines = m_MessageText.cachedTextGenerator.lineCount;

        yield return new WaitForEndOfFrame();

        if (onComplete != null)
        {
            onComplete();
        }
    }

    private IEnumerator AnimateIn(System.Action onComplete = null)
    {
        yield return new WaitForEndOfFrame();
        SoundManager.Instance.PlaySound(m_NotificationSound);
        m_MessageCSF.enabled = false;

        yield return new WaitForSeconds(0.15f);
        // Background.
        m_Background.DOFade(1.0f, 0.5f);

        // Notification pin.
        m_Alert.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // The alert pin pops in and, once done, shrinks straight back out.
            m_Alert.DOScale(0.0f, 0.5f).SetEase(Ease.InBack).SetId("PersonalMessageTween");
        }).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.9f);
        // Avatar.
        m_Avatar.DORotate(new Vector3(0.0f, 0.0f, -20.0f), 0.0f).SetId("PersonalMessageTween");
        m_Avatar.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutExpo).SetId("PersonalMessageTween");
        m_Avatar.DOScale(1.0f, 0.5f).SetEase(Ease.OutExpo).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.5f);
        // Message.
        m_MessageRoot.DOAnchorPosX(0, 0.33f).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        m_MessageAlpha.DOFade(1.0f, 0.1f).SetDelay(0.15f).SetId("PersonalMessageTween");
        m_Message.sizeDelta = new Vector2(0, m_MinMessageHeight);
        yield return new WaitForEndOfFrame();

        // The panel widens from 0 to 1000 at minimum height; any extra height is added later in
        // AnimateText.
        m_Message.DOSizeDelta(new Vector2(m_MinMessageWidth, m_MinMessageHeight), 0.33f, true).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        SoundManager.Instance.PlaySound("Bust");

        yield return new WaitForSeconds(0.25f);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    private IEnumerator AnimateText()
    {
        m_MessageText.text = string.Empty;
        m_MessageTextAlpha.DOFade(1.0f, 0.2f).SetId("PersonalMessageTween");
        // If the intro was already force-finished, the full text shows at once and no typing
        // starts.
        SetTypewriterActive(!m_ForcedFinished);

        // Only resize if we need to.
        if (m_NumberOfLines > 2)
        {
            // For example, 4 lines tweens the height to 223 + 2 × 50 = 323.
            m_Message.DOSizeDelta(new Vector2(m_MinMessageWidth, m_MinMessageHeight + (m_NumberOfLines - 2) * 50), 0.33f).SetEase(Ease.InOutExpo).SetDelay(0.33f).SetId("PersonalMessageTween");
        }

        // Waits until the typewriter ends or is force-finished.
        yield return new WaitUntil(() => m_CanShowButtons);

        StartCoroutine(ShowButtons());
    }

    private IEnumerator ShowButtons()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Buttons hidden by SetPersonalMessageInfo are skipped, and the visible ones pop in
            // 0.1 s apart.
            if (m_Buttons[i].gameObject.activeInHierarchy)
            {
                m_Buttons[i].DOScale(1.0f, 0.5f).SetEase(Ease.OutBack).SetId("PersonalMessageTween");
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Plays the intro in reverse: buttons, text, width, slide back to the middle point, then
    /// avatar and background. Hide runs when the background fade completes.
    /// </summary>
    private IEnumerator AnimateBack()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i].gameObject.activeInHierarchy)
            {
                m_Buttons[i].DOScale(0.0f, 0.5f).SetEase(Ease.InBack).SetId("PersonalMessageTween");
                yield return new WaitForSeconds(0.1f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        m_MessageTextAlpha.DOFade(0.0f, 0.2f).SetId("PersonalMessageTween");
        m_Message.DOSizeDelta(new Vector2(m_MinMessageWidth, m_MinMessageHeight), 0.33f).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.33f);
        m_Message.DOSizeDelta(new Vector2(0, m_MinMessageHeight), 0.33f, true).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        m_MessageRoot.DOAnchorPos(m_Middlepoint, 0.33f).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        SoundManager.Instance.PlaySound("Bust");

        m_MessageAlpha.DOFade(0.0f, 0.1f).SetDelay(0.12f).SetId("PersonalMessageTween");
        yield return new WaitForSeconds(0.33f);

        m_Avatar.DOScale(0.0f, 0.5f).SetEase(Ease.InBack);
        m_MessageAvatarAlpha.DOFade(0.0f, 0.1f).SetDelay(0.4f);
        m_Background.DOFade(0.0f, 0.5f).OnComplete(() =>
        {
            Hide();
        }).SetId("PersonalMessageTween");
    }
    private void SetTypewriterActive(bool state)
    {
        m_IsTypewriting = state;
        // Turning the typewriter off shows the full text, and turning it on clears the text so it
        // can be typed from the start.
        m_MessageText.text = (!state) ? m_MessageTextSender + m_MessageTextString : string.Empty;
        m_TimeElapsed = 0.0f;
    }

    public void ForceFinishTypewriter()
    {
        if (m_ForcedFinished)
        {
            return;
        }

        m_ForcedFinished = true;
        // Killing with complete set to true jumps every tagged tween to its end. The size is then
        // set directly because AnimateText's resize tween may not exist yet.
        DOTween.Kill("PersonalMessageTween", true);
        m_Message.sizeDelta = new Vector2(m_MinMessageWidth, m_NumberOfLines <= 2 ? m_MinMessageHeight : m_MinMessageHeight + (m_NumberOfLines - 2) * 50);
        SetTypewriterActive(false);
        m_CanShowButtons = true;
    }

    private void UpdateTypewriting()
    {
        if (m_IsTypewriting)
        {
            m_PlayNextBlipSoundInt++;
            if (m_PlayNextBlipSoundInt >= m_NextBlipSoundInterval)
            {
                m_PlayNextBlipSoundInt = 0;
                m_PlayNextBlipSound = true;
            }
            m_TimeElapsed += Time.deltaTime;
            // The revealed length grows at 60 symbols per second, e.g. after 0.5 s it asks for 30
            // symbols.
            m_CachedMessageString = m_MessageTextSender + GetSubstringBySymbolCount(m_MessageTextString, (int)(m_TimeElapsed * m_SymbolsPerSecond));

            // A blip plays only when the visible text changed and the 5-frame interval has armed
            // one.
            if (m_CachedMessageString != m_MessageText.text && m_PlayNextBlipSound)
            {
                SoundManager.Instance.PlaySound(m_BlipSound, 0.0f, -1.0f, 1.0f, true);
                m_PlayNextBlipSound = false;
            }
            m_MessageText.text = m_CachedMessageString;

            // Completion is detected by comparing against the full sender-plus-body string.
            if (m_MessageText.text == m_MessageTextSender + m_MessageTextString)
            {
                SetTypewriterActive(false);
                m_CanShowButtons = true;
                if (OnTypewriterEnded != null)
                {
                    OnTypewriterEnded();
                }
            }
        }
    }

    /// <summary>
    /// Returns the first symbolCount - 1 characters, e.g. 3 gives Substring(0, 2). A count of 0 or
    /// less gives an empty string, and the whole text comes back only once the count exceeds its
    /// length.
    /// </summary>
    private string GetSubstringBySymbolCount(string text, int symbolCount)
    {
        int counter = symbolCount;
        for (int i = 0; i < text.Length; i++)
        {
            counter--;
            if (counter <= 0)
            {
                return text.Substring(0, i);
            }
        }
        return text;
    }
    private void CloseMessage()
    {
        StartCoroutine(AnimateBack());
    }

    public void LeftButtonClicked()
    {
        if (m_ButtonClicked)
        {
            return;
        }
        // The action runs before the guard is set; any later click is ignored.
        if (m_LeftButtonAction != null)
        {
            m_LeftButtonAction();
        }
        m_ButtonClicked = true;
    }
    public void RightButtonClicked()
    {
        if (m_ButtonClicked)
        {
            return;
        }
        if (m_RightButtonAction != null)
        {
            m_RightButtonAction();
        }
        m_ButtonClicked = true;
    }
    /// <summary>
    /// Not guarded, so every click on the message runs its action again.
    /// </summary>
    public void MessageClicked()
    {
        if (m_MessageAction != null)
        {
            m_MessageAction();
        }
    }

    public void CloseButtonClicked()
    {
        if (m_ButtonClicked)
        {
            return;
        }

        // Hide runs first and its SetStartValues clears the guard, so the flag is set again after
        // the close action.
        Hide();

        if (m_CloseButtonAction != null)
        {
            m_CloseButtonAction();
        }
        m_ButtonClicked = true;
    }
    /// <summary>
    /// Static, so subscribers hear about any instance closing.
    /// </summary>
    public static void MessageClosed()
    {
        if (OnMessageClosed != null)
        {
            OnMessageClosed();
        }
    }
}
