using System.Collections.Generic;
using kindType = System.Int32;

namespace BaseTable {

    /// <summary>
    /// The forms of the lookups that name no mode: they read the mode the last call set
    /// (useInfoType).
    /// </summary>
    public partial class TableUnitInfo {

        public NrUnitInfo Get(kindType kind)
        {
            return this.Get(kind, 1, this.useInfoType);
        }

        public NrUnitInfo Get(kindType kind, int level)
        {
            return this.Get(kind, level, this.useInfoType);
        }

        public List<kindType> KindList()
        {
            return this.KindList(this.useInfoType);
        }

        public int GetTargetMaxLevel(kindType _kind)
        {
            return this.GetTargetMaxLevel(_kind, this.useInfoType);
        }
    }
}
