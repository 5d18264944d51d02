/// <summary>
/// The rune slot numbering of MyInfoManager.
/// </summary>
public partial class MyInfoManager
{
	/// <summary>
	/// The slot ranges of the runes (UNIT_SLOT_NUM_TYPE.UNIT_SLOT_ATTACK + index, ...).
	/// </summary>
	public UNIT_SLOT_NUM_TYPE UNIT_SLOT_NUM_TYPE
	{
		get { return UNIT_SLOT_NUM_TYPE.UNIT_SLOT_ATTACK; }
	}
}
