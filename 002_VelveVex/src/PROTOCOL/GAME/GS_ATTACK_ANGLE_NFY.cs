namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ATTACK_ANGLE_NFY reads it.
	/// </summary>
	public class GS_ATTACK_ANGLE_NFY
	{
		public float fAngle;
		public int i32BuildID;
		public int i32SrvFrame;
	}
}
