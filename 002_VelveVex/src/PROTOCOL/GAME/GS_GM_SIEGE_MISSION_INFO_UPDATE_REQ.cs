namespace PROTOCOL.GAME
{
	public class GS_GM_SIEGE_MISSION_INFO_UPDATE_REQ
	{
		public int i32Kind;
	}
}
