/*
 * Plays a character's legacy Animation clips from a state enum and its horizontal velocity. Clips
 * sit in an array indexed by enum value, built and registered in Awake, where the run clip's speed
 * is also scaled. Each Update first plays any queued state once nothing is playing. Otherwise it
 * picks Running or Idle from speed and parenting, then re-crossfades if the playing name differs
 * from the stored state's clip.
 */
using System.Collections.Generic;
using Fragment;
using Fragment.Utility;
using UnityEngine;

public class FiremanAnimator : MonoBehaviour, IObjectCarrierAnimator
{
    public enum AnimatedState
    {
        Idle = 0,
        Moving = 1,
        Running = 2,
        PickingUp = 3,
        Placing = 4,
        Examining = 5,
        Triaging = 6,
        ExtractingVictimFromVehicle = 7,
        UsingTool = 8,
    }

    public Animation targetAnimationComponent;
    public float speedThreshold = 0.25f;
    /// <summary>
    /// Squared threshold, so speed checks compare sqrMagnitude without a square root; the default
    /// 0.25 gives 0.0625.
    /// </summary>
    float _sqrSpeedThreshold;

    public AnimationClip idleAnimation;
    public AnimationClip movingAnimation;
    public AnimationClip runAnimation;
    public AnimationClip pickUpAnimation;
    public AnimationClip placeAnimation;
    public AnimationClip examineAnimation;
    public AnimationClip triageAnimation;
    public AnimationClip extractVictimAnimation;
    public AnimationClip useToolAnimation;

    // All the clips need to be created manually into array,
    // otherwise MissingReferenceException happens.
    private AnimationClip[] _clips;

    /// <summary>
    /// States waiting to play in order; Update takes one per frame, only when the Animation
    /// component has stopped.
    /// </summary>
    List<AnimatedState> queueList = new List<AnimatedState>();
    /// <summary>
    /// Name last handed to a crossfade, compared in Update against the clip for the stored state.
    /// </summary>
    string _currentAnimationName = string.Empty;
    private AnimatedState _prevAnimatedState;
    private AnimatedState _animatedState;

    void CrossfadeTo(string animationName, float fadeLength = 0.15f)
    {
        _currentAnimationName = animationName;
        targetAnimationComponent.CrossFade(animationName, fadeLength, PlayMode.StopAll);
    }

    void CrossfadeToQueued(string animationName)
    {
        _currentAnimationName = animationName;
        targetAnimationComponent.CrossFadeQueued(animationName);
    }

    public AnimatedState CurrentState
    {
        get { return _animatedState; }
        set
        {
            // Stores the previous state first, which MoveOrIdle uses for its fade length. Idle and
            // Moving both go through MoveOrIdle, so the clip they play depends on velocity, not on
            // which of the two was asked for.
            _prevAnimatedState = _animatedState;
            _animatedState = value;

            if (_animatedState == AnimatedState.Idle || _animatedState == AnimatedState.Moving)
            {
                MoveOrIdle();
            }
            else
            {
                CrossfadeTo(GetAnimationNameForState(_animatedState), 0.15f);
            }
        }
    }

    public void PlayQueued(AnimatedState state)
    {
        queueList.Add(state);
    }


    public IVelocitySource VelocitySource { get; set; }

    private Vector3 Velocity
    {
        get
        {
            if (VelocitySource == null) { return Vector3.zero; }
            return VelocitySource.Velocity;
        }
    }

    string GetAnimationNameForState(AnimatedState state)
    {
        AnimationClip clip = GetAnimationClip(state);
        if (clip == null) { return string.Empty; }
        return clip.name;
    }

    void Awake()
    {
        CreateClipArray();
        InitializeAnimationComponent();

        _sqrSpeedThreshold = speedThreshold * speedThreshold;
    }

    private void InitializeAnimationComponent()
    {
        if (targetAnimationComponent == null)
        {
            // Falls back to the object's own Animation component, then to adding a new one.
            targetAnimationComponent = animation;
			if (targetAnimationComponent == null) 
			{
				targetAnimationComponent = gameObject.AddComponent<Animation>();
			}
        }

        foreach (AnimationClip clip in _clips)
        {
            if (clip == null) { continue; }
            targetAnimationComponent.AddClip(clip, clip.name);
        }

            // With s the starting strength and u the stored unitStr value, this is 0.4 * (1 -
            // 1/(1+u)) for nonzero s; u = 0 gives a run speed of 0.6 and u = 1 gives 0.8, capped
            // at 1 below.
            var runSpeed = (1f - IxberioStatics.firefighterStrenghtStart / (IxberioStatics.firefighterStrenghtStart * (1f + CurrencyUtility.GetFloat("unitStr", 0f)))) * 0.4f;
            
            runSpeed = 0.6f + runSpeed;
            if(runSpeed > 1)
            {
                runSpeed = 1f;
            }

            foreach (AnimationState animationState in targetAnimationComponent)
            {
                if (runAnimation != null && animationState.name == runAnimation.name)
                {
                    animationState.speed = runSpeed;
                }
            }
    }

    private void CreateClipArray()
    {
        // Order must match the AnimatedState values 0 to 8, since GetAnimationClip indexes this
        // array with the cast enum.
        _clips = new[]
        {
            idleAnimation,
            movingAnimation,
            runAnimation,
            pickUpAnimation,
            placeAnimation,
            examineAnimation,
            triageAnimation,
            extractVictimAnimation,
            useToolAnimation
        };
    }

    void Start()
    {
        MoveOrIdle();
        FindVelocitySource();
    }

    void FindVelocitySource()
    {
        if (VelocitySource != null) { return; }
        VelocitySource = GetComponent(typeof (IVelocitySource)) as IVelocitySource;
    }

    AnimationClip GetAnimationClip(AnimatedState state)
    {
        return _clips[(int) state];
    }

    public void SetStateWithPoint(AnimatedState state, Transform point)
    {
        // Writes the field directly, skipping the setter: the previous state is not recorded and
        // Idle or Moving play their own clip instead of the velocity-based choice.
        _animatedState = state;

        CrossFadeWithPoint(GetAnimationNameForState(CurrentState), 0.15f, PlayMode.StopAll, point);
    }

    private void CrossFadeWithPoint(string animationName, float fadeLength, PlayMode playMode, Transform animationPoint)
    {

        CrossfadeTo(animationName, fadeLength);
       
    }

    void Update()
    {
        // A queued state wins for this frame and skips the velocity checks below.
        if (queueList.Count > 0 && !targetAnimationComponent.isPlaying)
        {
            CurrentState = queueList[0];
            queueList.RemoveAt(0);
            return;
        }


        // Vertical speed is ignored, so rising or falling does not count as movement.
        Vector3 flatVelocity = new Vector3(Velocity.x, 0, Velocity.z);
        float sqrMagnitude = flatVelocity.sqrMagnitude;
        
        // Fast movement switches to Running only when unparented and to Idle while parented;
        // Examining and ExtractingVictimFromVehicle are left alone.
        if (sqrMagnitude > _sqrSpeedThreshold && CurrentState!=AnimatedState.Examining&& CurrentState != AnimatedState.ExtractingVictimFromVehicle)
        {
            if (transform.parent == null)
            {
                CurrentState = AnimatedState.Running;
            }
            else
            {
                CurrentState = AnimatedState.Idle;
            }
            
        }
        else if(CurrentState == AnimatedState.Running)
        {
            CurrentState = AnimatedState.Idle;
        }

        if (_currentAnimationName != GetAnimationNameForState(_animatedState))
        {
            CrossfadeTo(GetAnimationNameForState(_animatedState), 0.15f);
        }
    }

    void MoveOrIdle()
    {
        Vector3 flatVelocity = new Vector3(Velocity.x, 0, Velocity.z);
        float sqrMagnitude = flatVelocity.sqrMagnitude;

        if (sqrMagnitude > _sqrSpeedThreshold)
        {
            CrossfadeTo(GetAnimationNameForState(AnimatedState.Moving), 0.15f);
        }
        else
        {
            // Idle fades in over 0.25 s after Moving and over 1 s from any other state.
            var transitionLength = _prevAnimatedState == AnimatedState.Moving ? 0.25f : 1f;
            CrossfadeTo(GetAnimationNameForState(AnimatedState.Idle), transitionLength);
        }
    }


    public float GetAnimationLength(AnimatedState state)
    {
        AnimationClip clip = GetAnimationClip(state);
        if (clip == null)
        {
            return 0f;
        }
        return clip.length;
    }


    public float GetAnimationLength(string animationName)
    {
        if (animationName.Length > 0)
        {
            return targetAnimationComponent[animationName].length;
        }
        else
            return 0f;
    }

    public void SetAnimationForState(AnimatedState state, AnimationClip clip)
    {
        // A null clip is ignored; otherwise it replaces the slot and is added to the component,
        // and the current state replays with it.
        if (clip == null) { return; }
        _clips[(int) state] = clip;
        targetAnimationComponent.AddClip(clip, clip.name);

        if (state == CurrentState)
        {
            CrossfadeTo(GetAnimationNameForState(state), 0.15f);
        }
    }

    public AnimationClip IdleAnimation
    {
        get { return GetAnimationClip(AnimatedState.Idle); }
        set { SetAnimationForState(AnimatedState.Idle, value); }
    }

    public AnimationClip MoveAnimation
    {
        get { return GetAnimationClip(AnimatedState.Running); }
        set { SetAnimationForState(AnimatedState.Running, value); }
    }

    public void ResetAnimations()
    {
        // Rebuilds the array from the inspector fields, dropping clips set through
        // SetAnimationForState from the lookup.
        CreateClipArray();
        CrossfadeTo(GetAnimationNameForState(CurrentState), 0.15f);
    }

}
