/*
 * Presents a prize spinner: OnEnable puts every visual in its hidden start pose and raises an
 * input blocker, and Show passes SpinnerData to the Spinner, tints glass, spotlight and button by
 * spinner type, and starts a staged tween animation. The blocker is removed only when the
 * spotlight fade at the end of that animation completes. While open, the HUD shop and profile
 * buttons are disabled and its close button hidden; OnDisable re-enables the two button groups.
 * Hide stops the coroutine and kills the tweens so the next opening starts from the reset pose.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinMenu : BaseMenu
{
    private bool m_Initialized;

    [SerializeField] private Spinner m_Spinner = default;
    [SerializeField] private CanvasGroup[] m_Flippers = default;
    [SerializeField] private CanvasGroup m_GlassFill = default;
    [SerializeField] private CanvasGroup m_Glass = default;
    /// <summary>
    /// Cached in OnEnable and written by SetSpinColor, so they must be set before Show tints them.
    /// </summary>
    private Image m_GlassFillColor;

    private Image m_SpotlightBackColor;

    [Space]
    [SerializeField] private CanvasGroup m_SpotlightBack = default; // the color for this thing, blue, pink etc
    [SerializeField] private Image m_SpotlightWinColor = default;

    /// <summary>
    /// Chip stack 0 slides in from the left and 1 from the right.
    /// </summary>
    [SerializeField] private RectTransform[] m_ChipsOnSide = default;

    [SerializeField] private CanvasGroup m_SpinButton = default;

    [Space]
    [SerializeField] private GameObject m_ButtonRed = default;
    [SerializeField] private GameObject m_ButtonYellow = default;
    [SerializeField] private GameObject m_ButtonPurple = default;
    [SerializeField] private Text m_ButtonText = default;

    [Space]
    [SerializeField] private GameObject m_Blocker = default;

    private void OnEnable()
    {
        HideAllComponents();

        if (!m_Initialized)
        {
            m_Initialized = true;
        }

        m_GlassFillColor = m_GlassFill.GetComponent<Image>();
        m_SpotlightBackColor = m_SpotlightBack.GetComponent<Image>();

        // Blocks input until the entry animation ends and RemoveBlocker runs.
        m_Blocker.SetActive(true);
    }

    private void OnDisable()
    {
        HUD.Instance.EnableShopButtons(true);
        HUD.Instance.EnableProfileButton(true);
    }

    private void RemoveBlocker()
    {
        m_Blocker.SetActive(false);
    }

    public override void Show(params object[] args)
    {
        // Without spinner data nothing is initialized or animated, but the HUD changes below still
        // apply.
        if (args.Length > 0)
        {
            SpinnerData data = (SpinnerData)args[0];
            for (int i = 0; i < data.itemDataList.Count; i++)
            {
                if (data.itemDataList[i].amount == data.itemDataPrize.amount)
                {
                    break;
                }
            }

            for (int i = 0; i < data.itemDataList.Count; i++)
            {
            }

            base.Show(args);
            m_Spinner.Init(data);
            SetSpinColor(data.spinnerType);
            SetButtonColor(data.spinnerType);
            StartCoroutine(Animate());
        }

        if(HUD.Instance == null)
        {
            // With no HUD instance the menu still opens but HUD buttons are left as they are.
            return;
        }

        HUD.Instance.EnableShopButtons(false);
        HUD.Instance.EnableProfileButton(false);
        HUD.Instance.HideCloseButton();
    }

    /// <summary>
    /// Sets the color of the spin menu depending on the spinner type
    /// </summary>
    private void SetSpinColor(SpinnerType type)
    {
        // Each type sets RGB plus an alpha from CalculatedAlpha; a type not listed keeps the
        // colors from the last opening.
        switch (type)
        {
            case SpinnerType.SmallSpinner:
                m_GlassFillColor.color = new Color32(36, 142, 198, CalculatedAlpha(40f));
                m_SpotlightBackColor.color = new Color32(86, 193, 255, CalculatedAlpha(36f));
                m_SpotlightWinColor.color = new Color32(86, 237, 255, CalculatedAlpha(36f));
                break;

            case SpinnerType.JackpotSpinner:
                m_GlassFillColor.color = new Color32(36, 142, 198, CalculatedAlpha(40f));
                m_SpotlightBackColor.color = new Color32(186, 97, 255, CalculatedAlpha(40f));
                m_SpotlightWinColor.color = new Color32(241, 86, 255, CalculatedAlpha(36f));
                break;

            case SpinnerType.PaidSpinner1:
                m_GlassFillColor.color = new Color32(36, 142, 198, CalculatedAlpha(40f));
                m_SpotlightBackColor.color = new Color32(186, 97, 255, CalculatedAlpha(40f));
                m_SpotlightWinColor.color = new Color32(0, 175, 255, CalculatedAlpha(50f));
                break;
            case SpinnerType.PaidSpinner10:
                m_GlassFillColor.color = new Color32(217, 33, 83, CalculatedAlpha(40f));
                m_SpotlightBackColor.color = new Color32(255, 58, 112, CalculatedAlpha(40f));
                m_SpotlightWinColor.color = new Color32(255, 162, 0, CalculatedAlpha(50f));
                break;
            case SpinnerType.PaidSpinner30:
                m_GlassFillColor.color = new Color32(51, 10, 30, CalculatedAlpha(40f));
                m_SpotlightBackColor.color = new Color32(138, 0, 168, CalculatedAlpha(60f));
                m_SpotlightWinColor.color = new Color32(208, 0, 191, CalculatedAlpha(50f));
                break;
        }
    }

    /// <summary>
    /// Sets the color of the spin button depending on the spinner type
    /// </summary>
    private void SetButtonColor(SpinnerType type)
    {
        // Exactly one background is shown; PaidSpinner1 and PaidSpinner10 get black text on
        // yellow, the others white text. An unlisted type leaves the previous button.
        switch (type)
        {
            case SpinnerType.SmallSpinner:
            case SpinnerType.JackpotSpinner:
                m_ButtonRed.SetActive(true);
                m_ButtonYellow.SetActive(false);
                m_ButtonPurple.SetActive(false);

                m_ButtonText.color = Color.white;
                break;

            case SpinnerType.PaidSpinner1:
            case SpinnerType.PaidSpinner10:
                m_ButtonRed.SetActive(false);
                m_ButtonYellow.SetActive(true);
                m_ButtonPurple.SetActive(false);

                m_ButtonText.color = Color.black;
                break;

            case SpinnerType.PaidSpinner30:
                m_ButtonRed.SetActive(false);
                m_ButtonYellow.SetActive(false);
                m_ButtonPurple.SetActive(true);

                m_ButtonText.color = Color.white;
                break;
        }
    }

    /// <summary>
    /// Gets the calculated alpha depending on the percentage
    /// </summary>
    private byte CalculatedAlpha(float percentage)
    {
        // Maps a 0 to 100 percentage to a 0 to 255 byte: 40 gives 102, 36 gives 91.8 rounded to
        // 92, and 50 gives 127.5, which Mathf.RoundToInt rounds to the even 128.
        return (byte)Mathf.RoundToInt(255f*(percentage / 100f));
    }

    public override void Hide()
    {
        base.Hide();
        // Stops Animate so no further tweens start after hiding, then kills those already running.
        StopAllCoroutines();
        KillTweens();
    }

    /// <summary>
    /// Hides all the components of the menu before the animation
    /// </summary>
    private void HideAllComponents()
    {
        // Zero-duration tweens place the chips at their start positions at once; Animate slides
        // them to rest.
        m_ChipsOnSide[0].DOAnchorPos(new Vector2(-1700, -1100), 0f);
        m_ChipsOnSide[1].DOAnchorPos(new Vector2(1700, -1100), 0f);
        m_Glass.alpha = 0;
        // The glass starts transparent at 1.3 scale and shrinks to 1 as it fades in.
        m_Glass.transform.DOScale(1.3f, 0f);
        m_GlassFill.alpha = 0;
        m_GlassFill.transform.DOScale(1f, 0f);
        for (int i = 0; i < m_Flippers.Length; i++)
        {
            // Animate grows the second flipper to x -1, a mirrored copy of the first.
            m_Flippers[i].transform.localScale = Vector3.zero;
        }
        m_SpinButton.transform.localScale = Vector3.zero;
        m_SpotlightBack.alpha = 0f;
    }

    /// <summary>
    /// Kills all the tweens of the menu
    /// </summary>
    private void KillTweens()
    {
        for (int i = 0; i < m_ChipsOnSide.Length; i++)
        {
            m_ChipsOnSide[i].DOKill();
        }

        // Fades target the CanvasGroup and scales its transform, so the glass needs both killed.
        m_Glass.DOKill();
        m_Glass.transform.DOKill();
        m_GlassFill.DOKill();
        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].transform.DOKill();
        }

        m_SpinButton.transform.DOKill();

        m_SpotlightBack.DOKill();
    }

    /// <summary>
    /// Animates the appearance of the spin menu
    /// </summary>
    private IEnumerator Animate()
    {
        // Timeline: chips move at 0.1 s, glass and flippers start at 0.43 s (flippers after a
        // further 0.2 s delay), and fill, spotlight and spin button start at 0.76 s.
        yield return new WaitForSeconds(0.1f);
        m_ChipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1f).SetEase(Ease.OutExpo);
        m_ChipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1f).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(0.33f);
        m_Glass.DOFade(1f, 0.33f);
        m_Glass.transform.DOScale(1f, 0.33f).SetEase(Ease.OutExpo);
        m_Flippers[0].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.2f).SetEase(Ease.OutBack);
        m_Flippers[1].transform.DOScale(new Vector3(-1, 1, 1), 0.5f).SetDelay(0.2f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.33f);
        m_GlassFill.DOFade(1f, 0.33f);
        // RemoveBlocker fires when this fade ends, about 1.09 s after the coroutine starts.
        m_SpotlightBack.DOFade(1f, 0.33f).OnComplete(RemoveBlocker);
        m_SpinButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    public void HideButtonOnClick()
    {
        // KillTweens stops this shrink too if the menu hides while it runs.
        m_SpinButton.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
    }
}
