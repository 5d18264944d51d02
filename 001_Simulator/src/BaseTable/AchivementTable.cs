/*
 * Loads achievement rows, groups them by kind, and returns them filtered to the running app. Each
 * NrAchievement fills its fields from consecutive row columns. TableAchievement.Add(ISetRow) casts
 * each row and appends it under its i32Kind. GetList keeps only the rows whose package name plus
 * ".MainActivity" equals NrGlobalReference.Instance.AndroidJavaClassName, so one table can hold
 * rows for several packages.
 */
using ValtaNix;
using System.Collections.Generic;

namespace BaseTable
{
	public class NrAchievement : ISetRow
	{
		public int i32Kind;
		public string strConditionText;
		public int i32Param;
		public string strGoogleKey;
		public string strPackageName;

		public NrAchievement()
		{

		}

		public void SetData(NDataReader.Row row)
		{
			// Columns are read by position: kind, condition text, param, key and package name sit
			// at columns 0 to 4, so reordering these calls shifts every field.
			int iNumber = 0;
			
			row.GetColumn(iNumber++, out i32Kind);
			row.GetColumn(iNumber++, out strConditionText);
			row.GetColumn(iNumber++, out i32Param);
			row.GetColumn(iNumber++, out strGoogleKey);
			row.GetColumn(iNumber++, out strPackageName);
		}
	}

	public class TableAchievement : NrTSingleton<TableAchievement>, ITable
	{
		/// <summary>
		/// Members number upward from 1 in declaration order, so HC is 11, Count is 12 and
		/// ACHIEVE_KILLPRISONER is 21; cast to int, a member is the i32Kind that GetList takes.
		/// </summary>
		public enum eAchievementKind
		{
			AK_BATTLE_SIEGE_WIN = 1,
			AK_PALACE_LEVEL,
			AK_JOIN_GUILD,
			AK_JOIN_SCHOOL,
			AK_BATTLE_SIEGE,
			AK_BATTLE_RTS_RANKING,
			AK_BATTLE_RTS_RANKING_WIN,
			AK_STORY_SIEGE,
			AK_STORY_RTS,
			AK_REINFORCEMENT_RTS,
			HC,
			Count,
			PRACTICE,
			PVP_TRAINING,
			PVP_BATTLE_CNT,
			PLAY_RANK_BATTLE,
			LEAGUE,
			STORY_COMPLATE,
			STRATUS_QUEST_SUCCESS,
			normal_war,
			ACHIEVE_KILLPRISONER,
		};

		public Dictionary<int, List<NrAchievement>> m_AchievementList;

		TableAchievement()
		{
			m_AchievementList = new Dictionary<int, List<NrAchievement>>();
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_AchievementList.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrAchievement Info = isr as NrAchievement;

			if (null != Info)
			{
				Add(Info);
			}
			else
			{
				MPLOG.LogError("NrAchievement error!");

				return;
			}
		}

		public void Add(NrAchievement info)
		{			
			if (m_AchievementList.ContainsKey(info.i32Kind) == true)
			{				
				m_AchievementList[info.i32Kind].Add(info);
			}
			else
			{
				List<NrAchievement> list = new List<NrAchievement>();
				list.Add(info);
				m_AchievementList.Add(info.i32Kind, list);
			}
		}

		public List<NrAchievement> GetList(int i32Kind)
		{
			if (m_AchievementList.ContainsKey(i32Kind) == true)
			{
				List<NrAchievement> list = new List<NrAchievement>();
				string strComPackageName = string.Empty;

				for (int i = 0; i < m_AchievementList[i32Kind].Count; i++)
				{
					// Example: strPackageName "a.b" gives "a.b.MainActivity", which must equal
					// AndroidJavaClassName exactly, case included.
					strComPackageName = string.Format("{0}.MainActivity", m_AchievementList[i32Kind][i].strPackageName);					

					if (NrGlobalReference.Instance.AndroidJavaClassName == strComPackageName)
					{						
						list.Add(m_AchievementList[i32Kind][i]);
					}
				}
				return list;
			}
		
			return new List<NrAchievement>();
		}
	}
}
