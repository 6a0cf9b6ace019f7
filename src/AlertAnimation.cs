/*
 * Pops its object in each time it is enabled: scale is zeroed, then after one frame tweened to 1
 * over half a second with an overshoot ease.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AlertAnimation : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine("EnableAnim");
	}

	private void OnDisable()
	{
		DG.Tweening.        DOTween.Kill(this.transform);
		StopCoroutine("EnableAnim");
	}

	private IEnumerator EnableAnim()
	{
		transform.localScale = Vector2.zero;
		yield return new WaitForEndOfFrame();
		this.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
	}
}
