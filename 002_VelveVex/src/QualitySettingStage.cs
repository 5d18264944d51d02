/*
 * Swaps the graphics quality packs during a pass through the lobby scene, then returns to the
 * stage the player came from and saves the setting. OnPrepareSceneChange records the previous
 * scene. OnEnter queues unloading, the lobby scene load, memory cleaning, the pack load and
 * LoadComplete. Load hands CompeletePackLoad to QualityManager.ChangeLoad as its completion
 * callback, and LoadComplete polls the flag that callback sets before moving on.
 */
using System.Collections;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;

/// <summary>
/// 그래픽 품질 설정  팩 로드
/// </summary>
public class QualitySettingStage : Teldetec.Framework.Stage.AStage
{
    /// <summary>
    /// Set only by CompeletePackLoad.
    /// </summary>
    bool m_bLoadComplete = false;
    /// <summary>
    /// Recorded before the scene changes; LoadComplete uses it to pick where to return.
    /// </summary>
    Scene.Type m_PreSceneType;


    public QualitySettingStage()
	{
	}

    public override Scene.Type SceneType()
	{
		return Scene.Type.LOBBY;
	}

	public override void OnPrepareSceneChange()
	{
        UIFormManager.Instance.CloseUIFormAll();
        GlobalFunc.OpenLoadingPanel(false);

        TObjectManager.Clear();

        // 랭킹전시 로딩 까지 됐지만, 입장 버튼이 눌리지 않은 경우, 
        NrTSingleton<CPvproom>.Instance.BattleType = 0;

        // PVP 기다림 여부
        NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;

        m_PreSceneType = Scene.CurScene;
    }

    public override void OnEnter()
    {
        string[] filter = new string[]
        {
            "LoadingNew"
        };
        UIFormManager.Instance.DeleteAllForm(filter);

        NrTSingleton<PrefabControlSettings>.Instance.Clear();
        NrTSingleton<CountingNumeric>.Instance.Clear();

        // 유닛 캐시된거 다 날림
        TObjectManager.Clear_UnitCaching();

        StartTaskSerial(CommonStageProc.UnloadScene());

        // 로비 공통
        StartTaskSerial(LoadScene());

        StartTaskSerial(CommonStageProc.MemoryCleaning());

        StartTaskSerial(PlayBGM());

        StartTaskSerial(Load());

        // 에셋번들리소스 메모리 해제
        StartTaskSerial(CommonStageProc.MemoryCleaning());

		StartTaskSerial(LoadComplete());
	}

    protected override void OnUpdateAfterStagePrework()
    {
    }

    IEnumerator LoadScene()
    {
        yield return null;

        Scene.ChangeSceneType(SceneType());

        TsLoaderManager.Instance.Load_Scene("lobby");

        while (TsLoaderManager.Instance.SceneAsyncStart)
        {
            yield return null;
        }

        TsLoaderManager.Instance.SceneAsyncStart = false;
    }

    IEnumerator Load()
    {
        yield return null;

        MonoBehaviourSingleTon<QualityManager>.Instance.ChangeLoad(CompeletePackLoad);
    }

    IEnumerator PlayBGM()
    {
        yield return null;

        if (Scene.CurScene == Scene.Type.LOGIN)
		{
			AudioManager.Instance.PlayBGM("sound/bgm/ggt-title", false, false, TsLoadRequest.LoadType.Resources);
		}
    }

    IEnumerator LoadComplete()
    {
        yield return null;

        // Waits one frame at a time until the pack-load callback has fired.
        while (m_bLoadComplete == false)
        {
            yield return true;
        }

        GlobalFunc.DeleteLoadingPanel();

        // Territory returns to a new TerritoryStage and lobby to the lobby stage; any other
        // previous scene reserves no move, though the setting is still saved.
        switch (m_PreSceneType)
        {
            case Scene.Type.TERRITORY:
                Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
                break;
            case Scene.Type.LOBBY:
                Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
                break;
        }

        //*** 세팅 바로 저장
        NrTSingleton<GameSetting>.Instance.Save_QualitySetting();
    }
    
    /// <summary>
    /// LoadingHelper 의 Complete 이벤트 핸들러
    /// </summary>
    public void CompeletePackLoad()
    {
        m_bLoadComplete = true;
    }

    public override void OnExit()
    {
       
    }
}
