namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GENERAL_DIE_NFY.
	/// </summary>
	public class GS_GENERAL_DIE_NFY
	{
		public int DieKind;
	}
}
