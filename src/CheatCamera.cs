/*
 * Keeps the first CheatCamera alive across scene loads as a static instance and destroys any later
 * duplicate.
 */
using UnityEngine;

public class CheatCamera : MonoBehaviour {
    public static CheatCamera instance;

    public Transform[] transformsToTouch;
	void Awake () {
		if (instance == null)
		{
            instance = this;
            DontDestroyOnLoad(this);
        }
		else
		{
			Destroy(gameObject);
		}
	}
}
