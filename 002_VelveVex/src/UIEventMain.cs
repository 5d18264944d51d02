/*
 * Handles main-menu buttons: opening building selection, starting the battle or quest selection,
 * returning to the territory, and confirming a move to PvP. Most of them act only in the territory
 * scene. They release the selected building first and close the "Menu" panel after.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using SendPacket = PROTOCOL.SendPacket;


public class UIEventMain : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// ///////////////////////////
	/// /// 메인
	/// </summary>

	void OnWorldServerList(GameObject obj)
	{
	}
	
	public void OnBuildTest()
	{
        // Building is offered only in the territory. Elsewhere the click does nothing, and the
        // menu stays open.
        if (Scene.CurScene != Scene.Type.TERRITORY)
        {
            return;
        }
        // The current selection and any temporary building are cleared before the build dialog
        // opens.
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		BuildSelectDlg dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6");
		if (null != dlg)
		{
			dlg.SetChecbox("");
		}

        //첫번째 튜토리얼이었으면 이 버튼은 탭 이펙트를 지운다
        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial( UIButton.current.name );
        // The click is reported to the tutorial first. Once no tutorial remains active, the
        // territory button effect flag is turned off.
        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<CTerritory>.Instance.IsShowTerritoryButtonEffect = false;
        }

        UITool.ClosePanel("Menu");
		UIFormManager.Instance.CloseUIForm<MainDlg>();
	}

	void OnSearchEnemy(GameObject obj)
	{		
		AudioManager.Instance.PlayUI(obj, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
        // During a tutorial, the selected quest starts directly, whatever the scene. Otherwise the
        // quest dialog opens only in the territory.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            byte group_kind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
            byte quest_group_kind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
            short quest_kind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

            NrTSingleton<QuestManager>.Instance.StratQuest(group_kind, quest_group_kind, quest_kind);

        }
        else
        {
            if (Scene.CurScene != Scene.Type.TERRITORY)
            {
                return;
            }
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
            UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME);
        }
        // A non-territory scene outside a tutorial returns early, so the menu stays open.
        UITool.ClosePanel("Menu");

	}

	void OnConfig()
	{
	}

	void OnChatting()
	{		
	}


	void OnCacao()
	{
	}

	void OnMail()
	{
	}

	void OnQuest()
	{
	}
	
	public void OnClickReturn()
	{
        // Reserves the move to a new TerritoryStage instead of switching immediately.
        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());

	}

	public void OnSearchEnemy()
	{
		GameObject sender = UIButton.current.gameObject;
		// The sound plays before the scene check, so it is heard even when no dialog opens.
		AudioManager.Instance.PlayUI(sender, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
        if (Scene.CurScene != Scene.Type.TERRITORY)
        {
            return;
        }
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME);

	}

	public void OnClickUIOpen()
	{
	}
	
	public void OnClickPVP()
	{		
		string body = ValtaNix.NTextManager.Instance.GetText("Interface", 92);	

		// MovePVP is the message box's callback. It closes the menu and reserves a move to the
		// lobby stage.
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, MovePVP, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1568"), body);
	}

	void MovePVP(string userdata)
	{
		UITool.ClosePanel("Menu");
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
	}

	public void OnSearchTeamEnemy() 
	{
		
	}
}
