// Stand-in for DOTween (Demigiant): the static entry point, its enums and delegates; tweens run over the engine stand-in's virtual time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    /// <summary>The two colors of a LineRenderer (start and end).</summary>
    public struct Color2
    {
        public Color ca;
        public Color cb;

        public Color2(Color ca, Color cb)
        {
            this.ca = ca;
            this.cb = cb;
        }

        internal static Color2 LerpUnclamped(Color2 a, Color2 b, float t)
        {
            return new Color2(Color.LerpUnclamped(a.ca, b.ca, t), Color.LerpUnclamped(a.cb, b.cb, t));
        }
    }

    public static class DOTween
    {
        /// <summary>The ease a new tweener gets (DOTween's default is OutQuad).</summary>
        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>Top-level tweens (not the ones nested in a Sequence), in creation order.</summary>
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static Core.DOTweenComponent _runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(() => getter(), v => setter(v), endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>Kills the tweens whose id or target is the given object; with complete they first jump to their end.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.Matches(targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in tweens)
            {
                if (t.active && !t.completed && t.Matches(targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers a new top-level tween. The runner is (re)created when missing; a runner that was destroyed
        /// (EngineLoop.Reset) means a fresh process, so the tweens of the old one are dropped.
        /// </summary>
        internal static T Add<T>(T tween) where T : Tween
        {
            if (_runner == null)
            {
                if (!ReferenceEquals(_runner, null))
                {
                    tweens.Clear();
                }
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Core.DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Moves every top-level tween on by deltaTime; called by the runner each frame.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetDestroyed())
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.GotoElapsed(t.elapsed + deltaTime);
                }
                catch (Exception e)
                {
                    // A setter that fails (its object gone) kills the tween, as DOTween's safe mode does.
                    t.active = false;
                    Debug.LogWarning("DOTween: a tween was killed because its setter threw: " + e.Message);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden runner: updates every tween once a frame by the scaled delta time.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
