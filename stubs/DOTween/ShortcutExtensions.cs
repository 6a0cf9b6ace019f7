// Stand-in for DOTween (Demigiant): the shortcut tweens on engine objects (Transform, Material, Camera, LineRenderer) and DOKill/DOComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Creates an autoplaying tweener whose target is the object the shortcut was called on.</summary>
        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            ValueTweener<T> t = new ValueTweener<T>(getter, setter, endValue, duration, lerp);
            t.target = target;
            return DOTween.Add(t);
        }

        internal static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        internal static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;

        // ---- Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position.x, v => { Vector3 p = target.position; p.x = Snap(v, snapping); target.position = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position.y, v => { Vector3 p = target.position; p.y = Snap(v, snapping); target.position = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        // ---- Transform: scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration, Mathf.LerpUnclamped);
        }

        /// <summary>Shakes the scale around its start value, dying out to it by the end.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            // elasticity is ignored in this stub, unlike DOTween, where it sets how far the scale
            // swings back past its start on each bounce.
            float swings = Math.Max(1f, vibrato * duration);
            return Make(target, () => { start = target.localScale; return 0f; },
                p => target.localScale = start + punch * ((1f - p) * (float)Math.Sin(p * swings * Math.PI)),
                1f, duration, Mathf.LerpUnclamped);
        }

        // ---- Transform: rotation

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        /// <summary>
        /// Fast turns each axis the short way, FastBeyond360 goes from the current angles to the given ones as they are,
        /// the AxisAdd modes add the given rotation to the start one (in local or world axes).
        /// </summary>
        private static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return Make(target,
                    () => { start = local ? target.localRotation : target.rotation; return Vector3.zero; },
                    v =>
                    {
                        Quaternion r = mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(v) : Quaternion.Euler(v) * start;
                        if (local) target.localRotation = r; else target.rotation = r;
                    },
                    endValue, duration, Vector3.LerpUnclamped);
            }
            Func<Vector3, Vector3, float, Vector3> lerp = Vector3.LerpUnclamped;
            if (mode == RotateMode.Fast)
            {
                lerp = (a, b, t) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * t, a.y + Mathf.DeltaAngle(a.y, b.y) * t, a.z + Mathf.DeltaAngle(a.z, b.z) * t);
            }
            return Make(target,
                () => local ? target.localEulerAngles : target.eulerAngles,
                v => { if (local) target.localEulerAngles = v; else target.eulerAngles = v; },
                endValue, duration, lerp);
        }

        // ---- Transform: path

        /// <summary>Moves along the waypoints (from the current position), straight or on a Catmull-Rom curve, at a speed even per length.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // resolution, pathMode and gizmoColor are ignored in this stub. DOTween samples curved
            // paths at the given resolution, uses pathMode when orienting along the path, and
            // draws gizmoColor as an editor gizmo.
            List<Vector3> points = new List<Vector3>();
            return Make(target,
                () =>
                {
                    points.Clear();
                    points.Add(target.position);
                    points.AddRange(path ?? new Vector3[0]);
                    return 0f;
                },
                p => target.position = PathPoint(points, pathType, p),
                1f, duration, Mathf.LerpUnclamped);
        }

        private static Vector3 PathPoint(List<Vector3> points, PathType pathType, float p)
        {
            if (points.Count == 1)
            {
                return points[0];
            }
            float total = 0f;
            float[] lengths = new float[points.Count - 1];
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = (points[i + 1] - points[i]).magnitude;
                total += lengths[i];
            }
            float distance = Mathf.Clamp01(p) * total;
            int segment = 0;
            while (segment < lengths.Length - 1 && distance > lengths[segment])
            {
                distance -= lengths[segment];
                segment++;
            }
            float t = lengths[segment] > 0f ? Mathf.Clamp01(distance / lengths[segment]) : 1f;
            Vector3 a = points[segment];
            Vector3 b = points[segment + 1];
            if (pathType == PathType.Linear)
            {
                return Vector3.LerpUnclamped(a, b, t);
            }
            Vector3 before = segment > 0 ? points[segment - 1] : a;
            Vector3 after = segment + 2 < points.Count ? points[segment + 2] : b;
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * ((2f * a) + (b - before) * t + (2f * before - 5f * a + 4f * b - after) * t2 + (3f * a - before - 3f * b + after) * t3);
        }

        // ---- Other engine objects

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Make(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return Make(target, () => target.mainTextureOffset, v => target.mainTextureOffset = v, endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return Make(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            return Make(target, () => startValue, v => { target.startColor = v.ca; target.endColor = v.cb; }, endValue, duration, Color2.LerpUnclamped);
        }

        // ---- Control by target

        /// <summary>Kills the tweens whose target is this component; with complete they first jump to their end (OnComplete fires).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Sends the tweens whose target is this component to their end (OnComplete fires); infinite loops are left running.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (t.active && !t.completed && t.loops >= 0 && t.Matches(target))
                {
                    t.Complete();
                    count++;
                }
            }
            DOTween.tweens.RemoveAll(t => !t.active);
            return count;
        }
    }
}
