/*
 * Shows the end-of-battle result panel for PvP matches and stage quests, then sends the player
 * onward when OK is pressed. Open records which kind of result this is and closes dialogs that
 * would cover it. SetReward or SetCampainReward then fills the reward widgets bound in
 * BindUIControls and records the win flag, which Start, ResultEffect and Event_Quest_Result read
 * later. OnClickOK closes the panel and acts on the stored type: a normal PvP result fills the
 * all-results dialog and, half a second later, may open a placement or promotion notice, while a
 * quest result returns to the lobby. SetDbgData replaces the reward area with a performance
 * readout, and Close destroys the win/lose effect.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using Teldetec.Framework.Stage;
using System.Text;

using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using ValtaNix;
using BaseTable;
using Simulator;

/// <summary>
/// BindUIControls resolves the widget fields below by fixed child names, so each one is null until
/// binding has run, and the reward and debug setters must be called after it.
/// </summary>
public class PVP_BattleResultDlg : UIForm
{
    public static string FORM_NAME = "PVP_BattleResult7";

    UILabel Label_Reward_Cash;
    UILabel Label_Reward_Exploit;
    UISprite Sprite_Point;
    UIButton Btn_OK;
    Transform Trans_Win;
    Transform Trans_Lose;


    //일반 보상부분
    UISprite Sprite_RewardUnit;
    UILabel Label_RewardUnit;
    /// <summary>
    /// Win flag. SetCampainReward sets it, and the team-id overload of SetReward can set it true.
    /// ResultEffect reads it to pick the victory or defeat effect, and Event_Quest_Result reads it
    /// to decide whether BridgemodeManager checks modes. It starts false, so a panel that never
    /// gets a reward call shows the defeat effect.
    /// </summary>
    bool iswin = false;

    Transform Trans_Reward;  
    Transform Trans_Reward_General;
    Transform Trans_Reward_Exploit;
    Transform Trans_Reward_Cash;

    Transform Trans_Reward_Rune;

    UISprite Sprite_Reward_Rune;
    UISprite Sprite_Reward_ATB;
    UILabel Label_Rune_Name;
    UILabel Label_Rune_Roma_Grade;

    /// <summary>
    /// Parent of the event, boost and VIP bonus rows. SetReward shows or hides each row on its own,
    /// depending on whether that row's amount is positive.
    /// </summary>
    public Transform Trans_Bonus;
    
    public Transform Trans_Reward_BuffExploit;
    public UILabel Label_Reward_BuffExploit;

    public Transform Trans_Reward_BoostExploit;
    public UILabel Label_Reward_BoostExploit;

    public Transform Trans_Reward_VipExploit;
    public UILabel Label_Reward_VipExploit;

    /// <summary>
    /// Debug performance panel and its labels. They are hidden at bind time and only SetDbgData
    /// shows them.
    /// </summary>
    Transform _trans_dbgResult;
    UILabel Label_FPS_1;
    UILabel Label_FPS_2;
    UILabel Label_GC_1;
    UILabel Label_GC_2;
    UILabel Label_GCS_1;
    UILabel Label_GCS_2;
    UILabel Label_MONO_1;
    UILabel Label_MONO_2;
    UILabel Label_MEM_1;
    UILabel Label_MEM_2;
    UILabel Label_MIN_FPS;
    UILabel Label_MAX_FPS;
    UILabel Label_UNIT_NUM;
    UILabel Label_UNIT_AVER;
    UILabel Label_BUILDING_NUM;
    UILabel Label_BUILDING_AVER;
    UILabel Label_RECORD_LIST;

    /// <summary>
    /// Open sets this and OnClickOK reads it to choose the follow-up action. It stays E_NONE, the
    /// enum's first value, if only the base Open is used.
    /// </summary>
    E_BATTLERESULT_TYPE e_battleresult_type;

    /// <summary>
    /// Effect instance spawned by ResultEffect. It is parented outside this form, so Close has to
    /// destroy it explicitly.
    /// </summary>
    GameObject EffectObj;

    /// <summary>
    /// Chooses the follow-up that OnClickOK runs. E_END has no case there, so a panel opened with
    /// it only closes.
    /// </summary>
    public enum E_BATTLERESULT_TYPE
    {
        E_NONE,
        E_PVPBATTLE_QUEST,
        E_PVPBATTLE_NORMAL,
        E_PVPBATTLE_DROPOUT,

        E_END,

    }

    /// <summary>
    /// Call this rather than the base Open so the result type is recorded. It also closes a visible
    /// special message box and any quest talk dialog, so neither sits over the result.
    /// </summary>
    public void Open(E_BATTLERESULT_TYPE a_eType)
    {
        base.Open();

        e_battleresult_type = a_eType;

		SpecialMsgBoxDlg dlg = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
		if(dlg != null && dlg.Visible)
		{
			dlg.Close(1);
		}
        UIFormManager.Instance.CloseUIForm<QuestTalkDlg>(string.Empty);
    }

    /// <summary>
    /// The base close runs first, then the effect is destroyed, because it lives under the
    /// instant-object root rather than under this form.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (null != EffectObj)
        {
            UnityEngine.Object.Destroy(EffectObj);
        }
    }

    /// <summary>
    /// Looks up widgets by fixed child names under CenterAnchor/Result and CenterAnchor/Info. If a
    /// node in the prefab is renamed, the matching field stays unbound.
    /// </summary>
    public override void BindUIControls()
    {
        Transform centerAnchor = NkUtil.GetChildNoRecursive(UIObject.transform, "CenterAnchor");
        Transform results = NkUtil.GetChildNoRecursive(centerAnchor, "Result");

        Trans_Win = NkUtil.GetChildNoRecursive(results, "Sprite_Win");
        Trans_Lose = NkUtil.GetChildNoRecursive(results, "Sprite_Defeat");
        Transform info = NkUtil.GetChildNoRecursive(centerAnchor, "Info");

        Trans_Reward = NkUtil.GetChildNoRecursive(info, "Reward");
        Trans_Reward_General = NkUtil.GetChildNoRecursive(info, "Reward_General");

        BindControl(Trans_Reward_General, ref Sprite_RewardUnit, "Sprite_Pic");
        BindControl(Trans_Reward_General, ref Label_RewardUnit, "Label_UnitName");

        Trans_Reward_Cash = NkUtil.GetChildNoRecursive(info, "Reward_Cash");
        BindControl(Trans_Reward_Cash, ref Label_Reward_Cash, "Label_1");

        Trans_Reward_Rune = NkUtil.GetChildNoRecursive(info, "Reward_Rune");
        BindControl(Trans_Reward_Rune, ref Sprite_Reward_Rune, "Sprite_Rune");
        BindControl(Trans_Reward_Rune, ref Sprite_Reward_ATB, "Sprite_ATB");
        BindControl(Trans_Reward_Rune, ref Label_Rune_Name, "Label_RuneName");
        BindControl(Trans_Reward_Rune, ref Label_Rune_Roma_Grade, "Label_Text");

        // Result
        Trans_Reward_Exploit = NkUtil.GetChildNoRecursive(info, "Reward_Exploit");
        BindControl(Trans_Reward_Exploit, ref Sprite_Point, "Sprite_Point");
        BindControl(Trans_Reward_Exploit, ref Label_Reward_Exploit, "Label_Point");
        Trans_Bonus = NkUtil.GetChildNoRecursive(Trans_Reward_Exploit, "Bonus");
        Trans_Reward_BuffExploit = NkUtil.GetChildNoRecursive(Trans_Bonus, "EventScore");
        BindControl(Trans_Reward_BuffExploit, ref Label_Reward_BuffExploit, "Label_EventNum");
        Trans_Reward_BoostExploit = NkUtil.GetChildNoRecursive(Trans_Bonus, "BoostScore");
        BindControl(Trans_Reward_BoostExploit, ref Label_Reward_BoostExploit, "Label_BoostNum");
        Trans_Reward_VipExploit = NkUtil.GetChildNoRecursive(Trans_Bonus, "VipScore");
        BindControl(Trans_Reward_VipExploit, ref Label_Reward_VipExploit, "Label_VipNum");

        // Transform.Find takes a slash path here, so the button must sit at
        // Info/CloseButton/CloseButton.
        Btn_OK = info.Find("CloseButton/CloseButton").GetComponent<UIButton>();

        // Starting state: the general-unit reward stays hidden until SetCampainReward finds a
        // general, and the exploit amount label is shown.
        Trans_Reward_General.gameObject.SetActive(false);
        Label_Reward_Exploit.gameObject.SetActive(true);

        // dbg 결과창
        _trans_dbgResult = NkUtil.GetChild(UIObject.transform, "TestCode");
        BindControl(_trans_dbgResult, ref Label_FPS_1, "Label_fps_1");
        BindControl(_trans_dbgResult, ref Label_FPS_2, "Label_fps_2");
        BindControl(_trans_dbgResult, ref Label_GC_1, "Label_GC_1");
        BindControl(_trans_dbgResult, ref Label_GC_2, "Label_GC_2");
        BindControl(_trans_dbgResult, ref Label_GCS_1, "Label_GC/s_1");
        BindControl(_trans_dbgResult, ref Label_GCS_2, "Label_GC/s_2");
        BindControl(_trans_dbgResult, ref Label_MONO_1, "Label_MonoMem_1");
        BindControl(_trans_dbgResult, ref Label_MONO_2, "Label_MonoMem_2");
        BindControl(_trans_dbgResult, ref Label_MEM_1, "Label_Memory_1");
        BindControl(_trans_dbgResult, ref Label_MEM_2, "Label_Memory_2");
        BindControl(_trans_dbgResult, ref Label_MIN_FPS, "Label_fps_min");
        BindControl(_trans_dbgResult, ref Label_MAX_FPS, "Label_fps_max");
        BindControl(_trans_dbgResult, ref Label_UNIT_AVER, "Label_unit_aver");
        BindControl(_trans_dbgResult, ref Label_UNIT_NUM, "Label_unit_num");
        BindControl(_trans_dbgResult, ref Label_BUILDING_AVER, "Label_building_aver");
        BindControl(_trans_dbgResult, ref Label_BUILDING_NUM, "Label_building_num");
        BindControl(_trans_dbgResult, ref Label_RECORD_LIST, "Label_RecordList");
        // The debug panel is found from the form root instead of from Info, and it stays hidden
        // until SetDbgData fills it.
        _trans_dbgResult.gameObject.SetActive(false);
    }

    /// <summary>
    /// Connects the OK button to OnClickOK. Btn_OK must already have been set by BindUIControls.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(Btn_OK, new EventDelegate.Callback(OnClickOK));
    }

    /// <summary>
    /// The Visible check ignores clicks once the panel is closed, so a second click cannot run the
    /// follow-up twice. The panel closes before the dispatch, so the result effect is destroyed
    /// before the next dialog opens or the stage changes.
    /// </summary>
    public void OnClickOK()
    {
        if (false == Visible)
            return;

        Close();

        switch (e_battleresult_type)
        {
            case E_BATTLERESULT_TYPE.E_PVPBATTLE_QUEST:
                {
                    Event_Quest_Result();
                }
                break;
            case E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL:
                {
                    Event_PVPBattle_Result();
                }
                break;
            case E_BATTLERESULT_TYPE.E_PVPBATTLE_DROPOUT:
                {
                    Event_PVPBattle_DropOut_Result();
                }
                break;
            // Reached when Open was never given a type, because the field defaults to E_NONE.
            case E_BATTLERESULT_TYPE.E_NONE:
                {
                    Debug.LogError("타입이 설정되지 않았습니다.");
                }
                break;
        }

    }    

    public void Event_PVPBattle_DropOut_Result()
    {

    } 

    // 튜토리얼용
    public void Event_PVPBattle_Result()
    {
        // Fills the shared all-results dialog. The member prefabs come from the current battle
        // type, and slots 0 through 4 each get a newly built PVP_REWARD_INFO; then updateui
        // refreshes the dialog and it opens. If the dialog can't be found, the method logs and
        // stops.
        PVP_BattleResultAllDlg pvpResultDlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultAllDlg>("pvp_battleresultall2");
        if (pvpResultDlg == null)
        {
            NDebug.LogError("PVP_BattleResultAllDlg is null");
            return;
        }
        pvpResultDlg.AddMemberPrefab(NrTSingleton<CPvproom>.Instance.BattleType);
        for (byte i = 0; i < 5; i++)
        {
            PVP_REWARD_INFO reward_info = new PVP_REWARD_INFO();

            pvpResultDlg.SetRewardInfo(reward_info ,  i);
        }
        pvpResultDlg.updateui();
        pvpResultDlg.Open();


        // Invoke finds the method by its name string, so renaming PVPBattle_Result_Events would
        // quietly stop the delayed notice. The delay makes the notice open after the all-results
        // dialog.
        base.Invoke("PVPBattle_Result_Events", 0.5f);
    }

    // 스테이지용
    public void Event_Quest_Result()
    {
        // Valid only for stage battles. Any other room type logs an error and returns before a
        // lobby move is reserved. Otherwise the method refreshes the NPC guide button and new-mail
        // state, checks bridge modes only on a win, starts the next queued movie if there is one,
        // and last reserves the move to the lobby stage.
        if (SimBattleRoom.eType.STAGE != SimBattleStage.battleRoom.Type)
        {
            NDebug.LogError("퀘스트가 아닙니다");
            return;
        }
        NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();

        NrTSingleton<MailDetector>.Instance.checkNewMail();

        if (iswin == true)
        {
            BridgemodeManager.Instance.CheckPossibleMode();
        }

        System.Collections.Generic.Queue<string> movieQueueHaeve = NrTSingleton<MoviePlayer>.Instance.GetMovieQueue();

        // Only the head of the queue is taken and played; any remaining movies stay queued.
        if (movieQueueHaeve.Count > 0)
        {
            string playMovie = movieQueueHaeve.Dequeue();
            // The intro movie also writes a funnel log entry before playback.
            if (playMovie == "gt_intro.mp4")
            {
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("프롤로그 동영상 종료");
            }
            NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(playMovie, false);
        }
        StageSystem.ReserveMoveStage(new LobbyStage(2));
    }



    /// <summary>
    /// Chooses between the placement notice and the promotion notice, based on how many rank
    /// battles the user has played. Traced cases: a count of 6 goes straight to Open_Elevate_UI. A
    /// count of 5 in a class match opens the placement notice. A count of 3 with grade 0 calls
    /// Open_RankBatch_UI, which logs and returns because only counts 1 and 5 have messages. Any
    /// count up to 5 outside a class match does nothing.
    /// </summary>
    public void PVPBattle_Result_Events()
    {
        bool bOpenRankBatchUI = NrTSingleton<CUser>.Instance.TotalRankBattleCnt <= 5 ? true : false;

        if (true == bOpenRankBatchUI)
        {
            if (NrTSingleton<CPvproom>.Instance.BattleType != (byte)GameDef.E_PVP_BattleType.e_PVPClassMatch) return;

            bool bShow_1_MatchResult = NrTSingleton<CUser>.Instance.Grade == 0 && NrTSingleton<CUser>.Instance.TotalRankBattleCnt < 5 ? true : false;
            bool bShow_5_MatchResult = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 5 ? true : false;
            if (bShow_1_MatchResult || bShow_5_MatchResult)
            {
                Open_RankBatch_UI();
            }
        }
        else
        {
            Open_Elevate_UI();
        }
    }

    /// <summary>
    /// Builds the placement message. A count of 1 uses texts 207 and 208. A count of 5 uses title
    /// 209 and text 210, with its "param" replaced by the user's grade name. The MMR row for the
    /// user's grade supplies the sprite, and if that row is missing the method logs and stops
    /// before any dialog opens.
    /// </summary>
    public void Open_RankBatch_UI()
    {
        bool showFirstMatch = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 1 ? true : false;
        bool showLastMatch = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 5 ? true : false;
        if (showFirstMatch == false && showLastMatch == false)
        {
            NDebug.LogError("등급 결정전 중 cnt : {0}", NrTSingleton<CUser>.Instance.TotalRankBattleCnt);
            return;
        }

        BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
        if (mmr_info == null)
        {
            NDebug.LogError("NrPvPMMR is null");
            return;
        }

        string batchTitle = string.Empty;
        string batchExplnation = string.Empty;

        string gradeText = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);

        if (showFirstMatch)
        {
            batchTitle = ValtaNix.NTextManager.Instance.GetText("PvP", 207);
            batchExplnation = ValtaNix.NTextManager.Instance.GetText("PvP", 208);
        }
        else if (showLastMatch)
        {
            batchTitle = ValtaNix.NTextManager.Instance.GetText("PvP", 209);
            string batchExplnationParam = ValtaNix.NTextManager.Instance.GetText("PvP", 210);
            // ReplaceParam writes the filled-in template into batchExplnation through ref.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref batchExplnation, batchExplnationParam, "param", gradeText);
        }

        // showLastMatch goes in as the final SetMessge flag, the same argument that
        // Open_Elevate_UI fills with isUpdateGrade.
        PVP_BattleResultLevelUpDlg resultBatchUI = UIFormManager.Instance.GetUIForm<PVP_BattleResultLevelUpDlg>("PVP_BattleResultNoticeLvUp");
        if (resultBatchUI != null)
        {
            resultBatchUI.Open();
            resultBatchUI.SetMessge(batchTitle, batchExplnation, mmr_info.spritename, showLastMatch);
        }
    }

    /// <summary>
    /// Handles the promotion result stored in GlobalFunc.gs_pvp_elevate_notify_nfy. With no notice
    /// stored, it returns at once. If there is no MMR row for the notice's grade, it also returns,
    /// and the notice stays stored.
    /// </summary>
    public void Open_Elevate_UI()
    {
        GS_PVP_ELEVATE_NOTIFY_NFY elevate_notify = GlobalFunc.gs_pvp_elevate_notify_nfy;

        if (elevate_notify == null) return;

        BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(elevate_notify.i16grade);

        // Later uses of mmr_info.grade and mmr_info.spritename rely on mmr_info not being null.
        if (null == mmr_info)
        {
            Debug.Log("null == mmr_info");
            return;
        }

        string mmr_spritename = string.Empty;
        if (elevate_notify.i16grade == 0)
        {
            mmr_spritename = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 503));
        }
        else if (mmr_info.grade == 1)        // 1티어라면, 특수 처리
        {
            mmr_spritename = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 504));
        }
        else
        {
            mmr_spritename = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 503));
        }

        mmr_spritename = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 503));

        string grade_name = GlobalFunc.GetPVPGradeText(elevate_notify.i16grade);
        string titleText = string.Empty;
        string explnation_text = string.Empty;
        bool isUpdateGrade = false;

        // 결과에 따른 메세지
        switch (elevate_notify.byelevatestatus)
        {
            // Each status picks its title and explanation texts. Only Fail also sets isUpdateGrade
            // and passes the MMR grade to the all-results dialog's Show_Elevate_Result.
            case (byte)GameDef.E_PVP_ELEVATE_RESULT.Fail_BATTLEPOINT:
                titleText = ValtaNix.NTextManager.Instance.GetText("PvP", 519);
                explnation_text = mmr_spritename;
                break;
            case (byte)GameDef.E_PVP_ELEVATE_RESULT.Fail:
                titleText = ValtaNix.NTextManager.Instance.GetText("PvP", 520);
                string promotion_fail_explnation = ValtaNix.NTextManager.Instance.GetText("PvP", 525);

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref explnation_text, promotion_fail_explnation, "param", grade_name);
                PVP_BattleResultAllDlg resultAllDlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultAllDlg>("pvp_battleresultall2");
                if (resultAllDlg != null)
                {
                    resultAllDlg.Show_Elevate_Result(mmr_info.grade);
                }
                isUpdateGrade = true;
                break;
            case (byte)GameDef.E_PVP_ELEVATE_RESULT.Fail_5G_PLAYER:
                titleText = ValtaNix.NTextManager.Instance.GetText("PvP", 526);
                explnation_text = ValtaNix.NTextManager.Instance.GetText("PvP", 522);
                break;
            // Fail_TIMEOUT and any unlisted status leave explnation_text empty, so the popup below
            // is skipped.
            case (byte)GameDef.E_PVP_ELEVATE_RESULT.Fail_TIMEOUT:      // 타임 아웃(안나오는 결과)
                break;
            case (byte)GameDef.E_PVP_ELEVATE_RESULT.Fail_ETC:
                titleText = ValtaNix.NTextManager.Instance.GetText("PvP", 523);
                string promotion_explnation = ValtaNix.NTextManager.Instance.GetText("PvP", 524);

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref explnation_text, promotion_explnation, "param", grade_name);
                break;
            default:
                break;
        }

        // 틀이 제대로 갖추어저 있다면 팝업 출력
        if (explnation_text != string.Empty)
        {
            PVP_BattleResultLevelUpDlg levelUpUI = UIFormManager.Instance.GetUIForm<PVP_BattleResultLevelUpDlg>("PVP_BattleResultNoticeLvUp");
            if (levelUpUI != null)
            {
                levelUpUI.Open();
                levelUpUI.SetMessge(titleText, explnation_text, mmr_info.spritename, isUpdateGrade);
            }
        }

        // Cleared after handling, so a later call returns at the null check instead of handling
        // the same notice again.
        GlobalFunc.gs_pvp_elevate_notify_nfy = null;
    }

    /// <summary>
    /// Exactly one of the win and defeat sprites is active at a time.
    /// </summary>
    void Set_Win_UI(bool isWin)
    {
        Trans_Win.gameObject.SetActive(isWin);
        Trans_Lose.gameObject.SetActive(!isWin);
    }

    /// <summary>
    /// When the team ids match, iswin becomes true; otherwise the field keeps its current value.
    /// Either way that value is passed to the bool overload.
    /// </summary>
    public void SetReward(byte WinnerTeamID, int userTeamID, PVP_RESULT_REWARD_INFO reward_info)
    {
        if (WinnerTeamID == userTeamID)
        {
            iswin = true;
        }
        NDebug.Log(string.Format("BuffExploit : {0}", reward_info.BuffExploit));
        SetReward(iswin, reward_info);
    }

    /// <summary>
    /// The parameter iswin hides the field of the same name, so this overload sets only the
    /// win/lose sprites and not the flag that ResultEffect and Event_Quest_Result read. It also
    /// closes the MemoryCheck dialog if there is one.
    /// </summary>
    public void SetReward(bool iswin, PVP_RESULT_REWARD_INFO reward_info)
    {
        Trans_Reward.gameObject.SetActive(true);

        MemoryCheckDlg subDialog = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck");       
        if (null != subDialog)
        {
            subDialog.Close();
        }

        Set_Win_UI(iswin);

        // Default score icon; the Exhibition case below swaps in the guild icon. Battle types not
        // listed keep whatever exploit, cash and general visibility was set before.
        Sprite_Point.spriteName = "Icon_Score_PVP";

        switch ((GameDef.E_PVP_BattleType)NrTSingleton<CPvproom>.Instance.BattleType)
        {
            case GameDef.E_PVP_BattleType.e_PVPClassMatch:  //일반대전
                Trans_Reward_Exploit.gameObject.SetActive(true);
                Trans_Reward_Cash.gameObject.SetActive(false);
                Trans_Reward_General.gameObject.SetActive(false);
                // N0 adds group separators and drops decimals, so 12345 shows as 12,345 under an
                // English culture.
                Label_Reward_Exploit.text = string.Format("{0:N0}", reward_info.reward_Exploit);
                break;
            case GameDef.E_PVP_BattleType.e_GuildMatch: // 길드
            case GameDef.E_PVP_BattleType.e_PVPRankMatch: // 랭크
                Trans_Reward_Exploit.gameObject.SetActive(true);
                Trans_Reward_Cash.gameObject.SetActive(false);
                Trans_Reward_General.gameObject.SetActive(false);
                Label_Reward_Exploit.text = string.Format("{0:N0}", reward_info.reward_Exploit);
                break;
            case GameDef.E_PVP_BattleType.e_Exhibition:  //길드 대전 
                Trans_Reward_Exploit.gameObject.SetActive(true);
                Trans_Reward_Cash.gameObject.SetActive(false);
                Trans_Reward_General.gameObject.SetActive(false);
                // Exhibition shows guild league points in place of reward_Exploit.
                Label_Reward_Exploit.text = string.Format("{0:N0}", reward_info.reward_GuildLeaguePoint);
                Sprite_Point.spriteName = "Icon_Score_GuildPVP";
                break;
            default:
                break;
        }

        // A bonus row appears only when its amount is positive; zero or negative hides the row and
        // leaves the label's old text. Shown amounts get a leading "+ ", so a BoostExploit of 1500
        // reads "+ 1,500".
        bool isShowBuffExploit = reward_info.BuffExploit > 0 ? true : false;
        bool isShowBoostExploit = reward_info.BoostExploit > 0 ? true : false;
        bool isShowVipExploit = reward_info.VipExploit > 0 ? true : false;

        Trans_Reward_BuffExploit.gameObject.SetActive(isShowBuffExploit);
        Trans_Reward_BoostExploit.gameObject.SetActive(isShowBoostExploit);
        Trans_Reward_VipExploit.gameObject.SetActive(isShowVipExploit);

        if (isShowBuffExploit)
            Label_Reward_BuffExploit.text = string.Format("+ {0:N0}", reward_info.BuffExploit);
        if (isShowBoostExploit)
            Label_Reward_BoostExploit.text = string.Format("+ {0:N0}", reward_info.BoostExploit);
        if (isShowVipExploit)
            Label_Reward_VipExploit.text = string.Format("+ {0:N0}", reward_info.VipExploit);

        // In PvP results the cash label is filled in but stays hidden.
        Label_Reward_Cash.gameObject.SetActive(false);
        Label_Reward_Cash.text = string.Format("{0:N0}", reward_info.reward_Cash);
    }

    /// <summary>
    /// Campaign version of SetReward. It sets the win flag directly, then shows either a rune
    /// reward, when the kind and level pair is found in the item table, or the cash panel. It
    /// always fills in the cash and exploit amounts, and it adds a general-unit reward when the
    /// unit kind is a general.
    /// </summary>
    public void SetCampainReward(bool isCompleted , int LP , int rewardcash, int rewardexploit , int rewardunit_kind ,int rewardRuneKind ,int rewardRuneLevel)
    {
        iswin = isCompleted;

        Trans_Reward.gameObject.SetActive(true);

        MemoryCheckDlg subDialog = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck");
        if (null != subDialog)
        {
            subDialog.Close();
        }


        Trans_Reward.gameObject.SetActive(true);

        NrItemBasicInfo runeInfo = NrTSingleton<TableItemBasicInfo>.Instance.Get(rewardRuneKind, rewardRuneLevel);

        // The rune's grade text takes two lookups: the rune detail row gives a grade, and that
        // grade is the key for the compose row that holds the text key.
        if(null != runeInfo)
        {         
            Sprite_Reward_Rune.spriteName = runeInfo.icon_sprite;
            Sprite_Reward_ATB.spriteName = NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(rewardRuneKind, rewardRuneLevel);
            Label_Rune_Name.text = ValtaNix.NTextManager.Instance.GetText(runeInfo.text_type_name, runeInfo.text_key_name, string.Empty);

            //등급
            NrRuneDetailInfo runeDetailInfo = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rewardRuneKind, rewardRuneLevel);
            NrRuneComposeInfo RuneComposeInfo = NrTSingleton<TableRuneCompose>.Instance.Get(runeDetailInfo.grade);
            Label_Rune_Roma_Grade.text = ValtaNix.NTextManager.Instance.GetText("item", RuneComposeInfo.grade_text_key);
        }

        // The rune and cash panels exclude each other: a found rune hides the cash panel,
        // otherwise the cash panel is shown.
        Trans_Reward_Cash.gameObject.SetActive(!(null != runeInfo));
        Trans_Reward_Rune.gameObject.SetActive(null != runeInfo);
        
        Trans_Reward_Exploit.gameObject.SetActive(true);
        Label_Reward_Exploit.gameObject.SetActive(true);
        Label_Reward_Cash.gameObject.SetActive(true);        
        Label_Reward_Cash.text = string.Format("{0:N0}", rewardcash);
        Label_Reward_Exploit.text = string.Format("{0:N0}", rewardexploit);
        
        
        //승리 상품(일반)
        if (GameDef.IsGeneral(rewardunit_kind))
        {
            Trans_Reward_General.gameObject.SetActive(true);
            BaseTable.NrUnitInfo tunit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardunit_kind, BaseTable.NrUnitInfoType.NORMAL);
            // The portrait sprite name is built from the unit's Code, so code Abc gives
            // Pot_Abc_attackMain. The label puts interface text 212 after the unit's name.
            Sprite_RewardUnit.spriteName = string.Format("Pot_{0}_attackMain", tunit_info.Code);

            string text = ValtaNix.NTextManager.Instance.GetText("interface",212);
            Label_RewardUnit.text = string.Format("{0} {1}", tunit_info.Name, text);            
        }
        else
        {
            Trans_Reward_General.gameObject.SetActive(false);
        }

        // Applied last, after the reward panels, using the field just set from isCompleted.
        Set_Win_UI(iswin);
    }

    /// <summary>
    /// Fills the debug panel from per-level arrays indexed by the EASY, NORMAL and HARD values of
    /// E_DEBUG_LEVEL, so every array must be long enough for those indices. Each label shows the
    /// three levels as a/b/c, and the reward area is hidden while this panel is up.
    /// </summary>
    public void SetDbgData(
        float[] fps1, float[] fps2, 
        float[] gc1, float[] gc2,
        long[] gcs1, long[] gcs2,
        long[] monoMem1, long[] monoMem2,
        long[] mem1, long[] mem2,
        float[] minFps, float[] maxFps,
        int[] unitAver, int[] unitNum,
        int[] buildingAver, int[] buildingNum,
        List<BattleViewer.DbgPerformanceRecord> recordList)
    {
        Trans_Reward.gameObject.SetActive(false);

        Label_FPS_1.text = string.Format("{0:0.0}/{1:0.0}/{2:0.0}", fps1[(int)E_DEBUG_LEVEL.EASY], fps1[(int)E_DEBUG_LEVEL.NORMAL], fps1[(int)E_DEBUG_LEVEL.HARD]);
        Label_FPS_2.text = string.Format("{0:0.0}/{1:0.0}/{2:0.0}", fps2[(int)E_DEBUG_LEVEL.EASY], fps2[(int)E_DEBUG_LEVEL.NORMAL], fps2[(int)E_DEBUG_LEVEL.HARD]);

        Label_GC_1.text = string.Format("{0:0}/{1:0}/{2:0}", gc1[(int)E_DEBUG_LEVEL.EASY], gc1[(int)E_DEBUG_LEVEL.NORMAL], gc1[(int)E_DEBUG_LEVEL.HARD]);
        Label_GC_2.text = string.Format(" - / - / - ");

        // Float math with two decimals: value × SIMULATOR_FPS ÷ 1,000,000. For example, 250,000
        // with a SIMULATOR_FPS of 20 would show 5.00.
        Label_GCS_1.text = string.Format("{0:0.00}/{1:0.00}/{2:0.00}",
            (float)gcs1[(int)E_DEBUG_LEVEL.EASY] * GameDef.SIMULATOR_FPS / (1000 * 1000),
            (float)gcs1[(int)E_DEBUG_LEVEL.NORMAL] * GameDef.SIMULATOR_FPS / (1000 * 1000),
            (float)gcs1[(int)E_DEBUG_LEVEL.HARD] * GameDef.SIMULATOR_FPS / (1000 * 1000));
        // Pure long-integer math, so each division truncates: value × SIMULATOR_FPS ÷
        // 1,000,000,000 ÷ 10. For example, 3,000,000,000 with a SIMULATOR_FPS of 20 gives 60 and
        // then 6.
        Label_GCS_2.text = string.Format("{0:0}/{1:0}/{2:0}",
            gcs2[(int)E_DEBUG_LEVEL.EASY] * GameDef.SIMULATOR_FPS / (1000 * 1000 * 1000) / 10,
            gcs2[(int)E_DEBUG_LEVEL.NORMAL] * GameDef.SIMULATOR_FPS / (1000 * 1000 * 1000) / 10,
            gcs2[(int)E_DEBUG_LEVEL.HARD] * GameDef.SIMULATOR_FPS / (1000 * 1000 * 1000) / 10);

        // Integer division by 1,000,000, so 45,600,000 shows as 45. The second row then divides by
        // another 100,000.
        Label_MONO_1.text = string.Format("{0:0}/{1:0}/{2:0}",
            monoMem1[(int)E_DEBUG_LEVEL.EASY] / (1000 * 1000),
            monoMem1[(int)E_DEBUG_LEVEL.NORMAL] / (1000 * 1000),
            monoMem1[(int)E_DEBUG_LEVEL.HARD] / (1000 * 1000));
        Label_MONO_2.text = string.Format("{0:0}/{1:0}/{2:0}",
            monoMem2[(int)E_DEBUG_LEVEL.EASY] / (1000 * 1000) / 100000,
            monoMem2[(int)E_DEBUG_LEVEL.NORMAL] / (1000 * 1000) / 100000,
            monoMem2[(int)E_DEBUG_LEVEL.HARD] / (1000 * 1000) / 100000);

        Label_MEM_1.text = string.Format("{0:0}/{1:0}/{2:0}",
            mem1[(int)E_DEBUG_LEVEL.EASY],
            mem1[(int)E_DEBUG_LEVEL.NORMAL],
            mem1[(int)E_DEBUG_LEVEL.HARD]);
        Label_MEM_2.text = string.Format(" - / - / - ",
            mem2[(int)E_DEBUG_LEVEL.EASY],
            mem2[(int)E_DEBUG_LEVEL.NORMAL],
            mem2[(int)E_DEBUG_LEVEL.HARD]);

        Label_MIN_FPS.text = string.Format("{0:0}/{1:0}/{2:0}",
            minFps[(int)E_DEBUG_LEVEL.EASY],
            minFps[(int)E_DEBUG_LEVEL.NORMAL],
            minFps[(int)E_DEBUG_LEVEL.HARD]);
        Label_MAX_FPS.text = string.Format("{0:0}/{1:0}/{2:0}",
            maxFps[(int)E_DEBUG_LEVEL.EASY],
            maxFps[(int)E_DEBUG_LEVEL.NORMAL],
            maxFps[(int)E_DEBUG_LEVEL.HARD]);

        Label_UNIT_AVER.text = string.Format("{0}/{1}/{2}",
            unitAver[(int)E_DEBUG_LEVEL.EASY],
            unitAver[(int)E_DEBUG_LEVEL.NORMAL],
            unitAver[(int)E_DEBUG_LEVEL.HARD]);
        Label_UNIT_NUM.text = string.Format("{0}/{1}/{2}",
            unitNum[(int)E_DEBUG_LEVEL.EASY],
            unitNum[(int)E_DEBUG_LEVEL.NORMAL],
            unitNum[(int)E_DEBUG_LEVEL.HARD]);

        Label_BUILDING_AVER.text = string.Format("{0}/{1}/{2}",
            buildingAver[(int)E_DEBUG_LEVEL.EASY],
            buildingAver[(int)E_DEBUG_LEVEL.NORMAL],
            buildingAver[(int)E_DEBUG_LEVEL.HARD]);
        Label_BUILDING_NUM.text = string.Format("{0}/{1}/{2}",
            buildingNum[(int)E_DEBUG_LEVEL.EASY],
            buildingNum[(int)E_DEBUG_LEVEL.NORMAL],
            buildingNum[(int)E_DEBUG_LEVEL.HARD]);

        // Builds one line per record, "type time:x.x value:x.x" with a trailing newline. An empty
        // list leaves the label empty.
        Label_RECORD_LIST.text = string.Empty;
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < recordList.Count; ++i)
        {
            strBuilder.AppendFormat("{0} time:{1:0.0} value:{2:0.0}\n",
                recordList[i].type, recordList[i].time, recordList[i].value);
        }
        Label_RECORD_LIST.text = strBuilder.ToString();

        // The panel is turned on only after every label has been set.
        _trans_dbgResult.gameObject.SetActive(true);
    }

    //### 승리, 실패 이펙트
    void Start()
    {
        // Start only calls ResultEffect, which reads iswin. A win flag set after Start has run
        // does not change the effect that was already spawned.
        ResultEffect();
    }

    /// <summary>
    /// Loads the victory or defeat effect prefab by resource path and instantiates it under
    /// InstantObjectManager's root at the win sprite's world position, for either outcome. The
    /// instance is kept in EffectObj so Close can destroy it.
    /// </summary>
    public void ResultEffect()
    {
        string path = string.Empty;
        if (iswin)
        {
            path = string.Format("Prefabs/Effects/eff_ui_pvpvictory");
        }
        else
        {
            path = string.Format("Prefabs/Effects/eff_ui_pvplose");
        }
        
        Vector3 pos = Trans_Win.position;
        GameObject root = InstantObjectManager.GetRoot();

        UnityEngine.Object loadObj = TsLoaderManager.Instance.Load_Object(path);

        EffectObj = UnityEngine.Object.Instantiate(loadObj) as GameObject;
        EffectObj.transform.parent = root.transform;
        EffectObj.transform.position = pos;
    }
}
