/*
 * sin(t·π/2) rises from 0 to 1, fast at first and slowing near the end; t 0.5 gives ≈0.71.
 */
using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// 낮출 때
    /// </summary>
    public class Dunk : ItemPathFunc
    {
        protected override float Evaluate_(float movRate)
        {
            float angl = movRate*Mathf.PI*0.5f;
            return Mathf.Sin(angl);
        }
    }
}
