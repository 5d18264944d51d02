namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RUNE_SET_ALL_REQ.
	/// </summary>
	public class GS_RUNE_SET_ALL_REQ
	{
		public int unit_kind;
		public int set_unit_state;
		public ushort atb;
	}
}
