namespace PROTOCOL.GAME
{
	public class GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK
	{
		public int Result;
		public int Cash;
		public int Gold;
		public int Exploit;
		public int Kind;
	}
}
