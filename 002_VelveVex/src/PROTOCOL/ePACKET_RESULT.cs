namespace PROTOCOL
{
	/// <summary>
	/// Result field of a plain game-server reply.
	/// </summary>
	public enum ePACKET_RESULT
	{
		SUCCESS = 0,
	}
}
