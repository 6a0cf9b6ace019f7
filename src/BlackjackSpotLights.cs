/*
 * Shows seat spotlights for one of four seat layouts chosen by hand count, fading and scaling in
 * the spot named after the seat. HideSpot deactivates a spot and sets its alpha to zero, which is
 * how ShowSpots tells a hidden spot from one already fully shown.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BlackjackSpotLights : MonoBehaviour
{
	[SerializeField] private Transform seats1;

	[SerializeField] private Transform seats2;

	[SerializeField] private Transform seats3;

	[SerializeField] private Transform seats4;

	private Transform seats;

	private void Awake()
	{
		// Starts every spot in all four layouts hidden at alpha zero, so the first show of each
		// spot animates.
		foreach (Transform item in new List<Transform> { seats1, seats2, seats3, seats4 })
		{
			for (int i = 0; i < item.childCount; i++)
			{
				HideSpot(item.GetChild(i));
			}
		}
	}

	public void ShowSpot(int seatIndex, int hands, bool hideOthers = false)
	{
		seats1.gameObject.SetActive(value: false);
		seats2.gameObject.SetActive(value: false);
		seats3.gameObject.SetActive(value: false);
		seats4.gameObject.SetActive(value: false);
		// Keeps the previous layout; if the hand count changes, its spots are reset to hidden so
		// they animate again when that layout returns.
		Transform transform = seats;
		if (hands == 1)
		{
			seats = seats1;
		}
		else if (hands == 2)
		{
			seats = seats2;
		}
		else if (hands == 3)
		{
			seats = seats3;
		}
		else if (hands == 4)
		{
			seats = seats4;
		}
		if (transform != null && transform != seats)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				HideSpot(transform.GetChild(i));
			}
		}
		seats.gameObject.SetActive(value: true);
		ShowSpots(seatIndex, hideOthers);
	}

	private void ShowSpots(int seatIndex, bool hideOthers = false)
	{
		for (int i = 0; i < seats.childCount; i++)
		{
			Transform child = seats.GetChild(i);
			if (child.name == seatIndex.ToString())
			{
				child.gameObject.SetActive(value: true);
				CanvasGroup component = child.GetComponent<CanvasGroup>();
				// A spot already at full alpha is left as is, so repeated calls for the same seat
				// do not restart the animation.
				if (component.alpha != 1f)
				{
					component.alpha = 0f;
					component.DOFade(1f, 0.3f);
					child.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					child.DOScale(Vector3.one, 0.2f);
				}
			}
			else if (hideOthers)
			{
				HideSpot(child);
			}
		}
	}

	public void HideAllSpots()
	{
		if (!(seats == null))
		{
			for (int i = 0; i < seats.childCount; i++)
			{
				HideSpot(seats.GetChild(i));
			}
		}
	}

	private void HideSpot(Transform spotLight)
	{
		spotLight.gameObject.SetActive(value: false);
		CanvasGroup component = spotLight.GetComponent<CanvasGroup>();
		component.alpha = 0f;
	}
}
