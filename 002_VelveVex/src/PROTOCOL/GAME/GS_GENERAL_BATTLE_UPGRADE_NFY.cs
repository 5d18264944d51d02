namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GENERAL_BATTLE_UPGRADE_NFY reads it.
	/// </summary>
	public class GS_GENERAL_BATTLE_UPGRADE_NFY
	{
		public int Result;
		public int[] UnitKind = new int[10];
		public int[] UnitLevel = new int[10];
		public int[] UnitExp = new int[10];
	}
}
