/*
 * Hand-ranking list whose entries pop in one after another each time it is enabled. The
 * CanvasGroups are cached once from the parent's children, and tagged tweens let disabling stop
 * them all.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HandRankingMenu : BaseMenu
{
	[SerializeField]
	private Transform				_entryParent;

    private List<CanvasGroup> 		_entries = new List<CanvasGroup>();

    private void Awake()
    {
		// Every child of _entryParent needs a CanvasGroup; otherwise a null is stored and
		// AnimateMenu fails on it.
		for (int i = 0; i < _entryParent.childCount; i++)
			_entries.Add(_entryParent.GetChild(i).GetComponent<CanvasGroup>());
    }

    private void OnEnable()
    {
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("AnimateMenu");
    }

	private void OnDisable()
	{
		StopCoroutine("AnimateMenu");
		DOTween.Kill("fadeTween");
		DOTween.Kill("scaleTween");
	}

    private IEnumerator AnimateMenu()
    {
		for (int i = 0; i < _entries.Count; i++)
		{
			_entries[i].gameObject.transform.localScale = Vector3.zero;
			_entries[i].alpha = 0.0f;
		}

		// Staggers the entries by 0.03 seconds. With ten entries, the last starts at 0.27 s and
		// finishes scaling at 0.77 s.
		for (int i = 0; i < _entries.Count; i++)
		{
			_entries[i].DOFade(1.0f, 0.3f).SetId("fadeTween");
			_entries[i].gameObject.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack).SetId("scaleTween");
			yield return new WaitForSeconds(0.03f);
		}
    }
}
