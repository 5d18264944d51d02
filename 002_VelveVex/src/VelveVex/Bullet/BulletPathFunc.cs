using System;
using UnityEngine;

namespace VelveVex.Bullet
{
    /// <summary>
    /// 총알 등차 함수
    /// </summary>
    [Serializable]
    public abstract class BulletPathFunc : PathFunc
    {
        /// <summary>
        /// 시작 위치
        /// </summary>
        private Vector3 mStart = Vector3.zero;

        /// <summary>
        /// 이동 벡터
        /// </summary>
        private Vector3 mMov = Vector3.zero;

        /// <summary>
        /// 목표 높이
        /// </summary>
        private float mGoalHeight = 0;

        /// <summary>
        /// 목표 높이 (내부용)
        /// </summary>
        [DescriptAttribute("GoalHeight (내부용)")]
        internal float GoalHeight
        {
            get { return mGoalHeight; }
            private set
            {
                mGoalHeight = value;
                ChangeGoalHeight_();
            }
        }

        protected BulletPathFunc()
        {
        }

        /// <summary>
        /// 출발, 도착 위치 셋팅
        /// </summary>
        public void SetPosition(Vector3 start, Vector3 end)
        {
            mStart = start;
            mMov = new Vector3(end.x - start.x, 0f, end.z - start.z);
            GoalHeight = end.y - start.y;
        }

        /// <summary>
        /// 이동 거리
        /// </summary>
        public float MoveDistance { get { return mMov.magnitude; } }

        /// <summary>
        /// 포물선 높이
        /// </summary>
        /// <param name="movRate">이동 비율 (시작 : 0, 끝 : 1)</param>
        /// <returns></returns>
        public Vector3 Evaluate(float movRate)
        {
            Vector3 pos = mMov * movRate;
            pos.y = Evaluate_(movRate);

            return mStart + pos;
        }

        /// <summary>
        /// 목표 높이가 바뀔 때 갱신해야한다면 이 함수를 호출.
        /// </summary>
        protected virtual void ChangeGoalHeight_()
        {
        }
    }

    /// <summary>
    /// 등차 함수 생성기
    /// </summary>
    public static class BulletPathFuncFactory
    {
        public static BulletPathFunc Create(System.Type type)
        {
            return ScriptableObject.CreateInstance(type) as BulletPathFunc;
        }

        public static BulletPathFunc Create<T>() where T : BulletPathFunc, new()
        {
            return ScriptableObject.CreateInstance<T>() as BulletPathFunc;
        }

        public static BulletPathFunc Clone(BulletPathFunc src)
        {
            return PathFuncFactory.Clone(src) as BulletPathFunc;
        }
    }
}
