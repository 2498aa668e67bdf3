// Stand-in for the Spine Unity runtime (Spine.Unity): skeleton components whose AnimationState is advanced by their
// Update in the player loop; the skeleton data asset lists its animations (name, length, event times) as data.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration = 1f;
            public float[] events;
        }

        /// <summary>The skeleton's animations in order; names missing here play as 1 s placeholders.</summary>
        public List<AnimationInfo> animations = new List<AnimationInfo>();
        SkeletonData data;

        /// <summary>
        /// quiet is ignored, and the data is built from the animations list rather than parsed from
        /// the skeleton's exported file as in Spine.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (data != null) return data;
            data = new SkeletonData();
            foreach (var a in animations) data.Animations.Add(new Animation(a.name, a.duration, a.events));
            return data;
        }

        public AnimationStateData GetAnimationStateData() => new AnimationStateData(GetSkeletonData(false));
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        /// <summary>
        /// An unset asset is replaced by a new empty one, so callers never get null; Spine's
        /// property returns the field as it is.
        /// </summary>
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset != null ? skeletonDataAsset : skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
    }

    public class SkeletonAnimation : SkeletonRenderer, IAnimationStateComponent
    {
        public bool loop;
        [SerializeField] private string _animationName;
        readonly AnimationState m_State = new AnimationState(null);

        public AnimationState state
        {
            get
            {
                m_State.Data ??= SkeletonDataAsset.GetAnimationStateData();
                return m_State;
            }
        }

        public AnimationState AnimationState => state;

        /// <summary>Setting a new name starts it on track 0 with the current `loop`.</summary>
        public string AnimationName
        {
            get => state.GetCurrent(0)?.Animation.Name;
            set
            {
                if (value == _animationName && state.GetCurrent(0) != null) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTracks();
                else state.SetAnimation(0, value, loop);
            }
        }

        void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName) && state.GetCurrent(0) == null) state.SetAnimation(0, _animationName, loop);
        }

        /// <summary>
        /// Only the animation state advances; Spine's SkeletonAnimation also applies the state to
        /// the skeleton each frame.
        /// </summary>
        void Update() => state.Update(Time.deltaTime);
    }

    public class SkeletonGraphic : MaskableGraphic, IAnimationStateComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        readonly AnimationState m_State = new AnimationState(null);

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset != null ? skeletonDataAsset : skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();

        public AnimationState AnimationState
        {
            get
            {
                if (m_State.Data == null) Initialize(false);
                return m_State;
            }
        }

        /// <summary>Builds the state from the data asset and starts `startingAnimation`; `overwrite` rebuilds it.</summary>
        public void Initialize(bool overwrite)
        {
            if (m_State.Data != null && !overwrite) return;
            m_State.Data = SkeletonDataAsset.GetAnimationStateData();
            m_State.ClearTracks();
            if (!string.IsNullOrEmpty(startingAnimation)) m_State.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
