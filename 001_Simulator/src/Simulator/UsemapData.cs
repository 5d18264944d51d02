using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// A custom map: its shared values and the start values of every player, its locations,
	/// triggers, and the units and effects placed at the start.
	/// </summary>
	public class UsemapData
	{
		/// <summary>A named number of the map's script.</summary>
		public class Value
		{
			public string name = string.Empty;
			public int value;
		}

		public Value[] values = new Value[0];
		public Value[] playerValues = new Value[0];
		public List<UsemapLocation> locationList = new List<UsemapLocation>();
		public List<UsemapTrigger> triggerList = new List<UsemapTrigger>();
		public List<UsemapUnit> unitList = new List<UsemapUnit>();
		public List<UsemapEffect> effectList = new List<UsemapEffect>();
	}
}
