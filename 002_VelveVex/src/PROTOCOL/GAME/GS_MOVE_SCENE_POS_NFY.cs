namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_MOVE_SCENE_POS_NFY.
	/// </summary>
	public class GS_MOVE_SCENE_POS_NFY
	{
		public byte ScenePos;
		public bool IsFirstMove;
	}
}
