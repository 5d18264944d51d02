/*
 * Loads per-stat-type unit detail rows, each holding a kind, a comment and ten integer stat types
 * read in column order. The rows are kept in a dictionary keyed by that kind for lookup.
 */
using System.Collections.Generic;
namespace BaseTable
{
    public class NrPvpUnitDetailInfo : ValtaNix.ISetRow
    {
        public const int STAT_LENGTH = 10;
        public int m_nStatTypeKind;
        public string m_strComment;
        public int[] m_anStatType = new int[STAT_LENGTH];
        public void SetData(ValtaNix.NDataReader.Row row)
        {
            // 원소 하나 늘어나는 것에 대비하여 Ordinal 방식으로 만드는 코드는 최대한 배제한다.
            int ordinal = 0;
            row.GetColumn(ordinal++, out m_nStatTypeKind);
            row.GetColumn(ordinal++, out m_strComment);
            // The ten stat types fill columns 2 to 11, so a row has twelve columns.
            for (int i = 0; i < STAT_LENGTH; i++)
            {
                row.GetColumn(ordinal++, out m_anStatType[i]);
            }
        }
    }

    public class TablePvpUnitDetail : NrTSingleton<TablePvpUnitDetail>, ValtaNix.ITable
    {
        // ----------------------------------------
        // Members
        public Dictionary<int, NrPvpUnitDetailInfo> m_dicUnitDetailInfo = new Dictionary<int, NrPvpUnitDetailInfo>();

        // ----------------------------------------
        // Methods
        private TablePvpUnitDetail()
        {
        }
        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            m_dicUnitDetailInfo.Clear();
        }

        public void Release()
        {
            m_dicUnitDetailInfo.Clear();
        }

        // ITable에서 상속받는 메서드.
        public void Add(ValtaNix.ISetRow isr)
        {
            var i = isr as NrPvpUnitDetailInfo;

            if (null != i)
                Add(i.m_nStatTypeKind, i);
            else
                MPLOG.LogError("NrPvpUnitDetailInfo cast error!");
        }

        public void Add(int i32StatTypeKind, NrPvpUnitDetailInfo info)
        {
            // Dictionary.Add throws if two rows share a stat type kind.
            m_dicUnitDetailInfo.Add(i32StatTypeKind, info);
        }

        public NrPvpUnitDetailInfo Get(int i32Kind)
        {
            // Returns null rather than throwing for an unknown kind.
            if (m_dicUnitDetailInfo.ContainsKey(i32Kind) == false)
                return null;

            return m_dicUnitDetailInfo[i32Kind];
        }
    }
}
