/*
 * Runs a mini menu that opens and closes on each click. A toggle swaps and rotates the main button
 * image, slides a side image in or out, and staggers the listed sub-buttons in or out with
 * DOTween. Each sub-button gets Init in Awake and Destroy in OnDestroy. Sub-button clicks, escape
 * and the hamburger menu opening all route into OnClick, and each of them only closes an open
 * menu. The alert badge follows sub-button state reports and is re-checked on each toggle.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniMenuButton : MonoBehaviour
{
    [SerializeField] private RectTransform m_SideImage;
    [SerializeField] private Image m_DefaultButtonImage;

    [SerializeField] private Sprite m_MenuOpenSprite;
    [SerializeField] private Sprite m_MenuClosedSprite;

    [SerializeField] private Image m_AlertImage;

    /// <summary>
    /// List order matters, because index i sets each sub-button's slot height and its animation
    /// delay.
    /// </summary>
    [SerializeField] private List<MiniMenuSubButtonBase> m_MiniMenuSubButtonBases = new List<MiniMenuSubButtonBase>();

    private bool m_MiniMenuOpen = false;

    void Awake()
    {
        // These events are static and shared by every sub-button, so any sub-button's click or
        // state change reaches this menu.
        MiniMenuSubButtonBase.OnMiniMenuSubButtonStateChanged += OnMiniMenuSubButtonStateChanged;
        MiniMenuSubButtonBase.OnMiniMenuButtonClicked += OnMiniMenuButtonClicked;

        GameEvents.OnEscapeClicked += OnEscapeClicked;

        GameEvents.OnHamburgerMenuActiveStateChanged += OnHamburgerMenuActiveStateChanged;

        for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].Init();
        }
    }

    void OnDestroy()
    {
        MiniMenuSubButtonBase.OnMiniMenuSubButtonStateChanged -= OnMiniMenuSubButtonStateChanged;
        MiniMenuSubButtonBase.OnMiniMenuButtonClicked -= OnMiniMenuButtonClicked;

        GameEvents.OnEscapeClicked -= OnEscapeClicked;

        GameEvents.OnHamburgerMenuActiveStateChanged -= OnHamburgerMenuActiveStateChanged;

        for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].Destroy();
        }
    }

    private void OnMiniMenuSubButtonStateChanged(MiniMenuSubButtonState subButtonState)
    {
        // The badge follows only the latest report, so a non-ALERT report hides it even if another
        // sub-button is still in ALERT.
        if (subButtonState == MiniMenuSubButtonState.ALERT)
        {
            m_AlertImage.gameObject.SetActive(true);
        }
        else
        {
            m_AlertImage.gameObject.SetActive(false);
        }
    }

    private void OnMiniMenuButtonClicked()
    {
        if (m_MiniMenuOpen)
        {
            OnClick();
        }
    }

    private void OnEscapeClicked()
    {
        if (m_MiniMenuOpen)
        {
            OnClick();
        }
    }

    /// <summary>
    /// Only the hamburger menu opening closes this one; its closing does nothing here.
    /// </summary>
    private void OnHamburgerMenuActiveStateChanged(bool active)
    {
        if (active && m_MiniMenuOpen)
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        if (!m_MiniMenuOpen)
        {
            // The background click catcher shifts left by half the safe area's x value, so with x
            // at 40 it sits at -107.5.
            var safeAreaOffset = Singleton<SafeAreaManager>.Instance.SafeArea.x / 2f;
            HUD.Instance.MiniMenuBgClick.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(-87.5f - safeAreaOffset, 1f);
            HUD.Instance.MiniMenuBgClick.SetActive(true);
            AdjustSprite(m_MenuOpenSprite, 90);
            // CheckForAlerts runs before the flag flips, so at this point it still sees the menu
            // as closed and hides the badge.
            CheckForAlerts();
            // Killing in-flight tweens, without completing them, keeps a quick reopen from racing
            // the closing tweens, whose OnComplete callbacks would otherwise deactivate the
            // objects that were just shown.
            KillTweens();
            SoundManager.Instance.PlaySound("ButtonClick", 0.0f, -1.0f, 1.0f, false);
            AnimateOpeningMenu();
            m_MiniMenuOpen = true;
        }
        else
        {
            HUD.Instance.MiniMenuBgClick.SetActive(false);
            AdjustSprite(m_MenuClosedSprite, 0);
            // The flag is still true here, so the badge turns back on if any sub-button is in
            // ALERT.
            CheckForAlerts();
            KillTweens();
            SoundManager.Instance.PlaySound("OpenMenu", 0.0f, -1.0f, 1.0f, false);
            AnimateClosingMenu();
            m_MiniMenuOpen = false;
        }
    }

    private void AdjustSprite(Sprite sprite, int zRotation)
    {
        m_DefaultButtonImage.sprite = sprite;
        m_DefaultButtonImage.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (float) zRotation);
    }

    private void CheckForAlerts()
    {
        if (m_MiniMenuOpen)
        {
            for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
            {
                if (m_MiniMenuSubButtonBases[i].MiniMenuSubButtonState == MiniMenuSubButtonState.ALERT)
                {
                    m_AlertImage.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            m_AlertImage.gameObject.SetActive(false);
        }
    }

    private void KillTweens()
    {
        for (var i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().DOKill();
        }

        m_SideImage.DOKill();
    }

    private void AnimateOpeningMenu()
    {
        for (var i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].gameObject.SetActive(false);
            // Each sub-button starts one 149-unit slot below its target, so button 1 starts at y
            // 82 and rises to 231.
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(67.0f, -67 + i * 149);
            m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().alpha = 0.0f;
        }

        m_SideImage.gameObject.SetActive(false);
        m_SideImage.anchoredPosition = new Vector2(272.0f, 462.5f);
        m_SideImage.gameObject.SetActive(true);
        m_SideImage.DOAnchorPos(new Vector2(22.0f, 462.5f), 0.33f).SetEase(Ease.OutExpo);

        for (var i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].gameObject.SetActive(true);
            // Moves are staggered by 0.1 seconds per index, and each fade starts 0.05 seconds
            // after its move, so button 2 moves at 0.2 s and fades in at 0.25 s.
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>()
                .DOAnchorPos(new Vector2(67.0f, -67 + (1 + i) * 149), 0.33f).SetEase(Ease.OutBack).SetDelay(i * 0.1f);
            m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f).SetDelay(0.05f + i * 0.1f);
        }
    }

    private void AnimateClosingMenu()
    {
        // Each button slides back down one slot and is deactivated when its move completes; delays
        // still grow with the index, so button 0 leaves first.
        for (var i = m_MiniMenuSubButtonBases.Count - 1; i >= 0; i--)
        {
            var go = m_MiniMenuSubButtonBases[i].gameObject;
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>()
                .DOAnchorPos(new Vector2(67.0f, -67 + i * 149), 0.33f).SetEase(Ease.InBack).SetDelay(i * 0.1f)
                .OnComplete(() => { go.SetActive(false); });
            m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOFade(0.0f, 0.1f).SetDelay(0.3f + i * 0.1f);
        }

        // The side image waits for the sub-buttons: with three of them its delay is 0.2 + 1 × 0.1
        // = 0.3 seconds, after which it slides out and deactivates.
        m_SideImage.DOAnchorPos(new Vector2(272.0f, 462.5f), 0.33f).SetDelay(0.2f + (m_MiniMenuSubButtonBases.Count - 2) * 0.1f).SetEase(Ease.InExpo)
            .OnComplete(() => { m_SideImage.gameObject.SetActive(false); });
    }
}
