/*
 * Measures how long scene loads take and draws the latest time plus a per-scene average on screen
 * with IMGUI. Timing starts when SceneLoader raises OnLoadScene and stops at Unity's sceneLoaded
 * callback. The object survives scene changes so it sees both ends. Scenes named in m_Scenes are
 * left out of the averages, and holding m_Hold while pressing m_Press clears all results.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadDebug : MonoBehaviour
{
    #region Variables
    [Header("Settings")]
    [SerializeField] private Vector2 m_DebugPosition = new Vector2(10.0f, 250.0f);
    [Range(0.0f, 3.0f)]
    [SerializeField] private float m_OutlineOffset = 1.0f;
    [Space(20.0f)]
    [Header("Key Combination")]
    [SerializeField] private KeyCode m_Hold = KeyCode.LeftShift;
    [SerializeField] private KeyCode m_Press = KeyCode.T;
    [Space(20.0f)]
    [Header("Scenes To Ignore")]
    [SerializeField] private List<string> m_Scenes = new List<string>();

    /// <summary>
    /// LoadingStart sets this. If a scene loads without OnLoadScene, its time is measured from the
    /// previous start, or from zero on the first load.
    /// </summary>
    private float m_LoadStartTime;
    private float m_LoadTime;

    /// <summary>
    /// Every recorded time is kept per scene, so the average is recomputed from the full list after
    /// each load.
    /// </summary>
    private Dictionary<string, List<float>> m_LoadTimes = new Dictionary<string, List<float>>();
    private Dictionary<string, float> m_AverageLoadTimes = new Dictionary<string, float>();
    #endregion

    #region Main Methods

    private void Awake()
    {
        // Make object persist between loads
        DontDestroyOnLoad(gameObject);

        SceneLoader.OnLoadScene += LoadingStart;
        SceneManager.sceneLoaded += LoadingEnd;
    }

    private void OnDestroy()
    {
        SceneLoader.OnLoadScene -= LoadingStart;
        SceneManager.sceneLoaded -= LoadingEnd;
    }

    private void Update()
    {
        CheckForKeyCombination();
    }

    #endregion

    #region Load Methods

    private void CheckForKeyCombination()
    {
        // The keyboard shortcut is used to reset the scene load times.
        if (Input.GetKeyDown(m_Press) && Input.GetKey(m_Hold))
        {
            ResetLoadTimes();
        }
    }

    private void LoadingStart()
    {
        m_LoadStartTime = Time.time;
    }

    private void LoadingEnd(Scene scene, LoadSceneMode mode)
    {
        // Time.time is the start time of the current frame, so both ends of the measurement fall
        // on frame boundaries.
        m_LoadTime = Time.time - m_LoadStartTime;
        // m_LoadTime is updated even for ignored scenes, so the top label still shows their load
        // time.
        AddLoadTime(scene.name, m_LoadTime);
    }

    private void AddLoadTime(string sceneName, float time)
    {
        if (IgnoreScene(sceneName)) return;

        if (!m_LoadTimes.ContainsKey(sceneName))
        {
            m_LoadTimes.Add(sceneName, new List<float>());
        }

        m_LoadTimes[sceneName].Add(time);
        UpdateAverageLoadTime(sceneName);
    }

    // Calculate the average from the collected load times
    private void UpdateAverageLoadTime(string sceneName)
    {
        if (!m_AverageLoadTimes.ContainsKey(sceneName))
        {
            m_AverageLoadTimes.Add(sceneName, 0.0f);
        }

        float sum = 0.0f;
        for (int i = 0; i < m_LoadTimes[sceneName].Count; i++)
        {
            sum += m_LoadTimes[sceneName][i];
        }

        // Loads of 1.2 and 1.8 seconds give (1.2 + 1.8) / 2 = 1.5. The list is never empty here,
        // since AddLoadTime has just added an entry.
        m_AverageLoadTimes[sceneName] = sum / m_LoadTimes[sceneName].Count;
    }

    private void ResetLoadTimes()
    {
        m_LoadTime = 0.0f;
        // After a reset, OnGUI shows only the zeroed load time until the next load is recorded.
        m_AverageLoadTimes = new Dictionary<string, float>();
        m_LoadTimes = new Dictionary<string, List<float>>();
    }

    #endregion

    #region Options

    private bool IgnoreScene(string sceneName)
    {
        // ignore any scene names that are listed to be ignored
        for (int i = 0; i < m_Scenes.Count; i++)
        {
            // Matching ignores case, so "menu" in the list also excludes a scene named "Menu".
            if (m_Scenes[i].ToUpper() == sceneName.ToUpper()) return true;
        }

        return false;
    }

    #endregion

    #region GUI

    private void OnGUI()
    {
        float labelHeightDivision = m_DebugPosition.y;
        DrawLabelWithOutline(new Rect(m_DebugPosition.x, m_DebugPosition.y, 500, 20), "Load time: " + m_LoadTime + " second(s)", m_OutlineOffset);
        labelHeightDivision += 20f;

        foreach (string key in m_AverageLoadTimes.Keys)
        {
            // The offset is added once before the loop and again inside it, so with y = 250 the
            // rows land at 250, 290, 310 and so on.
            labelHeightDivision += 20f;
            DrawLabelWithOutline(new Rect(m_DebugPosition.x, labelHeightDivision, 500, 20), key + ": " + m_AverageLoadTimes[key] + " second(s)", m_OutlineOffset);
        }
    }

    // Get a GUIStyle to use for the debug label
    private GUIStyle GetStyle(Color color)
    {
        // A new style is built on every call, which means five per label on each GUI event.
        GUIStyle style = new GUIStyle();
        style.normal.textColor = color;
        style.fontStyle = FontStyle.Bold;
        style.fontSize = 20;
        return style;
    }

    // Function that draws some text with an outline
    private void DrawLabelWithOutline(Rect rect, string text, float outlineOffset)
    {
        // Four black copies shifted left, right, up and down by outlineOffset are drawn under the
        // white text to form an outline. An offset of 0 stacks them all exactly under the text.
        Rect outlineLeft = new Rect(rect.x - outlineOffset, rect.y, rect.width, rect.height);
        Rect outlineRight = new Rect(rect.x + outlineOffset, rect.y, rect.width, rect.height);
        Rect outlineBottom = new Rect(rect.x, rect.y - outlineOffset, rect.width, rect.height);
        Rect outlineTop = new Rect(rect.x, rect.y + outlineOffset, rect.width, rect.height);

        GUI.Label(outlineLeft, text, GetStyle(Color.black));
        GUI.Label(outlineRight, text, GetStyle(Color.black));
        GUI.Label(outlineBottom, text, GetStyle(Color.black));
        GUI.Label(outlineTop, text, GetStyle(Color.black));
        GUI.Label(rect, text, GetStyle(Color.white));
    }
    #endregion
}
