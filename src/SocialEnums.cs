/// <summary>
/// The social menu's pages. SocialMenu gives tab prefab i the value i, so the order here is the
/// order of its tabPrefabs list: own and friend profile (button 0), own and friend's friends
/// (button 1), requests (button 2).
/// </summary>
public enum SocialMenuTab
{
    Profile,
    FriendProfile,
    Friends,
    FriendFriends,
    Requests
}

/// <summary>
/// What the HUD's friend popup announces: incoming friend requests, or a friend list that grew.
/// </summary>
public enum FriendInviteMessageType
{
    FRIEND_INVITE_RECEIVED,
    FRIEND_INCREASED
}
