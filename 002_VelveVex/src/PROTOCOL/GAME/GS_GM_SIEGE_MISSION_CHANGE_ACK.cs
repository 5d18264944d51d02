namespace PROTOCOL.GAME
{
	public class GS_GM_SIEGE_MISSION_CHANGE_ACK
	{
		public int i32Result;
		public int IsComplete;
		public int IsEnable;
		public int i32Kind;
		public int i32Value;
	}
}
