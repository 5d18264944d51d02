namespace PROTOCOL.GAME
{
	public class GS_SIEGE_RANDOM_MISSION_INFO_NFY
	{
		public int Cnt;
	}
}
