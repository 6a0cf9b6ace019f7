/*
 * While enabled, the object's scale tweens to 1.25 and back forever; disabling kills that tween
 * and restores unit scale.
 */
using DG.Tweening;
using UnityEngine;

public class Pulse : MonoBehaviour
{
	public Pulse()
	{
	}

	private void OnEnable()
	{
		// The tween id includes this instance's id, so OnDisable kills only this object's loop.
		base.transform.DOScale(1.25f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetId("LoopPulse" + base.GetInstanceID());
	}

	private void OnDisable()
	{
		DOTween.Kill("LoopPulse" + base.GetInstanceID(), complete: false);
		base.transform.localScale = Vector3.one;
	}
}
