/// <summary>
/// Where the rune slots of a unit begin, by the rune's attribute: six attack slots from
/// UNIT_SLOT_ATTACK, six defense slots from UNIT_SLOT_DEFENSE (MyInfoManager's slot numbers).
/// </summary>
public enum UNIT_SLOT_NUM_TYPE
{
	UNIT_SLOT_ATTACK = 0,
	UNIT_SLOT_DEFENSE = 6,
}
