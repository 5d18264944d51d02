/*
 * Gives bullet path height as a sine arch of CurveHeight added to a linear climb of movRate times
 * GoalHeight. TopLocation moves the arch's peak along the path by remapping movRate, so that
 * sin(π/2) lands at movRate equal to TopLocation.
 */
using System;
using UnityEngine;

namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// 사인 곡선
    /// </summary>
    [Serializable]
    public class SineCurve : BulletPathFunc, ISineCurveParam
    {
        [SerializeField]
        private float mCurveHeight = 1f;

        [SerializeField]
        private float mTopLocation = 0.5f;

        /// <summary>
        /// 정점 위치
        /// </summary>
        [DescriptAttribute("정점 위치")]
        [Range(0f, 1f)]
        public float TopLocation
        {
            get { return mTopLocation; }
            set { mTopLocation = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// 커브 높이
        /// </summary>
        [DescriptAttribute("커브 높이")]
        public float CurveHeight
        {
            get { return mCurveHeight; }
            set { mCurveHeight = value; }
        }

        protected override float Evaluate_(float movRate)
        {
            movRate = Mathf.Clamp(movRate, 0f, 1f);
            float time = movRate;
            // Before the peak, 0 to TopLocation maps to 0 to 0.5; after it, TopLocation to 1 maps
            // to 0.5 to 1. Example: TopLocation 0.25 and movRate 0.625 give time 0.75. The test
            // for 1 keeps the second branch from dividing by zero, and at TopLocation 0 the first
            // branch never runs.
            if (mTopLocation != 0.5f)
            {
                if (movRate < mTopLocation || mTopLocation == 1f)
                {
                    time = (movRate/mTopLocation)*0.5f;
                }
                else
                {
                    time = (movRate-mTopLocation)/(1 - mTopLocation)*0.5f + 0.5f;
                }
            }
            float angl = time*Mathf.PI;

            var colHeight = movRate*GoalHeight;
            return CurveHeight*Mathf.Sin(angl) + colHeight;
        }
    }
}
