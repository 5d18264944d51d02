namespace PROTOCOL
{
	/// <summary>
	/// Constants the game-server replies are compared with.
	/// </summary>
	public static class ConstDef
	{
		/// <summary>
		/// Result field of a reply.
		/// </summary>
		public enum PACKET_RESULT
		{
			SUCCESS = 0,
		}

		/// <summary>
		/// Building indexes of the territory: the main building (the palace) has its kind as
		/// index.
		/// </summary>
		public enum PLACE_INDEX
		{
			Main = GameDef.KIND_PALACE,
		}

		/// <summary>
		/// Type column of the unit table: the monsters of a hunting group.
		/// </summary>
		public enum UNIT_TYPE
		{
			SPUT = (int)GameDef.eUnitType.HuntMonster,
		}

		/// <summary>
		/// Item kinds a reward list shows for values that are not inventory items.
		/// </summary>
		public enum NGUI_ITEM_KIND
		{
			HORSENUM = GameDef.ITEM_KIND_HORSE,
		}
	}
}
