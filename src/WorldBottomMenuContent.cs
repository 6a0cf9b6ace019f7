using UnityEngine;

/// <summary>
/// Sits beside a menu of the world's bottom bar (social, settings, spinner, status symbols ...) so
/// that code can open or close that menu without its type; MenuManager.GetBottomMenu adds it.
/// </summary>
public class WorldBottomMenuContent : MonoBehaviour
{
    public BaseMenu Menu
    {
        get { return GetComponent<BaseMenu>(); }
    }

    public void Show(params object[] args)
    {
        MenuManager.Instance.Show(Menu.GetType().FullName, args);
    }

    public void Hide()
    {
        MenuManager.Instance.Hide(gameObject.name);
    }
}
