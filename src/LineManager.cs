/*
 * Keeps the scene's LinkedLine list and answers queries about it. Lookups search by name, by a
 * pair of spots in either direction, or by every line that touches a spot. A missing match gives a
 * warning and null, or an empty list for the spot query. It also connects or fades every line at
 * once. The first instance to wake becomes the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineManager : MonoBehaviour
{
    public static LineManager Instance;
    public List<LinkedLine> lines;

    /// <summary>
    /// A second instance destroys only this component, not its GameObject. A list left unassigned
    /// is replaced with an empty one so the loops below do not fail on null.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);

        if (lines == null)
            lines = new List<LinkedLine>();
    }

    /// <summary>
    /// Returns the first line with this name, so duplicate names hide later lines.
    /// </summary>
    public LinkedLine GetLine(string name)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].name == name)
            {
                return lines[i];
            }
        }

        Debug.LogWarning("Line [" + name + "] could not be found!");
        return null;
    }

    /// <summary>
    /// Get the line between 2 spots
    /// </summary>
    public LinkedLine GetLine(Spot from, Spot to)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            // Lines are treated as undirected: a line from A to B is found for either (A, B) or
            // (B, A).
            if (lines[i].from == from && lines[i].to == to || lines[i].from == to && lines[i].to == from)
            {
                return lines[i];
            }
        }

        Debug.LogWarning("Line from [" + from.name + "] to [" + to.name + "] could not be found!");
        return null;
    }

    public List<LinkedLine> GetAllLinesForSpot(Spot spot)
    {
        List<LinkedLine> lineList = new List<LinkedLine>();


        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].from == spot || lines[i].to == spot)
            {
                lineList.Add(lines[i]);
            }
        }

        // An empty list is still returned. Callers get a warning and an empty list, never null.
        if (lineList.Count == 0)
        {
            Debug.LogWarning("No lines found for [" + spot.name + "]");
        }

        return lineList;
    }

    /// <summary>
    /// Also available from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Connect all lines")]
    public void ConnectAllLines()
    {
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].Connect();
        }
    }

    public void FadeAllLines(float fadeTo, float duration)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            // Only a value of exactly 1 fades in, and any other value fades out. Apart from
            // choosing the direction, fadeTo is not passed to the lines.
            if (fadeTo == 1)
            {
                lines[i].FadeIn(duration);
            }
            else
            {
                lines[i].FadeOut(duration);
            }
        }
    }
}
