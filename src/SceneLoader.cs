using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent scene switcher, made from the "SceneLoader" prefab by GameManager. It remembers the
/// scene that was left, which the world and several managers read to tell a fresh start
/// ("StartScreen") from a return from a table ("Poker").
/// </summary>
public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// Raised just before a scene load starts.
    /// </summary>
    public static Action OnLoadScene;

    private static SceneLoader _instance;

    /// <summary>
    /// Plays the short camera sweep instead of the full first-run intro on the world map.
    /// </summary>
    [SerializeField] private bool m_ShortIntro;

    private string _previousSceneName = string.Empty;
    private string _currentSceneName = string.Empty;

    public static SceneLoader Instance
    {
        get { return _instance; }
    }

    public string PreviousSceneName
    {
        get { return _previousSceneName; }
    }

    public bool ShortIntro
    {
        get { return m_ShortIntro; }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _currentSceneName = SceneManager.GetActiveScene().name;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            _instance = null;
        }
    }

    /// <summary>
    /// Loads any scene by name, also the one already active (a reload still counts as a scene
    /// change for PreviousSceneName). The load runs in the background and takes over at the start
    /// of a later frame, so the caller finishes its work in the old scene first.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        Debug.Log("SceneLoader; LoadScene; " + sceneName);
        if (OnLoadScene != null)
        {
            OnLoadScene();
        }

        // Set before the load, so the new scene's objects already read it in Awake.
        _previousSceneName = SceneManager.GetActiveScene().name;
        _currentSceneName = sceneName;

        SceneManager.LoadSceneAsync(sceneName);
    }

    public Scene GetActiveScene()
    {
        return SceneManager.GetActiveScene();
    }

    /// <summary>
    /// Catches loads made directly through SceneManager, which LoadScene did not see.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode != LoadSceneMode.Single || scene.name == _currentSceneName)
        {
            return;
        }

        _previousSceneName = _currentSceneName;
        _currentSceneName = scene.name;
    }
}
