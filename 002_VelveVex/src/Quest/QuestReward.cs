namespace Quest
{
	/// <summary>
	/// One reward of a quest: its kind (named in the quest table, e.g. "cash", "unit") and two
	/// parameters as the table writes them (for a unit: its code and level; for cash: the amount).
	/// </summary>
	public class QuestReward
	{
		public enum QUESTREWARD
		{
			CASH,
			EXPLOIT,
			ITEM,
			RUNE,
			UNIT,
		}

		private QUESTREWARD _Reward;
		private string _Param1;
		private string _Param2;

		public QuestReward(QUESTREWARD reward, string param1, string param2)
		{
			_Reward = reward;
			_Param1 = param1;
			_Param2 = param2;
		}

		public QUESTREWARD Reward
		{
			get { return _Reward; }
		}

		public string Param1
		{
			get { return _Param1; }
		}

		public string Param2
		{
			get { return _Param2; }
		}
	}
}
