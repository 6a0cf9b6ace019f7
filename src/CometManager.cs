/*
 * Pools comets and launches them along linked lines. GetComet hands out an inactive comet and
 * removes it from the list, or creates a new inactive one. The comet-reached-target event adds
 * comets back to the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CometManager : MonoBehaviour
{
    #region ----- Instance (public) -----
    public static CometManager Instance;
    #endregion

    #region ----- Properties -----

    public List<Comet> comets;
    public Comet cometPrefab;
    public Transform cometContainer;
    #endregion

    #region ----- Monobehaviour -----
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        MapEvents.OnCometReachedTarget += OnCometReachedTarget;
    }

    private void OnDestroy()
    {
        MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
    }

    #endregion

    #region ----- Methods -----

    public Comet GetComet()
    {
        Comet comet = null;
        for (int i = 0; i < comets.Count; i++)
        {
            // Removing during the loop is fine because the loop breaks immediately afterwards.
            if (!comets[i].gameObject.activeInHierarchy)
            {
                comet = comets[i];
                comets.Remove(comet);
                break;
            }
        }

        if (comet == null)
        {
            GameObject obj = GameObject.Instantiate(cometPrefab.gameObject);
            Comet c = obj.GetComponent<Comet>();
            obj.SetActive(false);
            comets.Add(c);
            comet = c;
        }

        return comet;
    }
    #endregion

    /// <summary>
    /// Creates an empty object named CometHelper under cometContainer, which a comet uses for its
    /// trailing path.
    /// </summary>
    public Transform GetHelper()
    {
        GameObject helper = Instantiate(new GameObject(), cometContainer);
        helper.name = "CometHelper";
        return helper.transform;
    }

    public float FlyCometOverLine(LinkedLine line, float duration, Spot startSpot, Spot endSpot)
    {
        // Copied so reversing never changes the line's own points.
        Vector3[] points = new Vector3[line._points.Length];
        Array.Copy(line._points, points, (line._points.Length));
        // Timed flights are reversed when the line was stored starting at the other spot, so they
        // begin at startSpot.
        if (line.from != startSpot && duration != -1)
        {
            Array.Reverse(points);
        }

        
        // -1 selects the fixed-speed flight, which starts at the line's last point and returns its
        // duration. Timed flights return -1.
        if(duration == -1)
        {
            return GetComet().Fly(points, endSpot);
        }
        GetComet().Fly(points, duration, endSpot);

        return -1;

    }

	private void OnCometReachedTarget(Comet comet, Spot spot)
	{
        comets.Add(comet);
	}
}
