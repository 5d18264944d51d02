/*
 * Runs the battle-defense scene. Before the switch it closes every UI form and resets the battle
 * room and the object manager. On entry it queues a fixed list of coroutine steps with
 * StartTaskSerial, each of which yields once before doing its work: scene change, UI, music,
 * offense reservation, buildings, UI setup, memory cleaning, completion and battle start. After
 * the stage prework, each frame updates the objects and a set of singleton managers. OnExit calls
 * TakeOffFrame, which pairs with the LimitFrame call in LoadComplete.
 */
using System.Collections;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

public class BattleDefenseStage : AStage
{
	public BattleDefenseStage()
	{
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.BATTLE_DEFENSE;
	}

	/// <summary>
	/// These resets happen before the scene changes, so the steps in OnEnter start from closed
	/// forms and a freshly initialized BattleRoom.
	/// </summary>
	public override void OnPrepareSceneChange()
	{
		UIFormManager.Instance.CloseUIFormAll();
		NrTSingleton<BattleRoom>.Instance.Initialize();
		TObjectManager.PrepareBattleDefenseStage();
	}

	public override void OnEnter()
	{
		StartTaskSerial(this.LoadScene());
		StartTaskSerial(this.LoadUI());
		StartTaskSerial(this.PlayBGM());
		StartTaskSerial(this.ReserveOffenseUnit());
		StartTaskSerial(this.CreateDefenseBuildingObject());
		StartTaskSerial(this.InitializeUI());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(this.LoadComplete());
		StartTaskSerial(this.StartBattle());
		NDebug.Log("OnEnter BattleDefenseStage");
	}

	public override void OnExit()
	{
		NDebug.Log("OnExit BattleDefenseStage");
		FrameLimitManager.Instance.TakeOffFrame();
		AC.Instance.ClearAll();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();

		NrTSingleton<BattleRoom>.Instance.Update();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<QuestManager>.Instance.Update();
		NrTSingleton<NpcGuide>.Instance.Update();
		NrTSingleton<BattleResultDlgManager>.Instance.Update();
	}

	private IEnumerator LoadScene()
	{
		yield return null;

		Teldetec.Framework.Stage.Scene.ChangeSceneType(SceneType());
	}

	private IEnumerator LoadUI()
	{
		yield return null;

		// The main form is put in defense-battle mode; if OpenUIForm returns null, the mode is
		// simply not set.
		MainDlg dlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9",TsLoadRequest.LoadType.None,"UI Root (2D)");
		if (null != dlg)
		{
			dlg.SetShowType(MainDlg.eShowType.DEFENSE_BATTLE);
		}
	}

	/// <summary>
	/// This step is queued after LoadUI and CreateDefenseBuildingObject, so the room UI and the
	/// resource display are set up once the main form is open and the buildings exist.
	/// </summary>
	private IEnumerator InitializeUI()
	{
		yield return null;

		NrTSingleton<BattleRoom>.Instance.InitializeUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		NDebug.Log("InitializeUI");
	}

	/// <summary>
	/// The step polls BattleRoom.IsReadyCreateObject on each resume until it is true, then reserves
	/// two offense groups. Outside the tutorial these are two fixed kinds with a count of 5 each;
	/// in the tutorial, the kinds and counts come from TutorialInfo. The list is passed to
	/// ReserveUnit for the Offense side.
	/// </summary>
	private IEnumerator ReserveOffenseUnit()
	{
		yield return null;

		while(true)
		{
			if (NrTSingleton<BattleRoom>.Instance.IsReadyCreateObject) break;
			yield return null;
		}

		List<ReserveUnitInfo> reserveunitinfo = new List<ReserveUnitInfo>();


		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
		{
			reserveunitinfo.Add(new ReserveUnitInfo(1004, 1, 5, null));
			reserveunitinfo.Add(new ReserveUnitInfo(1005, 1, 5, null));
		}
		else
		{
			int offenseUnitKind1 = NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitKind1;
			int offenseUnitNum1 = NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitNum1;
			int offenseUnitKind2 = NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitKind2;
			int offenseUnitNum2 = NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitNum2;

			reserveunitinfo.Add(new ReserveUnitInfo(offenseUnitKind1, 1, offenseUnitNum1, null));
			reserveunitinfo.Add(new ReserveUnitInfo(offenseUnitKind2, 1, offenseUnitNum2, null));
		}

		NrTSingleton<BattleRoom>.Instance.ReserveUnit(BattleRoom.eAlly.Offense, reserveunitinfo);
	}

	/// <summary>
	/// The defense buildings are created before InitLootResource is called.
	/// </summary>
	private IEnumerator CreateDefenseBuildingObject()
	{
		yield return null;

		NrTSingleton<BattleRoom>.Instance.CreateDefenseBuildingObject();
		NrTSingleton<BattleRoom>.Instance.InitLootResource();
	}

	private IEnumerator StartBattle()
	{
		yield return null;

		NDebug.Log("StartBattle");
	}

	/// <summary>
	/// The tutorial step starts with an empty argument, and the GM button follows the user's master
	/// level before the frame limit is applied.
	/// </summary>
	private IEnumerator LoadComplete()
	{
		yield return null;
		
		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);

		GlobalFunc.ShowGMButton( NrTSingleton<CUser>.Instance.MasterLevel );

		FrameLimitManager.Instance.LimitFrame();
	}
	#region PlayBGM
	private IEnumerator PlayBGM()
	{
		yield return null;
		AudioManager.Instance.PlayBGMSet("siege_battle", false);
		AudioManager.Instance.PlayAMB(SceneType());
	}
	#endregion

	private IEnumerator LoadTestBattle()
	{
		yield return null;
	}
}
