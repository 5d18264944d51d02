/*
 * A bullet path whose height climbs linearly to GoalHeight; for example, movRate 0.5 with
 * GoalHeight 4 gives 2.
 */
using System;

namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// 어빌리티 Curve
    /// </summary>
    [Obsolete("미완성")]
    public class LormeVexCurve : BulletPathFunc
    {
        public LormeVexCurve()
        {
        }

        protected override float Evaluate_(float movRate)
        {
            var colHeight = movRate*GoalHeight;
            return colHeight;
        }
    }
}
