namespace PROTOCOL.GAME
{
	public class GS_GM_SIEGE_MISSION_CHANGE_REQ
	{
		public int i32Kind;
	}
}
