/*
 * Generic MonoBehaviour singleton: Instance finds the scene object of type T or creates a
 * persistent one, and Awake keeps the first instance alive across scene loads while destroying
 * later ones.
 */
using UnityEngine;

public class VELTEREL_ESL_Singleton<T>: MonoBehaviour where T : MonoBehaviour 
{
  private static T _instance;
  private T[] objs;

  private static object _lock = new object();

  public static T Instance
  {
    get
    {
      lock(_lock) {
        if(_instance == null) {
          _instance = (T) FindObjectOfType(typeof(T));


          // With duplicates present, logs an error and returns the first object found without
          // creating one.
          if (FindObjectsOfType(typeof(T)).Length > 1) {
            Debug.LogError("[Singleton] Something went really wrong " +
              " - there should never be more than 1 singleton!" +
              " Reopenning the scene might fix it.");
            return _instance;
          }
          if (_instance == null) {
            GameObject singleton = new GameObject();
            _instance = singleton.AddComponent<T>();
            singleton.name = "(singleton) "+ typeof(T).ToString();
            DontDestroyOnLoad (singleton);

            Debug.Log("[Singleton] An instance of " + typeof(T) + 
              " is needed in the scene, so '" + singleton + 
              "' was created with DontDestroyOnLoad.");
          }
        }
        return _instance;
      }
    }
  }

  /// <summary>
  /// Static fields are per closed type T, so each singleton type tracks its own first Awake.
  /// </summary>
  private static bool isCreated = false;
  private void Awake()
  {
    if(!isCreated)
    {
      isCreated = true;
      DontDestroyOnLoad(this.gameObject);
    }
    else
    {
      Destroy(this.gameObject);
    }
  }
}
