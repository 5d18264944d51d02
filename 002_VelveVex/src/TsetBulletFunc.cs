/*
 * Samples a SineCurve bullet path between two transforms over one second and draws the sampled
 * points as yellow debug lines; OnGUI shows the start, end, goal height and distance. Enabling
 * arms Init for the next Update. Init sets the ends and curve parameters and switches to
 * PathUpdate; disabling clears the trace and idles.
 */
using System;
using System.Collections.Generic;
using VelveVex.Bullet;
using VelveVex.Bullet.Functor;
using UnityEngine;

public class TsetBulletFunc : MonoBehaviour
{
    public Transform m_StartObj;
    public Transform m_EndObj;

    BulletPathFunc mPathFunc;

    Vector3 mStart;
    Vector3 mEnd;

    float mDuration = 1.0f;
    float mAccumTime = 0;

    List<Vector3> mDebugTrace = new List<Vector3>();

    //-------------------------------------------------------------------------
    void Awake ()
    {
        mPathFunc = BulletPathFuncFactory.Create<SineCurve>();
    }

    void OnEnable()
    {
        UpdateAction = Init;
    }
	
	void OnDisable()
    {
        mDebugTrace.Clear();
        UpdateAction = () => { };
    }
	
	// Update is called once per frame
	void Update ()
    {
        UpdateAction();
    }

    void Init()
    {
        UpdateAction = PathUpdate;

        mAccumTime = 0;
        mStart = m_StartObj == null ? new Vector3(0, 0, 0) : m_StartObj.position;
        // Missing transforms fall back to the origin and to (10,0,10).
        mEnd = m_EndObj == null ? new Vector3(10, 0, 10) : m_EndObj.position;

        mPathFunc.SetPosition(mStart, mEnd);

        // Curve height and top location are set only when the function exposes ISineCurveParam.
        ISineCurveParam param = mPathFunc as ISineCurveParam;

        if (param != null)
        {
            param.CurveHeight = 1;
            param.TopLocation = 0.5f;
        }
    }

    void PathUpdate()
    {
        // Sampling stops after the duration, but the collected trace keeps being drawn every
        // frame.
        if (mAccumTime < mDuration)
        {
            float distFactor = mAccumTime / mDuration;
            var pos = mPathFunc.Evaluate(distFactor);
            mDebugTrace.Add(pos);
        }

        if (mDebugTrace.Count > 0)
        {
            var prePos = mDebugTrace[0];

            foreach (var pos in mDebugTrace)
            {
                Debug.DrawLine(prePos, pos, Color.yellow);
                prePos = pos;
            }
        }

        mAccumTime += Time.deltaTime;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 500, 300), string.Format("Start={2}, End={3}\nGoalHeight = {0:#.##}\nDistance={1:#.##}", mPathFunc.GoalHeight, Vector3.Distance(mStart, mEnd), mStart, mEnd));
    }

    Action UpdateAction = () => { };
}
