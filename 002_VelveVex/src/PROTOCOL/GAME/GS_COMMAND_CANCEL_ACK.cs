namespace PROTOCOL.GAME
{
	public class GS_COMMAND_CANCEL_ACK
	{
		public int Result;
		public long BIDX;
		public byte CommandType;
		public int Rice;
		public int Tree;
		public int Stone;
		public int Iron;
	}
}
