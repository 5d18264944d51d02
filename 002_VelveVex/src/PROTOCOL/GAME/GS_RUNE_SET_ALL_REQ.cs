namespace PROTOCOL.GAME
{
	public class GS_RUNE_SET_ALL_REQ
	{
		public int unit_kind;
		public int set_unit_state;
		public int atb;
	}
}
