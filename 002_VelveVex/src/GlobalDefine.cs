/// <summary>
/// Codes of the PvP rooms and invitations that client and game server share, and the nickname
/// length limit.
/// </summary>
public static class GlobalDefine
{
    // The longest nickname GS_NICKNAME_SET_REQ carries: NickName is 21 chars with its end mark.
    public const int INPUT_NICKNAME_MAXIMUM = 20;

    public enum ePVP_UserType
    {
        USERTYPE_GENERAL = 0,
    }

    // GS_PVP_MATCHBATTLE_USERINFO_NFY rebuilds battle types 1 and 3 as a 1 vs 1 room.
    public enum ePVP_BattleType
    {
        BATTLETYPE_1VS1 = 1,
    }

    public enum ePVP_PlayerCountType
    {
        PLAYERCOUNTTYPE_1VS1 = 1,
    }

    public enum ePVP_RoomType
    {
        ROOMTYPE_FREEROOM = 0,
    }

    public enum ePVP_TeamType
    {
        TEAMTYPE_BLUE = 0,
    }

    // The answer to a PvP invitation (GS_PVP_INVITE_*.InviteFlag).
    public enum ePVP_INVITE_MESSAGE
    {
        INVITE_ACCEPT = 0,
        INVITE_REFUSE = 1,
        INVITE_NOACK = 2,
    }

    // The kind SpecialMsgBoxDlg.Open takes: GameDef.E_SPECIAL_MSG_TYPE.E_INVITE.
    public enum E_MsgBox_Type
    {
        Type_InvitePvP = 2,
    }

    public enum ePVP_RESULT_CODE
    {
        ERRORCODE_NOERROR = 0,
        ERRORCODE_ENTERROOM_FAIL_SLOTSTATE = -1,
        ERRORCODE_ENTERROOM_FAIL_NOINVITEROOM = -2,
    }

    // What changed in a PvP room (i32RoomChangeType): a user's state, or a switch.
    public enum ChangeUserState
    {
        CHANGE_USER_STATE_CLOSE = (int)PROTOCOL.GAME.PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_NOTREADY,
    }

    public enum ePVP_CHANGETYPE
    {
        PVP_SWITCH_CHARACTER = 1,
        PVP_SWITCH_MAP = 3,
    }
}
