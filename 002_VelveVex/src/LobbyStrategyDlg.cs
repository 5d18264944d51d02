/*
 * Runs the lobby's strategy screen. Three nested control groups find their widgets under the Top,
 * TopRight and Center children of the form's UI object. The form then wires the buttons to click
 * handlers. BindUIControls must run before BindUIEvents and Init, because both read the group
 * fields it creates. Every click handler first asks the LobbyTutorial singleton whether its button
 * is enabled and returns silently if not. Each button is also bound a second time to
 * OnHideSiegeMissionArrow. SetLobby supplies the Lobby that the Next and Before handlers and
 * CloseProcess use to switch lobby dialogs.
 */
using UnityEngine;
using BaseTable;

public class LobbyStrategyDlg : UIForm
{
	public static string UI_NAME  = "Lobby_Strategy";
	
	/// <summary>
	/// Set only through SetLobby; CloseProcess checks it for null before calling into it.
	/// </summary>
	private Lobby lobby;

	TopCtrl			topCtrl;
	TopRightCtrl		topRightCtrl;
	CenterCtrl		centerCtrl;

	/// <summary>
	/// Binds the strategy title label found under the Top child; Initialize and Release do no work.
	/// </summary>
	public class TopCtrl
	{
		public UILabel		Label_Castle;
		
		public TopCtrl(GameObject uiObject)
		{
			Transform trans;
			trans = NkUtil.GetChildNoRecursive(uiObject.transform, "Top");
			
			// The field named Label_Castle is bound to the child named Label_Strategy.
			BindControl<UILabel>(trans, ref Label_Castle, "Label_Strategy");
		}

		public void Initialize()
		{				
		}
		
		public void Release()
		{			
		}
	}

	/// <summary>
	/// Binds the back button and its title label under the TopRight child; Initialize and Release
	/// do no work.
	/// </summary>
	public class TopRightCtrl
	{
		public UIButtonEx		Button_Back;
		public UILabel			Label_Back;

		public TopRightCtrl(GameObject uiObject)
		{
			Transform trans;
			trans = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");

			BindControl<UIButtonEx>(trans, ref Button_Back, "Back");
			BindControl<UILabel>(trans, ref Label_Back, "Label_Title");
		}
		
		public void Initialize()
		{				
		}
		
		public void Release()
		{	
		}
	}

	/// <summary>
	/// Holds the Next and Before buttons and four mode buttons, each with its own title label.
	/// </summary>
	public class CenterCtrl
	{		
		public UIButtonEx		Button_Btn_Next;
		public UIButtonEx		Button_Btn_Before;

		public UIButtonEx		MyInfo_Button;
		public UILabel			MyInfo_Label_Title;

		public UIButtonEx		FreeBattle_Button;
		public UILabel			FreeBattle_Label_Title;

		public UIButtonEx		Story_Button;
		public UILabel			Story_Label_Title;

		public UIButtonEx		RankingBattle_Button;
		public UILabel			RankingBattle_Label_Title;

		public CenterCtrl(GameObject uiObject)
		{
			Transform trans1;

			trans1 = NkUtil.GetChildNoRecursive(uiObject.transform, "Center");

			BindControl<UIButtonEx>(trans1, ref Button_Btn_Next, "Btn_Next");
			BindControl<UIButtonEx>(trans1, ref Button_Btn_Before, "Btn_Before");

			BindControl<UIButtonEx>(trans1, ref MyInfo_Button, "MyInfo");
			// Each mode button's Label_Title is looked up under that button's own transform, not
			// under Center, so the button must be bound before its label.
			BindControl<UILabel>(MyInfo_Button.transform, ref MyInfo_Label_Title, "Label_Title");

			BindControl<UIButtonEx>(trans1, ref FreeBattle_Button, "FreeBattle");
			BindControl<UILabel>(FreeBattle_Button.transform, ref FreeBattle_Label_Title, "Label_Title");
			
			BindControl<UIButtonEx>(trans1, ref Story_Button, "Story");
			BindControl<UILabel>(Story_Button.transform, ref Story_Label_Title, "Label_Title");
			
			BindControl<UIButtonEx>(trans1, ref RankingBattle_Button, "RankingBattle");
			BindControl<UILabel>(RankingBattle_Button.transform, ref RankingBattle_Label_Title, "Label_Title");

		}
		
		public void Initialize()
		{				
		}
		
		public void Release()
		{
		}
	}

	public override void OpenInitialize()
	{

	}

	/// <summary>
	/// Creates the three control groups from UIObject; the group fields stay null until this runs.
	/// </summary>
	public override void BindUIControls()
	{		
		topCtrl 		= new TopCtrl(UIObject);
		topRightCtrl 		= new TopRightCtrl(UIObject);
		centerCtrl 		= new CenterCtrl(UIObject);
	}

	public override void BindUIEvents()
	{
		// Each handler bound here returns early when the tutorial has not enabled its button.
		UIForm.BindEvent(topRightCtrl.Button_Back, OnClickBack);

		UIForm.BindEvent(centerCtrl.Button_Btn_Next, OnClickNext);
		UIForm.BindEvent(centerCtrl.Button_Btn_Before, OnClickBefore);

		UIForm.BindEvent(centerCtrl.Story_Button, OnClickStory);
		UIForm.BindEvent(centerCtrl.FreeBattle_Button, OnClickFreeBattle);
		UIForm.BindEvent(centerCtrl.RankingBattle_Button, OnClickRankingBattle);	
		UIForm.BindEvent(centerCtrl.MyInfo_Button, OnClickMyInfo);

		// Each button bound above is bound again here, so a press also reaches
		// OnHideSiegeMissionArrow, which does not consult LobbyTutorial.
		UIForm.BindEvent(topRightCtrl.Button_Back, OnHideSiegeMissionArrow);
		UIForm.BindEvent(centerCtrl.Button_Btn_Next, OnHideSiegeMissionArrow);
		UIForm.BindEvent(centerCtrl.Button_Btn_Before, OnHideSiegeMissionArrow);
		UIForm.BindEvent(centerCtrl.Story_Button, OnHideSiegeMissionArrow);
		UIForm.BindEvent(centerCtrl.FreeBattle_Button, OnHideSiegeMissionArrow);
		UIForm.BindEvent(centerCtrl.RankingBattle_Button, OnHideSiegeMissionArrow);	
		UIForm.BindEvent(centerCtrl.MyInfo_Button, OnHideSiegeMissionArrow);
	}

	public override void Init()
	{
		topCtrl.Initialize();
		topRightCtrl.Initialize();
		centerCtrl.Initialize();
	}

	public override void Open()
	{
		base.Open();

		// Resets the form's scale to one each time it opens.
		base.gameObject.transform.localScale = Vector3.one;
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	/// <summary>
	/// Releases the control groups, then asks the lobby to close its other dialog unless the lobby
	/// state is OpenCastle.
	/// </summary>
	public override void CloseProcess()
	{
		topCtrl.Release();
		topRightCtrl.Release();
		topCtrl.Release();

		if ((lobby != null) && (lobby.GetLobbyState() != Lobby.eLobbyState.OpenCastle))
		{
			lobby.CloseOtherDlg();
		}

	}
	
	public void SetLobby(Lobby _lobby)
	{
		lobby = _lobby;
	}

	void OnClickBack()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyBack ) == false )
		{
			return;
		}
		
		Close();
	}

	void OnClickNext()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyNext ) == false )
		{
			return;
		}
		
		// Asks the lobby to open the OpenCastle state before this form closes, so CloseProcess
		// runs after that request.
		lobby.OpenNextDlg(Lobby.eLobbyState.OpenCastle);
		Close();
	}

	void OnClickBefore()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyBefore ) == false )
		{
			return;
		}
		
		// Same request as OnClickNext, gated by the Before button's tutorial entry.
		lobby.OpenNextDlg(Lobby.eLobbyState.OpenCastle);
		Close();
	}

	void OnClickMyInfo()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyMyInfo ) == false )
		{
			return;
		}
		
		// Opens the PvP unit list under the 2D UI root.
		UIFormManager.Instance.OpenUIForm<PVP_MyUnitListInfoDlg>(PVP_MyUnitListInfoDlg.UI_NAME,TsLoadRequest.LoadType.None,"UI Root (2D)");
	}

	void OnClickFreeBattle()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyFreeBattle ) == false )
		{
			return;
		}
		
		// Reads the minimum number of generals needed for PvP. If the constant row is missing, the
		// check is skipped and the room list opens. Example: Value 5 with 3 entries in the user's
		// general table shows system message 70 with "5", and no dialog opens.
		NrBattleConstant nBSdata = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get( "PVP_ASK_BATTLE_GENERAL_COUNT" );		
		if( null != nBSdata)
		{		
			int nOwnGenCount = (int)nBSdata.Value;
			if(nOwnGenCount > NrTSingleton<CUser>.Instance.GetUserGeneralTableCount())
			{
				GlobalFunc.SetSystemMessage(70, nOwnGenCount.ToString(), string.Empty);
				return;
			}				
		}
		
		// The room list is opened by the literal name PVP_FreeRoomList2 rather than a UI_NAME
		// field.
		UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2",TsLoadRequest.LoadType.None,"UI Root (2D)");
	}

	void OnClickStory()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyStory ) == false )
		{
			return;
		}
		
		// The quest type is set to QT_RTS before the quest select dialog is opened.
		NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_RTS);
		UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME,TsLoadRequest.LoadType.None,"UI Root (2D)");
	}

	void OnClickRankingBattle()
	{
		if( NrTSingleton<LobbyTutorial>.Instance.IsEnableObj( LobbyObj.eStrObj.Btn_StrategyRankingBattle ) == false )
		{
			return;
		}
		
		// Same general count check as OnClickFreeBattle: message 70 and no further action when the
		// user has fewer generals than the constant.
		NrBattleConstant Data = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get( "PVP_ASK_BATTLE_GENERAL_COUNT" );
		if( null != Data )
		{		
			int nOwnGenCount = (int)Data.Value;
			if( nOwnGenCount > NrTSingleton<CUser>.Instance.GetUserGeneralTableCount() )
			{
				GlobalFunc.SetSystemMessage(70, nOwnGenCount.ToString(), string.Empty);
				return;
			}				
		}
		
		// The ping limit from the battle constant table is compared with the ping manager's
		// NormalPing, and the result is stored in RankOpen. Example: limit 200 and ping 150 set
		// RankOpen true and open the start dialog. Ping 250 hides every form and shows the ranking
		// limit help.
		long nLimitPing = NrTSingleton<BaseTable.TableBattleConstant>.Instance.GetValue("PVP_RANKBATTLE_LIMIT_PING");
		
		NrTSingleton<PVP_PingManager>.Instance.RankOpen = NrTSingleton<PVP_PingManager>.Instance.NormalPing <= nLimitPing ? true : false;
		if(NrTSingleton<PVP_PingManager>.Instance.RankOpen == false)
		{
			UIFormManager.Instance.HideUIFormAll();
			UIFormManager.Instance.OpenUIForm<PVP_RankingLimitHelpDlg>(string.Empty, TsLoadRequest.LoadType.None,"UI Root (2D)");
		}
		else
		{
			// GetUIForm is called with an empty name; Open runs only when a form is returned.
			PVP_RankingStartDlgNew dlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlgNew>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if(dlg != null)
		 	dlg.Open();			            	
		}
	}

	/// <summary>
	/// Hides the arrow of both the regular and the random siege mission singletons.
	/// </summary>
	void OnHideSiegeMissionArrow()
	{
		NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
		NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
	}
}
