namespace PROTOCOL.GAME
{
	/// <summary>
	/// Login-stage ids, cast to ID.ePACKET_ID when sent: each keeps the value of the ePACKET_ID
	/// member of the same name.
	/// </summary>
	public enum PACKET_ID
	{
		GS_LOGIN_REQ = (int)ID.ePACKET_ID.GS_LOGIN_REQ,
		GS_PATCH_END_REQ = (int)ID.ePACKET_ID.GS_PATCH_END_REQ,
	}
}
