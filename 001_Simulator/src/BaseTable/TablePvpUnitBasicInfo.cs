/*
 * Loads basic PvP unit rows and keeps them in a dictionary keyed by unit kind.
 * NrPvpUnitBasicInfo.SetData reads twenty-four columns in a fixed order and replaces the name
 * column with text looked up from the name type and index. The table exposes lookup by kind and
 * the whole dictionary.
 */
using System.Collections.Generic;
namespace BaseTable
{
    public partial class NrPvpUnitBasicInfo : ValtaNix.ISetRow
    {
        public int m_i32Kind;
        public string m_strCode;
        public string m_strNameType;
        public int m_i32NameIdx;
        public string m_strName;
        public int m_i32Wheat;
        public int m_i32TotalCost;
        public int m_i32TotalMakeTime;
        public int m_i32Nation;
        public int m_i32Text_Nation;
        public string m_strPot_Image;
        public string m_strText_Explain;
        public int m_i32Type;
        public string m_strFullImage;
        public string m_strLobbySoundStay;
        public string m_strLobbySoundAttack;
        public string m_strLobbySoundVoice;
        public string m_strLobbySoundCasting;
        public string m_strSpriteName;
        public int m_nSpecial_TextKey;
        public int m_i32StatTypeKind;
        public string m_strQuestTalkEffect;
        public string m_strTechtreeSpriteName;
        public int m_i32TechTipTextKey;

        public void SetData(ValtaNix.NDataReader.Row row)
        {
            int ordinal = 0;
            // Columns are read strictly by position, so the data file must keep this order;
            // inserting a column shifts every later field.
            row.GetColumn(ordinal++, out m_i32Kind);
            row.GetColumn(ordinal++, out m_strCode);
            row.GetColumn(ordinal++, out m_strNameType);
            row.GetColumn(ordinal++, out m_i32NameIdx);
            // The name column is still read so that ordinal stays aligned with the following
            // columns, even though its value is overwritten right after.
            row.GetColumn(ordinal++, out m_strName);
            // 이름은 텍스트 테이블에서 가져온다.
            m_strName = ValtaNix.NTextManager.Instance.GetText(m_strNameType, m_i32NameIdx);
            row.GetColumn(ordinal++, out m_i32Wheat);
            row.GetColumn(ordinal++, out m_i32TotalCost);
            row.GetColumn(ordinal++, out m_i32TotalMakeTime);
            row.GetColumn(ordinal++, out m_i32Nation);
            row.GetColumn(ordinal++, out m_i32Text_Nation);
            row.GetColumn(ordinal++, out m_strPot_Image);
            row.GetColumn(ordinal++, out m_strText_Explain);
            row.GetColumn(ordinal++, out m_i32Type);
            row.GetColumn(ordinal++, out m_strFullImage);
            row.GetColumn(ordinal++, out m_strLobbySoundStay);
            row.GetColumn(ordinal++, out m_strLobbySoundAttack);
            row.GetColumn(ordinal++, out m_strLobbySoundVoice);
            row.GetColumn(ordinal++, out m_strLobbySoundCasting);
            row.GetColumn(ordinal++, out m_strSpriteName);
            row.GetColumn(ordinal++, out m_nSpecial_TextKey);
            row.GetColumn(ordinal++, out m_i32StatTypeKind);
            row.GetColumn(ordinal++, out m_strQuestTalkEffect);
            row.GetColumn(ordinal++, out m_strTechtreeSpriteName);
            row.GetColumn(ordinal++, out m_i32TechTipTextKey);
        }
    }

    public class TablePvpUnitBasicInfo : NrTSingleton<TablePvpUnitBasicInfo> , ValtaNix.ITable
	{
          
        /// <summary>
        /// Values run from UT_SOLDIER = 1 to UT_DEFENCETOWER = 5, then UT_MAX = 6 and WALL = 7, so
        /// WALL sits past UT_MAX.
        /// </summary>
        public enum eUnitType
        {
            UT_SOLDIER = 1,  // 0: unknown, 1: me
            UT_GENERAL,      // 2: 봉록
            UT_BUILDING,     // 3: 건물

            UT_WEAPON,		 // 4: 무기

            UT_DEFENCETOWER, // 5: 방어형 건물 

            UT_MAX,

            WALL,
        }
        // ----------------------------------------
        // Members

        public Dictionary<int, NrPvpUnitBasicInfo> m_UnitInfoList = new Dictionary<int, NrPvpUnitBasicInfo>();

		// ----------------------------------------
		// Methods
        private TablePvpUnitBasicInfo()
        {
        }
		public bool Initialize()
		{
			return true;
		}

        public void Clear()
		{
			m_UnitInfoList.Clear();
		}

		public void Release()
		{
			m_UnitInfoList.Clear();
		}

		// ITable에서 상속받는 메서드.
		public void Add(ValtaNix.ISetRow isr)
		{
            var i = isr as NrPvpUnitBasicInfo;

            if (null != i)
                Add(i.m_i32Kind, i);
			else
				MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
		}

        public void Add(int i32Kind, NrPvpUnitBasicInfo info)
		{
            // Dictionary.Add throws on a repeated kind.
            m_UnitInfoList.Add(i32Kind, info);			
		}

        public NrPvpUnitBasicInfo Get(int i32Kind)
		{
            // Returns null rather than throwing for an unknown kind.
            if (m_UnitInfoList.ContainsKey(i32Kind) == false)
				return null;

            return m_UnitInfoList[i32Kind];
		}

        public System.Collections.Generic.Dictionary<int, NrPvpUnitBasicInfo> GetBuildList()
        {
            // Returns the dictionary itself, not a copy, so changes made by the caller alter the
            // table.
            return m_UnitInfoList;
        }
	}
}
