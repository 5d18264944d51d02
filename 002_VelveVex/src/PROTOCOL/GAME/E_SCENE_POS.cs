namespace PROTOCOL.GAME
{
	/// <summary>
	/// Scene the client moves to, sent in GS_MOVE_SCENE_POS_NFY.ScenePos.
	/// </summary>
	public enum E_SCENE_POS
	{
		CHARACTER_SELECT = 0,
	}
}
