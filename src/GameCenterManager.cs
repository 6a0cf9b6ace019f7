/*
 * Declares a static instance slot plus sign-in and sign-out events preset with empty handlers.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManager : MonoBehaviour
{
	public static GameCenterManager instance;

	public static event EventHandler SignedIn = delegate { };
	public static event EventHandler SignedOut = delegate { };
}
