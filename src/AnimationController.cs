/*
 * Wraps a legacy Animation component so that its clips play one request at a time, forward or
 * reversed, with queuing, loop counting and reverse-on-reset. Awake collects every AnimationState
 * and adds clip events that call back into OnAnimationFinishedForward and
 * OnAnimationFinishedReverse. Init then drops the states that have no matching ModelAnimation.
 * PlayAnimation decides whether to play a request now, queue it, or reverse the current animation
 * first. The finish events then start the next queued request or count loops. _currentAnimation is
 * the shared state, and null means reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

using UnityEngine;

[PublicAPI]
public class AnimationController : MonoBase
{
    /// <summary>
    /// A state matches a ModelAnimation when its name equals this prefix plus the Id, ignoring
    /// case; Id 7 matches "Animation7".
    /// </summary>
    private const string AnimationNamePrefix = "animation";
    /// <summary>
    /// When true, a request that arrives while any clip is playing is dropped, not queued.
    /// </summary>
    public bool OnlyPlayOneAnimationAtATime = true;
    /// <summary>
    /// Raised when an animation ends with nothing queued: after one pass if it does not loop, or
    /// after NumberOfTimesToPlay loops.
    /// </summary>
    public Action OnAnimationStopped;

    private Animation _animator;
    /// <summary>
    /// Set by ForcePlayAnimation; cleared by ForceResetAnimations and when the reverse of a
    /// forward-reverse animation finishes.
    /// </summary>
    private AnimationRequest _currentAnimation;
    /// <summary>
    /// Counts finish events since the last ForcePlayAnimation and is compared against
    /// NumberOfTimesToPlay.
    /// </summary>
    private int _numberOfTimesPlayed;
    private List<AnimationStateExt> _animationStates = new List<AnimationStateExt>();
    private List<string> _animationNames = new List<string>();
    /// <summary>
    /// First in, first out: index 0 plays next.
    /// </summary>
    private List<AnimationRequest> _queuedAnimations = new List<AnimationRequest>();
    /// <summary>
    /// Runs once when the next reverse finishes and is then cleared; ResetAnimations sets it to
    /// ForceResetAnimations.
    /// </summary>
    private Action _onReverseAnimationFinishedCallback;
    private Action _onForwardAnimationFinishedCallback;

    public List<string> AnimationNames
    {
        get { return _animationNames; }
    }
    
    private void Awake()
    {
        _animator = GetComponentInChildren<Animation>();
        List<AnimationState> animationStates = new List<AnimationState>(_animator.Cast<AnimationState>());
        foreach (AnimationState animState in animationStates)
        {
            AnimationStateExt animStateExt = new AnimationStateExt(animState, _animator);
            // Enable the animation
            animState.enabled = true;
            animState.weight = 1;
            animState.normalizedTime = 0f;
            // Sampling at normalized time 0 with full weight poses the model at the clip's first
            // frame; Stop then leaves nothing playing.
            _animator.Sample();
            _animator.Stop();
            _animationStates.Add(animStateExt);
            // Events at the clip's end and at time 0 call back here when forward or reverse
            // playback finishes. They are added to the shared clip once, for every instance.
            if (animState.clip.events.Any(e => e.functionName == "OnAnimationFinishedForward"))
            {
                // Only the forward name is checked, because both events are always added together
                // below.
                continue;
            }
            AnimationEvent animationEvent = new AnimationEvent
            {
                functionName = "OnAnimationFinishedForward",
                time = animState.length
            };
            animState.clip.AddEvent(animationEvent);

            AnimationEvent reverseAnimationEvent = new AnimationEvent
            {
                functionName = "OnAnimationFinishedReverse",
                time = 0
            };
            animState.clip.AddEvent(reverseAnimationEvent);
        }
    }

    public void Init(IEnumerable<ModelAnimation> modelAnimations)
    {
        //model animations from the backend
        IList<ModelAnimation> animations = modelAnimations as IList<ModelAnimation> ?? modelAnimations.ToList();

        //loop through our animation states, check and see what animations have the same name as the animation state.
        //if it has the same name, then we should give the animation state the model metadata
        //if not, then we should remove that animation state from the list of animation states.
        for (int i = _animationStates.Count - 1; i >= 0; --i)
        {
            // The loop runs from the end, so RemoveAt(i) never shifts an index that has not been
            // visited yet.
            AnimationStateExt animationState = _animationStates[i];
            string stateName = animationState.Name;
            ModelAnimation metaData = null;
            foreach (ModelAnimation animation in animations)
            {
                // The first matching metadata wins, and later duplicates with the same Id are
                // ignored.
                if (!(AnimationNamePrefix + animation.Id).EqualsIgnoreCase(stateName))
                {
                    continue;
                }
                metaData = animation;
                break;
            }
            if (metaData == null)
            {
                _animationStates.RemoveAt(i);
            }
            else
            {
                animationState.SetModelAnimation(metaData);
            }
        }
        foreach (AnimationStateExt animationState in _animationStates)
        {
            // Names follow the filtered state order, so AnimationNames[k] is state number k + 1
            // for PlayAnimation(int).
            _animationNames.Add(animationState.MetaData.DisplayName);
        }
    }
    
    public static AnimationController SetupAnimationController(Transform parentTrans, IEnumerable<ModelAnimation> metaData)
    {
        Animation animation = parentTrans.GetComponentInChildren<Animation>();
        if (animation == null)
        {
            // A hierarchy without an Animation component gets no controller.
            return null;
        }
        // With no default clip and no autoplay, nothing moves until a request arrives.
        animation.playAutomatically = false;
        animation.clip = null;
        /*
         * Don't undo this 
         * It forces the animations to not reset transforms as well
         * With out this some animations will start reseting to a t-pose when they aren't playing
         */
        Transform animTransform = animation.transform;
        Transform animParentTransform = animTransform.parent;
        // Holds the forward direction before the component is added.
        Vector3 originalForward = animTransform.forward;
        Vector3 originalScale = animTransform.localScale;
        // On an active object AddComponent runs Awake at once, and its Sample can move this
        // transform to the clip's first-frame pose; the lines below undo that change on the
        // parent.
        AnimationController animationController = animation.gameObject.AddComponent<AnimationController>();
        // Process the animation Transform onto the newly parent-ed transform
        Vector3 newForward = animTransform.forward;
        Vector3 turnAxis = Vector3.Cross(originalForward, newForward);
        float turnAngle = Vector3.Angle(originalForward, newForward);
        // Turning the parent by the opposite angle about the cross axis brings the forward
        // direction back to where it was.
        animParentTransform.Rotate(turnAxis, -turnAngle);

        Vector3 localNewScale = animTransform.localScale;
        // Only the x axis is compared, and the ratio scales the parent on every axis: an original
        // x of 2 and a new x of 1 doubles the parent's scale.
        float scaleRatio = originalScale.x / localNewScale.x;
        animParentTransform.localScale *= scaleRatio;


        animationController.Init(metaData);
        return animationController;
    }

    /// <summary>
    /// Numbers start at 1, so 1 plays the first state; a number above the count returns without
    /// playing.
    /// </summary>
    public void PlayAnimation(int animationNumber, eAnimateDirection direction = eAnimateDirection.Forward)
    {
        if (animationNumber > _animationStates.Count)
        {
            return;
        }
        PlayAnimation(_animationStates[animationNumber - 1].Name, direction);
    }

    public void PlayAnimation(string animationName, eAnimateDirection direction = eAnimateDirection.Forward)
    {
        // An unknown name throws before any request is made.
        AnimationStateExt animationState = GetAnimation(animationName);
        AnimationRequest animationRequest = new AnimationRequest(animationState, direction);
        PlayAnimation(animationRequest);
    }

    public void PlayAnimation(AnimationRequest animationRequest)
    {
        // Dropped, not queued.
        if (OnlyPlayOneAnimationAtATime && _animator.isPlaying)
        {
            return;
        }
        // With nothing current, or a looping current that has stopped, the request plays at once.
        if (IsAnimationReset())
        {
            ForcePlayAnimation(animationRequest);
            return;
        }

        bool currentAnimationPlaying = _animator.IsPlaying(_currentAnimation.AnimationState.Name);
        bool currentBehavesInReverse = _currentAnimation.AnimationState.IsPlayInReverse;

        if (currentAnimationPlaying)
        {
            if (currentBehavesInReverse)
            {
                // A forward-reverse animation still playing gets its reverse queued ahead of the
                // new request. The order becomes: current finishes, current plays reversed, then
                // the new request plays.
                _queuedAnimations.Add(new AnimationRequest(_currentAnimation.AnimationState, eAnimateDirection.Reverse));
            }

            _queuedAnimations.Add(animationRequest);
        }
        else if (currentBehavesInReverse)
        {
            // A stopped forward-reverse animation is reversed first. Asking for that same
            // animation again is answered by this reverse alone, so it is not queued.
            PlayCurrentAnimationInReverse();

            // _currentAnimation now holds the reverse request, but its state, and so its name, is
            // unchanged.
            if (_currentAnimation.AnimationState.Name != animationRequest.AnimationState.Name)
            {
                _queuedAnimations.Add(animationRequest);
            }
        }
        else
        {
            // A stopped animation that neither loops nor reverses is simply replaced.
            ForcePlayAnimation(animationRequest);
        }
    }

    public void ForcePlayAnimation(string animationName, eAnimateDirection direction = eAnimateDirection.Forward)
    {
        AnimationStateExt animationState = GetAnimation(animationName);
        AnimationRequest animationRequest = new AnimationRequest(animationState, direction);
        ForcePlayAnimation(animationRequest);
    }

    /// <summary>
    /// Skips every check and the queue, replaces the current request and restarts the loop count.
    /// </summary>
    public void ForcePlayAnimation(AnimationRequest animationRequest)
    {
        _currentAnimation = animationRequest;
        _numberOfTimesPlayed = 0;

        if (animationRequest.AnimationDirection == eAnimateDirection.Forward)
        {
            _animator.PlayAnimationForward(_currentAnimation.AnimationState.Name);
        }
        else
        {
            _animator.PlayAnimationReversed(_currentAnimation.AnimationState.Name);
        }
    }

    public void ResetAnimations(bool snapReset = true)
    {
        // Pending requests are dropped in every case, even when nothing is current.
        _queuedAnimations = new List<AnimationRequest>();

        if (_currentAnimation == null)
        {
            return;
        }

        if (IsAnimationReset() || snapReset)
        {
            ForceResetAnimations();
        }
        else
        {
            // The reset is deferred until OnAnimationFinishedReverse fires at time 0 of the
            // reversed clip.
            _onReverseAnimationFinishedCallback = ForceResetAnimations;
            PlayCurrentAnimationInReverse();
        }
    }

    public void ForceResetAnimations()
    {
        if (_currentAnimation == null)
        {
            return;
        }

        _currentAnimation.AnimationState.Reset();
        // Clearing this makes IsAnimationReset true, so the next request plays at once.
        _currentAnimation = null;
    }

    [UsedImplicitly]
    //this is an animation callback method
    private void OnAnimationFinishedForward()
    {
        if (_currentAnimation == null)
        {
            return;
        }
        // The end-of-clip event can also fire while the clip plays reversed; the direction check
        // ignores those events.
        if (_currentAnimation.AnimationDirection == eAnimateDirection.Forward)
        {
            if (_onForwardAnimationFinishedCallback != null)
            {
                // The callback runs before the queue is advanced, and it is cleared after it runs,
                // so it fires once.
                _onForwardAnimationFinishedCallback();
                _onForwardAnimationFinishedCallback = null;
            }
            PlayNextAnimationInQueue();
        }
    }

    [UsedImplicitly]
    //this is an animation callback method
    private void OnAnimationFinishedReverse()
    {
        if (_currentAnimation == null)
        {
            return;
        }
        // Filters out the time-0 event that can fire while the clip plays forward.
        if (_currentAnimation.AnimationDirection == eAnimateDirection.Reverse)
        {
            if (_onReverseAnimationFinishedCallback != null)
            {
                _onReverseAnimationFinishedCallback();
                _onReverseAnimationFinishedCallback = null;
            }
            PlayNextAnimationInQueue();
        }
    }

    private void PlayNextAnimationInQueue()
    {
        // Queued requests take priority over loop counting, which needs a current request (a reset
        // run by the reverse callback clears it).
        if (_queuedAnimations.Count > 0)
        {
            AnimationRequest animationRequest = _queuedAnimations[0];
            _queuedAnimations.RemoveAt(0);
            ForcePlayAnimation(animationRequest);
        }
        else if (_currentAnimation != null)
        {
            _numberOfTimesPlayed++;

            bool finishedPlaying = false;

            // For example, FORWARD with TimesToAnimate 3 loops, and the third finish event stops
            // it; 0 or -1 loops forever and never finishes here.
            if (!_currentAnimation.AnimationState.IsLoopForever && 
                _currentAnimation.AnimationState.IsLooping && 
                _numberOfTimesPlayed >= _currentAnimation.AnimationState.NumberOfTimesToPlay)
            {
                finishedPlaying = true;
                _animator.Stop();
            }

            // A non-looping animation counts as finished on its first finish event.
            if (!_currentAnimation.AnimationState.IsLooping)
            {
                finishedPlaying = true;
            }

            if (!finishedPlaying)
            {
                return;
            }
            if (_currentAnimation.AnimationDirection == eAnimateDirection.Reverse && _currentAnimation.AnimationState.IsPlayInReverse)
            {
                // Only the reverse of a forward-reverse animation clears the current request; a
                // forward run stays current until reset.
                _currentAnimation = null;
            }

            if (OnAnimationStopped != null)
            {
                OnAnimationStopped();
            }
        }
    }

    private AnimationStateExt GetAnimation(string animationName)
    {
        foreach (AnimationStateExt animationState in _animationStates)
        {
            // Names are compared exactly and case-sensitively, and the first match is returned.
            if (animationState.Name == animationName)
            {
                return animationState;
            }
        }
        throw new ArgumentException("No animation named '" + animationName + "'", "animationName");
    }

    private void PlayCurrentAnimationInReverse()
    {
        // Needs a current request; it is called only on paths where one exists.
        ForcePlayAnimation(_currentAnimation.AnimationState.Name, eAnimateDirection.Reverse);
    }

    private bool IsAnimationReset()
    {
        // A non-looping animation that has ended stays current, so it does not count as reset.
        return _currentAnimation == null || (_currentAnimation.AnimationState.IsLooping && !_animator.IsPlaying(_currentAnimation.AnimationState.Name));
    }

    /// <summary>
    /// Pairs a Unity AnimationState with its ModelAnimation. The behaviour properties read
    /// _metaData, so they need SetModelAnimation first.
    /// </summary>
    public class AnimationStateExt
    {
        public AnimationState State;
        private Animation _animator;
        private ModelAnimation _metaData;

        public AnimationStateExt(AnimationState animationState, Animation animation)
        {
            Init(animationState, animation);
        }

        public AnimationStateExt(AnimationState animationState, Animation animation, ModelAnimation metaData)
        {
            Init(animationState, animation);
            SetModelAnimation(metaData);
        }

        public string Name { get { return State.name; } }
        public bool IsPlayInReverse { get { return _metaData.AnimateBehavior == ModelAnimation.eBehaviour.FORWARD_REVERSE; } }
        /// <summary>
        /// Looping requires FORWARD behaviour with TimesToAnimate above 1, or looping forever.
        /// </summary>
        public bool IsLooping { get { return _metaData.AnimateBehavior == ModelAnimation.eBehaviour.FORWARD && (_metaData.TimesToAnimate > 1 || IsLoopForever); } }
        /// <summary>
        /// FORWARD behaviour with TimesToAnimate 0 or -1 loops until the animation is reset.
        /// </summary>
        public bool IsLoopForever { get { return _metaData.AnimateBehavior == ModelAnimation.eBehaviour.FORWARD && (_metaData.TimesToAnimate == 0 || _metaData.TimesToAnimate == -1); } }
        public int NumberOfTimesToPlay { get { return _metaData.TimesToAnimate; } }
        public ModelAnimation MetaData { get { return _metaData; } }

        public void Reset()
        {
            _animator.Reset(Name);
        }

        public void SetModelAnimation(ModelAnimation metaData)
        {
            _metaData = metaData;
            // Only looping states get WrapMode.Loop; the wrap mode of other states is left as it
            // was.
            if (IsLooping)
            {
                State.wrapMode = WrapMode.Loop;
            }
        }

        private void Init(AnimationState animationState, Animation animation)
        {
            State = animationState;
            _animator = animation;
        }
    }

    public class AnimationRequest
    {
        public AnimationStateExt AnimationState;
        public eAnimateDirection AnimationDirection;

        /// <summary>
        /// Without a direction the request defaults to Forward, the enum's first member.
        /// </summary>
        public AnimationRequest(AnimationStateExt animationState)
        {
            AnimationState = animationState;
        }

        public AnimationRequest(AnimationStateExt animationState, eAnimateDirection direction)
        {
            AnimationState = animationState;
            AnimationDirection = direction;
        }
    }

    public enum eAnimateDirection
    {
        Forward,
        Reverse
    }
}
