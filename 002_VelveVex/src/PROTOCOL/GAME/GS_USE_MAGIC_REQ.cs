namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USE_MAGIC_REQ.
	/// </summary>
	public class GS_USE_MAGIC_REQ
	{
		public int i32SoloClientFrame;
		public int UnitID;
		public int MagicNum;
		public float MagicPosX;
		public float MagicPosY;
		public int TargetID;
	}
}
