namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK reads it.
	/// </summary>
	public class GS_PVP_MAP_ACHIEVE_COMPLETE_ACK
	{
		public int i32Result;
		public int i32Exploit;
		public int i32Cash;
		public byte byBattleType;
		public byte byIsComplete;
		public byte byRewardType;
		public int i32UsemapKind;
		public int i32UIIndex;
	}
}
