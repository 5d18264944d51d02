/*
 * Moves this GameObject from a departure to a destination along a curve laid out in a UI camera's
 * screen space, optionally ending with a springy overshoot. Enabling the component, Play or Fire
 * arms InitProcess. On the next Update it projects both ends to the screen, derives the duration
 * and hands over to UpdateProcess_. That method runs mAction each frame: PathAction_ while
 * travelling, then SpringAction_, or Finish_ directly, which raises OnFinish and leaves a no-op.
 * OnUpdate receives the progress rate on every path step.
 */
using System;
using UnityEngine;
using VelveVex.Item;

public class TsItemPathCtrl : MonoBehaviour , VelveVex.IEditShooter, VelveVex.IPathFunc, VelveVex.IShooter, VelveVex.Item.IItemShooter
{
    /// <summary>
    /// Every world/screen conversion goes through this camera; while it is null, Update only logs a
    /// warning and the movement never starts.
    /// </summary>
    [SerializeField] Camera mUICamera = null;
    /// <summary>
    /// Maps the elapsed-time rate to horizontal progress; the default keys run from 0 to 1 with
    /// slope 1 at both ends, which makes the curve linear.
    /// </summary>
    [SerializeField] private AnimationCurve mSpeedCtrlCurve = new AnimationCurve(new Keyframe[2] { new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0) });
    /// <summary>
    /// Seconds for a trip across the whole screen diagonal; InitProcess scales it by the actual
    /// screen distance of the trip.
    /// </summary>
    [SerializeField] private float mScreenAcrossTime = 5.0f;
    /// <summary>
    /// When set, InitProcess takes the departure from the current position and the destination from
    /// this transform, and OnDisable snaps the object back to the departure.
    /// </summary>
    [SerializeField] [ExecuteInEditMode] private Transform mDestTrans = null;

    [SerializeField] ItemPathFunc mPathFunc = null;

    Action mOnFinsih = () => { };
    Action mProcess = () => { };

    [SerializeField] private bool mSpringUsage = false;
    /// <summary>
    /// Share of last frame's spring velocity kept each frame, while mSpringSpeed is the share of
    /// the remaining distance added to it.
    /// </summary>
    [SerializeField] private float mElasticity = 0.55f;
    [SerializeField] private float mSpringSpeed = 0.3f;
    private Vector2 mPrePos = Vector2.zero;
    private Vector2 mTangentDir = Vector2.zero;

    Vector3 mDeparture = Vector3.zero;
    Vector3 mDestination = Vector3.zero;

    float mPreFrameTime = 0.0f;
    float mAccumTime = 0.0f;
    float mDuration = 0.0f;
    float mDeltaTime = 0.0f;

    Vector2 mStartPos = Vector3.zero;
    Vector2 mFinishPos = Vector3.zero;
    Vector2 mDelta = Vector3.zero;

    Vector3 mOrgScale = Vector3.zero;

    Action mAction = () => { };
    Action<float> mUpdateCallback = (float T) => { };

    Vector2 mCurPos = Vector3.zero;

    /// <summary>
    /// One-dimensional damped spring in which distance serves as the per-frame velocity; Reset
    /// restarts at 0 with velocity 0 toward the given target.
    /// </summary>
    struct Spring
    {
        public float currentPos;
        public float targetPos;
        public float distance;

        public void Reset(float target)
        {
            this.distance = 0;
            this.currentPos = 0;
            this.targetPos = target;
        }
    }

    Spring mSpring;

    /// <summary>
    /// Besides being the pulse length in seconds, this also serves as the overshoot factor and as
    /// the spring's stop threshold.
    /// </summary>
    readonly float SCALING_DURATION = 0.1f;

    public void Awake()
    {
        if (mPathFunc == null)
        {
            mPathFunc = VelveVex.PathFuncFactory.Create<UpShoot>() as ItemPathFunc;
        }
    }

    public event Action OnFinish { add { mOnFinsih += value; } remove { mOnFinsih -= value; } }
    public event Action<float> OnUpdate { add { mUpdateCallback += value; } remove { mUpdateCallback -= value; } }

    void OnEnable()
    {
        mProcess = InitProcess;
    }

    void OnDisable()
    {
        if (mDestTrans != null)
        {
            transform.position = mDeparture;
        }

        VelveVex.DebugTracer.Clear(this);
    }

    public void Update()
    {
        if (mUICamera == null)
        {
            Debug.LogWarning("연결된 카메라가 없습니다.", gameObject);
            return;
        }

        mProcess();
    }

    void OnDrawGizmos()
    {
        VelveVex.DebugTracer.Draw();
    }

    //-------------------------------------------------------------------------
    float CurrentTime_
    {
        get { return Application.isPlaying ? Time.time : Time.realtimeSinceStartup; }
    }

    //-------------------------------------------------------------------------
    void InitProcess()
    {
        if (mDestTrans != null)
        {
            mDeparture = transform.position;
            mDestination = mDestTrans.position;
        }

        transform.position = mDeparture;

        var startPos = mUICamera.WorldToScreenPoint(transform.position);
        mStartPos = new Vector2(startPos.x, startPos.y);

        var finishPos = mUICamera.WorldToScreenPoint(mDestination);
        mFinishPos = new Vector2(finishPos.x, finishPos.y);

        mCurPos = mStartPos;
        mPrePos = Vector3.zero;
        mDelta = mFinishPos - mStartPos;

        // Duration is proportional to screen distance: on a 1920×1080 screen the diagonal is about
        // 2203 px, so a 1101 px trip with 5 s across takes about 2.5 s; any Duration set before
        // init is replaced here.
        var screenSize = new Vector2(Screen.width, Screen.height).magnitude;
        var scaler = mScreenAcrossTime / screenSize; ;

        mDuration = (mFinishPos - mStartPos).magnitude * scaler;
        mPreFrameTime = CurrentTime_;

        mAccumTime = 0;

        mAction = PathAction_;
        mOrgScale = transform.localScale;

        mProcess = UpdateProcess_;
    }

    //-------------------------------------------------------------------------
    void ScaleAction_()
    {
        // Pulse lasting SCALING_DURATION seconds: sin(π·t/0.1) goes 0→1→0, so the scale peaks at
        // 1.2× the original at t=0.05; afterwards the original scale is restored, the timer is
        // reset and the path phase takes over.
        if (mAccumTime >= SCALING_DURATION)
        {
            transform.localScale = mOrgScale;
            mAccumTime = 0;
            mAction = PathAction_;
            return;
        }

        mAccumTime += mDeltaTime * Time.timeScale;
        var scaler = Mathf.Sin(Mathf.PI * mAccumTime / SCALING_DURATION);
        transform.localScale = mOrgScale * (scaler * 0.2f + 1);
    }

    //-------------------------------------------------------------------------
    void PathAction_()
    {
        // Travel continues while the current point lies on the start side of the finish. For start
        // (0,0) and finish (100,0), the dot product is 6000 > 0 at (40,0), and it is 0 at (100,0),
        // which ends the phase. A zero-length trip ends at once.
        if (Vector2.Dot(-mDelta, mCurPos - mFinishPos) > 0)
        {
            mAccumTime += mDeltaTime * Time.timeScale;

            // The end test uses last frame's position, so rate can pass 1 on the final step.
            var rate = mAccumTime / mDuration;
            var normalSpeed = mSpeedCtrlCurve.Evaluate(rate);
            var heightFactor = mPathFunc.Evaluate(normalSpeed);

            // The horizontal offset follows the speed curve and the vertical offset follows the
            // path function, both as fractions of the total delta: speed 0.5 and height 0.8 over
            // delta (200,100) give (100,80).
            var dist = new Vector2(normalSpeed * mDelta.x, heightFactor * mDelta.y);
            mCurPos = dist + mStartPos;

            // The Vector2 becomes a point with z 0; only x and y of the result are kept, together
            // with the object's own depth.
            var curPos2 = mUICamera.ScreenToWorldPoint(mCurPos);
            var z = transform.position.z;

            transform.position = new Vector3(curPos2.x, curPos2.y, z);

            if (mSpringUsage && dist != mPrePos)
            {
                var deltaDist = dist - mPrePos;
                mPrePos = dist;
                mTangentDir = deltaDist.normalized;
            }

            VelveVex.DebugTracer.Add(this, transform.position);
            mUpdateCallback(rate);
        }
        else if (mSpringUsage)
        {
            // The overshoot length is 10% of the screen delta clamped to 2–20 px (150 px gives 15,
            // 500 px gives 20). Moving the finish back by that length along the tangent puts the
            // spring's rest point on the real finish.
            mSpring.Reset(Mathf.Clamp(mDelta.magnitude * SCALING_DURATION, 2, 20));
            mSpringSpeed = 0.3f;
            mFinishPos += -mTangentDir * mSpring.targetPos;

            mAction = SpringAction_;
        }
        else
        {
            Finish_();
        }
    }

    //-------------------------------------------------------------------------
    void SpringAction_()
    {
        float oldDist = mSpring.distance;
        // Velocity is pulled toward the target and damped by elasticity; with target 10, speed 0.3
        // and elasticity 0.55 the position goes 3, 6.75, 9.79, 11.52, overshooting before it
        // settles.
        mSpring.distance = (mSpring.targetPos - mSpring.currentPos) * mSpringSpeed + mSpring.distance * mElasticity;
        mSpring.currentPos += mSpring.distance;

        // Stops once the velocity changes by less than 0.1 px between frames; steps are counted
        // per frame, not per second.
        if (Mathf.Abs(mSpring.distance - oldDist) < SCALING_DURATION)
        {
            Finish_();
            return;
        }

        var bounce = mTangentDir * mSpring.currentPos;
        var curPos = mUICamera.ScreenToWorldPoint(mFinishPos + bounce);
        var z = transform.position.z;

        transform.position = new Vector3(curPos.x, curPos.y, z);
    }

    //-------------------------------------------------------------------------
    void UpdateProcess_()
    {
        var curFrameTime = CurrentTime_;
        mDeltaTime = curFrameTime - mPreFrameTime;
        mPreFrameTime = curFrameTime;

        //경로 Action을 수행합니다.
        mAction();
    }

    //-------------------------------------------------------------------------
    void Finish_()
    {
        // 콜백.
        mOnFinsih();

        // Only the movement stops; mProcess keeps running UpdateProcess_ with a no-op action.
        mAction = () => { };
    }

    //-------------------------------------------------------------------------
    public void Play()
    {
        // In develop mode, refuses to start when there is no destination transform and both ends
        // are still zero.
        if (VelveVex.Environment.IsDevelopMode && mDestTrans == null && mDeparture == Vector3.zero && mDestination == Vector3.zero)
        {
            Debug.LogWarning(string.Format("", name), gameObject);
            return;
        }

        OnEnable();
    }

    public void Stop()
    {
        OnDisable();
        mProcess = () => { };
    }

    //-------------------------------------------------------------------------
    public Camera UICamera
    {
        get { return mUICamera; }
        set { mUICamera = value; }
    }

    //-------------------------------------------------------------------------
    public Vector3 Destination
    {
        get { return mDestination; }
        set
        {
            mDestTrans = null;
            mDestination = value;
        }
    }

    //-------------------------------------------------------------------------
    public float Duration
    {
        get { return mDuration; }
        set { mDuration = value; }
    }

    //-------------------------------------------------------------------------
    public AnimationCurve SpeedCtrlCurve
    {
        get { return mSpeedCtrlCurve; }
        set { mSpeedCtrlCurve = value; }
    }

    //-------------------------------------------------------------------------
    public float ScreenAcrossTime
    {
        get { return mScreenAcrossTime; }
        set { mScreenAcrossTime = value; }
    }

    //-------------------------------------------------------------------------
    public bool UseSpring
    {
        get { return mSpringUsage; }
        set { mSpringUsage = value; }
    }

    //-------------------------------------------------------------------------
    public float Elasticity
    {
        get { return mElasticity; }
        set { mElasticity = value; }
    }

    //-------------------------------------------------------------------------
    public float SpringSpeed
    {
        get { return mSpringSpeed; }
        set { }
    }

    //-------------------------------------------------------------------------
    public Transform DestTrans
    {
        get { return mDestTrans; }
        set { mDestTrans = value; }
    }

    //-------------------------------------------------------------------------
    public Vector3 Departure
    {
        get { return mDeparture; }
        set { mDeparture = value; }
    }

    //-------------------------------------------------------------------------
    public bool CopyFrom(VelveVex.IEditShooter src)
    {
        // Copies only spring usage, across time and speed curve. The curve object is shared rather
        // than copied, and the path function is cloned only in develop mode. Returns false for any
        // other source type.
        var otherSrc = src as TsItemPathCtrl;
        if (otherSrc != null)
        {
            mSpringUsage = otherSrc.mSpringUsage;
            mScreenAcrossTime = otherSrc.mScreenAcrossTime;
            mSpeedCtrlCurve = otherSrc.mSpeedCtrlCurve;

            if (VelveVex.Environment.IsDevelopMode)
            {
                mPathFunc = VelveVex.PathFuncFactory.Clone(src.PathFunc) as ItemPathFunc;
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public void CloneFunctorFrom(VelveVex.IEditShooter src)
    {
    }

    //-------------------------------------------------------------------------
    public void Fire()
    {
        if (enabled)
        {
            OnEnable();
        }
        else
        {
            enabled = true;
        }
    }

    //-------------------------------------------------------------------------
    public VelveVex.PathFunc PathFunc
    {
        get { return mPathFunc; }
        set { mPathFunc = value as ItemPathFunc; }
    }

}
