/*
 * Lists status symbol categories as panels cloned from a hidden template into contentHolder. Show
 * announces the open state through the static delegate, scrolls to the top and tells
 * StatusSymbolManager the menu opened. It then clears queued status notifications and either
 * builds the panels, if none exist, or refreshes them. OnDisable announces the closed state, and
 * Hide reports the close to the manager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StatusSymbolMenu : BaseMenu
{
    public StatusSymbolMenuTypePanel statusSymbolMenuToCopy;
    public Transform contentHolder;

    public ScrollRectEx scrollRect;

    public delegate void StatusSymbolMenuActiveStateChanged(bool changedToState);
    public static StatusSymbolMenuActiveStateChanged OnStatusSymbolMenuActiveStateChanged;

    /// <summary>
    /// Children of contentHolder captured once in Awake, after the first Init; Animate scales
    /// these.
    /// </summary>
    List<Transform> statusSymbolMenus = new List<Transform>();

    private void Awake()
    {
        Init();

        for (int i = 0; i < contentHolder.childCount; i++)
        {
            statusSymbolMenus.Add(contentHolder.GetChild(i));
        }
    }

    public override void Show(params object[] args)
    {
        if (OnStatusSymbolMenuActiveStateChanged != null) OnStatusSymbolMenuActiveStateChanged(true);

        // A normalized vertical position of 1 is the top of a Unity ScrollRect.
        scrollRect.verticalNormalizedPosition = 1;

        StatusSymbolManager.Instance.MenuOpened();

        base.Show(args);

        Singleton<NotificationManager>.Instance.RemoveNotifications(typeof(StatusNotificationMenu));
        
        statusSymbolMenuToCopy.gameObject.SetActive(false);

        // Panels are built here only while contentHolder is still empty; otherwise each existing
        // panel refreshes itself.
        if (contentHolder.childCount == 0)
        {
            Init();
        }
        else
        {
            UpdateInfo();
        }
    }

    private IEnumerator Animate()
    {
        for (int i = 0; i < statusSymbolMenus.Count; i++)
        {
            statusSymbolMenus[i].localScale = Vector3.zero;
            statusSymbolMenus[i].Find("content").localPosition = Vector2.zero;
        }

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < statusSymbolMenus.Count; i++)
        {
            statusSymbolMenus[i].DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }
    }


    public void Init()
    {
        var categoryList = StatusSymbolManager.Instance.CategoryList;

        for (int i = 0; i < categoryList.Count; i++)
        {
            // One panel per category, cloned from the template; SetParent with worldPositionStays
            // false keeps the clone's local layout values under contentHolder.
            StatusSymbolMenuTypePanel panel = Instantiate(statusSymbolMenuToCopy, Vector3.zero, Quaternion.identity);
            panel.gameObject.SetActive(true);
            panel.transform.SetParent(contentHolder, false);
            panel.Init(categoryList[i].type);
        }
    }

    public void UpdateInfo()
    {
        for (int i = 0; i < contentHolder.childCount; i++)
        {
            // Every child must carry a StatusSymbolMenuTypePanel, or GetComponent returns null
            // here.
            contentHolder.GetChild(i).GetComponent<StatusSymbolMenuTypePanel>().UpdateInfo();
        }
    }

    private void OnDisable()
    {
        if (OnStatusSymbolMenuActiveStateChanged != null) OnStatusSymbolMenuActiveStateChanged(false);
    }

    public override void Hide()
    {
        base.Hide();
        StatusSymbolManager.Instance.MenuClosed();
    }
}
