/*
 * A quarter-circle, sqrt(1 − (t − 1)²), rises steeply and then flattens at 1; t 0.5 gives ≈0.87.
 */
using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// 원 낮출 때
    /// </summary>
    public class CircleDunk : ItemPathFunc
    {
        protected override float Evaluate_(float movRate)
        {
            float x = movRate - 1f;
            return Mathf.Sqrt(1 - x * x);
        }
    }
}
