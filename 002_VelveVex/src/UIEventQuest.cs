/*
 * Turns quest screen clicks into QuestManager and BattleRoom calls and dialog updates. Selecting a
 * quest reads "key,group" data from the button and checks that the quest exists and is enabled. It
 * then stores the key as SelectedQuest and opens the matching battle start dialog. Starting the
 * battle reads the manager's selected package, group and quest kinds. Exiting clears battle room
 * state and either completes the quest and moves to the territory stage, or asks for confirmation
 * first. Several public parameterless handlers take the sender from UIButton.current and call
 * private overloads.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using ValtaNix;
using Quest;

// 퀘스트
public class UIEventQuest : MonoBehaviour 
{


	void Awake()
	{
	}


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void OnClickClose()
	{
		GameObject sendObject = UIButton.current.gameObject;
		OnClickClose(sendObject);
	}

	private void OnClickClose(GameObject sender)
	{
		// Outside the tutorial, the current choice moves to PrevSelectedQuest and is cleared.
		// During the tutorial the selection survives closing, and the dialog closes in both cases.
		if(!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
			NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		}
		
		UIFormManager.Instance.CloseUIForm<QuestSelectDlg>(string.Empty);
	}

	public void OnClickQuestSkip()
	{
		// OnClickQuestExit sets this flag back to false.
		NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck = true;
	}

	public void OnClickQuestTalk()
	{
		QuestTalkDlg uiQuestTalk = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5","UI Root (2D)",TsLoadRequest.LoadType.None);
		if( null != uiQuestTalk )
			uiQuestTalk.OnClick();

		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_quest_click");
	}

	private void OnClickQuestScroll(GameObject sender)
	{
		QuestScrollDlg uiQuestScroll = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2","UI Root (2D)",TsLoadRequest.LoadType.None);
		if( null != uiQuestScroll )
			uiQuestScroll.OnClick();
	}

	// 그룹 선택
	private void OnClickSelectGroup(GameObject sender)
	{
	}

	// 퀘스트 그룹 선택
	private void OnClickQuestGroupSelect(GameObject sender)
	{
	}

	// 퀘스트 선택
	public void OnClickSelectQuest()
	{
		GameObject sendObject = UIButton.current.gameObject;
		OnClickSelectQuest(sendObject);
	}
	
	private void OnClickSelectQuest(GameObject sender)
	{
		UIButtonEx button = sender.GetComponent<UIButtonEx>();
		
		if(null == button)
		{
			return;
		}
		
		if(null == button.data)
		{
			return;
		}
		
		// button.data must be a string with exactly two comma-separated parts. For "abc,2" the key
		// is "abc" and the group index is "2", while "abc" or "a,b,c" returns with no message.
		string strData = (string)button.data;
		string[] str = strData.Split(new char[]{','});

		if(str.Length != 2)
		{
			return;
		}


		string strKey = str[0];
		// The package, group and quest kinds are all parsed from the same key.
		byte packageKind = QuestManager.ParseQuestPackageKind(strKey);
		byte groupKind = QuestManager.ParseQuestGroupKind( strKey );
		short questKind = QuestManager.ParseQuestKind( strKey );

		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest( packageKind, groupKind, questKind );
		if (quest == null)
			return;

		// A quest that exists but is not enabled yet shows the prerequisite message and leaves
		// SelectedQuest unchanged.
		bool enable = NrTSingleton<QuestManager>.Instance.IsQuesetEnable( packageKind, groupKind, questKind );
		if (!enable)
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("PvP","622")/*선행퀘스트가 필요합니다.*/, GameDef.eSYSTEM_MESSAGE_TYPE.COMMON_MESSAGE, 0 );
			return;
		}
		NrTSingleton<QuestManager>.Instance.SelectedQuest = strKey;


		// RTS campaigns use the PvP battle start dialog, which gets its group index before Open.
		// Other quests open the dialog first and then pass the index.
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign())
		{
			PVP_QuestSelectBattleStartDlg uiDlg = UIFormManager.Instance.GetUIForm<PVP_QuestSelectBattleStartDlg>("PvP_QuestSelect_BattleStart","UI Root (2D)",TsLoadRequest.LoadType.None) as PVP_QuestSelectBattleStartDlg;

			uiDlg.SetGroupIndex(str[1]);

			uiDlg.Open();
		}
		else
		{
			QuestSelectBattleStartDlg uiDlg = UIFormManager.Instance.GetUIForm<QuestSelectBattleStartDlg>("QuestSelect_BattleStart_New","UI Root (2D)",TsLoadRequest.LoadType.None);
			if( null != uiDlg )
			{
				uiDlg.Open();
				uiDlg.SetGroupIndex(str[1]);
			}
		}

	
	}

	private void OnClickQuestSelectClose(GameObject sender)
	{

	}


	private void OnClickBattleStart(GameObject sender)
	{
		// A territory with no units blocks the start. A message is shown, and the tutorial arrow
		// is turned off and hidden.
		if( NrTSingleton<CTerritory>.Instance.GetTotalUnitCount() == 0 )
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "System", "267"), GameDef.eSYSTEM_MESSAGE_TYPE.COMMON_MESSAGE, 0) ;
			NrTSingleton<QuestManager>.Instance.TutorialInfo.IsShowQuestArrow = false;
			NrTSingleton<QuestManager>.Instance.TutorialInfo.HideArrow();
			
			return;
		}


		// The quest is looked up from the manager's selected kinds, not from the SelectedQuest
		// string.
		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind, 
		    NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind, 
		    NrTSingleton<QuestManager>.Instance.SelectQuestKind );

		NrTSingleton<QuestManager>.Instance.StratQuest(quest.PackageKind, quest.GroupKind, quest.Kind);
	}
	

	private void OnClickQuestBattleStartClose(GameObject sender)
	{
		UIFormManager.Instance.CloseUIForm<QuestSelectBattleStartDlg>(string.Empty);
	}

	public void OnClickSearchEnemy()
	{
		GameObject sendObject = UIButton.current.gameObject;
		OnClickSearchEnemy(sendObject);
	}

	// 적 찾기
	private void OnClickSearchEnemy( GameObject sender )
	{
		// The start voice plays from UIButton.current, not from sender. In the tutorial the
		// selected quest starts directly with no enemy search.
		GameObject go = UIButton.current.gameObject;
		AudioManager.Instance.PlayUI(go ,"ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE );


		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
			byte groupkind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
			short kind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
			
			NrTSingleton<QuestManager>.Instance.StratQuest(packageKind, groupkind,
			                                               kind);	
		}
		else
		{
			NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(sender);
		}
	}

	public void OnMovie_Finished()
	{
		// After the movie, the enemy search runs with a null sender.
		NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(null);
	}

	// Quest를 빠져 나가겠습니다.
	public void OnClickQuestExit()
	{
		// SelectedKind and the unit list are reset before any check, so this also happens when the
		// exit is refused.
		NrTSingleton<BattleRoom>.Instance.SelectedKind = -1;

		AttackMainDlg attackMain = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7","UI Root (2D)",TsLoadRequest.LoadType.None);
		if( null != attackMain )
		{
			attackMain.InitUnitList();
		}

		// Any dropped resources or prisoners end the handler with a system message. The state
		// reset, the skip-flag clear and the talk dialog reset below are then skipped.
		if (0 < NrTSingleton<BattleRoom>.Instance.DropResourceCnt || 0 < NrTSingleton<BattleRoom>.Instance.DropPrisonerCnt)
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "343")/*전투가 종료되었습니다.*/, GameDef.eSYSTEM_MESSAGE_TYPE.COMMON_MESSAGE, 0  );
			return;
		}
		
		NrTSingleton<BattleRoom>.Instance.SetMapUniq( 0 );
		NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Clear();

		// Only when no unit was dropped and the battle has not started is the quest left at once.
		// Both quest flags are cleared, the quest is marked completed and the territory stage is
		// reserved. Otherwise a confirmation box calls DeleFinishBattle, which ends the battle.
		if(!NrTSingleton<BattleRoom>.Instance.IsDropUnit && !NrTSingleton<BattleRoom>.Instance.IsBattleStarted())
		{
			NrTSingleton<BattleRoom>.Instance.IsQuest = false;
			BattleRoomViewer.IsQuest = false;

			NrTSingleton<QuestManager>.Instance.Completed();
			StageSystem.ReserveMoveStage( new TerritoryStage() );
		}
		else
		{
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1
			                                             ,new ButtnEventDelegate( DeleFinishBattle)
			                                             , null
			                                             ,NTextManager.Instance.GetText("System", "19")
			                                             , NTextManager.Instance.GetText("System", "374")/* 전투를 중지하시면 전투중이던 유닛 전원이 전장에서 사망합니다. \n\n 정말로 전투를 중지 하시겠습니까? */
			                                             , null 
			                                             );
		}

		NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck = false;

		QuestTalkDlg uiQuestTalk = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5","UI Root (2D)",TsLoadRequest.LoadType.None);
		if( null != uiQuestTalk )
			uiQuestTalk.ResetChar();
	}

	private void DeleFinishBattle( string userdata )
	{
		NrTSingleton<BattleRoom>.Instance.EndBattle();
	}


	// Quest Talk
	public void OnClickNext()
	{
		// The talk dialog is told to advance and the scroll dialog advances, each only if its form
		// is found.
		QuestTalkDlg uiQuestTalk = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5","UI Root (2D)",TsLoadRequest.LoadType.None);
		if( null != uiQuestTalk )
			uiQuestTalk.QuestTalkNextButtonCheck = true;


		QuestScrollDlg uiQuestScroll = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2","UI Root (2D)",TsLoadRequest.LoadType.None);
		if( null != uiQuestScroll )
			uiQuestScroll.OnClick();

		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_quest_click");
	}
	
	public void OnClickPveAlone()
	{
	}
	
	public void OnClickPveTogether()
	{
	}
	
	public void OnClickQuestSelect()
	{
	}
	
	public void OnClickQuestBattleStartClose()
	{
		GameObject sendObject = UIButton.current.gameObject;
		OnClickQuestBattleStartClose(sendObject);
	}
	
	public void OnClickQuestBattleStart()
	{
		GameObject sendObject = UIButton.current.gameObject;
		// The current button is passed as sender to the same start logic that the private click
		// path uses.
		OnClickBattleStart(sendObject);
	}

	public void OnClickTutorialNext()
	{
		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
	}
}
