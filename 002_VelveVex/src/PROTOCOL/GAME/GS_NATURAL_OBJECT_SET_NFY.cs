namespace PROTOCOL.GAME
{
	public class GS_NATURAL_OBJECT_SET_NFY
	{
		public int i32Result;
	}
}
