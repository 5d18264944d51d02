namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_SB_APPLY_SET_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_SB_APPLY_SET_ACK
	{
		public byte byIsSiegeBattleApply;
	}
}
