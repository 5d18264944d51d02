/*
 * Holds a room-entry notice: who entered, the room's settings, a result code and five user slots.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ENTERROOM_NFY reads it.
	/// </summary>
	public class GS_PVP_ENTERROOM_NFY
	{
		public long i64EnterUserUID;
		public PROTOCOL.COMMON.PVP_USER_INFO[] SlotInfo = new PROTOCOL.COMMON.PVP_USER_INFO[5];
		public byte byBattleType;
		public int i32GroundMapKind;
		public int i32MaxRoomUser;
		public int i32RoomID;
		public byte byIsInvite;
		public int i32Result;

		public GS_PVP_ENTERROOM_NFY()
		{
			// Fills all five slots with new objects so that no slot is null.
			for (int i = 0; i < SlotInfo.Length; i++) SlotInfo[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
	}
}
