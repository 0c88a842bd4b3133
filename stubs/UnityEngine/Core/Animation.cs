// Stand-in for Unity's legacy Animation: clips with lengths and events, states whose time advances
// each frame by deltaTime * speed, wrap modes, and AnimationEvents sent to the object's scripts when
// playback crosses their time (forwards or backwards). Nothing is posed; only time and events run.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent()
        {
            functionName = "";
            stringParameter = "";
            messageOptions = SendMessageOptions.RequireReceiver;
        }

        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get; internal set; }
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        public AnimationClip()
        {
            frameRate = 60f;
            // A new clip starts as legacy here, while in Unity a clip made with new
            // AnimationClip() is not legacy until legacy is set to true.
            legacy = true;
        }

        public float length { get; internal set; }
        public float frameRate { get; set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set
            {
                _events.Clear();
                if (value != null) { _events.AddRange(value); }
                _events.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        internal List<AnimationEvent> EventList { get { return _events; } }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) { throw new ArgumentNullException("evt"); }
            _events.Add(evt);
            _events.Sort((a, b) => a.time.CompareTo(b.time));
        }

        internal override Object CloneAsset()
        {
            AnimationClip copy = new AnimationClip();
            copy.length = length;
            copy.frameRate = frameRate;
            copy.legacy = legacy;
            copy.wrapMode = wrapMode;
            copy.localBounds = localBounds;
            copy._events.AddRange(_events);
            return copy;
        }
    }

    public class TrackedReference
    {
    }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation _animation;
        internal AnimationClip _clip;
        internal string _name;
        internal float _time;
        internal bool _enabled;
        internal bool _fresh;

        internal AnimationState()
        {
            speed = 1f;
            weight = 0f;
            wrapMode = WrapMode.Default;
        }

        public string name { get { return _name; } set { _name = value; } }
        public AnimationClip clip { get { return _clip; } }
        public float length { get { return _clip == null ? 0f : _clip.length; } }
        public float speed { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value && !_enabled) { _fresh = true; }
                _enabled = value;
            }
        }

        public float time
        {
            get { return _time; }
            set
            {
                _time = value;
                _fresh = true;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? _time / length : 0f; }
            set { time = value * length; }
        }

        internal WrapMode EffectiveWrapMode
        {
            get
            {
                if (wrapMode != WrapMode.Default) { return wrapMode; }
                if (_clip != null && _clip.wrapMode != WrapMode.Default) { return _clip.wrapMode; }
                if (_animation != null && _animation.wrapMode != WrapMode.Default) { return _animation.wrapMode; }
                return WrapMode.Once;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> _states = new List<AnimationState>();
        [NoCopy] internal bool _autoPlayDone;

        public Animation()
        {
            playAutomatically = true;
            wrapMode = WrapMode.Default;
        }

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; }
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _states)
                {
                    if (state._enabled) { return true; }
                }
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in _states)
                {
                    if (state._name == name) { return state; }
                }
                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(_states).GetEnumerator();
        }

        public int GetClipCount() { return _states.Count; }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { throw new NullReferenceException("clip is null"); }
            RemoveClip(newName);
            AnimationState state = new AnimationState();
            state._animation = this;
            state._clip = clip;
            state._name = newName;
            _states.Add(state);
        }

        /// <summary>
        /// The frame range is ignored and the whole clip is added under newName, whereas Unity adds
        /// only frames firstFrame to lastFrame of it; addLoopFrame is ignored as well, where Unity
        /// can append a loop frame.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(string clipName)
        {
            _states.RemoveAll(s => s._name == clipName);
        }

        public void RemoveClip(AnimationClip clip)
        {
            _states.RemoveAll(s => s._clip == clip);
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state._enabled;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (clip == null) { return false; }
            AnimationState state = null;
            foreach (AnimationState s in _states)
            {
                if (s._clip == clip) { state = s; }
            }
            if (state == null)
            {
                AddClip(clip, clip.name);
                state = this[clip.name];
            }
            return Play(state._name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The AnimationState '" + animation + "' could not be played because it couldn't be found!");
                return false;
            }
            if (!isActiveAndEnabled) { return false; }
            foreach (AnimationState other in _states)
            {
                if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer)) { StopState(other); }
            }
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        /// <summary>
        /// fadeLength is ignored here: the state is enabled and takes targetWeight at once, whereas
        /// Unity moves the weight towards targetWeight over fadeLength seconds; as in Unity, no
        /// other state is stopped.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null) { return; }
            state.enabled = true;
            state.weight = targetWeight;
        }

        public void Stop()
        {
            foreach (AnimationState state in _states) { StopState(state); }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null) { StopState(state); }
        }

        private static void StopState(AnimationState state)
        {
            state._enabled = false;
            state._time = 0f;
            state._fresh = false;
        }

        // Poses the object at the states' current times; nothing is drawn, so nothing changes.
        public void Sample()
        {
        }

        // One frame of playback, called by the engine after Update.
        internal void Advance()
        {
            if (!_autoPlayDone)
            {
                _autoPlayDone = true;
                if (playAutomatically && clip != null && !isPlaying) { Play(); }
            }
            float dt = Time.deltaTime;
            foreach (AnimationState state in _states.ToArray())
            {
                if (!state._enabled || state._clip == null || _destroyed) { continue; }
                AdvanceState(state, dt);
            }
        }

        private void AdvanceState(AnimationState state, float dt)
        {
            float length = state.length;
            float previous = state._time;
            float next = previous + dt * state.speed;
            bool includeStart = state._fresh;
            state._fresh = false;
            WrapMode mode = state.EffectiveWrapMode;
            List<AnimationEvent> fire = new List<AnimationEvent>();
            if (state.speed > 0f)
            {
                if (next >= length - 0.0001f)
                {
                    Collect(state, previous, length, includeStart, true, fire);
                    if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                    {
                        float wrapped = length > 0f ? Mathf.Repeat(Mathf.Max(0f, next - length), length) : 0f;
                        state._time = wrapped;
                        Collect(state, 0f, wrapped, true, true, fire);
                    }
                    else if (mode == WrapMode.ClampForever)
                    {
                        state._time = length;
                    }
                    else
                    {
                        state._enabled = false;
                        state._time = 0f;
                    }
                }
                else
                {
                    state._time = next;
                    Collect(state, previous, next, includeStart, true, fire);
                }
            }
            else if (state.speed < 0f)
            {
                if (next <= 0.0001f)
                {
                    CollectDescending(state, 0f, previous, true, includeStart, fire);
                    if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                    {
                        float wrapped = length > 0f ? length - Mathf.Repeat(Mathf.Max(0f, -next), length) : 0f;
                        state._time = wrapped;
                        CollectDescending(state, wrapped, length, true, true, fire);
                    }
                    else if (mode == WrapMode.ClampForever)
                    {
                        state._time = 0f;
                    }
                    else
                    {
                        state._enabled = false;
                        state._time = 0f;
                    }
                }
                else
                {
                    state._time = next;
                    CollectDescending(state, next, previous, true, includeStart, fire);
                }
            }
            foreach (AnimationEvent e in fire)
            {
                if (_destroyed || _gameObject == null) { return; }
                e.animationState = state;
                if (!Messages.Send(_gameObject, e.functionName, e) && e.messageOptions == SendMessageOptions.RequireReceiver)
                {
                    Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + state._name + "' has no receiver! Are you missing a component?");
                }
            }
        }

        private static void CollectDescending(AnimationState state, float from, float to, bool includeFrom, bool includeTo, List<AnimationEvent> result)
        {
            List<AnimationEvent> range = new List<AnimationEvent>();
            Collect(state, from, to, includeFrom, includeTo, range);
            range.Reverse();
            foreach (AnimationEvent e in range)
            {
                if (!result.Contains(e)) { result.Add(e); }
            }
        }

        // Events with from < t < to, plus the ends when asked to include them.
        private static void Collect(AnimationState state, float from, float to, bool includeFrom, bool includeTo, List<AnimationEvent> result)
        {
            foreach (AnimationEvent e in state._clip.EventList)
            {
                float t = e.time;
                bool after = includeFrom ? t >= from : t > from;
                bool before = includeTo ? t <= to : t < to;
                if (after && before && !result.Contains(e)) { result.Add(e); }
            }
        }
    }
}
