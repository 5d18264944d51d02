/*
 * Loads rune composition rules and keeps them in a dictionary keyed by grade. Each row holds a
 * grade with its cost, base probability, exploit deduction, sell price and grade text key.
 */
using System.Collections.Generic;
namespace BaseTable
{
    public class NrRuneComposeInfo : ValtaNix.ISetRow
    {
        public int grade;           // 조합할 룬의 등급
        public int compose_cost;    // 재료비.
        public int probability;     // 하급 루비로 중급을 만들 기본 확률.(100분비)
        public int fail_take_exploit;// 실패 시 차감되는 전공.
        public int sell_price;     // 판매시 획득 재화(룰레트)

        public int grade_text_key;      // 등급 텍스트 키(문자열 RUNE)

        public void SetData(ValtaNix.NDataReader.Row row)
        {
            // 원소 하나 늘어나는 것에 대비하여 Ordinal 방식으로 만드는 코드는 최대한 배제한다.
            int ordinal = 0;
            row.GetColumn(ordinal++, out grade);
            row.GetColumn(ordinal++, out compose_cost);
            row.GetColumn(ordinal++, out probability);
            // Column 3 is skipped, so fail_take_exploit comes from column 4 and the row spans
            // seven columns (0 to 6).
            ordinal++;
            row.GetColumn(ordinal++, out fail_take_exploit);
            row.GetColumn(ordinal++, out sell_price);
            row.GetColumn(ordinal++, out grade_text_key);
        }
        public object Clone()
        {
            return this;
        }
    }


    public class TableRuneCompose : NrTSingleton<TableRuneCompose> , ValtaNix.ITable
    {
        // ----------------------------------------
        // Members
        Dictionary<int, NrRuneComposeInfo> _table = new Dictionary<int, NrRuneComposeInfo>();
        
        // ----------------------------------------
        // Methods
        private TableRuneCompose()
        {
        }
        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            _table.Clear();
        }

        // ITable에서 상속받는 메서드.
        public void Add(ValtaNix.ISetRow isr)
        {
            var i = isr as NrRuneComposeInfo;

            // Rows are keyed by grade, so each grade may appear only once; Dictionary.Add in
            // AddInfo throws on a repeat.
            if (null != i)
                AddInfo(i.grade, i);
            else
                MPLOG.LogError("TableRuneCompose cast error!");
        }

        public void AddInfo(int kind, NrRuneComposeInfo info)
        {
            _table.Add(kind, info);
        }
        

        public NrRuneComposeInfo Get(int grade)
        {
            // Returns null when the grade has no row.
            if (_table.ContainsKey(grade) == false)
                return null;

            return _table[grade];
        }
    }
}
