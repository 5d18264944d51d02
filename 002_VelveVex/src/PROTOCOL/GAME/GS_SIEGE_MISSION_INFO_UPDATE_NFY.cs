namespace PROTOCOL.GAME
{
	public class GS_SIEGE_MISSION_INFO_UPDATE_NFY
	{
		public int Result;
		public bool IsEnable;
		public int Kind;
		public int i32Value;
	}
}
