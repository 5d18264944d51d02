/// <summary>
/// Values the client sends to the game server that have no packet enum of their own.
/// </summary>
public class Define
{
	/// <summary>
	/// GS_MOVE_SCENE_POS_NFY.ScenePos of a move: 1 to the territory, as SelectModeDlg sends it
	/// (2 is the lobby, PROTOCOL.GAME.eMOVE_SCENE_POS).
	/// </summary>
	public enum eMoveScenePos
	{
		TOWN = 1,
	}
}
