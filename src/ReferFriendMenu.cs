/*
 * Shows a referral message with three texts and an optional callback, and credits a chip reward
 * when it closes. Show clears every field and then fills it from positional arguments. OnClick
 * hides the menu once and then runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReferFriendMenu : BaseMenu {
	public Action buttonAction;
	public Text titleText;
	public Text subTitleText;
	public Text messageText;

	private int _amountToAdd;
	private bool _clicked;

	public ReferFriendMenu() {
	}

	/// <summary>
	/// Arguments by index are 0 title, 1 subtitle, 2 message, 3 Action and 4 int chip amount. A
	/// shorter array keeps the cleared defaults for the rest, and a wrong type at any index throws
	/// on its cast.
	/// </summary>
	public override void Show(params object[] args) {
		base.Show(args);

		_clicked = false;
		titleText.text = string.Empty;
		subTitleText.text = string.Empty;
		messageText.text = string.Empty;
		buttonAction = null;
		_amountToAdd = 0;

		if (args == null) {
			Debug.LogError("ReferFriendMenu has no arguments");
			return;
		}

		if (args.Length > 0) {
			titleText.text = (string)args[0];
		}

		if (args.Length > 1) {
			subTitleText.text = (string)args[1];
		}

		if (args.Length > 2) {
			messageText.text = (string)args[2];
		}

		if (args.Length > 3) {
			buttonAction = (Action)args[3];
		}

		if (args.Length > 4) {
			_amountToAdd = (int)args[4];
		}

		AnimateInFromCenter();
	}

	public override void Hide() {
		base.Hide();

		// Chips are credited here, so a zero or missing amount grants nothing.
		if (_amountToAdd > 0) {
			PlayerManager.Instance.UserChips += _amountToAdd;
			GameEvents.Source(SourceType.FREE_REFER_FRIEND, ShopProductCurrencyType.CHIPS, _amountToAdd);
			MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, _amountToAdd, 0.5f, null, true);
		}
	}

	public void OnClick() {
		// _clicked blocks repeat taps until the next Show. Hide runs before buttonAction, so the
		// chips are already added when the callback fires.
		if (_clicked) {
			return;
		}

		_clicked = true;

		Hide();

		if (buttonAction != null) {
			buttonAction();
		}
	}
}
