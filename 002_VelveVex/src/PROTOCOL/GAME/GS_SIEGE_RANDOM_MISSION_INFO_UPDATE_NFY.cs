namespace PROTOCOL.GAME
{
	public class GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY
	{
		public int Result;
		public int Kind;
		public int Value;
	}
}
