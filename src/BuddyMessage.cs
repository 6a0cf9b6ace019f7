/*
 * Shows a localized popup message that starts hidden and slightly shrunk, then fades and grows in.
 * Awake sets that starting state, Init fills the text, Animate runs both tweens, and disabling or
 * destroying the object stops them.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// The popup message for awarding the player for playing well
/// </summary>
public class BuddyMessage : MonoBehaviour
{
	#region Inspector Variables
	[SerializeField] private Text m_MessageText = null;
	[SerializeField] private Transform m_IconHolder = null;
	[SerializeField] private CanvasGroup m_CanvasGroup = null;
	#endregion

	[Space]
	[SerializeField] private GameObject[] m_NotoriousLaurels;

	public void Init(string messageKey)
	{
		m_MessageText.text = LanguageManager.GetText(messageKey);
	}

	#region Unity Functions
	void Awake()
	{
		SetDefaultValues();
	}

	void OnDisable()
	{
		KillTweens();
	}

	void OnDestroy()
	{
		KillTweens();
	}
	#endregion
	
	#region Basic Init
	private void SetDefaultValues()
	{
		// Starting at 0.9 gives Animate's scale to 1 a small grow-in.
		transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

		m_CanvasGroup.alpha = 0;
	}
	#endregion

	#region Animation
	public void Animate()
	{
		m_CanvasGroup.DOFade(1, 0.5f);

		transform.DOScale(1, 0.5f).SetEase(Ease.OutExpo);
	}
	#endregion
	
	#region Tween Management
	/// <summary>
	/// This stops the fade and the scale tweens so neither keeps running on a disabled or destroyed
	/// object.
	/// </summary>
	private void KillTweens()
	{
		m_CanvasGroup.DOKill();
		transform.DOKill();
	}
	#endregion
}
