namespace PROTOCOL.COMMON
{
	public class PVP_TEAM_INFO
	{
	}
}
