namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_LEFTSEAT_RELOGIN_ACK reads it.
	/// </summary>
	public class GS_LEFTSEAT_RELOGIN_ACK
	{
		public short i16MapUniq;
		public int i32Cnt;
		public byte byType;
	}
}
