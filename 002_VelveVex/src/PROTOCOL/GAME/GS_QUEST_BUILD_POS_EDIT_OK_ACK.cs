namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUEST_BUILD_POS_EDIT_OK_ACK reads it.
	/// </summary>
	public class GS_QUEST_BUILD_POS_EDIT_OK_ACK
	{
		public int Result;
	}
}
