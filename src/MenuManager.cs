using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens and closes the game's menus, made from the "MenuManager" prefab by GameManager and kept
/// across scenes. A menu is made the first time it is shown, from the asset "Menus/&lt;TypeName&gt;",
/// parented under the menu canvas and kept for reuse; menus are named after their type, which is
/// the name every caller uses to ask for them.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// BaseMenu's MenuType is not serialized on the menus, so the manager sets it for the menus
    /// listed here when it makes them; unlisted menus are popups.
    /// </summary>
    [Serializable]
    public class MenuSetting
    {
        public string menuName;
        public MenuType menuType;
    }

    private const string MENU_ASSET_PATH = "Menus/";

    /// <summary>
    /// Raised with the menu's name whenever a menu hides, however it was closed.
    /// </summary>
    public static Action<string> OnMenuHide;

    private static MenuManager _instance;

    [SerializeField] private Canvas m_Canvas;
    [SerializeField] private CanvasGroup m_BottomLeftButtons;
    [SerializeField] private List<MenuSetting> m_MenuSettings = new List<MenuSetting>();

    [Header("Reward particles")]
    public MoveParticlesComp chipParticles;
    public MoveParticlesComp ticketParticles;
    public Transform[] chipParticlesPath;
    public Transform[] ticketParticlesPath;
    public Transform[] reputationParticlesPath;

    private readonly Dictionary<string, BaseMenu> _menus = new Dictionary<string, BaseMenu>();

    public static MenuManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// True while any menu is showing.
    /// </summary>
    public bool IsMenuOpen
    {
        get
        {
            foreach (KeyValuePair<string, BaseMenu> menu in _menus)
            {
                if (menu.Value != null && menu.Value.gameObject.activeSelf)
                {
                    return true;
                }
            }

            return false;
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        BaseMenu.OnMenuClosed += OnMenuClosed;
        GameEvents.OnEscapeClicked += OnEscapeClicked;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            BaseMenu.OnMenuClosed -= OnMenuClosed;
            GameEvents.OnEscapeClicked -= OnEscapeClicked;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            _instance = null;
        }
    }

    public T Show<T>(params object[] args) where T : BaseMenu
    {
        T menu = GetMenu<T>();
        ShowMenu(menu, args);
        return menu;
    }

    /// <summary>
    /// For callers that only know the menu by name (a type name, namespace included where there is
    /// one).
    /// </summary>
    public BaseMenu Show(string menuName, params object[] args)
    {
        System.Type menuType = System.Type.GetType(menuName);
        if (menuType == null || !typeof(BaseMenu).IsAssignableFrom(menuType))
        {
            Debug.LogError("MenuManager; Show; no menu named " + menuName);
            return null;
        }

        BaseMenu menu = GetMenu(menuType);
        ShowMenu(menu, args);
        return menu;
    }

    /// <summary>
    /// Hides the menu it comes from (a menu or a part of one), then shows T.
    /// </summary>
    public T ShowWithTransition<T>(Component from, params object[] args) where T : BaseMenu
    {
        BaseMenu fromMenu = from != null ? from.GetComponent<BaseMenu>() : null;
        if (fromMenu != null && fromMenu.gameObject.activeSelf)
        {
            fromMenu.Hide();
        }

        return Show<T>(args);
    }

    /// <summary>
    /// Hides the named menu if it is showing; an unknown or closed menu is left alone.
    /// </summary>
    public void Hide(string menuName)
    {
        BaseMenu menu;
        if (_menus.TryGetValue(menuName, out menu) && menu != null && menu.gameObject.activeSelf)
        {
            menu.Hide();
        }
    }

    public bool MenuOpen(string menuName)
    {
        BaseMenu menu;
        return _menus.TryGetValue(menuName, out menu) && menu != null && menu.gameObject.activeSelf;
    }

    /// <summary>
    /// The part of a world bottom-bar menu that callers use to show, hide or reach it; the menu is
    /// made if needed but not shown.
    /// </summary>
    public WorldBottomMenuContent GetBottomMenu<T>() where T : BaseMenu
    {
        T menu = GetMenu<T>();
        WorldBottomMenuContent content = menu.GetComponent<WorldBottomMenuContent>();
        if (content == null)
        {
            content = menu.gameObject.AddComponent<WorldBottomMenuContent>();
        }

        return content;
    }

    /// <summary>
    /// Fades the buttons at the bottom left of the world map, e.g. out of the way of an animation.
    /// </summary>
    public void HideShowBottomLeftButtons(float alpha, float duration, bool interactable = true)
    {
        m_BottomLeftButtons.DOFade(alpha, duration);
        m_BottomLeftButtons.interactable = interactable;
        m_BottomLeftButtons.blocksRaycasts = interactable;
    }

    /// <summary>
    /// The kept menu of type T, made hidden on first use.
    /// </summary>
    public T GetMenu<T>() where T : BaseMenu
    {
        return (T)GetMenu(typeof(T));
    }

    private BaseMenu GetMenu(System.Type menuType)
    {
        BaseMenu menu;
        if (_menus.TryGetValue(menuType.Name, out menu) && menu != null)
        {
            return menu;
        }

        menu = CreateMenu(menuType);
        _menus[menuType.Name] = menu;
        return menu;
    }

    /// <summary>
    /// Made from its asset when there is one; otherwise a bare object with the component, whose
    /// unset references are filled with blank parts so the menu still runs.
    /// </summary>
    private BaseMenu CreateMenu(System.Type menuType)
    {
        GameObject menuObject;
        BaseMenu menu;
        GameObject asset = Resources.Load(MENU_ASSET_PATH + menuType.Name) as GameObject;

        if (asset != null)
        {
            menuObject = Instantiate(asset, m_Canvas.transform, false);
            menuObject.SetActive(false);
            menu = menuObject.GetComponent(menuType) as BaseMenu;
            if (menu == null)
            {
                menu = (BaseMenu)menuObject.AddComponent(menuType);
                UnityEngine.Object.FillBlankReferences(menu);
            }
        }
        else
        {
            menuObject = new GameObject(menuType.Name);
            menuObject.SetActive(false);
            menuObject.transform.SetParent(m_Canvas.transform, false);
            menu = (BaseMenu)menuObject.AddComponent(menuType);
            UnityEngine.Object.FillBlankReferences(menu);
        }

        menuObject.name = menuType.Name;

        for (int i = 0; i < m_MenuSettings.Count; i++)
        {
            if (m_MenuSettings[i].menuName == menuType.Name)
            {
                menu.MenuType = m_MenuSettings[i].menuType;
            }
        }

        return menu;
    }

    private void ShowMenu(BaseMenu menu, object[] args)
    {
        // The latest menu is drawn on top of the others.
        menu.transform.SetAsLastSibling();
        menu.Show(args);
        GameEvents.ShownMenu(menu.name);
    }

    /// <summary>
    /// Back (the Android key or the menu's quit entry) closes the menu on top; a menu marked
    /// dontHideOnQuit stays until it is answered. With no menu open it quits the game.
    /// </summary>
    private void OnEscapeClicked()
    {
        for (int i = m_Canvas.transform.childCount - 1; i >= 0; i--)
        {
            BaseMenu menu = m_Canvas.transform.GetChild(i).GetComponent<BaseMenu>();
            if (menu != null && menu.gameObject.activeSelf)
            {
                if (!menu.dontHideOnQuit)
                {
                    menu.Hide();
                }

                return;
            }
        }

        // The map's mini menu takes back to close itself (MiniMenuButton), so the game stays.
        if (HUD.Instance != null && HUD.Instance.MiniMenuBgClick.activeSelf)
        {
            return;
        }

        Application.Quit();
    }

    /// <summary>
    /// Reward particles fly to the HUD's chips, tickets and level; each scene has its own HUD, while
    /// this manager is kept, so the paths are taken from the scene's HUD when it loads.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (HUD.Instance == null)
        {
            return;
        }

        chipParticlesPath = new[] { HUD.Instance.chipsIcon.transform };
        ticketParticlesPath = new[] { HUD.Instance.ticketsIcon.transform };
        reputationParticlesPath = new[] { HUD.Instance.levelLabel.transform };
    }

    private void OnMenuClosed(string menuName)
    {
        if (OnMenuHide != null)
        {
            OnMenuHide(menuName);
        }
    }
}
