namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ENCRYPTKEY_NFY reads it.
	/// </summary>
	public class GS_ENCRYPTKEY_NFY
	{
		public byte ui8Key1_send;
		public byte ui8Key2_send;
		public byte ui8Key1_recv;
		public byte ui8Key2_recv;
		public long serverTime;
		public long UTCSECOND;
	}
}
