// Stand-in for the Spine Unity runtime (spine-unity): SkeletonDataAsset and the UI SkeletonGraphic, whose AnimationState moves on by the scaled frame time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// Skeleton data. No skeleton file is read: an asset may list its animations (name, duration in seconds, keyed
    /// events) and skins; with none listed, any name asked for exists (animations last
    /// SkeletonData.DefaultAnimationDuration) and one animation named "animation" is there from the start.
    /// </summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
        }

        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration;
            public List<EventInfo> events = new List<EventInfo>();
        }

        public List<AnimationInfo> animations = new List<AnimationInfo>();
        public List<string> skins = new List<string>();

        private SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                _skeletonData = Build(animations, skins);
                _skeletonData.Name = name;
            }
            return _skeletonData;
        }

        internal static SkeletonData Build(List<AnimationInfo> animations, List<string> skins)
        {
            SkeletonData data = new SkeletonData();
            if (animations != null && animations.Count > 0)
            {
                data.openAnimations = false;
                foreach (AnimationInfo info in animations)
                {
                    Animation animation = new Animation(info.name, info.duration);
                    if (info.events != null)
                    {
                        foreach (EventInfo e in info.events)
                        {
                            animation.events.Add(new Event(e.time, new EventData(e.name)));
                        }
                        animation.events.Sort((a, b) => a.Time.CompareTo(b.Time));
                    }
                    data.Animations.Add(animation);
                }
            }
            else
            {
                data.FindAnimation("animation");
            }
            if (skins != null && skins.Count > 0)
            {
                data.openSkins = false;
                foreach (string skin in skins)
                {
                    data.Skins.Add(new Skin(skin));
                }
            }
            data.DefaultSkin = data.FindSkin("default") ?? (data.Skins.Count > 0 ? data.Skins.Items[0] : null);
            return data;
        }
    }

    /// <summary>A skeleton drawn in the UI. It is set up on first use (or Initialize) and ticks in Update.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        private Skeleton _skeleton;
        private AnimationState _state;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return _skeleton;
            }
        }

        public SkeletonData SkeletonData => Skeleton.Data;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        /// <summary>Builds the skeleton and a fresh AnimationState (dropping the old one's handlers when overwrite is set).</summary>
        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : SkeletonDataAsset.Build(null, null);
            _skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
            {
                _skeleton.SetSkin(data.FindSkin(initialSkinName));
            }
            _state = new AnimationState(new AnimationStateData(data));
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                _state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        public virtual void Update()
        {
            if (_state == null)
            {
                return;
            }
            _state.Update(Time.deltaTime * timeScale);
        }
    }
}
