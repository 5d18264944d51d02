/// <summary>
/// Building kinds the PvP make buttons name: the commander's building (the palace, kind 15),
/// whose make buttons list the player's generals.
/// </summary>
public enum Kind
{
	BUILD_CMD_SOLDIER = GameDef.KIND_PALACE,
}
