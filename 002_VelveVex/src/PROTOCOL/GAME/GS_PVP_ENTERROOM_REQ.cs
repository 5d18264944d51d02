namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_ENTERROOM_REQ.
	/// </summary>
	public class GS_PVP_ENTERROOM_REQ
	{
		public int i32RoomID;
		public int i32SelectGeneral;
		public byte bySelectGeneral_Nation;
		public char[] Password = new char[21];
		public byte byIsInvite;
	}
}
