/*
 * Loads the PvP timed-stat data. UserParse reads global timing values from the [CommonValue]
 * section into static fields. It then builds one row object per line of the [Table] section
 * through the supplied constructor and passes each to the table's Add. Rows are kept in a
 * dictionary keyed by unit kind.
 */
namespace BaseTable
{
    public class TablePvpTimeStat : NrTSingleton<TablePvpTimeStat> , ValtaNix.ITable
    {
        /// <summary>
        /// Static and set only by UserParse; if the [CommonValue] section is absent they keep their
        /// previous values.
        /// </summary>
        public static float rts_elapsedTime;
        public static float rts_intervalTime;
        public static int rts_notify;

        private System.Collections.Generic.Dictionary<int, NrPvpTimeStat> rts_table = new System.Collections.Generic.Dictionary<int, NrPvpTimeStat>();

        private TablePvpTimeStat()
        {
        }
        public static bool UserParse(ValtaNix.NDataReader dr, ValtaNix.ITable table, ValtaNix.NDataGenericLoader.DataCtor ctor)
        {
            // Section 인식
            if (dr.BeginSection("[CommonValue]"))
            {
                // 해당 Section의 처음 Row 참조.
                var row = dr.GetCurrentRow();
                // Only the section's first row is read, as three fixed columns.
                row.GetColumn(0, out rts_elapsedTime);
                row.GetColumn(1, out rts_intervalTime);
                row.GetColumn(2, out rts_notify);
            }
            if (dr.BeginSection("[Table]"))
            {
                // 해당 Section의 모든 Row 참조.
                foreach (var row in dr)
                {
                    // Loader가 전달해준 데이터 객체를 생성.
                    // 생성은 생성하는 주체에서 해야한다. 로더에서 직접 사용되지 않는 경우가 많기 때문.
                    var obj = ctor();

                    // Loader한테 얻어온 생성 인스턴스의 SetData를 넘겨준다.
                    obj.SetData(row);

                    // 최종 ITable에 데이터 추가.
                    table.Add(obj);
                }
            }
            // Returns true whether or not either section was found.
            return true;
        }

        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            rts_table.Clear();
        }

        public void Release()
        {

            rts_table.Clear();
        }

        // ITable에서 상속받는 메서드.
        public void Add(ValtaNix.ISetRow isr)
        {
            var i = isr as NrPvpTimeStat;

            if (null != i)
                Add(i.unitKind, i);
            else
                MPLOG.LogError("NrPvpTimeStat cast error!");
        }

        public void Add(int kind, NrPvpTimeStat info)
        {
            // Dictionary.Add throws if two rows share a unit kind.
            rts_table.Add(kind, info);
        }
        public NrPvpTimeStat Get(int kind)
        {
            // Returns null for a kind that was never loaded.
            if (rts_table.ContainsKey(kind))
            {
                return rts_table[kind];
            }
            return null;
        }
    }


}
