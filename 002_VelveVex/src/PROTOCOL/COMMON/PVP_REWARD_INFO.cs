namespace PROTOCOL.COMMON
{
	public class PVP_REWARD_INFO
	{
	}
}
