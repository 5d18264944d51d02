namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_QUICKSTART_REQ.
	/// </summary>
	public class GS_PVP_QUICKSTART_REQ
	{
		public byte byPlayerCountType;
		public byte bySelectGeneral_Nation;
		public int i32SelectGeneral;
	}
}
