/*
 * Moves its GameObject along a BulletPathFunc from departure to destination, over a duration that
 * is either fixed or derived from distance and speed. Update runs whatever delegate mProcess
 * holds. OnEnable, Fire and Play set it to InitProcess_, which captures the endpoints, resets
 * timing, computes the duration, optionally aims the object and then hands over to UpdateProcess_.
 * Each frame PathAction_ advances accumulated time, shapes it with mSpeedCtrlCurve, moves the
 * transform and raises OnUpdate. When the time runs out, OnFinish fires and mProcess becomes a
 * no-op.
 */
using System;
using VelveVex;
using VelveVex.Bullet;
using UnityEngine;

public class TsBulletPathCtrl : MonoBehaviour, IBulletShooter, IEditShooter, IPathFunc
{
    [SerializeField]
    private float mVelocity = 1;

    [SerializeField]
    private AnimationCurve mSpeedCtrlCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    [SerializeField]
    private Transform mDestTrans;

    [SerializeField]
    private BulletPathFunc mPathFunc;

    [SerializeField]
    private bool mAutoRotation = false;

    [SerializeField]
    private float mMinDuration = 0;

    [SerializeField]
    private float mMinDurationDist = 0;

    private Vector3 mDeparture;
    private Vector3 mDestination;
    private Vector3 mPreFramePos = default(Vector3);

    /// <summary>
    /// When above zero, this replaces the distance-based duration in InitProcess_; it is set
    /// through Duration.
    /// </summary>
    private float mFixedDuration = 0;

    private Quaternion mOrgRot;
    private bool mChangedRot = false;

    /// <summary>
    /// These delegates start as empty lambdas, so they can be invoked without null checks;
    /// subscribers are combined onto them.
    /// </summary>
    private Action mOnFinsih = () => { };
    private Action mProcess = () => { };
    private Action<float> mUpdateCallback = (T) => { };

    public event Action OnFinish
    {
        add { mOnFinsih += value; }
        remove { mOnFinsih -= value; }
    }

    public event Action<float> OnUpdate
    {
        add { mUpdateCallback += value; }
        remove { mUpdateCallback -= value; }
    }

    private bool mDebugMode = false;
    private Vector2 mDelta;

    private Vector2 mFinishPos;

    private void OnEnable()
    {
        // Initialization is deferred to the next Update, which captures the endpoints and timing.
        mProcess = InitProcess_;
    }

    private void OnDisable()
    {
        // With a destination transform, mDeparture was read from this transform when the flight
        // began, so this puts the object back at its start.
        if (mDestTrans != null)
        {
            transform.position = mDeparture;
        }
        DebugTracer.Clear(this);
    }

    private void Start()
    {
        if (mPathFunc == null)
        {
            // InitProcess_ calls into mPathFunc, so the component switches itself off rather than
            // run without one.
            Debug.LogError("TsBulletPathCtrl.Start() => PathFunc is null", gameObject);
            enabled = false;
            return;
        }
    }

    public void Update() { mProcess(); }


    private void OnDrawGizmos()
    {
        DebugTracer.Draw();
    }

    private float mDeltaTime;
    private float mPreFrameTime;
    private float mAccumTime;
    private float mDuration;

    private float CurrentTime_
    {
        // Time.time only advances in play mode, so outside it the real-time clock keeps the frame
        // deltas growing.
        get { return Application.isPlaying ? Time.time : Time.realtimeSinceStartup; }
    }

    private void InitProcess_()
    {
        // With a destination transform, the endpoints are read fresh on each run; without one, the
        // Departure and Destination values set beforehand are used.
        if (mDestTrans != null)
        {
            mDeparture = transform.position;
            mDestination = mDestTrans.position;
        }

        // Undoes the previous auto-rotation first, so the rotation saved below is the unaimed one
        // and aiming does not stack across runs.
        if (mChangedRot)
        {
            mChangedRot = false;
            transform.localRotation = mOrgRot;
        }

        transform.position = mDeparture;
        mPreFramePos = mDeparture;

        mPreFrameTime = CurrentTime_;
        mAccumTime = 0f;
        mDeltaTime = 0f;

        // This must come before the MoveDistance reads below, which measure only the horizontal
        // x/z offset stored here.
        mPathFunc.SetPosition(mDeparture, mDestination);

        if (mFixedDuration > 0f)
        {
            mDuration = mFixedDuration;
        }
        else
        {
            // Example: distance 10, mMinDurationDist 2, mVelocity 4 and mMinDuration 0.5 give 0.5
            // + 8 / 4 = 2.5 s. mVelocity must be nonzero once the distance exceeds
            // mMinDurationDist.
            if (mPathFunc.MoveDistance - mMinDurationDist <= 0f)
            {
                mDuration = mMinDuration;
            }
            else
            {
                mDuration = (mMinDuration + ((mPathFunc.MoveDistance - mMinDurationDist) / mVelocity));
            }
        }

        if (mDebugMode)
        {
            Debug.Log("새로운 타입");
            Debug.Log(string.Format("타겟과의 거리 : {0}", mPathFunc.MoveDistance));
            if (mPathFunc.MoveDistance - mMinDurationDist > 0f && mMinDuration != 0)
            {
                Debug.Log(string.Format("보정거리 : {0}", mPathFunc.MoveDistance - mMinDurationDist));
                Debug.Log(string.Format("보정된 값 : {0}", (mPathFunc.MoveDistance - mMinDurationDist) / mVelocity));
            }
            Debug.Log(string.Format("지속시간 : {0}", mDuration));
        }

        // Faces the straight line to the destination in world space, then applies the saved local
        // rotation on top as an offset.
        if (mAutoRotation)
        {
            mOrgRot = transform.localRotation;
            mChangedRot = true;
            Vector3 dir = (mDestination - mDeparture).normalized;
            transform.forward = dir;
            transform.localRotation *= mOrgRot;
        }

        mProcess = UpdateProcess_;
    }

    private void UpdateProcess_()
    {
        var currTime = CurrentTime_;
        mDeltaTime = currTime - mPreFrameTime;
        mPreFrameTime = currTime;

        PathAction_();
    }

    private void Finish_()
    {
        mOnFinsih();
        // The no-op makes OnFinish fire once per run, until OnEnable, Fire or Play restarts the
        // flight.
        mProcess = () => { };
    }

    private void PathAction_()
    {
        // elapsed holds the time still left. A zero duration finishes on the first update without
        // moving the object.
        var elapsed = mDuration - mAccumTime;
        if (elapsed > 0f)
        {
            // The check comes before the increment, so the last step can push movRate past 1
            // (mDuration 2, mAccumTime 1.9, delta 0.2 gives 1.05). Finish_ then runs one frame
            // later.
            mAccumTime += mDeltaTime * Time.timeScale;
            float movRate = mAccumTime / mDuration;
            float movValue = mSpeedCtrlCurve.Evaluate(movRate);

            Vector3 currPos = mPathFunc.Evaluate(movValue);

            // Skipping unchanged positions avoids aiming along a zero vector and avoids raising
            // OnUpdate when nothing moved.
            if (currPos != mPreFramePos)
            {
                if (mAutoRotation)
                {
                    Vector3 dir = (currPos - mPreFramePos).normalized;
                    transform.forward = dir;
                    transform.localRotation *= mOrgRot;
                }

                transform.position = currPos;
                mPreFramePos = currPos;

                DebugTracer.Add(this, currPos);

                // Listeners receive the time fraction, not the curve-shaped path fraction.
                mUpdateCallback(movRate);
            }
        }
        else
        {
            Finish_();
        }
    }

    /// <summary>
    /// 출발 위치
    /// </summary>
    public Vector3 Departure
    {
        get { return mDeparture; }
        set { mDeparture = value; }
    }

    /// <summary>
    /// 도착 위치
    /// </summary>
    public Vector3 Destination
    {
        get { return mDestination; }
        set { mDestination = value; }
    }

    /// <summary>
    /// 속도에 기반하지 않고 고정된 시간으로 발사체를 날릴 때 사용한다.
    /// </summary>
    public float Duration
    {
        set { mFixedDuration = value; }
        get { return mFixedDuration; }
    }

    /// <summary>
    /// 속도(초당 이펙트 이동 거리 배)
    /// </summary>
    public float Velocity
    {
        get { return mVelocity; }
        set { mVelocity = value; }
    }

    /// <summary>
    /// 속도 보간
    /// </summary>
    public AnimationCurve SpeedCtrlCurve
    {
        get { return mSpeedCtrlCurve; }
        set { mSpeedCtrlCurve = value; }
    }

    /// <summary>
    /// 최소 지속 시간
    /// </summary>
    public float MinDuration
    {
        get { return mMinDuration; }
        set { mMinDuration = value; }
    }

    /// <summary>
    /// 최소 지속 시간 거리
    /// </summary>
    public float MinDurationDist
    {
        get { return mMinDurationDist; }
        set { mMinDurationDist = value; }
    }

    /// <summary>
    /// 함수 객체
    /// </summary>
    public PathFunc PathFunc
    {
        get { return mPathFunc; }
        // The as cast stores null for any PathFunc that is not a BulletPathFunc.
        set { mPathFunc = value as BulletPathFunc; }
    }

    public void Fire()
    {
        // If the component is already enabled, OnEnable is called directly to restart; otherwise
        // enabling the component makes Unity call it.
        if (enabled)
        {
            OnEnable();
        }
        else
        {
            enabled = true;
        }
    }

    public void Play()
    {
        // In develop mode, Play refuses to start when there is no destination transform and both
        // stored points are at the origin.
        if (VelveVex.Environment.IsDevelopMode && mDestTrans == null && mDeparture == Vector3.zero && mDestination == Vector3.zero)
        {
            Debug.LogWarning(string.Format("TsBulletPathCtrl.Play() => {0} - 도착 지점 없음", name), gameObject);
            return;
        }

        OnEnable();
    }

    public void Stop()
    {
        OnDisable();

        // OnDisable is called only for its reset; the component stays enabled, so this no-op keeps
        // Update idle.
        mProcess = () => { };
    }

    /// <summary>
    /// 도착지 참조
    /// </summary>
    public Transform DestTrans
    {
        get { return mDestTrans; }
        set { mDestTrans = value; }
    }

    public bool AutoRotation
    {
        get { return mAutoRotation; }
        set { mAutoRotation = value; }
    }

    /// <summary>
    /// 디버그 모드
    /// </summary>
    public bool DebugMode
    {
        get { return mDebugMode; }
        set { mDebugMode = value; }
    }

    /// <summary>
    /// Copies the settings but not mDestTrans or mFixedDuration. The curve object is shared rather
    /// than copied, and the path function is cloned only in develop mode. Returns false for any
    /// other shooter type.
    /// </summary>
    public bool CopyFrom(IEditShooter src)
    {
        var filter = src as TsBulletPathCtrl;
        if (filter != null)
        {
            mDeparture = filter.mDeparture;
            mDestination = filter.mDestination;
            mVelocity = filter.mVelocity;
            mSpeedCtrlCurve = filter.mSpeedCtrlCurve;
            mAutoRotation = filter.mAutoRotation;
            mMinDuration = filter.mMinDuration;
            mMinDurationDist = filter.mMinDurationDist;
            mDebugMode = filter.mDebugMode;

            if (VelveVex.Environment.IsDevelopMode)
            {
                this.mPathFunc = BulletPathFuncFactory.Clone(filter.mPathFunc);
            }
            return true;
        }
        return false;
    }

    public void CloneFunctorFrom(IEditShooter src)
    {
        var filter = src as TsBulletPathCtrl;
        if (filter != null)
        {
            mPathFunc = BulletPathFuncFactory.Clone(filter.mPathFunc);
        }
    }

    private void Reset()
    {
        if (mPathFunc != null)
        {
            // Replaces the path function with a fresh instance of the same type, discarding its
            // tuned values.
            mPathFunc = BulletPathFuncFactory.Create(mPathFunc.GetType());
        }
    }
}
