/*
 * Loads PvP unit status rows of five columns (kind, stat type, comment, text type, text key) and
 * keeps them in a dictionary keyed by status kind. Get returns null when a kind is not loaded.
 */
using System.Collections.Generic;
namespace BaseTable
{        
    public class NrPvpUnitStatusInfo : ValtaNix.ISetRow
    {
        public int m_nStatKind;
        public string m_strStatType;
        public string m_strComment;
        public string m_strTextType;
        public int m_nTextKey;

        public void SetData(ValtaNix.NDataReader.Row row)
        {
            int ordinal = 0;
            // Columns are read strictly by position, so the data file must keep this order.
            row.GetColumn(ordinal++, out m_nStatKind);
            row.GetColumn(ordinal++, out m_strStatType);
            row.GetColumn(ordinal++, out m_strComment);
            row.GetColumn(ordinal++, out m_strTextType);
            row.GetColumn(ordinal++, out m_nTextKey);
        }
    }

    public class TablePvpUnitStatusInfo : NrTSingleton<TablePvpUnitStatusInfo>, ValtaNix.ITable
    {
        // ----------------------------------------
        // Members
        public Dictionary<int, NrPvpUnitStatusInfo> m_dicUnitStatusInfo = new Dictionary<int, NrPvpUnitStatusInfo>();

        // ----------------------------------------
        // Methods
        private TablePvpUnitStatusInfo()
        {
        }
        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            // Clear and Release do the same thing: both empty the dictionary.
            m_dicUnitStatusInfo.Clear();
        }

        public void Release()
        {
            m_dicUnitStatusInfo.Clear();
        }

        // ITable에서 상속받는 메서드.
        public void Add(ValtaNix.ISetRow isr)
        {
            var i = isr as NrPvpUnitStatusInfo;

            if (null != i)
                Add(i.m_nStatKind, i);
            else
                MPLOG.LogError("NrPvpUnitStatusInfo cast error!");
        }

        public void Add(int a_nStatKind, NrPvpUnitStatusInfo info)
        {
            // A duplicate status kind makes Dictionary.Add throw, so that row is not stored.
            m_dicUnitStatusInfo.Add(a_nStatKind, info);
        }

        public NrPvpUnitStatusInfo Get(int i32Kind)
        {
            if (m_dicUnitStatusInfo.ContainsKey(i32Kind) == false)
                return null;

            return m_dicUnitStatusInfo[i32Kind];
        }
    }
}
