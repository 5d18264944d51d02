using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// A quest as the server describes it: its kind, battle preparation time, preconditions, next
	/// quests and cash reward.
	/// </summary>
	public class NrQuestInfo
	{
		public int QuestKind;
		public long ReadyBattleTime;
		public List<QuestPreConditionData> PreConditionList = new List<QuestPreConditionData>();
		public int[] NextQuestKind = new int[2];
		public int i32RewardCash;
	}
}
