namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RELOGIN_SIEGEBATTLE_VAILD_ACK reads it.
	/// </summary>
	public class GS_RELOGIN_SIEGEBATTLE_VAILD_ACK
	{
		public int Result;

		public enum eRESULT
		{
			SUCCESS = 0,
		}
	}
}
