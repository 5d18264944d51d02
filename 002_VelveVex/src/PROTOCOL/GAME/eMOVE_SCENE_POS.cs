namespace PROTOCOL.GAME
{
	/// <summary>
	/// Scene the client moves to, sent in GS_MOVE_SCENE_POS_NFY.ScenePos (2 is the lobby).
	/// </summary>
	public enum eMOVE_SCENE_POS
	{
		eMOVE_SCENE_LOBBY = 2,
	}
}
