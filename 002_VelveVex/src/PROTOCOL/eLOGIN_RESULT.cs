namespace PROTOCOL
{
	/// <summary>
	/// Result of a relogin (GS_RELOGIN_ACK.Result).
	/// </summary>
	public enum eLOGIN_RESULT
	{
		SUCCESS = 0,
		E_RELOGIN_RETRY,
		E_RELOGIN_FAIL,
		E_INVALID_AUTH_KEY,
	}
}
