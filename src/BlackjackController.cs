/*
 * Owns a BlackjackEngine spawned from a prefab in Awake and forwards start, stop and reset calls
 * to it, reachable through a static Instance; the S key starts a game and R resets the engine.
 */
using UnityEngine;
public class BlackjackController : MonoBehaviour
{
    public bool _initialized = false;
    public GameObject BlackjackEngine;
    private GameObject mBlackjackEngineObject;
    private BlackjackEngine mBlackjackEngine;
    public int Speed = 0;

    /// <summary>
    /// Set in Awake, so it is null until a controller has woken; the last one to wake wins.
    /// </summary>
    private static BlackjackController _instance;

    public void Awake() {
        // Spawns the engine prefab at the origin and parents it here, so it shares this object's
        // lifetime.
        mBlackjackEngineObject = Instantiate(this.BlackjackEngine, Vector3.zero, Quaternion.identity);
        mBlackjackEngineObject.transform.parent = this.transform;
        mBlackjackEngine = mBlackjackEngineObject.GetComponent<BlackjackEngine>();

        // Paired with the unsubscribe in OnDestroy.
        InputManager.OnKeyDownInput += OnInput;
        _instance = this;
    }

    private void OnInput(KeyCode key) {
        if (key == KeyCode.S) {
            // Starts with no save data, using the default parameter.
            StartBlackjack();
        }
        if(key == KeyCode.R) {
            mBlackjackEngine.Reset();
        }
    }

    private void OnDestroy() {
        InputManager.OnKeyDownInput -= OnInput;
    }

    public static BlackjackController Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// Pass save data to resume a game; leave it null otherwise.
    /// </summary>
    public void StartBlackjack(BlackjackSaveData saveData = null) {
        mBlackjackEngine.StartBlackjack(saveData);
    }

    public void StopBlackjack() {
        mBlackjackEngine.StopBlackjack();
    }
}
