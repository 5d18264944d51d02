namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NATURAL_OBJECT_SET_NFY reads it.
	/// </summary>
	public class GS_NATURAL_OBJECT_SET_NFY
	{
		public int i32Result;
	}
}
