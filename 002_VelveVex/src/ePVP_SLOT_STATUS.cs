/// <summary>
/// The state of a PvP room's slot. A room a player has just entered starts not ready.
/// </summary>
public enum ePVP_SLOT_STATUS : byte
{
	NOT_READY = 0,
}
