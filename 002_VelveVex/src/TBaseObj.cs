/*
 * Base class for objects placed in a scene. The TUnitObj and TBuildingObj subclasses get different
 * parents, HP bars and effect handling. CreateGameObject records identity and footprint.
 * _CreateGameObject then loads the unit and hit table rows, instantiates the prefab at nav-grid
 * height, caches named child transforms, and attaches an HP head-up, a fog-of-war component and a
 * minimap icon. After creation the owner is expected to call OnUpdate each frame. OnUpdate eases
 * the transform toward logicPosition and runs the timed work: blink end, sub-range easing, HP
 * auto-hide, gauge easing, cloak fade, and deferred remove and die. Range indicators, status
 * effects, bullets and animation are driven by explicit calls that reuse the cached children,
 * table rows and head-up controls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class TBaseObj
{
	/// <summary>
	/// Rim power written by SetUseRimPower(false), overriding whatever the material had.
	/// </summary>
	private const float RIMMAX = 8f;

	/// <summary>
	/// Peak value of the _Visibility fade in UpdateVisibility; fades run between 0 and this value.
	/// </summary>
	private const float deCloakMaxArg = 0.5f;

	/// <summary>
	/// Shared counter used to name objects created with a negative id; post-incremented, and as a
	/// short it wraps past 32767.
	/// </summary>
	private static short tempID = 0;

	/// <summary>
	/// Body or body child transform, or baseGO's own transform when neither exists; CenterPos and
	/// the dm_* markers fall back to it.
	/// </summary>
	private Transform bodyTrans;

	/// <summary>
	/// Lazily instantiated attack_fov prefab parented to baseGO; MakeRange looks up and scales its
	/// children (range_min, range_max, subRange, range_attackarea, range_dropLimit).
	/// </summary>
	protected GameObject range;

	protected GameObject subRange;

	/// <summary>
	/// Second attack_fov instance for ranges given by the caller rather than read from the unit
	/// table.
	/// </summary>
	protected GameObject dummyRange;

	protected GameObject dummyRange_min;

	protected GameObject dummyRange_max;

	/// <summary>
	/// Angle last passed to SetDummyRange; a different angle triggers MakeDummyRange, and 0 clears
	/// all dummy state.
	/// </summary>
	protected float dummyAngle;

	protected float dummyRangeMin;

	protected float dummyRangeMax;

	protected GameObject range_min;

	protected GameObject range_max;

	protected GameObject range_attackarea;

	protected GameObject range_dropLimit;

	/// <summary>
	/// Target world position set by SetLogicPosition; OnUpdate moves the transform toward it, and
	/// Vector3.zero means no target.
	/// </summary>
	protected Vector3 logicPosition;

	/// <summary>
	/// Head-up prefab path chosen during HP bar setup; ReleaseSetting passes the same path to
	/// DeleteHeadUp, so it must stay unchanged while the bar exists.
	/// </summary>
	private string HP_Bar_Name;

	private short id;

	private long idx;

	public int kind;

	public int subkind;

	public string code;

	public int level;

	/// <summary>
	/// Countdown in seconds for UpdateUnitCheck's random look-at; refilled with 5 to 20 seconds
	/// each time it reaches zero.
	/// </summary>
	public float checkTime;

	public BoxCollider col;

	public Rigidbody rigidbody;

	public Renderer[] renderers;

	public bool createFinish;

	public int canControl;

	public bool IsBeaconUnit;

	public bool IsSummonUnit;

	public bool clientObj;

	public bool teamAlly;

	public long owner_uid;

	public BaseTable.NrUnitInfo unitInfo;

	public BaseTable.NrHitInfo hitInfo;

	public GameObject HP_Object;

	public bool isRunAwayMotion;

	public bool decloak;

	public bool cloak;

	public int MoveCount;

	public bool isCancel;

	public int AttackMoveCount;

	private AttackMainPvPDlg _attackMainPvPDlg;

	/// <summary>
	/// Set to Live at creation; Dead makes ShowGauge refuse to show and UpdateGauge delete an
	/// existing gauge.
	/// </summary>
	public TBaseObj.eObjState objectState;

	/// <summary>
	/// Footprint in grid cells from the building table, with axes swapped for subkind 1 or 3 and
	/// 1x1 when no row exists; effect scales and offsets are derived from it.
	/// </summary>
	public int sizeX;

	public int sizeY;

	/// <summary>
	/// Current sub-range and fire angle in degrees; UpdateShowSubRange eases it toward
	/// showSubRangeAngle.
	/// </summary>
	public float lastAngle;

	/// <summary>
	/// Despite the name, holds the Time.time at which UpdateShowHp hides the HP bar; 0 or less
	/// means no pending hide.
	/// </summary>
	private float hpShowStartTime;

	protected GameObject btn_palaceupgrade;

	private bool status_trap;

	private bool status_freeze;

	private bool status_burn;

	private bool status_stun;

	public bool tempObject;

	public bool isDragTempObject;

	public bool isLackResource;

	public FOWRevealer fowRevealer;

	public FOWRenderers fowRenderer;

	public BaseTable.NrCharAniInfo aniInfo;

	public float attackAniTime;

	private Animation animationClip;

	private Animator[] animatorClip;

	private float lastAniSpeed;

	/// <summary>
	/// Pending minimap registration stored when the minimap list is not ready yet; OnUpdate retries
	/// AddMinimapUnit with these values.
	/// </summary>
	private bool reserveMinimapUnit;

	private bool reserveMinimapAlly;

	private UIProgressBar showHpProgress;

	private UISprite showHpGuage;

	private HPBarProgress HP_Progress;

	/// <summary>
	/// Once ShowRangeForQuest sets this, every range call without force returns early; nothing in
	/// this class clears it.
	/// </summary>
	private bool showRangeForQuest;

	public TBaseObj prev_targetobj;

	/// <summary>
	/// Whether the sub-range indicator is showing; ChangeCatapultTargetBlink blinks the new target
	/// only while it is true.
	/// </summary>
	private bool isshowsubrange;

	private float showSubRangeTime;

	/// <summary>
	/// Bullet viewers from the two ShowBullet overloads; EndBullet releases both.
	/// </summary>
	private BulletViewer bulletData;

	private BulletViewer battleBulletData;

	private GameObject freezeObj;

	private GameObject burnObj;

	private GameObject trapObj;

	private GameObject stunObj;

	/// <summary>
	/// Cloak fade state: deCloakTimeMax is the end time, deCloakTimeLast the previous frame's time,
	/// deCloakCheck the fade direction.
	/// </summary>
	private float deCloakTimeLast;

	private float deCloakTimeMax;

	private bool deCloakCheck;

	/// <summary>
	/// Target gauge fraction; UpdateGauge moves uiGaugeProgress toward it at uiGaugeDeltaSpeed per
	/// second.
	/// </summary>
	private float lastGaugeProgress;

	private UIProgressBar uiGaugeProgress;

	private GameObject uiGaugePanel;

	public GameDef.eUnitType unitType = GameDef.eUnitType.Small;

	/// <summary>
	/// General HP bar sprites indexed as eGeneralHPBarType: gem, transparent background, bar.
	/// </summary>
	private UISprite[] m_General_HPBarSprite = new UISprite[3];

	/// <summary>
	/// Keeps the baseline materials of baseGO (Keep in creation) so Blink can restore them with
	/// Recover.
	/// </summary>
	public MaterialController materialcontroller = new MaterialController();

	private Color guageHp_color = Color.green;

	public Vector3 CenterPos = Vector3.zero;

	public Vector3 dragBuildingFixPos = Vector3.zero;

	public GameDef.eAni unitAnimation = GameDef.eAni.Idle;

	/// <summary>
	/// Kind used for the deferred minimap retry; -1 means none has been stored.
	/// </summary>
	private int reserveMinimapKind = -1;

	/// <summary>
	/// Time.time at which a timed blink ends; -1 means no timed blink.
	/// </summary>
	public float blinkTime = -1f;

	public Vector3 logicPosVeclocity = Vector3.zero;

	/// <summary>
	/// Time.time after which CheckRemove calls RemoveUnit; -1 disables it.
	/// </summary>
	private float removeCheckTime = -1f;

	/// <summary>
	/// Time.time after which CheckDie calls Die; -1 disables it.
	/// </summary>
	private float dieCheckTime = -1f;

	/// <summary>
	/// Last HP fraction shown; starts at 1 and is set to -1 by the auto-hide, which makes the next
	/// ShowHP pass its duplicate check.
	/// </summary>
	private float lastShowHp = 1f;

	public bool isVisible = true;

	/// <summary>
	/// Angle UpdateShowSubRange eases lastAngle toward; -1 until a non-negative angle is given.
	/// </summary>
	private float showSubRangeAngle = -1f;

	/// <summary>
	/// Rim power read from the first material that has _RimPower; -1 until SetUseRimPower reads it.
	/// </summary>
	private float activeRimPowerValue = -1f;

	/// <summary>
	/// Length of the current cloak fade in seconds; -1 means no fade is running.
	/// </summary>
	private float deCloakTime = -1f;

	/// <summary>
	/// Gauge easing speed in fraction per second, set by ShowGauge.
	/// </summary>
	private float uiGaugeDeltaSpeed = 1f;

	protected TBaseObj()
	{
	}

	public GameObject baseGO { get; private set; }

	public PvpMiniMapUnitPosition minimapUnit { get; private set; }

	public GameObject body { get; private set; }

	public GameObject bone { get; private set; }

	public GameObject pivot { get; private set; }

	public Transform dm_attack { get; private set; }

	public Transform dm_target { get; private set; }

	public Transform dm_headup { get; private set; }

	public Transform trans_center { get; private set; }

	public GameObject aggro_eff { get; private set; }

	/// <summary>
	/// Looked up lazily by form name and cached; ReleaseSetting clears the cache so the next access
	/// looks it up again.
	/// </summary>
	public AttackMainPvPDlg attackMainPvPDlg
	{
		get
		{
			if (_attackMainPvPDlg == null)
			{
				_attackMainPvPDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
			}
			return _attackMainPvPDlg;
		}
	}

	public GameObject Btn_PalaceUpagrade
	{
		get { return btn_palaceupgrade; }
		set { btn_palaceupgrade = value; }
	}

	public short ID
	{
		get { return id; }
		set { id = value; }
	}

	public long IDX
	{
		get { return idx; }
		set { idx = value; }
	}

	/// <summary>
	/// Returns Vector3.zero while no GameObject exists, so callers can read it before creation or
	/// after OnRemove.
	/// </summary>
	public Vector3 Pos
	{
		get
		{
			if (baseGO == null)
			{
				return Vector3.zero;
			}
			return baseGO.transform.position;
		}
	}

	/// <summary>
	/// Trap, freeze and burn setters only store the flag; effects for those are shown through
	/// ShowBeTrapped, ShowBeFreezed and ShowBurn.
	/// </summary>
	public bool Status_Trap
	{
		get { return status_trap; }
		set
		{
			if (value != status_trap)
			{
				status_trap = value;
			}
		}
	}

	public bool Status_Freeze
	{
		get { return status_freeze; }
		set
		{
			if (value != status_freeze)
			{
				status_freeze = value;
			}
		}
	}

	public bool Status_Burn
	{
		get { return status_burn; }
		set
		{
			if (value != status_burn)
			{
				status_burn = value;
			}
		}
	}

	/// <summary>
	/// Unlike the other status setters, a change here also shows or removes the head-up stun
	/// effect; setting the same value does nothing.
	/// </summary>
	public bool Status_Stun
	{
		get { return status_stun; }
		set
		{
			if (value != status_stun)
			{
				status_stun = value;
				ShowBeStuned(status_stun);
			}
		}
	}

	/// <summary>
	/// Uniform scale target of the tween in ChangeScale and SetScale; ChangeScale adds to it and
	/// SetScale replaces it.
	/// </summary>
	public float base_scale { get; set; }

	/// <summary>
	/// A TeamBattle room type is checked before BattleType, so a team room reports Team whatever
	/// its BattleType; with no room, or any other combination, the result is None.
	/// </summary>
	public GameDef.eBattleType GetBattleType()
	{
		if (SimBattleStage.battleRoom != null)
		{
			if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.TeamBattle)
			{
				return GameDef.eBattleType.Team;
			}
			if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS)
			{
				return GameDef.eBattleType.RTS;
			}
			if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.Attack)
			{
				return GameDef.eBattleType.Attack;
			}
		}
		return GameDef.eBattleType.None;
	}

	/// <summary>
	/// Reads the position before destroying baseGO, because Pos reads the object. It then rebuilds
	/// from a building prefab at that position with coordinates truncated to int, the current user
	/// as owner, ally set and battle type 1; kind, level and footprint are kept from the earlier
	/// creation.
	/// </summary>
	public void ChangeGameObject(string prefName)
	{
		float posX = Pos.x;
		float posZ = Pos.z;
		Object.Destroy(baseGO);
		_CreateGameObject(NrTSingleton<CUser>.Instance.UID, id, "Prefabs/building/" + prefName, (int)posX, (int)posZ, subkind, true, 1);
	}

	/// <summary>
	/// Stores identity, ownership and the Live state, resolves the footprint from the building
	/// table for the current room type, then delegates instantiation; returns false when the unit
	/// row or prefab is missing.
	/// </summary>
	public bool CreateGameObject(long owner_uid, short id, long idx, string prefName, float x, float y, int kind, int subkind, int level, string code, bool bAlly, bool bOwner, int battleType)
	{
		IDX = idx;
		this.kind = kind;
		this.code = code;
		this.subkind = subkind;
		this.level = level;
		this.id = id;
		clientObj = bOwner;
		teamAlly = bAlly;
		this.owner_uid = owner_uid;
		objectState = TBaseObj.eObjState.Live;
		BaseTable.NrBuildingInfoType buildingInfoType = BaseTable.NrBuildingInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			buildingInfoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, buildingInfoType);
		if (buildingInfo != null)
		{
			// Subkind 1 or 3 swaps the axes; for example, a 2x3 table row gives sizeX 3 and sizeY
			// 2.
			if (subkind == 1 || subkind == 3)
			{
				sizeX = buildingInfo.SizeY;
				sizeY = buildingInfo.SizeX;
			}
			else
			{
				sizeX = buildingInfo.SizeX;
				sizeY = buildingInfo.SizeY;
			}
		}
		else
		{
			sizeX = 1;
			sizeY = 1;
		}
		return _CreateGameObject(owner_uid, id, prefName, x, y, subkind, bAlly, battleType);
	}

	/// <summary>
	/// Here y is a map coordinate placed on the world z axis. The order matters: table rows,
	/// prefab, transform markers, kind-specific placement, animation cache, OnCreate, parenting, HP
	/// bar, fog component, minimap icon, and finally the renderer snapshot.
	/// </summary>
	private bool _CreateGameObject(long owner_uid, short id, string prefName, float x, float y, int subKind, bool bAlly, int battleType)
	{
		BaseTable.NrUnitInfoType unitInfoType = BaseTable.NrUnitInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitInfoType);
		if (unitInfo == null)
		{
			NDebug.LogError("Can't find UnitInfo Data : kind {0} {1}", new object[] { kind, unitInfoType });
			return false;
		}
		// unitInfo must be set before the rest of creation, because SpecialAnimationProcess,
		// AddFOWRenderer, HP bar setup and GetUnitSize all read it.
		unitType = (GameDef.eUnitType)unitInfo.Type;
		canControl = unitInfo.canControl;
		bool isBuildingPrefab = false;
		// Unit type 3 and barricade kinds are loaded through the building-prefab path of
		// TObjectManager.
		if (unitInfo.Type == 3 || GameDef.IsBarricade(unitInfo.Kind))
		{
			isBuildingPrefab = true;
		}
		hitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(unitInfo.HitCode);
		GameObject prefab = TObjectManager.GetGameObject(owner_uid, prefName, isBuildingPrefab, code, kind, subKind, bAlly, battleType, TsLoadRequest.LoadType.None);
		if (prefab == null)
		{
			NDebug.LogError("Can't find Prefab : kind {0}, code {1}", new object[] { kind, code });
			NDebug.LogError("prefName = " + prefName, new object[0]);
			return false;
		}
		Vector3 spawnPos = new Vector3(x, 0f, y);
		// The spawn height comes from the nav grid cell under the point when a grid context
		// exists; otherwise it stays 0.
		if (NavMeshPlus.Plugin.NavGridMain.GetContext() != null)
		{
			NavMeshPlus.Plugin.GridCell cell = NavMeshPlus.Plugin.NavGridMain.GetCell(spawnPos);
			if (cell != null)
			{
				spawnPos.y = cell.height;
			}
		}
		baseGO = Object.Instantiate(prefab, spawnPos, Quaternion.identity) as GameObject;
		baseGO.SetActive(true);
		// A non-negative id names the object, e.g. id 12 gives "12_<prefab name>"; a negative id
		// draws the next tempID instead.
		short nameID;
		if (id >= 0)
		{
			nameID = id;
		}
		else
		{
			nameID = tempID++;
		}
		baseGO.name = string.Format("{0}_{1}", nameID, baseGO.name);
		Transform boneTrans = baseGO.transform.Find("Bone001");
		if (boneTrans != null)
		{
			bone = boneTrans.gameObject;
		}
		Transform bodyFound = baseGO.transform.Find("Body");
		if (bodyFound == null)
		{
			bodyFound = baseGO.transform.Find("body");
		}
		if (bodyFound != null)
		{
			body = bodyFound.gameObject;
			bodyTrans = body.transform;
			Transform pivotTrans = body.transform.Find("pivot");
			if (pivotTrans != null)
			{
				pivot = pivotTrans.gameObject;
			}
		}
		else
		{
			bodyTrans = baseGO.transform;
		}
		// Missing dm_attack, dm_target or dm_headup markers fall back to bodyTrans, so later code
		// that reads their positions always has a transform.
		trans_center = NkUtil.GetChildNoRecursive(baseGO.transform, "center");
		if (trans_center != null)
		{
			CenterPos = trans_center.position;
		}
		else
		{
			CenterPos = bodyTrans.position;
		}
		Transform attackTrans = NkUtil.GetChild(baseGO.transform, "dm_attack");
		Transform targetTrans = NkUtil.GetChild(baseGO.transform, "dm_target");
		Transform headupTrans = NkUtil.GetChild(baseGO.transform, "dm_headup");
		dm_attack = attackTrans == null ? bodyTrans : attackTrans;
		dm_target = targetTrans == null ? bodyTrans : targetTrans;
		dm_headup = headupTrans == null ? bodyTrans : headupTrans;
		// For kind 17 the position and rotation come from map data. A map id is picked per scene.
		// Entries of kind 17 are collected from the first-building table, or, when that table has
		// nothing, four entries are built from the ground info. Subkind 1 to 4 indexes that list;
		// subkind 0 instead matches the spawn x and y.
		if (kind == 17)
		{
			short mapUnique = 0;
			switch (Teldetec.Framework.Stage.Scene.CurScene)
			{
			case Teldetec.Framework.Stage.Scene.Type.Battle:
			case Teldetec.Framework.Stage.Scene.Type.BattleReplay:
				mapUnique = NrTSingleton<BattleRoom>.Instance.GetMapUniq();
				break;
			case Teldetec.Framework.Stage.Scene.Type.VisitTerritory:
				mapUnique = NrTSingleton<CVisitTerritory>.Instance.GetMapUniq();
				break;
			case Teldetec.Framework.Stage.Scene.Type.QuestTerritoryEdit:
				mapUnique = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
				break;
			case Teldetec.Framework.Stage.Scene.Type.SimBattle:
				mapUnique = SimBattleStage.battleRoom.MapUnique;
				break;
			case Teldetec.Framework.Stage.Scene.Type.SimBattleReplay:
				mapUnique = SimBattleStage.battleRoom.MapUnique;
				break;
			case Teldetec.Framework.Stage.Scene.Type.Title:
				mapUnique = -1;
				break;
			default:
				mapUnique = NrTSingleton<CTerritory>.Instance.GetMapUniq();
				break;
			}
			NrGroundInfo groundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(mapUnique);
			List<NrFirstBuildingInfo> firstBuildings = NrTSingleton<TableFirstBuildingInfo>.Instance.Get((int)mapUnique);
			List<NrFirstBuildingInfo> gates = new List<NrFirstBuildingInfo>();
			if (firstBuildings != null)
			{
				for (int i = 0; i < firstBuildings.Count; i++)
				{
					if (firstBuildings[i].i32BuildingKind == 17)
					{
						gates.Add(firstBuildings[i]);
					}
				}
			}
			else if (groundInfo != null)
			{
				NrFirstBuildingInfo gate = new NrFirstBuildingInfo();
				gate.i16PosX = groundInfo.GATE1_X;
				gate.i16PosY = groundInfo.GATE1_Y;
				gate.i16Angle = groundInfo.GATE1_ANGLE;
				gates.Add(gate);
				gate = new NrFirstBuildingInfo();
				gate.i16PosX = groundInfo.GATE2_X;
				gate.i16PosY = groundInfo.GATE2_Y;
				gate.i16Angle = groundInfo.GATE2_ANGLE;
				gates.Add(gate);
				gate = new NrFirstBuildingInfo();
				gate.i16PosX = groundInfo.GATE3_X;
				gate.i16PosY = groundInfo.GATE3_Y;
				gate.i16Angle = groundInfo.GATE3_ANGLE;
				gates.Add(gate);
				gate = new NrFirstBuildingInfo();
				gate.i16PosX = groundInfo.GATE4_X;
				gate.i16PosY = groundInfo.GATE4_Y;
				gate.i16Angle = groundInfo.GATE4_ANGLE;
				gates.Add(gate);
			}
			// When no ground info exists for the map id, a second lookup uses the id minus 9999.
			if (groundInfo == null)
			{
				groundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(mapUnique - 9999);
			}
			if (groundInfo == null)
			{
				// Without ground info, only the Title scene rotates the body, by (subkind - 1) *
				// 90 degrees; subkind 3 gives 180.
				if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.Title && body != null)
				{
					RotateGateBody((subkind - 1) * 90);
				}
			}
			else
			{
				float gateAngle = 0f;
				if (gates.Count > 0)
				{
					// Subkind n uses entry n - 1 for both angle and position, and SetPosition
					// moves the object there, keeping its height.
					if (subkind > 0)
					{
						gateAngle = gates[subkind - 1].i16Angle;
						SetPosition(gates[subkind - 1].i16PosX, Pos.y, (float)gates[subkind - 1].i16PosY);
					}
					else
					{
						NDebug.Log("Subkind is Zero", new object[0]);
						for (int i = 0; i < 4; i++)
						{
							if (x == gates[i].i16PosX && y == gates[i].i16PosY)
							{
								gateAngle = gates[i].i16Angle;
							}
						}
					}
				}
				if (body != null)
				{
					RotateGateBody(gateAngle);
				}
			}
		}
		// Kind 15 gets an extra head-up button, but only in the Territory scene.
		if (kind == 15 && Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.Territory)
		{
			btn_palaceupgrade = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/Btn_PalaceUpgrade", false);
		}
		// Animation and OnCreate run after every marker transform is cached, so overrides can rely
		// on body, pivot and dm_*.
		InitAnimation();
		OnCreate();
		if (this is TUnitObj)
		{
			baseGO.transform.parent = TObjectManager.GetUnitRoot();
		}
		else
		{
			baseGO.transform.parent = TObjectManager.GetBuildingRoot();
			// Moat kinds make the moat manager recompute directions after this object joins the
			// building root.
			if (GameDef.IsMoat(kind))
			{
				MonoBehaviourSingleTon<TMoatManager>.Instance.UpdateMoatDirection();
			}
		}
		HP_Bar_Initialize(bAlly);
		// Allied objects reveal fog, and the rest get a fog renderer whose visibility callback
		// drives Show and HP through FowVisibleCheck.
		if (bAlly)
		{
			AddFOWRevealer();
		}
		else
		{
			AddFOWRenderer();
		}
		if (!IsTrap())
		{
			AddMinimapUnit(kind, bAlly);
		}
		// Snapshot of every renderer under baseGO, taken after all attachments; SetVisiblelity,
		// SetUseTeamColor and the rim setters loop over this array.
		renderers = baseGO.GetComponentsInChildren<Renderer>();
		materialcontroller.Keep(baseGO);
		return true;
	}

	/// <summary>
	/// For angles 90 or 270, when the body sits at local (1.5, 0, 2.5), the x and z of the body,
	/// center and building collider are swapped before rotating, so they line up with the turned
	/// model. Then the body rotates about y. The cast means this path is meant only for
	/// TBuildingObj instances.
	/// </summary>
	private void RotateGateBody(float angle)
	{
		float localX = body.transform.localPosition.x;
		float localZ = body.transform.localPosition.z;
		if ((angle == 90f || angle == 270f) && localX == 1.5f && localZ == 2.5f)
		{
			Vector3 swapped = new Vector3(localZ, 0f, localX);
			body.transform.localPosition = swapped;
			trans_center.localPosition = swapped;
			TBuildingObj building = (TBuildingObj)this;
			if (building.col != null)
			{
				Vector3 size = building.col.size;
				building.col.size = new Vector3(size.z, size.y, size.x);
				Vector3 center = building.col.center;
				building.col.center = new Vector3(center.z, center.y, center.x);
			}
		}
		body.transform.Rotate(0f, angle, 0f);
	}

	public virtual void SelectInVisit()
	{
	}

	public virtual void Select(bool isCheckCollectResources = true)
	{
	}

	public virtual bool CancelSelect()
	{
		return false;
	}

	public virtual bool ReleaseInVisit()
	{
		return false;
	}

	public virtual bool Release()
	{
		return false;
	}

	public virtual bool ReleaseMine()
	{
		return false;
	}

	public virtual void ClickUnit()
	{
	}

	public virtual void DragUnit(Vector3 position)
	{
	}

	public virtual void PressUnit(bool isPressed)
	{
	}

	public virtual void PressSubButton(string name)
	{
	}

	public virtual void PressCancelUnit()
	{
	}

	public virtual void CheckShow(bool show)
	{
	}

	/// <summary>
	/// Replaces any existing fog component with a revealer sized from the unit table's Sight plus
	/// the fog system's margin, with minimum 0.5, then makes the object visible; nothing happens
	/// without a fog system or unit row.
	/// </summary>
	public void AddFOWRevealer()
	{
		if (FOWSystem.instance != null)
		{
			RemoveFow();
			BaseTable.NrUnitInfoType unitInfoType = BaseTable.NrUnitInfoType.Default;
			if (SimBattleStage.battleRoom != null)
			{
				unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
			}
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitInfoType);
			if (info == null)
			{
				return;
			}
			fowRevealer = baseGO.AddComponent<FOWRevealer>();
			SetFowRange(info.Sight, FOWSystem.instance.revealMargin, 0.5f);
			Show(true);
		}
	}

	public void SetFowRange(float sight, float margin, float minimum)
	{
		if (FOWSystem.instance != null && fowRevealer != null)
		{
			fowRevealer.SetRange(sight, margin, minimum);
		}
	}

	/// <summary>
	/// Replaces any existing fog component with a renderer; unit type 3 is marked as ghost, and
	/// visibility changes arrive in CallBackFowRendererVisible.
	/// </summary>
	public void AddFOWRenderer()
	{
		if (FOWSystem.instance != null)
		{
			RemoveFow();
			fowRenderer = baseGO.AddComponent<FOWRenderers>();
			if (unitInfo.Type == 3)
			{
				fowRenderer.isGhost = true;
			}
			fowRenderer.SetCallBackRendererVisible(new FOWRenderers.CallBackRendererVisible(CallBackFowRendererVisible));
		}
	}

	private void CallBackFowRendererVisible(bool _visible)
	{
		FowVisibleCheck(_visible);
	}

	/// <summary>
	/// Object.Destroy removes the components at the end of the frame; the field references are left
	/// as they were.
	/// </summary>
	public void RemoveFow()
	{
		if (fowRevealer != null)
		{
			Object.Destroy(fowRevealer);
		}
		if (fowRenderer != null)
		{
			Object.Destroy(fowRenderer);
		}
	}

	/// <summary>
	/// Caches the first legacy Animation and all Animators under body; PlayAnimation prefers the
	/// legacy Animation when one exists.
	/// </summary>
	public void InitAnimation()
	{
		if (body == null)
		{
			return;
		}
		animationClip = body.GetComponentInChildren<Animation>();
		animatorClip = body.GetComponentsInChildren<Animator>();
	}

	/// <summary>
	/// Replays the last recorded animation at the last recorded speed, without forcing.
	/// </summary>
	public void PlayAnimation()
	{
		PlayAnimation(unitAnimation, false, lastAniSpeed, false);
	}

	public void PlayAnimation(GameDef.eAni animation)
	{
		PlayAnimation(animation, false, 1f, false);
	}

	public void PlayAnimation(GameDef.eAni animation, float a_fAnimSpeed)
	{
		PlayAnimation(animation, false, a_fAnimSpeed, false);
	}

	public void PlayAnimation(GameDef.eAni animation, bool forcePlay)
	{
		PlayAnimation(animation, forcePlay, 1f, false);
	}

	/// <summary>
	/// Plays through the legacy Animation or, failing that, the Animators. On the legacy path Cast,
	/// Stun and Freeze are ignored, a playing Die blocks everything, a playing Skill blocks all but
	/// Skill, and the speed is only recorded. On the Animator path nothing plays while the recorded
	/// unitAnimation is Skill. State names come from GameDef.strAniName indexed by the enum value.
	/// </summary>
	public void PlayAnimation(GameDef.eAni animation, bool forcePlay, float a_fAnimSpeed, bool crossFade = false)
	{
		if (body == null || baseGO == null || !baseGO.activeSelf)
		{
			return;
		}
		SpecialAnimationProcess(ref animation);
		if (animationClip != null)
		{
			if (animation == GameDef.eAni.Cast || animation == GameDef.eAni.Stun || animation == GameDef.eAni.Freeze)
			{
				return;
			}
			if (animationClip.IsPlaying("Die"))
			{
				return;
			}
			if (animationClip.IsPlaying("Skill") && animation != GameDef.eAni.Skill)
			{
				return;
			}
			unitAnimation = animation;
			lastAniSpeed = a_fAnimSpeed;
			if (forcePlay)
			{
				animationClip.Play(GameDef.strAniName[(int)unitAnimation]);
			}
			else
			{
				animationClip.CrossFade(GameDef.strAniName[(int)unitAnimation]);
			}
		}
		else if (animatorClip != null)
		{
			if (unitAnimation == GameDef.eAni.Skill)
			{
				return;
			}
			unitAnimation = animation;
			lastAniSpeed = a_fAnimSpeed;
			// When a character animation table row exists, state names it does not list are
			// skipped; unitAnimation has already been updated by then.
			if (aniInfo != null && !aniInfo.IsAnimation(GameDef.strAniName[(int)unitAnimation]))
			{
				return;
			}
			for (int i = 0; i < animatorClip.Length; i++)
			{
				if (!animatorClip[i].gameObject.activeSelf)
				{
					continue;
				}
				animatorClip[i].speed = a_fAnimSpeed;
				// forcePlay restarts layer 0 from time 0; attack states and crossFade blend over
				// 0.1 seconds; everything else plays without blending. Inactive Animator objects
				// are skipped.
				if (forcePlay)
				{
					animatorClip[i].Play(GameDef.strAniName[(int)unitAnimation], 0, 0f);
				}
				else if (unitAnimation == GameDef.eAni.Attack || unitAnimation == GameDef.eAni.Attack2 || unitAnimation == GameDef.eAni.Attack3 || unitAnimation == GameDef.eAni.Attack4 || unitAnimation == GameDef.eAni.Attack5)
				{
					animatorClip[i].CrossFade(GameDef.strAniName[(int)unitAnimation], 0.1f);
				}
				else if (crossFade)
				{
					animatorClip[i].CrossFade(GameDef.strAniName[(int)unitAnimation], 0.1f);
				}
				else
				{
					animatorClip[i].Play(GameDef.strAniName[(int)unitAnimation], 0);
				}
			}
		}
	}

	/// <summary>
	/// May rewrite the requested animation before PlayAnimation uses it. For the poongsandog
	/// prefab, Idle becomes Idle, Idle2 or Idle3 with equal chance (Random.Range(0, 3) yields 0 to
	/// 2), and Move becomes Walk outside a simulated battle. The general cast sound plays here,
	/// before the legacy path can drop Cast.
	/// </summary>
	public void SpecialAnimationProcess(ref GameDef.eAni animation)
	{
		if (IsGeneral() && animation == GameDef.eAni.Cast)
		{
			AudioManager.Instance.PlaySFX(baseGO, "CHAR/sfx_cast_red", true, AudioManager.ePlayType.OVERLAP);
		}
		if (unitInfo.UnitPrefName == "Prefabs/char/poongsandog")
		{
			if (animation == GameDef.eAni.Idle)
			{
				switch (Random.Range(0, 3))
				{
				case 0:
					animation = GameDef.eAni.Idle;
					break;
				case 1:
					animation = GameDef.eAni.Idle2;
					break;
				case 2:
					animation = GameDef.eAni.Idle3;
					break;
				}
			}
			else if (animation == GameDef.eAni.Move && SimBattleStage.battleRoom == null)
			{
				animation = GameDef.eAni.Walk;
			}
		}
	}

	/// <summary>
	/// Generals get an icon only when allied and not summoned; icons exist only in RTS rooms with a
	/// viewer. If the viewer's minimap list still cannot be attached, the request is stored for
	/// OnUpdate to retry. The icon colour comes from the player: team battles use userColor, others
	/// map userNum + 1, so userNum 0 gives Blue and 4 or more gives Emerald.
	/// </summary>
	public void AddMinimapUnit(int kind, bool bAlly)
	{
		if (GameDef.IsGeneral(kind))
		{
			if (!bAlly || IsSummonUnit)
			{
				return;
			}
		}
		if (BattleRoomViewer.viewer != null && SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS)
		{
			if (BattleRoomViewer.viewer.minimapobjectlist == null)
			{
				BattleRoomViewer.viewer.AttachMinimapObject();
			}
			if (BattleRoomViewer.viewer.minimapobjectlist == null)
			{
				reserveMinimapUnit = true;
				reserveMinimapAlly = bAlly;
				reserveMinimapKind = kind;
				return;
			}
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
			if (player == null)
			{
				Debug.Log("AddMinimapUnit player == null uid = " + owner_uid);
				return;
			}
			string colorName = string.Empty;
			if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.TeamBattle)
			{
				colorName = player.userColor;
			}
			else
			{
				switch (player.userNum + 1)
				{
				case 1:
					colorName = "Blue";
					break;
				case 2:
					colorName = "green";
					break;
				case 3:
					colorName = "Red";
					break;
				case 4:
					colorName = "Purple";
					break;
				default:
					colorName = "Emerald";
					break;
				}
			}
			string prefabPath = string.Empty;
			// Kinds 1025, 3001 and 3002 always use the rice icon; MultiTeamMiniMapColorSetting
			// also leaves them alone.
			if (kind == 1025 || kind == 3001 || kind == 3002)
			{
				prefabPath = "Interface/Img_PvpMinimap_Rice";
			}
			else if (unitInfo.Type == 3)
			{
				prefabPath = string.Format("Interface/Img_PvpMinimap_{0}_Building", colorName);
			}
			else if (GameDef.IsGeneral(kind) && owner_uid == NrTSingleton<CUser>.Instance.UID)
			{
				BaseTable.NrUnitInfoType unitInfoType = BaseTable.NrUnitInfoType.Default;
				if (SimBattleStage.battleRoom != null)
				{
					unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
				}
				BaseTable.NrUnitInfo generalInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitInfoType);
				prefabPath = string.Format("Interface/Img_PvpMinimap_{0}", generalInfo.Code);
			}
			else
			{
				prefabPath = string.Format("Interface/Img_PvpMinimap_{0}_Unit", colorName);
			}
			MultiTeamMiniMapColorSetting(kind, ref prefabPath, unitType);
			Object iconPrefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(prefabPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (iconPrefab == null)
			{
				return;
			}
			GameObject icon = (GameObject)Object.Instantiate(iconPrefab);
			// Local rotation and scale are captured before reparenting, because setting
			// transform.parent keeps world values and would change the local ones handed to
			// SetData.
			Quaternion iconRotation = icon.transform.localRotation;
			Vector3 iconScale = new Vector3(icon.transform.localScale.x, icon.transform.localScale.y, icon.transform.localScale.z);
			icon.transform.parent = BattleRoomViewer.viewer.minimapobjectlist.transform;
			// A previous icon's PvpMiniMapUnitPosition component is destroyed before the new icon
			// gets its own.
			if (minimapUnit != null)
			{
				Object.DestroyImmediate(minimapUnit.GetComponent<PvpMiniMapUnitPosition>(), false);
				minimapUnit = null;
			}
			minimapUnit = icon.AddComponent<PvpMiniMapUnitPosition>();
			minimapUnit.SetData(ID, kind, player.userNum, baseGO.transform, iconRotation, iconScale, !clientObj, (int)unitType);
		}
	}

	/// <summary>
	/// Only in multi-team games, and not for the rice kinds: team colour index 0 to 3 picks a base
	/// path, then "_building" or "_unit" is appended by unit type. Index 2 for a unit gives
	/// "interface/img_pvpminimap_red_unit"; other indexes keep the path already built.
	/// </summary>
	private void MultiTeamMiniMapColorSetting(int iKind, ref string strPrefabPath, GameDef.eUnitType _unitType)
	{
		if (!TeamManager.Instance.GetMultiTeam())
		{
			return;
		}
		if (iKind == 1025 || iKind == 3001 || iKind == 3002)
		{
			return;
		}
		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
		switch (TeamManager.Instance.GetTeamColorIdx(player))
		{
		case 0:
			strPrefabPath = "interface/img_pvpminimap_blue";
			break;
		case 1:
			strPrefabPath = "interface/img_pvpminimap_emerald";
			break;
		case 2:
			strPrefabPath = "interface/img_pvpminimap_red";
			break;
		case 3:
			strPrefabPath = "interface/img_pvpminimap_pink";
			break;
		default:
			return;
		}
		if (_unitType == GameDef.eUnitType.Building)
		{
			strPrefabPath = string.Format("{0}_building", strPrefabPath);
		}
		else
		{
			strPrefabPath = string.Format("{0}_unit", strPrefabPath);
		}
	}

	/// <summary>
	/// Destroys the whole icon GameObject at once and clears the reference, so a later
	/// AddMinimapUnit starts fresh.
	/// </summary>
	public void RemoveMinimapUnit()
	{
		if (minimapUnit != null)
		{
			Object.DestroyImmediate(minimapUnit.gameObject, false);
			minimapUnit = null;
		}
	}

	public void _delegate_build_accepted()
	{
		tempObject = false;
		isLackResource = false;
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
	}

	public void _delegate_build_canceled()
	{
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
	}

	/// <summary>
	/// Writes _Select on every material of every renderer under body, inactive ones included.
	/// Renderer.materials hands back per-renderer instances, so only this object changes. With run
	/// false, or a value of 0, the materials kept at creation are restored through
	/// materialcontroller.Recover.
	/// </summary>
	public void Blink(bool run, float value)
	{
		if (body == null)
		{
			return;
		}
		if (!run)
		{
			value = 0f;
		}
		Renderer[] bodyRenderers = body.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer bodyRenderer in bodyRenderers)
		{
			foreach (Material material in bodyRenderer.materials)
			{
				material.SetFloat("_Select", value);
			}
		}
		if (value == 0f)
		{
			materialcontroller.Recover(baseGO);
		}
	}

	/// <summary>
	/// Same as the two-argument Blink, but also sets _LightPower on each material.
	/// </summary>
	public void Blink(bool run, float value, float power)
	{
		if (body == null)
		{
			return;
		}
		if (!run)
		{
			value = 0f;
		}
		Renderer[] bodyRenderers = body.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer bodyRenderer in bodyRenderers)
		{
			foreach (Material material in bodyRenderer.materials)
			{
				material.SetFloat("_Select", value);
				material.SetFloat("_LightPower", power);
			}
		}
		if (value == 0f)
		{
			materialcontroller.Recover(baseGO);
		}
	}

	/// <summary>
	/// Starts a blink that CheckBlinkTime turns off once Time.time passes now + time.
	/// </summary>
	public void Blink(float blinkSpeed, float power, float time)
	{
		Blink(true, blinkSpeed, power);
		blinkTime = Time.time + time;
	}

	private void CheckBlinkTime()
	{
		if (blinkTime > 0f && blinkTime < Time.time)
		{
			blinkTime = -1f;
			Blink(false, 0f, 0f);
		}
	}

	/// <summary>
	/// Skips the listed kinds; otherwise spawns a hit effect at dm_target with a 0.5 second life
	/// and plays one of two clips with equal chance.
	/// </summary>
	public void ShowAggroEffect()
	{
		if (kind == 20 || kind == 27 || kind == 2001 || kind == 2002 || kind == 2003 || kind == 17)
		{
			return;
		}
		GameObject effect = InstantObjectManager.Make("Prefabs/Effects/eff_attack_hit", dm_target.position, 0.5f, null);
		if (effect != null)
		{
			effect.SetActive(true);
			Animator animator = effect.GetComponentInChildren<Animator>();
			if (!animator.gameObject.activeInHierarchy)
			{
				return;
			}
			if (Random.Range(0, 2) == 0)
			{
				animator.Play("ef_attack_hit01");
			}
			else
			{
				animator.Play("ef_attack_hit02");
			}
		}
	}

	/// <summary>
	/// A positive aggro creates the effect once and keeps it until aggro 0. It is parented to
	/// baseGO for units and left unparented for buildings, and it records this object as the room's
	/// lastAggroObj. The clip goes by thresholds of 40: aggro 75 plays agro02 and 200 plays agro05.
	/// Negative aggro does nothing.
	/// </summary>
	public void ShowAggro(int aggro)
	{
		if (aggro > 0)
		{
			if (aggro_eff == null)
			{
				if (this is TBuildingObj)
				{
					aggro_eff = InstantObjectManager.MakeSingle("Prefabs/Effects/eff_attack_agro2", dm_target.position, 0f, null, TsLoadRequest.LoadType.Resources, 1f);
				}
				else if (this is TUnitObj)
				{
					aggro_eff = InstantObjectManager.MakeSingle("Prefabs/Effects/eff_attack_agro2", dm_target.position, 0f, baseGO, TsLoadRequest.LoadType.Resources, 1f);
				}
				NrTSingleton<BattleRoom>.Instance.lastAggroObj = this;
			}
			if (aggro_eff == null)
			{
				return;
			}
			aggro_eff.SetActive(true);
			Animator animator = aggro_eff.GetComponentInChildren<Animator>();
			if (animator == null)
			{
				return;
			}
			if (!animator.gameObject.activeInHierarchy)
			{
				return;
			}
			if (aggro <= 40)
			{
				animator.Play("ef_attack_agro01");
				AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
			}
			else if (aggro <= 80)
			{
				animator.Play("ef_attack_agro02");
				AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
			}
			else if (aggro <= 120)
			{
				animator.Play("ef_attack_agro03");
				AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
			}
			else if (aggro <= 160)
			{
				animator.Play("ef_attack_agro04");
				AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
			}
			else
			{
				animator.Play("ef_attack_agro05");
				AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
			}
		}
		else if (aggro == 0 && aggro_eff != null)
		{
			aggro_eff.SetActive(false);
			aggro_eff = null;
			NrTSingleton<BattleRoom>.Instance.lastAggroObj = null;
		}
	}

	/// <summary>
	/// Swaps between the normal and floating building shaders on all materials under baseGO.
	/// </summary>
	public void Floating(bool bFloating)
	{
		if (bFloating)
		{
			materialcontroller.ChangeShader(baseGO, "TT_Building", "TT_Building_floating");
		}
		else
		{
			materialcontroller.ChangeShader(baseGO, "TT_Building_floating", "TT_Building");
		}
	}

	public virtual void Drag(Vector3 pos, Vector3 fix)
	{
	}

	public Vector3 GetLogicPosition()
	{
		return logicPosition;
	}

	/// <summary>
	/// Air movers are shifted by -1 on x and z. Unit types 1, 2 and 4 with an even size above 1 in
	/// RTS rooms are shifted by +0.5. For example, size 2 at (10, 0, 10) is stored as (10.5, 0,
	/// 10.5).
	/// </summary>
	public void SetLogicPosition(Vector3 pos)
	{
		if (unitInfo.MoveType == BaseTable.NrUnitInfo.eMoveType.Air)
		{
			pos.x--;
			pos.z--;
		}
		else if (unitInfo.Type == 1 || unitInfo.Type == 2 || unitInfo.Type == 4)
		{
			if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS && unitInfo.Size > 1 && unitInfo.Size % 2 == 0)
			{
				pos.x += 0.5f;
				pos.z += 0.5f;
			}
		}
		logicPosition = pos;
	}

	public void SetPosition(float x, float y, float z)
	{
		SetPosition(new Vector3(x, y, z));
	}

	public virtual void SetPosition(Vector3 pos)
	{
		if (baseGO != null)
		{
			baseGO.transform.position = pos;
		}
	}

	public virtual void OnCreate()
	{
	}

	public virtual void OnDestory()
	{
	}

	/// <summary>
	/// Destroys baseGO and hides the aggro effect; nothing else is released here.
	/// </summary>
	public virtual void OnRemove()
	{
		if (baseGO != null)
		{
			Object.Destroy(baseGO);
			baseGO = null;
			if (aggro_eff != null)
			{
				aggro_eff.SetActive(false);
				aggro_eff = null;
			}
		}
	}

	/// <summary>
	/// Per-frame driver. Gaps over 2 units snap the transform to logicPosition; smaller gaps use
	/// SmoothDamp with a 0.05 second smoothing time and logicPosVeclocity as its velocity state.
	/// The timed checks then run in a fixed order, with the deferred remove and die checks last.
	/// </summary>
	public virtual void OnUpdate()
	{
		if (logicPosition != Vector3.zero && logicPosition != baseGO.transform.position)
		{
			float distance = Vector3.Distance(logicPosition, baseGO.transform.position);
			if (distance > 2f)
			{
				baseGO.transform.position = logicPosition;
			}
			else
			{
				baseGO.transform.position = Vector3.SmoothDamp(baseGO.transform.position, logicPosition, ref logicPosVeclocity, 0.05f);
			}
		}
		UpdateShowSubRange();
		CheckBlinkTime();
		if (trans_center != null)
		{
			CenterPos = trans_center.position;
		}
		else if (bodyTrans != null)
		{
			CenterPos = bodyTrans.position;
		}
		// Retries a stored minimap registration once the viewer's list exists, and keeps asking
		// the viewer to attach it while in an RTS room.
		if (reserveMinimapUnit)
		{
			if (BattleRoomViewer.viewer.minimapobjectlist != null)
			{
				reserveMinimapUnit = false;
				AddMinimapUnit(reserveMinimapKind, reserveMinimapAlly);
			}
			else if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS)
			{
				BattleRoomViewer.viewer.AttachMinimapObject();
			}
		}
		UpdateShowHp();
		UpdateUnitCheck();
		UpdateGauge();
		UpdateVisibility();
		CheckRemove();
		CheckDie();
	}

	/// <summary>
	/// The base attack only plays sounds, keyed on this object's own tables; the target's kind is
	/// passed along but unused by PlayAttackSound.
	/// </summary>
	public virtual void Attack(TBaseObj obj, bool playAttackSound)
	{
		if (playAttackSound)
		{
			PlayAttackSound(obj.kind);
		}
	}

	public virtual int MoveTo(Vector3 pos, bool usePathFind = true)
	{
		return -1;
	}

	public virtual void Move()
	{
	}

	public virtual void LookTo(Vector3 pos, float time)
	{
	}

	public virtual void Rotate(float angle, float time)
	{
	}

	public virtual void Knockback(Vector3 _pos, float distance, float speed)
	{
	}

	public virtual void Stop()
	{
	}

	public virtual void OpenGate()
	{
	}

	public virtual bool IsMoving()
	{
		return false;
	}

	public virtual float GetBound()
	{
		return 0f;
	}

	public virtual void SetColorFromMovable()
	{
	}

	/// <summary>
	/// The base hit only plays a sound chosen from the attacker's kind.
	/// </summary>
	public virtual void Hit(int attackerKind, int hp, int maxhp, int damage, bool playHitSound)
	{
		if (playHitSound)
		{
			PlayHitSound(attackerKind);
		}
	}

	public virtual void Healed()
	{
	}

	public virtual void BuildUp(bool bShow)
	{
	}

	public virtual void ShowAttackLimit(int limit)
	{
	}

	public virtual NavGridAgent GetAgent()
	{
		return null;
	}

	public virtual Vector3 GetDirection()
	{
		return baseGO.transform.forward;
	}

	public virtual void SetDirection(float angle, bool forceupdate)
	{
	}

	public virtual void SetDirection(Vector3 dir, bool forceupdate)
	{
	}

	public virtual void SetFireDirection(float angle)
	{
	}

	public virtual void LookAt(Vector3 target, bool forceupdate = false)
	{
	}

	public virtual void LookAt(float angle)
	{
	}

	public virtual void Rotate(float angle)
	{
	}

	public virtual void LookOut()
	{
	}

	/// <summary>
	/// Clears the freeze, trap and stun effects and the magic-use highlight; subclasses add the
	/// actual removal.
	/// </summary>
	public virtual void RemoveUnit()
	{
		ShowBeFreezed(false, -1f);
		ShowBeTrapped(false, -1f);
		ShowBeStuned(false);
		if (attackMainPvPDlg != null)
		{
			attackMainPvPDlg.DisableMagicUseEffect(this);
		}
	}

	/// <summary>
	/// Schedules RemoveUnit, which CheckRemove calls from OnUpdate once Time.time passes the
	/// deadline.
	/// </summary>
	public void RemoveUnit(float time)
	{
		removeCheckTime = time + Time.time;
	}

	private void CheckRemove()
	{
		if (removeCheckTime > 0f && Time.time > removeCheckTime)
		{
			RemoveUnit();
		}
	}

	public virtual void Die()
	{
		ShowBeFreezed(false, -1f);
		ShowBeTrapped(false, -1f);
		ShowBeStuned(false);
		ShowBurn(false, -1f);
		if (attackMainPvPDlg != null)
		{
			attackMainPvPDlg.DisableMagicUseEffect(this);
		}
	}

	/// <summary>
	/// Schedules Die, which CheckDie calls from OnUpdate once Time.time passes the deadline.
	/// </summary>
	public void Die(float time)
	{
		dieCheckTime = time + Time.time;
	}

	private void CheckDie()
	{
		if (dieCheckTime > 0f && Time.time > dieCheckTime)
		{
			Die();
		}
	}

	public virtual void OnClick()
	{
	}

	/// <summary>
	/// The hit table's attack sound is skipped when named "NONE". Unit types 1, 2 and 4 of the
	/// listed kinds also speak: the first list has 7 voice variants, the second 4. Random.Range(1,
	/// talkCount + 1) picks 1 to talkCount, so a count of 4 gives suffixes 01 to 04.
	/// </summary>
	public void PlayAttackSound(int targetKind)
	{
		if (hitInfo != null && hitInfo.attackSoundName != "NONE")
		{
			string attackSound = string.Format("{0}{1}", hitInfo.attackSoundName, Random.Range(1, hitInfo.attackSoundCount - 1));
			AudioManager.Instance.PlaySFX(baseGO, attackSound, true, AudioManager.ePlayType.OVERLAP);
		}
		if (unitInfo.Type == 2 || unitInfo.Type == 1 || unitInfo.Type == 4)
		{
			int talkCount = 0;
			if (kind == 1005 || kind == 1004 || kind == 1008 || kind == 1019 || kind == 1010 || kind == 1016 || kind == 1009 || kind == 1006 || kind == 1007 || kind == 1029 || kind == 1054)
			{
				talkCount = 7;
			}
			else if (kind == 1021 || kind == 1014 || kind == 1013 || kind == 1011 || kind == 1015 || kind == 1012 || kind == 1030 || kind == 1033 || kind == 1034 || kind == 1035 || kind == 1036 || kind == 1037 || kind == 1038 || kind == 1040 || kind == 1041 || kind == 1042 || kind == 1043 || kind == 1044 || kind == 1045)
			{
				talkCount = 4;
			}
			if (talkCount > 0)
			{
				string talkSound = string.Format("CHAR/{0}_attack_talk_0{1}", code, Random.Range(1, talkCount + 1));
				AudioManager.Instance.PlaySFXInterval(baseGO, talkSound, true, AudioManager.ePlayType.OVERLAP);
			}
		}
	}

	/// <summary>
	/// targetKind is the attacker's kind passed from Hit. Its hit table entry picks the sound, and
	/// "UNUSE" stays silent. Without a usable entry, listed kinds fall back to blue or red bullet
	/// hits or to per-kind variants, e.g. a count of 3 gives suffixes 01 to 03. Negative kinds,
	/// kind 1054, and calls with no battle room play nothing.
	/// </summary>
	private void PlayHitSound(int targetKind)
	{
		if (targetKind < 0)
		{
			return;
		}
		if (targetKind == 1054)
		{
			return;
		}
		if (SimBattleStage.battleRoom == null)
		{
			return;
		}
		BaseTable.NrUnitInfo targetInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(targetKind, SimBattleStage.battleRoom.Type);
		if (targetInfo == null)
		{
			Debug.LogError("타겟 정보가 없습니다. " + targetKind);
			return;
		}
		BaseTable.NrHitInfo targetHitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(targetInfo.HitCode);
		if (targetHitInfo != null && targetHitInfo.hitSoundName != "NONE")
		{
			if (targetHitInfo.hitSoundName != "UNUSE")
			{
				string hitSound = string.Format("{0}{1}", targetHitInfo.hitSoundName, Random.Range(1, targetHitInfo.hitSoundCount - 1));
				AudioManager.Instance.PlaySFX(baseGO, hitSound, true, AudioManager.ePlayType.OVERLAP);
			}
		}
		else if (targetKind == 1021 || targetKind == 1015 || targetKind == 1010 || targetKind == 1007)
		{
			AudioManager.Instance.PlaySFX(baseGO, "CHAR/bullet_blue_hit_01", true, AudioManager.ePlayType.OVERLAP);
		}
		else if (targetKind == 1013 || targetKind == 1016)
		{
			AudioManager.Instance.PlaySFX(baseGO, "CHAR/bullet_red_hit_01", true, AudioManager.ePlayType.OVERLAP);
		}
		else if (targetKind != 2002 && targetKind != 2003)
		{
			int hitCount = 0;
			if (targetKind == 1005 || targetKind == 1023 || targetKind == 1053 || targetKind == 1004)
			{
				hitCount = 5;
			}
			else if (targetKind == 1009)
			{
				hitCount = 4;
			}
			else if (targetKind == 1019 || targetKind == 1011 || targetKind == 1012 || targetKind == 1030 || targetKind == 1035 || targetKind == 1038)
			{
				hitCount = 3;
			}
			else if (targetKind == 1018 || targetKind == 1027 || targetKind == 1008 || targetKind == 1006 || targetKind == 1029 || targetKind == 1014 || targetKind == 1033 || targetKind == 1034 || targetKind == 1036 || targetKind == 1040 || targetKind == 1041 || targetKind == 1042 || targetKind == 1044 || targetKind == 1045)
			{
				hitCount = 2;
			}
			if (hitCount > 0)
			{
				string hitSound = string.Format("CHAR/{0}_hit_0{1}", targetInfo.Code, Random.Range(1, hitCount + 1));
				AudioManager.Instance.PlaySFX(baseGO, hitSound, true, AudioManager.ePlayType.OVERLAP);
			}
		}
	}

	/// <summary>
	/// Casts a ray down from height 10 for 11 units, against the D00_TERRAIN layer only, at map
	/// point (x, y); pos is the hit point, and the return says whether anything was hit.
	/// </summary>
	private bool CalcTerrainPos(int x, int y, out Vector3 pos)
	{
		int terrainMask = 1 << LayerMask.NameToLayer("D00_TERRAIN");
		Ray ray = new Ray(new Vector3((float)x, 10f, (float)y), -Vector3.up);
		RaycastHit hit;
		bool isHit = Physics.Raycast(ray, out hit, 11f, terrainMask);
		pos = hit.point;
		return isHit;
	}

	/// <summary>
	/// Picks the HP prefab path and gauge colour without creating a head-up; change_hpgauge_color
	/// only affects controls that already exist.
	/// </summary>
	public void HP_Bar_Initialize_Defense(bool bAlly)
	{
		if (this is TBuildingObj)
		{
			if (IsBarricade())
			{
				HP_Bar_Name = "Unit/HP_Char";
			}
			else
			{
				HP_Bar_Name = "Building/HP_Building2";
			}
		}
		else if (this is TUnitObj)
		{
			Transform hpTrans = baseGO.transform.FindChild("HP");
			if (hpTrans != null)
			{
				hpTrans.gameObject.SetActive(false);
			}
			if (IsGeneral())
			{
				HP_Bar_Name = "Unit/HP_General";
			}
			else
			{
				HP_Bar_Name = "Unit/HP_Char";
			}
		}
		if (bAlly)
		{
			change_hpgauge_color(new Color(0.22745098f, 1f, 0.1254902f));
		}
		else
		{
			change_hpgauge_color(new Color(0.9019608f, 0f, 0f));
		}
	}

	/// <summary>
	/// A negative HPGaugeType means no HP bar at all, leaving HP_Object null. A positive one uses
	/// the table-driven setup. Otherwise the prefab is chosen by class. Three control layouts
	/// follow: plain units and barricades use HPBarProgress, generals use a progress bar plus three
	/// sprites and an optional nickname, and other buildings use a sprite on a UIProgressBar.
	/// </summary>
	private void HP_Bar_Initialize(bool bAlly)
	{
		if (unitInfo != null && unitInfo.HPGaugeType < 0)
		{
			return;
		}
		if (unitInfo != null && unitInfo.HPGaugeType > 0)
		{
			HPGaugeTypeSetting(unitInfo.HPGaugeType);
		}
		else
		{
			if (this is TBuildingObj)
			{
				BuildingHP_PrefabNameSetting();
			}
			else if (this is TUnitObj)
			{
				UnitHP_PrefabNameSetting();
			}
			HP_Object = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, HP_Bar_Name, false);
			if (HP_Object != null)
			{
				if ((this is TUnitObj || IsBarricade()) && !IsGeneral())
				{
					HP_Progress = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<HPBarProgress>(HP_Object, "Foreground");
					HP_Progress.value = 1f;
				}
				else if (IsGeneral())
				{
					showHpProgress = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UIProgressBar>(HP_Object, "Foreground");
					m_General_HPBarSprite[0] = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Gem");
					m_General_HPBarSprite[1] = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");
					m_General_HPBarSprite[2] = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");
					showHpGuage = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");
					Transform nickNameTrans = HP_Object.transform.FindChild("NickName");
					Transform backgroundTrans = HP_Object.transform.FindChild("TransparentBg");
					bool showNickName = false;
					// The general's nickname shows only in simulated battle or its replay, in RTS,
					// and after the quest behind open-limit number 10002 is complete.
					if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SimBattle || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SimBattleReplay)
					{
						if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS)
						{
							string questUnique = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10002);
							showNickName = NrTSingleton<QuestManager>.Instance.IsQuestComplete(questUnique);
						}
					}
					nickNameTrans.gameObject.SetActive(showNickName);
					backgroundTrans.gameObject.SetActive(showNickName);
					if (showNickName)
					{
						nickNameTrans = nickNameTrans.FindChild("Label");
						UILabel nickNameLabel = nickNameTrans.GetComponent<UILabel>();
						Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
						nickNameLabel.text = player.NickName;
					}
				}
				else
				{
					showHpGuage = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");
					showHpProgress = HP_Object.GetComponent<UIProgressBar>();
					showHpProgress.value = 1f;
				}
				// Most units, apart from kinds 1053 and 1023 and workers, start with their bar
				// visible only when a battle room exists and its type is not Attack.
				if (this is TUnitObj && kind != 1053 && kind != 1023 && !GameDef.IsWorker(kind))
				{
					bool showHp = SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.Attack;
					HP_Object.SetActive(showHp);
				}
			}
		}
		HPBarColorSetting(bAlly);
		if (GlobalFunc.GetBlindHpBar())
		{
			HP_Object.SetActive(false);
		}
	}

	/// <summary>
	/// A room plus a positive HPGaugeType uses the owner-relative colours. With no room, or an
	/// Attack room, colours follow bAlly alone. Other rooms go by the owning player and by whether
	/// teams are multi-team; nothing changes when the player is not found.
	/// </summary>
	public void HPBarColorSetting(bool bAlly)
	{
		if (SimBattleStage.battleRoom != null && unitInfo != null && unitInfo.HPGaugeType > 0)
		{
			HPBarColorTypeSetting(unitInfo.HPGaugeType);
		}
		else
		{
			string colorName = string.Empty;
			if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.Attack)
			{
				if (kind == 20 || kind == 27)
				{
					if (bAlly)
					{
						change_hpgauge_color(new Color(0.22745098f, 1f, 0.1254902f));
					}
					else
					{
						change_hpgauge_color(new Color(0.9019608f, 0f, 0f));
					}
				}
				else if (this is TUnitObj)
				{
					if (IsGeneral())
					{
						if (bAlly)
						{
							colorName = "Green";
						}
						else
						{
							colorName = "Red";
						}
						m_General_HPBarSprite[0].spriteName = string.Format("Gem_{0}", colorName);
						m_General_HPBarSprite[1].spriteName = string.Format("TransparentBg_{0}", colorName);
						m_General_HPBarSprite[2].spriteName = string.Format("Bar_{0}", colorName);
					}
					else if (bAlly)
					{
						change_hpgauge_color(new Color(0.22745098f, 1f, 0.1254902f));
					}
					else
					{
						change_hpgauge_color(new Color(0.9019608f, 0f, 0f));
					}
				}
				else if (this is TBuildingObj)
				{
					if (bAlly)
					{
						colorName = "Bar_{0}_Building";
						showHpGuage.spriteName = string.Format(colorName, "Blue");
						showHpGuage.color = Color.white;
						guageHp_color = Color.white;
					}
					else
					{
						colorName = "Bar_{0}_Building";
						showHpGuage.spriteName = string.Format(colorName, "Red");
						showHpGuage.color = Color.white;
						guageHp_color = Color.white;
					}
				}
			}
			else
			{
				Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
				bool isMultiTeam = TeamManager.Instance.GetMultiTeam();
				if (player != null)
				{
					if (isMultiTeam)
					{
						MultiTeamHPColorSetting(player);
					}
					else
					{
						NormalTeamHPColorSetting(player, bAlly);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only team IDs 1 to 5 are coloured, and the team colour index 0 to 3 picks the name. Any
	/// other index leaves the name empty, so sprite names become e.g. "Gem_".
	/// </summary>
	private void MultiTeamHPColorSetting(Simulator.BattlePlayer l_bpPlayer)
	{
		string colorName = string.Empty;
		if (l_bpPlayer.teamID != 0 && l_bpPlayer.teamID < 6)
		{
			switch (TeamManager.Instance.GetTeamColorIdx(l_bpPlayer))
			{
			case 0:
				colorName = "Blue";
				break;
			case 1:
				colorName = "SkyBlue";
				break;
			case 2:
				colorName = "Red";
				break;
			case 3:
				colorName = "Orange";
				break;
			}
			if (IsGeneral())
			{
				m_General_HPBarSprite[0].spriteName = string.Format("Gem_{0}", colorName);
				m_General_HPBarSprite[1].spriteName = string.Format("TransparentBg_{0}", colorName);
				m_General_HPBarSprite[2].spriteName = string.Format("Bar_{0}", colorName);
			}
			else if (this is TBuildingObj)
			{
				string spriteFormat = "Bar_{0}_Building";
				showHpGuage.spriteName = string.Format(spriteFormat, colorName);
				showHpGuage.color = Color.white;
				guageHp_color = Color.white;
			}
			else
			{
				change_hpgauge_color(TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.HPBar, l_bpPlayer));
			}
		}
	}

	/// <summary>
	/// The owner's objects are green, allies blue and the rest red. Generals swap sprites and
	/// buildings swap a white-tinted sprite. Other units take HPBar table colour 1, 0 or 2 in the
	/// same order.
	/// </summary>
	private void NormalTeamHPColorSetting(Simulator.BattlePlayer l_bpPlayer, bool bAlly)
	{
		string colorName = string.Empty;
		if (l_bpPlayer.uid == NrTSingleton<CUser>.Instance.UID)
		{
			if (IsGeneral())
			{
				colorName = "Green";
				m_General_HPBarSprite[0].spriteName = string.Format("Gem_{0}", colorName);
				m_General_HPBarSprite[1].spriteName = string.Format("TransparentBg_{0}", colorName);
				m_General_HPBarSprite[2].spriteName = string.Format("Bar_{0}", colorName);
			}
			else if (this is TBuildingObj)
			{
				colorName = "Bar_{0}_Building";
				if (showHpGuage != null)
				{
					showHpGuage.spriteName = string.Format(colorName, "Green");
					showHpGuage.color = Color.white;
				}
				guageHp_color = Color.white;
			}
			else
			{
				change_hpgauge_color(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.HPBar, 1));
			}
		}
		else if (bAlly)
		{
			if (IsGeneral())
			{
				colorName = "Blue";
				m_General_HPBarSprite[0].spriteName = string.Format("Gem_{0}", colorName);
				m_General_HPBarSprite[1].spriteName = string.Format("TransparentBg_{0}", colorName);
				m_General_HPBarSprite[2].spriteName = string.Format("Bar_{0}", colorName);
			}
			else if (this is TBuildingObj)
			{
				colorName = "Bar_{0}_Building";
				if (showHpGuage != null)
				{
					showHpGuage.spriteName = string.Format(colorName, "Blue");
					showHpGuage.color = Color.white;
				}
				guageHp_color = Color.white;
			}
			else
			{
				change_hpgauge_color(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.HPBar, 0));
			}
		}
		else if (IsGeneral())
		{
			colorName = "Red";
			m_General_HPBarSprite[0].spriteName = string.Format("Gem_{0}", colorName);
			m_General_HPBarSprite[1].spriteName = string.Format("TransparentBg_{0}", colorName);
			m_General_HPBarSprite[2].spriteName = string.Format("Bar_{0}", colorName);
		}
		else if (this is TBuildingObj)
		{
			colorName = "Bar_{0}_Building";
			if (showHpGuage != null)
			{
				showHpGuage.spriteName = string.Format(colorName, "Red");
				showHpGuage.color = Color.white;
			}
			guageHp_color = Color.white;
		}
		else
		{
			change_hpgauge_color(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.HPBar, 2));
		}
	}

	/// <summary>
	/// Default HP head-up paths for units when the table gives no gauge type.
	/// </summary>
	private void UnitHP_PrefabNameSetting()
	{
		if (IsGeneral())
		{
			HP_Bar_Name = "unit/hp_general2";
		}
		else
		{
			HP_Bar_Name = "unit/hp_char";
		}
	}

	/// <summary>
	/// Barricade kinds 20 and 27 use the unit bar, kind 15 the palace bar, and other buildings the
	/// building bar.
	/// </summary>
	private void BuildingHP_PrefabNameSetting()
	{
		switch (kind)
		{
		case 20:
		case 27:
			HP_Bar_Name = "unit/hp_char";
			break;
		case 15:
			HP_Bar_Name = "building/hp_building_palace2";
			break;
		default:
			HP_Bar_Name = "building/hp_building2";
			break;
		}
	}

	/// <summary>
	/// Shows the bar at percent for time seconds. Passing -1 reuses the last value. Otherwise a
	/// change under 0.01 is ignored unless the last value was 1, so 0.505 after 0.5 is dropped.
	/// Zero or negative percent, or negative time, hides the bar. Fog, whether from the viewer or
	/// the renderer, also hides it. Otherwise the control matching the layout is updated and
	/// listeners are told.
	/// </summary>
	public void ShowHP(float percent, float time)
	{
		if (baseGO == null || HP_Object == null)
		{
			return;
		}
		if (GlobalFunc.GetBlindHpBar())
		{
			HP_Object.SetActive(false);
			return;
		}
		if (percent == -1f)
		{
			percent = lastShowHp;
		}
		else
		{
			if (System.Math.Abs(lastShowHp - percent) < 0.01f && lastShowHp != 1f)
			{
				return;
			}
			if (percent <= 0f || time < 0f)
			{
				HP_Object.SetActive(false);
				return;
			}
		}
		if (BattleRoomViewer.viewer != null && !BattleRoomViewer.viewer.CheckFogVisible(CenterPos))
		{
			HP_Object.SetActive(false);
			return;
		}
		if (fowRenderer != null && !fowRenderer.isVisible)
		{
			HP_Object.SetActive(false);
			return;
		}
		HP_Object.SetActive(true);
		if (unitInfo.HPGaugeType > 0)
		{
			if (HP_Progress != null)
			{
				HP_Progress.value = percent;
			}
			else if (showHpProgress != null)
			{
				showHpProgress.value = percent;
			}
		}
		else if ((this is TUnitObj || IsBarricade()) && !IsGeneral())
		{
			if (HP_Progress != null)
			{
				HP_Progress.value = percent;
			}
		}
		else if (IsGeneral())
		{
			if (showHpProgress != null)
			{
				showHpProgress.value = percent;
			}
		}
		else if (showHpGuage != null && showHpProgress != null)
		{
			showHpGuage.color = guageHp_color;
			showHpProgress.value = percent;
		}
		// Buildings also get the value as a whole percentage; 0.456 becomes 45.
		if (this is TBuildingObj)
		{
			((TBuildingObj)this).ShowBuildingHpEvent((int)(percent * 100f));
		}
		// In RTS, for the local player's objects, the PvP dialog receives the HP while it is
		// active.
		if (BattleRoomViewer.IsRTS && owner_uid == NrTSingleton<CUser>.Instance.UID && attackMainPvPDlg.gameObject.activeInHierarchy)
		{
			if (this is TUnitObj)
			{
				if (GameDef.IsGeneral(kind) && showHpProgress != null)
				{
					attackMainPvPDlg.UpdateHp(id, showHpProgress.value);
				}
				else if (HP_Progress != null)
				{
					attackMainPvPDlg.Update_CurrentSelectObjHp(kind, ID, HP_Progress.value / 50f);
				}
			}
			if (showHpProgress != null)
			{
				attackMainPvPDlg.Update_CurrentSelectObjHp(kind, ID, showHpProgress.value);
			}
		}
		// In a local Attack simulation, the value is also sent to the attack dialog's general HP
		// display.
		if (owner_uid == NrTSingleton<CUser>.Instance.UID && Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SimBattle && SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.Attack)
		{
			AttackMainDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New7");
			if (attackMainDlg != null && attackMainDlg.gameObject.activeInHierarchy)
			{
				attackMainDlg.UpdateGeneralHp(kind, percent);
			}
		}
		hpShowStartTime = Time.time + time;
		lastShowHp = percent;
	}

	/// <summary>
	/// Reads the HPBarProgress value when present, otherwise the progress bar value, otherwise 0.
	/// </summary>
	public float GetCurrentHPValue()
	{
		if (HP_Progress != null)
		{
			return HP_Progress.GetHPValue();
		}
		if (showHpProgress != null)
		{
			return showHpProgress.value;
		}
		return 0f;
	}

	/// <summary>
	/// Hides the bar once the deadline set by ShowHP passes, and sets lastShowHp to -1 so the next
	/// ShowHP is not treated as a duplicate. RTS units and kind 1018 are never auto-hidden here.
	/// </summary>
	public void UpdateShowHp()
	{
		if (HP_Object == null)
		{
			return;
		}
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS && this is TUnitObj)
		{
			return;
		}
		if (hpShowStartTime > 0f && kind != 1018 && Time.time > hpShowStartTime)
		{
			HP_Object.SetActive(false);
			hpShowStartTime = 0f;
			lastShowHp = -1f;
		}
	}

	/// <summary>
	/// Only buildings change colour: Player1 gets green, any other player red, and the colour is
	/// remembered for BlinkHpGauge.
	/// </summary>
	private void setguagecolor(BattleAlly.ePlayer player)
	{
		if (HP_Object == null)
		{
			return;
		}
		if (this is TBuildingObj)
		{
			if (player == BattleAlly.ePlayer.Player1)
			{
				showHpGuage.color = new Color(0f, 1f, 0f);
			}
			else
			{
				showHpGuage.color = new Color(1f, 0f, 0f);
			}
			guageHp_color = showHpGuage.color;
		}
	}

	/// <summary>
	/// Allies are marked not jumpable; SetEnemy makes units jumpable and turns off auto-detour.
	/// </summary>
	public void SetAlly(BattleAlly.ePlayer player)
	{
		setguagecolor(player);
		if (this is TUnitObj)
		{
			((TUnitObj)this).Jumpable = false;
		}
	}

	public void SetEnemy(BattleAlly.ePlayer player)
	{
		setguagecolor(player);
		if (this is TUnitObj)
		{
			((TUnitObj)this).Jumpable = true;
			((TUnitObj)this).SetAutoDetour(false);
		}
	}

	public void Remove()
	{
		OnRemove();
	}

	/// <summary>
	/// isVisible is recorded even when a destroyed-looking building skips the change; otherwise the
	/// body, collider and center marker follow show.
	/// </summary>
	public void Show(bool show)
	{
		isVisible = show;
		if (this is TBuildingObj && ((TBuildingObj)this).IsShowDestroy())
		{
			return;
		}
		if (body != null)
		{
			body.SetActive(show);
			if (col != null)
			{
				col.enabled = show;
			}
		}
		if (trans_center != null)
		{
			trans_center.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// General status comes from the unit table for the current room type, or from the default type
	/// with no room.
	/// </summary>
	public bool IsGeneral()
	{
		if (SimBattleStage.battleRoom == null)
		{
			return NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, BaseTable.NrUnitInfoType.Default);
		}
		return NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, SimBattleStage.battleRoom.Type);
	}

	/// <summary>
	/// In RTS, kinds 998, 999, 1000 and 1002 are never defense towers; elsewhere only 999 is
	/// excluded.
	/// </summary>
	public bool IsDefenseTower()
	{
		if (BattleRoomViewer.IsRTS)
		{
			if (kind == 999 || kind == 998 || kind == 1000 || kind == 1002)
			{
				return false;
			}
			return GameDef.IsDefenseTower(kind);
		}
		if (kind == 999)
		{
			return false;
		}
		return GameDef.IsDefenseTower(kind);
	}

	/// <summary>
	/// Traps, barricades (kinds 20 and 27) and the listed tree kinds count as street buildings.
	/// </summary>
	public bool IsStreetBuilding()
	{
		return IsTrap() || IsBarricade() || IsTree();
	}

	public bool IsTrap()
	{
		return this is TBuildingObj && ((TBuildingObj)this).isTrap;
	}

	public bool IsBarricade()
	{
		switch (kind)
		{
		case 20:
		case 27:
			return true;
		default:
			return false;
		}
	}

	public bool IsTree()
	{
		if (kind == 25 || kind == 43 || kind == 45)
		{
			return true;
		}
		if (kind == 26 || kind == 42 || kind == 44)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates the range container once, under baseGO at the center (or body) local position,
	/// hidden until ShowRange.
	/// </summary>
	public void InitRangePref()
	{
		if (range == null && baseGO != null)
		{
			Object rangePrefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/attack_fov", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (rangePrefab == null)
			{
				Debug.LogError("Interface/attack_fov 가 없습니다");
				return;
			}
			range = Object.Instantiate(rangePrefab) as GameObject;
			range.transform.parent = baseGO.transform;
			if (trans_center != null)
			{
				range.transform.localPosition = trans_center.localPosition;
			}
			else
			{
				range.transform.localPosition = body.transform.localPosition;
			}
			range.SetActive(false);
		}
	}

	/// <summary>
	/// Builds the range children once each, sizing them as range * 2 + object size. The object size
	/// is the unit size, replaced by the larger building dimension; AttackRangeMax 4 with size 3
	/// gives a scale of 11. The drop-limit ring is set up before the attack-type checks, so it
	/// exists even when the result is false for "None" or for melee of reach 1 or less.
	/// </summary>
	public bool MakeRange()
	{
		BaseTable.NrUnitInfoType unitInfoType = BaseTable.NrUnitInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, unitInfoType);
		if (info == null)
		{
			Debug.LogError(string.Format("[MakeRange kind:{0} level:{1} type{2} Unitinfo is null]", kind, level, unitInfoType));
			return false;
		}
		float objectSize = info.Size;
		BaseTable.NrBuildingInfoType buildingInfoType = BaseTable.NrBuildingInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			buildingInfoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, buildingInfoType);
		if (buildingInfo != null)
		{
			objectSize = buildingInfo.SizeX > buildingInfo.SizeY ? buildingInfo.SizeX : buildingInfo.SizeY;
		}
		if (body == null)
		{
			return false;
		}
		InitRangePref();
		if (range == null)
		{
			Debug.LogError("Interface/attack_fov 가 없습니다");
			return false;
		}
		string childName = string.Empty;
		if (range_dropLimit == null && info.DropLimitSpace > 0f)
		{
			childName = "attack_range_large_red";
			range_dropLimit = NkUtil.GetChild(range, childName);
			if (range_dropLimit != null)
			{
				float scale = info.DropLimitSpace * 2f + objectSize;
				range_dropLimit.transform.localScale = new Vector3(scale, 0f, scale);
				range_dropLimit.transform.localPosition = Vector3.zero;
			}
		}
		if (info.AttackType == "Melee" && info.AttackRangeMax <= 1f)
		{
			return false;
		}
		if (info.AttackType == "None")
		{
			return false;
		}
		if (range_max == null)
		{
			// A positive attack angle selects the cone child named after the whole-degree angle,
			// e.g. 45.7 picks "attack_fov_45"; otherwise a full circle is used.
			if (info.AttackAngle > 0f)
			{
				childName = string.Format("attack_fov_{0}", (int)info.AttackAngle);
			}
			else
			{
				childName = "attack_range_large";
			}
			range_max = NkUtil.GetChild(range, childName);
			if (range_max != null)
			{
				float scale = info.AttackRangeMax * 2f + objectSize;
				range_max.transform.localScale = new Vector3(scale, 0f, scale);
				range_max.transform.localPosition = Vector3.zero;
			}
			else
			{
				MPLOG.LogError("attackFov에 " + info.AttackAngle + " 각도는 없습니다.", new object[0]);
			}
		}
		if (range_min == null && info.AttackRangeMin > 0f)
		{
			if (info.AttackAngle > 0f)
			{
				childName = string.Format("attack_fov_{0}_red", (int)info.AttackAngle);
			}
			else
			{
				childName = "attack_range_large_red";
			}
			range_min = NkUtil.GetChild(range, childName);
			if (range_min != null)
			{
				float scale = info.AttackRangeMin * 2f + objectSize;
				range_min.transform.localScale = new Vector3(scale, 0f, scale);
				range_min.transform.localPosition = Vector3.zero;
			}
			else
			{
				MPLOG.LogError("attackFov에 " + info.AttackAngle + " 각도는 없습니다.", new object[0]);
			}
		}
		if (subRange == null)
		{
			childName = "attack_fov_30_green";
			subRange = NkUtil.GetChild(range, childName);
			if (subRange != null)
			{
				float scale = info.AttackRangeMax * 2f + objectSize;
				subRange.transform.localScale = new Vector3(scale, 0f, scale);
				subRange.transform.localPosition = Vector3.zero;
			}
		}
		// Only traps get the yellow attack-area ring, scaled by the unit's AttackArea.
		if (IsTrap() && range_attackarea == null)
		{
			childName = "attack_range_large_yellow";
			range_attackarea = NkUtil.GetChild(range, childName);
			if (range_attackarea != null)
			{
				float scale = info.AttackArea * 2f + objectSize;
				range_attackarea.transform.localScale = new Vector3(scale, 0f, scale);
				range_attackarea.transform.localPosition = Vector3.zero;
			}
		}
		return true;
	}

	/// <summary>
	/// Same setup as InitRangePref, but for the separate dummy container.
	/// </summary>
	public void InitDummyRangePref()
	{
		if (dummyRange == null && baseGO != null)
		{
			Object rangePrefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/attack_fov", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (rangePrefab == null)
			{
				Debug.LogError("Interface/attack_fov 가 없습니다");
				return;
			}
			dummyRange = Object.Instantiate(rangePrefab) as GameObject;
			dummyRange.transform.parent = baseGO.transform;
			if (trans_center != null)
			{
				dummyRange.transform.localPosition = trans_center.localPosition;
			}
			else
			{
				dummyRange.transform.localPosition = body.transform.localPosition;
			}
			dummyRange.SetActive(false);
		}
	}

	/// <summary>
	/// Like MakeRange, but the caller supplies the angle and ranges, and the object size is 0
	/// without a building row. The result is false for rangeMax of 1 or less, and children are
	/// found only once.
	/// </summary>
	public bool MakeDummyRange(float angle, float rangeMax, float rangeMin)
	{
		if (body == null)
		{
			return false;
		}
		if (rangeMax <= 1f)
		{
			return false;
		}
		InitDummyRangePref();
		if (dummyRange == null)
		{
			Debug.LogError("Interface/attack_fov 가 없습니다");
			return false;
		}
		BaseTable.NrUnitInfoType unitInfoType = BaseTable.NrUnitInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, unitInfoType);
		if (info == null)
		{
			Debug.LogError(string.Format("[MakeRange kind:{0} level:{1} type{2} Unitinfo is null]", kind, level, unitInfoType));
			return false;
		}
		BaseTable.NrBuildingInfoType buildingInfoType = BaseTable.NrBuildingInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			buildingInfoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		float objectSize = 0f;
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, buildingInfoType);
		if (buildingInfo != null)
		{
			objectSize = buildingInfo.SizeX > buildingInfo.SizeY ? buildingInfo.SizeX : buildingInfo.SizeY;
		}
		string childName = string.Empty;
		if (dummyRange_max == null)
		{
			if (angle > 0f)
			{
				childName = string.Format("attack_fov_{0}", (int)angle);
			}
			else
			{
				childName = "attack_range_large";
			}
			dummyRange_max = NkUtil.GetChild(dummyRange, childName);
			if (dummyRange_max != null)
			{
				float scale = rangeMax * 2f + objectSize;
				dummyRange_max.transform.localScale = new Vector3(scale, 0f, scale);
				dummyRange_max.transform.localPosition = Vector3.zero;
			}
			else
			{
				MPLOG.LogError("attackFov에 " + angle + " 각도는 없습니다.", new object[0]);
			}
		}
		if (rangeMin > 0f && dummyRange_min == null)
		{
			if (angle > 0f)
			{
				childName = string.Format("attack_fov_{0}_red", (int)angle);
			}
			else
			{
				childName = "attack_range_large_red";
			}
			dummyRange_min = NkUtil.GetChild(dummyRange, childName);
			if (dummyRange_min != null)
			{
				float scale = rangeMin * 2f + objectSize;
				dummyRange_min.transform.localScale = new Vector3(scale, 0f, scale);
				dummyRange_min.transform.localPosition = Vector3.zero;
			}
			else
			{
				MPLOG.LogError("attackFov에 " + angle + " 각도는 없습니다.", new object[0]);
			}
		}
		dummyRange.SetActive(false);
		return true;
	}

	/// <summary>
	/// Angle 0 drops all dummy references and values. A new angle rebuilds through MakeDummyRange,
	/// which returns early on failure. The rings are then rescaled to range * 2 without the object
	/// size, so rangeMax 5 gives 10.
	/// </summary>
	public void SetDummyRange(float angle, float rangeMax, float rangeMin)
	{
		if (angle == 0f)
		{
			dummyRange = null;
			dummyRange_min = null;
			dummyRange_max = null;
			dummyAngle = 0f;
			dummyRangeMax = 0f;
			dummyRangeMin = 0f;
			return;
		}
		if (angle != dummyAngle)
		{
			dummyAngle = angle;
			dummyRangeMax = rangeMax;
			dummyRangeMin = rangeMin;
			if (!MakeDummyRange(angle, rangeMax, rangeMin))
			{
				return;
			}
		}
		float minScale = rangeMin * 2f;
		float maxScale = rangeMax * 2f;
		if (dummyRange_min != null)
		{
			dummyRange_min.transform.localScale = new Vector3(minScale, 0f, minScale);
		}
		if (dummyRange_max != null)
		{
			dummyRange_max.transform.localScale = new Vector3(maxScale, 0f, maxScale);
		}
	}

	/// <summary>
	/// Ignored when ranges are turned off globally or held by the quest flag; otherwise it updates
	/// the dummy geometry and shows or hides it.
	/// </summary>
	public void ShowDummyRange(bool bshow, float angle, float rangeMax, float rangeMin, bool force = false)
	{
		if (GlobalFunc.GetShowRange())
		{
			return;
		}
		if (showRangeForQuest && !force)
		{
			return;
		}
		SetDummyRange(angle, rangeMax, rangeMin);
		ShowDummyRange(bshow, false);
	}

	/// <summary>
	/// Hides the normal range first, so the two indicators never show together.
	/// </summary>
	public void ShowDummyRange(bool bshow, bool force = false)
	{
		if (showRangeForQuest && !force)
		{
			return;
		}
		if (dummyRange == null)
		{
			return;
		}
		ShowRange(false, false);
		if (dummyRange_min != null)
		{
			dummyRange_min.SetActive(bshow);
		}
		if (dummyRange_max != null)
		{
			dummyRange_max.SetActive(bshow);
		}
		dummyRange.SetActive(bshow);
	}

	/// <summary>
	/// Sets the quest flag, which stays set, and shows the range with force; later ordinary range
	/// calls then return early.
	/// </summary>
	public void ShowRangeForQuest(bool bShow)
	{
		showRangeForQuest = true;
		ShowRange(bShow, true);
	}

	public void ShowRangeForQuest(float time)
	{
		showRangeForQuest = true;
		ShowRange(time, true);
	}

	/// <summary>
	/// Builds the range on first use through MakeRange, then toggles every existing child together
	/// with the container.
	/// </summary>
	public void ShowRange(bool bshow, bool force = false)
	{
		if (GlobalFunc.GetShowRange())
		{
			return;
		}
		if (showRangeForQuest && !force)
		{
			return;
		}
		if (range == null && !MakeRange())
		{
			return;
		}
		if (range_min != null)
		{
			range_min.SetActive(bshow);
		}
		if (range_max != null)
		{
			range_max.SetActive(bshow);
		}
		range.SetActive(bshow);
		if (range_attackarea != null)
		{
			range_attackarea.SetActive(bshow);
		}
	}

	/// <summary>
	/// Rescales the rings to range * 2 without the object size, shows them, and destroys the
	/// container after time seconds. Destroyed Unity objects then compare equal to null, so a later
	/// call rebuilds them through MakeRange.
	/// </summary>
	public void ShowRange(float time, bool force = false)
	{
		if (GlobalFunc.GetShowRange())
		{
			return;
		}
		if (showRangeForQuest && !force)
		{
			return;
		}
		if (range == null && !MakeRange())
		{
			return;
		}
		BaseTable.NrUnitInfoType unitInfoType = BaseTable.NrUnitInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, unitInfoType);
		float minScale = info.AttackRangeMin * 2f;
		float maxScale = info.AttackRangeMax * 2f;
		if (range_min != null)
		{
			range_min.transform.localScale = new Vector3(minScale, 0f, minScale);
			range_min.SetActive(true);
		}
		if (range_max != null)
		{
			range_max.transform.localScale = new Vector3(maxScale, 0f, maxScale);
			range_max.SetActive(true);
		}
		range.SetActive(true);
		if (range_attackarea != null)
		{
			range_attackarea.SetActive(true);
		}
		Object.Destroy(range, time);
		if (range_attackarea != null)
		{
			Object.Destroy(range_attackarea, time);
		}
	}

	/// <summary>
	/// Turns the sub-range cone to lastAngle. While it shows, the simulated target of this unit
	/// blinks, and a different previous target stops blinking.
	/// </summary>
	public void ShowSubRange(bool bShow, bool force = false)
	{
		if (GlobalFunc.GetShowRange())
		{
			return;
		}
		if (showRangeForQuest && !force)
		{
			return;
		}
		if (subRange == null)
		{
			return;
		}
		subRange.transform.rotation = Quaternion.AngleAxis(lastAngle, Vector3.up);
		subRange.SetActive(bShow);
		isshowsubrange = bShow;
		Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(id);
		if (GameDef.IsTargetDead(unit))
		{
			return;
		}
		Simulator.BattleUnit target = unit.Target;
		if (GameDef.IsTargetDead(target))
		{
			return;
		}
		BattleUnitViewer targetViewer = BattleRoomViewer.viewer.GetUnit(target.ID);
		if (targetViewer == null)
		{
			return;
		}
		TBaseObj targetObj = targetViewer.get_obj();
		if (targetObj == null)
		{
			return;
		}
		targetObj.Blink(bShow, 1.3f, 10f);
		if (prev_targetobj != null && prev_targetobj != targetObj)
		{
			prev_targetobj.Blink(false, 0f);
		}
	}

	/// <summary>
	/// Shows the sub-range until now + time; UpdateShowSubRange hides it afterwards. A negative
	/// angle keeps the previous target angle.
	/// </summary>
	public void ShowSubRange(float time, float angle, bool force = false)
	{
		if (GlobalFunc.GetShowRange())
		{
			return;
		}
		if (showRangeForQuest && !force)
		{
			return;
		}
		showSubRangeTime = Time.time + time;
		ShowSubRange(true, false);
		if (angle >= 0f)
		{
			showSubRangeAngle = angle;
		}
	}

	/// <summary>
	/// Moves lastAngle 20% of the way each frame until it is within 1 degree, then snaps. From 0
	/// toward 90 it goes 18, 32.4, 43.9 and so on, feeding SetFireDirection every frame.
	/// </summary>
	public void UpdateShowSubRange()
	{
		if (showSubRangeTime > 0f)
		{
			if (showSubRangeTime < Time.time)
			{
				ShowSubRange(false, false);
				showSubRangeTime = 0f;
			}
			else
			{
				if (System.Math.Abs(showSubRangeAngle - lastAngle) > 1f)
				{
					lastAngle = Mathf.Lerp(lastAngle, showSubRangeAngle, 0.2f);
				}
				else
				{
					lastAngle = showSubRangeAngle;
				}
				SetFireDirection(lastAngle);
			}
		}
	}

	/// <summary>
	/// Stops the blink on the old target and on any earlier target, records the old target as
	/// prev_targetobj, and starts blinking the new one only while the sub-range shows and
	/// newtargetID is not -1.
	/// </summary>
	public void ChangeCatapultTargetBlink(long targetID, long newtargetID)
	{
		Simulator.BattleUnit target = SimBattleStage.battleRoom.GetUnit((short)targetID);
		if (target == null)
		{
			return;
		}
		TBaseObj targetObj = BattleRoomViewer.viewer.GetUnit(target.ID).get_obj();
		targetObj.Blink(false, 0f);
		if (prev_targetobj != null && targetObj != prev_targetobj)
		{
			prev_targetobj.Blink(false, 0f);
		}
		prev_targetobj = targetObj;
		if (!isshowsubrange || newtargetID == -1L)
		{
			return;
		}
		Simulator.BattleUnit newTarget = SimBattleStage.battleRoom.GetUnit((short)newtargetID);
		if (newTarget == null)
		{
			return;
		}
		TBaseObj newTargetObj = BattleRoomViewer.viewer.GetUnit(newTarget.ID).get_obj();
		newTargetObj.Blink(true, 1.3f, 10f);
	}

	/// <summary>
	/// Scales the HP head-up to 1.4 when highlighted and back to 1 otherwise.
	/// </summary>
	public void ShowHPGaugeUp(bool show)
	{
		Vector3 scale = show ? new Vector3(1.4f, 1.4f, 1.4f) : new Vector3(1f, 1f, 1f);
		if (HP_Object == null)
		{
			return;
		}
		HP_Object.transform.localScale = scale;
	}

	/// <summary>
	/// Adds a brightness of 0.5 + 0.5 * sin(15 * time), between 0 and 1, to the stored gauge colour
	/// each call; hiding restores the stored colour.
	/// </summary>
	public void BlinkHpGauge(bool show)
	{
		if (HP_Object == null)
		{
			return;
		}
		if (show)
		{
			if (showHpGuage != null)
			{
				double wave = System.Math.Sin((double)(Time.time * 15f));
				float brightness = (float)(0.5 + 0.5 * wave);
				Debug.LogError("컬러");
				showHpGuage.color = guageHp_color + new Color(brightness, brightness, brightness);
			}
		}
		else
		{
			change_hpgauge_color(guageHp_color);
		}
	}

	/// <summary>
	/// The HPBarProgress layout is tinted through its material's _Color, and the sprite layouts
	/// through the sprite colour; the colour is stored either way.
	/// </summary>
	public void change_hpgauge_color(Color c)
	{
		guageHp_color = c;
		if (HP_Progress != null)
		{
			MaterialController.ChangeColor(HP_Object, "_Color", guageHp_color);
		}
		else if (showHpGuage != null)
		{
			showHpGuage.color = guageHp_color;
		}
	}

	/// <summary>
	/// Kind 1023 in the Territory scene looks at a random nearby point every 5 to 20 seconds,
	/// counted down with Time.deltaTime.
	/// </summary>
	public void UpdateUnitCheck()
	{
		if (kind == 1023 && Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.Territory)
		{
			if (checkTime <= 0f)
			{
				checkTime = Random.Range(5f, 20f);
				ShowRandomLookAt();
			}
			else
			{
				checkTime -= Time.deltaTime;
			}
		}
	}

	public void ShowRandomLookAt()
	{
		// The look target is CenterPos offset by up to 1 unit on each axis.
		Vector3 lookTarget = CenterPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		LookAt(lookTarget, false);
	}

	/// <summary>
	/// Nothing is shown while fog hides the target point, or when the hit row names no prefab or
	/// path. "multy" makes a new bullet every call, landing within half the unit's AttackArea.
	/// "watchtower" keeps one bullet and retargets it. Everything else makes a normal bullet from
	/// dm_attack. randPos jitters the hit point by up to ±randPos on x and z.
	/// </summary>
	public BulletViewer ShowBullet(TBaseObj target, Vector3 targetPos, int hitCode, double randPos)
	{
		if (FOWSystem.instance != null && FOWSystem.instance.activateFog && !FOWSystem.instance.IsVisible(targetPos))
		{
			return null;
		}
		BaseTable.NrHitInfo bulletHitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
		if (bulletHitInfo.bulletPrefName == "NONE")
		{
			NDebug.LogError("발사체 프리팹 값이 NONE입니다. name : " + unitInfo.Name + " hitCode : " + hitCode, new object[0]);
			return null;
		}
		if (bulletHitInfo.bulletPathName == "NONE")
		{
			NDebug.LogError("발사체 포물선 값이 NONE입니다. name : " + unitInfo.Name + " hitCode : " + hitCode, new object[0]);
			return null;
		}
		if (bulletHitInfo.bulletType == "multy")
		{
			if (dm_attack != null && unitInfo != null)
			{
				Vector3 hitPos = targetPos;
				if (target != null)
				{
					hitPos = target.dm_target.position;
				}
				if (randPos > 0d)
				{
					hitPos.x += Random.Range((float)(-randPos), (float)randPos);
					hitPos.z += Random.Range((float)(-randPos), (float)randPos);
				}
				bulletData = new BulletMultyShot(dm_attack.position, hitPos, unitInfo.AttackArea / 2f, hitCode);
				NrTSingleton<BulletViewManager>.Instance.Create(bulletData);
			}
		}
		else if (bulletHitInfo.bulletType == "watchtower")
		{
			if (target != null)
			{
				if (bulletData == null)
				{
					bulletData = new BulletTargetWatchTower(dm_attack.transform, target.dm_target, hitCode);
					NrTSingleton<BulletViewManager>.Instance.Create(bulletData);
				}
				else
				{
					((BulletTargetWatchTower)bulletData).ChangeTarget(target.baseGO.transform);
				}
			}
		}
		else if (dm_attack != null)
		{
			Vector3 hitPos = targetPos;
			if (target != null && target.dm_target != null)
			{
				hitPos = target.dm_target.position;
			}
			if (randPos > 0d)
			{
				hitPos.x += Random.Range((float)(-randPos), (float)randPos);
				hitPos.z += Random.Range((float)(-randPos), (float)randPos);
			}
			bulletData = new BulletNormal(dm_attack.position, hitPos, hitCode);
			NrTSingleton<BulletViewManager>.Instance.Create(bulletData);
		}
		return bulletData;
	}

	public BulletViewer ShowBullet(int hitCode, Simulator.BattleBullet bullet)
	{
		battleBulletData = new BulletSimulator(hitCode, bullet);
		NrTSingleton<BulletViewManager>.Instance.Create(battleBulletData);
		return bulletData;
	}

	/// <summary>
	/// Releases both bullet viewers and clears them, so the next watchtower shot creates a new
	/// bullet.
	/// </summary>
	public void EndBullet()
	{
		if (bulletData != null)
		{
			bulletData.Release();
			bulletData = null;
		}
		if (battleBulletData != null)
		{
			battleBulletData.Release();
			battleBulletData = null;
		}
	}

	/// <summary>
	/// The ice effect is sized by GetUnitSize, with scale set to the larger footprint side times
	/// 0.35, at least 1; camps use 1. A 4x3 footprint gives 1.4, and 2x2 gives 0.7, raised to 1.
	/// Kind 17 with subkind 2 or 4 moves the effect to local (3.5, 0, 1.5). Buildings stop or
	/// resume their defense tower on every call.
	/// </summary>
	public void ShowBeFreezed(bool bFreezed, float a_fFreezingTime)
	{
		if (bFreezed)
		{
			if (freezeObj == null)
			{
				string effectPath = string.Format("Prefabs/Effects/eff_debuff_ice_{0}", GetUnitSize());
				float scale;
				if (GameDef.IsCamp(kind))
				{
					scale = 1f;
				}
				else
				{
					scale = sizeX > sizeY ? sizeX : sizeY;
					scale *= 0.35f;
				}
				if (scale < 1f)
				{
					scale = 1f;
				}
				freezeObj = InstantObjectManager.Make(effectPath, CenterPos, a_fFreezingTime, baseGO, scale, false);
				if (kind == 17)
				{
					if (subkind == 2 || subkind == 4)
					{
						freezeObj.transform.localPosition = new Vector3(3.5f, 0f, 1.5f);
					}
				}
				// Random.Range(0, 2) + 1 picks sound variant 1 or 2.
				int soundIndex = Random.Range(0, 2) + 1;
				AudioManager.Instance.PlaySFX(baseGO, "BUILDING/icetower_hit_iceberg_0" + soundIndex, true, AudioManager.ePlayType.OVERLAP);
			}
			if (this is TBuildingObj)
			{
				((TBuildingObj)this).DefenseTowerStop();
			}
		}
		else
		{
			if (freezeObj != null)
			{
				// Removal lets the effect play its "end" state for up to 3 seconds before it goes.
				InstantObjectManager.RemoveEndPlay(freezeObj, "end", 3f);
				freezeObj = null;
				AudioManager.Instance.PlaySFX(baseGO, "BUILDING/icetower_hit_break_01", true, AudioManager.ePlayType.OVERLAP);
			}
			if (this is TBuildingObj)
			{
				((TBuildingObj)this).DefenseTowerResume();
			}
		}
	}

	/// <summary>
	/// Same sizing and kind 17 offset as the freeze effect, but unit type 3 gets no burn effect at
	/// all.
	/// </summary>
	public void ShowBurn(bool bBurn, float BurnTime)
	{
		if (bBurn)
		{
			if (burnObj == null && unitInfo.Type != 3)
			{
				string effectPath = string.Format("Prefabs/Effects/eff_debuff_burn_{0}", GetUnitSize());
				float scale;
				if (GameDef.IsCamp(kind))
				{
					scale = 1f;
				}
				else
				{
					scale = sizeX > sizeY ? sizeX : sizeY;
					scale *= 0.35f;
				}
				if (scale < 1f)
				{
					scale = 1f;
				}
				burnObj = InstantObjectManager.Make(effectPath, CenterPos, BurnTime, baseGO, scale, false);
				if (burnObj == null)
				{
					return;
				}
				if (kind == 17)
				{
					if (subkind == 2 || subkind == 4)
					{
						burnObj.transform.localPosition = new Vector3(3.5f, 0f, 1.5f);
					}
				}
			}
		}
		else if (burnObj != null)
		{
			InstantObjectManager.RemoveEndPlay(burnObj, "end", 3f);
			burnObj = null;
		}
	}

	/// <summary>
	/// The trap effect is scaled by the larger footprint side, with no 0.35 factor or minimum.
	/// </summary>
	public void ShowBeTrapped(bool _trapActive, float time)
	{
		if (_trapActive)
		{
			if (trapObj == null)
			{
				string effectPath = string.Format("Prefabs/Effects/eff_debuff_trap_{0}", GetUnitSize());
				int scale = sizeX > sizeY ? sizeX : sizeY;
				trapObj = InstantObjectManager.Make(effectPath, CenterPos, time, baseGO, (float)scale, false);
			}
		}
		else if (trapObj != null)
		{
			InstantObjectManager.RemoveEndPlay(trapObj, "end", 3f);
			trapObj = null;
		}
	}

	/// <summary>
	/// The head-up stun effect is placed at dm_attack with a 9999 second lifetime, so it lasts
	/// until the stun status is cleared.
	/// </summary>
	private void ShowBeStuned(bool _stunActive)
	{
		if (_stunActive)
		{
			if (stunObj == null)
			{
				Vector3 effectPos = baseGO.transform.position;
				if (dm_attack != null)
				{
					effectPos = dm_attack.transform.position;
				}
				stunObj = InstantObjectManager.Make("Prefabs/Effects/eff_debuff_headup_stun", effectPos, 9999f, baseGO);
			}
		}
		else if (stunObj != null)
		{
			InstantObjectManager.Remove("Prefabs/Effects/eff_debuff_headup_stun", stunObj);
			stunObj = null;
		}
	}

	/// <summary>
	/// Spawns a small explosion at the footprint's half offset, e.g. a 4x2 footprint gives +2 on x
	/// and +1 on z, plus a stun effect lasting time seconds.
	/// </summary>
	public void ShowBeStuned(float time)
	{
		if (stunObj != null)
		{
			InstantObjectManager.Remove("Prefabs/Effects/eff_stun_01", stunObj);
		}
		if (baseGO != null)
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_explosion_Small_g", baseGO.transform.position + new Vector3(sizeX / 2f, 0f, sizeY / 2f), 2f, baseGO, 0.2f);
			stunObj = InstantObjectManager.Make("Prefabs/Effects/eff_stun_01", baseGO.transform.position, time, baseGO);
		}
	}

	/// <summary>
	/// Type 1 is "small", or "middle" when mounted; type 2 is "big"; types 3 and 4 are "giant";
	/// anything else, or no unit row, is "big".
	/// </summary>
	public string GetUnitSize()
	{
		if (unitInfo != null)
		{
			if (unitInfo.Type == 1)
			{
				if (unitInfo.useHorse == 1)
				{
					return "middle";
				}
				return "small";
			}
			if (unitInfo.Type == 2)
			{
				return "big";
			}
			if (unitInfo.Type == 4)
			{
				return "giant";
			}
			if (unitInfo.Type == 3)
			{
				return "giant";
			}
		}
		return "big";
	}

	public void InvalidateMagicInfo()
	{
		attackMainPvPDlg.InvalidateMagicInfo(this);
	}

	/// <summary>
	/// Drops the HP controls and deletes the head-up under the same HP_Bar_Name it was created
	/// with; the dialog cache is cleared so it is looked up again.
	/// </summary>
	public void ReleaseSetting()
	{
		showHpProgress = null;
		showHpGuage = null;
		if (HP_Object != null)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(baseGO, HP_Bar_Name, false);
		}
		_attackMainPvPDlg = null;
	}

	/// <summary>
	/// Renderer.material gives each renderer its own material instance; only materials with
	/// _Visibility are changed.
	/// </summary>
	public void SetVisiblelity(float value)
	{
		if (renderers == null || renderers.Length == 0)
		{
			return;
		}
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i].material.HasProperty("_Visibility"))
			{
				renderers[i].material.SetFloat("_Visibility", value);
			}
		}
	}

	/// <summary>
	/// Sets _IsDye to 1 or 0 on materials that have it.
	/// </summary>
	public void SetUseTeamColor(bool active)
	{
		if (renderers == null || renderers.Length == 0)
		{
			return;
		}
		float dyeValue = active ? 1f : 0f;
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i].material.HasProperty("_IsDye"))
			{
				renderers[i].material.SetFloat("_IsDye", dyeValue);
			}
		}
	}

	/// <summary>
	/// The first _RimPower found is cached as the active value. Enabling restores it, and disabling
	/// writes RIMMAX, which is 8.
	/// </summary>
	public void SetUseRimPower(bool active)
	{
		if (renderers == null || renderers.Length == 0)
		{
			return;
		}
		float rimPower = active ? activeRimPowerValue : RIMMAX;
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i].material.HasProperty("_RimPower"))
			{
				if (activeRimPowerValue == -1f)
				{
					activeRimPowerValue = renderers[i].material.GetFloat("_RimPower");
					if (active)
					{
						rimPower = activeRimPowerValue;
					}
				}
				renderers[i].material.SetFloat("_RimPower", rimPower);
			}
		}
	}

	public void SetUserRimColor(Color color)
	{
		if (renderers == null || renderers.Length == 0)
		{
			return;
		}
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i].material.HasProperty("_RimColor"))
			{
				renderers[i].material.SetColor("_RimColor", color);
			}
		}
	}

	/// <summary>
	/// Starts a fade of time seconds. deCloak true fades _Visibility up to 0.5; false fades it to 0
	/// and hides the object at the end. Show is called right away only when the decloak field is
	/// set.
	/// </summary>
	public void SetDecloakTime(bool deCloak, float time)
	{
		deCloakTime = time;
		deCloakTimeMax = Time.time + time;
		deCloakTimeLast = 0f;
		deCloakCheck = deCloak;
		if (decloak)
		{
			Show(deCloak);
		}
	}

	/// <summary>
	/// The fraction remaining is (end - now) / duration. With a 2 second fade started at 10, at
	/// time 11 that is 0.5, giving 0.25 in either direction. The end test uses the previous frame's
	/// time, so the final value is applied one frame after the end passes.
	/// </summary>
	private void UpdateVisibility()
	{
		if (deCloakTime < 0f)
		{
			return;
		}
		if (deCloakTimeLast > deCloakTimeMax)
		{
			deCloakTime = -1f;
			if (deCloakCheck)
			{
				SetVisiblelity(deCloakMaxArg);
			}
			else
			{
				SetVisiblelity(0f);
				Show(false);
			}
			return;
		}
		deCloakTimeLast = Time.time;
		float visibility = (deCloakTimeMax - deCloakTimeLast) / deCloakTime;
		if (deCloakCheck)
		{
			visibility = deCloakMaxArg - visibility * deCloakMaxArg;
		}
		else
		{
			visibility *= deCloakMaxArg;
		}
		SetVisiblelity(visibility);
	}

	/// <summary>
	/// Fog visibility drives subclass CheckShow, hides the HP bar, or reshows the last HP for a
	/// long time where GameDef allows it, and toggles the center marker.
	/// </summary>
	private void FowVisibleCheck(bool _visible)
	{
		CheckShow(_visible);
		if (!_visible)
		{
			ShowHP(0f, -1f);
		}
		else if (GameDef.CanShowHPUnit(kind))
		{
			ShowHP(-1f, 100000f);
		}
		if (trans_center != null)
		{
			trans_center.gameObject.SetActive(_visible);
		}
	}

	/// <summary>
	/// Only in RTS: sends the request stamped two frames ahead of the current simulator frame; solo
	/// play also queues the same message into the local simulator.
	/// </summary>
	public void UseMagic(int magicNum, float posX, float posY, short targetID = -1)
	{
		if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RTS)
		{
			PROTOCOL.GAME.GS_USE_MAGIC_REQ request = new PROTOCOL.GAME.GS_USE_MAGIC_REQ();
			request.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			request.UnitID = ID;
			request.MagicNum = magicNum;
			request.MagicPosX = posX;
			request.MagicPosY = posY;
			request.TargetID = targetID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USE_MAGIC_REQ, request);
			if (SimBattleStage.battleRoom.IsSoloPlay)
			{
				SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgUseMagic(SimBattleStage.simulator.curSimFrame + 2, (int)ID, magicNum, posX, posY, (int)targetID));
			}
		}
	}

	/// <summary>
	/// Gauge types 1 to 4 map to the unit, general, building and palace bars; any other value
	/// returns before a head-up is made. Type 2 also fills the general sprites and shows the
	/// owner's nickname when the player is found.
	/// </summary>
	public void HPGaugeTypeSetting(int gaugeType)
	{
		if (gaugeType == 1)
		{
			HP_Bar_Name = "unit/hp_char";
		}
		else if (gaugeType == 2)
		{
			HP_Bar_Name = "unit/hp_general2";
		}
		else if (gaugeType == 3)
		{
			HP_Bar_Name = "building/hp_building2";
		}
		else if (gaugeType == 4)
		{
			HP_Bar_Name = "building/hp_building_palace2";
		}
		else
		{
			return;
		}
		HP_Object = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, HP_Bar_Name, false);
		if (HP_Object == null)
		{
			return;
		}
		if (gaugeType == 1)
		{
			HP_Progress = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<HPBarProgress>(HP_Object, "Foreground");
			HP_Progress.value = 1f;
		}
		else if (gaugeType == 2)
		{
			showHpProgress = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UIProgressBar>(HP_Object, "Foreground");
			m_General_HPBarSprite[0] = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Gem");
			m_General_HPBarSprite[1] = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");
			m_General_HPBarSprite[2] = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");
			showHpGuage = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");
			showHpProgress.value = 1f;
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
			if (player != null)
			{
				Transform nickNameTrans = HP_Object.transform.FindChild("NickName");
				Transform backgroundTrans = HP_Object.transform.FindChild("TransparentBg");
				nickNameTrans.gameObject.SetActive(true);
				backgroundTrans.gameObject.SetActive(true);
				nickNameTrans = nickNameTrans.FindChild("Label");
				UILabel nickNameLabel = nickNameTrans.GetComponent<UILabel>();
				nickNameLabel.text = player.NickName;
			}
		}
		else
		{
			showHpGuage = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");
			showHpProgress = HP_Object.GetComponent<UIProgressBar>();
			showHpProgress.value = 1f;
		}
	}

	/// <summary>
	/// Colours are relative to the local user: own objects are Green, the same team Blue, team 0
	/// Purple, and others Red. Type 2 swaps general sprites, types 3 and 4 swap building sprites,
	/// and others look up the upper-case name in the HPBar colour table. Nothing changes unless
	/// both players are found.
	/// </summary>
	public void HPBarColorTypeSetting(int hpGaugeType)
	{
		Simulator.BattlePlayer owner = SimBattleStage.battleRoom.GetPlayer(owner_uid);
		Simulator.BattlePlayer me = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		if (owner != null && me != null)
		{
			string colorName;
			if (owner.uid == NrTSingleton<CUser>.Instance.UID)
			{
				colorName = "Green";
			}
			else if (owner.teamID == NrTSingleton<CUser>.Instance.TeamID)
			{
				colorName = "Blue";
			}
			else if (owner.teamID == 0)
			{
				colorName = "Purple";
			}
			else
			{
				colorName = "Red";
			}
			if (hpGaugeType == 2)
			{
				m_General_HPBarSprite[0].spriteName = string.Format("Gem_{0}", colorName);
				m_General_HPBarSprite[1].spriteName = string.Format("TransparentBg_{0}", colorName);
				m_General_HPBarSprite[2].spriteName = string.Format("Bar_{0}", colorName);
			}
			else if (hpGaugeType == 3 || hpGaugeType == 4)
			{
				showHpGuage.spriteName = string.Format("Bar_{0}_Building", colorName);
				showHpGuage.color = Color.white;
				guageHp_color = Color.white;
			}
			else
			{
				colorName = colorName.ToUpper();
				BaseTable.NrColorInfo.tColorInfo colorInfo = NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor(BaseTable.TableColorInfo.eColorType.HPBar, colorName);
				Color gaugeColor = new Color(colorInfo.R, colorInfo.G, colorInfo.B, colorInfo.A);
				change_hpgauge_color(gaugeColor);
			}
		}
	}

	/// <summary>
	/// Returns early when the object is dead or the new rate is within 0.005 of the last one.
	/// Showing creates the panel once, type 1 or type 2, and positions it by gauge type or general
	/// status; later calls only update the target that UpdateGauge eases toward. Hiding deletes the
	/// panel.
	/// </summary>
	public void ShowGauge(bool show, float progressRate, float gaugeDeltaSpeed, int gaugeType)
	{
		if (objectState == TBaseObj.eObjState.Dead && show)
		{
			return;
		}
		if (show && System.Math.Abs(lastGaugeProgress - progressRate) < 0.005f)
		{
			return;
		}
		lastGaugeProgress = progressRate;
		if (show)
		{
			uiGaugeDeltaSpeed = gaugeDeltaSpeed;
			if (uiGaugePanel == null)
			{
				if (gaugeType == 1)
				{
					uiGaugePanel = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/build_ing_PVP_Etc2", true);
				}
				else if (gaugeType == 2)
				{
					uiGaugePanel = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/build_ing_PVP_Palace2", true);
				}
				if (uiGaugePanel == null)
				{
					Debug.LogError("게이지 헤드업이 없습니다." + gaugeType);
					return;
				}
				uiGaugeProgress = uiGaugePanel.GetComponent<UIProgressBar>();
				uiGaugeProgress.value = progressRate;
				if (uiGaugeProgress == null)
				{
					Debug.LogError("게이지 헤드업 안에 프로그레스가 없습니다." + gaugeType);
					return;
				}
				if (unitInfo.HPGaugeType == 2)
				{
					uiGaugePanel.transform.localPosition = new Vector3(0.25f, -1.2f, 0f);
				}
				else if (unitInfo.HPGaugeType != 4)
				{
					if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, SimBattleStage.battleRoom.Type))
					{
						uiGaugePanel.transform.localPosition = new Vector3(0.25f, -1.2f, 0f);
					}
					else
					{
						uiGaugePanel.transform.localPosition = Vector3.zero;
					}
				}
				uiGaugePanel.SetActive(true);
			}
		}
		else
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref uiGaugePanel, false);
			uiGaugeProgress = null;
			uiGaugePanel = null;
		}
	}

	/// <summary>
	/// Moves the bar toward lastGaugeProgress by deltaTime * speed, clamped at the target. From 0.2
	/// toward 0.5 at speed 1 with a 0.1 second frame, it reaches 0.3. A zero step, as when the
	/// frame time is 0, jumps straight to the target. A dead object has its panel deleted instead.
	/// </summary>
	public void UpdateGauge()
	{
		if (uiGaugePanel == null)
		{
			return;
		}
		if (uiGaugeProgress == null)
		{
			return;
		}
		if (objectState == TBaseObj.eObjState.Dead)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref uiGaugePanel, false);
			uiGaugeProgress = null;
			uiGaugePanel = null;
			return;
		}
		if (uiGaugeProgress.value != lastGaugeProgress)
		{
			bool isIncreasing = lastGaugeProgress - uiGaugeProgress.value > 0f;
			float step = Time.deltaTime * uiGaugeDeltaSpeed;
			if (step == 0f)
			{
				step = lastGaugeProgress - uiGaugeProgress.value;
			}
			if (isIncreasing)
			{
				if (uiGaugeProgress.value + step > lastGaugeProgress)
				{
					uiGaugeProgress.value = lastGaugeProgress;
				}
				else
				{
					uiGaugeProgress.value += step;
				}
			}
			else if (uiGaugeProgress.value - step < lastGaugeProgress)
			{
				uiGaugeProgress.value = lastGaugeProgress;
			}
			else
			{
				uiGaugeProgress.value -= step;
			}
		}
	}

	/// <summary>
	/// For buildings outside active fog visibility, the request is stored on the building and
	/// applied later; otherwise the "active" and "deactive" children are toggled in opposite
	/// states.
	/// </summary>
	public void SetDeActive(bool deActive)
	{
		if (!FOWSystem.IsActiveVisible(CenterPos) && this is TBuildingObj)
		{
			((TBuildingObj)this).reservedDeactive = true;
			((TBuildingObj)this).reservedDeactiveSetting = deActive;
			return;
		}
		GameObject activeObj = NkUtil.GetChild(baseGO, "active");
		GameObject deactiveObj = NkUtil.GetChild(baseGO, "deactive");
		if (activeObj != null)
		{
			activeObj.SetActive(!deActive);
		}
		if (deactiveObj != null)
		{
			deactiveObj.SetActive(deActive);
		}
	}

	private void FlyingFregmentFinish()
	{
	}

	/// <summary>
	/// Picks a flight time between 1 and time. The end point is CenterPos shifted by up to half the
	/// footprint, then jittered by ±radius on x and z. The fragment starts at CenterPos and is
	/// moved along pathName to that point.
	/// </summary>
	public void FlyingFregment(string prefName, string pathName, float radius, float time)
	{
		time = Random.Range(1f, time);
		Vector3 startPos = CenterPos;
		float offsetX = Random.Range(0f, sizeX / 2f);
		float offsetZ = Random.Range(0f, sizeY / 2f);
		startPos.x += offsetX;
		startPos.z += offsetZ;
		Vector3 endPos = startPos;
		offsetX = Random.Range(-radius, radius);
		offsetZ = Random.Range(-radius, radius);
		endPos.x += offsetX;
		endPos.z += offsetZ;
		GameObject fragment = InstantObjectManager.Make(prefName, CenterPos, time, baseGO);
		VelveVex.Helper.BulletMoveTo(fragment, pathName, CenterPos, endPos, time, new System.Action(FlyingFregmentFinish));
	}

	/// <summary>
	/// Adds to base_scale and tweens body, or baseGO without a body, to that uniform scale over 2
	/// seconds with an elastic ease.
	/// </summary>
	public void ChangeScale(float scaleVal)
	{
		base_scale += scaleVal;
		Vector3 scale = new Vector3(base_scale, base_scale, base_scale);
		Hashtable args = new Hashtable();
		args.Add("time", 2f);
		args.Add("scale", scale);
		args.Add("easetype", iTween.EaseType.easeOutElastic);
		if (body != null)
		{
			iTween.ScaleTo(body, args);
		}
		else
		{
			iTween.ScaleTo(baseGO, args);
		}
	}

	/// <summary>
	/// Replaces base_scale and runs the same 2 second elastic tween.
	/// </summary>
	public void SetScale(float scaleVal)
	{
		base_scale = scaleVal;
		Vector3 scale = new Vector3(base_scale, base_scale, base_scale);
		Hashtable args = new Hashtable();
		args.Add("time", 2f);
		args.Add("scale", scale);
		args.Add("easetype", iTween.EaseType.easeOutElastic);
		if (body != null)
		{
			iTween.ScaleTo(body, args);
		}
		else
		{
			iTween.ScaleTo(baseGO, args);
		}
	}

	/// <summary>
	/// Index names for m_General_HPBarSprite; GHT_MAX equals the array length.
	/// </summary>
	private enum eGeneralHPBarType
	{
		GHT_GEM = 0,
		GHT_TRANSPARENTBG = 1,
		GHT_BAR = 2,
		GHT_MAX = 3
	}

	public enum eObjState
	{
		None = 0,
		Live = 1,
		Dead = 2
	}
}
