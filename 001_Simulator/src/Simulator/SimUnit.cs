namespace Simulator
{
	/// <summary>
	/// What a unit is, as bit flags (a rune names the units it works on with them).
	/// </summary>
	public static class SimUnit
	{
		[System.Flags]
		public enum eUnitAttributes : ushort
		{
			NONE				= 0,
			BUILDING			= 1 << 0,
			BUILDING_SIEGE		= 1 << 1,
			GENERAL_FIGHT		= 1 << 2,
			GENERAL_STRATEGY	= 1 << 3,
			SOLDIER_FIGHT		= 1 << 4,
		}
	}
}
