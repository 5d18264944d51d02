/*
 * Holds one quest's definition: its code, the package, group and quest numbers parsed from that
 * code, rewards, preconditions, missions, next-quest links and per-team settings. It is filled
 * either row by row from data tables, with ReadInfo first and then the team, reward, precondition
 * and mission readers, or in one call from an NrQuestInfo through ParseNrQuestInfo. Callers then
 * test availability with IsEnable against a QuestPreCondition verifier and look up rewards,
 * preconditions and missions.
 */
using System.Collections.Generic;

namespace Quest
{
	public class Quest
	{
		public byte PackageKind = 0;
		public byte GroupKind = 0;

		public string Code
		{
			get { return _Code; }
		}

		public int Order
		{
			get { return order; } 
		}

		public int ReadyBattleTime
		{
			get { return _ReadyBattleTime; }
		}

		private string _Code = string.Empty;
		private int order;

		public short Kind = 0;

		private int _ReadyBattleTime = 0;

		public bool Completed = false;
		public int RewardRice = 0;
		public int TakeRice = 0;
		public int RewardTree = 0;
		public int TakeTree = 0;
		public int TakeStar = 0;

		private List<QuestReward> _Reward = new List<QuestReward>();
		private List<QuestPreConditionData> _PreConditionList = new List<QuestPreConditionData>();
		private List<QuestMissionData> _MissionList = new List<QuestMissionData>();

		/// <summary>
		/// The team arrays have five slots, but ReadTeamSetting fills only indices 0 to 3, so index
		/// 4 keeps its default.
		/// </summary>
		public int[] NextQuestKind = new int[2];
		public int[] Team = new int[5];
		public int[] Population_Team = new int[5];
		public int[] Rice_Team = new int[5];
		public string[] NickName_Team = new string[5];
		public int[] Nation = new int[5];

		public Quest()
		{
		}

		public Quest(int _order)
		{
			order = _order;
		}

		/// <summary>
		/// Column 0 is the code and column 1 is skipped. Columns 2 to 6 hold RewardRice,
		/// RewardTree, the ready battle time and the two next quest kinds. A row with an empty code
		/// returns true and changes nothing, so blank rows are not treated as failures.
		/// </summary>
		public bool ReadInfo(ValtaNix.NDataReader.Row row)
		{
			string code = string.Empty;
			row.GetColumn(0, ref code);

			if (string.IsNullOrEmpty(code) == true)
				return true;

			_Code = code;

			int colindex = 2;
			row.GetColumn(colindex++, ref RewardRice);
			row.GetColumn(colindex++, ref RewardTree);
			row.GetColumn(colindex++, ref _ReadyBattleTime);
			
			row.GetColumn(colindex++, ref NextQuestKind[0]);
			row.GetColumn(colindex++, ref NextQuestKind[1]);

			if (string.IsNullOrEmpty(_Code) == true)
				return true;

			// The code must parse into positive package, group and quest numbers. Otherwise a
			// warning is logged and false is returned, but the values read above stay assigned.
			PackageKind = QuestManager.ParseQuestPackageKind(_Code);
			GroupKind = QuestManager.ParseQuestGroupKind(_Code);
			Kind = QuestManager.ParseQuestKind(_Code);

			if (PackageKind <= 0 || GroupKind <= 0 || Kind <= 0)
			{
				NDebug.LogWarning("[Quest] Read Fail Quest_ReadInfo : {0}", _Code);
				return false;
			}

			// Only negative times fall back to 90; a time of zero is kept.
			if (_ReadyBattleTime < 0)
				_ReadyBattleTime = 90;

			return true;
		}

		/// <summary>
		/// The pre-increment skips column 0. Columns 1 to 4 are teams, 5 to 8 population, 9 to 12
		/// rice, 13 to 16 nicknames and 17 to 20 nations, each for teams 0 to 3. The method always
		/// returns true.
		/// </summary>
		public bool ReadTeamSetting(ValtaNix.NDataReader.Row row)
		{
			int colindex = 0;
			row.GetColumn(++colindex, ref Team[0]);
			row.GetColumn(++colindex, ref Team[1]);
			row.GetColumn(++colindex, ref Team[2]);
			row.GetColumn(++colindex, ref Team[3]);

			row.GetColumn(++colindex, ref Population_Team[0]);
			row.GetColumn(++colindex, ref Population_Team[1]);
			row.GetColumn(++colindex, ref Population_Team[2]); 
			row.GetColumn(++colindex, ref Population_Team[3]);

			row.GetColumn(++colindex, ref Rice_Team[0]);
			row.GetColumn(++colindex, ref Rice_Team[1]);
			row.GetColumn(++colindex, ref Rice_Team[2]);
			row.GetColumn(++colindex, ref Rice_Team[3]);

			row.GetColumn(++colindex, ref NickName_Team[0]);
			row.GetColumn(++colindex, ref NickName_Team[1]);
			row.GetColumn(++colindex, ref NickName_Team[2]);
			row.GetColumn(++colindex, ref NickName_Team[3]);

			row.GetColumn(++colindex, ref Nation[0]);
			row.GetColumn(++colindex, ref Nation[1]);
			row.GetColumn(++colindex, ref Nation[2]);
			row.GetColumn(++colindex, ref Nation[3]);

			return true;
		}

		/// <summary>
		/// Columns 1 to 3 hold the reward type name, kind and count. The type text is upper-cased
		/// and parsed as a QUESTREWARD name. If parsing fails, an empty type returns true so the
		/// blank row is skipped, while any other text logs a warning and returns false. Successful
		/// rows are appended to the reward list.
		/// </summary>
		public bool ReadReward(ValtaNix.NDataReader.Row row)
		{
			string strTypeKind = string.Empty;
			string strKind = string.Empty;
			string strCount = string.Empty;

			row.GetColumn(1, ref strTypeKind);
			row.GetColumn(2, ref strKind);
			row.GetColumn(3, ref strCount);

			try
			{
				var reward = (QuestReward.QUESTREWARD)System.Enum.Parse(typeof(QuestReward.QUESTREWARD), strTypeKind.ToUpper());
				_Reward.Add(new QuestReward(reward, strKind, strCount));
			}
			catch
			{
				if (string.IsNullOrEmpty(strTypeKind) == false)
				{
					NDebug.LogWarning("[Quest] Read Fail Quest_ReadReward : {0}", strTypeKind);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Uses the same column layout and failure rule as ReadReward, parses a PRECONDITION name
		/// and appends the result to the precondition list.
		/// </summary>
		public bool ReadPreCondition(ValtaNix.NDataReader.Row row)
		{
			string strTypeKind = string.Empty;
			string strKind = string.Empty;
			string strCount = string.Empty;
			
			row.GetColumn(1, ref strTypeKind);
			row.GetColumn(2, ref strKind);
			row.GetColumn(3, ref strCount);
			
			try
			{
				var condition = (QuestPreCondition.PRECONDITION)System.Enum.Parse(typeof(QuestPreCondition.PRECONDITION), strTypeKind.ToUpper());
				_PreConditionList.Add(new QuestPreConditionData(condition, strKind, strCount));
			}
			catch
			{
				if (string.IsNullOrEmpty(strTypeKind) == false)
				{
					NDebug.LogWarning("[Quest] Read Fail Quest_ReadPreCondition : {0}", strTypeKind);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Uses the same column layout and failure rule as ReadReward, parses a MISSION name and
		/// appends the result to the mission list.
		/// </summary>
		public bool ReadMission(ValtaNix.NDataReader.Row row)
		{
			string strTypeKind = string.Empty;
			string strKind = string.Empty;
			string strCount = string.Empty;
			
			row.GetColumn(1, ref strTypeKind);
			row.GetColumn(2, ref strKind);
			row.GetColumn(3, ref strCount);

			try
			{
				var mission = (QuestMission.MISSION)System.Enum.Parse(typeof(QuestMission.MISSION), strTypeKind.ToUpper());
				_MissionList.Add(new QuestMissionData(mission, strKind, strCount));
			}
			catch
			{
				if (string.IsNullOrEmpty(strTypeKind) == false)
				{
					NDebug.LogWarning("[Quest] Read Fail Quest_ReadMission : {0}", strTypeKind);
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Package and group are set to 0, and the code is formatted as package.group.kind with
		/// widths 3, 2 and 3, so quest kind 7 becomes 000.00.007. Preconditions are appended
		/// without clearing the list, and a source NextQuestKind longer than two throws
		/// IndexOutOfRangeException. A cash reward is added only when it is positive, and a
		/// DESTROYED mission with parameters 50 and 0 is always added.
		/// </summary>
		public void ParseNrQuestInfo(NrQuestInfo questinfo)
		{
			PackageKind = 0;
			GroupKind = 0;
			Kind = (short)questinfo.QuestKind;
			_Code = string.Format("{0:000}.{1:00}.{2:000}", PackageKind, GroupKind, Kind);
			_ReadyBattleTime = (int)questinfo.ReadyBattleTime;

			for (int cnt = 0; cnt < questinfo.PreConditionList.Count; ++cnt)
			{
				QuestPreConditionData precond = questinfo.PreConditionList[cnt];
				_PreConditionList.Add(precond);
			}

			for (int cnt = 0; cnt < questinfo.NextQuestKind.Length; ++cnt)
			{
				NextQuestKind[cnt] = questinfo.NextQuestKind[cnt];
			}

			if (questinfo.i32RewardCash > 0)
			{
				_Reward.Add(new QuestReward(QuestReward.QUESTREWARD.CASH, questinfo.i32RewardCash.ToString(), null));
			}

			AddMission(QuestMission.MISSION.DESTROYED, 50, 0);
		}

		public string GetTitle()
		{
			return ValtaNix.NTextManager.Instance.GetText("QuestTitle", _Code, string.Empty);
		}

		/// <summary>
		/// The mission table is looked up by the code built from the arguments, not from this
		/// quest's own fields. isContents picks Mission1 over Mission2 as the key into the
		/// PvPQuestStory text group.
		/// </summary>
		public string GetMissionText(byte packagekind, byte groupkind, short questkind, bool isContents)
		{
			string code = QuestManager.MakeCode(packagekind, groupkind, questkind);
			NrQuestMissionInfo info = NrTSingleton<TableQuestMission>.Instance.Get(code);

			if (isContents == true)
			{					
				return ValtaNix.NTextManager.Instance.GetText("PvPQuestStory", info.Mission1, string.Empty);
			}
			return ValtaNix.NTextManager.Instance.GetText("PvPQuestStory", info.Mission2, string.Empty);
		}

		public string GetFaceName(byte packagekind, byte groupkind, short questkind)
		{
			string code = QuestManager.MakeCode(packagekind, groupkind, questkind);
			NrQuestMissionInfo info = NrTSingleton<TableQuestMission>.Instance.Get(code);

			return info.QuestPortrait;
		}


		public bool IsComplete()
		{
			return Completed;
		}

		/// <summary>
		/// Every stored precondition must verify; they are checked in list order and the loop exits
		/// at the first failure. A quest with no preconditions is always enabled.
		/// </summary>
		public bool IsEnable(QuestPreCondition preconditioninfo)
		{
			foreach (QuestPreConditionData data in _PreConditionList)
			{
				if (preconditioninfo.Verify(data.Condition, data.Param1, data.Param2) == false)
					return false;
			}

			return true;
		}

		public int GetPreConditionCount()
		{
			return _PreConditionList.Count;
		}

		/// <summary>
		/// The list is indexed before the verifier is checked, so the index must be in range even
		/// when preconditioninfo is null, which returns an empty string.
		/// </summary>
		public string PreConditionComment(int index, QuestPreCondition preconditioninfo)
		{
			QuestPreConditionData precondition = _PreConditionList[index];
			if(preconditioninfo == null)
				return string.Empty;
			return preconditioninfo.Comment(precondition.Condition, precondition.Param1, precondition.Param2);
		}

		/// <summary>
		/// Returns a new array of the matches in list order, or an empty array when none match;
		/// FindReward works the same way on rewards.
		/// </summary>
		public QuestPreConditionData[] FindPreConditions(QuestPreCondition.PRECONDITION condition)
		{
			List<QuestPreConditionData> findconditions = new List<QuestPreConditionData>();

			foreach (QuestPreConditionData data in _PreConditionList)
			{
				if (data.Condition == condition)
				{
					findconditions.Add(data);
				}
			}

			return findconditions.ToArray();
		}

		public QuestReward[] FindReward(QuestReward.QUESTREWARD reward)
		{
			List<QuestReward> reward_list = new List<QuestReward>();

			foreach (QuestReward data in _Reward)
			{
				if (data.Reward == reward)
				{
					reward_list.Add(data);
				}
			}

			return reward_list.ToArray();
		}

		public int GetMissionCount()
		{
			return _MissionList.Count;
		}

		public QuestMissionData GetMission(int index)
		{
			return _MissionList[index];
		}

		/// <summary>
		/// Passes count through to the mission's own Comment; an index out of range throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string MissionComment(int index, int count)
		{
			QuestMissionData mission = _MissionList[index];
			if (mission == null)
				return string.Empty;
			return mission.Comment(count);
		}

		/// <summary>
		/// Parameters are stored as decimal strings, the same string form the table readers keep.
		/// </summary>
		public void AddMission(QuestMission.MISSION mission, int param1, int param2)
		{
			_MissionList.Add(new QuestMissionData(mission, param1.ToString(), param2.ToString()));
		}
	}
}
