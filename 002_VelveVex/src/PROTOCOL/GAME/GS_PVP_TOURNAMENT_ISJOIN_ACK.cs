namespace PROTOCOL.GAME
{
	public class GS_PVP_TOURNAMENT_ISJOIN_ACK
	{
		public byte byIsJoin;
	}
}
