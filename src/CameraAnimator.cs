using System;
using Evrerel.MathLib;
using UnityEngine;

/// <summary>
/// Animated value container.
/// Used to set amimation flow easely, with start and end values.
/// </summary>
public struct AnimatedValue<T>
{
    /// <summary>
    /// This is a struct, so animators must mutate it in place through fields or ref parameters; a
    /// copy leaves the animator's value untouched.
    /// </summary>
    public T Current;
    public T Start;
    public T End;
    public bool IsLogarithmic;

    /// <summary>
    /// Setups animated value for animation: Start is set to the current value and End to the target.
    /// </summary>
    /// <param name="target">Target value for the animation.</param>
    public void StartAnimation(T target)
    {
        Start = Current;
        End = target;
    }

    /// <summary>
    /// Stops current animation by setting Current to the specified tartget.
    /// </summary>
    /// <param name="target"></param>
    public void Restart(T target)
    {
        // End is kept, so the animation resumes toward the old End starting from target.
        Start = target;
        Current = target;
    }

    /// <summary>
    /// Don't change current target; set Start to current value. Used to reset animation when it is restarted.
    /// Current value is kept, but animation is recalculated to start from the current value.
    /// </summary>
    public void Restart()
    {
        Start = Current;
    }

    /// <summary>
    /// Reads and writes Current, not End.
    /// </summary>
    public T Target
    {
        get { return Current; }
        set { Current = value; }
    }
}

public struct AnimationTimeErmit
{
    public float Start;
    public float End;
    public float New;
    public float StartDT;//slow down point
    public float Delay;//first Delay tm will be empty
    public float Tm;//first Delay + real tim 
    public float EndTm;//realy removing element by animate
    public float EndDTm;//showing element start
    public AnimationTimeErmit(float delay, float tm, float endTm, float endDTm)
    {
        this.Start = this.End = 0;
        New = 0;
        StartDT = 0;
        this.Delay = delay;
        this.Tm = tm;
        this.EndTm = endTm;
        this.EndDTm = endDTm;
    }
    /// <summary>
    /// Active whenever Start differs from End. Reset clears only Start and End and leaves New as it
    /// was.
    /// </summary>
    public bool IsActive()
    {
        return Start != End;
    }

    public bool IsUpdated()
    {
        return New != 0;
    }

    public void Reset()
    {
        Start = End = 0;
    }
}

public class CameraAnimator
{
    /// <summary>
    /// -1 means no animation is running; Pending and AnimationStep test for it.
    /// </summary>
    private float _animationStartTime = -1;
    private float _animationCurrentTime = -1;

    /// <summary>
    /// Measured in seconds, because it is compared against Time.time differences.
    /// </summary>
    public float AnimationTime = 1.0f;
    public delegate void OnStopAnimationDelegate();
    public OnStopAnimationDelegate OnStopAnimation;

    public CameraAnimator(SolarSystem ss)
    {
        _ss = ss;
        CameraManager = ss.SolarCameraManager;
    }

    public CameraManager CameraManager
    {
        get;
        private set;
    }

    public void OnDestroy()
    {
        _ss = null;
        CameraManager = null;
    }

    ~CameraAnimator()
    {
    }

    /// <summary>
    /// This method takes current state and sets it to the animator. It is used for initial animator setup.
    /// </summary>
    public void SetCurrentFrame()
    {
        Alpha = CameraManager.Alpha;
        Theta = CameraManager.Theta;
        Distance = CameraManager.Distance;
        // Requires a selected planet.
        Aim = _ss.SelectedPlanet.LastPosition;
        Rotation = CameraManager.MainRotation;
        TotalMultiplier = _ss.TotalMultiplier;
        CameraUp = CameraManager.MainUp;
        CameraUpQuaternion = Quaternion.identity;
    }

    /// <summary>
    /// Setups animator with new target values and starts animation updating.
    /// You can set proper lookAtAim (true, when the target aim is simular object) and fastRotation arguments, 
    /// if you want to speed up the animation.
    /// </summary>
    public void StartAnimation(float alphaTarget, float thetaTarget, float distanceTarget, Vector3 aimTarget,
                               float totalMultiplierTarget, Vector3 cameraUpTarget, bool lookAtAim, bool fastRotation)
    {
        // Taking the live state first makes every animation begin where the camera is now.
        SetCurrentFrame();
        FastRotation = fastRotation;

        //For rotation decrease animation time turn to some nearest alpha angle (our normal alpha is revolving in range -180 < alpha < 180)
        alphaTarget = Mathfx.FindNearestAngle(_alpha.Current, alphaTarget);

        _alpha.StartAnimation(alphaTarget);
        _theta.StartAnimation(thetaTarget);
        _distance.StartAnimation(distanceTarget);
        // Every start forces logarithmic distance, so SetDistanceLn(false) only takes effect if
        // called after StartAnimation.
        _distance.IsLogarithmic = true;
        _aim.StartAnimation(aimTarget);
        _rotation.StartAnimation(Quaternion.LookRotation(SolarSystem.LookAtCenter(alphaTarget, thetaTarget), cameraUpTarget));
        _totalMultiplier.StartAnimation(totalMultiplierTarget);
        _cameraUp.StartAnimation(cameraUpTarget);
        // Stored as the rotation from the current up to the target up; the animation step applies
        // it to _cameraUp.Start.
        _cameraUpQuaternion.StartAnimation(Quaternion.FromToRotation(CameraUp, cameraUpTarget));

        // Both times are equal until a restart, so coef and progress move together.
        _animationStartTime = Time.time;
        _animationCurrentTime = Time.time;

        _lookAtCenter = lookAtAim;
        _coef = 0;
    }

    /// <summary>
    /// Smoothly navigates animation to new target, without abrupt interruption since its current state. 
    /// This happens when user draggs screen, while animation is in flow: actual property values are taken 
    /// and animation is started anew to the targets.
    /// </summary>
    public void RestartAnimation()
    {
        // _animationStartTime is left untouched, so a restart does not extend the total duration;
        // the remaining time shrinks instead.
        _alpha.Restart(CameraManager.Alpha);
        _theta.Restart(CameraManager.Theta);
        _distance.Restart(CameraManager.Distance);
        _aim.Restart(_ss.SelectedPlanet.LastPosition);
        _rotation.Restart(CameraManager.MainRotation);
        _totalMultiplier.Restart();
        _cameraUpQuaternion.Restart();
        _animationCurrentTime = Time.time;
    }

    /// <summary>
    /// Only animation of Distance property is exponental, but in case when we don't need that effect 
    /// (when navigation between close objects), we set false in this property.
    /// </summary>
    public void SetDistanceLn(bool val)
    {
        _distance.IsLogarithmic = val;
    }

    #region Animate properties

    private void AnimateProp(ref AnimatedValue<float> prop, float coef, bool fast)
    {
        if (fast)
        {
            // Fast mode runs twice as fast and then holds at the end. Example: coef 0.3 becomes
            // 0.6, and any coef from 0.5 on becomes 1.
            coef = Mathf.Clamp01(2 * coef);
        }
        if (prop.IsLogarithmic)
        {
            // Interpolates in log space, so Start and End must be positive. Example: 10 to 1000 at
            // eased 0.5 gives 100, not 505.
            float logStart = Mathf.Log(prop.Start);
            float logEnd = Mathf.Log(prop.End);
            // Smoothstep easing, 3c² − 2c³. Example: c = 0.25 gives 0.15625.
            prop.Current = Mathf.Exp(Mathf.Lerp(logStart, logEnd, -2 * coef * coef * coef + 3 * coef * coef));
        }
        else
        {
            prop.Current = Mathf.Lerp(prop.Start, prop.End, -2 * coef * coef * coef + 3 * coef * coef);
        }
    }

    private void AnimateProp(ref AnimatedValue<Vector3> prop, float coef, bool fast)
    {
        if (fast)
        {
            coef = Mathf.Clamp01(2 * coef);
        }
        // Vectors and quaternions are interpolated without the smoothstep easing.
        prop.Current = Vector3.Lerp(prop.Start, prop.End, coef);
    }
    private void AnimateProp(ref AnimatedValue<Quaternion> prop, float coef, bool fast)
    {
        if (fast)
        {
            coef = Mathf.Clamp01(2 * coef);
        }
        prop.Current = Quaternion.Slerp(prop.Start, prop.End, coef);
    }

    #endregion

    /// <summary>
    /// Called every frame. Updates animated value and parameters if needed
    /// </summary>
    public void AnimationStep()
    {
        if (_animationStartTime == -1)
        {
            return;
        }

        // [progress]    = [tm] / [full animation time]
        // [RealProgress]= [tm] / [animator progress]
        // We need to update camera position and rotation to those of plane, 
        // for the time that's passed after the animation was paused.
        // How to find: _coef = (_progress - _realProgress) / (1 - _realProgress).
        _coef = (Time.time - _animationCurrentTime) / (AnimationTime - (_animationCurrentTime - _animationStartTime));
        _progress = (Time.time - _animationStartTime) / AnimationTime;

        // coef reaches 1 exactly when the total elapsed time reaches AnimationTime, so this clamp
        // and the formula agree, and the clamp also covers a zero denominator.
        if (Time.time - _animationStartTime >= AnimationTime)
        {
            _coef = 1;
            _progress = 1;
        }

        SetAnimationCoef(_coef);

        if (_coef == 1)
        {
            StopAnimation();
        }
    }

    private void SetAnimationCoef(float coef)
    {

        AnimateProp(ref _alpha, coef, FastRotation);
        AnimateProp(ref _theta, coef, FastRotation);
        // Distance, the up quaternion and the multiplier ignore FastRotation.
        AnimateProp(ref _distance, coef, false);
        AnimateProp(ref _aim, coef, FastRotation);
        AnimateProp(ref _cameraUpQuaternion, coef, false);

        // Must run after the quaternion step, because it uses that step's new Current.
        _cameraUp.Current = _cameraUpQuaternion.Current * _cameraUp.Start;

        //rotate to animate the transition from camera now to aim + offset  (MAIN CAMERA POSITION.
        //Then DistanceCamera coroutine will auto rotate and zoom when end transition slowly.
        // for atlas animLookatCenter will be true.
        if (!_lookAtCenter)
        {
            AnimateProp(ref _rotation, coef, FastRotation);
        }
        else
        {
            // Rotation is derived here from the current alpha, theta and up, so _rotation's Start
            // and End are not used.
            _rotation.Current = Quaternion.LookRotation(SolarSystem.LookAtCenter(_alpha.Current, _theta.Current), _cameraUp.Current);
        }
        AnimateProp(ref _totalMultiplier, coef, false);
    }

    /// <summary>
    /// Returns true if animation is in flow.
    /// </summary>
    public bool Pending
    {
        get { return _animationStartTime != -1; }
    }

    /// <summary>
    /// Stops animation and notifies the stop listener.
    /// </summary>
    public void StopAnimation()
    {
        // Cleared before the callback runs, so Pending is false inside it and a handler may start
        // a new animation without it being cancelled.
        _animationStartTime = -1;

        if (OnStopAnimation != null)
        {
            OnStopAnimation();
        }
    }

    /// <summary>
    /// Instantly stops animation and sets total multiplier to it's target value.
    /// </summary>
    public void StopAnimationImmediately()
    {
        _coef = 1;
        _progress = 1;
        // Only the total multiplier snaps to its End; the other values stay where the last step
        // left them.
        AnimateProp(ref _totalMultiplier, _coef, false);
        StopAnimation();
    }



    #region Animatied properties getters/setters
    public float Alpha
    {
        get { return _alpha.Current; }
        set { _alpha.Current = value; }
    }

    public float Theta
    {
        get { return _theta.Current; }
        set { _theta.Current = value; }
    }

    public float Distance
    {
        get { return _distance.Current; }
        set { _distance.Current = value; }
    }

    public Vector3 Aim
    {
        get { return _aim.Current; }
        set { _aim.Current = value; }
    }

    public Quaternion Rotation
    {
        get { return _rotation.Current; }
        set { _rotation.Current = value; }
    }

    public float TotalMultiplier
    {
        get
        {
            return _totalMultiplier.Current;
        }
        set { _totalMultiplier.Current = value; }
    }

    public Vector3 CameraUp
    {
        get { return _cameraUp.Current; }
        set { _cameraUp.Current = value; }
    }

    public Quaternion CameraUpQuaternion
    {
        get { return _cameraUpQuaternion.Current; }
        set { _cameraUpQuaternion.Current = value; }
    }
    #endregion

    /// <summary>
    /// Dynamic progress calculated in animator and dependent on inner time.
    /// If animation is paused, then progress will change only when it gets resumed; 
    /// if the animation proceeds, then progress will increase as the time passes.
    /// </summary>
    public float Progress
    {
        get { return _progress; }
    }

    /// <summary>
    /// Tells if LookAtAim property was set to true on StartAnimation() call.
    /// </summary>
    public bool LookAtCenter
    {
        // Holds the lookAtAim argument of the last StartAnimation call.
        get { return _lookAtCenter; }
    }

    #region Animation values


    private AnimatedValue<float> _alpha;
    private AnimatedValue<float> _theta;
    private AnimatedValue<float> _distance;
    private AnimatedValue<float> _totalMultiplier;
    private AnimatedValue<Vector3> _aim;
    private AnimatedValue<Vector3> _cameraUp;
    private AnimatedValue<Quaternion> _cameraUpQuaternion;
    private AnimatedValue<Quaternion> _rotation;

    private bool _lookAtCenter;
    private float _coef;
    private float _progress;

    private SolarSystem _ss;
    public bool FastRotation;
    #endregion
}
