/*
 * Builds a menu of PVP contents from the TablePvpContents table, cloning one row template per
 * entry, and keeps each row's time and status labels refreshed. Open requests league info for the
 * guild battle and reads the siege guild battle state at once. Update repeats that every five
 * seconds, but only after the league info callback has cleared m_bUpdate. The first and second
 * rows, in the table's key order, receive the guild battle and siege guild battle status. The join
 * and help buttons carry the row's content kind in their data field, and the click handlers read
 * it back from UIButtonEx.current to choose a dialog or a message.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPContentsMenuDlg : UIForm
{
	public static string FORM_NAME = "PvpContents";
    private const string CONTENTS_PREFABNAME = "PvpContentsMenu";
    /// <summary>
    /// Seconds between refresh attempts, measured in real time so the timer keeps running when the
    /// game time scale changes.
    /// </summary>
    private const float UPDATE_TICK	= 5.0f;

    public struct tUpdateInfo
    {
        public UILabel		Label_Time;
        public UILabel      Label_Condition;
    }
	
	private UIScrollView						m_ScrollView;
	private UIGrid								m_Grid;
	/// <summary>
	/// One entry per table row, in the order the rows are built. Set_LeagueInfo writes index 0 and
	/// SiegeGuildBattleUpdate writes index 1.
	/// </summary>
	private List<tUpdateInfo>					m_UpdateInfoList	= new List<tUpdateInfo> ();
	private float								m_fUpdateTick;
	/// <summary>
	/// True while a league info request is waiting for its reply. Set_LeagueInfo clears it, and
	/// Update sends a new request only when it is false.
	/// </summary>
	private bool								m_bUpdate;

	public override void BindUIControls ()
	{
		base.BindUIControls();
		Transform trans									= UIObject.transform.FindChild ("DragPanel");
		m_ScrollView									= trans.GetComponent<UIScrollView> ();
	
		trans											= trans.FindChild ("MenuGrid");
		m_Grid											= trans.GetComponent<UIGrid> ();

		// trans now points at the row template inside the grid. Each clone is parented beside it,
		// and the template itself is destroyed after the loop.
		trans											= trans.FindChild (CONTENTS_PREFABNAME);
		SortedDictionary< int, BaseTable.NrPvpContentsInfo > map = NrTSingleton< BaseTable.TablePvpContents >.Instance.GetInfoList ();
		// SortedDictionary yields values in ascending key order, which decides which rows land at
		// index 0 and 1 of m_UpdateInfoList.
		foreach ( BaseTable.NrPvpContentsInfo lvInfo in map.Values )
		{
			GameObject lvObj						= Object.Instantiate (trans.gameObject) as GameObject;
			lvObj.transform.parent					= trans.parent;
			lvObj.transform.localScale				= Vector3.one;
			lvObj.transform.localPosition			= Vector3.zero;
			lvObj.name								= string.Format ("{0}_{1}", CONTENTS_PREFABNAME, lvInfo.m_iSort);

			// 타입. 
			Transform category						= lvObj.transform.FindChild ("Category");
			category.FindChild ("Sprite_Castle").gameObject.SetActive ( lvInfo.m_iMode == (int)BaseTable.NrPvpContentsInfo.eContentsMode.SIEGE );
			category.FindChild ("Sprite_PVP").gameObject.SetActive ( lvInfo.m_iMode == (int)BaseTable.NrPvpContentsInfo.eContentsMode.PVP );

			// 타이틀.
			UILabel titleLabel					= lvObj.transform.FindChild ("Label_ContentsTitle").GetComponent< UILabel > ();
			titleLabel.text						= ValtaNix.NTextManager.Instance.GetText (lvInfo.m_strTitleType, lvInfo.m_strTitleIdx);

			// 이미지.
			UISprite sprite						= lvObj.transform.FindChild ("Sprite_ContentsFrame").FindChild ("Sprite_Contents").GetComponent< UISprite > ();
			sprite.spriteName					= lvInfo.m_strImageName;

			// 내용.
			UILabel contentsLabel				= lvObj.transform.FindChild ("Label_Contents").GetComponent< UILabel > ();
			contentsLabel.text					= ValtaNix.NTextManager.Instance.GetText (lvInfo.m_strExplainType, lvInfo.m_strExplainIdx);

			// 컨텐츠 상태.
			Transform tf						= lvObj.transform.FindChild ("Condition");
			tUpdateInfo lvUpdateInfo			= new tUpdateInfo();
			lvUpdateInfo.Label_Time				= tf.FindChild ("Label_TimeNum").GetComponent< UILabel > ();
			lvUpdateInfo.Label_Condition		= tf.FindChild ("Label_ContentsCondition").GetComponent< UILabel > ();
			m_UpdateInfoList.Add ( lvUpdateInfo );

			// 참여하기 버튼.
			UIButtonEx joinBtn					= lvObj.transform.FindChild ("Button_Join").GetComponent< UIButtonEx > ();
			BindEvent ( joinBtn, OnClickJoin );
			// All rows share the same handlers, so the kind stored here is what OnClickJoin and
			// OnClickHelp read back to tell the rows apart.
			joinBtn.data						= lvInfo.m_iKind;

			// 도움말 버튼.
			UIButtonEx helpBtn					= lvObj.transform.Find ("Btn_Help/Sprite_Btn").GetComponent< UIButtonEx > ();
			BindEvent ( helpBtn, OnClickHelp );
			helpBtn.data						= lvInfo.m_iKind;
		}
		// DestroyImmediate removes the template within this frame, so only the clones remain for
		// the grid to lay out.
		Object.DestroyImmediate (trans.gameObject);

		Transform trans_Win					= UIObject.transform.FindChild ("Win");
		UIButton close						= trans_Win.FindChild ("Button_Close").GetComponent< UIButton > ();
		BindEvent ( close, Close );
	}

	public override void OpenInitialize ()
	{
		base.OpenInitialize ();

		// Scroll position and layout are reset on each open, so the cloned rows show from the top.
		m_ScrollView.ResetPosition ();
		m_Grid.Reposition ();
	}

	public override void Open ()
	{
		base.Open ();
		UpdateTick();
		m_bUpdate								= true;
		// The timer starts now, so the next refresh attempt comes five seconds after opening.
		m_fUpdateTick							= Time.realtimeSinceStartup;
	}

	public override void Update ()
	{
		base.Update ();
		if ( !Visible )	return;

		// Worked case: the dialog opens at 100s and the reply arrives at 101s, clearing m_bUpdate.
		// At 105s the tick passes with m_bUpdate false, so a new request goes out. If no reply has
		// come by 105s, the timestamp still moves on but no second request is sent. The siege row
		// refreshes only along with that request.
		if ( Time.realtimeSinceStartup-m_fUpdateTick>=UPDATE_TICK )
		{
			m_fUpdateTick						= Time.realtimeSinceStartup;
			if ( !m_bUpdate )
			{
				m_bUpdate						= true;
				UpdateTick();
			}
		}
	}

    // UpdateTick
    private void UpdateTick()
    {
        // 길드대전.
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data(Set_LeagueInfo);

        // so 길드대전.
        SiegeGuildBattleUpdate();
    }

    /// <summary>
    /// Callback for the league info request. It fills row 0 with the remaining time and a state
    /// text index, where any unlisted state keeps index 0, then clears m_bUpdate. With no rows it
    /// returns before clearing, so m_bUpdate stays set and no further requests follow.
    /// </summary>
    public void Set_LeagueInfo( byte e_GuildBattleState)
    {
        if ( m_UpdateInfoList.Count<=0 )	return;

        // tUpdateInfo is a struct, but it holds label references, so setting text through this
        // copy still changes the shown labels.
        tUpdateInfo lvTU                        = m_UpdateInfoList[0];
        lvTU.Label_Time.text                    = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime( false );

        int tStateTextIndex                     = 0;
        switch( ( GameDef.E_PVP_GUILDBATTLE_STATE )e_GuildBattleState )
        {
            case GameDef.E_PVP_GUILDBATTLE_STATE.STEP_STANDBY:  tStateTextIndex = 184; break;   // 가맹
            case GameDef.E_PVP_GUILDBATTLE_STATE.STEP_TRYOUT:	tStateTextIndex = 186; break;	// 지원
            case GameDef.E_PVP_GUILDBATTLE_STATE.STEP_READY:	tStateTextIndex = 187; break;	// 준비
            case GameDef.E_PVP_GUILDBATTLE_STATE.STEP_ING:		tStateTextIndex = 188; break;	// 대전
            case GameDef.E_PVP_GUILDBATTLE_STATE.STEP_END:		tStateTextIndex = 189; break;	// 종료
        }

        lvTU.Label_Condition.text				= ValtaNix.NTextManager.Instance.GetText( "PVP", tStateTextIndex );
		m_bUpdate								= false;
    }

    private void SiegeGuildBattleUpdate()
    {
        // Needs at least two rows. It reads the remaining time and state name directly from the
        // siege manager, with no request or callback.
        if ( m_UpdateInfoList.Count<=1 )	return;
        tUpdateInfo lvTU                        = m_UpdateInfoList[1];

        // 시간.
		lvTU.Label_Time.text                    = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetRemainTime();
		lvTU.Label_Condition.text               = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetStateName();
    }

	public void OnClickJoin()
	{
		// data holds the row's m_iKind, as set in BindUIControls. Kinds without a case do nothing.
		int type									= (int)((UIButtonEx)UIButtonEx.current).data;
		switch ( (BaseTable.NrPvpContentsInfo.eContentsKind)type )
		{
		// 길드대전.
		case BaseTable.NrPvpContentsInfo.eContentsKind.GUILD_BATTLE: OnClickGuildBattle(); break;
		// so 길드대전.
		case BaseTable.NrPvpContentsInfo.eContentsKind.GUILD_BATTLE2: OnClickSiegeGuildBattle(); break;
		}
	}

	private void OnClickHelp()
	{
		int type									= (int)((UIButtonEx)UIButtonEx.current).data;
		// Only the guild battle kind maps to a help topic, so any other kind opens help with
		// CK_NONE.
		ContentsHelpDlg.eContentsKind contentsKind	= ContentsHelpDlg.eContentsKind.CK_NONE;
		switch ( (BaseTable.NrPvpContentsInfo.eContentsKind)type )
		{
		// 길드대전.
		case BaseTable.NrPvpContentsInfo.eContentsKind.GUILD_BATTLE: contentsKind = ContentsHelpDlg.eContentsKind.CK_PVP_BATTLE; break;
		}
		ContentsHelpDlg dlg							= UIFormManager.Instance.GetUIForm< ContentsHelpDlg >( ContentsHelpDlg.FORM_NAME, "UI Root (2D)" );
		if ( dlg!=null )
		dlg.SetInfo( contentsKind );
	}

    // 길드대전.
    private void OnClickGuildBattle()
    {
        // A guild ID of 0 stops here with a system message, and the menu stays visible.
        if ( NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 )
        {
            // 길드에 가입하시기 바랍니다.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("interface", 2023));
            return;
        }

		// The menu is hidden before the checks below, so it stays hidden whether or not the
		// message box is confirmed.
		Hide ();

		NrContentsConstant table					= NrTSingleton<TableContentsConstant>.Instance.Get ( 10002 );
		string titleString						= string.Empty;
		string messageString						= string.Empty;
		// The confirmation box appears only when the palace level is below 4 and the quest named
		// by that contents constant is not complete. Otherwise the guild battle dialog opens at
		// once. The sound plays in both cases.
		if ( NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < 4 && NrTSingleton<QuestManager>.Instance.IsQuestComplete(table.quest_num)==false )
		{
			titleString								= ValtaNix.NTextManager.Instance.GetText ("Interface", 492);
			messageString							= ValtaNix.NTextManager.Instance.GetText ("Interface", 491);
			NrTSingleton<MessageBox>.Instance.SetMessage (MessageBox.Type.MESSAGEBOX_TYPE1, OnClickGuildBattle_OK, null, titleString, messageString);
		}
		else
		{
			OnClickGuildBattle_OK (string.Empty);
		}

		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP );
    }

	/// <summary>
	/// The string parameter is not used. It lets this method serve as the message box OK callback
	/// and also be called directly.
	/// </summary>
	private void OnClickGuildBattle_OK(string strData)
	{
		UIFormManager.Instance.OpenUIForm<PVP_GuildBattleDlg> ("pvp_guildwar", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	// so 길드대전.
	private void OnClickSiegeGuildBattle()
	{
		if ( NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 )
		{
			// 길드에 가입하시기 바랍니다.
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("interface", 1821));
			return;
		}

		// The branches compare eSTATE values with <, so they rely on the enum's declared order.
		// States before SGS_MATCHING_START refuse entry, the two matching-setup states ask the
		// user to wait, and later states depend on application and matching status.
		SIEGE_GUILDBATTLE.DEFINE.eSTATE step		= MonoBehaviourSingleTon< SiegeGuildBattleManager > .Instance.GetState();
		if ( SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION==step )
		{
			// During the application step, the reward flag chooses between the rival-select dialog
			// and the main guild war dialog.
			if ( MonoBehaviourSingleTon< SiegeGuildBattleManager > .Instance.IsRewardIng )
			{
				UIFormManager.Instance.OpenUIForm< Castle_GuildWar_RivalSelectDlg > (Castle_GuildWar_RivalSelectDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
				AudioManager.Instance.PlaySFX( UIObject, "ETC/UI_SFX_ALLIANCE_WAR", false, AudioManager.ePlayType.OVERLAP );
			}
			else
			{
				UIFormManager.Instance.OpenUIForm< Castle_GuildWarDlg > (Castle_GuildWarDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
				AudioManager.Instance.PlaySFX( UIObject, "ETC/UI_SFX_ALLIANCE_WAR", false, AudioManager.ePlayType.OVERLAP );
			}
		}
		else if ( step<SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_START )
		{
			// 주의바랍니다.
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 351));
			return;
		}
		else if ( SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_START==step || 
				 SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_SAVE==step )
		{
			// 길드전 준비중입니다. 잠시후 다시 입장해주시기 바랍니다.
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 289));
			return;
		}
		else
		{
			// 매칭중이면서 참가 유저라면 대진표로 이동.
			if ( MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching() && MonoBehaviourSingleTon< SiegeGuildBattleManager > .Instance.IsApplyUser ( NrTSingleton<CUser>.Instance.UID ) )
			{
				UIFormManager.Instance.OpenUIForm<Castle_GuildWar_RivalSelectDlg> (Castle_GuildWar_RivalSelectDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
				AudioManager.Instance.PlaySFX( UIObject, "ETC/UI_SFX_ALLIANCE_WAR", false, AudioManager.ePlayType.OVERLAP );
			}
			else
			{
				// Reached when matching is off or the user has not applied. A user who has not
				// applied gets one message, and an applied user outside matching gets another.
				if ( !MonoBehaviourSingleTon< SiegeGuildBattleManager > .Instance.IsApplyUser ( NrTSingleton<CUser>.Instance.UID ) )
				{
					// 지원하지 않은 길드는 입장할 수 없습니다.
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 273));
					return;
				}
				else
				{
					if ( !MonoBehaviourSingleTon< SiegeGuildBattleManager > .Instance.IsMatching() )
					{
						// 매칭중이 아니라면 안내 메세지.
						GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 271));
						return;
					}
				}
			}
		}
	}
}
