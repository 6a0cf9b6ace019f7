/*
 * Drives one region's title card: Spine skeleton animations plus a localized name and subtitle
 * that fade and slide with DOTween. PlayIntro and PlayWorldSpine start the spines, and the active
 * flag stops repeat calls from restarting them. Hide plays the out animation and slides the text
 * away. Clear queues an empty animation and resets active. Text timings are fractions of the
 * longest spine animation, cached by GetDuration. ScaleSpines shrinks spines and text to 70% and
 * then sends ignoreSpine out.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ClusterSpine : MonoBehaviour
{
	public SkeletonGraphic [] spines;
	public SkeletonGraphic [] spinesToScale;
	public SkeletonGraphic ignoreSpine;
	public ClusterID clusterId;
	
	public int regionNumber;
	public RectTransform textContainer;
	public Text clusterDisplayText;
	public Text subText;
	private Vector3 startDisplayPos;
	private Vector3 startSubPos;
	public TextMoveDirection direction;
	public float xAmount;
	//Animation Variables
	private float spineDuration;
	private bool active = false;

	Coroutine chipsHideAnim;

	private void Awake()
	{
		LanguageManager.OnLanguageChanged += LanguageChanged;
	}

	private void OnDestroy()
	{
		LanguageManager.OnLanguageChanged -= LanguageChanged;
	}

	private void LanguageChanged()
	{
		// Text is refreshed only while the world scene is active.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
		{
			if (clusterDisplayText != null)
			{
				clusterDisplayText.text = LanguageManager.GetText("REGION_" + regionNumber).ToUpper();
				subText.text = LanguageManager.GetText("REGION") + " " + regionNumber;
			}
		}
	}

	void Start()
	{
		startSubPos = subText.rectTransform.anchoredPosition;
		startDisplayPos = clusterDisplayText.rectTransform.anchoredPosition;
		GetDuration();
		Clear();
	}

	public float GetDuration()
	{
		// Takes the longest first animation across spines, so 1.5 and 2.0 give 2.0. The result is
		// cached for text timings.
		float longestDuration = 0;
		for (int i = 0; i < spines.Length; i++)
		{
			SkeletonGraphic spine = spines[i];
			float animDuration = spine.AnimationState.Data.SkeletonData.Animations.Items[0].duration;
			if (animDuration > longestDuration)
			{
				longestDuration = animDuration;
			}
		}
		spineDuration = longestDuration;
		return longestDuration;
	}

	public void Clear()
	{
		for (int i = 0; i < spines.Length; i++)
		{
			SkeletonGraphic spine = spines[i];
			TrackEntry current = spine.AnimationState.GetCurrent(0);
			// Queues empty to start 0.1 s after the current animation ends, or 0.1 s from now if
			// the track is idle. This lets a running out animation finish first.
			spine.AnimationState.AddAnimation(0, "empty", false, current != null ? current.Animation.Duration + 0.1f : 0.1f);
		}

		active = false;
	}

	public void Hide()
	{
		if(chipsHideAnim != null)
			StopCoroutine(chipsHideAnim);
		SlideOutText();
		for (int i = 0; i < spines.Length; i++)
		{
			SkeletonGraphic spine = spines[i];
			// Compares the state's string form with known names. Spines that are empty, already
			// leaving, playing the one-shot, or idle are left as they are.
			string spineStatus = spine.AnimationState.ToString();
			if (spineStatus != "empty" && spineStatus != "anim_out" && spineStatus != "animation" && spineStatus != "<none>")
			{
				spine.AnimationState.SetAnimation(0, "anim_out", false);
			}
		}
		// Runs after anim_out is set, so empty is queued behind it.
		Clear();
	}

	public void PlayIntro(string clusterDisplayName, bool alternate)
	{
		// Further calls do nothing until Clear resets active.
		if (active)
		{
			return;
		}

		active = true;

		SlideInText();
		clusterDisplayText.text = LanguageManager.GetText("REGION_" + regionNumber).ToUpper();
		subText.text = LanguageManager.GetText("REGION") + " " + regionNumber;
		SoundManager.Instance.PlaySound("Region" + regionNumber, 0,-1f,1f,false);

		for (int i = 0; i < spines.Length; i++)
		{
			SkeletonGraphic spine = spines[i];
			spine.AnimationState.ClearTrack(0);
			// Non-alternate plays the one-shot, which DisableAfter later clears. Alternate plays
			// anim_in and then loops anim_static until hidden.
			if (!alternate)
			{
				spine.AnimationState.SetAnimation(0, "animation", false);
			}
			else
			{
				spine.AnimationState.SetAnimation(0, "anim_in", false);
				spine.AnimationState.AddAnimation(0,"anim_static",true,0);
			}
		}

		if (!alternate)
		{
			StartCoroutine(DisableAfter());
		}
	}

	public void PlayWorldSpine()
	{
		// The text is refreshed and slid in even when already active. Only the spine restart is
		// guarded.
		clusterDisplayText.text = LanguageManager.GetText("REGION_" + regionNumber).ToUpper();
		subText.text = LanguageManager.GetText("REGION") + " " + regionNumber;
		SlideInText();

		if (active)
		{
			return;
		}
		active = true;

		for (int i = 0; i < spines.Length; i++)
		{
			SkeletonGraphic spine = spines[i];
			spine.AnimationState.ClearTrack(0);
			spine.AnimationState.SetAnimation(0, "anim_in", false);
			if(spine == ignoreSpine)
			{
				
				// ignoreSpine leaves after the longest spine duration. The handle is kept so Hide
				// can cancel it.
				chipsHideAnim = StartCoroutine(SetAnimationDelayed(spine, 0, "anim_out", false, GetDuration()));
			}
		}
	}

	IEnumerator SetAnimationDelayed(SkeletonGraphic spine, int trackIndex, string animationName, bool loop, float delay)
	{
		yield return new WaitForSeconds(delay);
		spine.AnimationState.SetAnimation(trackIndex, animationName, loop);
		yield break;
	}

	private IEnumerator DisableAfter()
	{
		yield return new WaitForSeconds(GetDuration() + 0.1f);
		Clear();
	}

	public void SlideInText()
	{
		
		// Slide-in takes 92.8% of the spine duration minus 0.1 s, so 2 s gives 1.756 s. Slide-out
		// uses the other 7.2%.
		float time = spineDuration * (0.928f) - 0.1f;
		clusterDisplayText.DOFade(1, 1);
		subText.DOFade(1, 1);
		switch (direction)
		{
			case TextMoveDirection.LeftInRightOut:
				// A zero-length tween first jumps the text to the offset. Title and subtitle start
				// on opposite sides and ease back to their start positions.
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x + xAmount, 0, false);
				subText.rectTransform.DOAnchorPosX(startSubPos.x - xAmount, 0, false);
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x, time, false).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x, time, false).SetEase(Ease.OutSine);
				break;
			case TextMoveDirection.RightInLeftOut:
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x - xAmount, 0, false);
				subText.rectTransform.DOAnchorPosX(startSubPos.x + xAmount, 0, false);
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x, time, false).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x, time, false).SetEase(Ease.OutSine);
				break;
			default:
				break;
		}
	}

	public void SlideOutText()
	{
		GetDuration();
		// Kills any running slide-in so it cannot fight the slide-out.
		clusterDisplayText.DOKill();
		subText.DOKill();
		// For example, a 2 s spine gives 0.144 s.
		float time = spineDuration * 0.072f;
		clusterDisplayText.DOFade(0, time);
		subText.DOFade(0, time);
		switch (direction)
		{
			case TextMoveDirection.LeftInRightOut:
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x - xAmount, time, false).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x + xAmount, time, false).SetEase(Ease.OutSine);
				break;
			case TextMoveDirection.RightInLeftOut:
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x + xAmount, time, false).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x - xAmount, time, false).SetEase(Ease.OutSine);
				break;
			default:
				break;
		}
	}

	public void ChangeDisplayText(string newText)
	{
		StartCoroutine(ChangeDisplayTextRoutine(newText));
	}

	IEnumerator ChangeDisplayTextRoutine(string newText)
	{
		float duration = 1f;
		// Fades out over a third of a second, swaps the text, then fades back in over another
		// third.
		clusterDisplayText.DOFade(0, duration / 3);
		yield return new WaitForSeconds(duration / 3);
		clusterDisplayText.text = newText;
		clusterDisplayText.DOFade(1, duration / 3);
		yield break;
	}

	private void ResetText()
	{
		clusterDisplayText.transform.localPosition = startDisplayPos;
		subText.transform.localPosition = startSubPos;
	}

	public void ScaleSpines(float duration)
	{
		for (int i = 0; i < spinesToScale.Length; i++)
		{
			RectTransform r = spinesToScale[i].GetComponent<RectTransform>();
			r.DOScale(0.7f, duration);
			// Anchored positions shrink with the scale, so x 100 becomes 70. Each spine's
			// completion calls MoveIgnoreSpineOut.
			r.DOAnchorPos(new Vector2(r.anchoredPosition.x * 0.7f, r.anchoredPosition.y * 0.7f), duration, false).OnComplete(()=> {

				MoveIgnoreSpineOut();
				});
			
		}
		if (duration == 0)
		{
			textContainer.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			// An aspect of 1.7 or more (16:9 is about 1.78) lowers the text by 110, and narrower
			// screens lower it by 160. Duration 0 applies the change at once.
			if (Camera.main.aspect >= 1.7)
				textContainer.anchoredPosition = new Vector3(textContainer.anchoredPosition.x, textContainer.anchoredPosition.y - 110);
			else
				textContainer.anchoredPosition = new Vector3(textContainer.anchoredPosition.x, textContainer.anchoredPosition.y - 160);
		}
		else
		{
			textContainer.DOScale(0.7f, duration);
			if (Camera.main.aspect >= 1.7)
				textContainer.DOAnchorPosY(textContainer.anchoredPosition.y - 110, duration, false);
			else
				textContainer.DOAnchorPosY(textContainer.anchoredPosition.y - 160, duration, false);

		}
	}
	void MoveIgnoreSpineOut()
	{
		// Sends ignoreSpine out only while the card is active and the spine is not already empty
		// or leaving.
		if (ignoreSpine != null && active == true )
		{
			if (ignoreSpine.AnimationState.ToString() != "empty" && ignoreSpine.AnimationState.ToString() != "anim_out")
				ignoreSpine.AnimationState.SetAnimation(0, "anim_out", false);
		}
	}
}
