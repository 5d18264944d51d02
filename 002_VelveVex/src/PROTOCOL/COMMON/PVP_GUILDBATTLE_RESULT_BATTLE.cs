namespace PROTOCOL.COMMON
{
	public class PVP_GUILDBATTLE_RESULT_BATTLE
	{
	}
}
