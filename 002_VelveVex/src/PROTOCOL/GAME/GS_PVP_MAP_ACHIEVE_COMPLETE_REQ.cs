namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ.
	/// </summary>
	public class GS_PVP_MAP_ACHIEVE_COMPLETE_REQ
	{
		public int i32UsemapKind;
		public byte byBattleType;
		public byte byRewardType;
		public int i32CurrValue;
		public int i32UIIndex;
	}
}
