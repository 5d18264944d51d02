namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_AC_CONTROL_INFO_NFY.
	/// </summary>
	public class GS_AC_CONTROL_INFO_NFY
	{
		public byte Type;
	}
}
