using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// A trigger of the custom map: for the players (selPlayer bits) and groups (selGroup
	/// bits) it is meant for, when all its conditions hold its actions run in order. useTrigger
	/// marks it done unless preserveTrigger keeps it alive; waitTime and passActionIdx hold a
	/// pause in the middle of the actions.
	/// </summary>
	public class UsemapTrigger
	{
		public int selPlayer;
		public int selGroup;
		public bool useTrigger;
		public bool preserveTrigger;
		public double waitTime;
		public int passActionIdx;
		public List<UsemapCondition> conditionList = new List<UsemapCondition>();
		public List<UsemapAction> actionList = new List<UsemapAction>();

		/// <summary>A copy for one player: its own state, its own copies of the conditions and actions.</summary>
		public UsemapTrigger Copy()
		{
			var t = new UsemapTrigger();
			t.selPlayer = selPlayer;
			t.selGroup = selGroup;
			t.useTrigger = useTrigger;
			t.preserveTrigger = preserveTrigger;
			t.waitTime = waitTime;
			t.passActionIdx = passActionIdx;
			for (int i = 0; i < conditionList.Count; ++i)
			{
				t.conditionList.Add((UsemapCondition)conditionList[i].Copy());
			}
			for (int i = 0; i < actionList.Count; ++i)
			{
				t.actionList.Add((UsemapAction)actionList[i].Copy());
			}
			return t;
		}
	}
}
