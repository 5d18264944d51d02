namespace PROTOCOL.GAME
{
	/// <summary>
	/// Change asked for a free-room slot in GS_PVP_TYPE_CHANGE_REQ, which GS_PVP_TYPE_CHANGE_NFY
	/// gives back. One numbering with the other changes of that request: 1 a general
	/// (GlobalDefine.ePVP_CHANGETYPE.PVP_SWITCH_CHARACTER), 2 a team (PVP_FreeRoom_TeamSelectDlg),
	/// 3 the map; a slot closed by the out button is GlobalDefine.ChangeUserState.CHANGE_USER_STATE_CLOSE.
	/// </summary>
	public enum PVPROOM_TYPE_CHANGE
	{
		EM_PVPROOM_TYPE_CHANGE_IN = 0,
		EM_PVPROOM_TYPE_CHANGE_READY = 4,
		EM_PVPROOM_TYPE_CHANGE_NOTREADY,
		EM_PVPROOM_TYPE_CHANGE_NPC,
		EM_PVPROOM_TYPE_CHANGE_USER,
	}
}
