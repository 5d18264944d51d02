/*
 * Runs a table-driven lobby tutorial. Setting loads the lobby quest rows, rebuilds every lookup
 * store, caches lobby objects and hooks the click callback. After that, each call to Update
 * evaluates the rows and then advances the two message queues. A row whose conditions all hold is
 * marked clear and its actions run in order. Message, UI-label and wait actions pause the row:
 * they set waitEvFlag and store the row and the next action index, so a later UpdateEvent resumes
 * the row once clicks or the timer clear the flag. TutoStatus changes are sent to the server,
 * while TempStatus is saved in PlayerPrefs under a key built from the user's UID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;

using Teldetec.Framework.Stage;
using ValtaNix;

/// <summary>
/// Used as the NrTSingleton&lt;LobbyTutorial&gt; instance. The private constructor below stops
/// other code from creating one with new.
/// </summary>
public class LobbyTutorial : NrTSingleton<LobbyTutorial>
{
    // local variable
    private int tutoStatus = 0; // LobbyTuto value
    /// <summary>
    /// Holds the same value that TempStatus writes to PlayerPrefs. Setting reads it back at the
    /// start of each lobby setup, so it survives between sessions on the same device for the same
    /// UID.
    /// </summary>
    private int tempStatus = 0; // 클라 local에 저장되는 LobbyTuto value
    /// <summary>
    /// Only SetTuToStatusForNoServer sets this inside this class, and nothing here resets it.
    /// </summary>
    public bool bSetData = false;

    /// <summary>
    /// Switched by the ACT_PLAY_TUTORIAL and ACT_END_TUTORIAL actions through the IsTutorialPlaying
    /// setter, and reset by Setting. While it is true, all three IsRejectInvite queries return
    /// true.
    /// </summary>
    private bool isTutorialPlaying = false; // 실행 중인 Tutorial	

    // 테이블 리스트
    private List<NrLobbyQuest> lobbyEvent = null;

    // key : orginalName, value : GameObject
    private Dictionary<string, GameObject> lobbyObj = null;
    // key : orginalName, value : check
    private Dictionary<string, bool> btnEvent  = null;
    // key : orginalName, value : check
    private Dictionary<string, bool> disableOdj = null;
    // key : orginalName, value : check
    private Dictionary<string, bool> onlyObj = null;
	// key : objectName, value : check
	private Dictionary<string, bool> onlyObjForName = null;
    // key : tableId, value : check
    private Dictionary<int, bool> clearEvent = null;
    // key : mapKind, value : check
    private Dictionary<int, bool> hideRtsMap = null;

    /// <summary>
    /// Set through SetLobby. SetLobbyObj and several actions dereference it, so SetLobby must run
    /// before Setting.
    /// </summary>
    private Lobby lobby = null;
    
    /// <summary>
    /// Records one spawned arrow or effect. The key comes from the table, and the path and object
    /// are kept so the object can be passed back to InstantObjectManager.Remove later.
    /// </summary>
    struct EffectKey
    {
        public int    key;
        public string effectName;
        public GameObject effectGo;
    }
    /// <summary>
    /// Arrows and effects share this key space. A show action whose key already exists does
    /// nothing, and ACT_HIDE_ARROW and ACT_HIDE_EFFECT each remove whatever object is stored under
    /// the key.
    /// </summary>
    private Dictionary<int, EffectKey> effectKey = null;

    /// <summary>
    /// Created once by InitHighLightPlane and then only moved, scaled and shown or hidden. Release
    /// sets it to null, so ShowLight and Act_HideLight need Setting to have run since then.
    /// </summary>
    private GameObject highLightPlane   = null; // 하이라이트용 plane

    // message string data
    private Queue<string>   questMessage = null;
    /// <summary>
    /// Both queues hold the ';'-separated pieces of a message action. The head is the entry on
    /// screen, and clicks dequeue it until the queue is empty.
    /// </summary>
    private Queue<string>   questUIMessage = null;

    /// <summary>
    /// Only ACT_TUTO_RANK and SetTutoRankingBattle change this. Setting resets it to false, and
    /// IsTutoRankingBattle exposes it as a byte.
    /// </summary>
    private bool	isTutoRankingBattle = false;

    // 튜토리얼 도중 들어온 초대 거부 여부
    private bool rejectInviteFreeBattle = false;
    // 튜토리얼 도중 들어온 초대 거부 여부
    private bool rejectInviteRankBattle = false;
    // 튜토리얼 도중 들어온 초대 거부 여부
    private bool rejectInviteGuildBattle = false;

    /// <summary>
    /// Setting sets this to false, and the first Update after that sets it to true. While it is
    /// false, IsTutorialPlaying reports true in the lobby.
    /// </summary>
    private bool firstCheck = false;// 혹시라도 첫 Lobby Setting 전에 로브통신이 날라오면 셋팅 처리하도록

    /// <summary>
    /// Keeps callers from using new directly; the instance comes from the NrTSingleton base.
    /// </summary>
    private LobbyTutorial() { }

    // log
    public void Log(string msg) {}
    public void Log(string msg, Color strColor) {}



    #region Action 처리

    /// <summary>
    /// True while a row is paused on a message queue or a timed wait. UpdateEvent does nothing
    /// while it is true, and the last message click or WaitComplete clears it.
    /// </summary>
    private bool waitEvFlag = false;

    /// <summary>
    /// Index of the action to run when the paused row resumes. It is always the pausing action's
    /// index plus one.
    /// </summary>
    private int waitEventIdx = 0;
    /// <summary>
    /// The row that paused. CheckAction resumes from waitEventIdx only while this is non-null, and
    /// clears it once it starts.
    /// </summary>
    private NrLobbyQuest waitEv = null;

    /// <summary>
    /// True while the head of questMessage is on screen. UpdateQuestMessage shows the next entry
    /// only after a click resets it.
    /// </summary>
    private bool showQuestMessage = false;
    /// <summary>
    /// Time.time of the last accepted talk click. QuestClick ignores clicks that come within 0.2
    /// seconds of it.
    /// </summary>
    private float lastClickTime = 0.0f;

    /// <summary>
    /// Same gate as showQuestMessage, for the UI label queue.
    /// </summary>
    private bool showQuestUIMessage = false;

    #endregion Action 처리

    // 출석보상 체크
    public bool open_attendancedlg = false;
    
	/// <summary>
	/// 튜토리얼 로그 시작
	/// </summary>
	/// <param name="eventID">이벤트 ID</param>
    public void LogStart(int eventID)
    {
    }
    /// <summary>
    /// 튜토리얼 로그 종료
    /// </summary>
    public void LogEnd()
    {
    }
    /// <summary>
    /// 초기값 설정
    /// </summary>
    /// <returns></returns>
    public bool Initialize()
    { 
        return true;
    }

    /// <summary>
    /// Sets the tutorial value directly, without the server packet the TutoStatus setter sends, and
    /// marks the data as set.
    /// </summary>
    public void SetTuToStatusForNoServer(int value)
    {
        tutoStatus = value;
        if (!bSetData)
        {
            bSetData = true;
        }
    }
    // 서버에서 값 set.
    public int TutoStatus
    { 
        get
        {
            return tutoStatus;
        }
        set
        {
            // A value equal to the current one sends nothing. Any other value sends a request with
            // the old and new values, and the local value then changes at once without waiting for
            // a reply.
            if (tutoStatus == value)
                return;

            PROTOCOL.GAME.GS_TUTORIAL_STATUS_SET_REQ sendPacket = new PROTOCOL.GAME.GS_TUTORIAL_STATUS_SET_REQ();
            sendPacket.before_value = tutoStatus;
            sendPacket.after_value = value;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TUTORIAL_STATUS_SET_REQ, sendPacket);

            // Updated after the packet is built, so before_value above still holds the previous
            // value.
            tutoStatus = value;

            NDebug.Log("[GS_TUTORIAL_STATUS_SET_REQ] uid: " + NrTSingleton<CUser>.Instance.UID +
                        " before:" + sendPacket.before_value +
                        " after:" + sendPacket.after_value);
        }
    }

    // 클라 local에 저장되는 status
    public int TempStatus
    {
        get
        {
            return tempStatus;
        }
        set
        {
            // Equal values return early, so PlayerPrefs is written only when the value actually
            // changes.
            if (tempStatus == value)
                return;

            NDebug.Log("[Tutorial Status] uid: " + NrTSingleton<CUser>.Instance.UID +
                        " before:" + tempStatus +
                        " after:" + value);

            // The key includes the UID, so each account on the device keeps its own value. Setting
            // reads the same key back.
            string key = string.Format("TutorialStatus{0}", NrTSingleton<CUser>.Instance.UID);
            PlayerPrefs.SetInt(key, value);

            tempStatus = value;
        }
    }

    // Tutorial 도중인지 확인
    public bool IsTutorialPlaying
    {
        get
        {
            // Always false outside the lobby scene, whatever the flags say.
            if(Scene.CurScene != Scene.Type.LOBBY)
                return false;

            bool isPlaying = false;
            // True when an action set the tutorial flag, when a row is paused on a message or
            // wait, or when no Update has run since Setting.
            if(isTutorialPlaying || waitEvFlag || !firstCheck)
            {
                isPlaying = true;
            }

            return isPlaying;
        }

        set
        {
            isTutorialPlaying = value;
        }
    }

    //튜토리얼 강제 진행중인 랭크 배틀인지를 확인
    public byte IsTutoRankingBattle() 
    {
        // Returned as a byte: 1 when the forced rank battle flag is set, 0 otherwise.
        return (isTutoRankingBattle == true) ? (byte)1 : (byte)0;
    }

    public void SetTutoRankingBattle(bool active)
    {
        isTutoRankingBattle = active;
    }

    // Tutorial 도중인지 확인
    public bool IsRejectInviteFreeBattle()
    {
        // The tutorial flag overrides the per-mode flag. While isTutorialPlaying is true, this
        // returns true even if ACT_INVITE_FREE_BATTLE allowed invites.
        return isTutorialPlaying || rejectInviteFreeBattle;
    }

    // Tutorial 도중인지 확인
    public bool IsRejectInviteRankBattle()
    {
        return isTutorialPlaying || rejectInviteRankBattle;
    }

    // Tutorial 도중인지 확인
    public bool IsRejectInviteGuildBattle()
    {
        return isTutorialPlaying || rejectInviteGuildBattle;
    }

    // rts 로딩시 숨길 맵인지 확인
    public bool IsHideRtsMap(int mapKind)
    {
        // A map kind that ACT_HIDE_RTSMAP never added counts as shown. hideRtsMap is created by
        // Setting, so this needs Setting to have run.
        if(hideRtsMap.ContainsKey(mapKind) && hideRtsMap[mapKind])
        {
            return true;
        }

        return false;
    }
    
    // 서버에서 TuTo 정보 get
    public void GetTutoStatus()
    {
        // Only sends the request. Any reply is handled elsewhere, and tutoStatus does not change
        // here.
        PROTOCOL.GAME.GS_TUTORIAL_STATUS_GET_REQ sendPacket = new PROTOCOL.GAME.GS_TUTORIAL_STATUS_GET_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TUTORIAL_STATUS_GET_REQ, sendPacket);
    }	

    // 룰 데이터들 세팅
    public void Setting()
    {
        Log("//////////////////////////////////////////////////////////////////////////");

        // 서버값 셋팅
        string key = string.Format("TutorialStatus{0}", NrTSingleton<CUser>.Instance.UID);
        // PlayerPrefs.GetInt returns 0 for a missing key, so a new account starts at 0. Assigning
        // through the property writes the value back only if it differs from the current one.
        TempStatus = PlayerPrefs.GetInt(key);

        // qust 루틴 로드함
        lobbyEvent = NrTSingleton<TableLobbyQuest>.Instance.GetList();

        if (NrTSingleton<CUser>.Instance.HashLogWrite)
        {
            NDebug.Log("[Tutorial ClientValue] uid:" + NrTSingleton<CUser>.Instance.UID +
                        " val:" + TempStatus);
        }

        // 루틴 이벤트 처리에 필요한 데이터 저장 공간
        if (lobbyObj != null)
            lobbyObj.Clear();
        // Each store is replaced with a new empty one, so nothing from an earlier lobby visit
        // carries over. Cached objects, clears, restrictions and hidden maps all start empty.
        lobbyObj = new Dictionary<string, GameObject>();

        if (btnEvent != null)
            btnEvent.Clear();
        btnEvent = new Dictionary<string, bool>();

        if (disableOdj != null)
            disableOdj.Clear();
        disableOdj = new Dictionary<string, bool>();

        if (onlyObj != null)
            onlyObj.Clear();
        onlyObj = new Dictionary<string, bool>();

		if (onlyObjForName != null)
			onlyObjForName.Clear();
		onlyObjForName = new Dictionary<string, bool>();

        if (effectKey != null)
            effectKey.Clear();
        effectKey = new Dictionary<int, EffectKey>(); 

        if (clearEvent != null)
            clearEvent.Clear();
        clearEvent = new Dictionary<int, bool>();

        if (questMessage != null)
            questMessage.Clear();
        questMessage = new Queue<string>();

        if (questUIMessage != null)
            questUIMessage.Clear();
        questUIMessage = new Queue<string>();

        if (hideRtsMap != null)
            hideRtsMap.Clear();
        hideRtsMap = new Dictionary<int, bool>(); 


        // 변수 초기화
        isTutorialPlaying = false;
        // Clears any paused row as well, so a message or wait that was in progress when the lobby
        // was left does not resume.
        waitEvFlag = false;
        waitEventIdx = 0;
        waitEv = null;
        lastClickTime = 0.0f;
        showQuestMessage = false;
        showQuestUIMessage = false;

        isTutoRankingBattle = false;

        rejectInviteFreeBattle = false;
        rejectInviteRankBattle = false;
        rejectInviteGuildBattle = false;

        // 하이라이트용 plane initialize
        InitHighLightPlane();
        // 로비 오브젝트 셋팅
        SetLobbyObj();

        // 버튼 클릭시 이벤트 잡기
        UIUtil.SubtractClickCallBack(CallBackClickButton);
        // The previous registration is removed before adding, which keeps repeated Setting calls
        // from stacking this callback, as long as the subtract removes an earlier add.
        UIUtil.AddClickCallBack(CallBackClickButton);

        // Set last, so IsTutorialPlaying reports true until the first Update finishes.
        firstCheck = false;
    }

    public void Release()
    {
        // Clears the stores without null checks, so Setting must have run before this. The stores
        // are cleared but kept, so a later Setting still works.
        effectKey.Clear();

        highLightPlane = null;

        lobbyEvent = null;
        lobbyObj.Clear();
        btnEvent.Clear();
        disableOdj.Clear();
        onlyObj.Clear();
		onlyObjForName.Clear();
        clearEvent.Clear();

        questMessage.Clear();
		questUIMessage.Clear();

        hideRtsMap.Clear();

        // Called after the highlight plane reference is dropped. InitHighLightPlane then makes a
        // new plane on the next Setting.
        InstantObjectManager.RemoveAll();
    }

    public void SetLobby(Lobby _lobby)
    {
        lobby = _lobby;
    }

    // 이벤트 check 루틴
    public void Update()
    {
        // Rows run before the queues are serviced, so messages queued by an action in this call
        // can appear in the same Update.
        UpdateEvent();

        UpdateQuestMessage();
        UpdateQuestUIMessage();

        // Set after the first pass, so rows have been evaluated at least once before
        // IsTutorialPlaying stops forcing true.
        firstCheck = true;
    }

    public void UpdateEvent()
    {
        // Tutorial values below this bound stop all row processing.
        if(TutoStatus < -10000000)
            return;

        // These early returns also skip the btnEvent.Clear at the end of the method. Clicks
        // recorded while a row is paused therefore stay in btnEvent until the next full pass.
        if(lobbyEvent == null || Scene.CurScene != Scene.Type.LOBBY || waitEvFlag)
            return;

        // 가끔 특정한 이유로 waitflag가 켜지지 않고 꺼지지 않을 때가 있어 사실상 체크 지점에 들어왔다는 건 완료 했다는 뜻이므로 트루 부여
        if(waitEv != null)
        {
            // Resumes the paused row. Its clear mark was set to false when it paused, so it is set
            // back to true before the remaining actions run. CheckAction starts at waitEventIdx
            // because waitEv is still set.
            SetEventClear(waitEv.id, true);
            CheckAction(waitEv);
        }

        //위에 만들어논 Setting Table에 이벤트대로 처리함
        for(int i = 0; i < lobbyEvent.Count; i++)
        {
            // Any action in this pass that pauses stops the loop, so later rows wait for a future
            // pass. Actions of earlier rows in the same pass run immediately, so later rows can
            // see the TutoStatus and TempStatus values they set.
            if(waitEvFlag)
                break;

            NrLobbyQuest ev = lobbyEvent[i];
            // CheckCondition rejects rows already marked clear, so a row runs once unless
            // ACT_REPEAT or a pause resets its mark.
            if(CheckCondition(ev))
            {
                SetEventClear(ev.id, true);
                CheckAction(ev);

                // Called only here, so funnel steps are logged when a row first fires, not when a
                // paused row resumes.
                FiveRocksFunnelProgress(ev.id);
            }
        }

        // 버튼 이벤트 리셋
        btnEvent.Clear();
    }

    /// <summary>
    /// An id with no entry counts as not clear.
    /// </summary>
    private bool IsEventClear(int id)
    {
        if(!clearEvent.ContainsKey(id))
            return false;

        return clearEvent[id];
    }

    /// <summary>
    /// Keeps at most one entry per id. The entry is overwritten rather than added again, because
    /// Dictionary.Add would throw on a duplicate.
    /// </summary>
    private void SetEventClear(int id, bool value)
    {
        if(clearEvent.ContainsKey(id))
        {
            clearEvent[id] = value;
        }
        else
        {
            clearEvent.Add(id, value);
        }
    }

    //이벤트 조건 체크
    private bool CheckCondition(NrLobbyQuest ev)
    {
        // Rows already done are skipped before any condition is evaluated.
        if(IsEventClear(ev.id))
            return false;

        // Starts as true, so a row with no conditions passes. Each recognised condition overwrites
        // it, while an unrecognised condition keeps the previous result.
        bool isClear = true;// 체크된 condition의 true/false 반환


        // 현재 설정된 조건갯수만큼 돈다.
        for(int i=0; i < ev.condition.Length; i++)
        {
            if(ev.condition[i] == NrLobbyQuest.eCondition.CON_NONE)
            {
                isClear = Con_None();
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_BUTTON)
            {
                isClear = Con_Button(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_BUTTON_FOR_NAME)
            {
                isClear = Con_ButtonForName(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_NICKNAME)
            {
                isClear = Con_NickName(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_QUEST_CLEAR)
            {
                isClear = Con_QuestClear(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_QUEST_UNCLEAR)
            {
                isClear = Con_QuestUnClear(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_TEMP_VALUE_DOWN)
            {
                isClear = Con_TempValueDown(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_TEMP_VALUE_UP)
            {
                isClear = Con_TempValueUp(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_TEMP_VALUE_SAME)
            {
                isClear = Con_TempValueSame(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_VALUE_DOWN)
            {
                isClear = Con_TutoValueDown(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_VALUE_UP)
            {
                isClear = Con_TutoValueUp(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_VALUE_SAME)
            {
                isClear = Con_TutoValueSame(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_PLAY_RTS_MAP)
            {
                isClear = Con_PlayRtsMap(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_CLEAR_RTS_MAP)
            {
                isClear = Con_ClearRtsMap(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_HAS_GUILD)
            {
                isClear = Con_HasGuild(ev.conValue[i]);
            }
            else if(ev.condition[i] == NrLobbyQuest.eCondition.CON_REALM_TUTO_CLEAR)
            {
                isClear = Con_RealmTutoClear(ev.conValue[i]);
            }

            // one condition failed, return
            if(!isClear)
                return isClear;
        }

        // Reached only when every condition passed. For example, with CON_VALUE_UP "3" and
        // CON_BUTTON "TopLeft" and TutoStatus 4, the row fires only in the pass after TopLeft was
        // recorded in btnEvent.
        return isClear;
    }

    // event action check루틴
    private void CheckAction(NrLobbyQuest ev)
    {
        int startIdx = 0;
        // On resume, the stored index is used once and the wait state is cleared, so a later call
        // for another row starts from action 0.
        if(waitEv != null)
        {
            startIdx = waitEventIdx;
            waitEventIdx = 0;
            waitEv = null;
        }

        // 현재 설정된 액션갯수만큼 돈다.
        for(int i = startIdx; i < ev.action.Length; i++)
        {
            // condition and action arrays are matched to conValue and actValue by index. An action
            // value that does not parse throws, for example from int.Parse.
            if(ev.action[i] == NrLobbyQuest.eAction.ACT_NONE)
            {
                Act_None();
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_CLOSE_DLG)
            {
                Act_CloseDlg(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_DISABLE_OBJECT)
            {
                Act_DisableObject(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_DISABLE_OBJECT_FOR_NAME)
            {
                Act_DisableObjectForName(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_ENABLE_OBJECT)
            {
                Act_EnableObject(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_ENABLE_OBJECT_FOR_NAME)
            {
                Act_EnableObjectForName(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_HIDE_ARROW)
            {
                Act_HideArrow(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_HIDE_EFFECT)
            {
                Act_HideEffect(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_HIDE_OBJECT)
            {
                Act_HideObject(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_HIDE_OBJECT_FOR_NAME)
            {
                Act_HideObjectForName(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_MOVE_CASTLE)
            {
                Act_MoveCastle(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_OPEN_DLG)
            {
                Act_OpenDlg(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_QUEST_MESSAGE)
            {
                Act_QuestMessage(ev.actValue[i], ev, i);
                // The loop stops after queuing the messages. The remaining actions run when the
                // queue empties and UpdateEvent resumes at index + 1.
                break;
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_QUEST_MESSAGE_CLOSE)
            {
                Act_QuestMessageClose();
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_QUEST_UI_MESSAGE)
            {
                Act_QuestUIMessage(ev.actValue[i], ev, i);
                break;
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SET_TEMP_VALUE)
            {
                Act_SetTempValue(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SET_VALUE)
            {
                Act_SetTutoValue(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_ARROW)
            {
                Act_ShowArrow(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_ARROW_FOR_NAME)
            {
                Act_ShowArrowForName(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_EFFECT)
            {
                Act_ShowEffect(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_OBJECT)
            {
                Act_ShowObject(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_OBJECT_FOR_NAME)
            {
                Act_ShowObjectForName(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_START_QUEST)
            {
                Act_StartQuest(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_ONLY_ENABLE)
            {
                Act_OnlyEnable(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_ONLY_ENABLE_CANCEL)
            {
                Act_OnlyEnableCancel();
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_ONLY_ENABLE_FOR_NAME)
            {
                Act_OnlyEnableForName(ev.actValue[i]);
            }
			else if(ev.action[i] == NrLobbyQuest.eAction.ACT_PASS_ENABLE_FOR_NAME)
			{
				Act_PassEnableForName(ev.actValue[i]);
			}
            else if (ev.action[i] == NrLobbyQuest.eAction.ACT_NOTIFY_MESSAGE)
            {
                Act_NotifyMessage(ev.actValue[i]);
            }
            else if (ev.action[i] == NrLobbyQuest.eAction.ACT_DRAG)
            {
                Act_Drag(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_LIGHT)
            {
                Act_ShowLight(ev.actValue[i]);
            }
			else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_LIGHT_FOR_NAME)
			{
				Act_ShowLightForName(ev.actValue[i]);
			}
            else if (ev.action[i] == NrLobbyQuest.eAction.ACT_HIDE_LIGHT)
            {
                Act_HideLight();
            }
            else if (ev.action[i] == NrLobbyQuest.eAction.ACT_PLAY_TUTORIAL)
            {
                Act_PlayTutorial();
            }
            else if (ev.action[i] == NrLobbyQuest.eAction.ACT_END_TUTORIAL)
            {
                Act_EndTutorial();
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_WAIT)
            {
                // Stops like the message actions. The actions after the wait run once WaitComplete
                // clears the flag.
                Act_Wait(ev.actValue[i], ev, i);
                break;
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_LOCK)
            {
                Act_Lock(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_UNLOCK)
            {
                Act_Unlock(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_REPEAT)
            {
                // Resets the clear mark after UpdateEvent set it, so the row can fire again in a
                // later pass when its conditions hold again.
                Act_Repeat(ev);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_INVITE_FREE_BATTLE)
            {
                Act_InviteFreeBattle(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_INVITE_GUILD_BATTLE)
            {
                Act_InviteGuildBattle(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_INVITE_RANK_BATTLE)
            {
                Act_InviteRankBattle(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_SHOW_RTSMAP)
            {
                Act_ShowRtsMap(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_HIDE_RTSMAP)
            {
                Act_HideRtsMap(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_TUTO_RANK)
            {
                Act_TutoRankBattle(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_DISABLE_ESC)
            {
                Act_DisableEsc(ev.actValue[i]);
            }
            else if(ev.action[i] == NrLobbyQuest.eAction.ACT_INIT_LOBBY)
            {
                Act_InitLobby();
            }
            else if (ev.action[i] == NrLobbyQuest.eAction.ACT_STATE)
            {
                Act_State(ev.actValue[i]);
            }
        }
    }

    // 로비 오브젝트들을 contents에 세팅 처리
    private void SetLobbyObj()
    {
        // Fills lobbyObj with every object the actions can name. GameObject.Find and
        // NkUtil.GetChild results are stored even when null, and the actions check for null before
        // use. Dictionary.Add throws on a repeated key, so this runs once per Setting.
        GameObject findGo = null;

        //경영
        findGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyRecord));
        // The key is the enum name, while the lookup uses the string from eString.Get. Table
        // values and IsEnableObj use the enum name.
        lobbyObj.Add(LobbyObj.eStrObj.LobbyRecord.ToString(), findGo);

        //길드
        findGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyGuild));
        lobbyObj.Add(LobbyObj.eStrObj.LobbyGuild.ToString(), findGo);

        //전술
        findGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableStrategy));
        lobbyObj.Add(LobbyObj.eStrObj.TableStrategy.ToString(), findGo);

        //진영
        findGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableCastle));
        lobbyObj.Add(LobbyObj.eStrObj.TableCastle.ToString(), findGo);

        // Given the dictionary after the four table objects are added and before the button
        // entries below are added.
        lobby.GeneralSettingForLobbyTutorial(lobbyObj);

        // The Lobby3, Lobby_Strategy and Lobby_Castle groups below are looked up under this
        // object.
        GameObject anchorGo = GameObject.Find("Anchor");

        GameObject tempLobby = NkUtil.GetChild(anchorGo, "Lobby3");

        GameObject btnObj = NkUtil.GetChild(tempLobby, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TopLeft));
        lobbyObj.Add(LobbyObj.eStrObj.TopLeft.ToString(), btnObj);

        btnObj = NkUtil.GetChild(tempLobby, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TopRight));
        lobbyObj.Add(LobbyObj.eStrObj.TopRight.ToString(), btnObj);

        btnObj = NkUtil.GetChild(tempLobby, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.BottomLeft));
        lobbyObj.Add(LobbyObj.eStrObj.BottomLeft.ToString(), btnObj);

        btnObj = NkUtil.GetChild(tempLobby, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.BottomRight));
        lobbyObj.Add(LobbyObj.eStrObj.BottomRight.ToString(), btnObj);


        // Strategy screen buttons. Each is stored under its enum name so table rows can target
        // them.
        GameObject sceneMap = NkUtil.GetChild(anchorGo, "Lobby_Strategy");

        //전술 - 이전전술
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyBack)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyBack.ToString(), btnObj);
        //전술 - 다음전술 
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyNext)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyNext.ToString(), btnObj);
        //전술 - 현재전술  
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyBefore)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyBefore.ToString(), btnObj);
        //전술 - 전술입장 
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyStory)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyStory.ToString(), btnObj);
        // 전술 - 자유대전
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyFreeBattle)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyFreeBattle.ToString(), btnObj);
        // 전술 - 랭킹대전
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyRankingBattle)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyRankingBattle.ToString(), btnObj);
        // 전술 - 나의전술
        btnObj = NkUtil.GetChild(sceneMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_StrategyMyInfo)); lobbyObj.Add(LobbyObj.eStrObj.Btn_StrategyMyInfo.ToString(), btnObj);

        // Castle screen buttons, stored the same way as the strategy buttons.
        GameObject castleMap = NkUtil.GetChild(anchorGo, "Lobby_Castle");

        //진영 - 이전진영
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleBack)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleBack.ToString(), btnObj);
        //진영 - 다음진영 
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleNext)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleNext.ToString(), btnObj);
        //진영 - 현재진영  
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleBefore)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleBefore.ToString(), btnObj);
        //진영 - 정복하기            
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleConquest)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleConquest.ToString(), btnObj);
        //진영 - 스토리 입장        
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleStory)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleStory.ToString(), btnObj);
        //진영 - 유닛수급현황       
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleUnitCondition)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleUnitCondition.ToString(), btnObj);
        //진영 - 수금하기            
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleGetResource)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleGetResource.ToString(), btnObj);
        //진영 - 진영입장            
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleGoCastle)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleGoCastle.ToString(), btnObj);
        //진영 - 공격하기            
        btnObj = NkUtil.GetChild(castleMap, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Btn_CastleAttack)); lobbyObj.Add(LobbyObj.eStrObj.Btn_CastleAttack.ToString(), btnObj);
    }

    /// <summary>
    /// Adds the four Head_* groups to lobbyObj so actions can target them. Dictionary.Add throws if
    /// a key is already present, so this can run only once after each Setting.
    /// </summary>
    public void SetLobbyHeadUp()
    {
        // 로비 카메라 줌인 시, 로비 UI를 맨 위에 그려줌 (UI 버그 방지)
        GameObject lobbyGo = null;
        GameObject groupGo = null;

        lobbyGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyGuild));
        groupGo = NkUtil.GetChild(lobbyGo, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Head_Guild));
        lobbyObj.Add(LobbyObj.eStrObj.Head_Guild.ToString(), groupGo);

        lobbyGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyRecord));
        groupGo = NkUtil.GetChild(lobbyGo, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Head_Record));
        lobbyObj.Add(LobbyObj.eStrObj.Head_Record.ToString(), groupGo);

        lobbyGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableCastle));
        groupGo = NkUtil.GetChild(lobbyGo, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Head_Castle));
        lobbyObj.Add(LobbyObj.eStrObj.Head_Castle.ToString(), groupGo);

        lobbyGo = GameObject.Find(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableStrategy));
        groupGo = NkUtil.GetChild(lobbyGo, eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.Head_Strategy));
        lobbyObj.Add(LobbyObj.eStrObj.Head_Strategy.ToString(), groupGo);
    }

    #region Action

    //하이라이팅 표시 plane
    private void InitHighLightPlane()
    {
        // Builds the plane only once. Setting can call this again and it keeps the existing plane
        // until Release drops the reference.
        if (highLightPlane == null)
        {
            string path = "Interface/iconfbx";
            Vector3 pos = new Vector3(0, 0, 0);
            // Placed on the GUI layer and scaled to (10,10,1), which is the same default scale
            // Act_ShowLight uses.
            highLightPlane = InstantObjectManager.Make(path, pos, -1.0f, null, 1.0f);
            NkUtil.SetAllChildLayer(highLightPlane, LayerMask.NameToLayer("D05_GUI"));
            NkUtil.SetAllChildScale(highLightPlane, 1.0f);
            highLightPlane.transform.localScale = new Vector3(10.0f,10.0f,1.0f);

            // dogfight 세팅 리셋
            GameObject highLightObj = highLightPlane.transform.GetChild(0).gameObject;
            // The collider and Animator on the first child are destroyed, so the plane keeps no
            // collider and runs no animation. Shadows are turned off below.
            MeshCollider mc = highLightObj.GetComponent<MeshCollider>();
            GameObject.DestroyObject(mc);
            Animator ac = highLightObj.GetComponent<Animator>();
            GameObject.DestroyObject(ac);
            MeshRenderer mr = highLightObj.GetComponent<MeshRenderer>();

            // 그림자 설정 업데이트
            if (mr != null)
            {
                mr.castShadows = false;
                mr.receiveShadows = false;
            }

            // Stays hidden until ShowLight is called.
            highLightPlane.SetActive(false);
        }
    }

    #region Condition
    // 체크로직이 없을 경우 
    private bool Con_None()
    {
        return true;
    }

    // questKinde = enum eQuestKind
    private bool Con_QuestClear(string value)
    {
        // value is passed as-is to QuestManager.IsQuestComplete.
        return NrTSingleton<QuestManager>.Instance.IsQuestComplete(value);
    }

    // questKinde = enum eQuestKind
    private bool Con_QuestUnClear(string value)
    {
        return !NrTSingleton<QuestManager>.Instance.IsQuestComplete(value);
    }

    // value = int type, ex) 1
    private bool Con_TutoValueUp(string value)
    {
        // The comparison is inclusive. For example, with value "5", a TutoStatus of 5 or 6 passes
        // and 4 fails.
        return TutoStatus >= int.Parse(value);
    }
    // value = int type, ex) 1
    private bool Con_TutoValueDown(string value)
    {
        return TutoStatus <= int.Parse(value);
    }
    // value = int type, ex) 1
    private bool Con_TutoValueSame(string value)
    {
        return TutoStatus == int.Parse(value);
    }

    // value = int type, ex) 1
    private bool Con_TempValueUp(string value)
    {
        return TempStatus >= int.Parse(value);
    }
    // value = int type, ex) 1
    private bool Con_TempValueDown(string value)
    {
        return TempStatus <= int.Parse(value);
    }
    // value = int type, ex) 1
    private bool Con_TempValueSame(string value)
    {
        return TempStatus == int.Parse(value);
    }

    // 버튼이 눌렸고 condition의 value와 같으면
    // value : orginalName
    private bool Con_Button(string value)
    {
        // btnEvent holds keys added since the last full pass: enum names from SetButtonEvent and
        // IsEnableObj, and "parent/name" keys from clicks. A row therefore sees a button only in
        // the pass right after it was recorded.
        return btnEvent.ContainsKey(value);
    }

    // 버튼이 눌렸고 condition의 value와 같으면
    // 동적으로 만들어질 수 있는 버튼은 name으로 구분함
    // value : objName/objName
    private bool Con_ButtonForName(string value)
    {
        // Same lookup as Con_Button. The value must be in the "parent/child" form that
        // CallBackClickButton builds from the clicked object and its parent.
        return btnEvent.ContainsKey(value);
    }

    // value 0 : 스타,  value 1 : 다름 
    private bool Con_NickName(string value)
    {
        int valueInt = int.Parse(value);

        // With value 1 the check passes only when UserStatus is not 100. With value 0 it passes
        // only when UserStatus is 100. Any other value always passes.
        if (valueInt == 1 && NrTSingleton<CUser>.Instance.UserStatus == 100)
        {
            return false;
        }
        else if (valueInt == 0 && NrTSingleton<CUser>.Instance.UserStatus != 100)
        {
            return false;
        }

        return true;
    }

    private bool Con_PlayRtsMap(string value)
    {
        // True once the map has been played at least once, based on CUser's play count.
        int mapKind = int.Parse(value);

        // 해당 맵을 플레이 했으면 true
        if(NrTSingleton<CUser>.Instance.GetMapPlayCount(mapKind) > 0)
        {
            return true;
        }

        return false;
    }

    private bool Con_ClearRtsMap(string value)
    {
        int mapKind = int.Parse(value);

        // 해당 맵을 클리어 했으면 true
        if(NrTSingleton<CUser>.Instance.GetMapClearCount(mapKind) > 0)
        {
            return true;
        }

        return false;
    }


    // value 1 : 있음,  value 0 : 없음 
    private bool Con_HasGuild(string value)
    {
        int valueInt = int.Parse(value);
        long guildId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();

        bool flag = false;
        // A positive value requires a guild id above 0, and 0 requires none. A negative value
        // never passes.
        if((valueInt > 0 && guildId > 0 )	||
            (valueInt == 0 && guildId <= 0))
        {
            flag = true;
        }

        return flag;
    }

    // 리얼 튜토리얼을 클리어유무 조건 체크
    private bool Con_RealmTutoClear(string value)
    {
        // Value 1 requires the tutorial to be finished and 0 requires it unfinished. Any other
        // value fails.
        int valueInt = int.Parse(value);
        if ((GlobalFunc.IsTutorialFinished() && valueInt == 1) ||
            (!GlobalFunc.IsTutorialFinished() && valueInt == 0))
        {
            return true;
        }
        return false;
    }
    #endregion Condition

    #region Action


    // 아무 일도 일어나지 않음
    void Act_None()
    {
    }

    //퀘스트 메세지 표시
    private void Act_QuestMessage(string value, NrLobbyQuest ev, int idx)
    {
        // Any earlier queue is dropped. The value splits on ';' into one entry per talk line, for
        // example "a_L;b_R" gives two lines.
        questMessage.Clear();

        string[] data = value.Split(';');
        for(int i = 0; i < data.Length; ++i)
        {
            questMessage.Enqueue(data[i]);
        }

        // Pausing sets the row's clear mark to false. UpdateEvent sets it back to true when it
        // resumes the row.
        waitEvFlag = true;
        SetEventClear(ev.id, false);
        // The break in CheckAction stops at this action, and the resume starts at the next one.
        waitEventIdx = idx + 1;
        waitEv = ev;
    }

    // 퀘스트 메세지 NPC 캐릭터, 이펙트 종료
    private void Act_QuestMessageClose()
    {
        // The dialog is looked up with LoadType.None. The character controllers are hidden only if
        // it is found, and the close request is made either way.
        QuestTalkDlg dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, false);
            dlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, false);
        }

        UIFormManager.Instance.CloseUIForm<QuestTalkDlg>(string.Empty);
    }

    //퀘스트 UI를 사용한 Tutorial 
    private void Act_QuestUIMessage(string value, NrLobbyQuest ev, int idx)
    {
        // Same pause logic as Act_QuestMessage, but for the label queue that UpdateQuestUIMessage
        // and QuestUIClick service.
        questUIMessage.Clear();

        string[] data = value.Split(';');
        for(int i = 0; i < data.Length; ++i)
        {
            questUIMessage.Enqueue(data[i]);
        }

        waitEvFlag = true;
        SetEventClear(ev.id, false);
        waitEventIdx = idx + 1;
        waitEv = ev;
    }

    //퀘스트Dlg 오픈
    private void Act_StartQuest(string value)
    {
        // The one value string is parsed three times for the package, group and quest kinds.
        byte packageKind = QuestManager.ParseQuestPackageKind(value);
        byte groupKind = QuestManager.ParseQuestGroupKind(value);
        short kind = QuestManager.ParseQuestKind(value);

        NrTSingleton<QuestManager>.Instance.StratQuest(packageKind, groupKind, kind);
    }

    // 화살표 보여줌
    private void Act_ShowArrow(string value)
    {
		// Format is "name;key[;uiType[;x_y_z[;scale[;direction]]]]". The first two fields are
		// required, and a missing one throws on indexing.
		string[] data = value.Split(';');

		// 필수 항목
		string orginalName		= data[0];
		int key					= int.Parse(data[1]);

		// 선택 항목
		int uiType				= 0;
		Vector3 targetPos		= Vector3.zero;
		float scale				= 1.0f;
		float direction			= 0.0f;

		// Optional fields are read in order, so setting a later field requires all earlier ones.
		// For example "TopLeft;7;1" sets uiType 1 and leaves the position at zero.
		if(data.Length > 2)
		{
			uiType = int.Parse(data[2]);
		}
		if(data.Length > 3)
		{
			// Coordinates are separated by '_' and parsed with the invariant culture, so the
			// decimal point is '.' on any device.
			string[] posStr = data[3].Split('_');
			targetPos = new Vector3(float.Parse(posStr[0], CultureInfo.InvariantCulture),
									float.Parse(posStr[1], CultureInfo.InvariantCulture),
									float.Parse(posStr[2], CultureInfo.InvariantCulture));
		}
		if(data.Length > 4)
		{
			scale = float.Parse(data[4], CultureInfo.InvariantCulture);
		}
		if(data.Length > 5)
		{
			direction = float.Parse(data[5], CultureInfo.InvariantCulture);
		}

		// Checked after parsing, so a malformed value throws even when the key already exists.
		if(effectKey.ContainsKey(key))
			return;

		// name must be a lobbyObj key, meaning an enum name registered in SetLobbyObj or
		// SetLobbyHeadUp.
		if(!lobbyObj.ContainsKey(orginalName))
		{
			NDebug.LogError("[Act_ShowArrow] 매칭되는 오브젝트가 없습니다. [" + value + "]");
			return;
		}
		if(lobbyObj[orginalName] == null)
		{
			NDebug.LogError("[Act_ShowArrow] 해당 오브젝트는 Null 입니다. [" + value + "]");
			return;
		}

        GameObject obj = lobbyObj[orginalName];
        // Only a registered, non-null object reaches ShowArrow, which stores the arrow under key.
        ShowArrow(obj, key, targetPos, scale, uiType, direction);
    }
	private void Act_ShowArrowForName(string value)
	{
		string[] data = value.Split(';');
		
		// 필수 항목
		string objectName		= data[0];
		int key					= int.Parse(data[1]);
		
		// 선택 항목
		int uiType				= 0;
		Vector3 targetPos		= Vector3.zero;
		float scale				= 1.0f;
		float direction			= 0.0f;

		if(data.Length > 2)
		{
			uiType = int.Parse(data[2]);
		}
		if(data.Length > 3)
		{
			string[] posStr = data[3].Split('_');
			targetPos = new Vector3(float.Parse(posStr[0], CultureInfo.InvariantCulture),
									float.Parse(posStr[1], CultureInfo.InvariantCulture),
									float.Parse(posStr[2], CultureInfo.InvariantCulture));
		}
		if(data.Length > 4)
		{
			scale = float.Parse(data[4], CultureInfo.InvariantCulture);
		}
		if(data.Length > 5)
		{
			direction = float.Parse(data[5], CultureInfo.InvariantCulture);
		}

		if(effectKey.ContainsKey(key))
			return;

		// Same fields as Act_ShowArrow, but the first one is a '/' path resolved by
		// GetObjectForName instead of a lobbyObj key.
		GameObject obj = GetObjectForName(objectName);
		if(obj == null)
		{
			NDebug.LogError("[Act_ShowArrowForName] 매칭되는 오브젝트가 없습니다. [" + objectName + "]");
			return;
		}

		ShowArrow(obj, key, targetPos, scale, uiType, direction);
	}

    //화살표 숨김
    private void Act_HideArrow(string value)
    {
        // Identical to Act_HideEffect. Either one removes whatever arrow or effect is stored under
        // the key.
        int key = int.Parse(value);

        if (!effectKey.ContainsKey(key))
            return;

        EffectKey evEffect = effectKey[key];
        // The stored path and object are passed back to InstantObjectManager, and then the key is
        // freed for reuse.
        InstantObjectManager.Remove(evEffect.effectName, evEffect.effectGo);
        effectKey.Remove(key);
    }

    // 이펙트 표시
    private void Act_ShowEffect(string value)
    {
        string[] data = value.Split(';');
		
		// 필수 항목
		string orginalName		= data[0];
		int key					= int.Parse(data[1]);
        string effectName		= data[2];
        // All four fields "name;key;effectName;scale" are required. For example
        // "TableCastle;3;fx_path;1.5" spawns fx_path at the castle's position with scale 1.5.
        float scale				= float.Parse(data[3], CultureInfo.InvariantCulture);

        // A key already in use leaves the existing object unchanged.
        if(effectKey.ContainsKey(key))
            return;

        if(!lobbyObj.ContainsKey(orginalName))
        {
            NDebug.LogError("[Act_ShowEffect] 매칭되는 오브젝트가 없습니다. [" + value + "]");
            return; 
        }
        if(lobbyObj[orginalName] == null)
        {
            NDebug.LogError("[Act_ShowEffect] 해당 오브젝트는 Null 입니다. [" + value + "]");
            return; 
        }

        EffectKey evEffect = new EffectKey();
        evEffect.key = key;
        // Spawned at the target's world position, with the target object and scale passed to
        // InstantObjectManager.Make.
        evEffect.effectGo = InstantObjectManager.Make(effectName, lobbyObj[orginalName].transform.position,
                                                      -1.0f, lobbyObj[orginalName], scale);
        // A failed spawn records nothing, so a later show action with the same key can try again.
        if(evEffect.effectGo == null)
        {
            NDebug.LogError("[Act_ShowEffect] 이펙트를 생성하는데 실패했습니다. [" + value + "]");
            return;
        }

        evEffect.effectName = effectName;
        effectKey.Add(key, evEffect);
    }

    // 이펙트 숨김
    private void Act_HideEffect(string value)
    {
        int key = int.Parse(value);

        if (!effectKey.ContainsKey(key))
            return;

        EffectKey evEffect = effectKey[key];
        InstantObjectManager.Remove(evEffect.effectName, evEffect.effectGo);
        effectKey.Remove(key);
    }

    // 성으로 이동합니다.
    private void Act_MoveCastle(string value)
    {
        // The action value is not used. lobby.MoveCastle is passed as the callback for the realm
        // intro video.
        NrTSingleton<MoviePlayer>.Instance.PlayFromAsset("realm_intro.mp4", false, lobby.MoveCastle);

		MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Realm 동영상 종료");
    }

    // 오브젝트 보여줌
    private void Act_ShowObject(string value)
    {
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
			// Each ';' entry is checked on its own, so one bad name is logged and skipped while
			// the others still become active.
			if(!lobbyObj.ContainsKey(data[i]))
            {
				NDebug.LogError("[Act_ShowObject] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
                continue; 
            }
			if(lobbyObj[data[i]] == null)
            {
				NDebug.LogError("[Act_ShowObject] 해당 오브젝트는 Null 입니다. [" + data[i] + "]");
                continue; 
            }

            // Changes the cached object only. A null entry cached by SetLobbyObj is never
            // activated.
            lobbyObj[data[i]].SetActive(true);
        }
    }

	// 오브젝트 보여줌
	// value : objName/objName
	private void Act_ShowObjectForName(string value)
	{
		string[] data = value.Split(';');

		for(int i = 0; i < data.Length; ++i)
		{
			// Each entry is a '/' path, and entries that resolve to nothing are logged and
			// skipped.
			GameObject obj = GetObjectForName(data[i]);
			if(obj == null)
			{
				NDebug.LogError("[Act_ShowObjectForName] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
				continue; 
			}
			
			obj.SetActive(true);
		}
	}
    
    // 오브젝트 숨김
    private void Act_HideObject(string value)
    {
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
			if(!lobbyObj.ContainsKey(data[i]))
            {
				NDebug.LogError("[Act_HideObject] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
                continue; 
            }
			if(lobbyObj[data[i]] == null)
            {
				NDebug.LogError("[Act_HideObject] 해당 오브젝트는 Null 입니다. [" + data[i] + "]");
                continue; 
            }

            lobbyObj[data[i]].SetActive(false);
        }
    }

	// 오브젝트 숨김
	private void Act_HideObjectForName(string value)
	{
		string[] data = value.Split(';');
		
		for(int i = 0; i < data.Length; ++i)
		{
			GameObject obj = GetObjectForName(data[i]);
			if(obj == null)
			{
				NDebug.LogError("[Act_HideObjectforName] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
				continue; 
			}
			
			obj.SetActive(false);
		}
	}
    
    // 비활성 오브젝트 활성화 해줌
    private void Act_EnableObject(string value)
    {
        // IsEnableObj tests only whether a key is present, so entries are removed here rather than
        // set to false. Names that were never disabled are ignored.
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
            if(disableOdj.ContainsKey(data[i]))
            {
                disableOdj.Remove(data[i]);
            }
        }
    }

	// 비활성 오브젝트 활성화 해줌
	// value : objName/objName
	private void Act_EnableObjectForName(string value)
	{
		string[] data = value.Split(';');
		
		for(int i = 0; i < data.Length; ++i)
		{
			GameObject obj = GetObjectForName(data[i]);
			if(obj == null)
			{
				NDebug.LogError("[Act_EnableObjectForName] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
				continue; 
			}

            UIUtil.SetDisableClick(obj, false);
		}
	}

    // 오브젝트 비활성화 해줌
    private void Act_DisableObject(string value)
    {
        // Entries are stored as true. IsEnableObj then reports these enum names as disabled until
        // ACT_ENABLE_OBJECT removes them.
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
            if(disableOdj.ContainsKey(data[i]))
            {
                disableOdj[data[i]] = true;
            }
            else
            {
                disableOdj.Add(data[i], true);
            }
        }
    }

	// 오브젝트 비활성화 해줌
	// value : objName/objName
	private void Act_DisableObjectForName(string value)
	{
		string[] data = value.Split(';');
		
		for(int i = 0; i < data.Length; ++i)
		{
			// Unlike the lobbyObj variant, this does not use disableOdj. It calls
			// UIUtil.SetDisableClick on the object that GetObjectForName resolves.
			GameObject obj = GetObjectForName(data[i]);
			if(obj == null)
			{
				NDebug.LogError("[Act_DisableObjectForName] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
				continue; 
			}
			
            UIUtil.SetDisableClick(obj, true);
		}
	}

    // 튜토리얼 status 값 변경
    private void Act_SetTutoValue(string value)
    {
        // Goes through the property, so a changed value is sent to the server right away.
        TutoStatus = int.Parse(value);
    }

    // local 튜토리얼 status 값 변경
    private void Act_SetTempValue(string value)
    {
        // Goes through the property, so a changed value is saved to PlayerPrefs right away.
        TempStatus = int.Parse(value);
    }

    //Dlg 열기
    private void Act_OpenDlg(string value)
    {
        // The match ignores case, and only this one dialog name is recognised. The quest type is
        // set to RTS before the dialog opens.
        value = value.ToLower();

        if (value == "dlg_strategyquestmap")
        {
            NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_RTS);
            UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME, TsLoadRequest.LoadType.None);
        }
    }

    //Dlg 닫기
    private void Act_CloseDlg(string value)
    {
        // Unlike Act_OpenDlg, the match here is case-sensitive and must be written exactly as
        // shown.
        if (value == "Dlg_StrategyQuestMap")
        {
            UIFormManager.Instance.CloseUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME);
        }
    }

    // 해당 오브젝트만 클릭 가능
    // value : objName;obj;obj;obj
    private void Act_OnlyEnable(string value)
    {
        // Each ';' entry is recorded in onlyObj even when it is not a lobbyObj key. The UIUtil
        // only-click mark is set only for entries that are cached keys.
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
            if(onlyObj.ContainsKey(data[i]))
            {
                onlyObj[data[i]] = true;
            }
            else
            {
                onlyObj.Add(data[i], true);
            }

			if(lobbyObj.ContainsKey(data[i]))
			{
				UIUtil.SetOnlyClick(lobbyObj[data[i]], true);
			}
			else
			{
				NDebug.LogError("[Act_OnlyEnable] 해당 오브젝트는 연결되있지 않습니다. [" + data[i] + "]");
			}
        }
    }

    // only enable 해제
    private void Act_OnlyEnableCancel()
    {
        // Drops both sets of only-click restrictions together, in this class and in UIUtil.
        onlyObj.Clear();
		onlyObjForName.Clear();
        UIUtil.ClearOnlyCanClick();
    }

    // 어떤 이벤트 종료시 paas및 only는 종료된다.
    public void OnlyEnableRelease()
    {
        // Public way to end all click restrictions. It also clears the pass-click marks, which
        // Act_OnlyEnableCancel leaves in place.
        Act_OnlyEnableCancel();
        UIUtil.ClearPassClick();
    }

	// 해당 오브젝트만 클릭 가능
	// value : objName/objName;objName/objName
	private void Act_OnlyEnableForName(string value)
	{
		// Entries are '/' paths given to UIUtil.SetOnlyClick as strings. IsOnlyClickObj compares
		// them with a bare object name, so only entries without '/' can match there.
		string[] data = value.Split(';');
		
		for(int i = 0; i < data.Length; ++i)
		{
			if(onlyObjForName.ContainsKey(data[i]))
			{
				onlyObjForName[data[i]] = true;
			}
			else
			{
				onlyObjForName.Add(data[i], true);
			}

			UIUtil.SetOnlyClick(data[i], true);
		}
	}
	// 해당 오브젝트만 클릭 패스해줌
	// value : objName/objName;objName/objName
	private void Act_PassEnableForName(string value)
	{
		string[] data = value.Split(';');
		
		for(int i = 0; i < data.Length; ++i)
		{
			// Only marks paths in UIUtil. Nothing is recorded here, and Act_OnlyEnableCancel does
			// not undo it.
			UIUtil.SetPassClick(data[i], true);
		}
	}

    // 시스템 메세지 표시
    private void Act_NotifyMessage(string value)
    {
        // The value is a system message id, and both extra text arguments are empty.
        GlobalFunc.SetSystemMessage(int.Parse(value), string.Empty, string.Empty);
    }

    // 카메라 드래그 설정
    private void Act_Drag(string value)
    {
        int mode = int.Parse(value);

        // 0 turns camera drag off, and any other number turns it on.
        lobby.SetCameraDrag((mode == 0) ? false : true);
    }

    // 하이라이팅 (value : pos;scale;actionType)
    private void Act_ShowLight(string value)
    {
        string[] data = value.Split(';');

        Vector3 pos = Vector3.zero;
        Vector3 scale = new Vector3(10.0f, 10.0f, 1.0f);
        int actionType = 0;

        // Format is "x_y[;scale[;actionType]]". z is forced to 0. For example "1.5_-2;4;1" gives
        // position (1.5,-2,0), scale (4,4,0) and the scale animation.
        string[] posData = data[0].Split('_');
        pos = new Vector3(float.Parse(posData[0], CultureInfo.InvariantCulture), float.Parse(posData[1], CultureInfo.InvariantCulture), 0.0f);

        // Without a scale field, the default stays (10,10,1). A given scale also sets z to 0.
        if (data.Length > 1)
        {
            float scaleData = float.Parse(data[1], CultureInfo.InvariantCulture);
            scale = new Vector3(scaleData, scaleData, 0.0f);
        }

        if (data.Length > 2)
        {
            actionType = int.Parse(data[2]);
        }

        ShowLight(pos, scale, actionType);
    }

	// 하이라이팅
	// value : objName/objName;pos;scale;actionType; 
	private void Act_ShowLightForName(string value)
	{
		string[] data = value.Split(';');
		
		Vector3 pos = Vector3.zero;
		Vector3 scale = new Vector3(10.0f, 10.0f, 1.0f);
		int actionType = 0;
		
		// Format is "path;x_y[;scale[;actionType]]". The x_y field is required here and is an
		// offset from the found object.
		GameObject obj = GetObjectForName(data[0]);
		if(obj == null)
		{
			NDebug.LogError("[Act_ShowLightForName] 매치되는 오브젝트가 없습니다. " + data[0]);
			return;
		}

		// An unmatched path returns before the offset is parsed.
		string[] posData = data[1].Split('_');
		pos = new Vector3(float.Parse(posData[0], CultureInfo.InvariantCulture), float.Parse(posData[1], CultureInfo.InvariantCulture), 0.0f);
		
		if(data.Length > 2)
		{
			float scaleData = float.Parse(data[2], CultureInfo.InvariantCulture);
			scale = new Vector3(scaleData, scaleData, 0.0f);
		}
		
		if(data.Length > 3)
		{
			actionType = int.Parse(data[3]);
		}

		// The offset's z is 0, so the object's depth is kept. For example, an object at (2,3,5)
		// with "1_0" lights (3,3,5).
		pos = obj.transform.position + pos;
		ShowLight(pos, scale, actionType);
	}

    // 하이라이팅 숨김
    private void Act_HideLight()
    {
        // Needs the plane from Setting. After Release the reference is null.
        highLightPlane.SetActive(false);
    }

    // 튜토리얼 진행 중으로 설정
    private void Act_PlayTutorial()
    {
        // The setter only stores the flag. The IsTutorialPlaying getter also takes the scene and
        // wait state into account.
        IsTutorialPlaying = true;
    }

    // 튜토리얼 종료로 설정
    private void Act_EndTutorial()
    {
        IsTutorialPlaying = false;
    }

    // 메세지/UI튜토리얼 기다리는 중 딜레이만 먹이는 경우
    private void Act_Wait(string value, NrLobbyQuest ev, int idx)
    {
        // The value is in seconds, parsed with the invariant culture, and the row pauses the same
        // way a message does.
        float waitTime = float.Parse(value, CultureInfo.InvariantCulture);

        waitEvFlag = true;
        SetEventClear(ev.id, false);
        waitEventIdx = idx + 1;
        waitEv = ev;

        // Nothing cancels this timer. When WaitComplete runs, the next UpdateEvent resumes the
        // row.
        GlobalFunc.WaitFunc(waitTime, WaitComplete, null);
    }

    void WaitComplete(object target)
    {
        // Only clears the flag. The resume itself happens in the next UpdateEvent, which still
        // holds waitEv.
        waitEvFlag = false;
    }

    // UI 클릭 잠금
    private void Act_Lock(string value)
    {
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
			if(!lobbyObj.ContainsKey(data[i]))
            {
				NDebug.LogError("[Act_Lock] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
                continue; 
            }
			if(lobbyObj[data[i]] == null)
            {
				NDebug.LogError("[Act_Lock] 해당 오브젝트는 Null 입니다. [" + data[i] + "]");
                continue; 
            }

            // The lock overlay is a child named "Lock" of the cached object, and Act_Unlock hides
            // the same child.
            GameObject lockObj = NkUtil.GetChild(lobbyObj[data[i]], "Lock");
            if(lockObj == null)
            {
                NDebug.LogError("[Act_Lock] 해당 오브젝트에는 Lock 오브젝트가 없습니다. [" + data[i] + "]");
                continue;
            }
            
            lockObj.SetActive(true);
        }
    }

    // UI 클릭 잠깐 해제
    private void Act_Unlock(string value)
    {
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
			if(!lobbyObj.ContainsKey(data[i]))
            {
				NDebug.LogError("[Act_Unlock] 매칭되는 오브젝트가 없습니다. [" + data[i] + "]");
                continue; 
            }
			if(lobbyObj[data[i]] == null)
            {
				NDebug.LogError("[Act_Unlock] 해당 오브젝트는 Null 입니다. [" + data[i] + "]");
                continue; 
            }

            GameObject lockObj = NkUtil.GetChild(lobbyObj[data[i]], "Lock");
            if(lockObj == null)
            {
                NDebug.LogError("[Act_Unlock] 해당 오브젝트에는 Lock 오브젝트가 없습니다. [" + data[i] + "]");
                continue;
            }
            
            lockObj.SetActive(false);
        }
    }

    // 반복되는 이벤트
    // event Check flag 해제
    private void Act_Repeat(NrLobbyQuest ev)
    {
        // Needed because UpdateEvent marks the row clear before running its actions. Without this,
        // the row would never be evaluated again.
        SetEventClear(ev.id, false);
    }

    // RTS에서 맵을 보여줌
    // mapKind;mapKind;mapKind
    private void Act_ShowRtsMap(string value)
    {
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
            int mapKind = int.Parse(data[i]);

            // Only maps that ACT_HIDE_RTSMAP already added are changed. Other maps are already
            // shown because IsHideRtsMap treats a missing entry as shown.
            if(hideRtsMap.ContainsKey(mapKind))
            {
                hideRtsMap[mapKind] = false;
            }
        }
    }

    // RTS에서 맵을 숨김
    // mapKind;mapKind;mapKind
    private void Act_HideRtsMap(string value)
    {
        string[] data = value.Split(';');

        for(int i = 0; i < data.Length; ++i)
        {
            int mapKind = int.Parse(data[i]);

            // Each ';' entry must be an integer map kind, and each one is marked hidden for
            // IsHideRtsMap.
            if(hideRtsMap.ContainsKey(mapKind))
            {
                hideRtsMap[mapKind] = true;
            }
            else
            {
                hideRtsMap.Add(mapKind, true);
            }
        }
    }

    // 자유대전 거부 여부
    private void Act_InviteFreeBattle(string value)
    {
        int isInviteReject = int.Parse(value);

        // The value is inverted: 0 rejects invites and any other number allows them. The two
        // battle-mode actions below follow the same rule.
        rejectInviteFreeBattle = (isInviteReject == 0) ? true : false;
    }

    // 랭크대전 거부 여부
    private void Act_InviteRankBattle(string value)
    {
        int isInviteReject = int.Parse(value);

        rejectInviteRankBattle = (isInviteReject == 0) ? true : false;
    }

    // 길드대전 거부 여부
    private void Act_InviteGuildBattle(string value)
    {
        int isInviteReject = int.Parse(value);

        rejectInviteGuildBattle = (isInviteReject == 0) ? true : false;
    }

    // 랭크대전 강제 진행이냐
    private void Act_TutoRankBattle(string value)
    {
        int isInviteReject = int.Parse(value);

        // Not inverted: 0 clears the forced rank battle flag and any other number sets it.
        isTutoRankingBattle = (isInviteReject == 0) ? false : true;
    }

    // ESC불가 설정
    private void Act_DisableEsc(string value)
    {
        int isDisableEsc = int.Parse(value);

        // 0 re-enables Esc, and any other number disables it through UIUtil.
        UIUtil.DisableEsc = (isDisableEsc == 0) ? false : true;
    }

    // 로비 재 초기화
    private void Act_InitLobby()
    {
        // Reinitialises lobby data through the lobby, without touching any tutorial state held
        // here.
        lobby.InitLobbyData();
    }

    private void Act_State(string value)
    {
        // "idle" closes every UI form and the lobby's other dialogs. The other four names each
        // open the dialog of one lobby object. Any other value does nothing.
        if(value == "idle")
        {
            UIFormManager.Instance.CloseUIFormAll();
            lobby.CloseOtherDlg();
        }
        else if(value == "strategy")
        {
            lobby.OpenObjOtherDlg(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableStrategy), null);
        }
        else if(value == "realm")
        {
            lobby.OpenObjOtherDlg(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableCastle), null);
        }
        else if(value == "guild")
        {
            lobby.OpenObjOtherDlg(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyGuild), null);
        }
        else if(value == "record")
        {
            lobby.OpenObjOtherDlg(eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyRecord), null);
        }
    }
    
    // Tutorial 에서 닉네임 설정하는 step 하나만 뺍니다.
    public void Step_NickName()
    {
        // Opens the nickname dialog only when UserStatus is 100, the same value Con_NickName
        // tests.
        if(NrTSingleton<CUser>.Instance.UserStatus == 100)
        {
            // 닉네임 인증창 표시
            CharacterNameInsertDlg dlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2", TsLoadRequest.LoadType.None);
            if(dlg != null)
            {
                dlg.SetType(CharacterNameInsertDlg.eType.NickName);
            }
        }
    }
    #endregion Action

    // 퀘스트 메세지 출력
    void UpdateQuestMessage()
    {
        // Shows the head entry once. The next entry appears only after QuestClick dequeues the
        // current one and resets the flag.
        if(questMessage.Count == 0)
            return;

        if(!showQuestMessage)
        {
            showQuestMessage = true;

            QuestMessage();
        }
    }

    //퀘스트 메세지 표시
    void QuestMessage()
    {
        // A talk action object is built for each entry, and OnActive and Init then run it to show
        // the line.
        PvPAction_QuestTalk questTalk = ScriptableObject.CreateInstance<PvPAction_QuestTalk>();

        // ex) "aaa_L" or "aaa_R"
        string[] messageStr = questMessage.Peek().Split('_');

        questTalk.TextKey = messageStr[0];
        questTalk.Side = QuestTalkDlg._QUEST_TALK_SIDE.LEFT;
        // The text key is the part before the first '_'. Only a suffix of exactly "R" moves the
        // line to the right side; anything else stays on the left.
        if(messageStr.Length > 1)
        {
            if (messageStr[1] == "R")
            {
                questTalk.Side = QuestTalkDlg._QUEST_TALK_SIDE.RIGHT;
            }
        }
        questTalk.Dialogue = QuestTalkDlg._QUEST_TALK_DIALOGUE.DEFAULT;
        questTalk.Emotion = QuestTalkDlg._QUEST_TALK_EMOTION.NONE;

        questTalk.OnActive();
        questTalk.Init();

        // The click handler is removed before it is added, so showing several lines does not
        // register QuestClick more than once, as long as RemoveClickFunc undoes an earlier add.
        QuestTalkDlg dig = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");

        dig.RemoveClickFunc(QuestClick);
        dig.AddClickFunc(QuestClick);

        // Called only when the entry being shown is the last one in the queue.
        if(questMessage.Count == 1)
        {
            dig.ShowNextButton(true);
        }
    }

    void QuestClick(object sender, EventArgs e)
    {
        // Clicks are ignored unless a line is on screen.
        if (!showQuestMessage)
            return;

        // Debounce: for example, clicks at 3.00 and 3.15 seconds count as one, because 0.15 is
        // under 0.2.
        if(Time.time - lastClickTime < 0.2f)
        {
            return;
        }

        lastClickTime = Time.time;

        showQuestMessage = false;

        // Removing the head lets UpdateQuestMessage show the next entry on the following Update.
        questMessage.Dequeue();

        // Once the last line is gone, the dialog closes and the pause ends. UpdateEvent then
        // resumes the row at the action after the message.
        if(questMessage.Count == 0)
        {
            UIFormManager.Instance.CloseUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
            waitEvFlag = false;
        }
    }

    void UpdateQuestUIMessage()
    {
        if(questUIMessage.Count == 0)
            return;

        // Same one-at-a-time gate as UpdateQuestMessage.
        if(!showQuestUIMessage)
        {
            showQuestUIMessage = true;

            QuestUIMessage();
        }
    }

    void QuestUIMessage()
    {
        string label = questUIMessage.Peek();

        // The label text is looked up under "Interface" using the queued key, and QuestUIClick is
        // attached as the dialog's click action.
        QuestLabelDlg dlg = UIFormManager.Instance.OpenUIForm<QuestLabelDlg>(string.Empty);

        if(null != dlg)
        {
            dlg.SetLabel(QuestLabelDlg.eQuestLabelType.TYPE_DEFAULT, NTextManager.Instance.GetText("Interface", label), string.Empty, 1030, true);
            dlg.EventClickFunc = QuestUIClick;
        }
    }

    void QuestUIClick()
    {
        // Unlike QuestClick, there is no debounce or on-screen check here. Each call dequeues one
        // entry.
        showQuestUIMessage = false;

        questUIMessage.Dequeue();

        if(questUIMessage.Count == 0)
        {
            UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty);
            waitEvFlag = false;
        }
    }

    // 기타 함수 /////////////////////////////////////////////////////////////////////////////////////////////
    // 로비 버튼 이벤트 체크 세팅
    public void SetButtonEvent(LobbyObj.eStrObj eObj)
    {
        // Records a press under the enum name, which is what Con_Button matches. A duplicate in
        // the same pass is ignored.
        string keyName = eObj.ToString();
        if (btnEvent.ContainsKey(keyName))
            return;

        btnEvent.Add(keyName, true);
    }

    // 로비 버튼 이벤트 체크 세팅 callback
    void CallBackClickButton(GameObject go)
    {
        // The key is "parentName/objectName", matching the format Con_ButtonForName expects. For
        // example, a button "Btn" under "Panel" is recorded as "Panel/Btn".
        string keyName = string.Format("{0}/{1}", go.transform.parent.name, go.name);
        if (btnEvent.ContainsKey(keyName))
            return;

        btnEvent .Add(keyName, true);
    }

    // 로비 오브젝트 enable/disable 여부 체크
    public bool IsEnableObj(LobbyObj.eStrObj eObj)
    {
        // Asking also records a button event for eObj, so this query counts as a press for the
        // next row pass.
        SetButtonEvent(eObj);
        return !disableOdj.ContainsKey(eObj.ToString());
    }

    // 클릭 가능 오브젝트 체크
    public bool IsOnlyClickObj(GameObject go)
    {
        // With no only-click restriction active, every object returns false.
        if(onlyObj.Count == 0 && onlyObjForName.Count == 0)
            return false;

        // Cached lobby objects are matched by reference, and they pass when their key was allowed
        // by ACT_ONLY_ENABLE.
        foreach(var elem in lobbyObj)
        {
            if(elem.Value == go)
            {
                if(onlyObj.ContainsKey(elem.Key) && onlyObj[elem.Key])
                {
                    return false;
                }
            }
        }

		// Name-based entries are compared with the object's own name.
		if(onlyObjForName.ContainsKey(go.name) && onlyObjForName[go.name])
		{
			return false;
		}

        // True means restrictions are active and go matched none of the allowed entries.
        return true;
    }

    // 하이라이팅
    public void ShowLight(Vector3 pos,                      // 좌표
                          Vector3 scale,                    // 스케일
                          int actionType)                   // 0 : 바로 동작,  1 : scale 동작,  2 : pos 동작
    {
        // The plane is shown before any transform is applied, so any actionType other than 0, 1 or
        // 2 shows it where it was last placed.
        highLightPlane.SetActive(true);

        // 0 places and scales at once.
        if (actionType == 0)
        {
            highLightPlane.transform.position = pos;
            highLightPlane.transform.localScale = scale;
        }
        else if (actionType == 1)
        {
            // 1 places the plane at once, starts it at scale 100 and shrinks it to the target
            // scale over 0.5 seconds, so it closes in on the spot.
            highLightPlane.transform.position = pos;
            highLightPlane.transform.localScale = new Vector3(100.0f, 100.0f, 0.0f);
            iTween.ScaleTo(highLightPlane, scale, 0.5f);
        }
        else if (actionType == 2)
        {
            // 2 sets the scale at once and slides the plane to the new position over 0.5 seconds.
            highLightPlane.transform.localScale = scale;
            iTween.MoveTo(highLightPlane, pos, 0.5f);
        }
    }

    public void ShowArrow(
        GameObject go,							// 화살표 위치
        int key,								// 미션 번호
        Vector3 targetPos,						// 정확한 화살표 위치
        float scale,							// 화살표 크기
        int    uiType,							// 출력 타입 : 0. 3d Game Object 1종, 1. NGUI Label 2종
        float direction						    // 화살표 방향
        )
    {
        // Every arrow uses this one asset path. Callers check key uniqueness before calling, and
        // Dictionary.Add at the end throws if the key is already present.
        string path = "Interface/tuto_arrow_object";

        EffectKey evEffect = new EffectKey();
        evEffect.key = key;
        // Spawned with go passed to InstantObjectManager.Make along with the scale, and then every
        // transform is reset before placing.
        evEffect.effectGo = InstantObjectManager.Make(path, go.transform.position, -1.0f, go, scale);
        if(evEffect.effectGo == null)
        {
            NDebug.LogError("[Act_ShowArrow] 이펙트를 생성하는데 실패했습니다. [" + path + "]");
            return;
        }

        // The root and the "Tuto_Arrow" child are zeroed, and the child's scale is reset to one,
        // so the final placement below starts from a known state.
        evEffect.effectGo.transform.position = Vector3.zero;
        evEffect.effectGo.transform.eulerAngles = Vector3.zero;

        GameObject childObj = NkUtil.GetChild(evEffect.effectGo, "Tuto_Arrow");
        childObj.transform.position = Vector3.zero;
        childObj.transform.eulerAngles = Vector3.zero;
        childObj.transform.localScale = Vector3.one;

        GameObject startObj = NkUtil.GetChild(childObj, "Sprite (tuto_arrow)");
        if(startObj != null)
        {
            startObj.transform.eulerAngles = Vector3.zero;
        }

        // A zero target means the arrow sits on go's world position. Any other value is used as a
        // local position, for example (0,1.2,0).
        if(targetPos == Vector3.zero)
        {
            evEffect.effectGo.transform.position = go.transform.position;
        }
        else
        {
            evEffect.effectGo.transform.localPosition = targetPos;
        }

        // UI 타입
        if(uiType > 0)
        {
            // UI arrows move to the GUI layer with panel depth 100, and the BillBoard is removed
            // so they do not turn toward a camera.
            NkUtil.SetAllChildLayer(evEffect.effectGo, LayerMask.NameToLayer("D05_GUI"));
            UIPanel panel = childObj.GetComponent<UIPanel>();
            panel.depth = 100;
            BillBoard bill = evEffect.effectGo.GetComponent<BillBoard>();
            if(bill != null)
            {
                GameObject.Destroy(bill);
            }
        }
        else
        {
            // World arrows stay on the Default layer and get a BillBoard that faces the lobby
            // camera, which is added only if one is missing.
            NkUtil.SetAllChildLayer(evEffect.effectGo, LayerMask.NameToLayer("Default"));
            BillBoard bill = evEffect.effectGo.GetComponent<BillBoard>();
            if(bill == null)
            {
                bill = evEffect.effectGo.AddComponent<BillBoard>();
                bill.targetCam = lobby.GetLobbyCamera().camera;
            }
        }

        // Only a positive angle rotates the arrow around z. 0 and negative values leave the
        // rotation at zero.
        if(direction > 0.0f)
        {
            evEffect.effectGo.transform.eulerAngles = new Vector3(0.0f, 0.0f, direction);
        }

        evEffect.effectName = path;
        // Recorded only after a successful spawn, so ACT_HIDE_ARROW can remove the arrow by key.
        effectKey.Add(key, evEffect);
    }

	// 오브젝트 패스로 오브젝트를 찾아옴
	// objPath : objName/objName
	public GameObject GetObjectForName(string objPath)
	{
		// For "A/B/C", the lookup starts at the "Anchor" object and finds A, then B under A, then
		// C under B, each with NkUtil.GetChild.
		string[] objNames = objPath.Split('/');
		GameObject findGo = null;

		// If "Anchor" is missing, the walk stops at once and the fallback below runs.
		GameObject anchor = GameObject.Find("Anchor");
		findGo = anchor;

		for(int i=0; i<objNames.Length; i++)
		{
			if(findGo == null)
				break;

			findGo = NkUtil.GetChild(findGo, objNames[i]);
		}

		// Any break in the chain leaves null, and then GameObject.Find is tried with the last
		// segment alone, "C" in the example. The result can still be null.
		if(findGo != null)
		{
			return findGo;
		}

		// 못찾았으면 그냥 이름으로 찾는다
		findGo = GameObject.Find(objNames[(objNames.Length-1)]);
		
		return findGo;
	}
    #endregion Action

    // 출석 보상 팝업을 Open 시킴 
    private void CheckAttendance()
    {
        // Opens the attendance dialog only when the daily reward is not yet complete, no tutorial
        // is running, the dialog has not been opened this session and UserStatus is not 100.
        // open_attendancedlg then blocks a second opening.
        if( false == NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete // 한번 더 출석 체크 해야됨 
            && false == IsTutorialPlaying 
            && false == open_attendancedlg 
            && NrTSingleton<CUser>.Instance.UserStatus != 100 )// 튜토리얼 끝남
        {
            // 출석 보상 팝업 열림 
            AttendanceDlg oDalg = UIFormManager.Instance.GetUIForm<AttendanceDlg>();
            oDalg.Open();
            open_attendancedlg = true;
        }
    }

    public void LobbySelectGeneralEffect( string effect )
    {
        // Does nothing until SetLobby has supplied a lobby.
        if( lobby == null )
            return;

        lobby.LobbySelectGeneralEffect( effect );
    }	
    #region 디버그 정보
    public string GetDbgData_disableOdj()
    {
        // Lists the keys whose value is true, each followed by a space. For example, A and B
        // disabled gives "A B ". Returns empty before Setting.
        string ret = string.Empty;
        if (disableOdj == null)
            return ret;

        foreach(var elem in disableOdj)
        {
            if (elem.Value)
            {
                ret += string.Format("{0} ", elem.Key);
            }
        }

        return ret;
    }

    /// <summary>
    /// Same format as the disableOdj dump, for keys allowed by ACT_ONLY_ENABLE.
    /// </summary>
    public string GetDbgData_onlyObj()
    {
        string ret = string.Empty;
        if (onlyObj == null)
            return ret;

        foreach(var elem in onlyObj)
        {
            if (elem.Value)
            {
                ret += string.Format("{0} ", elem.Key);
            }
        }

        return ret;
    }

	/// <summary>
	/// Same format, for the path entries allowed by ACT_ONLY_ENABLE_FOR_NAME.
	/// </summary>
	public string GetDbgData_onlyObjForName()
	{
		string ret = string.Empty;
		if (onlyObjForName == null)
			return ret;
		
		foreach(var elem in onlyObjForName)
		{
			if (elem.Value)
			{
				ret += string.Format("{0} ", elem.Key);
			}
		}
		
		return ret;
	}
    #endregion
    // 너무 깊숙한 수정이 걸리는 관계로, 간단하게 해당 메소드 하나로 훅을 담당한다.
    // 파이브락스 퍼널 로그를 복사해서 온 것
    private void FiveRocksFunnelProgress(int iID)
    {
        // Four row ids map to fixed funnel step descriptions. Any other id leaves the description
        // empty, so nothing is logged.
        string sDescription = string.Empty;
        // 튜토리얼 부분만 보정 처리.
        if (iID == 208)
        {
            sDescription = "1장 미션확인1(클릭 시)";
        }
        else if (iID == 209)
        {
            sDescription = "1장 미션확인2(클릭 시)";
        }
        else if (iID == 312)
        {
            sDescription = "2장 미션확인1(클릭 시)";
        }
        else if (iID == 313)
        {
            sDescription = "2장 미션확인2(클릭 시)";
        }

        // Sent only when one of the four ids matched.
        if (!string.IsNullOrEmpty(sDescription))
        {
            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog(sDescription);
        }
    }
}
