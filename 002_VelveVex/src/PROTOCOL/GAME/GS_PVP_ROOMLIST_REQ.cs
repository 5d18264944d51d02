namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_ROOMLIST_REQ.
	/// </summary>
	public class GS_PVP_ROOMLIST_REQ
	{
		public byte byMapType;
		public byte byFindEnterRoom;
		public int i32CurPage;
	}
}
