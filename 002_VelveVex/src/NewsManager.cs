/*
 * Queues one-shot notifications and runs them one at a time in the order they were added. Each
 * news object gets initialze once, then update is polled until it returns true, then finalize
 * once. NewsManager advances one state step per Update call, so each news takes at least four
 * calls. Some news types open a dialog and wait for it to be hidden, one plays a movie and waits
 * for its finish callback, and the mission types wait for the right scene with no active loading
 * dialog before acting in finalize.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class NewsObject
{
	public abstract void initialze();
	public abstract void finalize();
	/// <summary>
	/// Returning true ends the wait; work that must happen only after the waited-for condition
	/// belongs in finalize.
	/// </summary>
	public abstract bool update();
}

public class News_RankingChange : NewsObject
{
	public News_RankingChange()
	{
	}

	public override void initialze()
	{
		// The ranking request goes out only for a positive territory score, and update returns
		// true at once without waiting for a reply.
		if (0 < NrTSingleton<CTerritory>.Instance.Info.i32Score)
		{
			// 랭킹 변동사항 서버에 요청
			NrTSingleton<RankingManager>.Instance.Send_GS_PLUNDER_RANKING_GET_REQ(1);
		}
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		return true;
	}
}

public class News_RankingReset : NewsObject
{
	private RankingResetNoticeDlg dlg = null;
	private string groupName;
	private string groupImage;

	public News_RankingReset(string _groupName, string _groupImage)
	{
		groupName = _groupName;
		groupImage = _groupImage;

		// The ranking request is sent when this news is constructed, that is, when it is queued,
		// not when its dialog opens.
		NrTSingleton<RankingManager>.Instance.Send_GS_PLUNDER_RANKING_GET_REQ(0);
	}

	public override void initialze()
	{
		dlg = UIFormManager.Instance.OpenUIForm<RankingResetNoticeDlg>("RankingResetNotice_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.SetMessage(groupName, groupImage);
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		// The news finishes once the dialog opened in initialze is no longer visible.
		return !dlg.Visible;
	}
}

public class News_FirstBattleRecord : NewsObject
{
	private FirstBattleRecordDlg dlg = null;
	private int bonus_rice;
	private List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO> plunder_result;

	public News_FirstBattleRecord( int _bonus_rice, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO> _plunder_result )
	{
		bonus_rice = _bonus_rice;
		plunder_result = _plunder_result;
	}

	public override void initialze()
	{
		dlg = UIFormManager.Instance.OpenUIForm<FirstBattleRecordDlg>("First_BattleRecord_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.set_data(bonus_rice, plunder_result);

		// The battle record menu notice is raised when the dialog opens, not when it closes.
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.BATTLE_RECORD, true);
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		return !dlg.Visible;
	}
}

public class News_NewGeneralAvailable : NewsObject
{
	private bool isMovieFinished = false;
	private string movie_filename = string.Empty;

	public News_NewGeneralAvailable(int _unitkind)
	{
		// The movie file name is the unit's Code from the unit table with ".mp4" appended.
		movie_filename = string.Format("{0}.mp4", NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitkind, BaseTable.NrUnitInfoType.NRUIT_CODE).Code);
	}

	public void MovieFinished()
	{
		this.isMovieFinished = true;
	}

	public override void initialze()
	{
		// MovieFinished is passed as the completion callback; update keeps returning false until
		// the player invokes it.
		NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(movie_filename, false, MovieFinished);
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		return this.isMovieFinished;
	}
}

public class News_PrisionBuildComplete : NewsObject
{
	public News_PrisionBuildComplete()
	{
	}

	public override void initialze()
	{
	}

	public override void finalize()
	{
		// Runs only after update has seen the REALM scene, so the help UI opens in that scene.
		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(EUI_HELP_UNIT.EUI_HELP_UNIT_PRISON, BaseTable.NrUnitInfoType.NRUIT_BUILD);
	}

	public override bool update()
	{
		bool ret = (Teldetec.Framework.Stage.Scene.Type.REALM == Teldetec.Framework.Stage.Scene.CurScene);
		return ret;
	}
}

public class News_PVPGuildBattleHelper : NewsObject
{
	private SpecialMsgBoxDlg special_dlg = null;
	string m_strEnemyGuildName = string.Empty;

	public News_PVPGuildBattleHelper(string a_strEnemyGuildName)
	{
		m_strEnemyGuildName = a_strEnemyGuildName;
	}

	public override void initialze()
	{
		special_dlg = NrTSingleton<PVP_GuildBattleManager>.Instance.OpenHelpMsgBox(m_strEnemyGuildName);		
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		// A missing dialog counts as finished, so this news cannot hold the queue open.
		if (special_dlg == null)
			return true;

		if (special_dlg.Visible == false)
			return true;

		return false;
	}
}

public class News_ConquestRewardAvailable : NewsObject
{
	public News_ConquestRewardAvailable()
	{
	}

	public override void initialze()
	{
		// The conquest dialog is opened here, and update returns true immediately, so the queue
		// moves on without waiting for it to close.
		UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None).Open();
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		return true;
	}
}


public class News_GeneralLevelUp : NewsObject
{
	private ExploitLvUpSuccessDlg dlg = null;
	private int _unitKind = 0;

	public News_GeneralLevelUp(int unitKind)
	{
		this._unitKind = unitKind;
	}

	public override void initialze()
	{
		this.dlg = UIFormManager.Inst.OpenUIForm<ExploitLvUpSuccessDlg>("ExploitLvUpSuccess", TsLoadRequest.LoadType.None, "UI Root (2D)");

		// SetData runs only when the form was opened; update still reads dlg.Visible on each poll.
		if (null != this.dlg)
			this.dlg.SetData(this._unitKind, true);		
	}

	public override void finalize()
	{
	}

	public override bool update()
	{
		return !this.dlg.Visible;
	}
}

public class News_MailReceive : NewsObject
{
	PROTOCOL.MESSAGE.ID.eMESSAGE_ID _eMessageID;

	public News_MailReceive(PROTOCOL.MESSAGE.ID.eMESSAGE_ID eMessageID)
	{
		_eMessageID = eMessageID;
	}

	public override void initialze()
	{
	}

	public override void finalize()
	{
		// All work happens in finalize. New mail, beacon send and beacon receive show System text
		// 310, quest mail shows 311, and each of these triggers a mail check. Full rice storage
		// shows 312 without a mail check, event package goods only checks mail, and any unlisted
		// ID does nothing.
		switch (_eMessageID)
		{
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_MAIL:
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "310"), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT, 0);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_QUEST_MAIL:
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "311"), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT, 0);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_FULL_RICE_STORAGE_GET_MAIL:
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "312"), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT, 0);
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_BEACON_SEND_MAIL:
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "310"), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT, 0);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_BEACON_RECEIVE_MAIL:
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "310"), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT, 0);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_LOCAL_COMMUNITY_JOIN_REWARD_MAIL:
				{
					string msgText = ValtaNix.NTextManager.Instance.GetText("Notify", "196");
					GlobalFunc.SetSystemMessage(msgText, GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_TIME_SUBTRACT:
				{
					string msgText = ValtaNix.NTextManager.Instance.GetText("Notify", "222");
					GlobalFunc.SetSystemMessage(msgText, GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_EVENT_PACKAGE_GOODS:
				{
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
			case PROTOCOL.MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_GOOGLE_PROMOCODE:
				{
					string msgText = ValtaNix.NTextManager.Instance.GetText("Interface", "2056");
					GlobalFunc.SetSystemMessage(msgText, GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL_MSG_1_NOTEXT);
					NrTSingleton<MailDetector>.Instance.checkNewMail();
				}
				break;
		}
	}

	public override bool update()
	{
		return true;
	}
}

public class News_MainMissionLobbyUIGo : NewsObject
{
	string[] _strValues;

	public News_MainMissionLobbyUIGo(string[] strValues)
	{
		_strValues = strValues;
	}

	public override void initialze()
	{ 
	}

	public override void finalize()
	{
		// Reached only after update reports the lobby is ready, so the mission UI opens in a
		// loaded lobby.
		NrTSingleton<CSiegeMission>.Instance.SiegeMissionUIGo(_strValues);
	}

	public override bool update()
	{
		// Ready only when the current scene is LOBBY and any loading dialog is no longer active in
		// the hierarchy.
		bool isLobbyScene = true;

		// 씬 로딩이 완료되어야 한다.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LOBBY)
			isLobbyScene = false;

		// 로딩창이 내려가기 전까지 대기해야 한다.
		LoadingDlg loadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>();
		if (null != loadingDlg && loadingDlg.UIObject.activeInHierarchy)
			isLobbyScene = false;

		return isLobbyScene;
	}
}

public class News_MainMissionRealmUIGo : NewsObject
{
	string[] _strValues;

	public News_MainMissionRealmUIGo(string[] strValues)
	{
		_strValues = strValues;
	}

	public override void initialze()
	{
	}

	public override void finalize()
	{
		NrTSingleton<CSiegeMission>.Instance.SiegeMissionUIGo(_strValues);
	}

	public override bool update()
	{
		// Same readiness rule as the lobby variant, but for the REALM scene.
		bool isRealmScene = true;

		// 씬 로딩이 완료되어야 한다.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REALM)
			isRealmScene = false;

		// 로딩창이 내려가기 전까지 대기해야 한다.
		LoadingDlg loadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>();
		if (null != loadingDlg && loadingDlg.UIObject.activeInHierarchy)
			isRealmScene = false;

		return isRealmScene;
	}
}


public class News_MainMissionBuildSelectGo : NewsObject
{
	string _targetBuildingKind = string.Empty;

	public News_MainMissionBuildSelectGo(string targetBuildingKind)
	{
		_targetBuildingKind = targetBuildingKind;
	}

	public override void initialze()
	{
	}

	public override void finalize()
	{
		// Runs only once the realm scene is loaded and the loading dialog has gone.
		NrTSingleton<CSiegeMission>.Instance.SiegeMissionSelectBuildGo(_targetBuildingKind);
	}

	public override bool update()
	{
		bool isRealmScene = true;

		// 씬 로딩이 완료되어야 한다.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REALM)
			isRealmScene = false;

		// 로딩창이 내려가기 전까지 대기해야 한다.
		LoadingDlg loadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>();
		if (null != loadingDlg && loadingDlg.UIObject.activeInHierarchy)
			isRealmScene = false;

		return isRealmScene;
	}
}

public class News_SubMissionLobbyUIGo : NewsObject
{
	string[] _strValues;

	public News_SubMissionLobbyUIGo(string[] strValues)
	{
		_strValues = strValues;
	}

	public override void initialze()
	{
	}

	public override void finalize()
	{
		// Unlike the main mission variants, this hands the values to CSiegeRandomMission.
		NrTSingleton<CSiegeRandomMission>.Instance.SiegeMissionUIGo(_strValues);
	}

	public override bool update()
	{
		bool isLobbyScene = true;

		// 씬 로딩이 완료되어야 한다.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LOBBY)
			isLobbyScene = false;

		// 로딩창이 내려가기 전까지 대기해야 한다.
		LoadingDlg loadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>();
		if (null != loadingDlg && loadingDlg.UIObject.activeInHierarchy)
			isLobbyScene = false;

		return isLobbyScene;
	}
}

public class News_SubMissionRealmUIGo : NewsObject
{
	string[] _strValues;

	public News_SubMissionRealmUIGo(string[] strValues)
	{
		_strValues = strValues;
	}

	public override void initialze()
	{ 
	}

	public override void finalize()
	{
		NrTSingleton<CSiegeRandomMission>.Instance.SiegeMissionUIGo(_strValues);
	}

	public override bool update()
	{
		bool isRealmScene = true;

		// 씬 로딩이 완료되어야 한다.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REALM)
			isRealmScene = false;

		// 로딩창이 내려가기 전까지 대기해야 한다.
		LoadingDlg loadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>();
		if (null != loadingDlg && loadingDlg.UIObject.activeInHierarchy)
			isRealmScene = false;

		return isRealmScene;
	}
}

public class NewsManager : NrTSingleton<NewsManager>
{
	private NewsManager()
	{

	}

	public void Add(NewsObject obj)
	{ 
		// Appends to the end of the queue; news added while another is running waits its turn.
		reservedNews.Add(obj);
	}

	private enum eState
	{
		NONE,
		INITIALIZING,
		UPDATING,
		FINALIZING,
	};

	/// <summary>
	/// The state always describes reservedNews[0], the news currently being run.
	/// </summary>
	eState state = eState.NONE;
	List<NewsObject> reservedNews = new List<NewsObject>();

	public void Clear()
	{
		// The current news is dropped without its finalize being called, and the next Update
		// starts from NONE.
		reservedNews.Clear();
		state = eState.NONE;
	}

	public void Update()
	{
		// One step per call. With one queued news, call 1 moves NONE to INITIALIZING, call 2 runs
		// initialze, call 3 moves to FINALIZING if update returns true, and call 4 runs finalize
		// and removes it.
		switch(state)
		{
			case eState.NONE:
				// An empty queue leaves the state at NONE and does nothing.
				if (reservedNews.Count <= 0)
					return;
				state = eState.INITIALIZING;
				break;
			case eState.INITIALIZING:
				reservedNews[0].initialze();
				state = eState.UPDATING;
				break;
			case eState.UPDATING:
				// Polled on every call until it returns true; a news that never returns true
				// blocks everything queued behind it.
				if (reservedNews[0].update())
					state = eState.FINALIZING;
				break;
			case eState.FINALIZING:
				reservedNews[0].finalize();
				// The finished news is removed only after its finalize has run, so the next call
				// can start the following entry.
				reservedNews.RemoveAt(0);
				state = eState.NONE;
				break;
		}
	}

	public bool isActive()
	{
		// Counts the news currently being run as well as the ones waiting behind it.
		return 0 < reservedNews.Count;
	}
}
