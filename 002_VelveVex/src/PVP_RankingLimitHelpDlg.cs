/*
 * Drives a PvP mode-select screen that is split into three nested controllers, each of which finds
 * its named root ("Top", "TopLeft", "Center") in its constructor. BindUIControls creates the
 * controllers, so it must run before BindUIEvents, Init and CloseProcess, which all dereference
 * them. Open blurs the lobby camera and sends a ping, and Close removes the blur and shows every
 * form again. OpenInitialize shows the attack cost and guard state once, and Update then refreshes
 * the guard and conquest cooldown timers at most once per second while the screen is active.
 */
using UnityEngine;

public class PVP_RankingLimitHelpDlg : UIForm
{
	/// <summary>
	/// Static name for this form.
	/// </summary>
	public static string UI_NAME = "pvp_ranking_limit";

	/// <summary>
	/// 최상단
	/// </summary>
	public class TopCtrl
	{
		public GameObject GO_Root;

		public TopCtrl(GameObject uiObject)
		{
			Transform trans_root = NkUtil.GetChildNoRecursive(uiObject.transform, "Top");
			GO_Root = trans_root.gameObject;
		}

		public void Initialize() { }
		public void Release() { }
	}

	/// <summary>
	/// 왼쪽 상단
	/// </summary>
	public class TopLeftCtrl
	{
		public GameObject GO_Root;

		public UIButtonEx Btn_Back;

		public TopLeftCtrl(GameObject uiObject)
		{
			Transform trans_root = NkUtil.GetChildNoRecursive(uiObject.transform, "TopLeft");
			GO_Root = trans_root.gameObject;

			UIForm.BindControl<UIButtonEx>(trans_root, ref Btn_Back, "Back");
		}

		public void Initialize() { }
		public void Release() { }
	}

	/// <summary>
	/// 중앙
	/// </summary>
	public class CenterCtrl
	{
		public GameObject GO_Root;

		public UIButtonEx Btn_FreeBattle;
		public UIButtonEx Btn_Story;
		public UIButtonEx Btn_Training;
		public UIButtonEx Btn_Conquest;
		public UIButtonEx Btn_Attack;

		public Transform Trans_Conquest;
		public UILabel Label_Conquest_CoolTime;

		public UILabel Label_Attack_Cost;
		public Transform Trans_Attack_Guard;
		public UILabel Label_Attack_Guard_Time;

		/// <summary>
		/// The labels and cooldown nodes are found beneath their buttons, so the buttons must be
		/// bound first.
		/// </summary>
		public CenterCtrl(GameObject uiObject)
		{
			Transform trans_root = NkUtil.GetChildNoRecursive(uiObject.transform, "Center");
			GO_Root = trans_root.gameObject;

			BindControl<UIButtonEx>(trans_root, ref Btn_FreeBattle, "FreeBattle");
			BindControl<UIButtonEx>(trans_root, ref Btn_Story, "Story");
			BindControl<UIButtonEx>(trans_root, ref Btn_Training, "Training");
			BindControl<UIButtonEx>(trans_root, ref Btn_Conquest, "Conquest");
			BindControl<UIButtonEx>(trans_root, ref Btn_Attack, "Attack");

			BindControl(Btn_Attack.transform, ref Label_Attack_Cost, "Label_ResourceNum");

			Trans_Conquest = NkUtil.GetChildNoRecursive(Btn_Conquest.transform, "CoolTimeInfo");
			BindControl(Btn_Conquest.transform, ref Label_Conquest_CoolTime, "Label_NextTime");

			Trans_Attack_Guard = NkUtil.GetChildNoRecursive(Btn_Attack.transform, "ProtectTime");
			BindControl<UILabel>(Trans_Attack_Guard, ref Label_Attack_Guard_Time, "Label_Title");
		}

		/// <summary>
		/// Shows or hides the "CoolTimeInfo" node under the conquest button.
		/// </summary>
		public void Active_ConquestCool(bool IsActive)
		{
			Trans_Conquest.gameObject.SetActive(IsActive);
		}

		public void Active_AttackGuard(bool IsActive)
		{
			Trans_Attack_Guard.gameObject.SetActive(IsActive);
		}

		public void Initialize() { }
		public void Release() { }
	}

	private TopCtrl topCtrl;
	private TopLeftCtrl topleftCtrl;
	private CenterCtrl centerCtrl;

	/// <summary>
	/// 갱신 간격 타임
	/// </summary>
	private float update_interval_time = 0;

	#region UIForm Method


	public override void Init()
	{
		topCtrl.Initialize();
		topleftCtrl.Initialize();
		centerCtrl.Initialize();
	}

	public override void CloseProcess()
	{
		topCtrl.Release();
		topleftCtrl.Release();
		topCtrl.Release();
	}

	/// <summary>
	/// Fills the static data once on open. It then stamps the refresh time, so the first timer
	/// refresh in Update waits about one second.
	/// </summary>
	public override void OpenInitialize()
	{
		base.OpenInitialize();

		show_data();

		update_interval_time = Time.realtimeSinceStartup;
	}

	#endregion

	#region UIForm binding and event Methods

	public override void BindUIControls()
	{
		topCtrl = new TopCtrl(UIObject);
		topleftCtrl = new TopLeftCtrl(UIObject);
		centerCtrl = new CenterCtrl(UIObject);
	}

	public override void BindUIEvents()
	{
		BindEvent(centerCtrl.Btn_FreeBattle, OnClick_FreeBattle);
		BindEvent(centerCtrl.Btn_Story, OnClick_Story);
		BindEvent(centerCtrl.Btn_Training, OnClick_Traning);
		BindEvent(centerCtrl.Btn_Conquest, OnClick_Conquest);
		BindEvent(centerCtrl.Btn_Attack, OnClick_Attack);

		// The back button just closes the form, which also undoes the camera blur.
		BindEvent(topleftCtrl.Btn_Back, OnClick_Close);
	}

	public override void Close()
	{
		base.Close();

		GlobalFunc.Lobby_SetCameraBlur(false);
		UIFormManager.Instance.ShowUIAllForm();
	}

	public override void Open()
	{
		base.Open();

		// The blur stays on until Close clears it.
		GlobalFunc.Lobby_SetCameraBlur(true);

		// A ping request is sent each time the form opens.
		NrTSingleton<PVP_PingManager>.Instance.Send_GS_PING_REQ();
	}
	#endregion

	//---------------------------------------------
	//UI 이벤트
	public void OnClick_Close()
	{
		Close();
	}

	public void OnClick_FreeBattle()
	{
		//자유대결 리스트로 가기
		UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", TsLoadRequest.LoadType.None);
	}

	public void OnClick_Story()
	{
		//스토리 모드 가기
		NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_RTS);
		UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME, TsLoadRequest.LoadType.None);
	}

	public void OnClick_Traning()
	{
		//훈련 모드 가기
		NrTSingleton<QuestManager>.Instance.onclick_story_map(QuestManager.eQuestType.QT_SIEGE);
	}

	/// <summary>
	/// While the conquest cooldown is still running, this routes to the cash start and returns
	/// without sound. Otherwise it starts conquest normally and plays the button sound.
	/// </summary>
	public void OnClick_Conquest()
	{
		//정복전 모드로 가기
		long lCoolTime = 0;
		NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref lCoolTime);
		if (lCoolTime > 0)
		{
			NrTSingleton<ConquestWorker>.Instance.onclick_conquest_cash_start();
			return;
		}

		NrTSingleton<ConquestWorker>.Instance.onclick_conquest_start();
		AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_CONQUEST_BUTTON", AudioManager.ePlayType.OVERLAP);
	}

	public void OnClick_Attack()
	{
		//침략전 모드로 가기
		NrTSingleton<CTerritory>.Instance.onclick_deployme();
	}


	//-----------------------------------
	public override void Update()
	{
		base.Update();

		// The timers are not refreshed while the form's object is inactive in the hierarchy.
		if (UIObject.activeInHierarchy == false)
			return;

		update_data();
	}

	private void show_data()
	{
		// The search cost row is keyed by palace level. A missing row logs an error and returns
		// before the guard indicator is set.
		NrSearchCostInfo searchInfo = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
		if (null == searchInfo)
		{
			Debug.LogError("[show_data] NrSearchCostInfo is null = " + NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
			return;
		}

		centerCtrl.Label_Attack_Cost.text = string.Format("{0:N0}", searchInfo.REQUIRERICE);

		NDebug.LogError("GuardTime : {0}", NrTSingleton<CTerritory>.Instance.GuardTime);

		//방어중인지 판단.
		bool IsGuard = NrTSingleton<CTerritory>.Instance.GuardTime > PublicMethod.GetServerCurTime();
		// Guard is active while GuardTime is later than the current server time.
		centerCtrl.Active_AttackGuard(IsGuard);
	}

	private void update_data()
	{
		// Throttles refreshes to one per second. For example, a stamp at 10.0 skips a call at 10.6
		// and lets a call at 11.0 through.
		if (System.Math.Abs(update_interval_time - Time.realtimeSinceStartup) < 1.0f)
			return;

		// After restamping, the guard label gets GuardTime minus server time on each refresh, even
		// when the guard node is hidden.
		update_interval_time = Time.realtimeSinceStartup;

		//방어 시간 적용
		centerCtrl.Label_Attack_Guard_Time.text =
			PublicMethod.ConvertTimeDigitString(NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.GetServerCurTime());

		// A remaining conquest cooldown above zero shows the cooldown node and its countdown text.
		long lCoolTime = 0;
		NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref lCoolTime);

		//정복전 쿨타임 판단.
		centerCtrl.Active_ConquestCool(lCoolTime > 0);
		centerCtrl.Label_Conquest_CoolTime.text = PublicMethod.ConvertTimeDigitString(lCoolTime);
	}
}
