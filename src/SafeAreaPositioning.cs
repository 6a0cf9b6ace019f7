/*
 * Moves corner UI elements inward by half of the safe area's left inset, reading the rect that
 * SafeAreaManager captured. Top lists keep their y. Bottom lists take the safe area's y.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SafeAreaPositioning : MonoBehaviour
{
    public List<RectTransform> topLeftButtons;
    public List<RectTransform> topRightButtons;
    public List<RectTransform> bottomLeftButtons;
    public List<RectTransform> bottomRightButtons;

    void Awake()
    {
        Rect safeArea = SafeAreaManager.Instance.SafeArea;

        // A safe area as large as the screen leaves every position as set in the editor. Only
        // width and height are compared.
        if (Screen.width == safeArea.width && Screen.height == safeArea.height)
            return;

        // For example, safeArea.x = 88 gives xdif = 44. Left lists get x = 44 and right lists get
        // x = -44.
        float xdif = safeArea.x / 2;
        Debug.Log("new x:" + xdif);
        if (topLeftButtons != null)
            for (int i = 0; i < topLeftButtons.Count; i++)
                topLeftButtons[i].anchoredPosition = new Vector2(xdif, topLeftButtons[i].anchoredPosition.y);

        if (topRightButtons != null)
            for (int i = 0; i < topRightButtons.Count; i++)
                topRightButtons[i].anchoredPosition = new Vector2(xdif * -1, topRightButtons[i].anchoredPosition.y);

        if (bottomLeftButtons != null)
            for (int i = 0; i < bottomLeftButtons.Count; i++)
                bottomLeftButtons[i].anchoredPosition = new Vector2(xdif, safeArea.y);

        if (bottomRightButtons != null)
            for (int i = 0; i < bottomRightButtons.Count; i++)
                bottomRightButtons[i].anchoredPosition = new Vector2(xdif * -1, safeArea.y);
    }
}
