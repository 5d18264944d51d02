namespace PROTOCOL.GAME
{
	public class GS_SIEGE_MISSION_COMPLETE_REQ
	{
		public int Kind;
	}
}
