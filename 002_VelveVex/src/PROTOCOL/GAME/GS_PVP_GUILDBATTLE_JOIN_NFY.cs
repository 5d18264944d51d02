namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_JOIN_NFY reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_JOIN_NFY
	{
		public int i32Result;
		public byte byCancel;
		public long i64UID;
	}
}
