/*
 * Presents one battle unit on the client, on top of TBaseObj. OnCreate reads table data for the
 * unit's kind, then attaches a NavGridAgent (except in the RTS in-game and observer scenes),
 * colliders, effects and a UnitController whose input callbacks return to this object. In
 * BATTLE_INGAME each input handler forwards to a public Action delegate. In BATTLE_INGAME_RTS the
 * handlers do selection, aiming and targeting themselves, ending in a packet or multi-move
 * reservation, plus a simulator message two frames ahead in solo play. Motion, animation and
 * facing go through the agent, the 2D AnimationController or the 3D body, and lastAngle keeps the
 * heading that later angle queries read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BaseTable;
using Teldetec.Framework.Stage;
using ValtaNix;
using NavMeshPlus.Plugin;
using UnityEngine;

/// <summary>
/// Members such as kind, baseGO, body, unitInfo, clientObj and lastAngle are inherited from
/// TBaseObj. This class adds navigation, input routing and presentation state.
/// </summary>
public class TUnitObj : TBaseObj
{
  /// <summary>
  /// Set in OnCreate through GuarranteeComponent, so a UnitController already on baseGO is reused.
  /// Its event delegates are then pointed at this object's input handlers.
  /// </summary>
  public UnitController unitController;

  /// <summary>
  /// Added in OnCreate only for 2D rigs, where a tk2dSpriteAnimator exists. It stays null for 3D
  /// characters, so 2D-only paths either check it or rely on is3DChar being false.
  /// </summary>
  public AnimationController aniControl;

  public Vector3 foward = Vector3.zero;

  /// <summary>
  /// Stays null when kind is below 1000, when unitInfo is missing, or in the RTS in-game and
  /// observer scenes, because MakeNavAgent does not run or returns early in those cases.
  /// </summary>
  private NavGridAgent agent;

  /// <summary>
  /// The walkeffect child under body. It is shown by Move and hidden by Stop, Attack, Die and
  /// RemoveUnit. When the child is absent it stays null and ShowMoveEffect does nothing.
  /// </summary>
  private GameObject moveEffect;

  private GameObject eff_betrapped;

  /// <summary>
  /// Daze head-up effect made by BeDeceived(true) and released through its InstantObject by
  /// BeDeceived(false). While it is non-null a second daze effect is not created.
  /// </summary>
  private GameObject eff_deceived;

  /// <summary>
  /// These delegates serve the BATTLE_INGAME scene. The matching input methods invoke them only in
  /// that scene and only when they are set; in BATTLE_INGAME_RTS the input is handled inside this
  /// class instead.
  /// </summary>
  public Action ClickEvent;

  public Action<bool> PressEvent;

  public Action PressCancelEvent;

  /// <summary>
  /// DragUnit casts the world Vector3 to Vector2, so subscribers receive x and y and lose z.
  /// </summary>
  public Action<Vector2> DragEvent;

  public Action<string> PressSubEvent;

  /// <summary>
  /// Absolute Time.time until which IsTrapped reports true. ShowBeTrapped sets it to now plus the
  /// duration, and OnCreate resets it to zero.
  /// </summary>
  private float time_trap;

  /// <summary>
  /// Absolute time after which CheckTimeValue clears the general's text. A value of zero or less
  /// turns the check off. GeneralMagicSpeak sets it three seconds ahead.
  /// </summary>
  public float time_unitText;

  /// <summary>
  /// The BuildUp child. BuildUp(true) shows it in place of body, and some death paths hide it.
  /// </summary>
  private GameObject buildup;

  /// <summary>
  /// MoveTo sets this flag. OnUpdate turns it into isMove only once the agent reports a path,
  /// because a destination set this frame may not yet have one. Stop clears both flags.
  /// </summary>
  private bool isMoveStart;

  /// <summary>
  /// While this is true, OnUpdate turns the unit toward the agent's steering target and calls Stop
  /// once the enabled agent no longer has a path.
  /// </summary>
  private bool isMove;

  /// <summary>
  /// Set in OnCreate when no tk2dSpriteAnimator exists under baseGO. It picks between the 3D body
  /// paths and the 2D AnimationController paths, and it also sets agent.updateRotation.
  /// </summary>
  public bool is3DChar;

  public float doghouse_PosX;

  public float doghouse_PosY;

  /// <summary>
  /// Earliest time the next run sound may play for kinds 1017, 1020 and 1052. Each play pushes it
  /// 0.5 s ahead.
  /// </summary>
  private float nextmovesound;

  /// <summary>
  /// Records the radius MakeNavAgent chose after its scene and kind overrides, before any later
  /// SetRadius call.
  /// </summary>
  public float origin_agent_radius;

  /// <summary>
  /// When true, MoveTo and SetPosition pin y to 3.5, and SetPosition moves the unit through the
  /// base class instead of warping the agent.
  /// </summary>
  public bool isTowerUnit;

  /// <summary>
  /// Creation time. LookTo ignores requests during the first 0.5 s after it.
  /// </summary>
  private float bornTime;

  /// <summary>
  /// Exclamation effect parented to baseGO and created hidden in OnCreate. ShowExclamationEffect
  /// shows it, and CheckTimeValue hides it once Time.time passes exclamationTime.
  /// </summary>
  private GameObject exclamationEffect;

  private float exclamationTime;

  private bool _bedeceived;

  /// <summary>
  /// While climbCheck is true, the agent has been put in its stair-climb state from climbCell.
  /// ClimbCastleStair clears the flag once the unit's centre is in a different cell.
  /// </summary>
  private bool climbCheck;

  private GridCell climbCell;

  /// <summary>
  /// Selection ring made by SetUnitSelectEffect. A non-null value means the ring is showing, and
  /// UnitSelect's first-select branch runs only while it is null.
  /// </summary>
  public GameObject selectObject;

  /// <summary>
  /// Prefab path the current movestandby object was made from. InstantObjectManager.Remove needs it
  /// to release that object.
  /// </summary>
  private string moveStandbyEffectName = string.Empty;

  /// <summary>
  /// Created only for units whose canControl is above zero. Otherwise it stays null, which is why
  /// every trailer call is guarded.
  /// </summary>
  private UnitControlTrailer unitControlTrailer;

  /// <summary>
  /// Last drag point in world space. Vector3.zero means there is no target: either the drag stayed
  /// within 0.5 of the unit's centre, or an order has just been issued and the point was cleared.
  /// </summary>
  private Vector3 unitDragPosition;

  private GameObject movestandby;

  /// <summary>
  /// Read by UnitControl. When set, the order goes out with target id -1 instead of -10000 and the
  /// flag is cleared. It is also cleared when an order is dropped by the 0.3 s throttle.
  /// </summary>
  public bool unitMoveClick;

  /// <summary>
  /// UnitControl ignores new orders until this time. Each accepted order sets it 0.3 s ahead.
  /// </summary>
  private float lastGeneralControlTime;

  /// <summary>
  /// Head-up rotate panel made by ShowRotateUI. It is deleted through HeadUpManager, which takes
  /// the field by ref.
  /// </summary>
  private GameObject panelRotate;

  /// <summary>
  /// Three worker_rice children, filled on first use by SetWorkerRice in the order _03, _02, _01.
  /// </summary>
  private GameObject[] workerRice = new GameObject[3];

  /// <summary>
  /// The last count passed to SetWorkerRice; CheckShow passes it back when show is true.
  /// </summary>
  private int lastWorkerGather;

  /// <summary>
  /// Fade value for dying 2D units. UnitDieVisible uses it as visibility, capped at 1, and lowers
  /// it by 0.02 per update while it is above zero.
  /// </summary>
  private float dieAfterTime;

  /// <summary>
  /// Found on the first UnitCulling call and cached. unitCullingInit makes the lookup run once,
  /// even if nothing was found.
  /// </summary>
  private GameObject _transCulling_CastAction;

  /// <summary>
  /// Cached on the first Unit2DCulling call. Element 0 is baseGO's own transform, which the toggle
  /// loop skips.
  /// </summary>
  private Transform[] _transformArray;

  /// <summary>
  /// Cast effect for kinds 1007 and 1010, made by InitSoldierCastEffect. Its Animator is driven by
  /// SoldierCastEffect and SoldierReloadEffect.
  /// </summary>
  private GameObject soldierCastEff;

  private Animator soldierCastAnimator;

  /// <summary>
  /// Time of the last angle request sent by CatapultControl. Releases within 0.5 s of it are
  /// ignored.
  /// </summary>
  private float lastCatapultControlTime;

  private bool unitCullingInit = true;

  private bool unit2DCullingInit = true;

  /// <summary>
  /// Animator speed for the reload states, set to 1 / (reuse time − casting time) so a clip of
  /// normalised length one spans the wait between casts. For example, reuse 10 and casting 2 give
  /// 0.125.
  /// </summary>
  private float soldierCastAnimationTime = 1f;

  /// <summary>
  /// Stays empty for kinds other than 1007 and 1010, and an empty name makes InitSoldierCastEffect
  /// skip creating the effect.
  /// </summary>
  private string soldierCastEffName = string.Empty;

  /// <summary>
  /// Ten reload states, one per tenth of reload progress. SoldierReloadEffect picks index rate ×
  /// 10, capped at 9.
  /// </summary>
  private string[] soldierCastState = new string[10]
  {
    "reload_01",
    "reload_02",
    "reload_03",
    "reload_04",
    "reload_05",
    "reload_06",
    "reload_07",
    "reload_08",
    "reload_09",
    "reload_10"
  };

  public NavGridAgent Agent
  {
    get
    {
      return this.agent;
    }
  }

  /// <summary>
  /// Passes through to agent.jumpAble. It reads false and ignores writes when there is no agent.
  /// </summary>
  public bool Jumpable
  {
    get
    {
      if ((UnityEngine.Object) this.agent != (UnityEngine.Object) null)
        return this.agent.jumpAble;
      return false;
    }
    set
    {
      if (!((UnityEngine.Object) this.agent != (UnityEngine.Object) null))
        return;
      this.agent.jumpAble = value;
    }
  }

  /// <summary>
  /// Builds the unit's view. Table lookups come first because the later steps read unitInfo,
  /// aniInfo and is3DChar. Components, effects and input wiring follow, and createFinish is set
  /// last. The info table type follows the current battle room's type, or Basic when there is no
  /// room.
  /// </summary>
  public override void OnCreate()
  {
    NrUnitInfoType type = NrUnitInfoType.Basic;
    if (SimBattleStage.battleRoom != null)
      type = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
    this.unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(this.kind, type);
    this.aniInfo = NrTSingleton<TableCharAniInfo>.Instance.Get(this.kind);
    this.canControl = this.unitInfo.canControl;
    this.attackAniTime = 0.0f;
    // attackAniTime stays 0 without animation info, and Attack then keeps the animation speed at
    // 1.
    if (this.aniInfo != null)
      this.attackAniTime = (float) this.aniInfo.AniTime("Attack");
    // A 2D sprite rig is detected by a tk2dSpriteAnimator anywhere under baseGO. Without one the
    // unit is treated as 3D and gets no AnimationController.
    tk2dSpriteAnimator componentInChildren = this.baseGO.GetComponentInChildren<tk2dSpriteAnimator>();
    if ((UnityEngine.Object) componentInChildren == (UnityEngine.Object) null)
      this.is3DChar = true;
    // With base_scale at 1 the 2D multiply below keeps the scale unchanged. Only the TEST-battle
    // branch further down changes it, by 0.85 and only for 3D units.
    this.base_scale = 1f;
    if (!this.is3DChar)
    {
      this.aniControl = this.baseGO.AddComponent<AnimationController>();
      this.baseGO.transform.localScale *= this.base_scale;
    }
    Transform child1 = NkUtil.GetChild(this.baseGO.transform, "BuildUp");
    if ((UnityEngine.Object) child1 != (UnityEngine.Object) null)
      this.buildup = child1.gameObject;
    // Any Unity NavMeshAgent on the prefab is removed, so movement goes through NavGridAgent
    // alone.
    NavMeshAgent component = this.baseGO.GetComponent<NavMeshAgent>();
    if ((UnityEngine.Object) component != (UnityEngine.Object) null)
      UnityEngine.Object.Destroy((UnityEngine.Object) component);
    // No NavGridAgent is made in the RTS in-game or observer scenes, so agent stays null there and
    // the agent-driven part of OnUpdate does not run.
    if (Scene.CurScene != Scene.Type.BATTLE_INGAME_RTS && Scene.CurScene != Scene.Type.RTS_BATTLE_OBSERVER)
      this.MakeNavAgent();
    this.MakeExclamationEffect();
    this.MakeMoveEffect();
    this.MakeCollider();
    this.SpecialUnitCreateSetting();
    // Range indicators are built only for kinds 1017, 1018, 19, 1020 and 1052.
    if (this.kind == 1020 || this.kind == 1017 || this.kind == 1018 || this.kind == 19 || this.kind == 1052)
      this.MakeRange();
    // Only controllable units get a control trailer, and it starts with no target.
    if (this.canControl > 0)
    {
      this.unitControlTrailer = new UnitControlTrailer(this.baseGO.transform);
      this.unitControlTrailer.reset_target();
    }
    // The handlers are assigned with '=', so any earlier subscribers on the controller are
    // replaced.
    this.unitController = NkUtil.GuarranteeComponent<UnitController>(this.baseGO);
    this.unitController.Set(this);
    this.unitController.ClickEvent = new Action(this.ClickUnit);
    this.unitController.DragEvent = new Action<Vector3>(this.DragUnit);
    this.unitController.PressEvent = new Action<bool>(this.PressUnit);
    this.unitController.PressCancelEvent = new Action(this.PressCancelUnit);
    this.unitController.PressSubEvent = new Action<string>(this.PressSubButton);
    this.CreateEffect();
    this.time_trap = 0.0f;
    this.bornTime = Time.time;
    // In TEST battles 3D units are scaled to 0.85. 2D units are multiplied by the unchanged
    // base_scale of 1.
    if (BattleRoomViewer.BattleType == Simulator.SimBattleRoom.eBattleType.TEST)
    {
      if ((UnityEngine.Object) componentInChildren == (UnityEngine.Object) null)
        this.base_scale *= 0.85f;
      this.baseGO.transform.localScale *= this.base_scale;
    }
    this.createFinish = true;
  }

  /// <summary>
  /// Workers start with no rice showing. The cast-effect setup runs for every kind, but it only
  /// creates something for kinds that have a cast effect name.
  /// </summary>
  private void SpecialUnitCreateSetting()
  {
    if (GameDef.IsWorker(this.kind))
      this.SetWorkerRice(0);
    this.InitSoldierCastEffect();
  }

  /// <summary>
  /// Only kind 1016 gets an entrance: body grows from 0.4 scale to its current scale over 0.3 s
  /// with ease-out. A 5 s drop effect appears at the centre and an uncloaking sound plays.
  /// </summary>
  private void CreateEffect()
  {
    if (this.kind != 1016)
      return;
    Hashtable hashtable = new Hashtable();
    hashtable.Add((object) "time", (object) 0.3f);
    hashtable.Add((object) "scale", (object) new Vector3(0.4f, 0.4f, 0.4f));
    hashtable.Add((object) "easetype", (object) iTween.EaseType.easeOutQuad);
    iTween.ScaleFrom(this.body, hashtable);
    InstantObjectManager.Make("prefabs/effects/eff_cast_fourdevasdrop", this.CenterPos, 5f, (GameObject) null);
    AudioManager.Instance.PlaySFX(this.baseGO, "char/sfx_cast_unclocking", true, AudioManager.ePlayType.OVERLAP);
  }

  /// <summary>
  /// Dead units ignore input. In BATTLE_INGAME a click goes to ClickEvent. In BATTLE_INGAME_RTS it
  /// shows the rotate UI, which acts only for kind 1018, and raises aggro. Other scenes ignore it.
  /// </summary>
  public override void ClickUnit()
  {
    if (this.objectState == TBaseObj.eObjState.Dead)
      return;
    if (Scene.CurScene == Scene.Type.BATTLE_INGAME)
    {
      if (this.ClickEvent == null)
        return;
      this.ClickEvent();
    }
    else
    {
      if (Scene.CurScene != Scene.Type.BATTLE_INGAME_RTS)
        return;
      this.ShowRotateUI(true);
      this.SoldierAggro();
    }
  }

  /// <summary>
  /// In RTS mode a drag both aims (CatapultTargeting acts only for kind 1018) and records the drop
  /// point through UnitTargeting. Both methods check clientObj themselves.
  /// </summary>
  public override void DragUnit(Vector3 position)
  {
    if (this.objectState == TBaseObj.eObjState.Dead)
      return;
    if (Scene.CurScene == Scene.Type.BATTLE_INGAME)
    {
      if (this.DragEvent == null)
        return;
      this.DragEvent((Vector2) position);
    }
    else
    {
      if (Scene.CurScene != Scene.Type.BATTLE_INGAME_RTS)
        return;
      this.CatapultTargeting(position);
      this.UnitTargeting(position);
    }
  }

  /// <summary>
  /// In RTS mode the order of calls matters. Selection happens on press, while CatapultControl and
  /// UnitControl act only on release, when isPressed is false, to send the angle or the order.
  /// GeneralButtonActive(true) runs on both press and release.
  /// </summary>
  public override void PressUnit(bool isPressed)
  {
    if (this.objectState == TBaseObj.eObjState.Dead)
      return;
    if (Scene.CurScene == Scene.Type.BATTLE_INGAME)
    {
      if (this.PressEvent == null)
        return;
      this.PressEvent(isPressed);
    }
    else
    {
      if (Scene.CurScene != Scene.Type.BATTLE_INGAME_RTS)
        return;
      if (isPressed)
        this.UnitSelect(true);
      this.CatapultControl(isPressed);
      this.GeneralButtonActive(true);
      this.UnitControl(isPressed);
      GmDebugDlg.CheckUnitLog(this.ID);
    }
  }

  /// <summary>
  /// btn_general_skill only hides the general buttons. btn_general_call issues the call first and
  /// then hides them. Any other name is ignored.
  /// </summary>
  public override void PressSubButton(string name)
  {
    if (this.objectState == TBaseObj.eObjState.Dead)
      return;
    if (Scene.CurScene == Scene.Type.BATTLE_INGAME)
    {
      if (this.PressSubEvent == null)
        return;
      this.PressSubEvent(name);
    }
    else
    {
      if (Scene.CurScene != Scene.Type.BATTLE_INGAME_RTS)
        return;
      if (name == "btn_general_skill")
      {
        this.GeneralButtonActive(false);
      }
      else
      {
        if (!(name == "btn_general_call"))
          return;
        this.GeneralUseCall();
        this.GeneralButtonActive(false);
      }
    }
  }

  /// <summary>
  /// Cancelling a press hides the general buttons and deselects the unit.
  /// </summary>
  public override void PressCancelUnit()
  {
    if (this.objectState == TBaseObj.eObjState.Dead)
      return;
    if (Scene.CurScene == Scene.Type.BATTLE_INGAME)
    {
      if (this.PressCancelEvent == null)
        return;
      this.PressCancelEvent();
    }
    else
    {
      if (Scene.CurScene != Scene.Type.BATTLE_INGAME_RTS)
        return;
      this.GeneralButtonActive(false);
      this.UnitSelect(false);
    }
  }

  /// <summary>
  /// Moving here means the agent holds a path, independent of the isMove flag.
  /// </summary>
  public override bool IsMoving()
  {
    return this.agent.hasPath;
  }

  /// <summary>
  /// Runs every frame. Timers, the death fade and the trailer update come first, and the return for
  /// a missing baseGO or agent follows them, so those still advance for units without an agent.
  /// </summary>
  public override void OnUpdate()
  {
    base.OnUpdate();
    this.CheckTimeValue();
    this.UnitDieVisible();
    if (this.unitControlTrailer != null)
      this.unitControlTrailer.update();
    if ((UnityEngine.Object) this.baseGO == (UnityEngine.Object) null || (UnityEngine.Object) this.agent == (UnityEngine.Object) null)
      return;
    // The promotion waits for hasPath; without it the no-path check below would stop a unit on the
    // same frame it was ordered.
    if (this.isMoveStart && this.agent.hasPath)
    {
      this.isMove = true;
      this.isMoveStart = false;
    }
    if (!this.isMove)
      return;
    // Kind 6010 only turns its body toward the agent's faceDirection and is never stopped here.
    // Other kinds stop once the enabled agent has no path; otherwise they face the steering target
    // and check for a stair climb.
    if (this.kind == 6010)
    {
      if (!((UnityEngine.Object) this.body != (UnityEngine.Object) null))
        return;
      this.body.transform.LookAt(this.baseGO.transform.position + this.agent.faceDirection);
    }
    else if (this.agent.enabled && !this.agent.hasPath)
    {
      this.Stop();
    }
    else
    {
      this.LookAt(this.agent.steeringTarget, false);
      this.ClimbCastleStair();
      // Random.Range(1, 3) yields 1 or 2, so each kind alternates between two run sounds at most
      // every 0.5 s.
      if (this.kind == 1020 && (double) Time.time >= (double) this.nextmovesound)
      {
        AudioManager.Instance.PlaySFX(this.body, string.Format("Char/gatedestroyer_run_0{0}", (object) UnityEngine.Random.Range(1, 3)), true, AudioManager.ePlayType.OVERLAP);
        this.nextmovesound = Time.time + 0.5f;
      }
      if (this.kind != 1017 && this.kind != 1052 || (double) Time.time < (double) this.nextmovesound)
        return;
      AudioManager.Instance.PlaySFX(this.body, string.Format("Char/ladder_run_0{0}", (object) UnityEngine.Random.Range(1, 3)), true, AudioManager.ePlayType.OVERLAP);
      this.nextmovesound = Time.time + 0.5f;
    }
  }

  /// <summary>
  /// Follows visibility changes. The cast effect is shown or hidden with show. Worker rice is set
  /// to zero when show is false and to lastWorkerGather when it is true.
  /// </summary>
  public override void CheckShow(bool show)
  {
    if ((UnityEngine.Object) this.soldierCastEff != (UnityEngine.Object) null)
      this.soldierCastEff.SetActive(show);
    if (!GameDef.IsWorker(this.kind))
      return;
    if (show)
      this.SetWorkerRice(this.lastWorkerGather);
    else
      this.SetWorkerRice(0);
  }

  /// <summary>
  /// The text clear fires only while time_unitText is positive and already past. The exclamation
  /// effect is hidden once exclamationTime is behind Time.time and the effect is still active.
  /// </summary>
  public void CheckTimeValue()
  {
    if ((double) this.time_unitText < (double) Time.time && (double) this.time_unitText > 0.0)
      this.GeneralText(string.Empty, 3f);
    if (!((UnityEngine.Object) this.exclamationEffect != (UnityEngine.Object) null) || (double) this.exclamationTime >= (double) Time.time || !this.exclamationEffect.activeSelf)
      return;
    this.exclamationEffect.SetActive(false);
  }

  private void CallBackStick(NavGridAgent agent)
  {
  }

  private void CallDetourStart(NavGridAgent agent)
  {
  }

  private void CallDetourEnd(NavGridAgent agent)
  {
  }

  private void CallBackCompletePath(NavGridAgent agent)
  {
  }

  /// <summary>
  /// Resumes the agent after a jump, but only when it still has a path to follow.
  /// </summary>
  public void CallBackJumped()
  {
    if (!this.agent.hasPath)
      return;
    this.agent.Resume();
  }

  private void CallBackFail(NavGridAgent agent, NavGridObstacle obstacle)
  {
  }

  /// <summary>
  /// Colliders are made only in BATTLE_INGAME, BATTLE_INGAME_RTS, ATTACK or RTS replay mode. Each
  /// branch reuses an existing BoxCollider and sets centre and size only when it adds a new one.
  /// Kinds 1018, 1027 and 1028/1050/1051 are matched first, then the rest by unitType.
  /// </summary>
  private void MakeCollider()
  {
    if (Scene.CurScene == Scene.Type.BATTLE_INGAME || Scene.CurScene == Scene.Type.BATTLE_INGAME_RTS || (Scene.CurScene == Scene.Type.ATTACK || CUser.eReplayMode.RM_RTS == NrTSingleton<CUser>.Instance.ReplayMode))
    {
      GameDef.eBattleType battleType = this.GetBattleType();
      if (this.kind == 1018)
      {
        this.col = this.baseGO.GetComponent<BoxCollider>();
        if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
        {
          this.col = this.baseGO.AddComponent<BoxCollider>();
          this.col.center = new Vector3(0.0f, 1.5f, 0.0f);
          this.col.size = new Vector3(2.5f, 3f, 2.5f);
        }
        this.MakeRigidbody();
      }
      else if (this.kind == 1027)
      {
        this.col = this.baseGO.GetComponent<BoxCollider>();
        if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
        {
          this.col = this.baseGO.AddComponent<BoxCollider>();
          this.col.center = new Vector3(0.0f, 0.5f, 0.0f);
          this.col.size = new Vector3(2.5f, 2.5f, 2.5f);
        }
        this.MakeRigidbody();
      }
      else if (this.kind == 1028 || this.kind == 1051 || this.kind == 1050)
      {
        this.col = this.baseGO.GetComponent<BoxCollider>();
        if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
        {
          this.col = this.baseGO.AddComponent<BoxCollider>();
          this.col.center = new Vector3(0.0f, 5f, 0.0f);
          this.col.size = new Vector3(4f, 3f, 4f);
        }
        this.MakeRigidbody();
      }
      else if (this.unitType == GameDef.eUnitType.UNIT_MELEE)
      {
        // Melee units get a collider only when they are hittable, and either not client objects or
        // controllable according to the table.
        if (!GameDef.IsNonHitUnit(this.kind) && (!this.clientObj || this.unitInfo.canControl > 0))
        {
          this.col = this.baseGO.GetComponent<BoxCollider>();
          if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
          {
            this.col = this.baseGO.AddComponent<BoxCollider>();
            this.col.center = new Vector3(0.0f, 0.5f, 0.0f);
            this.col.size = new Vector3(1f, 2f, 1f);
          }
          this.MakeRigidbody();
        }
      }
      else if (this.unitType == GameDef.eUnitType.UNIT_HEAL)
      {
        // Healers get a collider only when they are not client objects.
        if (!this.clientObj)
        {
          this.col = this.baseGO.GetComponent<BoxCollider>();
          if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
          {
            this.col = this.baseGO.AddComponent<BoxCollider>();
            this.col.center = new Vector3(0.0f, 1f, 0.0f);
            this.col.size = new Vector3(1.5f, 2f, 1.5f);
          }
          this.MakeRigidbody();
        }
      }
      else if (this.unitType == GameDef.eUnitType.UNIT_RANGE)
      {
        this.col = this.baseGO.GetComponent<BoxCollider>();
        if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
        {
          this.col = this.baseGO.AddComponent<BoxCollider>();
          // In the ATTACK scene a new ranged collider is narrow and gets no Rigidbody. Elsewhere
          // it is wider and gets one.
          if (Scene.CurScene == Scene.Type.ATTACK)
          {
            this.col.center = new Vector3(0.0f, 1.5f, 0.0f);
            this.col.size = new Vector3(1f, 2.7f, 1f);
          }
          else
          {
            this.col.center = new Vector3(0.0f, 1f, 0.0f);
            this.col.size = new Vector3(2.5f, 3f, 2.5f);
            this.MakeRigidbody();
          }
        }
        // In PvP, client-side ranged units keep their collider but have it disabled.
        if (battleType == GameDef.eBattleType.BATTLE_PVP && this.clientObj)
          this.col.enabled = false;
      }
      // Kind 1016 in test or main-castle battles is handled after the type branches, so its
      // collider replaces whatever col was set above.
      if ((battleType == GameDef.eBattleType.BATTLE_TEST || battleType == GameDef.eBattleType.BATTLE_MAINCASTLE) && this.kind == 1016)
      {
        this.col = this.baseGO.GetComponent<BoxCollider>();
        if ((UnityEngine.Object) this.col == (UnityEngine.Object) null)
        {
          this.col = this.baseGO.AddComponent<BoxCollider>();
          this.col.center = new Vector3(0.0f, 2f, 0.0f);
          this.col.size = new Vector3(2.5f, 4f, 2.5f);
        }
        this.MakeRigidbody();
      }
    }
    // Kinds 6000 and above that use AnimationController also get colliders from it. This runs
    // outside the scene check, so it applies in every scene.
    if (!((UnityEngine.Object) this.aniControl != (UnityEngine.Object) null) || this.kind < 6000)
      return;
    this.aniControl.MakeCollider();
  }

  /// <summary>
  /// Adds at most one Rigidbody. It is kinematic with gravity off, so physics does not move the
  /// unit.
  /// </summary>
  private void MakeRigidbody()
  {
    if (!((UnityEngine.Object) this.rigidbody == (UnityEngine.Object) null))
      return;
    this.rigidbody = this.baseGO.AddComponent<Rigidbody>();
    this.rigidbody.useGravity = false;
    this.rigidbody.isKinematic = true;
    this.rigidbody.angularDrag = 0.0f;
  }

  /// <summary>
  /// Kinds below 1000 get no agent, and neither does a unit with no unitInfo. Kind 6010 starts in
  /// the flying move state and every other kind in the normal move state.
  /// </summary>
  private void MakeNavAgent()
  {
    if (this.kind < 1000)
      return;
    if (this.unitInfo == null)
    {
      NDebug.Log("MakeNavMeshAgent info == null = " + (object) this.kind, new object[0]);
    }
    else
    {
      this.agent = this.baseGO.AddComponent<NavGridAgent>();
      if (this.kind == 6010)
        this.agent.State_BirdFlyMove();
      else
        this.agent.State_Move();
      this.agent.algorithm = AgentSearchAlgorithm.LOCAL;
      this.agent.useAvoidancePriority = false;
      this.agent.searchDepth = 0;
      this.agent.blockedSqrtVelocity = 0.975f;
      this.agent.checkBlockingTime = 3f;
      this.agent.autoDetour = true;
      this.agent.callbackInterruptedness = new Action<NavGridAgent>(this.CallBackStick);
      this.agent.callbackDetourStart = new Action<NavGridAgent>(this.CallDetourStart);
      this.agent.callbackDetourEnd = new Action<NavGridAgent>(this.CallDetourEnd);
      this.agent.callbackPathComplete = new Action<NavGridAgent>(this.CallBackCompletePath);
      this.agent.callbackFail = new Action<NavGridAgent, NavGridObstacle>(this.CallBackFail);
      this.agent.blockCondition = BlockCondition.NONE;
      this.agent.chkeckFowardDist = 2.75f;
      this.agent.navService = NavGridMain.GetService();
      if ((UnityEngine.Object) this.agent == (UnityEngine.Object) null)
        return;
      bool flag = false;
      // BATTLE_INGAME, BATTLE_TEST and BATTLE_TUTORIAL use real radii with medium-quality
      // avoidance: 0.2 by default, 2 for kind 1018, and 1 for kinds 1017, 1020 and 1052. Other
      // scenes use a radius of 0.00001 with avoidance off.
      if (Scene.CurScene == Scene.Type.BATTLE_INGAME || Scene.CurScene == Scene.Type.BATTLE_TEST || Scene.CurScene == Scene.Type.BATTLE_TUTORIAL)
        flag = true;
      if (flag)
      {
        this.agent.radius = 0.2f;
        this.agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        if (this.kind == 1018)
          this.agent.radius = 2f;
        if (this.kind == 1017)
          this.agent.radius = 1f;
        if (this.kind == 1020)
          this.agent.radius = 1f;
        if (this.kind == 1052)
          this.agent.radius = 1f;
      }
      else
      {
        this.agent.radius = 0.00001f;
        this.agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
      }
      this.agent.acceleration = 100f;
      // Speed comes straight from the table's MoveSpeed. updateRotation follows is3DChar, so only
      // 3D bodies are turned by the agent, while 2D units turn through AnimationController.
      this.agent.speed = (float) this.unitInfo.MoveSpeed;
      this.agent.updateRotation = this.is3DChar;
      this.agent.updatePosition = true;
      this.agent.autoBreaking = true;
      this.agent.stoppingDistance = 0.0f;
      this.agent.angularSpeed = 360f;
      // Recorded after the scene and kind overrides, so it holds the radius actually in use.
      this.origin_agent_radius = this.agent.radius;
    }
  }

  /// <summary>
  /// Made once at creation, parented to baseGO and hidden. ShowExclamationEffect only toggles it
  /// after that.
  /// </summary>
  public void MakeExclamationEffect()
  {
    this.exclamationEffect = InstantObjectManager.Make("prefabs/Effects/eff_ui_exclamation", this.CenterPos, 0.0f, this.baseGO, 1f);
    if ((UnityEngine.Object) this.exclamationEffect == (UnityEngine.Object) null)
      return;
    this.exclamationEffect.SetActive(false);
  }

  /// <summary>
  /// Each call restarts the window at now plus time, even when the effect is missing or already
  /// showing.
  /// </summary>
  public void ShowExclamationEffect(float time)
  {
    if ((UnityEngine.Object) this.exclamationEffect != (UnityEngine.Object) null && !this.exclamationEffect.activeSelf)
      this.exclamationEffect.SetActive(true);
    this.exclamationTime = Time.time + time;
  }

  /// <summary>
  /// Looks for walkeffect under body rather than baseGO, and does nothing without a body.
  /// </summary>
  public void MakeMoveEffect()
  {
    if ((UnityEngine.Object) this.body == (UnityEngine.Object) null)
      return;
    Transform child = NkUtil.GetChild(this.body.transform, "walkeffect");
    if ((UnityEngine.Object) child == (UnityEngine.Object) null)
      return;
    this.moveEffect = child.gameObject;
  }

  public void ShowMoveEffect(bool bshow)
  {
    if ((UnityEngine.Object) this.moveEffect == (UnityEngine.Object) null)
      return;
    this.moveEffect.SetActive(bshow);
  }

  /// <summary>
  /// Halts the agent and clears its path, then returns the visuals to idle by the first route that
  /// matches. Table-flagged 3D units play c_idle. 2D units set Idle on AnimationController. Other
  /// 3D bodies play their Animator's Idle state, except kinds 1017 and 1052.
  /// </summary>
  public override void Stop()
  {
    if ((UnityEngine.Object) this.agent != (UnityEngine.Object) null)
    {
      this.agent.Stop();
      this.agent.ResetPath();
    }
    this.ShowMoveEffect(false);
    if (this.unitInfo.Is3D > 0)
      this.PlayAnimation(GameDef.eAni.c_idle, true);
    else if (!this.is3DChar)
    {
      this.aniControl.SetState(AnimationController.eState.Idle);
    }
    else if ((UnityEngine.Object) this.body != (UnityEngine.Object) null && this.kind != 1017 && this.kind != 1052)
    {
      Animator component = this.body.GetComponent<Animator>();
      if ((UnityEngine.Object) component != (UnityEngine.Object) null)
      {
        if (!component.gameObject.activeInHierarchy)
          return;
        component.speed = 1f;
        component.Play("Idle", 0);
      }
    }
    this.isMove = false;
    this.isMoveStart = false;
  }

  /// <summary>
  /// Turns toward the target and plays the attack by one of three routes, then lets the base class
  /// finish. With a battle room the speed is attackAniTime / AttackSpeed, so the clip fits one
  /// attack interval. For example, a 1.2 s clip with AttackSpeed 0.6 plays at speed 2.
  /// </summary>
  public override void Attack(TBaseObj obj, bool playAttackSound)
  {
    this.ShowMoveEffect(false);
    Vector3 centerPos = this.CenterPos;
    if (obj != null)
      centerPos = obj.CenterPos;
    if (!this.is3DChar && (UnityEngine.Object) this.aniControl != (UnityEngine.Object) null)
    {
      this.aniControl.LookAt(centerPos, this.kind);
      this.aniControl.SetState(AnimationController.eState.Attack);
      this.aniControl.ForceStart();
    }
    else if ((UnityEngine.Object) this.body != (UnityEngine.Object) null)
    {
      if (SimBattleStage.battleRoom != null)
      {
        Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(this.ID);
        if (this.unitInfo.Is3D > 0)
        {
          float speed = 1f;
          if (unit != null && unit.AttackSpeed > 0.0 && (double) this.attackAniTime > 0.0)
            speed = this.attackAniTime / (float) unit.AttackSpeed;
          this.PlayAnimation(GameDef.eAni.c_attack1, true, speed, false);
          // Faces the target's centre, or the unit's own centre when there is no target.
          this.LookTo(centerPos, 0.2f);
        }
        else
        {
          // The listed kinds turn smoothly over one second through iTween. Other bodies snap to
          // face the target.
          if (this.kind == 1018 || this.kind == 1001 || (this.kind == 1000 || this.kind == 1020) || this.kind == 997)
            iTween.LookTo(this.body, centerPos, 1f);
          else
            this.body.transform.LookAt(centerPos);
          float speed = 1f;
          if (unit != null && unit.AttackSpeed > 0.0 && (double) this.attackAniTime > 0.0)
            speed = this.attackAniTime / (float) unit.AttackSpeed;
          this.PlayAnimation(GameDef.eAni.c_attack1, true, speed, false);
        }
      }
      else
        this.PlayAnimation(GameDef.eAni.c_attack1, true);
    }
    base.Attack(obj, playAttackSound);
  }

  /// <summary>
  /// Stops first, so the healer plays its pose in place. It uses aniControl without a check, so it
  /// requires a 2D unit.
  /// </summary>
  public void Heal(TBaseObj obj)
  {
    this.Stop();
    if (obj != null)
      this.aniControl.LookAt(obj.CenterPos, this.kind);
    this.aniControl.SetState(AnimationController.eState.Attack);
    this.aniControl.ForceStart();
    // For unit Type 2, the effect is made only when the target and its baseGO exist, and the talk
    // sound plays either way.
    if (this.unitInfo.Type == 2)
    {
      if (obj != null && (UnityEngine.Object) obj.baseGO != (UnityEngine.Object) null)
        InstantObjectManager.Make("Prefabs/Effects/eff_hit_heal", obj.baseGO.transform.position, 2f, obj.baseGO);
      // Integer Random.Range excludes its upper bound, so type 2 picks talk sound 1 to 4. The
      // other branch picks 1 to 7, and it plays nothing when obj or its baseGO is missing.
      int num = UnityEngine.Random.Range(1, 5);
      AudioManager.Instance.PlaySFXInterval(this.baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", (object) this.code, (object) num), true, AudioManager.ePlayType.OVERLAP);
    }
    else
    {
      if (obj == null || !((UnityEngine.Object) obj.baseGO != (UnityEngine.Object) null))
        return;
      InstantObjectManager.Make("Prefabs/Effects/eff_hit_heal", obj.baseGO.transform.position, 2f, obj.baseGO);
      int num = UnityEngine.Random.Range(1, 8);
      AudioManager.Instance.PlaySFXInterval(this.baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", (object) this.code, (object) num), true, AudioManager.ePlayType.OVERLAP);
    }
  }

  /// <summary>
  /// Stops, faces the target through aniControl and plays talk sound 1 to 7. No effect object is
  /// made here.
  /// </summary>
  public void Deceive(TBaseObj obj)
  {
    this.Stop();
    if (obj != null)
      this.aniControl.LookAt(obj.CenterPos, this.kind);
    int num = UnityEngine.Random.Range(1, 8);
    AudioManager.Instance.PlaySFXInterval(this.baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", (object) this.code, (object) num), true, AudioManager.ePlayType.OVERLAP);
  }

  public bool bedeceived
  {
    get
    {
      return this._bedeceived;
    }
  }

  /// <summary>
  /// Stores the flag even when no effect is made. true adds a daze effect at dm_headup unless one
  /// is already showing or the unit is type 2. false removes the effect through its InstantObject.
  /// </summary>
  public void BeDeceived(bool show)
  {
    this._bedeceived = show;
    if (show)
    {
      if ((UnityEngine.Object) this.eff_deceived != (UnityEngine.Object) null)
        return;
      if (this.unitInfo.Type == 2)
        return;
      this.eff_deceived = InstantObjectManager.Make("Prefabs/Effects/eff_debuff_headup_daze", this.dm_headup.position, 0.0f, this.dm_headup.gameObject);
    }
    else
    {
      if (!((UnityEngine.Object) null != (UnityEngine.Object) this.eff_deceived))
        return;
      InstantObject component = this.eff_deceived.GetComponent<InstantObject>();
      if ((UnityEngine.Object) component != (UnityEngine.Object) null)
        component.Remove();
      this.eff_deceived = (GameObject) null;
    }
  }

  /// <summary>
  /// The talk sound range depends on type: 1–4 for type 2 and 1–7 otherwise. The stun effect lasts
  /// 2 s and is attached to dm_headup.
  /// </summary>
  public void Stun(Vector3 targetPos)
  {
    if (this.unitInfo.Type == 2)
    {
      int num = UnityEngine.Random.Range(1, 5);
      AudioManager.Instance.PlaySFXInterval(this.baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", (object) this.code, (object) num), true, AudioManager.ePlayType.OVERLAP);
    }
    else
    {
      int num = UnityEngine.Random.Range(1, 8);
      AudioManager.Instance.PlaySFXInterval(this.baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", (object) this.code, (object) num), true, AudioManager.ePlayType.OVERLAP);
    }
    InstantObjectManager.Make("Prefabs/Effects/eff_debuff_headup_stun", this.dm_headup.position, 2f, this.dm_headup.gameObject);
  }

  /// <summary>
  /// Starts only the run visuals; MoveTo sets the destination. A 2D unit without aniControl stops
  /// after showing the move effect. A 3D unit with a battle room plays c_run at the simulator's
  /// AniMoveSpeed when that is positive, and at 1 otherwise.
  /// </summary>
  public override void Move()
  {
    this.ShowMoveEffect(true);
    if (!this.is3DChar)
    {
      if (!((UnityEngine.Object) this.aniControl != (UnityEngine.Object) null))
        return;
      this.aniControl.SetState(AnimationController.eState.Walk);
    }
    else if (SimBattleStage.battleRoom != null)
    {
      Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(this.ID);
      float speed = 1f;
      if (unit != null && unit.AniMoveSpeed > 0.0)
        speed = (float) unit.AniMoveSpeed;
      this.PlayAnimation(GameDef.eAni.c_run, speed);
    }
    else
      this.PlayAnimation(GameDef.eAni.c_run, true);
  }

  /// <summary>
  /// Returns -1 unless SetDestinationBlindly reports a value. Tower units ignore usePathFind and
  /// are pinned to y 3.5. isMoveStart lets OnUpdate switch to isMove once the agent has a path.
  /// </summary>
  public override int MoveTo(Vector3 pos, bool usePathFind = true)
  {
    int num = -1;
    if (this.isTowerUnit)
    {
      pos.y = 3.5f;
      this.agent.destination = pos;
    }
    else if (usePathFind)
      this.agent.SetDestinationBlindly(pos, out num);
    else
      this.agent.destination = pos;
    this.Move();
    this.isMoveStart = true;
    return num;
  }

  /// <summary>
  /// Knockback is delegated to the agent's knockback state and skipped without an agent.
  /// </summary>
  public override void Knockback(Vector3 _pos, float distance, float speed)
  {
    if (!((UnityEngine.Object) this.agent != (UnityEngine.Object) null))
      return;
    this.agent.State_KnockBack(_pos, distance, speed);
  }

  public void ForceMove(Vector3 _pos, float distance, float speed)
  {
    this.agent.State_ForceMove(_pos, distance, speed);
  }

  /// <summary>
  /// The agent radius serves as the unit's bound, and the bound is 0 without an agent.
  /// </summary>
  public override float GetBound()
  {
    if ((UnityEngine.Object) this.agent == (UnityEngine.Object) null)
      return 0.0f;
    return this.agent.radius;
  }

  /// <summary>
  /// Removes the unit at once, unlike Die. It does the same cleanup but destroys baseGO
  /// immediately, with no death animation or sound. Setting Dead makes the input handlers ignore
  /// any later events for this object.
  /// </summary>
  public override void RemoveUnit()
  {
    base.RemoveUnit();
    this.Stop();
    this.ShowMoveEffect(false);
    this.ShowRotateUI(false);
    this.UnitSelect(false);
    this.SetUnitSelectEffect(false);
    this.BeDeceived(false);
    if (this.unitControlTrailer != null)
      this.unitControlTrailer.Die();
    if ((UnityEngine.Object) this.exclamationEffect != (UnityEngine.Object) null)
      InstantObjectManager.Remove("prefabs/Effects/eff_ui_exclamation", this.exclamationEffect);
    this.objectState = TBaseObj.eObjState.Dead;
    UnityEngine.Object.Destroy((UnityEngine.Object) this.baseGO);
    this.ReleaseSetting();
  }

  /// <summary>
  /// Plays the death presentation and destroys baseGO after 'time' seconds. The delay is 3 by
  /// default, 2.5 for type-1 kind 1016, and 2 for type-4 kinds 1017 and 1052. When unitInfo is null
  /// only the shared cleanup above runs.
  /// </summary>
  public override void Die()
  {
    base.Die();
    float time = 3f;
    this.Stop();
    this.ShowMoveEffect(false);
    this.ReleaseSoldierCastEffect();
    this.ShowRotateUI(false);
    this.UnitSelect(false);
    this.SetUnitSelectEffect(false);
    this.BeDeceived(false);
    if (this.unitControlTrailer != null)
      this.unitControlTrailer.Die();
    if (this.unitInfo == null)
      return;
    // 2D units fade from dieAfterTime 1.2. Visibility is capped at 1, so they stay fully visible
    // for about ten updates and then fade over roughly fifty more.
    if (!this.is3DChar)
    {
      if (this.kind == 1023 || this.kind == 1053)
        this.aniControl.disable_support_die_ani_manual();
      // A general whose 2D rig has no die animation leaves a tombstone for 4 s. Summoned units do
      // not.
      if (!this.aniControl.is_support_die_ani() && this.IsGeneral() && !this.IsSummonUnit)
        InstantObjectManager.Make("Prefabs/char/general_tombstone", this.CenterPos, 4f, 0.0f, (GameObject) null, 1f, false);
      this.aniControl.SetState(AnimationController.eState.Die);
      this.dieAfterTime = 1.2f;
    }
    else if (this.unitInfo.Is3D > 0)
    {
      if (!this.isRunAwayMotion)
      {
        this.PlayAnimation(GameDef.eAni.c_die);
      }
      else
      {
        this.PlayAnimation(GameDef.eAni.c_runaway);
        // Range(-5, 5) × 3 picks a point up to 15 units away on each of x and z. The body then
        // springs toward it over the death delay.
        float num1 = UnityEngine.Random.Range(-5f, 5f) * 3f;
        float num2 = UnityEngine.Random.Range(-5f, 5f) * 3f;
        Vector3 vector3 = new Vector3(this.Pos.x + num1, this.Pos.y, this.Pos.z + num2);
        iTween.LookTo(this.body, vector3, 0.01f);
        Hashtable hashtable = new Hashtable();
        hashtable.Add((object) "position", (object) vector3);
        hashtable.Add((object) "easetype", (object) iTween.EaseType.spring);
        hashtable.Add((object) "speed", (object) this.unitInfo.MoveSpeed);
        hashtable.Add((object) "time", (object) time);
        iTween.MoveTo(this.body, hashtable);
      }
      this.SpecialDieMotion(this.kind);
    }
    else
    {
      // 3D kinds 1017, 1018, 1020 and 1052 that are not table-flagged 3D hide body, show a
      // wreckage child, hide buildup and explode.
      switch (this.kind)
      {
        case 1017:
        case 1018:
        case 1020:
        case 1052:
          this.body.gameObject.SetActive(false);
          Transform child = this.baseGO.transform.Find("wreckage");
          if ((UnityEngine.Object) child != (UnityEngine.Object) null)
            child.gameObject.SetActive(true);
          if ((UnityEngine.Object) this.buildup != (UnityEngine.Object) null)
            this.buildup.SetActive(false);
          this.ShowExplosion();
          break;
      }
    }
    // A dying general turns its buttons off, is removed from the camera's selection and, outside
    // RTS, updates the next-life button.
    if (this.IsGeneral())
    {
      this.GeneralButtonActive(false);
      this.ShowGeneralCapacity(0, 0, false);
      if (!BattleRoomViewer.IsRTS)
        this.GeneralUntilNextLifeButtonActive();
      MainCameraController camera = GlobalFunc.GetCamera();
      camera.Remove_SelectObj(this.baseGO);
    }
    // Death sounds depend on the table type. Type 2 plays its code's die voice. Type 1 plays a
    // random die voice, with workers and kinds 9999, 6002 and 6003 excluded, and always leaves a
    // ghost effect.
    if (this.unitInfo.Type == 2)
    {
      AudioManager.Instance.PlaySFX(this.baseGO, string.Format("CHAR/{0}_vox_die_01", (object) this.unitInfo.Code), true, AudioManager.ePlayType.OVERLAP);
    }
    else if (this.unitInfo.Type == 1)
    {
      if (!GameDef.IsWorker(this.kind))
      {
        if (this.kind == 1023 || this.kind == 1053)
          AudioManager.Instance.PlaySFX(this.baseGO, string.Format("CHAR/{0}_vox_die_0{1}", (object) "archer", (object) UnityEngine.Random.Range(1, 6)), true, AudioManager.ePlayType.OVERLAP);
        else
          if (this.kind != 9999 && this.kind != 6002 && this.kind != 6003)
          AudioManager.Instance.PlaySFX(this.baseGO, string.Format("CHAR/{0}_vox_die_0{1}", (object) this.unitInfo.Code, (object) UnityEngine.Random.Range(1, 6)), true, AudioManager.ePlayType.OVERLAP);
      }
      InstantObjectManager.Make("Prefabs/Effects/eff_ghost", this.CenterPos, 3f, (GameObject) null);
      if (GameDef.IsWorker(this.kind))
        AudioManager.Instance.PlaySFX(this.baseGO, string.Format("CHAR/worker_pvp_die_0{0}", (object) UnityEngine.Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
      if (this.kind == 1016)
      {
        AudioManager.Instance.PlaySFX(this.baseGO, "char/sfx_cast_unclocking", true, AudioManager.ePlayType.OVERLAP);
        InstantObjectManager.Make("prefabs/effects/eff_cast_fourdevasdie", this.CenterPos, 5f, (GameObject) null);
        this.dieAfterTime = Time.time;
        time = 2.5f;
      }
    }
    else if (this.unitInfo.Type == 4)
    {
      // Type 4 kinds play a break or balloon sound. Kinds 1017 and 1052 also play c_die and
      // shorten the destroy delay to 2 s.
      if (this.kind == 1017 || this.kind == 1052 || (this.kind == 1020 || this.kind == 1018))
        AudioManager.Instance.PlaySFX(this.baseGO, "sfx_catapult_break", true, AudioManager.ePlayType.OVERLAP);
      else
        if (this.kind == 1028 || this.kind == 1050)
        AudioManager.Instance.PlaySFX(this.baseGO, "sfx_baloon_die_01", true, AudioManager.ePlayType.OVERLAP);
      if (this.kind == 1017)
      {
        this.PlayAnimation(GameDef.eAni.c_die, true);
        this.dieAfterTime = 1.2f;
        time = 2f;
      }
      else if (this.kind == 1052)
      {
        this.PlayAnimation(GameDef.eAni.c_die, true);
        this.dieAfterTime = 1.2f;
        time = 2f;
      }
      else if (this.kind == 1016)
        AudioManager.Instance.PlaySFX(this.baseGO, string.Format("CHAR/fourdevas_vox_die_0{0}", (object) UnityEngine.Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
    }
    // Dead is set after the presentation and before ReleaseSetting. The delayed Destroy leaves
    // time for the animations and effects to play.
    this.objectState = TBaseObj.eObjState.Dead;
    this.ReleaseSetting();
    UnityEngine.Object.Destroy((UnityEngine.Object) this.baseGO, time);
  }

  /// <summary>
  /// Only with a body: stops the unit, plays the attack pose and activates the specialeffect child
  /// when it exists.
  /// </summary>
  public override void OpenGate()
  {
    if ((UnityEngine.Object) this.body == (UnityEngine.Object) null)
      return;
    this.ShowMoveEffect(false);
    this.Stop();
    this.PlayAnimation(GameDef.eAni.c_attack1, true);
    Transform child = NkUtil.GetChild(this.body.transform, "specialeffect");
    if (!((UnityEngine.Object) child != (UnityEngine.Object) null))
      return;
    child.gameObject.SetActive(true);
  }

  public override void Healed()
  {
    InstantObjectManager.Make("Prefabs/Effects/monk_effect_02", this.baseGO.transform.position, 2f, this.baseGO);
  }

  /// <summary>
  /// Swaps body for buildup and resets buildup's rotation to world identity. The drop-limit range
  /// follows bshow, except that for kind 1018 the false case returns before hiding it.
  /// </summary>
  public override void BuildUp(bool bshow)
  {
    this.body.SetActive(!bshow);
    this.buildup.SetActive(bshow);
    this.buildup.transform.rotation = Quaternion.identity;
    if (this.kind == 1018 && !bshow)
      return;
    this.ShowDropLimitRange(bshow);
  }

  /// <summary>
  /// Writes "X n" into the building_name label of the head-up; for example, limit 3 shows "X 3".
  /// </summary>
  public override void ShowAttackLimit(int limit)
  {
    GameObject headUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/building_headuptext_catapult", true);
    UILabel childControl = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(headUp, "building_name");
    if (!((UnityEngine.Object) childControl != (UnityEngine.Object) null))
      return;
    childControl.text = string.Format("X {0}", (object) limit);
  }

  /// <summary>
  /// 3D characters get the middle explosion and 2D ones the small explosion; either lasts 5 s at
  /// the centre.
  /// </summary>
  public void ShowExplosion()
  {
    string name;
    if (this.is3DChar)
      name = "Prefabs/Effects/eff_grid_explosion_middle";
    else
      name = "Prefabs/Effects/eff_grid_explosion_small";
    InstantObjectManager.Make(name, this.CenterPos, 5f, (GameObject) null) ;
  }

  /// <summary>
  /// The effect is placed half of sizeX and half of sizeY from the base position, so a 2×2 unit
  /// gets an offset of +1, +1. The trap window ends time seconds from now.
  /// </summary>
  public void ShowBeTrapped(float time)
  {
    InstantObjectManager.Make("Prefabs/Effects/eff_explosion_Small_g", this.baseGO.transform.position + new Vector3((float) this.sizeX / 2f, 0.0f, (float) this.sizeY / 2f), 2f, this.baseGO, 0.2f);
    this.time_trap = time + Time.time;
  }

  public void SetColor(Color _color)
  {
    if (null == (UnityEngine.Object) this.aniControl)
      return;
    this.aniControl.SetColor(_color);
  }

  /// <summary>
  /// After warping, a move of 0.1 on x and z is also applied through the agent.
  /// </summary>
  public void Warp(Vector3 pos)
  {
    this.agent.Warp(pos);
    this.agent.Move(new Vector3(0.1f, 0.0f, 0.1f));
  }

  public void SetAutoDetour(bool bset)
  {
    this.agent.autoDetour = bset;
  }

  /// <summary>
  /// Arrived means the agent has no path. Without an agent this reports false.
  /// </summary>
  public bool IsArrived()
  {
    if ((UnityEngine.Object) this.agent != (UnityEngine.Object) null)
      return !this.agent.hasPath;
    return false;
  }

  public void SetSpeed(float speed)
  {
    if ((UnityEngine.Object) null == (UnityEngine.Object) this.agent)
      return;
    this.agent.speed = speed;
  }

  public bool IsDetouring()
  {
    if ((UnityEngine.Object) this.agent == (UnityEngine.Object) null)
      return false;
    return this.agent.isDetouring;
  }

  /// <summary>
  /// Tower units keep the pinned y and use the base class. Units with an agent are warped through
  /// it. Units without an agent fall back to the base class.
  /// </summary>
  public override void SetPosition(Vector3 pos)
  {
    if (this.isTowerUnit)
    {
      pos.y = 3.5f;
      base.SetPosition(pos);
    }
    else if ((UnityEngine.Object) this.agent != (UnityEngine.Object) null)
    {
      this.agent.Warp(pos);
    }
    else
    {
      base.SetPosition(pos);
    }
  }

  public void SetRadius(float radius)
  {
    this.agent.radius = radius;
  }

  public override NavGridAgent GetAgent()
  {
    return this.agent;
  }

  /// <summary>
  /// True while the ShowBeTrapped timer runs or while Status_Trap is set.
  /// </summary>
  public bool IsTrapped()
  {
    if ((double) Time.time < (double) this.time_trap || this.Status_Trap)
      return true;
    return false;
  }

  /// <summary>
  /// Returns the point AttackRangeMax from the centre along the heading, with θ = lastAngle + 90°,
  /// x = cx − R·cos θ and z = cz + R·sin θ. With lastAngle 0 and R 5 this gives (cx, cz + 5); with
  /// lastAngle 90 it gives (cx + 5, cz). That matches GetTargetAngle's convention. y stays 0.
  /// </summary>
  public Vector3 GetEndPos()
  {
    Vector3 zero = Vector3.zero;
    double num = ((double) this.lastAngle + 90.0) * (Math.PI / 180.0);
    zero.x = this.CenterPos.x + (float) this.unitInfo.AttackRangeMax * (float) Math.Cos(num) * -1f;
    zero.z = this.CenterPos.z + (float) this.unitInfo.AttackRangeMax * (float) Math.Sin(num);
    return zero;
  }

  public override Vector3 GetDirection()
  {
    if ((UnityEngine.Object) this.agent == (UnityEngine.Object) null)
      return Vector3.zero;
    return this.agent.faceDirection;
  }

  /// <summary>
  /// Acts only for a 3D kind 1018 that has a subRange. It rotates subRange about world up and
  /// stores the angle, truncated to int, in subkind.
  /// </summary>
  public override void SetFireDirection(float angle)
  {
    if (!this.is3DChar || this.kind != 1018 || (UnityEngine.Object) this.subRange == (UnityEngine.Object) null)
      return;
    this.subRange.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
    this.subkind = (int) angle;
  }

  /// <summary>
  /// 3D bodies are rotated directly. 2D units pass the angle to AnimationController and restart the
  /// animation only when forceUpdate is set. lastAngle is stored either way.
  /// </summary>
  public override void SetDirection(float angle, bool forceUpdate)
  {
    if (this.is3DChar)
    {
      if ((bool) ((UnityEngine.Object) this.body))
        this.body.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
    }
    else
    {
      this.aniControl.SetDirection(angle, this.kind);
      if (forceUpdate)
        this.aniControl.ForceStart();
    }
    this.lastAngle = angle;
  }

  /// <summary>
  /// 3D units look at Pos + dir. 2D units hand dir to AnimationController. Both then record
  /// lastAngle through GetTargetAngle(dir).
  /// </summary>
  public override void SetDirection(Vector3 dir, bool forceUpdate)
  {
    if (this.is3DChar)
    {
      this.LookAt(this.Pos + dir, false);
      this.lastAngle = this.GetTargetAngle(dir);
    }
    else
    {
      this.aniControl.SetDirection(dir, -1);
      if (forceUpdate)
        this.aniControl.ForceStart();
      this.lastAngle = this.GetTargetAngle(dir);
    }
  }

  /// <summary>
  /// A smooth turn for 3D bodies only, ignored during the first 0.5 s after creation. Any iTween
  /// running on body is stopped first, and the look point keeps body's own height so the body stays
  /// level.
  /// </summary>
  public override void LookTo(Vector3 pos, float time)
  {
    if ((UnityEngine.Object) null == (UnityEngine.Object) this.body || !this.is3DChar || (double) this.bornTime + 0.5 > (double) Time.time)
      return;
    iTween.Stop(this.body);
    iTween.LookTo(this.body, new Vector3(pos.x, this.body.transform.position.y, pos.z), time);
  }

  /// <summary>
  /// Branches on unitInfo.Is3D rather than is3DChar. lastAngle is updated even when neither body
  /// nor aniControl exists.
  /// </summary>
  public override void LookAt(Vector3 pos, bool forceUpdate = false)
  {
    if (this.unitInfo.Is3D > 0)
    {
      if ((UnityEngine.Object) this.body != (UnityEngine.Object) null)
      {
        Vector3 worldPosition = new Vector3(pos.x, this.body.transform.position.y, pos.z);
        this.body.transform.LookAt(worldPosition);
      }
    }
    else if ((UnityEngine.Object) this.aniControl != (UnityEngine.Object) null)
    {
      this.aniControl.LookAt(pos, this.kind);
      if (forceUpdate)
        this.aniControl.ForceStart();
    }
    this.lastAngle = this.GetTargetAngle(pos);
  }

  /// <summary>
  /// Sets an absolute heading: the body's yaw for table-flagged 3D units, or the
  /// AnimationController direction otherwise.
  /// </summary>
  public override void LookAt(float angle)
  {
    if (this.unitInfo.Is3D > 0)
    {
      if ((UnityEngine.Object) this.body != (UnityEngine.Object) null)
        this.body.transform.eulerAngles = new Vector3(0.0f, angle, 0.0f);
    }
    else if ((UnityEngine.Object) this.aniControl != (UnityEngine.Object) null)
      this.aniControl.SetDirection(angle, -1);
    this.lastAngle = angle;
  }

  public override void Rotate(float angle)
  {
    if (this.unitInfo.Is3D > 0)
    {
      if ((UnityEngine.Object) this.body != (UnityEngine.Object) null)
        this.body.transform.Rotate(Vector3.up, angle);
    }
    else if ((UnityEngine.Object) this.aniControl != (UnityEngine.Object) null)
      this.aniControl.SetDirection(this.lastAngle + angle, -1);
    // This stores the accumulated heading as lastAngle, so later GetAngle results use the full
    // facing.
    this.lastAngle += angle;
  }

  /// <summary>
  /// Turns a 2D unit toward its open neighbours. Each of the eight neighbouring grid cells whose
  /// user-info flag is 0 adds its direction to (num1, num2), and half of that sum offsets the look
  /// point. If only the east and north-east cells qualify, the sum (2, 1) gives an offset of (1,
  /// 0.5). A zero sum changes nothing.
  /// </summary>
  public override void LookOut()
  {
    Point result = new Point();
    Vector3 centerPos = this.CenterPos;
    float num1 = 0.0f;
    float num2 = 0.0f;
    if (NavGridMain.GetGridCoord(Vector3d.Convert(this.CenterPos), out result))
    {
      if (NavGridMain.GetCell((int) result.x + 1, (int) result.y).GetUserInfoFlag() == 0)
        ++num1;
      if (NavGridMain.GetCell((int) result.x - 1, (int) result.y).GetUserInfoFlag() == 0)
        --num1;
      if (NavGridMain.GetCell((int) result.x, (int) result.y + 1).GetUserInfoFlag() == 0)
        ++num2;
      if (NavGridMain.GetCell((int) result.x, (int) result.y - 1).GetUserInfoFlag() == 0)
        --num2;
      if (NavGridMain.GetCell((int) result.x + 1, (int) result.y + 1).GetUserInfoFlag() == 0)
      {
        ++num1;
        ++num2;
      }
      if (NavGridMain.GetCell((int) result.x - 1, (int) result.y + 1).GetUserInfoFlag() == 0)
      {
        --num1;
        ++num2;
      }
      if (NavGridMain.GetCell((int) result.x + 1, (int) result.y - 1).GetUserInfoFlag() == 0)
      {
        ++num1;
        --num2;
      }
      if (NavGridMain.GetCell((int) result.x - 1, (int) result.y - 1).GetUserInfoFlag() == 0)
      {
        --num1;
        --num2;
      }
      float num3 = num1 / 2f;
      float num4 = num2 / 2f;
      centerPos.x = centerPos.x + num3;
      centerPos.z = centerPos.z + num4;
    }
    if (!(centerPos != this.CenterPos))
      return;
    this.aniControl.LookAt(centerPos, this.kind);
  }

  /// <summary>
  /// Kinds 1008 and 1009 never climb. A climb starts when the current and steering-target cells
  /// differ, both carry flag bit 128 and CanGo reports no direct route. The agent then climbs
  /// toward the target cell's world position and the start cell is remembered.
  /// </summary>
  private void ClimbCastleStair()
  {
    if (this.kind == 1009 || this.kind == 1008)
      return;
    Vector3 steeringTarget = this.agent.steeringTarget;
    GridCell cell1 = NavGridMain.GetCell(this.CenterPos);
    GridCell cell2 = NavGridMain.GetCell(steeringTarget);
    if (!this.climbCheck)
    {
      if (cell1 == null || cell2 == null || cell1 == cell2 || (NavGridMain.CanGo(Vector3d.Convert(this.CenterPos), Vector3d.Convert(steeringTarget)) || !cell1.GetFlagMask((ushort) 128) || !cell2.GetFlagMask((ushort) 128)))
        return;
      this.agent.State_ClimbStair(NavGridMain.GetWorldPosition(cell2.coord).unityVector3);
      this.climbCheck = true;
      this.climbCell = cell1;
    }
    else
    {
      // The flag clears once the centre is in a cell whose coordinate differs from the start
      // cell's, which allows the next climb check.
      if (cell1 == null || cell1.coord == this.climbCell.coord)
        return;
      this.climbCheck = false;
    }
  }

  public void SetBlink(float blinkValue, float r, float g, float b)
  {
  }

  /// <summary>
  /// Only a successful cast is shown. 3D units turn over 0.2 s and play c_polymorph offset by
  /// aniMotionNum, relying on the enum order. Others simply face the target.
  /// </summary>
  public void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3 magicTargetPos, int aniMotionNum)
  {
    if (result != GameDef.eMAGIC_RESULT.MAGIC_SUCCESS)
      return;
    if (this.unitInfo.Is3D > 0)
    {
      this.LookTo(magicTargetPos, 0.2f);
      this.PlayAnimation(GameDef.eAni.c_polymorph + aniMotionNum);
    }
    else
      this.LookAt(magicTargetPos, false);
  }

  /// <summary>
  /// The first check requires a TEST or NORMAL battle and a live, non-client unit of soldier,
  /// general or mechanic kind. The second narrows this to targetable kinds in a running NORMAL
  /// battle. The aggro is credited to the current user's UID.
  /// </summary>
  public void SoldierAggro()
  {
    if (SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.TEST && SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.NORMAL || (this.clientObj || this.objectState == TBaseObj.eObjState.Dead) || !GameDef.IsSoldier(this.kind) && !GameDef.IsGeneral(this.kind) && !GameDef.IsMechanic(this.kind))
      return;
    if (GameDef.IsNonTargetUnit(this.kind) || this.objectState != TBaseObj.eObjState.Live || (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.NORMAL) || !SimBattleStage.battleRoom.IsBattleRun)
      return;
    NrTSingleton<TAggro>.Instance.Aggro((TBaseObj) this, NrTSingleton<CUser>.Instance.UID);
  }

  /// <summary>
  /// Soldiers use eff_grid_soldier and everything else eff_grid_select. Size changes only in TEST
  /// battles: 0.7 for generals, 1 for kind 1016 and 0.3 for soldiers. Selecting while a ring
  /// exists, or deselecting without one, does nothing.
  /// </summary>
  public void SetUnitSelectEffect(bool select)
  {
    string name = string.Format("Prefabs/Effects/eff_grid_select");
    if (this.kind == 1016)
      name = string.Format("Prefabs/Effects/eff_grid_select");
    else if (GameDef.IsSoldier(this.kind))
      name = string.Format("Prefabs/Effects/eff_grid_soldier");
    if (select && (UnityEngine.Object) this.selectObject == (UnityEngine.Object) null)
    {
      Vector3 centerPos = this.CenterPos;
      float size = 1f;
      if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST)
      {
        if (GameDef.IsGeneral(this.kind))
          size = 0.7f;
        else if (this.kind == 1016)
          size = 1f;
        else if (GameDef.IsSoldier(this.kind))
          size = 0.3f;
      }
      this.selectObject = InstantObjectManager.Make(name, centerPos, -1f, this.baseGO, size);
    }
    else
    {
      if (select || !((UnityEngine.Object) this.selectObject != (UnityEngine.Object) null))
        return;
      InstantObjectManager.Remove(name, this.selectObject);
      this.selectObject = (GameObject) null;
    }
  }

  /// <summary>
  /// Applies only to client-owned, controllable units whose simulator unit exists and is not
  /// deceived. A first select in TEST battles updates the dialog's selection, the general UI and
  /// the click sounds. Any first select releases the building selection and hides all rotate UIs.
  /// </summary>
  public void UnitSelect(bool select)
  {
    if (!this.clientObj || this.canControl == 0)
      return;
    Simulator.BattleUnit battleUnit = (Simulator.BattleUnit) null;
    if (SimBattleStage.battleRoom != null)
      battleUnit = SimBattleStage.battleRoom.GetUnit(this.ID);
    if (battleUnit == null || battleUnit.bedeceived)
      return;
    if (select && (UnityEngine.Object) this.selectObject == (UnityEngine.Object) null)
    {
      if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST)
      {
        if ((UnityEngine.Object) this.attackMainPvPDlg != (UnityEngine.Object) null)
          this.attackMainPvPDlg.selObj = (TBaseObj) this;
        BattleRoomViewer.viewer.ShowGeneralUI(this, true);
        if (GameDef.IsGeneral(this.kind))
        {
          string name = string.Format("CHAR/{0}_click", (object) this.unitInfo.Code);
          if ((UnityEngine.Object) this.attackMainPvPDlg != (UnityEngine.Object) null)
            AudioManager.Instance.PlayUI(this.attackMainPvPDlg.gameObject, name, AudioManager.ePlayType.NONE);
          AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("Etc/general_pvp_click", new object[0]), true, AudioManager.ePlayType.FORCE);
        }
        if (GameDef.IsWorker(this.kind))
        {
          AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("Etc/general_pvp_click", new object[0]), true, AudioManager.ePlayType.FORCE);
          int num = UnityEngine.Random.Range(1, 6);
          // Worker answer sounds 01 to 05, formatted with two digits by {0:D2}.
          AudioManager.Instance.PlaySFX(this.baseGO, string.Format("CHAR/worker_pvp_answer_{0:D2}", (object) num), true, AudioManager.ePlayType.FORCE);
        }
      }
      NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
      BattleRoomViewer.viewer.ShowRotateAllUnitUI(false);
    }
    else if (!select && (UnityEngine.Object) this.selectObject != (UnityEngine.Object) null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST)
    {
      // Clears the dialog's selection only when it points at this unit, so deselecting one unit
      // does not clear another unit's selection.
      if ((UnityEngine.Object) this.attackMainPvPDlg != (UnityEngine.Object) null && this.attackMainPvPDlg.selObj is TUnitObj && (this.attackMainPvPDlg.selObj != null && this.attackMainPvPDlg.selObj.ID == this.ID))
        this.attackMainPvPDlg.selObj = (TBaseObj) null;
      BattleRoomViewer.viewer.ShowGeneralUI(this, false);
    }
    this.SetUnitSelectEffect(select);
    this.SelectEffectForSoldier(select);
  }

  public void UnitSelect_Observe(bool bSelect)
  {
    this.SetUnitSelectEffect(bSelect);
    this.SelectEffectForSoldier(bSelect);
  }

  /// <summary>
  /// A general in a TEST battle mirrors its selection ring onto each of its soldiers, found through
  /// their simulator IDs.
  /// </summary>
  private void SelectEffectForSoldier(bool select)
  {
    if (!GameDef.IsGeneral(this.kind) || SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.TEST)
      return;
    Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(this.ID);
    if (unit == null)
      return;
    List<Simulator.BattleUnit> generalSoldiers = unit.generalSoldiers;
    if (generalSoldiers == null)
      return;
    for (int index = 0; index < generalSoldiers.Count; ++index)
    {
      BattleUnitViewer battleUnitViewer = BattleRoomViewer.viewer.GetUnit(generalSoldiers[index].ID);
      if (battleUnitViewer != null)
      {
        TUnitObj tunitObj = battleUnitViewer.get_obj() as TUnitObj;
        if (tunitObj != null)
          tunitObj.SetUnitSelectEffect(select);
      }
    }
  }

  /// <summary>
  /// A drag ending within 0.5 of the centre, measured in 2D, clears the target, so the release
  /// issues no order. The trailer shows a set target and flags it when the camera is picking an
  /// object.
  /// </summary>
  public void UnitTargeting(Vector3 pos)
  {
    if (!this.clientObj)
      return;
    this.unitDragPosition = pos;
    if ((double) NkArithmeticF.Distance2DFromVec3(this.CenterPos, this.unitDragPosition) < 0.5)
      this.unitDragPosition = Vector3.zero;
    MainCameraController.Show_CameraPASSUI(true);
    MainCameraController camera = GlobalFunc.GetCamera();
    TBaseObj pickObject = camera.CheckPickObject();
    if (this.unitControlTrailer != null && this.unitDragPosition != Vector3.zero)
      this.unitControlTrailer.set_target(this.unitDragPosition, pickObject != null);
    else if (this.unitControlTrailer != null)
      this.unitControlTrailer.reset_target();
  }

  public void MoveStandbyEffect(int effectType, Vector3 lookPos)
  {
    if ((UnityEngine.Object) this.movestandby != (UnityEngine.Object) null)
    {
      InstantObjectManager.Remove(this.moveStandbyEffectName, this.movestandby);
      this.movestandby = (GameObject) null;
    }
    this.moveStandbyEffectName = "Prefabs/Effects/eff_grid_movestandby";
    this.movestandby = InstantObjectManager.Make(this.moveStandbyEffectName, this.CenterPos, 3f, this.baseGO) ;
    if (!((UnityEngine.Object) this.movestandby != (UnityEngine.Object) null))
      return;
    lookPos.y = this.CenterPos.y;
    this.movestandby.transform.LookAt(lookPos);
  }

  /// <summary>
  /// Release handler that turns the recorded drag into an order. The target id starts at -10000 for
  /// a plain move, becomes -1 when unitMoveClick is set, or takes the picked enemy's ID when its
  /// priority is above 0 and it is visible. An order within 0.3 s of the last is dropped.
  /// </summary>
  public void UnitControl(bool isPress)
  {
    if (!this.clientObj || isPress || this.unitControlTrailer == null)
      return;
    MainCameraController.Show_CameraPASSUI(false);
    MainCameraController camera = GlobalFunc.GetCamera();
    this.unitControlTrailer.reset_target();
    if (this.unitDragPosition == Vector3.zero)
      return;
    if ((double) this.lastGeneralControlTime > (double) Time.time)
    {
      this.unitMoveClick = false;
      return;
    }
    this.lastGeneralControlTime = Time.time + 0.3f;
    // Only NORMAL and TEST battles issue orders; other types just clear the drag point at the end.
    if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.NORMAL || SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST)
    {
      int num1 = -10000;
      if (this.unitMoveClick)
      {
        num1 = -1;
        this.unitMoveClick = false;
      }
      // A release over the bottom UI panel shows a system message and drops the order.
      if (this.IsUnitDragPosInUI())
      {
        GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "281", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.CONNECTED, 0L);
        this.unitDragPosition = Vector3.zero;
        return;
      }
      // Releasing over the TEST minimap converts the UI point to a world x and z, marks it on the
      // minimap, and plays a command line for type 2 units or workers.
      if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST && (UnityEngine.Object) UICamera.hoveredObject == (UnityEngine.Object) PvpMiniMap.Instance.UiMiniMap.gameObject)
      {
        Vector3 vector3 = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
        this.unitDragPosition.x = vector3.x;
        this.unitDragPosition.z = vector3.z;
        PvpMiniMap.Instance.ShowMinimapEffect(this.unitDragPosition, "eff_ui_PvpMinimap_alarm01", 1f);
        if (this.clientObj)
        {
          if (this.unitInfo.Type == 2)
          {
            GameObject randomObjForFrame = camera.GetRandomObjForFrame();
            if ((UnityEngine.Object) randomObjForFrame == (UnityEngine.Object) null || (UnityEngine.Object) randomObjForFrame == (UnityEngine.Object) this.baseGO)
            {
              int num2 = UnityEngine.Random.Range(1, 6);
              AudioManager.Instance.PlaySFX(this.baseGO, string.Format("Char/{0}_pvp_command_{1:D2}", (object) this.code, (object) num2), false, AudioManager.ePlayType.FORCE);
            }
          }
          else if (GameDef.IsWorker(this.kind))
          {
            int num2 = UnityEngine.Random.Range(1, 6);
            AudioManager.Instance.PlaySFX(this.baseGO, string.Format("Char/worker_pvp_command_{0:D2}", (object) num2), false, AudioManager.ePlayType.FORCE);
          }
        }
      }
      else
      {
        // Picking the camera's selected object, or any object in the multi-selection, cancels the
        // order.
        TBaseObj tbaseObj1 = camera.CheckPickObject();
        string name = "Prefabs/Effects/eff_grid_target_green";
        if (tbaseObj1 != null)
        {
          if ((UnityEngine.Object) tbaseObj1.baseGO == (UnityEngine.Object) camera.SelectGameObject)
            return;
          List<GameObject> objList = camera.Get_SelectGameObjList();
          for (int index = 0; index < objList.Count; ++index)
          {
            if ((UnityEngine.Object) objList[index] == (UnityEngine.Object) tbaseObj1.baseGO)
              return;
          }
          if (tbaseObj1 != null && SimBattleStage.battleRoom != null)
          {
            if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST && !FOWSystem.IsActiveVisible(tbaseObj1.CenterPos) && tbaseObj1.unitType != GameDef.eUnitType.UNIT_OBJ)
              tbaseObj1 = (TBaseObj) null;
            if (tbaseObj1 != null)
            {
              int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this.kind, tbaseObj1.kind, SimBattleStage.battleRoom.Type);
              // An enemy counts as an attack target when its priority is positive, it is not an
              // ally, and it has no fog renderer, a visible one, or an explored position.
              if (priority > 0 && (!tbaseObj1.teamAlly && ((UnityEngine.Object) tbaseObj1.fowRenderer == (UnityEngine.Object) null || (UnityEngine.Object) tbaseObj1.fowRenderer != (UnityEngine.Object) null && tbaseObj1.fowRenderer.isVisible || FOWSystem.instance.IsExplored(tbaseObj1.CenterPos))))
              {
                name = "Prefabs/Effects/eff_grid_attack";
                tbaseObj1.Blink(4f, 20f, 0.2f);
                num1 = tbaseObj1.ID;
              }
            }
          }
        }
        // -10000 gives the red marker and standby type 1. -1 keeps the green marker with type 0.
        // An enemy ID uses the attack marker with type 2.
        if (num1 == -10000)
          name = "Prefabs/Effects/eff_grid_target_red";
        if (num1 == -10000)
          this.MoveStandbyEffect(1, this.unitDragPosition);
        else if (num1 == -1)
          this.MoveStandbyEffect(0, this.unitDragPosition);
        else
          this.MoveStandbyEffect(2, this.unitDragPosition);
        // Command sounds and the ground marker play only when the camera's random object for this
        // frame is null or is this unit's baseGO.
        if (this.clientObj)
        {
          GameObject randomObjForFrame = camera.GetRandomObjForFrame();
          if (this.unitInfo.Type == 2)
          {
            if ((UnityEngine.Object) randomObjForFrame == (UnityEngine.Object) null || (UnityEngine.Object) randomObjForFrame == (UnityEngine.Object) this.baseGO)
            {
              int num2 = UnityEngine.Random.Range(1, 6);
              AudioManager.Instance.PlaySFX(this.baseGO, string.Format("Char/{0}_pvp_command_{1:D2}", (object) this.code, (object) num2), false, AudioManager.ePlayType.FORCE);
            }
          }
          else if (GameDef.IsWorker(this.kind))
          {
            int num2 = UnityEngine.Random.Range(1, 6);
            AudioManager.Instance.PlaySFX(this.baseGO, string.Format("Char/worker_pvp_command_{0:D2}", (object) num2), false, AudioManager.ePlayType.FORCE);
          }
          if ((UnityEngine.Object) randomObjForFrame == (UnityEngine.Object) null || (UnityEngine.Object) randomObjForFrame == (UnityEngine.Object) this.baseGO)
            InstantObjectManager.Make(name, this.unitDragPosition, 0.6f, 0.0f, (GameObject) null, Vector3.zero, 0.0f, 1f, false, false, true) ;
        }
      }
      // x and z pass through SyncData.Round3, then each is shifted by −0.5 before
      // GetUnitGroupMovePos adjusts the point for this unit's Size.
      ++this.MoveCount;
      this.unitDragPosition.x = Simulator.SyncData.Round3(this.unitDragPosition.x);
      this.unitDragPosition.z = Simulator.SyncData.Round3(this.unitDragPosition.z);
      Vector3 pos = this.unitDragPosition;
      pos.x -= 0.5f;
      pos.z -= 0.5f;
      MainCameraController camera1 = GlobalFunc.GetCamera();
      Vector3 unitGroupMovePos = camera1.GetUnitGroupMovePos(this.baseGO, pos, this.unitInfo.Size);
      // Multi-move reserves the order on the camera. Otherwise a targeting packet is sent unless
      // isSendTargeting is set, and its y field carries world z.
      if (camera.IsMultiMove)
      {
        camera.AddMultiMoveReserved(this.ID, num1, unitGroupMovePos.x, unitGroupMovePos.z);
      }
      else if (!GlobalFunc.isSendTargeting)
      {
        PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ Data = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ();
        Data.i32RoomID = SimBattleStage.battleRoom.RoomID;
        Data.i32UnitID = this.ID;
        Data.i32SelUnitID = num1;
        Data.x = unitGroupMovePos.x;
        Data.y = unitGroupMovePos.z;
        if (SimBattleStage.battleRoom.IsSoloPlay)
          Data.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, (object) Data);
      }
      // Solo play also queues the same order in the simulator at curSimFrame + 2, the frame the
      // packet names in i32SoloClientFrame.
      if (SimBattleStage.battleRoom.IsSoloPlay && !GlobalFunc.isSendTargeting)
        SimBattleStage.simulator.EnqueSyncMessage((Simulator.ISimMessage) new Simulator.SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame + 2, (int) this.ID, num1, unitGroupMovePos.x, unitGroupMovePos.z));
    }
    // Clearing the point here means the next release issues no order until a new drag sets one.
    this.unitDragPosition = Vector3.zero;
  }

  /// <summary>
  /// Applies only to TEST battles. Screen coordinates start at the bottom-left, so the panel is
  /// treated as the bottom-left rectangle of the UI's width and height. For a panel of 800×200, a
  /// point at (300, 150) counts as inside.
  /// </summary>
  private bool IsUnitDragPosInUI()
  {
    if (SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.TEST)
      return false;
    AttackMainPvPDlg uiForm = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
    if ((UnityEngine.Object) null != (UnityEngine.Object) uiForm)
    {
      Vector2 vector2_1 = uiForm.Get_BottomUI_WH();
      MainCameraController camera = GlobalFunc.GetCamera();
      Vector2 zero = Vector2.zero;
      if ((UnityEngine.Object) null != (UnityEngine.Object) camera)
        zero = camera.Convert_WolrdToScreenPoint_V2(this.unitDragPosition);
      if ((double) vector2_1.y > (double) zero.y && (double) zero.x < (double) vector2_1.x)
        return true;
    }
    return false;
  }

  /// <summary>
  /// The unit ID is the part of baseGO's name before the first underscore; a name such as "25_x"
  /// gives 25, and int.Parse throws if that part is not a number. NORMAL battles call the room
  /// directly. TEST battles send a packet and, in solo play, queue a call message two frames ahead.
  /// </summary>
  public void GeneralUseCall()
  {
    string[] strArray = this.baseGO.name.Split('_');
    if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.NORMAL)
      SimBattleStage.battleRoom.UseCall(int.Parse(strArray[0]));
    else if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.TEST)
    {
      PROTOCOL.GAME.GS_UNIT_CALL_REQ Data = new PROTOCOL.GAME.GS_UNIT_CALL_REQ();
      Data.UnitID = int.Parse(strArray[0]);
      PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_CALL_REQ, (object) Data);
      if (SimBattleStage.battleRoom.IsSoloPlay)
        SimBattleStage.simulator.EnqueSyncMessage((Simulator.ISimMessage) new Simulator.SimMsgUnitCall(SimBattleStage.simulator.curSimFrame + 2, (int) Data.UnitID));
    }
    NrGeneralSpeakInfo nrGeneralSpeakInfo = NrTSingleton<TableGeneralSpeak>.Instance.Get(this.kind);
    this.GeneralText(NTextManager.Instance.GetText("GeneralSpeak", nrGeneralSpeakInfo.CallTextKey, string.Empty), 3f);
    this.GeneralButtonActive(false);
  }

  public void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show)
  {
  }

  /// <summary>
  /// Only generals speak. Success and cooldown results pick lines from the speak table, a
  /// cast-limit result stays silent, and any other result is logged. time_unitText is set 3 s ahead
  /// in every case.
  /// </summary>
  public void GeneralMagicSpeak(GameDef.eMAGIC_RESULT result)
  {
    if (!this.IsGeneral())
      return;
    NrGeneralSpeakInfo nrGeneralSpeakInfo = NrTSingleton<TableGeneralSpeak>.Instance.Get(this.kind);
    if (result == GameDef.eMAGIC_RESULT.MAGIC_SUCCESS)
      this.GeneralText(NTextManager.Instance.GetText("GeneralSpeak", nrGeneralSpeakInfo.SuccessTextKey, string.Empty), 3f);
    else if (result == GameDef.eMAGIC_RESULT.MAGIC_ERROR_COOLTIME)
      this.GeneralText(NTextManager.Instance.GetText("GeneralSpeak", nrGeneralSpeakInfo.CoolTimeTextKey, string.Empty), 3f);
    else if (result != GameDef.eMAGIC_RESULT.MAGIC_ERROR_CASTLIMIT)
      UnityEngine.Debug.Log("해당 대사가 없습니다.");
    this.time_unitText = Time.time + 3f;
  }

  public void GeneralText(string text, float time = 3f)
  {
  }

  /// <summary>
  /// Skips units that are not client-owned unless observe mode is on. It never activates buttons
  /// for a dead unit, but deactivation still runs.
  /// </summary>
  public void GeneralButtonActive(bool active)
  {
    if (!this.clientObj && !NrTSingleton<CUser>.Instance.IsObserveMode || active && this.objectState == TBaseObj.eObjState.Dead)
      return;
    this.GeneralCallButtonActive(active);
    this.GeneralMagicButtonActive(active);
  }

  public void GeneralMagicButtonActive(bool active)
  {
  }

  public void GeneralCallButtonActive(bool active)
  {
  }

  /// <summary>
  /// Only for client units: the AttackMain dialog, when present, refreshes its next-life button for
  /// this kind.
  /// </summary>
  public void GeneralUntilNextLifeButtonActive()
  {
    if (!this.clientObj)
      return;
    AttackMainDlg uiForm = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New7");
    if (!((UnityEngine.Object) null != (UnityEngine.Object) uiForm))
      return;
    uiForm.UpdateGeneralUntilNextLifeButtonActive(this.kind);
  }

  /// <summary>
  /// While the unit is still alive, melee and ranged units of middle or small size get a 2 s red
  /// hit effect. The unit info is read again from the table for the current room type, not taken
  /// from unitInfo.
  /// </summary>
  public override void Hit(int attackerKind, int hp, int maxhp, int damage, bool playHitSound)
  {
    if (hp > 0)
    {
      NrUnitInfoType type = NrUnitInfoType.Basic;
      if (SimBattleStage.battleRoom != null)
        type = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
      NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(this.kind, type);
      GameDef.eUnitType unitType = (GameDef.eUnitType) unitInfo.Type;
      if (unitType == GameDef.eUnitType.UNIT_MELEE || unitType == GameDef.eUnitType.UNIT_RANGE)
      {
        if (NrTSingleton<TableUnitInfo>.Instance.is_middlesize_unit(this.kind, type))
        {
          string name = "Prefabs/Effects/eff_hit_red";
          InstantObjectManager.Make(name, this.CenterPos, 2f, (GameObject) null) ;
        }
        else if (NrTSingleton<TableUnitInfo>.Instance.is_smallsize_unit(this.kind))
        {
          string name = "Prefabs/Effects/eff_hit_red";
          InstantObjectManager.Make(name, this.CenterPos, 2f, (GameObject) null) ;
        }
      }
    }
    base.Hit(attackerKind, hp, maxhp, damage, playHitSound);
  }

  public float GetTargetAngle(Vector3 target)
  {
    return this.GetTargetAngle(new Vector2(target.x, target.z));
  }

  /// <summary>
  /// Bearing from the centre in degrees, clockwise from +z, using Atan2(dx, dz), with the Vector2's
  /// y holding world z. A target one unit east gives 90, south gives 180, and west gives −90, which
  /// becomes 270.
  /// </summary>
  public float GetTargetAngle(Vector2 target)
  {
    float num = Mathf.Atan2(target.x - this.CenterPos.x, target.y - this.CenterPos.z) * 180f / Mathf.PI;
    if ((double) num < 0.0)
      num += 360f;
    return num;
  }

  /// <summary>
  /// Skipped while the global range display is on or when an object is missing. Showing also
  /// activates the parent range object; hiding leaves the parent as it is.
  /// </summary>
  public void ShowMinRange(bool bshow)
  {
    if (GlobalFunc.GetShowRange() || (UnityEngine.Object) this.range == (UnityEngine.Object) null || (UnityEngine.Object) this.range_min == (UnityEngine.Object) null)
      return;
    if (bshow)
      this.range.SetActive(true);
    this.range_min.SetActive(bshow);
  }

  public void ShowDropLimitRange(bool bshow)
  {
    if (GlobalFunc.GetShowRange() || (UnityEngine.Object) this.range == (UnityEngine.Object) null || (UnityEngine.Object) this.range_dropLimit == (UnityEngine.Object) null)
      return;
    if (bshow)
      this.range.SetActive(true);
    this.range_dropLimit.SetActive(bshow);
  }

  public void ShowMaxRange(bool bshow)
  {
    if (GlobalFunc.GetShowRange() || (UnityEngine.Object) this.range == (UnityEngine.Object) null || (UnityEngine.Object) this.range_max == (UnityEngine.Object) null)
      return;
    if (bshow)
      this.range.SetActive(true);
    this.range_max.SetActive(bshow);
  }

  public void DeleteHeadUp()
  {
    if (!((UnityEngine.Object) null != (UnityEngine.Object) this.panelRotate))
      return;
    MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelRotate, false);
  }

  /// <summary>
  /// Acts only for kind 1018, outside the observer and my-room scenes. The tutorial shows just the
  /// minimum range. Otherwise showing closes other rotate UIs and points both buttons' messages at
  /// baseGO, and hiding stops the previous target's blink and deletes the panel.
  /// </summary>
  public void ShowRotateUI(bool bShow)
  {
    if (GlobalFunc.GetShowRange() || this.unitInfo == null || (Scene.CurScene == Scene.Type.RTS_BATTLE_OBSERVER || Scene.CurScene == Scene.Type.MYROOM) || this.kind != 1018)
      return;
    if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
    {
      this.ShowMinRange(true);
      this.ShowMaxRange(false);
    }
    else
    {
      if (bShow)
      {
        BattleRoomViewer.viewer.OffRotateUICatapult();
        this.panelRotate = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/Btn_attack_fov_button", true);
        UIButton control1 = UITool.GetControl<UIButtonEx>(this.panelRotate, "Button1");
        if ((UnityEngine.Object) null != (UnityEngine.Object) control1)
        {
          UIButtonMessage[] components = control1.GetComponents<UIButtonMessage>();
          foreach (UIButtonMessage uiButtonMessage in components)
            uiButtonMessage.target = this.baseGO;
        }
        UIButton control2 = UITool.GetControl<UIButtonEx>(this.panelRotate, "Button2");
        if ((UnityEngine.Object) null != (UnityEngine.Object) control2)
        {
          UIButtonMessage[] components = control2.GetComponents<UIButtonMessage>();
          foreach (UIButtonMessage uiButtonMessage in components)
            uiButtonMessage.target = this.baseGO;
        }
      }
      else
      {
        if (this.prev_targetobj != null)
          this.prev_targetobj.Blink(false, 0.0f);
        this.DeleteHeadUp();
      }
      this.ShowMinRange(bShow);
      this.ShowMaxRange(bShow);
      this.ShowSubRange(bShow, false);
    }
  }

  /// <summary>
  /// Absolute difference between lastAngle and the raw bearing, folded into 0–180. With lastAngle
  /// 350 and bearing 10, (350 − 10) % 360 = 340, which folds to 20. With lastAngle 270 and bearing
  /// −90, 360 % 360 gives 0. A null target returns 0.
  /// </summary>
  public float GetAngle(TBaseObj target)
  {
    if (target == null)
      return 0.0f;
    float a = Mathf.Atan2(target.CenterPos.x - this.CenterPos.x, target.CenterPos.z - this.CenterPos.z) * 180f / Mathf.PI;
    float f = Mathf.Abs((this.lastAngle - a) % 360f);
    if ((double) f > 180.0)
      f = 360f - f;
    return f;
  }

  /// <summary>
  /// Same folding as the TBaseObj overload, applied to a world point.
  /// </summary>
  public float GetAngle(Vector3 targetPos)
  {
    float a = Mathf.Atan2(targetPos.x - this.CenterPos.x, targetPos.z - this.CenterPos.z) * 180f / Mathf.PI;
    float f = Mathf.Abs((this.lastAngle - a) % 360f);
    if ((double) f > 180.0)
      f = 360f - f;
    return f;
  }

  /// <summary>
  /// Shows the first 'gather' piles in array order. Gather 2 shows _03 and _02, values of 3 or more
  /// show all three, and 0 or less shows none. The count is recorded as lastWorkerGather.
  /// </summary>
  public void SetWorkerRice(int gather)
  {
    if ((UnityEngine.Object) this.baseGO == (UnityEngine.Object) null)
      return;
    if ((UnityEngine.Object) this.workerRice[0] == (UnityEngine.Object) null)
    {
      this.workerRice[0] = NkUtil.GetChild(this.baseGO, "worker_rice_03");
      this.workerRice[1] = NkUtil.GetChild(this.baseGO, "worker_rice_02");
      this.workerRice[2] = NkUtil.GetChild(this.baseGO, "worker_rice_01");
    }
    for (int index = 0; index < this.workerRice.Length; ++index)
    {
      if ((UnityEngine.Object) this.workerRice[index] != (UnityEngine.Object) null)
      {
        if (index < gather)
          this.workerRice[index].SetActive(true);
        else
          this.workerRice[index].SetActive(false);
      }
    }
    this.lastWorkerGather = gather;
  }

  /// <summary>
  /// Runs once per update for dying 2D units while dieAfterTime is positive.
  /// </summary>
  public void UnitDieVisible()
  {
    if ((double) this.dieAfterTime <= 0.0 || this.is3DChar)
      return;
    this.SetVisiblelity((double) this.dieAfterTime > 1.0 ? 1f : this.dieAfterTime);
    this.dieAfterTime -= 0.02f;
  }

  /// <summary>
  /// Toggles only the eff_cast_action child, found on the first call.
  /// </summary>
  public void UnitCulling(bool active)
  {
    if (this.unitCullingInit)
    {
      this._transCulling_CastAction = NkUtil.GetChild(this.baseGO, "eff_cast_action");
      this.unitCullingInit = false;
    }
    if (!((UnityEngine.Object) this._transCulling_CastAction != (UnityEngine.Object) null))
      return;
    this._transCulling_CastAction.SetActive(active);
  }

  /// <summary>
  /// Toggles every descendant cached on the first call, skipping index 0 (baseGO itself). Children
  /// added later, or inactive when the cache was built, are not included.
  /// </summary>
  public void Unit2DCulling(bool active)
  {
    if (this.unit2DCullingInit)
    {
      this._transformArray = this.baseGO.gameObject.transform.GetComponentsInChildren<Transform>();
      this.unit2DCullingInit = false;
    }
    if (this._transformArray.Length <= 0)
      return;
    for (int index = 1; index < this._transformArray.Length; ++index)
      this._transformArray[index].gameObject.SetActive(active);
  }

  /// <summary>
  /// Kind 1027 dies like the other siege kinds in Die: body hidden, wreckage shown, buildup hidden,
  /// explosion played.
  /// </summary>
  private void SpecialDieMotion(int kind)
  {
    if (kind != 1027)
      return;
    this.body.gameObject.SetActive(false);
    Transform child = this.baseGO.transform.Find("wreckage");
    if ((UnityEngine.Object) child != (UnityEngine.Object) null)
      child.gameObject.SetActive(true);
    if ((UnityEngine.Object) this.buildup != (UnityEngine.Object) null)
      this.buildup.SetActive(false);
    this.ShowExplosion();
  }

  /// <summary>
  /// Applies only to kinds 1007 and 1010, using the first nonzero of the three general skills. A
  /// live unit's reuse time is lowered by ReduceCoolTime. For example, REUSETIME 12, ReduceCoolTime
  /// 2 and CASTING_TIME 2 give an animator speed of 1 / 8 = 0.125.
  /// </summary>
  private void InitSoldierCastEffect()
  {
    if (SimBattleStage.battleRoom == null)
      return;
    this.soldierCastEff = (GameObject) null;
    switch (this.kind)
    {
      case 1007:
        this.soldierCastEffName = "eff_cast_monk";
        break;
      case 1010:
        this.soldierCastEffName = "eff_cast_flagman";
        break;
    }
    if (!(this.soldierCastEffName != string.Empty) || SimBattleStage.battleRoom == null)
      return;
    int num = this.unitInfo.GeneralSkill1;
    if (num == 0)
      num = this.unitInfo.GeneralSkill2;
    if (num == 0)
      num = this.unitInfo.GeneralSkill3;
    if (num <= 0)
      return;
    NrMagicInfo nrMagicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(num, SimBattleStage.battleRoom.Type);
    if (nrMagicInfo == null)
      return;
    double reuseTime = (double) nrMagicInfo.REUSETIME;
    Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(this.ID);
    if (GameDef.IsTargetLive(unit))
      reuseTime -= unit.ReduceCoolTime;
    this.soldierCastEff = InstantObjectManager.MakeForce(this.soldierCastEffName, this.Pos, -1f, -1f, this.baseGO, 1f) ;
    this.soldierCastAnimator = this.soldierCastEff.GetComponentInChildren<Animator>();
    this.soldierCastAnimationTime = 1f / ((float) reuseTime - nrMagicInfo.CASTING_TIME);
  }

  /// <summary>
  /// Returns the effect to InstantObjectManager under the name it was made with.
  /// </summary>
  public void ReleaseSoldierCastEffect()
  {
    if (!((UnityEngine.Object) this.soldierCastEff != (UnityEngine.Object) null))
      return;
    InstantObjectManager.Remove(this.soldierCastEffName, this.soldierCastEff);
  }

  /// <summary>
  /// Plays the attack state from the start at normal speed.
  /// </summary>
  public void SoldierCastEffect()
  {
    if (!((UnityEngine.Object) this.soldierCastAnimator != (UnityEngine.Object) null))
      return;
    this.soldierCastAnimator.speed = 1f;
    this.soldierCastAnimator.Play("attack", 0, 0.0f);
  }

  /// <summary>
  /// Picks the reload state for the progress rate. A rate of 0.37 gives index 3 (reload_04), and a
  /// rate of 1.0 gives 10, capped to 9. The speed set here stretches the clip across the cooldown.
  /// </summary>
  public void SoldierReloadEffect(float rate)
  {
    if (!((UnityEngine.Object) this.soldierCastAnimator != (UnityEngine.Object) null))
      return;
    int index = (int) ((double) rate * 10.0);
    if (index >= this.soldierCastState.Length)
      index = this.soldierCastState.Length - 1;
    this.soldierCastAnimator.speed = this.soldierCastAnimationTime;
    this.soldierCastAnimator.Play(this.soldierCastState[index], 0, 0.0f);
  }

  /// <summary>
  /// Only a client-owned kind 1018: it faces the drag point and turns the sub-range, which also
  /// updates lastAngle and subkind.
  /// </summary>
  public void CatapultTargeting(Vector3 pos)
  {
    if (!this.clientObj || this.kind != 1018)
      return;
    this.SetDirection(this.GetTargetAngle(pos), true);
    this.SetFireDirection(this.GetTargetAngle(pos));
  }

  /// <summary>
  /// On release, for a client-owned kind 1018 only, and throttled to once per 0.5 s. It sends the
  /// lastAngle that CatapultTargeting set while dragging. Solo play also queues the angle in the
  /// simulator two frames ahead, matching the packet's frame.
  /// </summary>
  private void CatapultControl(bool isPressed)
  {
    if (!this.clientObj || this.kind != 1018 || isPressed)
      return;
    if ((double) this.lastCatapultControlTime + 0.5 > (double) Time.time)
      return;
    this.lastCatapultControlTime = Time.time;
    this.subkind = (int) this.lastAngle;
    PROTOCOL.GAME.GS_ATTACK_ANGLE_REQ Data = new PROTOCOL.GAME.GS_ATTACK_ANGLE_REQ();
    Data.i32RoomID = SimBattleStage.battleRoom.RoomID;
    Data.i32BuildID = this.ID;
    Data.fAngle = this.lastAngle;
    if (SimBattleStage.battleRoom.IsSoloPlay)
      Data.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_REQ, (object) Data);
    if (!SimBattleStage.battleRoom.IsSoloPlay)
      return;
    SimBattleStage.simulator.EnqueSyncMessage((Simulator.ISimMessage) new Simulator.SimMsgBattleAngle(SimBattleStage.simulator.curSimFrame + 2, (int) this.ID, this.lastAngle));
  }
}
