/*
 * Copies Screen.safeArea once in Awake and exposes that snapshot through SafeArea for other
 * components that position UI.
 */
using UnityEngine;
public class SafeAreaManager : Singleton<SafeAreaManager>
{
    Rect _safeArea;

    public Rect SafeArea { get { return _safeArea; } }

    void Awake()
    {
        Debug.Log("Screen.safeArea x:" + Screen.safeArea.x + ", y:" + Screen.safeArea.y + ", w:" + Screen.safeArea.width + ", h:" + Screen.safeArea.height);
        Debug.Log("Screen.width:" + Screen.width + ", Screen.height:" + Screen.height);
        // The copy is taken once, so any later change to Screen.safeArea does not show through
        // SafeArea.
        _safeArea = new Rect(Screen.safeArea.x,
        Screen.safeArea.y,
        Screen.safeArea.width,
        Screen.safeArea.height);
        Debug.Log("safeArea x:" + _safeArea.x + ", y:" + _safeArea.y + ", w:" + _safeArea.width + ", h:" + _safeArea.height);
    }
}
