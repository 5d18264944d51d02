namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ATTACK_ANGLE_REQ.
	/// </summary>
	public class GS_ATTACK_ANGLE_REQ
	{
		public int i32RoomID;
		public int i32BuildID;
		public float fAngle;
		public int i32SoloClientFrame;
	}
}
