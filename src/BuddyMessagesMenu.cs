using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The help menu: the buddy's tips read again. BuddyManager marks the tips as seen here when the
/// menu opens.
/// </summary>
public class BuddyMessagesMenu : BaseMenu
{
    public MessageObjectUI messagePrefab;
    public Transform contentHolder;

    private readonly List<MessageObjectUI> _rows = new List<MessageObjectUI>();

    private void Awake()
    {
        // The row template only serves to be copied.
        messagePrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// The rows are built before the menu opens, so a tip not seen here before keeps its new look.
    /// </summary>
    public override void Show(params object[] args)
    {
        BuildRows();
        base.Show(args);
        AnimateInFromCenter();
    }

    /// <summary>
    /// One buddy row per tip shown so far, with the tip's menu as its call to action.
    /// </summary>
    private void BuildRows()
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            Destroy(_rows[i].gameObject);
        }
        _rows.Clear();

        List<BuddyTip> tips = Singleton<BuddyManager>.Instance.GetShownTips();
        for (int i = 0; i < tips.Count; i++)
        {
            MessageObjectUI row = Instantiate(messagePrefab, contentHolder, false);
            row.SetMessageWithObject(new MessageObject { messageKey = tips[i].messageKey, playerIndex = -1, action = tips[i].messageAction, shown = tips[i].shownInMenu });
            row.gameObject.SetActive(true);
            _rows.Add(row);
        }
    }
}
