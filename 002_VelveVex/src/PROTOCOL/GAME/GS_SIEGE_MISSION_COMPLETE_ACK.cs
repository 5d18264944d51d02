namespace PROTOCOL.GAME
{
	public class GS_SIEGE_MISSION_COMPLETE_ACK
	{
		public int Result;
		public int Cash;
		public int Gold;
		public int Exploit;
		public int IsComplete;
		public int Kind;
		public int i32Value;
	}
}
