namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_CHANGE_LEVEL_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_CHANGE_LEVEL_ACK
	{
		public short i16Level;
	}
}
