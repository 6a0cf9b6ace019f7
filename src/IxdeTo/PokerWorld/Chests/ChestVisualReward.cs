/*
 * Presents one reward item from a chest. Show selects the matching icon by reward type, fills the
 * name and amount, and may tween the panel in and spin a sunburst. Hide tweens it out. Awake must
 * cache the CanvasGroup and RectTransform first, because SetStartingValues and both coroutines use
 * them. Animating turns true when the in-animation starts and only turns false at the end of
 * AnimateOut. KillTweens stops the looping sunburst and the panel tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Chests
{
	[RequireComponent(typeof(CanvasGroup))]
	public class ChestVisualReward : MonoBehaviour
	{
		[SerializeField]
		private ChestVisualRewardState m_State = ChestVisualRewardState.NONE;

		[Space]
		[SerializeField]
		private List<ChestVisualIcon> m_Icons = null;
		[Space(20f)]
		[SerializeField]
		private Text m_RewardText = null;
		[SerializeField]
		private TextMeshProUGUI m_AmountText = null;
		[SerializeField]
		private CanvasGroup m_Sunburst = null;

		public CanvasGroup Fade { get; set; }
		public Item Item { get; private set; }
		public ChestVisualIcon VisualIcon { get; private set; }
		public RectTransform Transform { get; private set; }
		public bool Animating { get; set; }

		private void Awake()
		{
			Fade = GetComponent<CanvasGroup>();
			Transform = GetComponent<RectTransform>();

			SetStartingValues();
		}

		public void Show(Item item, float delay = 0f, bool showSunburst = false)
		{
			Item = item;

			// Every icon is hidden first, so only the one chosen below (re-activated by SetIcon)
			// stays visible.
			for (int i = 0; i < m_Icons.Count; i++)
			{
				m_Icons[i].gameObject.SetActive(false);
			}

			RewardType type = ChestManager.Instance.GetRewardType(item);
			VisualIcon = GetVisual(type);

			if (m_RewardText != null)
			{
				// A ticket reward with an amount above one looks up a plural key by appending "S"
				// to the item name. Avatar names are shown uppercased without any localisation
				// lookup.
				if (type == RewardType.TICKETS && item.amount > 1)
				{
					m_RewardText.text = LanguageManager.GetText(item.name + "S").ToUpper();
				}
				else if (type == RewardType.AVATARS)
				{
					m_RewardText.text = item.name.ToUpper();
				}
				else
				{
					m_RewardText.text = LanguageManager.GetText(item.name).ToUpper();
				}
			}

			// The value is set before the icon, so a non-null item icon is applied after anything
			// SetValue itself shows.
			if (VisualIcon.UsesValueLabel)
			{
				VisualIcon.SetValue(item.amount);
			}

			if (item.icon != null)
			{
				VisualIcon.SetIcon(item.icon);
			}

			// Only a reward configured as ANIMATING tweens in; otherwise the panel keeps the
			// hidden starting values set in Awake.
			if (m_State == ChestVisualRewardState.ANIMATING)
			{
				StartCoroutine(Animate(delay));
			}

			if (showSunburst)
			{
				// Existing sunburst tweens are killed and the rotation is reset first, so repeated
				// Show calls do not stack spins. The new tween turns it 360 degrees every 30
				// seconds, looping forever.
				m_Sunburst.transform.DOKill();
				m_Sunburst.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				m_Sunburst.transform.DORotate(new Vector3(0f, 0f, 360f), 30f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
			}
		}

		public void Hide()
		{
			StartCoroutine(AnimateOut());
		}

		/// <summary>
		/// A missing icon is logged and turned into a null return, so the caller receives null
		/// instead of an exception.
		/// </summary>
		public ChestVisualIcon GetVisual(RewardType type)
		{
			try
			{
				ChestVisualIcon icon = m_Icons.Find(x => x.Type == type);

				if (icon != null)
				{
					return icon;
				}
				else
				{
					throw new MissingReferenceException("Could not find the icon by the given type.");
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>
		/// Resets to hidden and zero scale, then waits the given delay. It then grows to full size,
		/// rises to y 485 over 0.33 s and fades in within 0.05 s. After 0.1 s more, the reward text
		/// slides from y 260 to y 310 and fades in.
		/// </summary>
		private IEnumerator Animate(float delay)
		{
			SetStartingValues();
			Animating = true;

			yield return new WaitForSeconds(delay);

			Transform.DOScale(1, 0.33f).SetEase(Ease.OutExpo);
			Transform.DOAnchorPosY(485f, 0.33f).SetEase(Ease.OutExpo);
			Fade.DOFade(1f, 0.05f);

			yield return new WaitForSeconds(0.1f);

			if (m_RewardText != null)
			{
				m_RewardText.transform.DOLocalMoveY(310f, 0.33f).SetEase(Ease.OutExpo);
				m_RewardText.DOFade(1f, 0.2f);
			}
		}

		private IEnumerator AnimateOut()
		{
			yield return new WaitForSeconds(0.1f);

			// Moves on from the shown y of 485 up to 585 while shrinking to 0.6 and fading out,
			// all over 0.33 s.
			Transform.DOAnchorPosY(585f, 0.33f).SetEase(Ease.OutExpo);
			Transform.DOScale(0.6f, 0.33f).SetEase(Ease.OutCirc);
			Fade.DOFade(0f, 0.33f).SetEase(Ease.OutExpo);

			yield return new WaitForSeconds(0.33f);

			// The endless sunburst loop is only stopped after the fade-out wait, so it keeps
			// spinning while the panel fades.
			m_Sunburst.transform.DOKill();

			Animating = false;
		}

		private void SetStartingValues()
		{
			Fade.alpha = 0f;

			if (m_RewardText != null)
			{
				// A zero-length fade sets the text alpha to 0 immediately.
				m_RewardText.DOFade(0f, 0f);
				m_RewardText.transform.localPosition = new Vector3(0, 260);
			}

			Transform.localScale = Vector3.zero;
			Transform.localPosition = Vector3.zero;
		}

		public void KillTweens()
		{
			m_Sunburst.transform.DOKill();
			Fade.DOKill();
			transform.DOKill();
		}
	}
}
