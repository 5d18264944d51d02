/*
 * Gives bullet path height as two sine pieces split at TopLocation, each added to a linear climb
 * of GoalHeight times movRate. TopScaler scales the sine part. The TopLocation setter does not
 * clamp its value.
 */
using System;
using UnityEngine;

namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// 곡선
    /// </summary>
    [Obsolete("미완성")]
    public class SyraraCurve : BulletPathFunc, ISyraraCurveParam
    {
        float mTopLocation = 0.5f;

        float mTopScaler = 1.0f;

        [Range(0f, 1f)]
        [DescriptAttribute("정점 위치 [0,1]")]
        public float TopLocation
        {
            get { return mTopLocation; }
            set { mTopLocation = value; }
        }

        [DescriptAttribute("정점 높이 배율 (기본값=1)")]
        public float TopScaler
        {
            get { return mTopScaler; }
            set { mTopScaler = value; }
        }

        public SyraraCurve()
        {
        }

        protected override void ChangeGoalHeight_()
        {
        }

        protected override float Evaluate_(float movRate)
        {
            // Before TopLocation the sine term rises. For example, TopLocation 0.5, TopScaler 1
            // and movRate 0.4 give angle 0.2 and sin(0.1π) ≈ 0.31.
            if (movRate < TopLocation) // 준비단계
            {
                float curveAngle = movRate * TopLocation;
                float colHeight = Mathf.Sin(curveAngle * Mathf.PI * 0.5f);
                float yValue = colHeight * TopScaler;

                return yValue + GoalHeight*movRate;
            }
            else // 피니시단계
            {
                // Adding π makes the sine negative, so from TopLocation on this term dips below
                // the climb line, also scaled by 1 − GoalHeight. At movRate equal to TopLocation
                // the term is zero.
                float curveAngle = (movRate - TopLocation) * (1f - TopLocation);

                float colHeight = Mathf.Sin(curveAngle * Mathf.PI * 0.5f + Mathf.PI);
                float yValue = colHeight * TopScaler * (1 - GoalHeight);

                return yValue + GoalHeight * movRate;
            }
        }
    }
}
