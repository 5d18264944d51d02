/*
 * Loads leaderboard rows into lists grouped by kind and returns, per kind, only the rows that
 * belong to the running app. NrLeaderboard reads kind, condition text, key and package name from
 * columns 0 to 3, and TableLeaderboard.Add appends each row under its i32Kind. GetList builds a
 * fresh list on each call, so callers may change it without touching the table.
 */
using ValtaNix;
using System.Collections.Generic;

namespace BaseTable
{
	public class NrLeaderboard : ISetRow
	{
		public int i32Kind;
		public string strConditionText;
		public string strGoogleKey;
		public string strPackageName;

		public NrLeaderboard()
		{

		}

		public void SetData(NDataReader.Row row)
		{
			int iNumber = 0;
			
			row.GetColumn(iNumber++, out i32Kind);
			row.GetColumn(iNumber++, out strConditionText);
			row.GetColumn(iNumber++, out strGoogleKey);
			row.GetColumn(iNumber++, out strPackageName);
		}
	}

	public class TableLeaderboard : NrTSingleton<TableLeaderboard>, ITable
	{
		/// <summary>
		/// Both members equal 1, so a switch cannot list them as separate cases.
		/// </summary>
		public enum eLeaderboardKind
		{
			LK_BATTLE_RTS_RANKING_WIN = 1,
			RANK_SCORE = LK_BATTLE_RTS_RANKING_WIN,	// posted after a won ranking battle
        };

		public Dictionary<int, List<NrLeaderboard>> m_LeaderboardList;

		TableLeaderboard()
		{
			m_LeaderboardList = new Dictionary<int, List<NrLeaderboard>>();
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_LeaderboardList.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrLeaderboard Info = isr as NrLeaderboard;

			if (null != Info)
			{
				Add(Info);
			}
			else
			{
				MPLOG.LogError("NrLeaderboard error!");

				return;
			}
		}

		public void Add(NrLeaderboard info)
		{			
			if (m_LeaderboardList.ContainsKey(info.i32Kind) == true)
			{				
				m_LeaderboardList[info.i32Kind].Add(info);
			}
			else
			{
				List<NrLeaderboard> list = new List<NrLeaderboard>();
				list.Add(info);
				m_LeaderboardList.Add(info.i32Kind, list);
			}
		}

		public List<NrLeaderboard> GetList(int i32Kind)
		{
			if (m_LeaderboardList.ContainsKey(i32Kind) == true)
			{
				List<NrLeaderboard> list = new List<NrLeaderboard>();
				string strComPackageName = string.Empty;

				for (int i = 0; i < m_LeaderboardList[i32Kind].Count; i++)
				{
					// Example: strPackageName "a.b" yields "a.b.MainActivity", which must equal
					// AndroidJavaClassName exactly, case included. Rows for other packages are
					// skipped.
					strComPackageName = string.Format("{0}.MainActivity", m_LeaderboardList[i32Kind][i].strPackageName);					

					if (NrGlobalReference.Instance.AndroidJavaClassName == strComPackageName)
					{						
						list.Add(m_LeaderboardList[i32Kind][i]);
					}
				}
				return list;
			}
		
			// An unknown kind gives an empty list, never null.
			return new List<NrLeaderboard>();
		}
	}
}
