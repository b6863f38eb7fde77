// Stand-in for Animancer: named states with a duration; Play/TryPlay return the state, whose NormalizedTime
// advances with Speed each frame and whose Events (normalized time + callback) fire as it passes them;
// a ClipTransition names its clip and carries events wired in the inspector (persistent UnityEvents).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Animancer
{
    public enum FadeMode { FixedSpeed, FixedDuration, FromStart, NormalizedSpeed, NormalizedDuration, NormalizedFromStart }

    public class AnimancerEvent
    {
        public float normalizedTime;
        public Action callback;
        internal bool fired;

        public class Sequence
        {
            internal List<AnimancerEvent> events = new List<AnimancerEvent>();
            public void Add(float normalizedTime, Action callback) => events.Add(new AnimancerEvent { normalizedTime = normalizedTime, callback = callback });
        }
    }

    public class AnimancerState
    {
        internal AnimationClip clip;
        public float Speed = 1;
        public float NormalizedTime;
        public AnimancerEvent.Sequence Events = new AnimancerEvent.Sequence();
        public float Length => clip.length;
        public float Duration => Length / Math.Max(Math.Abs(Speed), 1e-6f);
        public string Name => clip.name;
    }

    [Serializable]
    public class ClipTransition
    {
        public AnimationClip Clip;
        public float[] EventTimes = new float[0];
        public UnityEvent[] EventCallbacks = new UnityEvent[0];
        public string Name => Clip.name;
    }

    public class AnimancerComponent : Behaviour
    {
        Dictionary<AnimationClip, AnimancerState> states = new Dictionary<AnimationClip, AnimancerState>();
        public AnimancerState CurrentState { get; private set; }

        protected AnimancerState Play(AnimationClip clip, bool fromStart)
        {
            if (!states.TryGetValue(clip, out var s)) states[clip] = s = new AnimancerState { clip = clip };
            if (fromStart || CurrentState != s)
            {
                s.NormalizedTime = 0;
                s.Speed = 1;
                s.Events = new AnimancerEvent.Sequence();
            }
            CurrentState = s;
            return s;
        }

        public AnimancerState Play(ClipTransition transition)
        {
            var s = Play(transition.Clip, true);
            for (int i = 0; i < transition.EventTimes.Length; i++)
                s.Events.Add(transition.EventTimes[i], transition.EventCallbacks[i].Invoke);
            return s;
        }

        internal override void EngineTick(float dt)
        {
            var s = CurrentState;
            if (s == null) return;
            s.NormalizedTime += dt * s.Speed / Math.Max(s.Length, 1e-6f);
            foreach (var e in s.Events.events.ToList())
            {
                if (e.fired || e.normalizedTime > s.NormalizedTime) continue;
                e.fired = true;
                e.callback?.Invoke();
                if (CurrentState != s) return;
            }
            if (s.clip.isLooping && s.NormalizedTime >= 1)
            {
                s.NormalizedTime -= 1;
                foreach (var e in s.Events.events) e.fired = false;
            }
        }
    }

    public class NamedAnimancerComponent : AnimancerComponent
    {
        public List<AnimationClip> Animations = new List<AnimationClip>();

        public AnimancerState TryPlay(string name, float fadeDuration = 0.25f, FadeMode mode = FadeMode.FixedSpeed)
        {
            var clip = Animations.FirstOrDefault(c => c.name == name);
            // The fade duration is ignored, so the new state takes over at once in this stub,
            // unlike Animancer, which cross-fades over fadeDuration.
            return clip == null ? null : Play(clip, mode == FadeMode.FromStart || mode == FadeMode.NormalizedFromStart);
        }
    }
}
