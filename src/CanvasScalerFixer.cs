/*
 * On Start, caches the CanvasScaler on the same GameObject, then hands control to SetCanvasScaler.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerFixer : MonoBehaviour
{
    CanvasScaler m_CanvasScaler;
    // Use this for initialization
    void Start ()
    {
        m_CanvasScaler = GetComponent<CanvasScaler>();
        SetCanvasScaler();
    }

    void SetCanvasScaler()
    {
    }
}
