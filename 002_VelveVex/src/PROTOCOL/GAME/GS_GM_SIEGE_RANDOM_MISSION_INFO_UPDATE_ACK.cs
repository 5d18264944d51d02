namespace PROTOCOL.GAME
{
	public class GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_ACK
	{
		public int i32Result;
		public int i32Kind;
		public int i32Value;
	}
}
