/*
 * Plain data holder: unit kind, count, space and host id.
 */
using UnityEngine;

namespace Simulator
{
    public class WaitUnitInfo
    {
        public int UnitKind = -1;
        public int UnitCount = 0;
        public int UnitSpace = 0;
        public long HostID = -1;
    }
}
