namespace Simulator
{
	/// <summary>
	/// A rune the user owns: idx, kind and level, its state, and the unit kind and slot it is set in.
	/// </summary>
	public class RUNE_INFO
	{
		public long idx;
		public int kind;
		public int level;
		public byte state;
		public int unit_kind;
		public int unit_slot_num;
	}
}
