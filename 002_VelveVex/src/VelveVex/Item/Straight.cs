/*
 * The identity item path: the output equals movRate, so progress is linear.
 */
using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// 직선
    /// </summary>
    public class Straight : ItemPathFunc
    {
        protected override float Evaluate_(float movRate)
        {
            return movRate;
        }
    }
}
