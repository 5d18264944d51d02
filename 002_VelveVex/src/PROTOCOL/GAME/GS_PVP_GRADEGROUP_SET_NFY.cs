namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GRADEGROUP_SET_NFY reads it.
	/// </summary>
	public class GS_PVP_GRADEGROUP_SET_NFY
	{
		public int grade;
		public int gradegroup;
	}
}
