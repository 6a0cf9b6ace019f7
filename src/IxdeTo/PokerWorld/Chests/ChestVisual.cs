/*
 * Drives a Spine chest animation on a UI SkeletonGraphic, choosing which skin and animation clip
 * play and fading its alpha. Awake caches the SkeletonGraphic, sets the default texture, and
 * applies the inspector defaults. Calls to SetValues store the animation, skin and loop flag in
 * properties. UpdateSkeletonGraphic then reads those properties and pushes them to the skeleton,
 * either at once or after a delay. It runs again whenever the application regains focus.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Chests.Spines;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Chests
{
	[RequireComponent(typeof(SkeletonGraphic))]
	public class ChestVisual : MonoBehaviour
	{
		/// <summary>
		/// Clip lengths in seconds, keyed by animation. The dictionary is public and mutable, so
		/// other code can read or change entries.
		/// </summary>
		public Dictionary<AnimationName, float> AnimationDurations = new Dictionary<AnimationName, float>() {
			{ AnimationName.close, 0.5f },
			{ AnimationName.close_glow, 0.5f },
			{ AnimationName.idle_closed, 0f },
			{ AnimationName.idle_closed_glow, 1.667f },
			{ AnimationName.idle_closed_wiggle, 1.667f },
			{ AnimationName.idle_closed_wiggle_glow, 1.667f },
			{ AnimationName.intro, 0.733f },
			{ AnimationName.open, 0.6f },
			{ AnimationName.open_glow, 0.833f },
			{ AnimationName.open_idle, 0f },
			{ AnimationName.open_idle_glow, 1.333f },
			{ AnimationName.open_short, 0.567f },
			{ AnimationName.ribbon_ornament_fade, 0.333f },
		};

		[SerializeField]
		private AnimationName m_DefaultAnimation = AnimationName.idle_closed;
		[SerializeField]
		private SkinName m_DefaultSkin;
		[SerializeField]
		private bool m_LoopOnAwake = true;
		[SerializeField]
		private Texture m_DefaultTexture = null;
		private SkeletonGraphic m_SkeletonGraphic = null;
		public AnimationName Animation { get; private set; }
		public SkinName Skin { get; private set; }
		public bool Loop { get; private set; }

		private void Awake()
		{
			m_SkeletonGraphic = GetComponent<SkeletonGraphic>();
			// Assigning the texture alone does not refresh the UI graphic; SetMaterialDirty makes
			// the canvas rebuild it with the new texture.
			m_SkeletonGraphic.material.mainTexture = m_DefaultTexture;
			m_SkeletonGraphic.SetMaterialDirty();

			SetValues(m_DefaultAnimation, m_DefaultSkin, m_LoopOnAwake);
			// Sets full opacity instantly, since a time of 0 skips the tween.
			SetAlpha(1f, 0f);
		}

		/// <summary>
		/// The properties update at once, but with a positive delay the skeleton is only updated
		/// when the Invoke fires. That call reads the properties at that moment, so another
		/// SetValues before the delay ends decides what is shown.
		/// </summary>
		public void SetValues(AnimationName animationName, SkinName skinName, bool loop, float delay = 0f)
		{
			Animation = animationName;
			Skin = skinName;
			Loop = loop;

			if (delay > 0f)
			{
				// Invoke finds the method by its string name, so renaming UpdateSkeletonGraphic
				// breaks delayed calls without a compile error.
				Invoke("UpdateSkeletonGraphic", delay);
			}
			else
			{
				UpdateSkeletonGraphic();
			}
		}

		public void SetAlpha(float alpha, float time)
		{
			// Before Awake has cached the graphic this is a silent no-op rather than an exception.
			if (m_SkeletonGraphic == null)
			{
				return;
			}

			alpha = Mathf.Clamp01(alpha);

			if (time <= 0f)
			{
				// Writes the whole colour, so any tint is reset to white along with the alpha.
				m_SkeletonGraphic.color = new Color(1f, 1f, 1f, alpha);
			}
			else
			{
				m_SkeletonGraphic.DOFade(alpha, time);
			}
		}

		private void OnApplicationFocus(bool focus)
		{
			if (focus)
			{
				UpdateSkeletonGraphic();
			}
		}

		private void UpdateSkeletonGraphic()
		{
			if (m_SkeletonGraphic == null)
			{
				throw new NullReferenceException("Could not find a reference to the SkeletonGraphic");
			}

			// The enum member's name must exactly match a skin name in the skeleton data, or the
			// lookup returns null.
			Spine.Skin skin = m_SkeletonGraphic.SkeletonData.FindSkin(Skin.ToString());

			if (skin == null)
			{
				throw new NullReferenceException("Could not find a skin of type: " + Skin.ToString());
			}

			m_SkeletonGraphic.Skeleton.SetSkin(skin);
			// Resets attachments to the setup pose so slots left over from the previous skin do
			// not stay visible.
			m_SkeletonGraphic.Skeleton.SetSlotsToSetupPose();

			// Uses track 0, so this replaces whatever clip was playing on that track.
			m_SkeletonGraphic.AnimationState.SetAnimation(0, Animation.ToString(), Loop);
			// Applies the new state to the skeleton now rather than waiting for the next update,
			// so the first rendered frame already shows the new clip.
			m_SkeletonGraphic.AnimationState.Apply(m_SkeletonGraphic.Skeleton);
		}
	}
}
