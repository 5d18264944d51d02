namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_INFO_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_INFO_ACK
	{
		public short i16NumGuildMembers;
		public short i16NumGuildApplicants;
	}
}
