/*
 * Holds a static instance slot and a readiness flag that IsReady reads and writes.
 */
using UnityEngine;

public class GameCircleManager : MonoBehaviour
{
	public static GameCircleManager instance;

	private bool isReady;
	private bool usesWhisperSync;
	private bool usesLeaderboards = true;
	private bool usesAchievements = true;

	public bool IsReady
	{
		get { return isReady; }
		set { isReady = value; }
	}
}
