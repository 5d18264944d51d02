/*
 * A straight bullet path: height is movRate times GoalHeight, climbing linearly to the destination
 * height.
 */
namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// 직선
    /// </summary>
    public class Straight : BulletPathFunc
    {
        protected override float Evaluate_(float movRate)
        {
            var colHeight = movRate*GoalHeight;
            return colHeight;
        }
    }
}
