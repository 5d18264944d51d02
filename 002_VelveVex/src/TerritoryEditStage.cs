using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;

/// <summary>
/// Stage for the territory edit mode, entered from the main UI. It loads the map, the buildings
/// and the natural objects of the territory, opens the edit dialog in its own layout and starts
/// the edit mode of CTerritoryEdit. Unlike TerritoryExtendStage it keeps the camps as they are.
/// </summary>
public class TerritoryEditStage : AStage
{
	public TerritoryEditStage()
	{
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.TERRITORY_EDIT;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Instance.CloseUIFormAll();
		UIFormManager.Instance.CloseUIForm<MainDlg>("yMainUI_New9");

		global::GlobalFunc.OpenLoadingPanel(false);

		global::NrTSingleton<TerritoryMap>.Instance.Initialize();

		TObjectManager.Clear();

		NDebug.Log("TerritoryEditStage.OnPrepareSceneChange()");
	}

	public override void OnEnter()
	{
		// Serial order as in TerritoryExtendStage: LoadComplete builds the moat list from the
		// building objects that LoadAllObject creates.
		StartTaskSerial(LoadScene());
		StartTaskSerial(LoadUI());
		StartTaskSerial(LoadAllObject());
		StartTaskSerial(InitializeUI());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
	}

	public override void OnExit()
	{
		AC.Instance.ClearAll();
		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<TerritoryWorker>.Instance.Update();
		NrTSingleton<NpcGuide>.Instance.Update();
		// The save and exit confirmations are queued messages.
		NrTSingleton<MessageBox>.Instance.Update();
	}

	IEnumerator LoadScene()
	{
		yield return null;

		Scene.ChangeSceneType(SceneType());

		while (!NrTSingleton<CTerritory>.Instance.AllDataReceived)
		{
			yield return null;
		}

		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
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
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryName);
	}

	IEnumerator LoadUI()
	{
		yield return null;

		// The dialog keeps its own (edit) layout; only the extend stage hides controls.
		UIFormManager.Instance.OpenUIForm<EditModeDlg>("EditMode_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");

		NrTSingleton<CTerritoryEdit>.Instance.InitEditMode();
	}

	IEnumerator InitializeUI()
	{
		yield return null;

		NrTSingleton<CTerritory>.Instance.UpdateUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
	}

	IEnumerator LoadAllObject()
	{
		yield return null;

		while (!NrTSingleton<CTerritory>.Instance.AllDataReceived)
		{
			yield return null;
		}

		NrTSingleton<CTerritory>.Instance.CreateAllBuildingObject();
		NrTSingleton<CTerritory>.Instance.CreateAllNaturalObject();
	}

	IEnumerator LoadComplete()
	{
		yield return null;

		GlobalFunc.DeleteLoadingPanel();
		NrTSingleton<TerritoryWorker>.Instance.Initialize();

		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);

		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();
		System.Collections.Generic.List<CTerritoryBuilding> BuildingList = NrTSingleton<CTerritory>.Instance.buildingList;
		for (int i = 0; i < BuildingList.Count; ++i)
		{
			if (!GameDef.IsMoat(BuildingList[i].kind))
				continue;

			MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(BuildingList[i].buildingObj);
		}

		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
	}
}
