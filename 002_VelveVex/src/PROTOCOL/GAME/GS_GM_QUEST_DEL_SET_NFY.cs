namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GM_QUEST_DEL_SET_NFY.
	/// </summary>
	public class GS_GM_QUEST_DEL_SET_NFY
	{
		public int Type;
		public byte QuestPackageKind;
	}
}
