// Stand-in for Unity UI Extensions: ScrollRectEx (a ScrollRect, in the global namespace as the game uses it) and UI_InfiniteScroll.
using UnityEngine;
using UnityEngine.UI;

/// <summary>A ScrollRect that hands drags on to a parent scroll view; nothing is dragged here, so it is a plain ScrollRect.</summary>
public class ScrollRectEx : ScrollRect
{
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Recycles the scroll content's children so the list seems endless. Nothing is laid out or drawn here, so
    /// there is nothing to recycle: the children keep their order and positions.
    /// </summary>
    public class UI_InfiniteScroll : MonoBehaviour
    {
        public void Init()
        {
        }
    }
}
