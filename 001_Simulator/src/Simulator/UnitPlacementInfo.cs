/*
 * Plain data holder: an X, Y position and an empty flag.
 */
namespace Simulator
{
    class UnitPlacementInfo
    {
        public int X = 0;
        public int Y = 0;
        public bool IsEmpty = false;
    }
}
