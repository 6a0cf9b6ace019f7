// Stand-in for the Spine runtime (spine-csharp): skeleton data, skins and an AnimationState whose tracks run over virtual time and raise Start/Event/Complete/End.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Spine
{
    /// <summary>A list that exposes its backing array (Items may be longer than Count).</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                Array.Resize(ref Items, Math.Max(4, Items.Length * 2));
            }
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    /// <summary>A keyed event of an animation, raised when the track passes its time.</summary>
    public class Event
    {
        /// <summary>
        /// Only a time and data are carried, while Spine's Event also holds int, float and string
        /// values.
        /// </summary>
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; }
        public float Time { get; }

        public override string ToString() => Data.Name;
    }

    public class Animation
    {
        /// <summary>Length in seconds.</summary>
        public float duration;
        internal readonly List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }

        public string Name { get; }
        public float Duration => duration;

        public override string ToString() => Name;
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Animations and skins of a skeleton. With open lists (no asset named them) an asked-for animation or skin
    /// is made on demand, animations lasting DefaultAnimationDuration.
    /// </summary>
    public class SkeletonData
    {
        public static float DefaultAnimationDuration = 1f;

        internal bool openAnimations = true;
        internal bool openSkins = true;

        public string Name { get; set; }
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
        public Skin DefaultSkin { get; internal set; }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in Animations)
            {
                if (a.Name == animationName)
                {
                    return a;
                }
            }
            if (!openAnimations || animationName == null)
            {
                return null;
            }
            Animation made = new Animation(animationName, DefaultAnimationDuration);
            Animations.Add(made);
            return made;
        }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin s in Skins)
            {
                if (s.Name == skinName)
                {
                    return s;
                }
            }
            if (!openSkins || skinName == null)
            {
                return null;
            }
            Skin made = new Skin(skinName);
            Skins.Add(made);
            return made;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            // A new skeleton starts here with the data's default skin as Skin, while in the Spine
            // runtime Skin stays null until SetSkin is called.
            Skin = data.DefaultSkin;
        }

        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }

        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
        }

        /// <summary>Nothing is posed: there are no bones or slots to reset.</summary>
        public void SetSlotsToSetupPose()
        {
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal bool completed;
        internal bool ended;
        internal bool advanced;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        /// <summary>
        /// For a queued entry, the time after the previous entry's start at which it takes over; for the current
        /// entry, time still to wait before its track time moves.
        /// </summary>
        public float Delay { get; set; }
        public float TrackTime { get; set; }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void RaiseStart() => Start?.Invoke(this);
        internal void RaiseEnd() => End?.Invoke(this);
        internal void RaiseComplete() => Complete?.Invoke(this);
        internal void RaiseEvent(Event e) => Event?.Invoke(this, e);

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    /// <summary>
    /// Plays animations on tracks. Update(delta) moves each track on: an entry raises Start when it becomes current,
    /// its keyed events as they pass, Complete each time it reaches its duration (each loop), and End when it is
    /// replaced or cleared. A queued entry (AddAnimation) takes over once the current one has run for its Delay.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, FindAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, FindAnimation(animationName), loop, delay);
        }

        /// <summary>
        /// Queues after the last entry of the track. A delay of 0 or less is added to the previous entry's
        /// duration (its loops played so far, for a looping one), as Spine does.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                entry.Delay = Math.Max(0f, delay);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            if (delay <= 0f)
            {
                float duration = last.Animation.duration;
                if (duration != 0f)
                {
                    // Spine also subtracts the mix duration between the two animations from this
                    // delay, but there is no mixing here, so the queued entry takes over exactly
                    // at the previous entry's end.
                    delay += last.Loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime);
                }
                else
                {
                    delay = last.TrackTime;
                }
            }
            entry.Delay = delay;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            _tracks[trackIndex] = null;
            // Queued entries are dropped with no event of their own, while the Spine runtime
            // raises Dispose for each of them, an event this stub does not have.
            current.next = null;
            RaiseEnd(current);
        }

        /// <summary>Nothing is drawn, so there is no pose to apply.</summary>
        public bool Apply(Skeleton skeleton)
        {
            // The Spine runtime delivers keyed events and Complete while applying, but here Update
            // raises them, so they arrive even if Apply is never called.
            return true;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float d = delta;
                if (entry.Delay > 0f)
                {
                    entry.Delay -= d;
                    if (entry.Delay > 0f)
                    {
                        continue;
                    }
                    d = -entry.Delay;
                    entry.Delay = 0f;
                }
                Advance(entry, d);
                while (entry.next != null && _tracks[i] == entry && entry.TrackTime >= entry.next.Delay)
                {
                    TrackEntry next = entry.next;
                    float over = entry.TrackTime - next.Delay;
                    next.Delay = 0f;
                    SetCurrent(i, next);
                    entry = next;
                    Advance(entry, over);
                }
            }
        }

        /// <summary>The current animation names of the tracks, e.g. "anim_in", or "&lt;none&gt;".</summary>
        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            foreach (TrackEntry entry in _tracks)
            {
                if (entry == null)
                {
                    continue;
                }
                if (buffer.Length > 0)
                {
                    buffer.Append(", ");
                }
                buffer.Append(entry.ToString());
            }
            return buffer.Length == 0 ? "<none>" : buffer.ToString();
        }

        private Animation FindAnimation(string animationName)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            }
            return animation;
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry current = _tracks[trackIndex];
            _tracks[trackIndex] = entry;
            if (current != null)
            {
                if (current.next != entry)
                {
                    current.next = null;
                }
                // The replaced entry ends at once here, while the Spine runtime raises Interrupt
                // at this point and End only after any mix out of that entry has finished; this
                // stub has neither Interrupt nor mixing.
                RaiseEnd(current);
            }
            entry.RaiseStart();
            Start?.Invoke(entry);
        }

        /// <summary>Moves the entry's time on, raising the keyed events it passes and Complete at each end of the animation.</summary>
        private void Advance(TrackEntry entry, float delta)
        {
            float before = entry.advanced ? entry.TrackTime : -1f;
            entry.advanced = true;
            entry.TrackTime += delta;
            float now = entry.TrackTime;
            float duration = entry.Animation.duration;
            if (entry.Loop && duration > 0f)
            {
                int firstCycle = before < 0f ? 0 : (int)Math.Floor(before / duration);
                int lastCycle = (int)Math.Floor(now / duration);
                for (int cycle = firstCycle; cycle <= lastCycle; cycle++)
                {
                    float from = cycle == firstCycle ? (before < 0f ? -1f : before - cycle * duration) : -1f;
                    float to = cycle == lastCycle ? now - cycle * duration : duration;
                    RaiseEvents(entry, from, to);
                    if (cycle < lastCycle)
                    {
                        entry.completed = true;
                        RaiseComplete(entry);
                    }
                }
            }
            else
            {
                RaiseEvents(entry, before, Math.Min(now, duration));
                if (entry.Loop || (!entry.completed && now >= duration))
                {
                    entry.completed = true;
                    RaiseComplete(entry);
                }
            }
        }

        private void RaiseEvents(TrackEntry entry, float after, float upTo)
        {
            foreach (Event e in entry.Animation.events)
            {
                if (e.Time > after && e.Time <= upTo)
                {
                    entry.RaiseEvent(e);
                    Event?.Invoke(entry, e);
                }
            }
        }

        private void RaiseComplete(TrackEntry entry)
        {
            entry.RaiseComplete();
            Complete?.Invoke(entry);
        }

        private void RaiseEnd(TrackEntry entry)
        {
            if (entry.ended)
            {
                return;
            }
            entry.ended = true;
            entry.RaiseEnd();
            End?.Invoke(entry);
        }
    }
}
