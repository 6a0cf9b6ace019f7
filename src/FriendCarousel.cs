/*
 * Shows friend avatars for one map spot, either a regular spot or a boat spot whose id contains
 * "BOAT_". Init lays the holders out as a small diagonal pile in which only the first shows a real
 * avatar and the rest show placeholders; InitUpsell shows a single placeholder avatar instead.
 * Both subscribe to MapEvents, and the click and popup handlers switch between the pile and a
 * spread row by comparing spot ids and the _selected flag. Avatar clicks arrive from
 * FriendCarouselAvatar, and _destroyed, set in OnDestroy, makes every handler return early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendCarousel : MonoBehaviour
{
    public List<GameObject> avatarHolders;

    private List<Transform> _avatars = new List<Transform>();
    private List<Transform> _emptyAvatars = new List<Transform>();
    private List<PlayerItem> _friends = new List<PlayerItem>();
    private string _spotId;
    private bool _selected;
    private bool _upsell;
    private bool _destroyed;

    public bool Upsell { get { return _upsell; } }

    public void Awake()
    {
        // Each holder needs children named "Avatar" and "EmptyAvatar"; they are stored at the
        // holder's index, as null when Transform.Find finds no such child.
        for (int i = 0; i < avatarHolders.Count; i++)
        {
            _avatars.Add(avatarHolders[i].transform.Find("Avatar"));
            _emptyAvatars.Add(avatarHolders[i].transform.Find("EmptyAvatar"));
        }
        _destroyed = false;
    }

    public void InitUpsell(string spotId)
    {
        _upsell = true;
        _spotId = spotId;
        for (int i = 0; i < avatarHolders.Count; i++)
        {
            if (i > 0)
            {
                avatarHolders[i].SetActive(false);
            }
            else
            {
                avatarHolders[i].SetActive(true);
                // The "as Sprite" cast gives null when the asset is missing or is not a Sprite.
                Sprite upsellAvatarSprite = Resources.Load("Avatars/avatar_empty", typeof(Sprite)) as Sprite;
                _avatars[i].parent.GetComponent<FriendCarouselAvatar>().SetUpsellAvatar(upsellAvatarSprite);
                _avatars[i].gameObject.SetActive(true);
                _emptyAvatars[i].gameObject.SetActive(false);
            }
        }
        _selected = false;
        MapEvents.OnClickedSpotUnfiltered += OnClickedSpotUnfiltered;
        MapEvents.OnClickedBoatSpot += OnClickedBoatSpot;
        MapEvents.OnHideSpotPopup += OnHideSpotPopup;
        MapEvents.OnHideBoatSpotPopup += OnHideBoatSpotPopup;
    }

    public void Init(string spotId, List<PlayerItem> friends)
    {
        _upsell = false;
        _friends = new List<PlayerItem>();
        _spotId = spotId;
        if (friends.Count > 1)
        {
            friends.Shuffle();
        }
        // Caps the count at the number of holders, so five friends with three holders are laid out
        // as three.
        int amountOfFriends = friends.Count;
        if (amountOfFriends > avatarHolders.Count)
        {
            // Show only the rolled amount of avatars
            amountOfFriends = avatarHolders.Count;
        }
        // The caller's list is kept by reference, not copied.
        _friends = friends;

        for (int i = 0; i < avatarHolders.Count; i++)
        {
            if(i >= _friends.Count)
            {
                avatarHolders[i].SetActive(false);
            }  
            else
            {
                avatarHolders[i].SetActive(true);
                _avatars[i].parent.GetComponent<FriendCarouselAvatar>().SetAvatar(_friends[i]);

                // Pile layout: holder i sits at (0.1i, 0.2i, z). With two friends z is 0.05 and
                // then 0, with three it is 0.1, 0.05 and 0, and any other count uses 0.
                float offsetInZ = 0;
                if (amountOfFriends == 2 && i == 0)
                {
                    offsetInZ = 0.05f;
                }
                if (amountOfFriends == 3)
                {
                    offsetInZ = 0.05f * (amountOfFriends - 1 - i);
                }
                avatarHolders[i].transform.localPosition = new Vector3(0.1f * i, 0.2f * i, offsetInZ);
                // In the pile only the first holder shows a real avatar.
                if (i > 0)
                {
                    _avatars[i].gameObject.SetActive(false);
                    _emptyAvatars[i].gameObject.SetActive(true);
                }
                else
                {
                    _avatars[i].gameObject.SetActive(true);
                    _emptyAvatars[i].gameObject.SetActive(false);
                }
            }
        }
        _selected = false;
        MapEvents.OnClickedSpotUnfiltered += OnClickedSpotUnfiltered;
        MapEvents.OnClickedBoatSpot += OnClickedBoatSpot;
        MapEvents.OnHideSpotPopup += OnHideSpotPopup;
        MapEvents.OnHideBoatSpotPopup += OnHideBoatSpotPopup;
    }

    private void OnDestroy()
    {
        _destroyed = true;
        MapEvents.OnClickedSpotUnfiltered -= OnClickedSpotUnfiltered;
        MapEvents.OnClickedBoatSpot -= OnClickedBoatSpot;
        MapEvents.OnHideSpotPopup -= OnHideSpotPopup;
        MapEvents.OnHideBoatSpotPopup -= OnHideBoatSpotPopup;
    }

    public void ClickedAvatar(PlayerItem playerItem)
    {
        if (_destroyed)
        {
            return;
        }

        // Clicks are dropped while world input is locked or the pointer is over UI.
        if (WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject())
        {
            return;
        }
        // When unselected, the click calls ClickedSpot on the spot found by id; _selected itself
        // changes only through the MapEvents handlers.
        if (!_selected)
        {
            // Emulate click on spot
            if (_spotId.Contains("BOAT_"))
            {
                WorldManager.Instance.GetBoatSpot(_spotId).ClickedSpot();
            }
            else
            {
                WorldManager.Instance.GetSpot(_spotId).ClickedSpot();
            }
        }
        else
        {
            // An upsell carousel opens the friends tab; otherwise the clicked player's profile
            // opens with that player's avatar sprite.
            if (_upsell)
            {
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Friends);
            }
            else
            {
                // Open opponent profile
                var avatar = playerItem.facebookAvatar;
                GameEvents.ButtonClicked("friendProfileMenuOpenedFriendCarousel");
                MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, playerItem, avatar);
            }
        }
    }

    void OnClickedBoatSpot(BoatSpot spot)
    {
        ClickedSpot(spot.SpotId);
    }

    void OnClickedSpotUnfiltered(Spot spot)
    {
        ClickedSpot(spot.spotId);
    }

    /// <summary>
    /// A click on any other spot deselects the carousel and piles the avatars up again. A click on
    /// this spot spreads them once, and further clicks on it do nothing until it is deselected.
    /// </summary>
    void ClickedSpot(string clickedSpotId)
    {
        if (_destroyed)
        {
            return;
        }
        if (clickedSpotId != _spotId)
        {
            if (_selected)
            {
                HideAvatars();
            }
            _selected = false;
            return;
        }

        if (_selected)
        {
            return;
        }
        _selected = true;
        ShowAvatars();
    }

    void OnHideSpotPopup(Spot spot)
    {
        HideSpotPopup(spot.spotId);
    }

    void OnHideBoatSpotPopup(BoatSpot spot)
    {
        HideSpotPopup(spot.SpotId);
    }

    void HideSpotPopup(string popupSpotId)
    {
        if (_destroyed)
        {
            return;
        }
        // Collapses when this spot's popup closes, and also when any popup closes while this
        // carousel is selected.
        if (popupSpotId == _spotId || _selected)
        {
            _selected = false;
            HideAvatars();
        }
    }

    private void ShowAvatars()
    {
        if (_destroyed)
        {
            return;
        }
        // Upsell and single-friend carousels never spread, so there is nothing to move.
        if (_upsell || _friends.Count == 1)
        {
            return;
        }
        int amountOfFriends = _friends.Count;
        if (amountOfFriends > avatarHolders.Count)
        {
            amountOfFriends = avatarHolders.Count;
        }

        for (int index = 0; index < amountOfFriends; index++)
        {
            // Spread layout: holders sit 1.15 apart on x, all at z 0.05·(count−1), so three
            // friends land at x 0, 1.15 and 2.3 with z 0.1.
            avatarHolders[index].transform.localPosition = new Vector3(1.15f * index, 0, 0.05f * (amountOfFriends - 1));
            if (index > 0)
            {
                _avatars[index].gameObject.SetActive(true);
                _emptyAvatars[index].gameObject.SetActive(false);
            }
        }
    }

    private void HideAvatars()
    {
        if (_destroyed)
        {
            return;
        }
        if (_upsell || _friends.Count == 1)
        {
            return;
        }
        int amountOfFriends = _friends.Count;
        if (amountOfFriends > avatarHolders.Count)
        {
            amountOfFriends = avatarHolders.Count;
        }

        // Restores the same pile layout Init produced and hides the real avatars beyond the first
        // again.
        for (int index = 0; index < amountOfFriends; index++)
        {
            float offsetInZ = 0;
            if (amountOfFriends == 2 && index == 0)
            {
                offsetInZ = 0.05f;
            }
            if (amountOfFriends == 3)
            {
                offsetInZ = 0.05f * (amountOfFriends - 1 - index);
            }
            avatarHolders[index].transform.localPosition = new Vector3(0.1f * index, 0.2f * index, offsetInZ);
            if (index > 0)
            {
                _avatars[index].gameObject.SetActive(false);
                _emptyAvatars[index].gameObject.SetActive(true);
            }
        }
    }
}
