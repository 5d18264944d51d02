/*
 * Runs the lobby screen as a small state machine: tapping a lobby object or a button picks a
 * dialog state, tweens the camera to that state's pose from a table, and opens the matching dialog
 * once the tween finishes. Closing goes through CloseOtherDlg, which returns the camera to the
 * pose saved when the dialog opened, then reopens the main dialog and goes back to Idle. The
 * single live instance is kept in a static field so other code can reach it through LOBBY.
 * SetLobbyCamera must run before any method that moves the camera, plays sounds or sets blur.
 * Update also checks roulette timers twice a second and notifies the server when one is due.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using BaseTable;

public class Lobby
{
	/// <summary>
	/// Set by the constructor and cleared by Release, so LOBBY returns null before a lobby is built
	/// and after it is released.
	/// </summary>
	private static Lobby stlobby = null;

	public enum eLobbyState
	{
		Idle,
		OpenCastle,
		OpenStrategy,
		OpenBattleRecord,
		OpenGuild,
		OpenGeneralInfo,
		CloseDlg,
		/// <summary>
		/// Shares Idle's value, so any state check against Idle also matches Lobby.
		/// </summary>
		Lobby = Idle	// the camera controller's name for the idle lobby
	}

	/// <summary>
	/// Holds camera poses for the five Open* states only; Idle and CloseDlg have no entry, so
	/// objPosition[lobbyState] may only be read while an Open* state is set.
	/// </summary>
	private Dictionary<eLobbyState, PosData> objPosition;
	private GameObject lobbyTable;
	private GameObject lobbyFlag;
	private GameObject lobbyRecrd;
	private LobbyCameraController lobbyCamera;
	private LobbyObj lobbyObj;

	private eLobbyState lobbyState;
	/// <summary>
	/// True from the start of any camera tween until CameraEffectComplete runs in the lobby scene.
	/// </summary>
	private bool m_bIsNowNove;
	/// <summary>
	/// Camera pose taken when a dialog opens from the lobby, used by CameraEffectForCloseDlg to
	/// return; a zero position also marks that no dialog zoom is active (see IsLobbyCamEffect).
	/// </summary>
	private Vector3 lastCamPos;
	private Vector3 lastCamRot;

	/// <summary>
	/// Slot of the tapped general, -1 when none matched; read by CameraEffectComplete after the
	/// tween.
	/// </summary>
	private int openGeneralSlot = -1;
	private GameObject generalSelectEffect;

	/// <summary>
	/// Time.time before which taps on a general are ignored.
	/// </summary>
	private float lastRandomGeneralAnimationTime;
	/// <summary>
	/// Index into the animation array of the last random pick, so the same one is not played twice
	/// in a row.
	/// </summary>
	private int lastRandomGeneralAnimation;

	/// <summary>
	/// Time.realtimeSinceStartup before which RouletteCheck skips its work.
	/// </summary>
	private float lastRouletteCheck;

	struct PosData
	{
		public PosData(Vector3 pos, Vector3 rot)
		{
			position = pos;
			rotation = rot;
		}
		public Vector3 position;
		public Vector3 rotation;
	}

	public Lobby()
	{
		// Registers this instance as the static lobby before anything else, so LOBBY works during
		// the rest of construction.
		stlobby = this;

		objPosition = new Dictionary<eLobbyState, PosData>();
		// Copies position and rotation of each camera table entry into objPosition; Add throws if
		// a state is added twice.
		Vector3 tem = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Realm].CameraPos;
		Vector3 temRot = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Realm].CameraRot;
		objPosition.Add(eLobbyState.OpenCastle, new PosData(tem, temRot));

		tem = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Strategy].CameraPos;
		temRot = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Strategy].CameraRot;
		objPosition.Add(eLobbyState.OpenStrategy, new PosData(tem, temRot));

		tem = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Record].CameraPos;
		temRot = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Record].CameraRot;
		objPosition.Add(eLobbyState.OpenBattleRecord, new PosData(tem, temRot));

		tem = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Guild].CameraPos;
		temRot = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.Guild].CameraRot;
		objPosition.Add(eLobbyState.OpenGuild, new PosData(tem, temRot));

		tem = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.GeneralInfo].CameraPos;
		temRot = NrTSingleton<TableLobbyConstant>.Instance.CameraTable[TableLobbyConstant.eCamera.GeneralInfo].CameraRot;
		objPosition.Add(eLobbyState.OpenGeneralInfo, new PosData(tem, temRot));

		lobbyObj = new LobbyObj();

        FiveRocksEventManager fm = MonoBehaviourSingleTon<FiveRocksEventManager>.Instance;
        fm.Placement("MainLobby", false);
	}

	public static Lobby LOBBY {
		get {
			return stlobby;
		}
	}

	/// <summary>
	/// Must run after construction; the tutorial setting is applied before the nickname step so
	/// that step sees the tutorial state.
	/// </summary>
	public void Initialize()
	{
		lobbyObj.Initialize();
		lobbyObj.GeneralSetting();

		// 튜토리얼 설정
		NrTSingleton<LobbyTutorial>.Instance.Setting();
		// 닉네임 설정 처리. 일단 처리후 최고 우선 순위 순서대로 진행
		NrTSingleton<LobbyTutorial>.Instance.Step_NickName();
	}

	public void InitGeneral()
	{
		lobbyObj.GeneralSetting();
	}

	public void Release()
	{
		stlobby = null;
		lobbyObj.Release();
	}

	public void Update()
	{
		RouletteCheck();
	}

	public eLobbyState GetLobbyState()
	{
		return lobbyState;
	}

	public void SetLobbyState(eLobbyState state)
	{
		lobbyState = state;
	}

	// LobbyCameraController 컨트롤러 얻어오기
	public LobbyCameraController GetLobbyCamera()
	{
		return lobbyCamera;
	}

	// Blur
	public void SetCameraBlur( bool active )
	{
		if ( null == lobbyCamera )
			return ;

		lobbyCamera.SetBlur(active);
	}

	// LobbyCameraController 컨트롤러 셋팅
	public void SetLobbyCamera(LobbyCameraController _lobbyCamera)
	{
		lobbyCamera = _lobbyCamera;
		lobbyObj.SetLobbyCamera(lobbyCamera);
		lobbyObj.HeadupSetting();
	}

	// 로비 관련 튜토리얼 대상 GeneralObj를 별도로 처리
	public void GeneralSettingForLobbyTutorial(Dictionary<string, GameObject> objDic)
	{
		lobbyObj.GeneralSettingForLobbyTutorial(objDic);
	}

	// 오브젝트 선택시 해당 처리 진행 다이얼 로그창 여는거나 기타 처리
	public void SelectLobbyObject(GameObject target)
	{
		// 튜토리얼 처리
		if (NrTSingleton<LobbyTutorial>.Instance.IsOnlyClickObj(target))
			return;

		if (lobbyState == eLobbyState.Idle)
		{
			OpenObjOtherDlg(target.name, target);
		}
		else if (lobbyState == eLobbyState.OpenGeneralInfo)
		{
			RandomGeneralAnimation(target);
		}
	}

	// 오브젝트 선택시 해당 이름의 다이얼로그 오픈
	public void OpenObjOtherDlg(string objName, GameObject target)
	{
		if (lobbyState != eLobbyState.Idle)
			return;

		// 키값 찾기
		if (target != null)
			objName = target.name;

		// Each table or building entry checks that the tutorial allows the object, sets the dialog
		// state and starts a 0.7 second camera move; if the tutorial blocks it, the state stays
		// Idle.
		if (objName == eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableCastle))
		{
			if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.TableCastle))
				return;

			lobbyState = eLobbyState.OpenCastle;
			OpenDlgForCam(0.7f);
		}
		else if (objName == eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.TableStrategy))
		{
			if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.TableStrategy))
				return;

			lobbyState = eLobbyState.OpenStrategy;
			OpenDlgForCam(0.7f);
		}
		else if (objName == eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyGuild))
		{
			if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.LobbyGuild))
				return;

			lobbyState = eLobbyState.OpenGuild;
			OpenDlgForCam(0.7f);
		}
		else if (objName == eString.Get<LobbyObj.eStrObj>(LobbyObj.eStrObj.LobbyRecord))
		{
			if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.LobbyRecord))
				return;

			lobbyState = eLobbyState.OpenBattleRecord;
			OpenDlgForCam(0.7f);;
		}
		else if (objName.ToLower().Contains("general") && target != null)
		{
			openGeneralSlot = -1;		// -1인 상태에서 튜토리얼이 다시 설정될 수도 있다.

			// Slot 0 is gated by General007 and slots 1 to 6 by General001 to General006; if no
			// slot matches, the state still becomes OpenGeneralInfo with openGeneralSlot -1, and
			// OpenGeneralInfoDlg then logs and returns.
			if (lobbyObj.GetGeneralObj(0).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General007))
					return;

				openGeneralSlot = 0;
			}
			else if (lobbyObj.GetGeneralObj(1) != null && lobbyObj.GetGeneralObj(1).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General001))
					return;

				openGeneralSlot = 1;
			}
			else if (lobbyObj.GetGeneralObj(2) != null && lobbyObj.GetGeneralObj(2).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General002))
					return;

				openGeneralSlot = 2;
			}
			else if (lobbyObj.GetGeneralObj(3) != null && lobbyObj.GetGeneralObj(3).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General003))
					return;

				openGeneralSlot = 3;
			}
			else if (lobbyObj.GetGeneralObj(4) != null && lobbyObj.GetGeneralObj(4).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General004))
					return;
				
				openGeneralSlot = 4;
			}
			else if (lobbyObj.GetGeneralObj(5) != null && lobbyObj.GetGeneralObj(5).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General005))
					return;
				
				openGeneralSlot = 5;
			}
			else if (lobbyObj.GetGeneralObj(6) != null && lobbyObj.GetGeneralObj(6).baseGO == target)
			{
				if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.General006))
					return;
				
				openGeneralSlot = 6;
			}

			lobbyState = eLobbyState.OpenGeneralInfo;

			lobbyObj.ShowLobbyObj(LobbyObj.eStrObj.Table, false);
			// 장수확인창을 띄울때는 카메라 움직임이 있는 느낌을 제거한다.
			OpenDlgForCam(0f);
		}
		else
		{
			return;
		}
	}

	// 오브젝트 선택으로 다이얼 로그창 열때 공통 처리 (사라지는 연출 처리)
	public void OpenDlgForCam(float camTime)
	{
		// 메인 다이얼로그 닫기
		UIFormManager.Instance.CloseUIForm<LobbyMainDlg>(string.Empty);
		
		// lobbyState must already be an Open* state here, because Idle and CloseDlg have no pose
		// entry.
		PosData posData = objPosition[lobbyState];
		CameraEffectForOpenDlg(posData.position, posData.rotation, camTime);
	}

	// UIButton, UIForm 등으로 다이얼 로그창 열기
	public void OpenNextDlg(eLobbyState openState)
	{
		if (lobbyState == openState)
			return;

		lobbyState = openState;
		PosData posData = objPosition[lobbyState];
		CameraEffectForNextDlg(posData.position, posData.rotation, 0.4f);

		if ( openState == eLobbyState.OpenCastle )
			AudioManager.Instance.PlaySFX( lobbyCamera.gameObject, "etc/ui_sfx_page_left", true, AudioManager.ePlayType.OVERLAP );
		else if ( openState == eLobbyState.OpenStrategy )
			AudioManager.Instance.PlaySFX( lobbyCamera.gameObject, "etc/ui_sfx_page_right", true, AudioManager.ePlayType.OVERLAP );
	}

	// 다이얼로그 닫기 예약
	public void CloseOtherDlg()
	{
		if (lobbyState == eLobbyState.CloseDlg)
			return ;

		// lobbyState 클래스 내에서 값 변경 금지(돌아오면 꼬인다.)
		lobbyState = eLobbyState.CloseDlg;

		// Blur
		lobbyCamera.SetBlur(false);

		// 원래 보여야 했던 로비 오브젝트 보여주기
		lobbyObj.ShowLobbyObj(LobbyObj.eStrObj.Table, true);
		// 로비 튜토리얼에서 장수를 동적으로 바꾼 경우를 원복 시키는 기능
		lobbyObj.SelectGeneralSettingClear();

		// rim색깔 원복
		lobbyObj.SetGeneralRimColor(0);

		// 장수 선택 이펙트 제거
		if (generalSelectEffect != null)
		{
			// Removes the selection effect made in OpenGeneralInfoDlgComplete; the field keeps its
			// reference afterwards.
			InstantObjectManager.Remove("prefabs/effects/eff_grid_lobbyselect", generalSelectEffect);
		}

		// Sets off the return tween, whose completion in the CloseDlg state reopens the main
		// dialog and sets Idle.
		CameraEffectForCloseDlg();
	}

	/// <summary>
	/// Resets to Idle without any tween: closes every form, reopens the main dialog, resets the
	/// camera, and clears the saved pose so IsLobbyCamEffect reports false.
	/// </summary>
	public void InitLobbyData()
	{
		SetLobbyState(eLobbyState.Idle);

		// 모든 다이얼로그 창 닫기
		UIFormManager.Instance.CloseUIFormAll();
		// 메인 다이얼로그는 오픈 상태로
		UIFormManager.Instance.OpenUIForm<LobbyMainDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		// 카메라 위치도 이동
		lobbyCamera.InitLobbyCamera();

		lastCamPos = lastCamRot = Vector3.zero;
	}

	public bool IsNowCameraMove()
	{
		return m_bIsNowNove;
	}

	// 요청받은 값으로 카메라 세팅
	public void CameraEffectForOpenDlg(Vector3 camPos, Vector3 camRot, float camTime)
	{
		m_bIsNowNove = true;

		AudioManager.Instance.PlaySFX( lobbyCamera.gameObject, "etc/ui_sfx_camera_in", true, AudioManager.ePlayType.OVERLAP );

		lastCamPos = lobbyCamera.transform.position;
		lastCamRot = lobbyCamera.transform.eulerAngles;

		iTween.RotateTo(lobbyCamera.gameObject, camRot, camTime);
		Hashtable hash = new Hashtable();
		hash.Add( "time", camTime );
		hash.Add( "easetype", iTween.EaseType.easeOutExpo );
		hash.Add( "position", camPos );
		hash.Add( "onComplete", "CameraEffectComplete" );
		// iTween calls the onComplete method by name on the tweened camera GameObject when the
		// move ends; the rotation tween has no callback, so only the move signals completion.
		iTween.MoveTo(lobbyCamera.gameObject, hash);
	}

	// 요청받은 값으로 카메라 세팅
	public void CameraEffectForNextDlg(Vector3 camPos, Vector3 camRot, float camTime)
	{
		m_bIsNowNove = true;
		
		iTween.RotateTo(lobbyCamera.gameObject, camRot, camTime);
		Hashtable hash = new Hashtable();
		hash.Add( "time", camTime );
		hash.Add( "easetype", iTween.EaseType.easeOutExpo );
		hash.Add( "position", camPos );
		hash.Add( "onComplete", "CameraEffectComplete" );
		iTween.MoveTo(lobbyCamera.gameObject, hash);
	}

	// 다이얼 로그 창 열때 카메라 위치에서 리턴
	public void CameraEffectForCloseDlg()
	{
		m_bIsNowNove = true;

		AudioManager.Instance.PlaySFX( lobbyCamera.gameObject, "etc/ui_sfx_camera_out", true, AudioManager.ePlayType.OVERLAP );

		// 원위치 설정으로 리턴
		iTween.RotateTo(lobbyCamera.gameObject, lastCamRot, 0.8f);
		Hashtable hash = new Hashtable();
		hash.Add( "time", 0.8f );
		hash.Add( "easetype", iTween.EaseType.easeOutExpo );
		hash.Add( "position", lastCamPos );
		hash.Add( "onComplete", "CameraEffectComplete" );
		iTween.MoveTo(lobbyCamera.gameObject, hash);

		// Cleared right after the tween starts; the tween has already been given the old values.
		lastCamPos = lastCamRot = Vector3.zero;
	}

	// 카메라 이동 시간 이후 출력되어야 하는 다이얼로그 출력
	public void CameraEffectComplete()
	{
		// Does nothing while another scene is current or a scene change is pending; m_bIsNowNove
		// then stays true.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LOBBY || Teldetec.Framework.Stage.Scene.ResScene != Teldetec.Framework.Stage.Scene.Type.NONE)
			return;

		m_bIsNowNove = false;

		if (lobbyState == eLobbyState.OpenCastle)
		{
			UIFormManager.Instance.OpenUIForm<LobbyCastleDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
			lobbyCamera.SetBlur(true);
		}
		else if (lobbyState == eLobbyState.OpenStrategy)
		{
			UIFormManager.Instance.OpenUIForm<LobbyStrategyDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
			lobbyCamera.SetBlur(true);
		}
		else if (lobbyState == eLobbyState.OpenGuild)
		{
			OpenGuildDlg();
			lobbyCamera.SetBlur(true);
		}
		else if (lobbyState == eLobbyState.OpenBattleRecord)
		{
			OpenBattleRecordDlg();
			lobbyCamera.SetBlur(true);
		}
		else if (lobbyState == eLobbyState.OpenGeneralInfo)
		{
			OpenGeneralInfoDlg(openGeneralSlot);
		}
		else if (lobbyState == eLobbyState.CloseDlg)
		{
			// 메인 다이얼로그 오픈
			UIFormManager.Instance.OpenUIForm<LobbyMainDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
			// Only here does the close path return to Idle, so taps stay blocked until the return
			// tween finishes.
			lobbyState = eLobbyState.Idle;
		}
	}

	// 항구로 이동 처리
	public void MoveCastle()
	{
		// 이동 패킷 전송
		GS_MOVE_SCENE_POS_NFY movePacket = new GS_MOVE_SCENE_POS_NFY();
		movePacket.ScenePos = (int)Define.eMoveScenePos.TOWN;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, movePacket);
		
		//  씬 이동
		StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	// 장수 상세정보 창(Half)를 요청
	public void OpenGeneralInfoDlg(int generalSlot)
	{
		// openGeneralSlot is -1 when the tapped object matched no slot; such calls are logged and
		// dropped.
		if (generalSlot < 0)
		{
			NDebug.LogError("[OpenGeneralInfoDlg] generalSlot : " + generalSlot);
			return ;
		}

		// 창이 열리기 전 카메라 애니메이션 소요 시간
		float waitTime = 0;
		NrSiegeConstant tempConst = TableSiegeConstant.Instance.Get("GENERAL_UIOPEN_DELAYTIME");
		if (tempConst != null)
		{
			// The table value is read but set back to 0 below, so the dialog opens without delay
			// in the lobby.
			waitTime = tempConst.PARAM[0];
		}
		// 로비에서는 시간을 주지 않도록 한다.
		waitTime = 0;

		TUnitObj selectObj = lobbyObj.GetGeneralObj(generalSlot);
		if (selectObj != null)
		{
			selectObj.PlayAnimation(GameDef.eAni.Move);

			NrPvpUnitBasicInfo unitBasicInfo = TablePvpUnitBasicInfo.Instance.Get(selectObj.kind);
			string lobbySoundStay = unitBasicInfo.m_strLobbySoundStay;
			// Sound fields use empty or "0" for no sound.
			if (lobbySoundStay != string.Empty && lobbySoundStay != "0")
			{
				AudioManager.Instance.PlaySFX(lobbyCamera.gameObject, lobbySoundStay, true, AudioManager.ePlayType.OVERLAP);
			}
		}

		// Sets every general's rim to 0 first, then the selected one to 1, so only one is
		// highlighted.
		lobbyObj.SetGeneralRimColor(0);
		lobbyObj.SetGeneralRimColor(generalSlot, 1);

		SetSelectGeneralPos(generalSlot);

		// A table ID of -1 means the slot holds no general; the general is still highlighted and
		// moved but no dialog opens.
		int generalTableID = CUser.Instance.UserGeneralTableSlot[generalSlot];
		if (generalTableID == -1)
			return;

		// The ID is boxed as the callback argument and unboxed in OpenGeneralInfoDlgComplete.
		GlobalFunc.WaitFunc(waitTime, new WaitTimerFunc.TimerCallBackFunc(OpenGeneralInfoDlgComplete), generalTableID);
	}

	private void OpenGeneralInfoDlgComplete(object target)
	{
		int generalTableID = (int)target;

		GeneralInfoHalfDlg generalInfo = UIFormManager.Instance.OpenUIForm<GeneralInfoHalfDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		// Closing the half dialog runs CloseOtherDlg, which returns the camera and clears the
		// selection.
		generalInfo.callBackCloseEvent = CloseOtherDlg;
		// 선택된 장수로 열때 파라메터를 넣어주는데 로비에서는 제일 앞에 있는 장수를 강제로 지정 시켜주는 경우가 있음
		if (generalTableID > 0)
			generalInfo.SelectGeneral(generalTableID, false);

		Vector3 objPos = lobbyObj.GetSelectGeneralDmPos();
		generalSelectEffect = InstantObjectManager.Make("prefabs/effects/eff_grid_lobbyselect", objPos, -1f, null);
	}

	// 길드 UI창을 요청
	public void OpenGuildDlg()
	{
		// Called from CameraEffectComplete once the guild camera tween ends.
		GuildDlg.sortLeaguePoint(true); // 로비에서 처리
		GuildDlg guildDlg = UIFormManager.Instance.OpenUIForm<GuildDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		guildDlg.callBackCloseEvent = CloseOtherDlg;
	}

	// 대전상황 UI창을 요청
	public void OpenBattleRecordDlg()
	{
		New_BattleRecordDlg battleRecordDlg = UIFormManager.Instance.OpenUIForm<New_BattleRecordDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		battleRecordDlg.callBackCloseEvent = CloseOtherDlg;
	}

	// LobbyCameraController의 값을 변경함
	public void SetCameraDrag(bool enable)
	{
		lobbyCamera.SetCameraDrag(enable);
	}

	// 해당 장수 오브젝트 매니저에 값을 전달함
	public void SetSelectGeneralPos(int generalSlot)
	{
		lobbyObj.SelectGeneralSetting(generalSlot);
	}

	// 해당 장수 오브젝트 매니저에 값을 전달함
	public void SetSelectListGeneralPos(int generalKind)
	{
		lobbyObj.SelectListGeneralSetting(generalKind);
	}

	// GeneralInfoHalfDlg에서 애니메이션과 함께 나오는 이펙트
	public void LobbySelectGeneralEffect(string effect)
	{
		TUnitObj selectObj = lobbyObj.GetSelectGeneralObj();
		if (selectObj == null)
		{
			NDebug.LogError("[LobbySelectGeneralEffect] 선택된 장수 오브젝트가 없습니다.");
			return ;
		}

		InstantObjectManager.Make(effect, selectObj.Pos, 10f, selectObj.baseGO);

		TUnitObj tempObj = lobbyObj.GetTempGeneralObj();
		if (tempObj != null)
		{
			InstantObjectManager.Make(effect, tempObj.Pos, 10f, tempObj.baseGO);
		}
	}

	public void GeneralPlayAnimation(int slotNum, GameDef.eAni animation, bool force)
	{
		lobbyObj.GeneralPlayAnimation(slotNum, animation, force);
	}

	public void GeneralTempPlayAnimation(GameDef.eAni animation, bool force)
	{
		lobbyObj.GeneralTempPlayAnimation(animation, force);
	}

	public void RotateGeneral(float rotateDelta)
	{
		lobbyObj.RotateGeneral(rotateDelta);
	}

	public void RotateGeneral(int slotNum, float rotateDelta)
	{
		lobbyObj.RotateGeneral(slotNum, rotateDelta);
	}

	
	// 장수확인창에서 장수를 터치하면 랜덤으로 애니메이션 재생
	public void RandomGeneralAnimation(GameObject target)
	{
		// 일정 시간 이내면 재생하지 않는다.
		if (lastRandomGeneralAnimationTime > Time.time)
			return ;

		lastRandomGeneralAnimationTime = Time.time + 0.5f;
		
		int generalSlot = lobbyObj.GetGeneralSlot(target);
		GameDef.eAni[] aniArray = { GameDef.eAni.Ani01, GameDef.eAni.Skill01, GameDef.eAni.Skill02, GameDef.eAni.Ani02, GameDef.eAni.Move };
		int randIndex = Random.Range(0, aniArray.Length);
		// Moves a repeat to the next index, wrapping round: a repeat of 4 becomes (4 + 1) % 5 = 0.
		// The field starts at 0, so the first pick can never be Ani01.
		if (randIndex == lastRandomGeneralAnimation)
			randIndex = (randIndex + 1) % aniArray.Length;	// 동일한 값이 재생되지 않도록
		lastRandomGeneralAnimation = randIndex;


		// 장수 이름으로 값을 찾아내서 실행한다.
		string[] nameSplit = target.name.Split('_');
		// The name must start with an integer kind before the first underscore, for example
		// "1007_x" gives 1007; int.Parse throws otherwise.
		int generalKind = int.Parse(nameSplit[0]);
		NrPvpUnitBasicInfo unitBasicInfo = TablePvpUnitBasicInfo.Instance.Get(generalKind);
		string lobbySoundCasting = string.Empty;
		string lobbySoundAttack = string.Empty;
		string lobbySoundVoice = string.Empty;
		// Skill01 plays attack and voice sounds, Skill02 the casting sound and Move the stay sound
		// (held in the casting variable); Ani01 and Ani02 play none.
		if (aniArray[randIndex] == GameDef.eAni.Skill01)
		{
			lobbySoundAttack = unitBasicInfo.m_strLobbySoundAttack;
			lobbySoundVoice = unitBasicInfo.m_strLobbySoundVoice;
		}
		else if (aniArray[randIndex] == GameDef.eAni.Skill02)
		{
			lobbySoundCasting = unitBasicInfo.m_strLobbySoundCasting;
		}
		else if (aniArray[randIndex] == GameDef.eAni.Move)
		{
			lobbySoundCasting = unitBasicInfo.m_strLobbySoundStay;
		}

		if (lobbySoundCasting != string.Empty && lobbySoundCasting != "0")
		{
			AudioManager.Instance.PlaySFX(lobbyCamera.gameObject, lobbySoundCasting, true, AudioManager.ePlayType.OVERLAP);
		}
		if (lobbySoundAttack != string.Empty && lobbySoundAttack != "0")
		{
			AudioManager.Instance.PlaySFX(lobbyCamera.gameObject, lobbySoundAttack, true, AudioManager.ePlayType.OVERLAP);
		}
		if (lobbySoundVoice != string.Empty && lobbySoundVoice != "0")
		{
			AudioManager.Instance.PlaySFX(lobbyCamera.gameObject, lobbySoundVoice, true, AudioManager.ePlayType.OVERLAP);
		}

		// A negative slot means the target is not one of the slot generals, so the temporary
		// general is animated instead.
		if (generalSlot >= 0)
			GeneralPlayAnimation(generalSlot, aniArray[randIndex], false);
		else
			GeneralTempPlayAnimation(aniArray[randIndex], false);
	}

	/// <summary>
	/// True between opening a dialog from the lobby and starting its close tween or InitLobbyData,
	/// because both clear lastCamPos.
	/// </summary>
	public bool IsLobbyCamEffect()
	{
		return (lastCamPos != Vector3.zero);
	}

	/// <summary>
	/// Throttled to once every 0.5 seconds of real time, which keeps running when Time.timeScale is
	/// changed; both roulette types can send a notice in the same check.
	/// </summary>
	private void RouletteCheck()
	{
		if (lastRouletteCheck > Time.realtimeSinceStartup)
			return;

		lastRouletteCheck = Time.realtimeSinceStartup + 0.5f;

		if (CUser.Instance.roulette_Normal.CheckRouletteTime())
		{
			// 일반 스핀 종료 0일때만 패킷을 보낸다.
			GS_ROULETTE_CHECK_NFY txPacket = new GS_ROULETTE_CHECK_NFY();
			// Type 0 is sent for the normal roulette and type 1 for the special one, each with the
			// user's UID.
			txPacket.type = 0;
			txPacket.uid = CUser.Instance.UID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ROULETTE_CHECK_NFY, txPacket);
		}

		if (CUser.Instance.roulette_Special.CheckRouletteTime())
		{
			// 특별 스핀 가능
			GS_ROULETTE_CHECK_NFY txPacket = new GS_ROULETTE_CHECK_NFY();
			txPacket.type = 1;
			txPacket.uid = CUser.Instance.UID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ROULETTE_CHECK_NFY, txPacket);
		}
	}
}
