namespace PROTOCOL.GAME
{
	public class GS_PVP_INVITE_REFUSE_ACK
	{
		public char[] SendNick = new char[21];
	}
}
