/// <summary>
/// The rune slot numbering of MyInfoManager.
/// </summary>
public partial class MyInfoManager
{
	/// <summary>
	/// Where the rune slots of a unit begin, by the rune's attribute: six attack slots from
	/// UNIT_SLOT_ATTACK, six defense slots from UNIT_SLOT_DEFENSE.
	/// </summary>
	public class UnitSlotNumType
	{
		public readonly int UNIT_SLOT_ATTACK = 0;
		public readonly int UNIT_SLOT_DEFENSE = 6;
	}

	/// <summary>
	/// The slot ranges of the runes (UNIT_SLOT_NUM_TYPE.UNIT_SLOT_ATTACK + index, ...).
	/// </summary>
	public readonly UnitSlotNumType UNIT_SLOT_NUM_TYPE = new UnitSlotNumType();
}
