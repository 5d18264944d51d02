/*
 * Base for item path shapes: Evaluate clamps movRate to [0,1], calls the subclass's Evaluate_,
 * then clamps that result to [0,1].
 */
using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// 아이템 등차 함수
    /// </summary>
    public abstract class ItemPathFunc : PathFunc
    {
        protected ItemPathFunc() {}

        public float Evaluate(float movRate)
        {
            float time = Mathf.Clamp01(movRate);
            return Mathf.Clamp01(Evaluate_(time));
        }
    }
}
