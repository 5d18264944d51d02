namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USEMAP_VALUE_GET_REQ.
	/// </summary>
	public class GS_USEMAP_VALUE_GET_REQ
	{
		public long UserID;
		public int MapKind;
		public int i32SoloClientFrame;
	}
}
