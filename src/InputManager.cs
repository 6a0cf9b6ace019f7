/*
 * Sends every key pressed each frame to subscribers of the static OnKeyDownInput delegate, and
 * skips all polling when GameManager marks a release build. Init must run first, since Update
 * reads the key list it builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    public delegate void OnInput(KeyCode key);
    public static OnInput OnKeyDownInput;

    // List
    private List<KeyCode> m_KeyCodes;

    public void Init()
    {
        Debug.Log("<color=red>[InputManager]</color> Initialized!");

        m_KeyCodes = GetAllKeyCodes();
    }

    /// <summary>
    /// Get a list of all keycodes.
    /// </summary>
    /// <returns></returns>
    private List<KeyCode> GetAllKeyCodes()
    {
        List<KeyCode> temp = new List<KeyCode>();
        foreach (KeyCode item in Enum.GetValues(typeof(KeyCode)))
        {
            temp.Add(item);
        }
        return temp;
    }

    #region Update
    void Update()
    {
        if (GameManager.Instance.releaseBuild)
        {
            return;
        }

        // Every KeyCode is polled every frame, so several keys pressed in one frame give several
        // callbacks, in enum order.
        for (int i = 0; i < m_KeyCodes.Count; i++)
        {
            if (Input.GetKeyDown(m_KeyCodes[i]))
            {
                if (OnKeyDownInput != null)
                {
                    OnKeyDownInput(m_KeyCodes[i]);
                }
            }
        }
    }
    #endregion Update
}
