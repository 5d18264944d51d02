/*
 * Runs the visit-territory stage, driven by CVisitTerritory data rather than CTerritory.
 * OnPrepareSceneChange also resets the battle room before clearing the map and objects. OnEnter
 * sets CUser.IsVisit and queues eight serial tasks. Scene loading and object creation both poll
 * CVisitTerritory.AllDataReceived before they use its map and objects. OnExit clears the beacon
 * info, merchant UID and moats, then resets the visit flag.
 */
using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;
using System;

public class VisitTerritoryStage : AStage
{
	public VisitTerritoryStage()
	{
	}
	
	public override Scene.Type SceneType()
	{
		return Scene.Type.VISIT_TERRITORY;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Inst.CloseUIFormAll();

		// 다시 로딩창을 띄우고, StopAsyncLoad()를 호출해준다.
		GlobalFunc.OpenLoadingPanel(false);

		// 전투 리스트 리셋
		NrTSingleton<BattleRoom>.Instance.Initialize();

		// 죽은 유니트 보관하는 리스트 초기화
		NrTSingleton<TerritoryMap>.Instance.Initialize();

		// 이전 배틀 오브젝트 제거
		TObjectManager.Clear();
		

		NDebug.Log("VisitTerritoryStage.OnPrepareSceneChange()");
	}
	
	public override void OnEnter()
	{
		NrTSingleton<CUser>.Instance.IsVisit = true;
		
		StartTaskSerial(LoadScene());    		// 씬 로드.
		StartTaskSerial(PlayBGM());        		// BGM 재생.
		StartTaskSerial(LoadUI());       		// UI 로드.
		StartTaskSerial(LoadAllObject());    	// 모든 Unit Load
		StartTaskSerial(InitilizeUI());        // UI들 InitUI() 호출, yield return null 사이에서 호출
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
		StartTaskSerial(MakeInstantObjTest());
	}

	public override void OnExit()
	{
		NrTSingleton<CVisitTerritory>.Instance.DestroyBeaconInfo();

		MonoBehaviourSingleTon<TMerchantManager>.Instance.DelCurrentUID();
		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();

		NrTSingleton<CUser>.Instance.IsVisit = false;

		AC.Instance.ClearAll();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<CVisitTerritory>.Instance.Update();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<NpcGuide>.Instance.Update();
	}

	IEnumerator LoadScene()
	{
		yield return null;

		// 리소스 로드 전에 Type을 변경시켜서 리소스가 제대로 로드 되지 않았다.
		// 씬 로드가 끝나면 씬을 변경시켜 주는게 좋을듯!
		Scene.ChangeSceneType(SceneType());

		// SceneLoad
		while (true)
		{
			if (NrTSingleton<CVisitTerritory>.Instance.AllDataReceived == true)
				break;
			
			yield return null;
		}
		// Both the map id and the scene name come from the received visit data, so this lookup has
		// to follow the wait.
		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CVisitTerritory>.Instance.GetMapUniq());
		string territoryname = info.SCENE_NAME;
		TsLoaderManager.Instance.Load_Scene(territoryname);
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log("LoadingLevel") ;
			yield return null;
		}
		// Cell attributes go into TerritoryMap, and the wall colliders are handled through
		// CTerritory, even though the map id came from CVisitTerritory.
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryname);
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
		yield return null;

		// 월드 안개 꺼주기.
		if (FOWSystem.instance != null)
		{
			FOWSystem.instance.activateFog = false;
		}
	}

	IEnumerator LoadUI()
	{
		yield return null;

		MainDlg mainDlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if(null != mainDlg)
		{
			mainDlg.SetShowType(MainDlg.eShowType.VISIT_TERRITORY);
		}
		// The merchant check uses the UID held by CVisitTerritory, not the current user's UID.
		MonoBehaviourSingleTon<TMerchantManager>.Instance.CheckMerChant(NrTSingleton<CVisitTerritory>.Instance.UID);
	}


	IEnumerator InitilizeUI()
	{
		yield return null;

		// UI 초기화.
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
	}

	IEnumerator LoadAllObject()
	{
		yield return null;

		// 준비 될 때까지 대기.
		while (true)
		{
			// Waits on the same flag as LoadScene, because the buildings, units and beacons are
			// created from the visit data.
			if (NrTSingleton<CVisitTerritory>.Instance.AllDataReceived == true)
				break;

			yield return null;
		}

		// 모든 유닛 생성.
		NrTSingleton<CVisitTerritory>.Instance.CreateAllBuildingObject();
		NrTSingleton<CVisitTerritory>.Instance.CreateAllUnitObject();
		NrTSingleton<CVisitTerritory>.Instance.CreateBeaconUnitObject();
	}

	IEnumerator PlayBGM()
	{
		yield return null;

		AudioManager.Instance.StopAMB();
		AudioManager.Instance.PlayBGMSet("territory");
		AudioManager.Instance.PlayAMB(SceneType());
	}

	IEnumerator LoadComplete()
	{
		yield return null;

		GlobalFunc.DeleteLoadingPanel();
		GlobalFunc.ShowGMButton( NrTSingleton<CUser>.Instance.MasterLevel );

		// The moats here are the buildings returned by GetBuildings(49), with no IsMoat filter. A
		// null list leaves the cleared moat list empty when Initialize runs.
		System.Collections.Generic.List<CTerritoryBuilding> BuildingList = NrTSingleton<CVisitTerritory>.Instance.GetBuildings(49);
		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();
		if(null != BuildingList)
		{
			for( int i = 0; i < BuildingList.Count; i++)
			{
				MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(BuildingList[i].buildingObj);
			}
		}

		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
	}

	IEnumerator MakeInstantObjTest()
	{
		yield return null;
	}
}
