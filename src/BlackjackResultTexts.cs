/*
 * Shows result markers over player seats, plus the dealer-won and blackjack banners. ShowSpot
 * picks one of four seat layouts by hand count, activates only that one and animates in the child
 * named after the seat. The chosen layout is kept in seats, so HideSpot and HideAllSpots act on
 * the layout shown last, and skip the seat children before the first ShowSpot.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackResultTexts : MonoBehaviour
{
	[SerializeField] private Transform seats1;

	[SerializeField] private Transform seats2;

	[SerializeField] private Transform seats3;

	[SerializeField] private Transform seats4;

	[SerializeField] private Transform dealer;

	[SerializeField] private Transform blackjack;

	[SerializeField] private List<Text> oneHand;

	[SerializeField] private List<Text> twoHands;

	[SerializeField] private List<Text> threeHands;

	[SerializeField] private List<Text> fourHands;

	public List<Text> currentHands;

	private Transform seats;

	public void ShowSpot(int seatIndex, int hands)
	{
		seats1.gameObject.SetActive(value: false);
		seats2.gameObject.SetActive(value: false);
		seats3.gameObject.SetActive(value: false);
		seats4.gameObject.SetActive(value: false);
		// Hand counts 1 to 4 select seats1 to seats4; any other value leaves seats as it was.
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
		seats.gameObject.SetActive(value: true);
		ShowSpots(seatIndex);
	}

	private void ShowSpots(int seatIndex)
	{
		for (int i = 0; i < seats.childCount; i++)
		{
			Transform child = seats.GetChild(i);
			// Children are matched by name, so seat index 2 matches a child named "2"; every
			// matching child is shown.
			if (child.name == seatIndex.ToString())
			{
				child.gameObject.SetActive(value: true);
				CanvasGroup component = child.GetComponent<CanvasGroup>();
				component.alpha = 0f;
				component.DOFade(1f, 0.3f);
				// Shrinks the spot to 80% of its current scale and tweens back, e.g. scale 1.5
				// starts at 1.2 and returns to 1.5 in 0.2 seconds.
				Vector3 localScale = child.localScale;
				Vector3 endValue = new Vector3(localScale.x, child.localScale.y, child.localScale.z);
				child.localScale = new Vector3(endValue.x * 0.8f, endValue.y * 0.8f, endValue.z * 0.8f);
				child.DOScale(endValue, 0.2f);
			}
		}
	}

	public void HideAllSpots()
	{
		dealer.gameObject.SetActive(value: false);
		blackjack.gameObject.SetActive(value: false);
		if (!(seats == null))
		{
			for (int i = 0; i < seats.childCount; i++)
			{
				seats.GetChild(i).gameObject.SetActive(value: false);
			}
		}
	}

	public void HideSpot(int seatIndex)
	{
		if (seats == null)
		{
			return;
		}
		for (int i = 0; i < seats.childCount; i++)
		{
			Transform child = seats.GetChild(i);
			if (child.name == seatIndex.ToString())
			{
				CanvasGroup component = child.GetComponent<CanvasGroup>();
				// Fades to zero but leaves the object active; only HideAllSpots deactivates seat
				// spots.
				component.DOFade(0f, 0.3f);
			}
		}
	}

	public void GetBlackjackResultHands(int hands)
	{
		switch (hands)
		{
		// currentHands refers to the serialized list itself, so changes made through it affect
		// that list; counts outside 1 to 4 leave it unchanged.
		case 1:
			currentHands = new List<Text>();
			currentHands = oneHand;
			break;
		case 2:
			currentHands = new List<Text>();
			currentHands = twoHands;
			break;
		case 3:
			currentHands = new List<Text>();
			currentHands = threeHands;
			break;
		case 4:
			currentHands = new List<Text>();
			currentHands = fourHands;
			break;
		}
	}

	public void DealerWon()
	{
		dealer.gameObject.SetActive(value: true);
	}

	public void BlackjackPlayer()
	{
		blackjack.gameObject.SetActive(value: true);
	}
}
