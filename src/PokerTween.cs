using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies a stack of chips across the table (a bet into the pot, a pot to its winner) and calls back
/// with the given arguments when it lands.
/// </summary>
public class PokerTween : MonoBehaviour
{
    public void TweenChips(long amount, Vector2 from, Vector2 to, float delay, float duration, Action<object[]> onComplete, params object[] args)
    {
        StartCoroutine(Fly(amount, new Vector3[] { from, to }, false, delay, duration, onComplete, args));
    }

    /// <summary>
    /// Like TweenChips, along world-space points (the user's pot path).
    /// </summary>
    public void TweenChipsOverPath(long amount, Vector3[] path, float delay, float duration, Action<object[]> onComplete, params object[] args)
    {
        StartCoroutine(Fly(amount, path, true, delay, duration, onComplete, args));
    }

    private IEnumerator Fly(long amount, Vector3[] path, bool world, float delay, float duration, Action<object[]> onComplete, object[] args)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        GameObject chips = null;
        if (amount > 0 && FicheManager.Instance != null && path.Length > 0)
        {
            chips = FicheManager.Instance.SpawnFicheStack(amount, transform);
            SetPosition(chips.transform, path[0], world);
        }

        // Moves through the points at an even pace.
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            if (chips != null && path.Length > 1)
            {
                float t = Mathf.Clamp01(time / duration) * (path.Length - 1);
                int segment = Mathf.Min((int)t, path.Length - 2);
                SetPosition(chips.transform, Vector3.Lerp(path[segment], path[segment + 1], t - segment), world);
            }
            yield return null;
        }

        if (chips != null)
        {
            FicheManager.Instance.DespawnFicheStack(chips);
        }

        if (onComplete != null)
        {
            onComplete(args);
        }
    }

    private static void SetPosition(Transform chips, Vector3 position, bool world)
    {
        if (world)
        {
            chips.position = position;
        }
        else
        {
            RectTransform rect = chips as RectTransform;
            if (rect != null)
            {
                rect.anchoredPosition = position;
            }
            else
            {
                chips.localPosition = position;
            }
        }
    }
}
