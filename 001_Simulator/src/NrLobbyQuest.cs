/*
 * Describes one lobby tutorial step as up to five conditions and up to twelve actions, each paired
 * with a raw string value. SetData walks the row by position: the id, one skipped column, five
 * name/value pairs for conditions, then twelve pairs for actions, for 36 columns in all. Each name
 * passes through SetCondition or SetAction, which lowercase it and map the table's spellings onto
 * the enums. Unknown names are logged and become None, so a bad cell does not stop the load.
 * Values stay as text for the caller to interpret.
 */
using ValtaNix;
using UnityEngine;

public class NrLobbyQuest : ISetRow
{
    /// <summary>
    /// Values run in declaration order from None = 0 to RealmTutoClear = 15.
    /// </summary>
    public enum eCondition
    {
        None,
        QuestClear,
        QuestUnclear,
        TutoValueUp,
        TutoValueDown,
        TutoValueSame,
        TempValueUp,
        TempValueDown,
        TempValueSame,
        Button,
        ButtonForName,
        NickName,
        PlayRtsMap,
        ClearRtsMap,
        HasGuild,
        RealmTutoClear,
        // The tutorial runner names the same conditions in its own spelling.
        CON_NONE = None,
        /// <summary>
        /// Each CON_ name shares its value with a primary member, so a switch cannot list both as
        /// cases, and ToString on such a value may return either name.
        /// </summary>
        CON_QUEST_CLEAR = QuestClear,
        CON_QUEST_UNCLEAR = QuestUnclear,
        CON_VALUE_UP = TutoValueUp,
        CON_VALUE_DOWN = TutoValueDown,
        CON_VALUE_SAME = TutoValueSame,
        CON_TEMP_VALUE_UP = TempValueUp,
        CON_TEMP_VALUE_DOWN = TempValueDown,
        CON_TEMP_VALUE_SAME = TempValueSame,
        CON_BUTTON = Button,
        CON_BUTTON_FOR_NAME = ButtonForName,
        CON_NICKNAME = NickName,
        CON_PLAY_RTS_MAP = PlayRtsMap,
        CON_CLEAR_RTS_MAP = ClearRtsMap,
        CON_HAS_GUILD = HasGuild,
        CON_REALM_TUTO_CLEAR = RealmTutoClear,
    }

    /// <summary>
    /// Values run from None = 0 to State = 46. Each ACT_ name below equals one of these; for
    /// example, ACT_SET_VALUE is SetTuto, 19.
    /// </summary>
    public enum eAction
    {
        None,
        QuestMessage,
        QuestMessageClose,
        QuestUIMessage,
        StartQuest,
        ShowArrow,
        ShowArrowForName,
        HideArrow,
        ShowEffect,
        HideEffect,
        MoveCastle,
        ShowObject,
        ShowObjectForName,
        HideObject,
        HideObjectForName,
        EnableObject,
        EnableObjectForName,
        DisableObject,
        DisableObjectForName,
        SetTuto,
        SetTemp,
        OpenDlg,
        CloseDlg,
        OnlyEnable,
        OnlyEnableCancel,
        OnlyEnableForName,
        PassEnableForName,
        NotifyMessage,
        Drag,        
        ShowLight,
        ShowLightForName,
        HideLight,
        PlayTutorial,
        EndTutorial,
        Wait,
        Lock,
        UnLock,
        Repeat,
        ShowRTSMap,
        HideRTSMap,
        InviteFreeBattle,
        InviteRankBattle,
        InviteGuildBattle,
        TutoRankBattle,
        DisableEsc,
        InitLobby,
        State,
        // The tutorial runner names the same actions in its own spelling.
        ACT_NONE = None,
        /// <summary>
        /// As with the conditions, an ACT_ alias and its primary member cannot both appear as
        /// switch cases.
        /// </summary>
        ACT_QUEST_MESSAGE = QuestMessage,
        ACT_QUEST_MESSAGE_CLOSE = QuestMessageClose,
        ACT_QUEST_UI_MESSAGE = QuestUIMessage,
        ACT_START_QUEST = StartQuest,
        ACT_SHOW_ARROW = ShowArrow,
        ACT_SHOW_ARROW_FOR_NAME = ShowArrowForName,
        ACT_HIDE_ARROW = HideArrow,
        ACT_SHOW_EFFECT = ShowEffect,
        ACT_HIDE_EFFECT = HideEffect,
        ACT_MOVE_CASTLE = MoveCastle,
        ACT_SHOW_OBJECT = ShowObject,
        ACT_SHOW_OBJECT_FOR_NAME = ShowObjectForName,
        ACT_HIDE_OBJECT = HideObject,
        ACT_HIDE_OBJECT_FOR_NAME = HideObjectForName,
        ACT_ENABLE_OBJECT = EnableObject,
        ACT_ENABLE_OBJECT_FOR_NAME = EnableObjectForName,
        ACT_DISABLE_OBJECT = DisableObject,
        ACT_DISABLE_OBJECT_FOR_NAME = DisableObjectForName,
        ACT_SET_VALUE = SetTuto,
        ACT_SET_TEMP_VALUE = SetTemp,
        ACT_OPEN_DLG = OpenDlg,
        ACT_CLOSE_DLG = CloseDlg,
        ACT_ONLY_ENABLE = OnlyEnable,
        ACT_ONLY_ENABLE_CANCEL = OnlyEnableCancel,
        ACT_ONLY_ENABLE_FOR_NAME = OnlyEnableForName,
        ACT_PASS_ENABLE_FOR_NAME = PassEnableForName,
        ACT_NOTIFY_MESSAGE = NotifyMessage,
        ACT_DRAG = Drag,
        ACT_SHOW_LIGHT = ShowLight,
        ACT_SHOW_LIGHT_FOR_NAME = ShowLightForName,
        ACT_HIDE_LIGHT = HideLight,
        ACT_PLAY_TUTORIAL = PlayTutorial,
        ACT_END_TUTORIAL = EndTutorial,
        ACT_WAIT = Wait,
        ACT_LOCK = Lock,
        ACT_UNLOCK = UnLock,
        ACT_REPEAT = Repeat,
        ACT_SHOW_RTSMAP = ShowRTSMap,
        ACT_HIDE_RTSMAP = HideRTSMap,
        ACT_INVITE_FREE_BATTLE = InviteFreeBattle,
        ACT_INVITE_RANK_BATTLE = InviteRankBattle,
        ACT_INVITE_GUILD_BATTLE = InviteGuildBattle,
        ACT_TUTO_RANK = TutoRankBattle,
        ACT_DISABLE_ESC = DisableEsc,
        ACT_INIT_LOBBY = InitLobby,
        ACT_STATE = State,
    }

    /// <summary>
    /// These counts fix both the array sizes below and how many column pairs SetData reads, so
    /// changing one shifts every later column in the row layout.
    /// </summary>
    public const int MaxCondition = 5;
    public const int MaxAction = 12;
        
    /// <summary>
    /// Read from column 0; nothing in this class checks it for uniqueness.
    /// </summary>
    public int id;
    /// <summary>
    /// condition[k] pairs with conValue[k]. A slot whose name cell is empty or "0" holds None
    /// alongside whatever value string the row had.
    /// </summary>
    public eCondition[] condition = new eCondition[MaxCondition];
    /// <summary>
    /// Values are kept as raw strings; their meaning depends on the paired enum member.
    /// </summary>
    public string[] conValue = new string[MaxCondition];
    /// <summary>
    /// action[k] pairs with actValue[k] the same way, and array order is the row's column order.
    /// </summary>
    public eAction[] action = new eAction[MaxAction];    
    public string[] actValue = new string[MaxAction];    

    public NrLobbyQuest()
    {
    }

	/// <summary>
	/// Every cell is read by position, so the table's column order must match exactly. Each call
	/// overwrites all 5 condition slots and all 12 action slots.
	/// </summary>
	public void SetData(NDataReader.Row row)
	{
        int iNumber = 0;
        // Holds each name cell before it is mapped and is overwritten on every read.
        string strTmp = string.Empty;

        row.GetColumn(iNumber++, out id);
        iNumber++; // 주석 내용.

        // Condition k uses column 2 + 2k for its name and 3 + 2k for its value, so condition 4
        // ends at column 11.
        for (int i = 0; i < MaxCondition; ++i)
        {
            row.GetColumn(iNumber++, out strTmp);
            condition[i] = SetCondition(strTmp);

            row.GetColumn(iNumber++, out conValue[i]);
        }

        // Actions start right after the conditions. Action k uses columns 12 + 2k and 13 + 2k, so
        // action 11 is read from columns 34 and 35.
        for (int i = 0; i < MaxAction; ++i)
        {
            row.GetColumn(iNumber++, out strTmp);
            action[i] = SetAction(strTmp);

            row.GetColumn(iNumber++, out actValue[i]);
        }
    }

    /// <summary>
    /// Lowercases first, so "QuestClear" and "questclear" both match; a null cell throws
    /// NullReferenceException at ToLower.
    /// </summary>
    private eCondition SetCondition(string strTmp)
    {
        string strName = strTmp.ToLower();

        // Both "0" and an empty cell mean no condition in the slot, with no log. Table spellings
        // differ from the enum: "db" names map to TutoValue members and "client" names to
        // TempValue members, so "dbup" gives TutoValueUp and "clientsame" gives TempValueSame.
        if (strName == "0" || strName == string.Empty)
            return eCondition.None;
        else if (strName == "questclear")
            return eCondition.QuestClear;
        else if (strName == "questunclear")
            return eCondition.QuestUnclear;
        else if (strName == "dbup")
            return eCondition.TutoValueUp;
        else if (strName == "dbdown")
            return eCondition.TutoValueDown;
        else if (strName == "dbsame")
            return eCondition.TutoValueSame;
        else if (strName == "clientup")
            return eCondition.TempValueUp;
        else if (strName == "clientdown")
            return eCondition.TempValueDown;
        else if (strName == "clientsame")
            return eCondition.TempValueSame;
        else if (strName == "button")
            return eCondition.Button;
        else if (strName == "buttonforname")
            return eCondition.ButtonForName;
        else if (strName == "nickname")
            return eCondition.NickName;
        else if (strName == "playrtsmap")
            return eCondition.PlayRtsMap;
        else if (strName == "clearrtsmap")
            return eCondition.ClearRtsMap;
        else if (strName == "hasguild")
            return eCondition.HasGuild;
        else if (strName == "realmtutoclear")
            return eCondition.RealmTutoClear;

        // Any name not matched above reaches here. The log shows the original, unlowercased cell,
        // and the slot becomes None so loading continues.
        Debug.LogError(string.Format("[TableLobbyQuest] 조건 {0}은 항목에 없습니다.", strTmp));
        return eCondition.None;
    }

    /// <summary>
    /// Works like SetCondition, using exact matches after lowercasing. Several table spellings
    /// differ from the enum names: "setdb" gives SetTuto, "setclient" gives SetTemp, "play" gives
    /// PlayTutorial and "end" gives EndTutorial.
    /// </summary>
    private eAction SetAction(string strTmp)
    {
        string strName = strTmp.ToLower();

        // "0" or an empty cell leaves the action slot as None without logging.
        if (strName == "0" || strName == string.Empty)
            return eAction.None;
        else if (strName == "questmessage")
            return eAction.QuestMessage;
        else if (strName == "questmessageclose")
            return eAction.QuestMessageClose;
        else if (strName == "questuimessage")
            return eAction.QuestUIMessage;
        else if (strName == "startquest")
            return eAction.StartQuest;
        else if (strName == "showarrow")
            return eAction.ShowArrow;
        else if (strName == "showarrowforname")
            return eAction.ShowArrowForName;
        else if (strName == "hidearrow")
            return eAction.HideArrow;
        else if (strName == "showeffect")
            return eAction.ShowEffect;
        else if (strName == "hideeffect")
            return eAction.HideEffect;
        else if (strName == "movecastle")
            return eAction.MoveCastle;
        else if (strName == "showobject")
            return eAction.ShowObject;
        else if (strName == "showobjectforname")
            return eAction.ShowObjectForName;
        else if (strName == "hideobject")
            return eAction.HideObject;
        else if (strName == "hideobjectforname")
            return eAction.HideObjectForName;
        else if (strName == "disableobject")
            return eAction.DisableObject;
        else if (strName == "disableobjectforname")
            return eAction.DisableObjectForName;
        else if (strName == "enableobject")
            return eAction.EnableObject;
        else if (strName == "enableobjectforname")
            return eAction.EnableObjectForName;
        else if (strName == "setdb")
            return eAction.SetTuto;
        else if (strName == "setclient")
            return eAction.SetTemp;
        else if (strName == "opendlg")
            return eAction.OpenDlg;
        else if (strName == "closedlg")
            return eAction.CloseDlg;
        else if (strName == "onlyenable")
            return eAction.OnlyEnable;
        else if (strName == "onlyenablecancel")
            return eAction.OnlyEnableCancel;
        else if (strName == "onlyenableforname")
            return eAction.OnlyEnableForName;
        else if (strName == "passenableforname")
            return eAction.PassEnableForName;
        else if (strName == "notifymessage")
            return eAction.NotifyMessage;
        else if (strName == "drag")
            return eAction.Drag;
        else if (strName == "showlight")
            return eAction.ShowLight;
        else if (strName == "showlightforname")
            return eAction.ShowLightForName;
        else if (strName == "hidelight")
            return eAction.HideLight;
        else if (strName == "play")
            return eAction.PlayTutorial;
        else if (strName == "end")
            return eAction.EndTutorial;
        else if (strName == "wait")
            return eAction.Wait;
        else if (strName == "lock")
            return eAction.Lock;
        else if (strName == "unlock")
            return eAction.UnLock;
        else if (strName == "repeat")
            return eAction.Repeat;
        else if (strName == "showrtsmap")
            return eAction.ShowRTSMap;
        else if (strName == "hidertsmap")
            return eAction.HideRTSMap;
        else if (strName == "invitefreebattle")
            return eAction.InviteFreeBattle;
        else if (strName == "inviterankbattle")
            return eAction.InviteRankBattle;
        else if (strName == "inviteguildbattle")
            return eAction.InviteGuildBattle;
        else if (strName == "tutorankbattle")
            return eAction.TutoRankBattle;
        else if (strName == "disableesc")
            return eAction.DisableEsc;
        else if (strName == "initlobby")
            return eAction.InitLobby;
        else if (strName == "state")
            return eAction.State;

        // Unknown names are logged with the raw cell text and turned into None, so the row still
        // loads with that action slot empty.
        Debug.LogError(string.Format("[TableLobbyQuest] 연출 {0}은 항목에 없습니다.", strTmp));
        return eAction.None;
    }
}
