/*
 * Works like SineCurve, but the arch height follows the horizontal MoveDistance instead of a fixed
 * value. It is Min_height below Min_dist, Max_height above Max_dist, and interpolated linearly in
 * between. TopLocation shifts the peak along the path the same way as in SineCurve.
 */
using System;
using UnityEngine;

namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// 사인 곡선
    /// </summary>
    [Serializable]
    public class SineCurveEx : BulletPathFunc, ISineCurveExParam
    {
        [SerializeField]
        private float mMin_height = 0.5f;
        
        [SerializeField]
        private float mMax_height = 1.5f;
        
        [SerializeField]
        private float mMin_dist = 1f;
        
        [SerializeField]
        private float mMax_dist = 5f;

        [SerializeField]
        private float mTopLocation = 0.5f;

        /// <summary>
        /// GetHeight overwrites this on every read, so its serialized value never reaches the
        /// output.
        /// </summary>
        [SerializeField]
        private float mCurveHeight = 1f;

        /// <summary>
        /// 최소 높이
        /// </summary>
        [DescriptAttribute("최소 높이")]
        public float Min_height
        {
            get { return mMin_height; }
            set { mMin_height = value; }
        }
        
        /// <summary>
        /// 최대 높이
        /// </summary>
        [DescriptAttribute("최대 높이")]
        public float Max_height
        {
            get { return mMax_height; }
            set { mMax_height = value; }
        }
        
        /// <summary>
        /// 최소 거리
        /// </summary>
        [DescriptAttribute("최소 거리")]
        public float Min_dist
        {
            get { return mMin_dist; }
            set { mMin_dist = value; }
        }
        
        /// <summary>
        /// 최대 거리
        /// </summary>
        [DescriptAttribute("최대 거리")]
        public float Max_dist
        {
            get { return mMax_dist; }
            set { mMax_dist = value; }
        }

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
        /// Example: Min_dist 1, Max_dist 5, Min_height 0.5, Max_height 1.5 and distance 3 give 0.5
        /// + 1.0 * (2 / 4) = 1.0. Max_dist must differ from Min_dist whenever the distance can fall
        /// between or on them, because the middle branch divides by their difference.
        /// </summary>
        private float GetHeight
        {
            get{
                if (MoveDistance > Max_dist)
                {
                    mCurveHeight = Max_height;
                }
                else if (MoveDistance < Min_dist)
                {
                    mCurveHeight = Min_height;
                }
                else
                {
                    mCurveHeight = Min_height + (Max_height - Min_height)*((MoveDistance - Min_dist)/(Max_dist - Min_dist));
                }
                return mCurveHeight;
            }
        }

        protected override float Evaluate_(float movRate)
        {
            movRate = Mathf.Clamp(movRate, 0f, 1f);
            float time = movRate;
            // Same remap as SineCurve: the part of the path before TopLocation covers the first
            // half of the sine, and the rest covers the second half.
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
            
            var colHeight = movRate*GoalHeight;
            float angl = time*Mathf.PI;
            // GetHeight is recomputed on each call, but MoveDistance stays fixed after
            // SetPosition, so the height is constant during one flight.
            return GetHeight*Mathf.Sin(angl) + colHeight;
        }
    }
}
