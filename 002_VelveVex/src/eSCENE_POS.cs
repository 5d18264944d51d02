/// <summary>
/// Where the player moves to, as GS_MOVE_SCENE_POS_NFY.ScenePos reports it to the game server:
/// 1 for the territory and 2 for the PvP scene (the numbers SelectModeDlg sends for them).
/// </summary>
public enum eSCENE_POS : byte
{
	SCENE_POS_TERRITORY = 1,
	SCENE_POS_PVP = 2,
}
