/*
 * sin(t·π/2 + 3π/2) + 1 equals 1 − cos(t·π/2), which starts slow and ends fast; t 0.5 gives ≈0.29.
 */
using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// 띄울 때
    /// </summary>
    public class UpShoot : ItemPathFunc
    {
        protected override float Evaluate_(float movRate)
        {
            float angl = movRate * Mathf.PI * 0.5f + Mathf.PI * 1.5f;
            return Mathf.Sin(angl) + 1;
        }
    }
}
