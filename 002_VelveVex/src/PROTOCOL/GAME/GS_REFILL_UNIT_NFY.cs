namespace PROTOCOL.GAME
{
	public class GS_REFILL_UNIT_NFY
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
	}
}
