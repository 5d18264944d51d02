namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_USERJOIN_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_USERJOIN_ACK
	{
		public int i32Result;
		public byte byCancel;
		public int i32SelectGeneral;
	}
}
