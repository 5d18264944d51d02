namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_Board_PGList_ACK
	{
		public int notice;
		public int eventNews;
	}
}
