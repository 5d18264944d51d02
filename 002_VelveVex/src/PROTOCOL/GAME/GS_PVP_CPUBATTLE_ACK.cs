/*
 * Holds the game server's CPU battle data: map kinds, random seed, map hash, battle type, room ID
 * and five player slots.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_CPUBATTLE_ACK reads it.
	/// </summary>
	public class GS_PVP_CPUBATTLE_ACK
	{
		public int GroundMapKind;
		public PROTOCOL.COMMON.PVP_USER_INFO[] UserInfos = new PROTOCOL.COMMON.PVP_USER_INFO[5];
		public int PvpMapKind;
		public int i32RandSeed;
		public int MapHash;
		public byte byBattleType;
		public int i32RoomId;

		public GS_PVP_CPUBATTLE_ACK()
		{
			// A new array of class elements holds nulls, so each slot gets its own empty
			// PVP_USER_INFO before any field is read or written.
			for (int i = 0; i < UserInfos.Length; i++) UserInfos[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
	}
}
