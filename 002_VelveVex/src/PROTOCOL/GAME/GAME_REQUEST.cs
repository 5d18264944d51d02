namespace PROTOCOL.GAME
{
	/// <summary>
	/// Guild requests, cast to ID.ePACKET_ID when sent: each keeps the value of the ePACKET_ID member
	/// of the same name.
	/// </summary>
	public enum GAME_REQUEST
	{
		GS_NEWGUILD_NEWS_LIST_GET_REQ = (int)ID.ePACKET_ID.GS_NEWGUILD_NEWS_LIST_GET_REQ,
	}
}
