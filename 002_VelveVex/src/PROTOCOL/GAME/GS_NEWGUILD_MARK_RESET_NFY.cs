namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MARK_RESET_NFY
	{
		public long i64GuildID;
	}
}
