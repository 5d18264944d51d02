/*
 * Runs the territory extend-mode stage. Before the scene switch it closes every UI form, reopens
 * the loading panel and resets the territory map and object manager. On entry it queues seven
 * serial tasks that load the scene, set up the edit-mode form, build the buildings, refresh the
 * UI, clean memory and finish setup. Scene loading and building creation both poll
 * CTerritory.AllDataReceived once per frame, so nothing is built before the territory data has
 * arrived. The frame update then drives objects and several territory singletons. OnExit clears
 * the extend flag that LoadUI set and releases the moat manager.
 */
using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;
using System;

public class TerritoryExtendStage : AStage
{
	public TerritoryExtendStage()
	{
	}
	
	public override Scene.Type SceneType()
	{
		return Scene.Type.TERRITORY_EX;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Instance.CloseUIFormAll();
		UIFormManager.Instance.CloseUIForm<MainDlg>("yMainUI_New9");
	
		// 다시 로딩창을 띄우고, StopAsyncLoad()를 호출해준다.
		global::GlobalFunc.OpenLoadingPanel(false);

		// 죽은 유니트 보관하는 리스트 초기화
		global::NrTSingleton<TerritoryMap>.Instance.Initialize();

		// 이전 배틀 오브젝트 제거
		TObjectManager.Clear();

		NDebug.Log("TerritorExtendStage.OnPrepareSceneChange()");
	}
	
	public override void OnEnter()
	{
		// Every task below starts with yield return null, so each one does its work at least one
		// frame after it starts.
		StartTaskSerial(LoadScene());    		// 씬 로드.
		StartTaskSerial(PlayBGM());        		// BGM 재생.
		StartTaskSerial(LoadUI());       		// UI 로드.
		StartTaskSerial(LoadAllObject());    	// 모든 Unit Load
		StartTaskSerial(InitializeUI());        // UI들 InitUI() 호출, yield return null 사이에서 호출
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
	}

	public override void OnExit()
	{
		NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = false;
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
    }

	IEnumerator LoadScene()
	{
		yield return null;

		// 리소스 로드 전에 Type을 변경시켜서 리소스가 제대로 로드 되지 않았다.
		// 씬 로드가 끝나면 씬을 변경시켜 주는게 좋을듯!
		Scene.ChangeSceneType(SceneType());

		// 준비 될 때까지 대기.
		while (true)
		{
			// Polls once per frame until the territory data is in, because the map id used for the
			// ground-info lookup below comes from that data.
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived == true)
				break;
			
			yield return null;
		}

		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
		if (info == null)
		{
			// With no ground-info row for the map there is no scene name, so the task ends here
			// and no cell attributes or wall colliders are set.
			yield break;
		}
		
		string territoryName = string.Format(info.SCENE_NAME);
		TsLoaderManager.Instance.Load_Scene(territoryName);
		// Sync로딩 완료될때까지 대기
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log("LoadingLevel") ;
			yield return null;
		}
		// Cell attributes and wall colliders are handled only after SceneAsyncStart turns false,
		// once the loaded scene's objects can be found by name.
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryName);
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryName);
	}

	IEnumerator LoadUI()
	{
		yield return null;

		// Opens the edit-mode form and switches its children for extend mode. The building list,
		// move-all, exit and save buttons, select-move checkbox, label and background are shown.
		// The colour, level and HP-level confirms, the one-move button and the status checkbox are
		// hidden. Any child not found under the panel is skipped.
		EditModeDlg EditMode = UIFormManager.Instance.OpenUIForm<EditModeDlg>("EditMode_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UIPanel panel = EditMode.GetPanel();
		if (null != panel)
		{
			Transform trans = null;
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingColorConfirm");
			if (null != trans)
				trans.gameObject.SetActive(false);

			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingLevelConfirm");
			if (null != trans)
				trans.gameObject.SetActive(false);

			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingList");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_AllMove");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_Exit");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_OneMove");
			if (null != trans)
				trans.gameObject.SetActive(false);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_Save");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Checkbox_SelectMove");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Label");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Sprite_MainBG");
			if (null != trans)
				trans.gameObject.SetActive(true);

			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingHpLevelConfirm");
			if (null != trans)
				trans.gameObject.SetActive(false);

			trans = NkUtil.GetChild(panel.gameObject.transform, "Checkbox_SelectStatus");
			if (null != trans)
				trans.gameObject.SetActive(false);
		}

		// InitEditMode runs before IsExtendMode is set to true, and OnExit sets the flag back to
		// false.
		NrTSingleton<CTerritoryEdit>.Instance.InitEditMode();
		NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = true;
	}


	IEnumerator InitializeUI()
	{
		yield return null;

		// UI 초기화.
		NrTSingleton<CTerritory>.Instance.UpdateUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
	}

	IEnumerator LoadAllObject()
	{
		yield return null;

		// 준비 될 때까지 대기.
		while (true)
		{
			// Waits on the same AllDataReceived flag as LoadScene, because the buildings are
			// created from that data.
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived == true)
				break;
			
			yield return null;
		}

		// 모든 유닛 생성.
		NrTSingleton<CTerritory>.Instance.CreateAllBuildingObjectExtend();
		
		// 영지의 캠프 정보 초기화
		System.Collections.Generic.List<CTerritoryBuilding> camps = NrTSingleton<CTerritory>.Instance.GetCampBuildings(false, false, false, false);
		// A null camp list is replaced by an empty one, so the loop simply does nothing. Camp data
		// is cleared only after the buildings exist.
		foreach(CTerritoryBuilding camp in camps ?? new System.Collections.Generic.List<CTerritoryBuilding>())
		{
			camp.GetCampData().Clear();
		}

	}

	IEnumerator PlayBGM()
	{
		yield return null;

		NDebug.Log("PlayBGM");
	}

	IEnumerator LoadComplete()
	{
		yield return null;

		GlobalFunc.DeleteLoadingPanel();
		NrTSingleton<TerritoryWorker>.Instance.Initialize();
		// The camera is found by object name. If the object or its controller is missing, the
		// height of 130 is not applied.
		GameObject goCamera = GameObject.Find("Cam01_Default");
		if(null != goCamera)
		{
			MainCameraController mainCam = goCamera.GetComponent<MainCameraController>();
			if(null != mainCam)
			{
				mainCam.SetHeight(130.0f);
			}
		}
		
		GlobalFunc.ShowGMButton( NrTSingleton<CUser>.Instance.MasterLevel );

		// The moat list is rebuilt from scratch: it is cleared, filled with the objects of
		// buildings whose kind GameDef.IsMoat accepts, and then initialized. OnExit releases it.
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
