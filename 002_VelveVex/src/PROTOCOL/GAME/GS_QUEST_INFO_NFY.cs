namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUEST_INFO_NFY reads it.
	/// </summary>
	public class GS_QUEST_INFO_NFY
	{
		public int Cnt;
	}
}
