using UnityEngine;

/// <summary>
/// Base of the game's managers: Instance finds the live one, or creates a GameObject named after the
/// type carrying it (kept across scene loads), so a manager is available from the first call without any scene setup.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();

                if (_instance == null)
                {
                    GameObject singletonObject = new GameObject(typeof(T).Name);
                    _instance = singletonObject.AddComponent<T>();
                    // Managers live for the whole run, like the GameManager that creates most of them.
                    DontDestroyOnLoad(singletonObject);
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Overrides that unsubscribe from events call this last, so the next Instance call creates a
    /// fresh manager instead of returning the destroyed one.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
