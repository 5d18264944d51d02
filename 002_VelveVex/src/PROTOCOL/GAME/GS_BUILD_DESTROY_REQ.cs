namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BUILD_DESTROY_REQ.
	/// </summary>
	public class GS_BUILD_DESTROY_REQ
	{
		public long Idx;
		public int BuildKind;
	}
}
