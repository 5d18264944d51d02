/// <summary>
/// Whole-number constants shared by the screens. A unit's rune slots are numbered from the
/// offset of its rune kind: strategy runes from 1, siege runes from 100 (GameDef.eRUNE_UNIT_SLOT_NUM).
/// </summary>
public static class GlobalInt
{
	public const int RUNE_EQUIP_SLOT_UNIT_OFFSET = 1;
	public const int RUNE_EQUIP_SLOT_UNIT_SIEGE_OFFSET = 100;
}
