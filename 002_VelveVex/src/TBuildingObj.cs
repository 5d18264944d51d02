using UnityEngine;

/// <summary>
/// A building on the territory or battle scene. Besides what every object has (TBaseObj), it
/// keeps its state in a battle (eBuildingState), whether it is selected, and shows what the
/// building is doing: the parts of its prefab (build-up scaffold, upgrade and workers, effects,
/// the grid under it, the confirm buttons) are switched on and off by name, and the head-ups over
/// it (work time, camp capacity, collected resources, level) come from the HeadUpManager.
/// </summary>
public class TBuildingObj : TBaseObj
{
	public enum eBuildingState
	{
		BS_NONE,
		BS_BUILDUP,
		BS_TECH,
		BS_CREATE_UNIT,
		BS_REMOVE
	}

	private const int PALACE_KIND = 15;

	private const string HEADUP_WORK = "Building/build_ing_gauge_Etc2";
	private const string HEADUP_LEVEL = "building/building_headuptext_NonLevel";
	private const string HEADUP_RESOURCE = "Building/get_resource";
	private const string HEADUP_CAMP = "Building/building_worker_beacon";

	private eBuildingState m_eBuildingState = eBuildingState.BS_NONE;

	public bool selected = false;
	public bool IsBuildUpEnable = false;
	public GameObject grid = null;

	private bool m_bShowSelectBuild = false;
	private bool m_bShowDestroy = false;
	private bool m_bResourceIconFull = false;
	private float m_fBuildupProgressRate = 0f;

	private GameObject m_kWorkHeadUp = null;
	private GameObject m_kLevelHeadUp = null;
	private GameObject m_kResourceHeadUp = null;
	private GameObject m_kCampHeadUp = null;

	/// <summary>Soldiers the camp still has in the battle (its capacity head-up shows them).</summary>
	public int Capacity = 0;
	/// <summary>Resource the last hit knocked out of the building; Hit shows it as dropped coins.</summary>
	public int DropCoin = 0;
	public bool CanRemoveBuilding = false;
	public bool isBuildup = false;
	public bool isUpgrade = false;
	public bool isExtension = false;
	public bool isStateWork = false;
	public bool isChangeRotate = false;
	/// <summary>A change of the active/inactive look asked for while the building was under fog: made when it shows again.</summary>
	public bool reservedDeactive = false;
	public bool reservedDeactiveSetting = false;

	private bool m_bTowerStop = false;
	private float m_fTowerAngle = 0f;

	/// <summary>A trap building (its unit row says so): hidden from the enemy.</summary>
	public bool isTrap
	{
		get { return unitInfo != null && unitInfo.istrap > 0; }
	}

	public bool IsShowSelectBuild
	{
		get { return m_bShowSelectBuild; }
	}

	/// <summary>
	/// How far the building's current build-up (a battle building or tech) has come, 0 to 1.
	/// </summary>
	public float Buildup_ProgressRate
	{
		get { return m_fBuildupProgressRate; }
	}

	public eBuildingState GetBuildingState()
	{
		return m_eBuildingState;
	}

	public void SetBuildingState(eBuildingState state)
	{
		m_eBuildingState = state;
	}

	public bool IsShowDestroy()
	{
		return m_bShowDestroy;
	}

	/// <summary>
	/// Whether a building of sizeX x sizeY can go up at (posX, posY) in the running battle: every
	/// cell of its footprint is on the battle map, free of buildings and units and walkable.
	/// </summary>
	public static bool CanRTSConstructBuilding(int posX, int posY, int sizeX, int sizeY, int kind)
	{
		if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.cellManager == null)
			return false;

		Simulator.CellManager cells = SimBattleStage.battleRoom.cellManager;
		for (int dx = 0; dx < sizeX; ++dx)
		{
			for (int dy = 0; dy < sizeY; ++dy)
			{
				MapCell cell = cells.GetCell(posX + dx, posY + dy);
				if (cell == null || cell.gridCell == null)
					return false;
				if (cells.IsBlockCell(posX + dx, posY + dy))
					return false;
			}
		}
		return true;
	}

	// ===== selection =====

	/// <summary>
	/// On the territory map, in its edit and extend modes, and in an RTS battle, the building
	/// becomes the selection (the one before it is let go) and the HUD shows its panel (in the
	/// battle, its units to make; the edit modes have no HUD).
	/// </summary>
	public override void Select(bool isCheckCollectResources = true)
	{
		selected = true;
		m_bShowSelectBuild = true;
		ShowHeadpUp(true, level);
		Teldetec.Framework.Stage.Scene.Type scene = Teldetec.Framework.Stage.Scene.CurScene;
		bool rts = scene != Teldetec.Framework.Stage.Scene.Type.TERRITORY && scene != Teldetec.Framework.Stage.Scene.Type.TERRITORY_EDIT && scene != Teldetec.Framework.Stage.Scene.Type.TERRITORY_EX;
		if (rts && (!BattleRoomViewer.IsRTS || SimBattleStage.battleRoom == null))
			return;

		TSelectBuildingManager manager = NrTSingleton<TSelectBuildingManager>.Instance;
		if (manager.SelectObj != this)
		{
			if (manager.SelectObj != null)
				manager.SelectObj.CancelSelect();
			manager.SelectObjList.Clear();
			manager.SelectBuilding(this);
		}
		if (rts)
		{
			AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
			if (pvp != null)
				pvp.Update_MakeUnitUI(this);
			return;
		}
		MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		if (hud != null)
			hud.SetButton(NrTSingleton<CTerritory>.Instance.GetBuilding(IDX));
	}

	public override bool CancelSelect()
	{
		bool wasSelected = selected;
		selected = false;
		m_bShowSelectBuild = false;
		ShowHeadpUp(false, level);
		ShowGrid(false);
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == this)
		{
			NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
			MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (hud != null)
				hud.SetButton(null);
		}
		return wasSelected;
	}

	/// <summary>
	/// The player's OK on the floating building (CTerritory.CreateTempBuilding): where its footprint
	/// is free, the build is asked of the server; once asked, or when the player gives up, the
	/// floating one goes (the server's reply draws the building).
	/// </summary>
	public override bool ReleaseMine()
	{
		CTerritory territory = NrTSingleton<CTerritory>.Instance;
		if (!tempObject || territory.IsBuildOver(IDX, (int)Pos.x, (int)Pos.z, sizeX, sizeY, true))
			return false;

		CancelSelect();
		NrTSingleton<TerritoryWorker>.Instance.tryToBuild((short)Pos.x, (short)Pos.z, kind, subkind, 1, territory.DeleteTempBuilding, territory.DeleteTempBuilding, null);
		return true;
	}

	/// <summary>
	/// Lets go of the building where it is: true when its footprint there is free.
	/// </summary>
	public override bool Release()
	{
		int x = (int)Pos.x;
		int y = (int)Pos.z;
		bool free = true;
		if (SimBattleStage.battleRoom != null)
		{
			free = CanRTSConstructBuilding(x, y, sizeX, sizeY, kind);
		}
		else
		{
			free = !NrTSingleton<CTerritory>.Instance.IsBuildOver(IDX, x, y, sizeX, sizeY);
			if (free)
				CancelSelect();
		}

		selected = false;
		m_bShowSelectBuild = false;
		ShowGrid(false);
		return free;
	}

	/// <summary>
	/// Dragged while it is being placed: its footprint goes to the whole cells around the point
	/// (moved by fix, the offset kept from where the drag took it).
	/// </summary>
	public override void Drag(Vector3 pos, Vector3 fix)
	{
		Vector3 center = pos + fix;
		Vector3 corner = new Vector3(Mathf.Round(center.x - sizeX * 0.5f), Pos.y, Mathf.Round(center.z - sizeY * 0.5f));
		SetPosition(corner);
		CenterPos = corner + new Vector3(sizeX * 0.5f, 0f, sizeY * 0.5f);
	}

	public void SelectMotion()
	{
		SetChildActive("Select", true);
	}

	public void SelectPvPBuilding()
	{
		Select(false);
		SelectMotion();
	}

	/// <summary>
	/// Shows the line along which a barricade is laid out from this one.
	/// </summary>
	public void SelectBarricadeLine()
	{
		SetChildActive("BarricadeLine", true);
	}

	// ===== prefab parts =====

	private GameObject FindPart(string name)
	{
		if (baseGO == null)
			return null;

		Transform part = NkUtil.GetChild(baseGO.transform, name);
		return (part != null) ? part.gameObject : null;
	}

	private void SetChildActive(string name, bool active)
	{
		GameObject part = FindPart(name);
		if (part != null)
		{
			part.SetActive(active);
		}
	}

	public void ShowBuildUp(bool show)
	{
		SetChildActive("BuildUp", show);
		if (body != null)
		{
			body.SetActive(!show);
		}
	}

	public void ShowUpgrade(bool show)
	{
		isUpgrade = show;
		SetChildActive("Upgrade", show);
	}

	public void ShowBuildUpWorkers(bool show)
	{
		SetChildActive("BuildUpWorkers", show);
	}

	public void ShowUpgradeWorkers(bool show)
	{
		SetChildActive("UpgradeWorkers", show);
	}

	public void ShowReinforce(bool show)
	{
		SetChildActive("Reinforce", show);
	}

	public void ShowSoldierMake(bool show)
	{
		SetChildActive("SoldierMake", show);
	}

	public void ShowGeneralInjured(bool show)
	{
		SetChildActive("GeneralInjured", show);
	}

	public void ShowFarmAccelerate(bool show)
	{
		SetChildActive("FarmAccelerate", show);
	}

	public void set_trap_active(bool active)
	{
		SetChildActive("TrapActive", active);
	}

	/// <summary>
	/// The working effect of the building (its particles play while the part is active).
	/// </summary>
	public void PlayBuildingEffect(bool play)
	{
		SetChildActive("Effect", play);
	}

	/// <summary>
	/// Turns the mill's wheel while it works.
	/// </summary>
	public void PlayMillAnimator(bool play)
	{
		if (baseGO == null)
			return;

		Animator animator = baseGO.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.speed = play ? 1f : 0f;
		}
	}

	public void ShowGrid(bool show)
	{
		if (grid == null)
		{
			grid = FindPart("Grid");
		}
		if (grid != null)
		{
			grid.SetActive(show);
		}
	}

	/// <summary>
	/// Colours the building while it floats above the map before it is placed.
	/// </summary>
	public void SetFloatingColor(bool floating)
	{
		tempObject = floating;
		SetChildActive("Floating", floating);
		ShowGrid(floating);
	}

	public void ShowBuildConfirmButton(bool show)
	{
		IsBuildUpEnable = show;
		SetChildActive("BuildConfirm", show);
	}

	public void ShowBuildContinueButton(bool show)
	{
		SetChildActive("BuildContinue", show);
	}

	/// <summary>
	/// Shows the building broken (the territory was destroyed in a battle).
	/// </summary>
	public void ShowBreak()
	{
		m_bShowDestroy = true;
		SetChildActive("Break", true);
		if (body != null)
		{
			body.SetActive(false);
		}
	}

	public void ShowExplosion()
	{
		if (baseGO == null)
			return;

		InstantObjectManager.Make("Prefabs/Effects/eff_grid_explosion_palace", CenterPos, 5.0f, null);
	}

	// ===== head-ups =====

	/// <summary>
	/// The work gauge over the building: the time left of a work of duration seconds that ends
	/// at lastTime (server time), with the portrait of who works on it.
	/// </summary>
	public void Show_BuildHeadup(bool show, long lastTime = 0, long duration = 0, string portraitId = "", bool isHeroCheckFail = false)
	{
		if (!show)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref m_kWorkHeadUp, false);
			m_kWorkHeadUp = null;
			return;
		}

		if (m_kWorkHeadUp == null)
		{
			m_kWorkHeadUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, HEADUP_WORK, true);
			if (m_kWorkHeadUp == null)
				return;
		}

		long remain = lastTime - PublicMethod.GetServerCurTime();
		if (remain < 0)
			remain = 0;

		UIProgressBar progress = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UIProgressBar>(m_kWorkHeadUp, "Progress");
		if (progress != null)
		{
			progress.value = (duration > 0) ? 1f - Mathf.Clamp01((float)remain / (float)duration) : 1f;
		}

		UILabel label = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(m_kWorkHeadUp, "Label");
		if (label != null)
		{
			label.text = string.Format("{0:00}:{1:00}:{2:00}", remain / 3600, (remain / 60) % 60, remain % 60);
		}

		UISprite portrait = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(m_kWorkHeadUp, "Portrait");
		if (portrait != null)
		{
			portrait.gameObject.SetActive(!string.IsNullOrEmpty(portraitId));
			if (!string.IsNullOrEmpty(portraitId))
			{
				portrait.spriteName = portraitId;
			}
		}

		GameObject fail = MonoBehaviourSingleTon<HeadUpManager>.Instance.FindChildObject(m_kWorkHeadUp, "HeroCheckFail");
		if (fail != null)
		{
			fail.SetActive(isHeroCheckFail);
		}
	}

	/// <summary>
	/// The build-up gauge of a battle building; rate is how far it has come (0 to 1).
	/// </summary>
	public void Show_PVP_BuildHeadup(bool show, float rate)
	{
		m_fBuildupProgressRate = rate;
		ShowGauge(show, rate, 1f, (kind == PALACE_KIND) ? 2 : 1);
	}

	public void ShowCampCapacity(int cur_soldier_num, int max_soldier_num, bool show)
	{
		Capacity = cur_soldier_num;
		if (!show)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref m_kCampHeadUp, false);
			m_kCampHeadUp = null;
			return;
		}

		if (m_kCampHeadUp == null)
		{
			m_kCampHeadUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, HEADUP_CAMP, true);
			if (m_kCampHeadUp == null)
				return;
		}

		UILabel label = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(m_kCampHeadUp, "Label");
		if (label != null)
		{
			label.text = string.Format("{0}/{1}", cur_soldier_num, max_soldier_num);
		}
	}

	/// <summary>
	/// Shows how much was just collected, rising over the building for a moment.
	/// </summary>
	public void ShowCollectCount(long addCount)
	{
		GameObject headUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/get_resource_free", true);
		if (headUp == null)
			return;

		UILabel label = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(headUp, "Label");
		if (label != null)
		{
			label.text = string.Format("+{0}", addCount);
		}
	}

	/// <summary>
	/// How full the building's collect store is (0 to 1).
	/// </summary>
	public void SetCollectCapacity(float rate)
	{
		SetCapacityGauge("CollectGauge", rate);
	}

	/// <summary>
	/// How full the building's resource store is (0 to 1).
	/// </summary>
	public void SetResourceCapcity(float rate)
	{
		SetCapacityGauge("ResourceGauge", rate);
	}

	private void SetCapacityGauge(string name, float rate)
	{
		GameObject gauge = FindPart(name);
		if (gauge == null)
			return;

		UIProgressBar progress = gauge.GetComponent<UIProgressBar>();
		if (progress != null)
		{
			progress.value = Mathf.Clamp01(rate);
		}
	}

	/// <summary>
	/// The icon that asks the player to collect; full shows it as a full store.
	/// </summary>
	public void ShowResourceIcon(bool show, bool full)
	{
		m_bResourceIconFull = full;
		if (!show)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref m_kResourceHeadUp, false);
			m_kResourceHeadUp = null;
			return;
		}

		if (m_kResourceHeadUp == null)
		{
			m_kResourceHeadUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, HEADUP_RESOURCE, true);
			if (m_kResourceHeadUp == null)
				return;
		}

		GameObject fullMark = MonoBehaviourSingleTon<HeadUpManager>.Instance.FindChildObject(m_kResourceHeadUp, "Full");
		if (fullMark != null)
		{
			fullMark.SetActive(full);
		}
	}

	/// <summary>
	/// Whether the resource icon is shown; full tells whether it shows a full store.
	/// </summary>
	public bool IsActiveResourceIcon(ref bool full)
	{
		full = m_bResourceIconFull;
		return m_kResourceHeadUp != null && m_kResourceHeadUp.activeSelf;
	}

	/// <summary>
	/// The name and level over the selected building.
	/// </summary>
	public void ShowHeadpUp(bool show, int level)
	{
		if (!show)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref m_kLevelHeadUp, false);
			m_kLevelHeadUp = null;
			return;
		}

		if (m_kLevelHeadUp == null)
		{
			m_kLevelHeadUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, HEADUP_LEVEL, true);
			if (m_kLevelHeadUp == null)
				return;
		}

		UILabel levelLabel = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(m_kLevelHeadUp, "building_level");
		if (levelLabel != null)
		{
			levelLabel.text = string.Format("Lv.{0}", level);
		}

		UILabel nameLabel = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(m_kLevelHeadUp, "building_name");
		if (nameLabel != null && unitInfo != null)
		{
			nameLabel.text = unitInfo.Name;
		}
	}

	/// <summary>
	/// The building reached a new level: its head-up shows it.
	/// </summary>
	public void UpdateLevel(int level)
	{
		this.level = level;
		if (m_kLevelHeadUp != null)
		{
			ShowHeadpUp(true, level);
		}
	}

	// ===== barricade =====

	private Barricade m_kBarricade = null;

	/// <summary>
	/// The building prefab's TerritoryObject (taps, rotation) is told whose object it is, the first
	/// object and a replacement (ChangeGameObject) alike. A barricade on the territory takes its
	/// cells in the barricade map.
	/// </summary>
	public override void OnCreate()
	{
		base.OnCreate();
		TerritoryObject territoryObject = baseGO.GetComponent<TerritoryObject>();
		if (territoryObject != null)
			territoryObject.BaseObj = this;
		if (IsBarricade() && SimBattleStage.battleRoom == null)
		{
			m_kBarricade = new Barricade(this);
		}
	}

	public override void OnRemove()
	{
		if (m_kBarricade != null)
		{
			m_kBarricade.Remove();
			m_kBarricade = null;
		}
		base.OnRemove();
	}

	// ===== battle =====

	public override void OnUpdate()
	{
		base.OnUpdate();
		if (reservedDeactive && FOWSystem.IsActiveVisible(CenterPos))
		{
			reservedDeactive = false;
			SetDeActive(reservedDeactiveSetting);
		}
	}

	public override void Hit(int attackerKind, int hp, int maxhp, int damage, bool playHitSound)
	{
		base.Hit(attackerKind, hp, maxhp, damage, playHitSound);
		if (DropCoin > 0 && baseGO != null)
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_drop_coin", CenterPos, 1.0f, null);
			ShowCollectCount(DropCoin);
			DropCoin = 0;
		}
	}

	/// <summary>
	/// The building's hit points fell to percent of the full: under half it burns, at none it
	/// lies broken.
	/// </summary>
	public void ShowBuildingHpEvent(int percent)
	{
		if (percent <= 0)
		{
			HideFireEffect();
			BuildingBroken(true);
			return;
		}
		SetChildActive("Fire", percent < 50);
	}

	public void HideFireEffect()
	{
		SetChildActive("Fire", false);
	}

	/// <summary>
	/// A rice store was hit: the rice heap on it shrinks with what is left (percent of the full).
	/// </summary>
	public void ShowRiceHpAction(int percent)
	{
		GameObject rice = FindPart("Rice");
		if (rice == null)
			return;

		float rate = Mathf.Clamp01(percent / 100f);
		rice.SetActive(rate > 0f);
		rice.transform.localScale = new Vector3(1f, rate, 1f);
	}

	public void BuildingBroken(bool active)
	{
		m_bShowDestroy = active;
		SetChildActive("Break", active);
		if (body != null)
		{
			body.SetActive(!active);
		}
	}

	/// <summary>A battle building finished going up: the scaffold and gauge go, the building shows.</summary>
	public void PVP_BuidCompelte(long i64UID)
	{
		isBuildup = false;
		m_eBuildingState = eBuildingState.BS_NONE;
		ShowBuildUp(false);
		Show_PVP_BuildHeadup(false, 1f);
		PlayBuildingEffect(true);
	}

	/// <summary>A camp made a unit; iWaitUnitCnt are still waiting to be made.</summary>
	public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt)
	{
		m_eBuildingState = (iWaitUnitCnt > 0) ? eBuildingState.BS_CREATE_UNIT : eBuildingState.BS_NONE;
		ShowSoldierMake(iWaitUnitCnt > 0);
	}

	/// <summary>A frozen tower stops turning until DefenseTowerResume.</summary>
	public void DefenseTowerStop()
	{
		m_bTowerStop = true;
		SetTowerAnimator(0f);
	}

	public void DefenseTowerResume()
	{
		m_bTowerStop = false;
		SetTowerAnimator(1f);
		SetTowerAngle(m_fTowerAngle);
	}

	private void SetTowerAnimator(float speed)
	{
		GameObject tower = FindPart("Tower");
		if (tower == null)
			return;

		Animator animator = tower.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.speed = speed;
		}
	}

	/// <summary>Turns the tower's head to angle (degrees about the up axis), unless it is stopped.</summary>
	public void SetTowerAngle(float angle)
	{
		m_fTowerAngle = angle;
		if (m_bTowerStop)
			return;

		GameObject tower = FindPart("Tower");
		if (tower != null)
		{
			tower.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
		}
	}

	public void ShowRotateUI(bool show)
	{
		SetChildActive("RotateUI", show);
	}

	public void ShowPvPRotateUI(bool show)
	{
		SetChildActive("PvPRotateUI", show);
	}
}
