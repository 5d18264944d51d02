using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// What the player has done, against which a quest's preconditions are checked: the quests
	/// cleared (by code) and the palace level.
	/// </summary>
	public class QuestPreCondition
	{
		public enum PRECONDITION
		{
			NONE,
			QUEST,		// Param1: the code of a quest that must be cleared.
			LEVEL,		// Param1: the palace level needed.
		}

		public HashSet<string> ClearedQuests = new HashSet<string>();
		public int PalaceLevel = 0;

		public bool Verify(PRECONDITION condition, string param1, string param2)
		{
			switch (condition)
			{
				case PRECONDITION.QUEST:
					return ClearedQuests.Contains(param1);
				case PRECONDITION.LEVEL:
					return PalaceLevel >= int.Parse(param1);
				default:
					return true;
			}
		}

		/// <summary>
		/// The text of the condition: the "QuestPreCondition" text named after it, with {param}
		/// as Param1.
		/// </summary>
		public string Comment(PRECONDITION condition, string param1, string param2)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("QuestPreCondition", condition.ToString(), string.Empty);
			return text.Replace("{param}", param1);
		}
	}
}
