using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user's own seat panel: shows the name of the hand the user holds and gives the path the
/// chips of a won pot fly along to the user's stack.
/// </summary>
public class UserInfoPanel : PlayerInfoPanel
{
    [SerializeField] private List<Transform> m_PotPath = new List<Transform>();

    private Coroutine _handTypeRoutine;

    /// <summary>
    /// World positions from the pot to the user's chips; the caller replaces the first point with
    /// the pot's own position.
    /// </summary>
    public Vector3[] GetPotPath()
    {
        List<Vector3> points = new List<Vector3>();
        points.Add(Vector3.zero);
        for (int i = 0; i < m_PotPath.Count; i++)
        {
            points.Add(m_PotPath[i].position);
        }
        points.Add(chipStackHolder.position);
        return points.ToArray();
    }

    public override void UpdateHandType(HandValue handValue, float showDelay = 0.0f)
    {
        if (_handTypeRoutine != null)
        {
            StopCoroutine(_handTypeRoutine);
        }
        _handTypeRoutine = StartCoroutine(ShowHandType(handValue, showDelay));
    }

    private IEnumerator ShowHandType(HandValue handValue, float showDelay)
    {
        if (showDelay > 0f)
        {
            yield return new WaitForSeconds(showDelay);
        }
        handResult.gameObject.SetActive(true);
        handResult.ShowText(handValue.ToString(), true);
        _handTypeRoutine = null;
    }
}
