/*
 * Base component for one social tab panel: it records its SocialMenuTab and maps it to a
 * tab-button index, and its Show does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class SocialMenuContent : MonoBehaviour
{
    private SocialMenuTab _tabType;

    public SocialMenuTab tabType
    {
        get { return _tabType; }
    }

    private int _tabIndex;

    public int tabIndex
    {
        get { return _tabIndex; }
    }

    /// <summary>
    /// Sets the tab type and index
    /// </summary>
    public void SetType(SocialMenuTab type)
    {
        Debug.Log("SetType; type:" + type);
        _tabType = type;
        // Local and other-player variants share an index, so FriendFriends gives 1 like Friends;
        // an unlisted value leaves _tabIndex unchanged.
        switch (tabType)
        {
            case SocialMenuTab.Profile:
            case SocialMenuTab.FriendProfile:
                _tabIndex = 0;
                break;
            case SocialMenuTab.Friends:
            case SocialMenuTab.FriendFriends:
                _tabIndex = 1;
                break;
            case SocialMenuTab.Requests:
                _tabIndex = 2;
                break;
        }
    }
    
    public virtual void Show(params object[] args)
    {
        
    }
}
