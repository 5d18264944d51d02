namespace PROTOCOL.COMMON
{
	public class PLUNDER_RESULT_INFO
	{
	}
}
