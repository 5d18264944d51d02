namespace PROTOCOL.COMMON
{
	public class RANKING_EVENT_INFO
	{
	}
}
