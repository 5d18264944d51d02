namespace PROTOCOL.GAME
{
	public class GS_RUNE_SET_REQ
	{
		public int[] rune_id = new int[10];
		public int[] rune_state = new int[10];
		public int[] unit_kind = new int[10];
		public int[] unit_slot_num = new int[10];
	}
}
