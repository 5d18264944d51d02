namespace Quest
{
	/// <summary>
	/// One goal of a quest, with its two parameters as the table gives them.
	/// </summary>
	public class QuestMissionData
	{
		public QuestMission.MISSION Mission;
		public string Param1;
		public string Param2;

		public QuestMissionData(QuestMission.MISSION mission, string param1, string param2)
		{
			Mission = mission;
			Param1 = param1;
			Param2 = param2;
		}

		/// <summary>
		/// The text of the goal: the "QuestMission" text named after it, with {param} as Param1
		/// and {count} as the count reached so far.
		/// </summary>
		public string Comment(int count)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("QuestMission", Mission.ToString(), string.Empty);
			return text.Replace("{param}", Param1).Replace("{count}", count.ToString());
		}
	}
}
