namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY
	{
		public long i64UID;
		public byte byIsFreeWin;
	}
}
