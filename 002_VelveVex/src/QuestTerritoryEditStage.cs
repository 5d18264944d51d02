using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;

/// <summary>
/// Stage for editing the building layout of a special-mission quest map. GS_QUEST_BUILD_POS_INFO_ACK
/// reserves it and fills CQuestTerritoryEdit in the same handler; the stage waits for that data,
/// loads the quest map, builds the quest's buildings and opens the edit dialog.
/// </summary>
public class QuestTerritoryEditStage : AStage
{
	// Quest map ids from 10000 up share the ground rows of the territory maps (as in
	// CTerritory.IsBuildOver): 10000 reads row 1.
	private const short QUEST_MAP_BASE = 10000;

	public QuestTerritoryEditStage()
	{
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.QUEST_EDIT;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Instance.CloseUIFormAll();
		UIFormManager.Instance.CloseUIForm<MainDlg>("yMainUI_New9");

		global::GlobalFunc.OpenLoadingPanel(false);

		global::NrTSingleton<TerritoryMap>.Instance.Initialize();

		TObjectManager.Clear();

		NDebug.Log("QuestTerritoryEditStage.OnPrepareSceneChange()");
	}

	public override void OnEnter()
	{
		StartTaskSerial(LoadScene());
		StartTaskSerial(LoadAllObject());
		StartTaskSerial(LoadUI());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
	}

	public override void OnExit()
	{
		AC.Instance.ClearAll();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
	}

	IEnumerator LoadScene()
	{
		yield return null;

		Scene.ChangeSceneType(SceneType());

		while (!NrTSingleton<CQuestTerritoryEdit>.Instance.AllDataReceived)
		{
			yield return null;
		}

		short key = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
		if (QUEST_MAP_BASE <= key)
		{
			key -= QUEST_MAP_BASE - 1;
		}
		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(key);
		if (info == null)
		{
			yield break;
		}

		string territoryName = string.Format(info.SCENE_NAME);
		TsLoaderManager.Instance.Load_Scene(territoryName);
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			yield return null;
		}
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryName);
	}

	IEnumerator LoadAllObject()
	{
		yield return null;

		foreach (CTerritoryBuilding building in NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuildingList().Values)
		{
			TBuildingObj buildingobj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, building.IDX, building.cell.X, building.cell.Y, building.kind, building.subkind, building.level, true, true, 1);
			if (buildingobj == null)
				continue;

			buildingobj.kind = building.kind;
			building.SetObject(buildingobj);
		}
	}

	IEnumerator LoadUI()
	{
		yield return null;

		UIFormManager.Instance.OpenUIForm<EditModeDlg>("EditMode_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	IEnumerator LoadComplete()
	{
		yield return null;

		GlobalFunc.DeleteLoadingPanel();
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
	}
}
