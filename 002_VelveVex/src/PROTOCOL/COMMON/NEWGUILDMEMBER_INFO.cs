namespace PROTOCOL.COMMON
{
	public class NEWGUILDMEMBER_INFO
	{
	}
}
