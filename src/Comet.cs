/*
 * Moves one pooled comet along waypoints with DOTween and reports its arrival. One Fly follows a
 * Catmull-Rom path for a given duration, with a slower helper transform trailing it. The other Fly
 * goes through the points backwards at a fixed speed and returns the flight time. Both end in
 * CleanUpComet, which deactivates the comet and raises MapEvents.CometReachedTarget with the end
 * spot.
 */
using UnityEngine;
using DG.Tweening;

public class Comet : MonoBehaviour
{
    [Header("Customization")]
    public Transform innerGlow;
    public Transform helper;
    public Transform effect;
    public ParticleSystem dust;
    public float helperDuration;
    private Spot lastSpot;



    private Vector3 _lastTweenPos = Vector3.zero;

    #region ----- Methods -----

    public void Fly(Vector3[] points, float duration, Spot endSpot)
    {
        transform.localPosition = points[0];

        if(helper == null)
        {
            // The helper is created on first use and kept for later flights.
            helper = CometManager.Instance.GetHelper();
        }
        helper.localPosition = points[0];

        gameObject.SetActive(true);

        lastSpot = endSpot;

        // The helper takes a third longer, so 3 s becomes 3.99 s and it falls behind the comet.
        helperDuration = duration + duration * 0.33f;

        transform.DOPath(points, duration, PathType.CatmullRom, PathMode.Full3D).OnComplete(CleanUpComet).SetEase(Ease.Linear);
        if (helper != null)
        {
            helper.DOPath(points, helperDuration, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InOutSine);
        }
    }

    /// <summary>
    /// Flies the comet backwards along the waypoints at a fixed speed.
    /// </summary>
    /// <param name="points">The waypoints on the line that this comet should fly along</param>
    /// <param name="endSpot">The spot reported when the comet arrives</param>
    /// <returns>Returns the duration of the whole flight</returns>
    public float Fly(Vector3[] points, Spot endSpot)
    {
        gameObject.SetActive(true);

        lastSpot = endSpot;

        Sequence s = DOTween.Sequence();

        transform.localPosition = points[points.Length - 1];
        Vector3 lastPos = transform.localPosition;

        _lastTweenPos = lastPos;

        for (int i = points.Length - 2; i >= 0; i--)
        {
            Vector3 pointInArray = points[i];
            float dist = Vector3.Distance(lastPos, pointInArray);
            // Fixed speed of 8 units per second, so a 4-unit leg takes 0.5 s.
            float duration = dist / 8f;
            Tweener t = transform.DOLocalMove(points[i], duration, false).SetEase(Ease.Linear);
            s.Append(t);
            lastPos = points[i];
        }

        // The sum of all appended legs, returned so callers can time the flight.
        float totalDuration = s.Duration(true);

        s.Play().SetEase(Ease.Linear).OnComplete(CleanUpComet).SetEase(Ease.OutSine);

        return totalDuration;
    }

    private void CleanUpComet()
    {
        gameObject.SetActive(false);
        MapEvents.CometReachedTarget(this, lastSpot);
    }
    #endregion

    void LateUpdate()
    {
        _lastTweenPos = transform.localPosition;
    }
}
