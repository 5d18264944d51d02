namespace PROTOCOL.COMMON
{
	public class PVP_USEMAP_ACHIEVE_INFO
	{
	}
}
