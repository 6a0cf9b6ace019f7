// Stand-in for the Interpolate script (Unify community wiki): ease functions and point sequences along Bezier and Catmull-Rom curves.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Interpolate
{
    public enum EaseType
    {
        Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInSine, EaseOutSine, EaseInOutSine
    }

    /// <summary>An ease: the value at elapsedTime of a move from start by distance that takes duration.</summary>
    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public static Function Ease(EaseType type)
    {
        switch (type)
        {
            case EaseType.EaseInQuad: return (s, d, e, t) => { float p = Clamp(e, t) / t; return d * p * p + s; };
            case EaseType.EaseOutQuad: return (s, d, e, t) => { float p = Clamp(e, t) / t; return -d * p * (p - 2f) + s; };
            case EaseType.EaseInOutQuad:
                return (s, d, e, t) =>
                {
                    float p = Clamp(e, t) / (t / 2f);
                    if (p < 1f) return d / 2f * p * p + s;
                    p--;
                    return -d / 2f * (p * (p - 2f) - 1f) + s;
                };
            case EaseType.EaseInCubic: return (s, d, e, t) => { float p = Clamp(e, t) / t; return d * p * p * p + s; };
            case EaseType.EaseOutCubic: return (s, d, e, t) => { float p = Clamp(e, t) / t - 1f; return d * (p * p * p + 1f) + s; };
            case EaseType.EaseInOutCubic:
                return (s, d, e, t) =>
                {
                    float p = Clamp(e, t) / (t / 2f);
                    if (p < 1f) return d / 2f * p * p * p + s;
                    p -= 2f;
                    return d / 2f * (p * p * p + 2f) + s;
                };
            case EaseType.EaseInSine: return (s, d, e, t) => -d * (float)Math.Cos(Clamp(e, t) / t * (Math.PI / 2)) + d + s;
            case EaseType.EaseOutSine: return (s, d, e, t) => d * (float)Math.Sin(Clamp(e, t) / t * (Math.PI / 2)) + s;
            case EaseType.EaseInOutSine: return (s, d, e, t) => -d / 2f * ((float)Math.Cos(Math.PI * Clamp(e, t) / t) - 1f) + s;
            default: return (s, d, e, t) => d * (Clamp(e, t) / t) + s;
        }
    }

    private static float Clamp(float elapsedTime, float duration)
    {
        return elapsedTime > duration ? duration : elapsedTime;
    }

    /// <summary>slices + 2 points on the Bezier curve of the control points, the first and last being the curve's ends.</summary>
    public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, int slices)
    {
        if (points == null || points.Length < 2)
        {
            yield break;
        }
        float steps = slices + 1;
        Vector3[] work = new Vector3[points.Length];
        for (int step = 0; step <= slices + 1; step++)
        {
            Array.Copy(points, work, points.Length);
            yield return Bezier(ease, work, step, steps);
        }
    }

    /// <summary>De Casteljau's construction, each lerp going through the ease.</summary>
    private static Vector3 Bezier(Function ease, Vector3[] points, float elapsedTime, float duration)
    {
        for (int j = points.Length - 1; j > 0; j--)
        {
            for (int i = 0; i < j; i++)
            {
                points[i] = new Vector3(
                    ease(points[i].x, points[i + 1].x - points[i].x, elapsedTime, duration),
                    ease(points[i].y, points[i + 1].y - points[i].y, elapsedTime, duration),
                    ease(points[i].z, points[i + 1].z - points[i].z, elapsedTime, duration));
            }
        }
        return points[0];
    }

    /// <summary>The spline through the transforms' positions (read as the sequence is walked).</summary>
    public static IEnumerable<Vector3> NewCatmullRom(Transform[] nodes, int slices, bool loop)
    {
        return NewCatmullRom(nodes == null ? 0 : nodes.Length, i => nodes[i].position, slices, loop);
    }

    /// <summary>
    /// The first node, then slices + 1 points per segment up to and including its end node. A looping spline
    /// comes back to the first node and goes on for ever.
    /// </summary>
    private static IEnumerable<Vector3> NewCatmullRom(int count, Func<int, Vector3> node, int slices, bool loop)
    {
        if (count < 2)
        {
            yield break;
        }
        yield return node(0);
        int last = count - 1;
        for (int current = 0; loop || current < last; current++)
        {
            if (loop && current > last)
            {
                current = 0;
            }
            int previous = current == 0 ? (loop ? last : current) : current - 1;
            int start = current;
            int end = current == last ? (loop ? 0 : current) : current + 1;
            int next = end == last ? (loop ? 0 : end) : end + 1;
            int stepCount = slices + 1;
            for (int step = 1; step <= stepCount; step++)
            {
                yield return CatmullRom(node(previous), node(start), node(end), node(next), step, stepCount);
            }
        }
    }

    private static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime, float duration)
    {
        float t = elapsedTime / duration;
        float t2 = t * t;
        float t3 = t2 * t;
        return previous * (-0.5f * t3 + t2 - 0.5f * t)
            + start * (1.5f * t3 - 2.5f * t2 + 1f)
            + end * (-1.5f * t3 + 2f * t2 + 0.5f * t)
            + next * (0.5f * t3 - 0.5f * t2);
    }
}
