// Stand-in for DOTween (Demigiant): tweens, tweeners and sequences; each moves on by the time its runner gives it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float delay;
        internal float duration;
        internal Ease easeType;
        internal AnimationCurve easeCurve;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;

        internal bool active = true;
        internal bool started;
        internal bool completed;
        /// <summary>Time since the tween was created (its delay included).</summary>
        internal float elapsed;
        internal int completedLoops;
        internal Sequence sequenceParent;

        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;

        /// <summary>Reads the start values, once, when the delay is over.</summary>
        internal abstract void Startup();

        /// <summary>Sets the tweened value for a loop (0-based) at an eased position in it.</summary>
        internal abstract void ApplyValue(int loopIndex, float easedPosition);

        /// <summary>Called once when the last loop ends, before OnComplete.</summary>
        internal virtual void OnFinish()
        {
        }

        /// <summary>Duration of one loop; a Sequence knows its own only once its children are in.</summary>
        internal virtual float LoopDuration => duration;

        internal float FullDuration(bool includeLoops)
        {
            return LoopDuration * (includeLoops && loops > 1 ? loops : 1);
        }

        internal bool Matches(object targetOrId)
        {
            if (targetOrId == null)
            {
                return false;
            }
            return (id != null && id.Equals(targetOrId)) || (target != null && ReferenceEquals(target, targetOrId));
        }

        /// <summary>A target that is an engine object and was destroyed (fake null).</summary>
        internal bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>Moves the tween to the given time since creation, firing the callbacks it passes.</summary>
        internal void GotoElapsed(float newElapsed)
        {
            if (!active || completed)
            {
                return;
            }
            elapsed = newElapsed;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float loopDuration = LoopDuration;
            float t = elapsed - delay;
            int loopCount = loops < 0 ? int.MaxValue : Math.Max(1, loops);
            bool finish = loops >= 0 && (loopDuration <= 0f || t >= loopDuration * loopCount);
            int loopIndex;
            float position;
            if (finish)
            {
                loopIndex = loopCount - 1;
                position = 1f;
            }
            else if (loopDuration <= 0f)
            {
                loopIndex = 0;
                position = 1f;
            }
            else
            {
                loopIndex = (int)(t / loopDuration);
                position = (t - loopIndex * loopDuration) / loopDuration;
            }
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                position = 1f - position;
            }
            ApplyValue(loopIndex, EaseEvaluator.Evaluate(easeType, easeCurve, position));

            Fire(onUpdate);
            int reached = finish ? loopCount : loopIndex;
            while (completedLoops < reached && active)
            {
                completedLoops++;
                Fire(onStepComplete);
            }
            if (finish && active)
            {
                OnFinish();
                completed = true;
                Fire(onComplete);
                active = false;
            }
        }

        /// <summary>Jumps to the end and fires OnComplete; a tween with infinite loops has no end and is left as it is.</summary>
        internal void Complete()
        {
            if (active && !completed && loops >= 0)
            {
                GotoElapsed(float.MaxValue);
            }
        }

        internal void Kill(bool complete)
        {
            if (complete)
            {
                Complete();
            }
            active = false;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener()
        {
            easeType = DOTween.defaultEaseType;
        }
    }

    /// <summary>A tweener of one value read by a getter and written by a setter; lerp may go past 1 (Incremental loops).</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            this.duration = duration;
        }

        internal override void Startup()
        {
            _startValue = _getter();
        }

        internal override void ApplyValue(int loopIndex, float easedPosition)
        {
            float p = loopType == LoopType.Incremental ? loopIndex + easedPosition : easedPosition;
            _setter(_lerp(_startValue, _endValue, p));
        }
    }

    /// <summary>Tweens placed on a timeline; the sequence's ease bends the whole timeline (Linear unless set).</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
        private float _length;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal override float LoopDuration => _length;

        internal void Append(Tween t)
        {
            if (t == null || started)
            {
                return;
            }
            DOTween.tweens.Remove(t);
            t.sequenceParent = this;
            _items.Add(new KeyValuePair<float, Tween>(_length, t));
            _length += t.delay + t.FullDuration(true);
        }

        internal override void Startup()
        {
        }

        /// <summary>Every child ends with the sequence, whatever float rounding left of their time.</summary>
        internal override void OnFinish()
        {
            foreach (KeyValuePair<float, Tween> item in _items)
            {
                item.Value.Complete();
            }
        }

        internal override void ApplyValue(int loopIndex, float easedPosition)
        {
            float time = easedPosition * _length;
            foreach (KeyValuePair<float, Tween> item in _items)
            {
                if (time >= item.Key && item.Value.active)
                {
                    item.Value.GotoElapsed(time - item.Key);
                }
            }
        }
    }
}
