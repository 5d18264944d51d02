namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USE_MAGIC_NFY reads it.
	/// </summary>
	public class GS_USE_MAGIC_NFY
	{
		public int MagicNum;
		public int MagicPosX;
		public int MagicPosY;
		public int SrvFrame;
		public int TargetID;
		public int UnitID;
	}
}
