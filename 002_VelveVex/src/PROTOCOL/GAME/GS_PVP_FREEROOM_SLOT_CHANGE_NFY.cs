namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_FREEROOM_SLOT_CHANGE_NFY reads it.
	/// </summary>
	public class GS_PVP_FREEROOM_SLOT_CHANGE_NFY
	{
		public PROTOCOL.COMMON.PVP_USER_INFO[] SlotInfo = new PROTOCOL.COMMON.PVP_USER_INFO[5];

		public GS_PVP_FREEROOM_SLOT_CHANGE_NFY()
		{
			for (int i = 0; i < SlotInfo.Length; i++) SlotInfo[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
	}
}
