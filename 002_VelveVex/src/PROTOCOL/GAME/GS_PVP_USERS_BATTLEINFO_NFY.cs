/*
 * Carries a PvP battle's setup from the game server: map kinds, room, random seed, latency type
 * and five player slots.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_USERS_BATTLEINFO_NFY reads it.
	/// </summary>
	public class GS_PVP_USERS_BATTLEINFO_NFY
	{
		public int GroundMapKind;
		public PROTOCOL.COMMON.PVP_USER_INFO[] UserInfos = new PROTOCOL.COMMON.PVP_USER_INFO[5];
		public int PvpMapKind;
		public int i32RandSeed;
		public int i32RoomId;
		public sbyte i8LatencyType;

		public GS_PVP_USERS_BATTLEINFO_NFY()
		{
			// Fills each of the five slots up front, so they are not null when the packet is read.
			for (int i = 0; i < UserInfos.Length; i++) UserInfos[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
	}
}
