/// <summary>
/// The slots of a PvP room: MAX is the length of the SlotInfo arrays the room packets carry.
/// </summary>
public enum eSLOT_OF_PVP
{
	MAX = 5,
}
