namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_MATCHBATTLE_USERINFO_NFY reads it.
	/// </summary>
	public class GS_PVP_MATCHBATTLE_USERINFO_NFY
	{
		public byte byBattleType;
		public PROTOCOL.COMMON.PVP_USER_INFO[] SlotInfo = new PROTOCOL.COMMON.PVP_USER_INFO[5];
		public int i32RoomID;
		public int i32GroundMapKind;
		public int i32MapHashKey;

		public GS_PVP_MATCHBATTLE_USERINFO_NFY()
		{
			for (int i = 0; i < SlotInfo.Length; i++) SlotInfo[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
	}
}
