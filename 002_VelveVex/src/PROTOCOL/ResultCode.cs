namespace PROTOCOL
{
	/// <summary>
	/// Result codes the game server puts in the result field of a reply.
	/// </summary>
	public class ResultCode
	{
		public enum RESULT_STATUS
		{
			SUCCESS = 0,
		}
	}
}
