namespace PROTOCOL.COMMON
{
	public class PLUNDER_RANGKING_INFO
	{
	}
}
