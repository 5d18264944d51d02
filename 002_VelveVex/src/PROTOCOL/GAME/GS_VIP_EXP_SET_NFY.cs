namespace PROTOCOL.GAME
{
	public class GS_VIP_EXP_SET_NFY
	{
		public int i32Result;
		public int i32VipExp;
	}
}
