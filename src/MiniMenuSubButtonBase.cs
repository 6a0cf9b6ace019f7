/*
 * Base for mini menu entries that stores an entry's state and broadcasts its state changes and
 * clicks through static events; Init and Destroy are empty hooks for subclasses.
 */
using System;
using UnityEngine;

public class MiniMenuSubButtonBase : MonoBehaviour
{
    public static Action OnMiniMenuButtonClicked;
    public static Action<MiniMenuSubButtonState> OnMiniMenuSubButtonStateChanged;

    private MiniMenuSubButtonState m_MiniMenuSubButtonState;

    public void MiniMenuSubButtonStateChanged(MiniMenuSubButtonState subButtonState)
    {
        // The state is stored before the event fires, so listeners that read
        // MiniMenuSubButtonState see the new value.
        this.m_MiniMenuSubButtonState = subButtonState;

        OnMiniMenuSubButtonStateChanged?.Invoke(subButtonState);
    }

    public MiniMenuSubButtonState MiniMenuSubButtonState
    {
        get { return this.m_MiniMenuSubButtonState; }
    }

    public virtual void OnClick()
    {
        OnMiniMenuButtonClicked?.Invoke();
    }

    public virtual void Init() {}

    public virtual void Destroy() {}
}
