/*
 * Opens the hand ranking menu through MenuManager when clicked.
 */
using UnityEngine;

public class HandRankingMenuButton : MonoBehaviour
{
	public void OnClick()
	{
		MenuManager.Instance.Show<HandRankingMenu>();
	}
}
