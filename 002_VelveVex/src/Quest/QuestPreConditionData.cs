namespace Quest
{
	/// <summary>
	/// One condition a quest needs before it opens, with its two parameters as the table gives
	/// them.
	/// </summary>
	public class QuestPreConditionData
	{
		public QuestPreCondition.PRECONDITION Condition;
		public string Param1;
		public string Param2;

		public QuestPreConditionData(QuestPreCondition.PRECONDITION condition, string param1, string param2)
		{
			Condition = condition;
			Param1 = param1;
			Param2 = param2;
		}
	}
}
