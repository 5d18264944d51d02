/// <summary>
/// Battle type of a free PvP room as the room list reads it (PVP room info BattleType). A common
/// room plays the common PvP unit set (GameDef.eBattleType.RTS, the type the room maker sends for
/// a common map); a party room is entered with its party only, not from the list.
/// </summary>
public enum BattleType
{
	COMMON = (int)GameDef.eBattleType.RTS,
	PARTY = 5,
}
