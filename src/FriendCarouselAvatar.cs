/*
 * Represents one clickable avatar in a FriendCarousel: mouse clicks go to the carousel, and the
 * sprite is scaled from its pixel size. The sprite is replaced whenever FriendManager reports a
 * loaded picture for the same player id.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendCarouselAvatar : MonoBehaviour
{
	public SpriteRenderer avatar;

	[HideInInspector]
	public FriendCarousel carousel;
	[HideInInspector]
	public int index;
	[HideInInspector]
	public PlayerItem _playerItem;

	private bool _upsell;
	/// <summary>
	/// Target size in sprite pixels: a sprite 200 pixels wide gets an x scale of 100/200 = 0.5.
	/// </summary>
	private int _divider = 100;

	void Start()
	{
		//Listen to OnFriendAvatarLoaded here
		FriendManager.OnFriendAvatarLoaded += OnFriendAvatarLoaded;
	}

	private void OnDestroy()
	{
		FriendManager.OnFriendAvatarLoaded -= OnFriendAvatarLoaded;
	}

	public void OnMouseDown()
	{
		// Avatars that are inactive in the hierarchy ignore clicks.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		carousel.ClickedAvatar(_playerItem);
	}

	public void SetUpsellAvatar(Sprite upsellAvatar)
	{
		_upsell = true;
		avatar.sprite = upsellAvatar;
		avatar.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}

	public void SetAvatar(PlayerItem playerItem)
	{
		_upsell = false;
		_playerItem = playerItem;
		avatar.sprite = _playerItem.facebookAvatar;
		float scaleX = _divider / _playerItem.facebookAvatar.rect.width;
		float scaleY = _divider / _playerItem.facebookAvatar.rect.height;
		avatar.transform.localScale = new Vector3(scaleX, scaleY);
	}

	/// <summary>
	/// Replaces the picture when it finishes loading; scale comes from the newly loaded sprite.
	/// </summary>
	private void OnFriendAvatarLoaded(Sprite facebookAvatar, string playerId)
	{
		// Upsell avatars keep their placeholder sprite and scale.
		if (_upsell)
		{
			return;
		}
		// Pictures loaded for any other player id are ignored.
		if (_playerItem != null && _playerItem.id == playerId)
		{
			avatar.sprite = facebookAvatar;
			float scaleX = _divider / facebookAvatar.rect.width;
			float scaleY = _divider / facebookAvatar.rect.height;
			avatar.transform.localScale = new Vector3(scaleX, scaleY);
		}
	}
}
