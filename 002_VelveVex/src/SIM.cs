/// <summary>
/// Room codes the battle screen reads from the room (CPvproom).
/// </summary>
public static class SIM
{
	/// <summary>
	/// The room's battle type as PVP_MakeRoomDlg sends it: 2 for a common map (NORMAL, no network
	/// panel), 4 for the PvP map (COLOSSEUM, four against four, with kill counts).
	/// </summary>
	public enum BattleType
	{
		NORMAL = 2,
		COLOSSEUM = 4,
	}
}
