namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY
	{
		public long i64OffenserUID;
	}
}
