namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_Board_PGList_ACK
	{
		public bool notice;
		public bool eventNews;
	}
}
