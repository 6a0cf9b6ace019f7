/*
 * Shared show and hide behaviour for menus. Show activates the object, raises the static opened
 * event and plays an opening sound. For full-screen menus it also hides the "World" camera layer
 * and notifies the HUD, and Hide reverses those steps before raising the closed event. Other menus
 * hide the world only when their object name matches an entry in a fixed list, compared
 * case-insensitively. Subclasses override Show and Hide, call the base versions, and may call
 * AnimateInFromCenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BaseMenu : MonoBehaviour
{
    public bool animateMenu = true;
    public CanvasGroup menuCanvas;
    public RectTransform menuPanel;
    public bool hideCloseButton;
    public bool dontHideOnQuit;
    public static Action<string> OnMenuClosed;
    public static Action<string> OnMenuOpened;

    private MenuType _menuType;
    private bool touchAlpha = true;

    public bool TouchAlpha {
        get => touchAlpha;
        set => touchAlpha = value;
    }

    /// <summary>
    /// Names of non-full-screen menus that still hide the world layer while open.
    /// </summary>
    private readonly List<string> m_HideWorldTopMenuNames = new List<string>
    {
        "CalendarMenu",
    };

    public static void MenuClosed(string name)
    {
        if (OnMenuClosed != null)
        {
            OnMenuClosed(name);
        }
    }

    public static void MenuOpened(string name)
    {
        if (OnMenuOpened != null)
        {
            OnMenuOpened(name);
        }
    }

    public virtual void Show(params object[] args)
    {
        gameObject.SetActive(true);
        MenuOpened(name);
        
        // These three popups open without the sound.
        if (name != "StartPokerPopup" && name != "StartNotoriousPokerPopup" && name != "StartMainPokerPopup")
        {
            SoundManager.Instance.PlaySound("OpenMenu");
        }
        
        if (MenuType == MenuType.FULLSCREEN)
        {
            if (CameraControl.Instance != null)
            {
                CameraControl.Instance.HideLayer("World");
            }

            if (animateMenu && menuCanvas != null)
            {
                // The scale is tweened to 1.3 with zero duration and then to 1 over 0.3 seconds,
                // while alpha is set straight to 1.
                transform.DOScale(1.3f, 0f);
                menuCanvas.alpha = 1;
                transform.DOScale(1f, 0.3f);
            }
            else if (menuCanvas != null && touchAlpha)
                menuCanvas.alpha = 1;
            
            if (HUD.Instance != null)
            {
                HUD.Instance.FullScreenMenuOpened(this);
            }
        }
        else
        {
            for (int i = 0; i < m_HideWorldTopMenuNames.Count; i++)
            {
                if (gameObject.name.ToUpper() == m_HideWorldTopMenuNames[i].ToUpper() && CameraControl.Instance != null)
                {
                    CameraControl.Instance.HideLayer("World");
                }
            }
            if (menuCanvas != null && touchAlpha)
                menuCanvas.alpha = 1;
        }
    }

    protected void AnimateInFromCenter()
    {
        if (menuPanel != null)
        {
            // The panel starts at zero scale and grows to full size over 0.5 seconds with an
            // OutBack ease, which overshoots slightly before settling.
            menuPanel.transform.localScale = Vector3.zero;
            menuPanel.DOScale(1f, 0.5f)
                .SetEase(Ease.OutBack);
        }
    }

    public virtual void Hide()
    {
        if (MenuType == MenuType.FULLSCREEN)
        {
            if(animateMenu && menuCanvas != null)
            {
                // With animation, deactivation waits for the 0.1-second fade to complete, but the
                // world layer and the HUD are restored at once.
                menuCanvas.DOFade(0f, 0.1f)
                          .SetEase(Ease.InSine)
                          .OnComplete(() => gameObject.SetActive(false));
            }
            else
            {
                gameObject.SetActive(false);
            }

            if (CameraControl.Instance != null)
            {
                CameraControl.Instance.RenderLayer("World");
            }

            if (HUD.Instance != null)
            {
                HUD.Instance.FullScreenMenuClosed(this);
            }
        }
        else
        {
            for (int i = 0; i < m_HideWorldTopMenuNames.Count; i++)
            {
                if (gameObject.name.ToUpper() == m_HideWorldTopMenuNames[i].ToUpper() && CameraControl.Instance != null)
                {
                    CameraControl.Instance.RenderLayer("World");
                }
            }
           // The fade is started here, yet the object is deactivated on the next line without
           // waiting for it.
           if(menuCanvas != null)
                menuCanvas.DOFade(0f, 0.1f);
            gameObject.SetActive(false);
        }
        // The closed event fires on every path, even before an animated fade has finished.
        MenuClosed(name);
    }

    /// <summary>
    /// Until set, this holds the enum's default value, which selects the branch taken in Show and
    /// Hide.
    /// </summary>
    public MenuType MenuType { get => _menuType; set => _menuType = value; }
}
