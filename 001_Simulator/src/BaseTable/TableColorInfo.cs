/*
 * Stores color rows grouped by an integer kind and resolves a color from a kind plus either a
 * color index or a color name. Rows come in through Add(ISetRow) and are appended to the list for
 * their m_iKind. GetColor with an index first maps it to an uppercase name, then scans that kind's
 * list for the first row whose m_strColorName matches. Clear and Release both empty the whole
 * dictionary.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	public class TableColorInfo : NrTSingleton<BaseTable.TableColorInfo>, ITable
	{
		/// <summary>
		/// Alias members reuse the CT_ values, so Soldier and EFFECT both select kind 1 (CT_CHAR),
		/// and HP and HPBar both select kind 2. WORLDPVP_FERRUGO is CT_MAX + 1, which is 5.
		/// </summary>
		public enum eColorType
		{
			CT_BUILDING = 0,
			CT_CHAR,
			CT_HP,
			CT_NICKNAME,
			CT_MAX,
			BUILDING = CT_BUILDING,
			Soldier = CT_CHAR,
			EFFECT = CT_CHAR,
			HP = CT_HP,
			HPBar = CT_HP,
			UserInfo = CT_NICKNAME,
			TEAM = CT_NICKNAME,
			WORLDPVP_FERRUGO = CT_MAX + 1,
		}

		public enum eColorName
		{
			CN_BLUE = 0,
			CN_GREEN,
			CN_RED,
			CN_PURPLE,
			CN_SKYBLUE,
			CN_ORANGE,
			CN_MAX,
			/// <summary>
			/// The team aliases reuse color indexes: TeamPlayer11 is 0 (BLUE), TeamPlayer12 is 4
			/// (SKYBLUE), TeamPlayer21 is 2 (RED) and TeamPlayer22 is 5 (ORANGE).
			/// </summary>
			TeamPlayer11 = CN_BLUE,
			TeamPlayer12 = CN_SKYBLUE,
			TeamPlayer21 = CN_RED,
			TeamPlayer22 = CN_ORANGE,
		}

		/// <summary>
		/// Rows that share a kind keep their load order, so name lookups return the first matching
		/// row.
		/// </summary>
		public Dictionary<int, List<NrColorInfo>> m_ColorInfoList = new Dictionary<int, List<NrColorInfo>>();

		private TableColorInfo()
		{

		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_ColorInfoList.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrColorInfo recv_class = isr as NrColorInfo;

			if (null != recv_class)
			{
				Add(recv_class);
			}
			else
			{
				MPLOG.LogError("NrFilteringInfo error!");
			}
		}

		public void Add(NrColorInfo info)
		{
			if (m_ColorInfoList.ContainsKey(info.m_iKind) == true)
				m_ColorInfoList[info.m_iKind].Add(info);
			else
			{
				List<NrColorInfo> list = new List<NrColorInfo>();
				list.Add(info);
				m_ColorInfoList.Add(info.m_iKind, list);
			}
		}

		public NrColorInfo.tColorInfo GetColor(eColorType eKind, int iColorIdx)
		{
			string colorName = string.Empty;
			// An index that matches no case, such as CN_MAX (6), keeps the initial name and passes
			// it on unchanged.
			switch ((eColorName)iColorIdx)
			{
				case eColorName.CN_BLUE: colorName = "BLUE"; break;
				case eColorName.CN_GREEN: colorName = "GREEN"; break;
				case eColorName.CN_RED: colorName = "RED"; break;
				case eColorName.CN_PURPLE: colorName = "PURPLE"; break;
				case eColorName.CN_SKYBLUE: colorName = "SKYBLUE"; break;
				case eColorName.CN_ORANGE: colorName = "ORANGE"; break;
			}
			return GetColor(eKind, colorName);
		}

		public NrColorInfo.tColorInfo GetColor(eColorType eKind, string colorName)
		{
			NrColorInfo.tColorInfo res;
			
			// This default value is returned when the kind has no list or no row in it matches the
			// name.
			res = new NrColorInfo.tColorInfo();

			if (m_ColorInfoList.ContainsKey((int)eKind) == true)
			{
				List<NrColorInfo> list = m_ColorInfoList[(int)eKind];
				for (int i = 0; i < list.Count; i++)
				{
					// The match is an exact, case-sensitive string compare. For example,
					// GetColor(CT_HP, 2) looks for "RED" in the list for kind 2.
					if (list[i].m_strColorName == colorName)
					{
						res = list[i].m_tColorInfo;
						break;
					}
				}
			}

			return res;
		}
		
		/// <summary>
		/// Indexes the dictionary directly, so an unknown kind throws KeyNotFoundException, unlike
		/// GetColor.
		/// </summary>
		public List<NrColorInfo> GetList(int iKind)
		{
			return m_ColorInfoList[iKind];
		}
		
		public Dictionary<int, List<NrColorInfo>> GetList()
		{
			return m_ColorInfoList;
		}

		public void Release()
		{
			m_ColorInfoList.Clear();
		}
	}
}
