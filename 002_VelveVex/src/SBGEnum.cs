/// <summary>
/// Values of the PvP room as the battle server numbers them.
/// </summary>
public static class SBGEnum
{
	public enum BATTLE_TYPE : byte
	{
		/// <summary>A room of the user-made map battle (GameDef.E_PVP_BattleType.eUseMapBattle).</summary>
		BT_PCROOM = (byte)GameDef.E_PVP_BattleType.eUseMapBattle,
	}
}
