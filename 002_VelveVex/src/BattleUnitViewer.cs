/*
 * Connects one simulated battle unit to the object that draws it. The simulator talks to this
 * class through the ISimUnitViewer interface. Create turns a BattleUnit into a building or unit
 * object and registers the viewer with BattleRoomViewer.viewer, and later calls pass movement,
 * combat, effect, sound and UI events on to that object. Update copies the position cached by
 * SetPosition into the object, refreshes the HP bar of controllable units and advances the timed
 * effects: casting-bound skill effects, the magic cast line, the charm-song chain and the
 * quick-walk dash. These effects keep their state in fields of the viewer, and RemoveUnit and Die
 * call ReleaseSpecialEffect to drop those references; most methods read obj with no null check, so
 * Create must have succeeded first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Viewer for a single simulator unit. BattleRoomViewer.viewer.GetUnit maps a simulator unit ID
/// back to its viewer, and that is how the methods here reach attackers, targets and effect anchors
/// by ID.
/// </summary>
public class BattleUnitViewer : Simulator.ISimUnitViewer
{
    /// <summary>
    /// Built by CreateTargetTrailer at the end of Create from obj.dm_attack. Update calls its
    /// update on every call, and SetTrailerTarget aims it only after its visibility and ownership
    /// checks pass.
    /// </summary>
    public TargetTrailer target_trailer { get; set; }

    /// <summary>
    /// The simulator's unit, stored by Create. The getters near the end, CheckSkillTimeLife and
    /// SetDeCloaking all read it, so they depend on Create having run.
    /// </summary>
    Simulator.BattleUnit unitData;

    /// <summary>
    /// Uid of the owning player. Create sets it and TeamChange replaces it. Ownership checks,
    /// IsClientAlly and the observer colour in ObserveColorSetting all read it.
    /// </summary>
    long UID;

    /// <summary>
    /// Copied from unit.ID near the end of Create. If Create returns early on a failed lookup or
    /// creation, it keeps its default of 0.
    /// </summary>
    short id;
    long idx;

    /// <summary>
    /// Last command received. Move sets move, Attack sets attack, and Stop, RemoveUnit and Die set
    /// idle. Update re-aims the object only while the state is move.
    /// </summary>
    enum eState
    {
        idle,
        move,
        attack,
    };

    /// <summary>
    /// The drawn object built by Create. Methods cast it to TBuildingObj or TUnitObj depending on
    /// the call. It stays null until Create succeeds.
    /// </summary>
    public TBaseObj obj;

    /// <summary>
    /// Position last reported by SetPosition. Update copies it into the object's logic position
    /// unless nonAgentPos is set. Skill_QuickWalk uses it as the dash's start and return point, and
    /// Skill_QuickWalkEnd snaps back to it.
    /// </summary>
    Vector3 pos = Vector3.zero;

    eState state;

    public short ID { get { return id; } }
    public long IDX { get { return idx; } }

    public TBaseObj get_obj()
    {
        return obj;
    }

    /// <summary>
    /// Head-up panel created on the first ShowCollectCount call and reused on every later call.
    /// </summary>
    GameObject panelCollect = null;

    /////////////////////////////////////////
    Transform[] resource_capacity = new Transform[3];

    /// <summary>
    /// Only stored and returned, by SetCullingFlag and GetCullingFlag. It starts as true.
    /// </summary>
    bool bCullingFlag = true;

    /// <summary>
    /// Creates the keyed-effect map and the skill-effect list up front. ShowEffectKey,
    /// ShowEffectSkillTime and CheckSkillTimeLife use them with no null checks.
    /// </summary>
    public BattleUnitViewer()
    {
        effectKeyShow = new Dictionary<string, GameObject>();
        effectSkillTimeList = new List<EffectSkillLifeData>();
    }

    /// <summary>
    /// Returns a new viewer typed as the interface. Its obj and unitData stay null until the
    /// simulator calls Create on it.
    /// </summary>
    public static Simulator.ISimUnitViewer Creator()
    {
        return new BattleUnitViewer();
    }

    /// <summary>
    /// Only the local owner's viewer writes. It only replaces an entry that already exists for
    /// obj.kind in AllGeneral_FollowUnitRate; a kind with no entry is not added.
    /// </summary>
    public void SetGeneralFollowUnitList(Dictionary<int, double> GeneralFollowUnitRate)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == true)
        {
            if (BattleRoomViewer.viewer.AllGeneral_FollowUnitRate.ContainsKey(obj.kind) == true)
            {
                BattleRoomViewer.viewer.AllGeneral_FollowUnitRate[obj.kind] = GeneralFollowUnitRate;
            }
        }
    }

    /// <summary>
    /// Leaves the collider as it is when the scale is zero, the game object is missing, or the
    /// collider is not a BoxCollider. Otherwise the box size is set to the given scale vector.
    /// </summary>
    public void SizeUpBoxCollider(Vector3d _scale)
    {
        Vector3 scale = _scale.unityVector3;
        if (scale == Vector3.zero)
            return;

        if (null == obj.baseGO.gameObject)
            return;

        BoxCollider box = obj.baseGO.gameObject.collider as BoxCollider;
        if (null == box)
            return;

        box.size = scale;
    }

    /// <summary>
    /// Moves the transform at once, then sets the logic position to Vector3.zero. When pos is not
    /// zero, the next Update sees the mismatch and writes pos back into the logic position, unless
    /// a quick walk is running.
    /// </summary>
    public void SetPositionForce(Vector3d _pos)
    {
        Vector3 position = _pos.unityVector3;
        obj.baseGO.transform.position = position;
        obj.SetLogicPosition(Vector3.zero);
    }

    /// <summary>
    /// Only caches the position in pos when it has changed. Nothing moves until Update copies it
    /// into the object.
    /// </summary>
    public void SetPosition(Vector3d _pos, Vector3d _steeringTarget)
    {
        Vector3 position = _pos.unityVector3;
        if (position != pos)
        {
            pos = position;
        }
    }

    /// <summary>
    /// Order on each call: update the trailer, stop for dummy objects, sync the position, run the
    /// checks for controllable units, then end any casting effects and advance the special effects.
    /// </summary>
    public void Update()
    {
        if (target_trailer != null)
            target_trailer.update();

        // Dummy objects skip everything below, including the skill-effect check and the
        // special-effect updates.
        if (obj.kind == (int)_INFORMATION.DUMMY_INFORMATION)
            return;

        // nonAgentPos is set while a quick-walk dash drives the position itself. Without this
        // check, the simulator position would overwrite the dash on every call.
        if (nonAgentPos == false && obj.GetLogicPosition() != pos)
        {
            obj.SetLogicPosition(pos);
            // LookAt receives the object's own new logic position, and only while the state is
            // move.
            if (state == eState.move)
                obj.LookAt(obj.GetLogicPosition(), false);
        }

        // For units the player can control, this reports the grid position to the distance event,
        // which limits itself to once per second. In RTS mode it also keeps the HP bar of visible
        // soldiers, generals and plunder units refreshed.
        if (obj.canControl > 0)
        {
            SetEventUnitDistanceCheck(obj.owner_uid, obj.kind, (int)obj.Pos.x, (int)obj.Pos.z);

            if (BattleRoomViewer.IsRTS && obj.isVisible)
            {
                if (obj.unitInfo.Type == (short)BaseTable.TableUnitInfo.eUnitType.SOLIDER ||
                    obj.unitInfo.Type == (short)BaseTable.TableUnitInfo.eUnitType.GENERAL ||
                    obj.unitInfo.Type == (short)BaseTable.TableUnitInfo.eUnitType.PLUNDER_UNIT)
                {
                    // Uses the same long display time as SetActive. HP and max HP come from
                    // unitData.
                    ShowHP(GetHP(), GetMaxHp(), 1000000f);
                }
            }
        }

        // Checked on every call, so skill effects tied to casting start their end play as soon as
        // the unit dies or stops casting.
        CheckSkillTimeLife();
        UpdateSpecialEffect();
    }

    /// <summary>
    /// Builds the drawn object for a simulator unit and wires it in. It works out whether the local
    /// user owns the unit and counts as its ally, creates a building or unit object, and applies
    /// kind-specific visuals. Then it records the ID, registers this viewer with
    /// BattleRoomViewer.viewer and creates the target trailer. A failed table lookup or creation
    /// returns before registration, so GetUnit cannot reach that viewer.
    /// </summary>
    public void Create(Simulator.BattleUnit unit)
    {
        UID = unit.UID;
        unitData = unit;
        bool isOwner = false;
        bool isTeamAlly = false;

        // When the local user has no player in the room, the shared replay user or the room chief
        // is treated as both owner and ally. This is the case in replays.
        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (player == null)
        {
            Simulator.BattlePlayer subuser = SimBattleStage.battleRoom.GetPlayer(GlobalFunc.SharedReplayUser);
            //reaplay link
            if (subuser != null && unit.UID == subuser.uid)
            {
                isOwner = true;
                isTeamAlly = true;
            }
            //replay observer
            else if (SimBattleStage.battleRoom.ChiefUID == unit.UID)
            {
                isOwner = true;
                isTeamAlly = true;
            }
        }

        // The ownership and same-team checks below only ever set the flags to true. They do not
        // clear what the replay branch set.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(unit.UID))
            isOwner = true;

        if (SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID) == unit.TeamID)
            isTeamAlly = true;

        // Observers of a PVP room see every unit whose UID is not -1 as an ally.
        if (NrTSingleton<CUser>.Instance.IsObserveMode &&
            SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP &&
            unit.UID != -1)
        {
            isTeamAlly = true;
        }

        // The building table is read with the info type that matches the room's battle type.
        // Simulation is used when there is no room.
        var infoType = BaseTable.NrBuildingInfoType.Simulation;
        if (SimBattleStage.battleRoom != null)
        {
            infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.
                                GetInfoType(SimBattleStage.battleRoom.Type);
        }

        // Buildings, farms and rice fields take the building path. Every other unit type takes the
        // unit path below.
        if (unit.UnitType == GameDef.eUnitType.BUILDING ||
              unit.UnitType == GameDef.eUnitType.FARM ||
              unit.UnitType == GameDef.eUnitType.RICE_FIELD)
        {

            // A non-positive max level is only logged. The level is still clamped against it on
            // the next step.
            int maxLevel = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetBuildingMaxLevel(unit.Kind, infoType);
            if (maxLevel <= 0)
            {
                NDebug.LogError("BuildingInfo not have level data " + unit.Kind + " " + unit.Level);
            }

            // Clamps to the table's top level. For example, a unit at level 12 with maxLevel 10 is
            // built, looked up and displayed as level 10.
            int level = unit.Level > maxLevel ? maxLevel : unit.Level;

            BaseTable.NrBuildingInfo buildingInfo =
                    NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(unit.Kind, level, infoType);

            // Missing building data ends Create before any object exists, so obj stays null.
            if (null == buildingInfo)
            {
                NDebug.LogError("BuildingInfo is null " + unit.Kind + " " + level);
                return;
            }

            obj = TObjectManager.CreateBuilding(
                unit.UID, unit.ID, unit.IDX, (float)unit.createPos.x, (float)unit.createPos.z,
                unit.Kind, unit.SubKind, level, isTeamAlly, isOwner,
                (int)GameDef.GetBattleType(SimBattleStage.battleRoom.Type));

            // A failed creation is logged with the unit's identifiers and position, and Create
            // ends.
            if (obj == null)
            {
                NDebug.LogError("Fail To CreateBuilding. id:{0} uid:{1} level:{2} kind:{3} subkind:{4} idx:{5} type:{6} posX:{7} posZ:{8} ",
                    unit.ID, unit.UID, level, unit.Kind, unit.SubKind, unit.IDX,
                    SimBattleStage.battleRoom.Type,
                    unit.createPos.x, unit.createPos.z);
                return;
            }

            // For these kinds, a building flagged IsBuild shows its upgrade display.
            if (unit.Kind == (short)GameDef.eBUILDINGKIND.CENTER ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.HOUSING ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.RESEARCH ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.GRANARY ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.RICE_FIELD ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.GATE ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.GENRAL_RIPPLE ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.RICE ||
                unit.Kind == (short)GameDef.eBUILDINGKIND.GENRAL_ADARD_2)
            {
                if (unit.IsBuild)
                    (obj as TBuildingObj).ShowUpgrade(true);
            }

            // Reinforce status is shown for any building kind.
            if (unit.BuildStatus == (int)GameDef.BUILD_STATUS.REINFORCE)
            {
                (obj as TBuildingObj).ShowReinforce(true);
            }

            // In simulation battles, traps are hidden, and the owner's trap with SubKind 0 is also
            // set inactive. In rank matches, an enemy trap is drawn at 0.4 visibility instead.
            if (unit.isTrap)
            {
                if (BattleRoomViewer.BattleType == Simulator.SimBattleRoom.eBattleType.SIMULATION)
                {
                    obj.Show(false);
                    if (NrTSingleton<CUser>.Instance.IsOwnerUserID(unit.UID) && unit.SubKind == 0)
                    {
                        (obj as TBuildingObj).set_trap_active(false);
                    }
                }
                else if (BattleRoomViewer.BattleType == Simulator.SimBattleRoom.eBattleType.RANKMATCH)
                {
                    if (!isTeamAlly)
                    {
                        obj.SetVisiblelity(0.4f);
                    }
                }
            }

            // When the territory component exists, it gets a reference back to this viewer and,
            // further down, the unit's angle as its direction.
            var tor = obj.baseGO.GetComponent<TerritoryObject>();
            if (tor != null)
            {
                tor.UnitViewer = this;
            }

            // Caches the three capacity children for ChangeResourceCapacity. A body without one of
            // them leaves that slot null.
            if (null != obj.body)
            {
                resource_capacity[0] = NkUtil.GetChild(obj.body.transform, "capacity_01");
                resource_capacity[1] = NkUtil.GetChild(obj.body.transform, "capacity_02");
                resource_capacity[2] = NkUtil.GetChild(obj.body.transform, "capacity_03");
            }

            // Gathering buildings and farms get their fill indicator at once, from the room's
            // saved resources and farm total.
            if (unit.Kind == (int)GameDef.eBUILDINGKIND.GATHERING ||
                unit.Kind == (int)GameDef.eBUILDINGKIND.FARM)
            {
                ChangeResourceCapacity(
                    SimBattleStage.battleRoom.ResourceSaved,
                    SimBattleStage.battleRoom.FarmTotal);
            }

            if (tor != null)
            {
                tor.SetDirection((float)unit.GetAngle());
            }
        }
        else
        {
            // The unit path only creates an object when none exists yet, so a second Create on the
            // same viewer keeps the first object.
            if (obj == null)
            {
                int subkind = 0;

                // Beacon units are created with subkind 1; all other units get 0.
                if (unit.isBeaconUnit == true)
                {
                    subkind = 1;
                }

                obj = TObjectManager.CreateUnit(
                    unit.UID, unit.ID,
                    (float)unit.createPos.x, (float)unit.createPos.z,
                    unit.Kind, subkind, unit.Level, isTeamAlly, isOwner,
                    (int)GameDef.GetBattleType(SimBattleStage.battleRoom.Type));

                // A missing object or game object is logged, and Create ends.
                if (obj == null || obj.baseGO == null)
                {
                    string log = string.Format(
                        "TObjectManager.CreateUnit is Null kind:{0} subKind:{1} level:{2} type:{3}",
                        unit.Kind, subkind, unit.Level, SimBattleStage.battleRoom.Type);
                    NDebug.LogError(log);
                    return;
                }

                // The general-drop effect is placed 0.15 below the first tk2dSprite child, or 0.2
                // above the object when it has no sprite.
                tk2dSprite sprite = obj.baseGO.GetComponentInChildren<tk2dSprite>();
                Vector3 spritePos = Vector3.zero;

                if (sprite != null)
                {
                    spritePos = new Vector3(sprite.transform.position.x, sprite.transform.position.y - 0.15f, sprite.transform.position.z);
                }
                else
                {
                    spritePos = new Vector3(obj.Pos.x, obj.Pos.y + 0.2f, obj.Pos.z);
                }

                // Rice units keep their default facing. Allies face a fixed point; enemies face a
                // random map point.
                if (unit.UnitType != GameDef.eUnitType.RICE)
                {
                    if (isTeamAlly == true)
                    {
                        Vector3 enemyPos = new Vector3(0.0f, 0.0f, 0.0f);

                        // In rank matches, allies face the point at x 0 and y 0 on their own z.
                        // Elsewhere they face the map centre, CELL_NUM / 2 on both x and z.
                        if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RANKMATCH)
                            enemyPos = new Vector3(0.0f, 0.0f, obj.Pos.z);
                        else
                            enemyPos = new Vector3(TerritoryMap.CELL_NUM / 2, 0.0f, TerritoryMap.CELL_NUM / 2);

                        obj.LookAt(enemyPos, true);
                    }
                    else
                    {
                        // Each coordinate of the enemy's facing point is drawn with Random.Range
                        // between 0 and CELL_NUM.
                        float randomX = UnityEngine.Random.Range(0, TerritoryMap.CELL_NUM);
                        float randomZ = UnityEngine.Random.Range(0, TerritoryMap.CELL_NUM);
                        obj.LookAt(new Vector3(randomX, 0, randomZ), false);
                    }
                }

                // Every general is added to the PvP general plan by object ID. The drop effect
                // plays only in RTS mode, and the side-UI effect plays only when the general is
                // the local client's.
                if (unit.UnitType == GameDef.eUnitType.GENERAL)
                {
                    NrTSingleton<PvPGeneralUnitPlan>.Instance.AddGeneral(obj.ID);

                    if (BattleRoomViewer.IsRTS)
                    {
                        InstantObjectManager.Make("Prefabs/Effects/eff_cast_generaldrop", spritePos, 1.5f, obj.baseGO);

                        if (obj.clientObj == true)
                        {
                            AttackMainPvPDlg attackmain = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
                            attackmain.ShowGeneralUIEffect(unit.Kind, "Prefabs/Effects/eff_ui_generaldrop");
                        }
                    }
                }
            }
        }

        // Units with a positive buff object kind start in the idle animation.
        if (unit.Info.BuffObjectKind > 0)
            obj.PlayAnimation(GameDef.eAni.idle);

        // These steps run after either path and need obj to be set. The early returns above all
        // leave before reaching this point.
        id = unit.ID;
        obj.IsSummonUnit = unit.isSummonUnit;
        obj.SetUseTeamColor(true);

        // Registration makes this viewer reachable through GetUnit and raises the reserve-deploy
        // flag on the room viewer.
        BattleRoomViewer.viewer.AddUnit(unit.ID, this);
        BattleRoomViewer.viewer.simReadyDeployReserveUnit = true;

        // The trailer is attached to obj.dm_attack and receives the negated ownership flag.
        CreateTargetTrailer(isOwner);
    }

    /// <summary>
    /// Replaces any existing trailer. The second argument is true for units the local user does not
    /// own.
    /// </summary>
    public void CreateTargetTrailer(bool bOwner)
    {
        target_trailer = new TargetTrailer(obj.dm_attack.transform, !bOwner);
    }

    /// <summary>
    /// Registers aggro on this object for the local user's uid.
    /// </summary>
    public void ShowAggro(int aggro)
    {
        NrTSingleton<TAggro>.Instance.Aggro(obj, NrTSingleton<CUser>.Instance.UID);
    }

    /// <summary>
    /// Registers aggro on this object for the given player's uid. ResetAggro removes it again.
    /// </summary>
    public void SetAggro(long aggroPlayerUid)
    {
        NrTSingleton<TAggro>.Instance.Aggro(obj, aggroPlayerUid);
    }

    public void Blink(bool run, float value)
    {
        obj.Blink(run, value);
    }

    public void BuildUp(bool bShow)
    {
        obj.BuildUp(bShow);
    }

    public void ShowAttackLimit(int value)
    {
        obj.ShowAttackLimit(value);
    }

    public void ShowRange(bool bShow)
    {
        obj.ShowRange(bShow, false);
    }

    public void ShowRange(float time)
    {
        obj.ShowRange(time, false);
    }

    public void Rotate(float angle, float time)
    {
        obj.Rotate(angle, time);
    }

    /// <summary>
    /// Shows the object only when it is the centre vault. Other kinds are left as they are.
    /// </summary>
    public void ShowGoldBox()
    {
        if (obj.kind == (int)GameDef.eBUILDINGKIND.CENTER_VAULT)
            obj.Show(true);
    }

    /// <summary>
    /// Non-moat kinds are skipped. Moats are registered with the moat manager as building objects.
    /// </summary>
    public void AddMoatList()
    {
        if (GameDef.IsMoat(obj.kind) == false)
            return;

        MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(obj as TBuildingObj);
    }

    /// <summary>
    /// Clears aggro before the object is removed, then returns the state to idle and drops the
    /// special-effect references.
    /// </summary>
    public void RemoveUnit()
    {
        ResetAggro();
        obj.RemoveUnit();
        state = eState.idle;
        ReleaseSpecialEffect();
    }

    /// <summary>
    /// Only the local owner reports. The packet carries the player's total kill count across
    /// soldiers, generals, rice units and buildings, read from the player record.
    /// </summary>
    public void Kill(short targetID)
    {
        if (obj.owner_uid != NrTSingleton<CUser>.Instance.UID)
            return;

        var myPlayer = SimBattleStage.battleRoom.GetPlayer(obj.owner_uid);
        if (myPlayer == null)
            return;

        var packet = new PROTOCOL.GAME.GS_PVP_KILLCOUNT_NFY();
        packet.RoomID = SimBattleStage.battleRoom.RoomID;
        // Worked example: 5 soldiers, 1 general, 0 rice units and 2 buildings give a KillCnt of 8.
        packet.KillCnt = myPlayer.GetKillUnit(GameDef.eUnitType.SOLDIER)
            + myPlayer.GetKillUnit(GameDef.eUnitType.GENERAL)
            + myPlayer.GetKillUnit(GameDef.eUnitType.RICE)
            + myPlayer.GetKillUnit(GameDef.eUnitType.BUILDING);

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_KILLCOUNT_NFY, packet);
    }

    /// <summary>
    /// Only stores the flag on the object. Objects without a game object are skipped.
    /// </summary>
    public void SetRunAwayMotion(bool val)
    {
        if (obj == null || obj.baseGO == null)
            return;
        obj.isRunAwayMotion = val;
    }

    /// <summary>
    /// The death packets and the aggro reset run before the null checks, so both happen even when
    /// the object is gone. The game object is reactivated, taken out of the camera's selection list
    /// if the unit was controllable, and told to die; then the casting effects end and the
    /// special-effect references are dropped.
    /// </summary>
    public void Die()
    {
        DieEventPacket();
        ResetAggro();

        if (obj == null || obj.baseGO == null)
            return;

        obj.baseGO.SetActive(true);

        if (obj.canControl > 0)
        {
            var cam = GlobalFunc.GetCamera();

            var list = cam.Get_SelectGameObjList();
            // Compares each selected entry with this unit's game object and removes any match.
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] == obj.baseGO)
                {
                    list.Remove(list[i]);
                }
            }

        }

        obj.Die();
        state = eState.idle;

        // Runs the skill-time check now that the unit is dead, so tracked casting effects start
        // their end play.
        CheckSkillTimeLife();
        ReleaseSpecialEffect();
    }

    /// <summary>
    /// Sends death packets to the server only in the PVP_ZOOM scene during simulation battles. A
    /// destroyed structure sends its index and kind. An enemy general sends a destroy request with
    /// only its kind. A general owned by the local client also sends a general-death notice.
    /// </summary>
    public void DieEventPacket()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PVP_ZOOM)
            return;


        var unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(obj.kind, SimBattleStage.battleRoom.Type);

        if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIMULATION)
        {
            if (unitInfo.Type == (int)BaseTable.TableUnitInfo.eUnitType.STRUCTURE)
            {
                PROTOCOL.GAME.GS_BUILD_DESTROY_REQ packet = new PROTOCOL.GAME.GS_BUILD_DESTROY_REQ();
                packet.Idx = this.obj.IDX;
                packet.BuildKind = this.obj.kind;

                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_DESTROY_REQ, packet);
            }

            if (obj.teamAlly == false)
            {
                if (unitInfo.Type == (int)BaseTable.TableUnitInfo.eUnitType.GENERAL)
                {
                    PROTOCOL.GAME.GS_BUILD_DESTROY_REQ packet = new PROTOCOL.GAME.GS_BUILD_DESTROY_REQ();
                    packet.BuildKind = this.obj.kind;

                    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_DESTROY_REQ, packet);
                }
            }

            if (obj.clientObj == true
                && unitInfo.Type == (int)BaseTable.TableUnitInfo.eUnitType.GENERAL)
            {
                PROTOCOL.GAME.GS_GENERAL_DIE_NFY packet = new PROTOCOL.GAME.GS_GENERAL_DIE_NFY();
                packet.DieKind = this.obj.kind;

                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_DIE_NFY, packet);
            }
        }
    }

    /// <summary>
    /// Removes this object from the aggro manager. Both RemoveUnit and Die call it.
    /// </summary>
    public void ResetAggro()
    {
        NrTSingleton<TAggro>.Instance.Remove(obj);
    }

    /// <summary>
    /// Stop, Move and Attack record the state that Update reads, then forward the command to the
    /// object.
    /// </summary>
    public void Stop()
    {
        state = eState.idle;
        obj.Stop();
    }

    public void Move()
    {
        state = eState.move;
        obj.Move();
    }

    /// <summary>
    /// The state becomes attack even when the target viewer is not found. The attack itself plays
    /// only against a target that was found.
    /// </summary>
    public void Attack(short id, bool playAttackSound)
    {
        state = eState.attack;
        BattleUnitViewer trg = BattleRoomViewer.viewer.GetUnit(id);
        if (trg != null)
        {
            obj.Attack(trg.obj, playAttackSound);
        }
    }

    /// <summary>
    /// Converts HP into a bar ratio. When the blind-HP option is on, -1 is passed for both values
    /// instead.
    /// </summary>
    public void ShowHP(float hp, float MaxHP, float time)
    {
        if (GlobalFunc.GetBlindHpBar())
        {
            obj.ShowHP(-1f, -1f);
            return;
        }

        // Any ratio above 0 but under 1% is raised to 1%. For example, HP 3 of 1000 gives 0.003,
        // shown as 0.01, while HP 0 stays at 0.
        float ratio = hp / MaxHP;
        if (ratio > 0.0f && ratio < 0.01)
            ratio = 0.01f;
        obj.ShowHP(ratio, time);
    }

    /// <summary>
    /// Only buildings react. The value is an integer percentage: HP 37 of 200 gives 3700 / 200 =
    /// 18.
    /// </summary>
    public void ShowRiceHit(int hp, int maxhp)
    {
        if (obj is TBuildingObj)
        {
            int e_hp = hp * 100 / maxhp;
            (obj as TBuildingObj).ShowRiceHpAction(e_hp);
        }
    }

    /// <summary>
    /// Buildings record the loot amount as DropCoin before the hit is forwarded to the object.
    /// </summary>
    public void Hit(int attackerKind, int hp, int maxhp, int lootResource, int damage, bool playHitSound)
    {
        if (obj is TBuildingObj)
            (obj as TBuildingObj).DropCoin = lootResource;

        obj.Hit(attackerKind, hp, maxhp, damage, playHitSound);
    }

    public void OpenGate()
    {
        obj.OpenGate();
    }

    /// <summary>
    /// The heal plays toward the target's object. A missing target, or an object that is not a
    /// TUnitObj, does nothing.
    /// </summary>
    public void Heal(short target_id)
    {
        BattleUnitViewer target = BattleRoomViewer.viewer.GetUnit(target_id);
        if (target == null)
            return;

        if (obj is TUnitObj)
        {
            (obj as TUnitObj).Heal(target.obj);
        }
    }

    public void Deceive(short target_id)
    {
        if (obj is TUnitObj)
        {
            (obj as TUnitObj).Deceive(null);
        }
    }

    public void BeDeceived(bool show)
    {
        if (obj is TUnitObj)
        {
            (obj as TUnitObj).BeDeceived(show);
        }
    }

    /// <summary>
    /// The local pos hides the cached field inside this method. Only unit objects are knocked back.
    /// </summary>
    public void Knockback(Vector3d _pos, float distance, float speed)
    {
        Vector3 pos = _pos.unityVector3;
        NDebug.Log("Knockback");
        if (obj is TUnitObj)
        {
            obj.Knockback(pos, distance, speed);
        }
    }

    /// <summary>
    /// Hit info whose bullet prefab is "NONE" shows nothing. Otherwise the bullet also needs a
    /// target viewer with an object.
    /// </summary>
    public void ShowBullet(short target_id, Vector3d _targetPos, int hitCode, double randPos)
    {
        Vector3 targetPos = _targetPos.unityVector3;
        BaseTable.NrHitInfo info = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
        if (info.bulletPrefName == "NONE")
        {
            return;
        }

        BattleUnitViewer trgViewer = BattleRoomViewer.viewer.GetUnit(target_id);
        TBaseObj trg = trgViewer == null ? null : trgViewer.get_obj();
        if (trg == null)
            return;

        obj.ShowBullet(trg, targetPos, hitCode, randPos);
    }

    ///////////////////////////////////////////////////////////////////////
    public void ShowBullet(int hitCode, Simulator.BattleBullet bullet)
    {
        // Forwards a simulator bullet to the object together with its hit code.
        obj.ShowBullet(hitCode, bullet);
    }
    ///////////////////////////////////////////////////////////////////////

    public void ShowDropUnit(Vector3d pos, int kind, long uid)
    {
        // Ends the unit-drop placement at this position, passing this viewer's game object.
        UnitDrop.Instance.UnitDropEnd(pos.unityVector3, kind, uid, obj.baseGO);
    }

    /// <summary>
    /// Catapult kind only. It stores the angle toward the position as lastAngle and turns its fire
    /// direction to match.
    /// </summary>
    public void SetCatapultAngle(Vector3d pos)
    {
        if (obj.kind != (int)HeroKind.Catapult)
            return;

        var tower = (TUnitObj)obj;
        tower.lastAngle = tower.GetTargetAngle(pos.unityVector3);
        tower.SetFireDirection(tower.lastAngle);
    }

    /// <summary>
    /// Catapult kind only. It passes the old and new target IDs on to the object.
    /// </summary>
    public void ChangeCatapultTargetBlink(long targetID, long newtargetID)
    {
        if (obj.kind != (int)HeroKind.Catapult)
            return;

        var tower = (TUnitObj)obj;
        tower.ChangeCatapultTargetBlink(targetID, newtargetID);
    }

    public void Show(bool isshow)
    {
        obj.Show(isshow);
    }

    /// <summary>
    /// True only when the local player and this unit's owner are both in the room and share a team
    /// ID.
    /// </summary>
    private bool IsClientAlly()
    {
        if (NrTSingleton<CUser>.Instance != null)
        {
            var my = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            var your = SimBattleStage.battleRoom.GetPlayer(UID);
            if (my != null && your != null && my.teamID == your.teamID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays a timed area effect. When id is not -1, the caster's game object becomes the anchor,
    /// and a position equal to Vector3.down is replaced by the caster's centre. A missing caster
    /// viewer or game object is logged, printed on screen, and nothing is made. Two effects switch
    /// to their "_enemy" prefab when this unit is not on the local player's team.
    /// </summary>
    public void ShowEffectEndTime(string prefName, Vector3d _position, float scale, float time, float endTime, short id)
    {
        Vector3 position = _position.unityVector3;

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);

            if (unit == null || unit.obj == null)
            {
                string log = string.Format("id:{0} unit viewer is null", id);
                NDebug.LogError(log);
                ScreenPrinter.Print(log);
                return;
            }
            else if (unit != null && unit.obj != null && unit.obj.baseGO == null)
            {
                string log = string.Format("id:{0} kind:{1} unit baseGo is null", id, unit.obj.kind);
                NDebug.LogError(log);
                ScreenPrinter.Print(log);
                return;
            }

            atkr = unit.obj.baseGO;

            if (position == Vector3.down)
                position = unit.obj.CenterPos;
        }

        if (IsClientAlly() == false)
        {
            if (prefName == "Prefabs/Effects/eff_skill_wideheal")
            {
                prefName += "_enemy";
            }
            else if (prefName == "Prefabs/Effects/arrowshower")
            {
                prefName += "_enemy";
            }
        }

        InstantObjectManager.MakeWideMagic(prefName, position, time, endTime, atkr, scale, false);
    }

    /// <summary>
    /// Uses the same anchor and Vector3.down rule as ShowEffectEndTime, but has no end time and no
    /// enemy variant.
    /// </summary>
    public void ShowEffect(string prefName, Vector3d _position, float scale, float time, short id)
    {
        Vector3 position = _position.unityVector3;

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            atkr = unit.obj.baseGO;

            if (position == Vector3.down)
                position = unit.obj.CenterPos;
        }

        InstantObjectManager.MakeWideMagic(prefName, position, time, atkr, scale);
    }

    /// <summary>
    /// Anchors like ShowEffect and uses the "_enemy" money effect for non-allies. The new effect is
    /// then turned to face the target position.
    /// </summary>
    public void ShowEffectLook(string prefName, Vector3d _posOwner, Vector3d _posTarget,
        float scale, float time, short id)
    {
        Vector3 posOwner = _posOwner.unityVector3;
        Vector3 posTarget = _posTarget.unityVector3;

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            atkr = unit.obj.baseGO;

            if (posOwner == Vector3.down)
                posOwner = unit.obj.CenterPos;
        }

        if (IsClientAlly() == false)
        {
            if (prefName == "Prefabs/Effects/eff_skill_moneymany")
            {
                prefName += "_enemy";
            }
        }

        atkr = InstantObjectManager.MakeWideMagic(prefName, posOwner, time, atkr, scale);
        if (atkr != null)
        {
            atkr.transform.LookAt(posTarget);
        }
    }

    /// <summary>
    /// Uses scale for both X and Z and passes an empty filter string.
    /// </summary>
    public void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget,
        int teamID, float scale, float time, short id)
    {
        ShowEffectLookAllyColor(prefName, posOwner, posTarget,
            teamID, scale, scale, time, id, string.Empty);
    }

    /// <summary>
    /// Passes an empty filter string to the full overload.
    /// </summary>
    public void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget,
        int teamID, float scaleX, float scaleZ, float time, short id)
    {
        ShowEffectLookAllyColor(prefName, posOwner, posTarget,
            teamID, scaleX, scaleZ, time, id, string.Empty);
    }

    /// <summary>
    /// Makes an effect that faces the target and is tinted by team. A posOwner equal to
    /// Vector3.down becomes this unit's centre, and the target is lifted to the same height.
    /// </summary>
    public void ShowEffectLookAllyColor(string prefName, Vector3d _posOwner, Vector3d _posTarget,
        int teamID, float scaleX, float scaleZ, float time, short id, string containStr)
    {
        Vector3 posOwner = _posOwner.unityVector3;
        Vector3 posTarget = _posTarget.unityVector3;

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            atkr = unit.obj.baseGO;
        }

        if (posOwner == Vector3.down)
        {
            posOwner = obj.CenterPos;
            posTarget.y = posOwner.y;
        }

        atkr = InstantObjectManager.MakeEffectInActiveString(
                    prefName, posOwner, time, 0f, atkr, 1f, containStr);

        if (atkr != null)
        {
            // The look target is moved to the effect's own height, so the effect turns only around
            // the vertical axis.
            posTarget.y = atkr.transform.position.y;
            atkr.transform.LookAt(posTarget);
        }

        // The default tint changes to the second tint when the local player's team ID equals
        // teamID. This does not happen in the replay scene. For observers, ObserveColorSetting
        // then replaces the tint with the owner's team colour.
        Color EffectColor = new Color(200.0f / 255.0f, 0.0f / 255.0f, 1.0f / 255.0f, 1.0f);

        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PVP_REPLAY)
        {
            var player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if (player != null && player.teamID == teamID)
            {
                EffectColor = new Color(0f, 143.0f / 255.0f, 210.0f / 255.0f, 1.0f);
            }
        }

        ObserveColorSetting(ref EffectColor);

        if (atkr != null)
        {
            // Only X and Z are scaled; Y stays 1.
            atkr.transform.localScale = new Vector3(scaleX, 1, scaleZ);

            var renderers = atkr.GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    // _TintColor is set only on materials that use this additive shader.
                    // _TeamColor is set on any material that has that property.
                    if (renderers[i].material.shader.name == "TT/FX/NMEFF_ParticleAdd_AlphaControl_NoZ" &&
                        renderers[i].material.HasProperty("_TintColor"))
                    {
                        renderers[i].material.SetColor("_TintColor", EffectColor);
                    }

                    if (renderers[i].material.HasProperty("_TeamColor"))
                    {
                        renderers[i].material.SetColor("_TeamColor", EffectColor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles of keyed effects, stored by prefab name and key. For example, prefab
    /// "Prefabs/Effects/a" with key 3 gives the key "Prefabs/Effects/a.3".
    /// </summary>
    Dictionary<string, GameObject> effectKeyShow;
    /// <summary>
    /// Shows or hides one keyed effect. Any effect already stored under the key is removed first,
    /// so show false just clears it and show true replaces it. A missing caster viewer stops after
    /// the removal. The new handle is stored even when the factory returns null.
    /// </summary>
    public void ShowEffectKey(string prefName, Vector3d _position, float scale,
        float time, float endtime, short id, int key, bool show)
    {
        Vector3 position = _position.unityVector3;

        string effectKey = string.Format("{0}.{1}", prefName, key.ToString());

        if (effectKeyShow.ContainsKey(effectKey))
        {
            if (effectKeyShow[effectKey] != null)
            {
                InstantObjectManager.Remove(prefName, effectKeyShow[effectKey]);
                effectKeyShow[effectKey] = null;
            }

            effectKeyShow.Remove(effectKey);
        }

        if (show == false)
        {
            return;
        }

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            if (unit == null)
                return;
            atkr = unit.obj.baseGO;
        }

        GameObject newObj =
            InstantObjectManager.MakeWideMagic(prefName, position, time, endtime, atkr, scale, false);

        effectKeyShow.Add(effectKey, newObj);
    }

    /// <summary>
    /// One tracked skill effect, with the end time handed to RemoveEndPlay when the cast ends.
    /// </summary>
    class EffectSkillLifeData
    {
        public GameObject effect;
        public float endTime;
    }
    /// <summary>
    /// Effects waiting for their cast to end. ShowEffectSkillTime fills the list and
    /// CheckSkillTimeLife empties it.
    /// </summary>
    List<EffectSkillLifeData> effectSkillTimeList;
    /// <summary>
    /// Makes an effect that lasts as long as the cast. A Vector3.down position becomes this unit's
    /// centre. A missing caster viewer makes nothing, and only an effect that was actually made is
    /// tracked.
    /// </summary>
    public void ShowEffectSkillTime(string prefName, Vector3d _position, float scale,
        float time, float endtime, short id)
    {
        Vector3 position = _position.unityVector3;

        GameObject atkr = null;
        if (position == Vector3.down)
        {
            position = obj.CenterPos;
        }

        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            if (unit == null)
            {
                return;
            }

            atkr = unit.obj.baseGO;

            if (position == Vector3.down)
            {
                position = unit.obj.CenterPos;
            }
        }

        GameObject newObj =
            InstantObjectManager.MakeWideMagic(prefName, position, time, endtime, atkr, scale, false);

        if (newObj != null)
        {
            EffectSkillLifeData data = new EffectSkillLifeData();
            data.effect = newObj;
            data.endTime = endtime;
            effectSkillTimeList.Add(data);
        }
    }

    /// <summary>
    /// While the list has entries and the unit is dead or no longer casting, each live effect is
    /// sent to its "end" play with its stored end time and then dropped from the list.
    /// </summary>
    private void CheckSkillTimeLife()
    {
        if (effectSkillTimeList.Count > 0)
        {
            if (GameDef.IsTargetDead(unitData) == true
               || unitData.Casting == false)
            {
                for (int i = 0; i < effectSkillTimeList.Count; ++i)
                {
                    EffectSkillLifeData data = effectSkillTimeList[i];

                    if (data.effect != null)
                    {
                        InstantObjectManager.RemoveEndPlay(data.effect, "end", data.endTime);
                        effectSkillTimeList.RemoveAt(i);
                        // Stepping back after RemoveAt keeps the loop from skipping the entry that
                        // moved into this index.
                        --i;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Affects observers only: the tint becomes the effect colour of this unit's owner, as given by
    /// TeamManager.
    /// </summary>
    private void ObserveColorSetting(ref Color EffectColor)
    {
        if (NrTSingleton<CUser>.Instance.IsObserveMode == false)
            return;

        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(UID);
        EffectColor = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.EFFECT, player);
    }

    /// <summary>
    /// Makes an effect anchored to the caster and turns it toward this unit's dm_attack point. The
    /// sound plays only when a name is given and the effect was made.
    /// </summary>
    public void ShowLookDmAttackEffect(string prefName, string audioName, Vector3d _pos,
        float scale, float time, short id)
    {
        Vector3 pos = _pos.unityVector3;

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            atkr = unit.obj.baseGO;
        }

        atkr = InstantObjectManager.MakeWideMagic(prefName, pos, time, atkr, scale);
        if (atkr != null && obj.dm_attack != null)
        {
            atkr.transform.LookAt(obj.dm_attack.position);
            if (string.IsNullOrEmpty(audioName) == false)
            {
                AudioManager.Instance.PlaySFX(atkr, audioName, false, AudioManager.ePlayType.OVERLAP);
            }
        }
    }

    /// <summary>
    /// Works like ShowLookDmAttackEffect, except that a child named "fx_gateguard01" is set to a
    /// fixed rotation after the turn.
    /// </summary>
    public void ShowLookDmAttackEffectForItem(string prefName, string audioName, Vector3d _pos,
        float scale, float time, short id)
    {
        Vector3 pos = _pos.unityVector3;

        GameObject atkr = null;
        if (id != -1)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            atkr = unit.obj.baseGO;
        }

        atkr = InstantObjectManager.MakeWideMagic(prefName, pos, time, atkr, scale);
        if (atkr != null && obj.dm_attack != null)
        {
            atkr.transform.LookAt(obj.dm_attack.position);

            GameObject effObj = null;
            effObj = NkUtil.GetChild(atkr, "fx_gateguard01");
            if (effObj != null)
            {
                effObj.transform.eulerAngles = new Vector3(-50, 225, 0);
            }

            if (string.IsNullOrEmpty(audioName) == false)
            {
                AudioManager.Instance.PlaySFX(atkr, audioName, false, AudioManager.ePlayType.OVERLAP);
            }
        }
    }

    public void ChangeUnitScale(float value)
    {
        obj.ChangeScale(value);
    }

    public void SetUnitScale(float value)
    {
        obj.SetScale(value);
    }

    /// <summary>
    /// Casts obj to TUnitObj and sets its blink value and colour.
    /// </summary>
    public void SetUnitBlink(float value, float r, float g, float b)
    {
        (obj as TUnitObj).SetBlink(value, r, g, b);
    }

    /////////////////////////////////////////////////////////////////////////////
    GameObject weatherEffect;
    /// <summary>
    /// Passes a lifetime of -1 to the factory. Only one weather effect is tracked, so a second call
    /// replaces the stored handle.
    /// </summary>
    public void MakeWeatherEffectForUnit(string prefName, Vector3d position, float scale)
    {
        if (obj != null)
        {
            weatherEffect =
                InstantObjectManager.Make(prefName, position.unityVector3, -1, obj.baseGO, scale);
        }
    }

    /// <summary>
    /// Removes the stored weather effect by prefab name and clears the handle. It does nothing when
    /// no effect is stored.
    /// </summary>
    public void RemoveWeatherEffectForUnit(string prefName)
    {
        if (weatherEffect != null)
        {
            InstantObjectManager.Remove(prefName, weatherEffect);
            weatherEffect = null;
        }
    }
    /////////////////////////////////////////////////////////////////////////////

    public void MakeInstantObject(string prefName, Vector3d _position, float scale, float time)
    {
        // Vector3.down means this unit's position. This overload attaches the effect to no anchor
        // object.
        Vector3 position = _position.unityVector3;

        if (position == Vector3.down)
        {
            position = obj.Pos;
        }

        InstantObjectManager.Make(prefName, position, time, null, scale);
    }

    /// <summary>
    /// Same position rule, but anchored to the game object of the unitID viewer. A missing viewer
    /// makes nothing.
    /// </summary>
    public void MakeInstantObject(string prefName, Vector3d _position, float scale, float time, short unitID)
    {
        Vector3 position = _position.unityVector3;

        if (position == Vector3.down)
        {
            position = obj.Pos;
        }

        BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(unitID);
        if (unit == null)
            return;

        GameObject atkr = unit.obj.baseGO;

        InstantObjectManager.Make(prefName, position, time, atkr, scale);
    }

    /// <summary>
    /// Last effect made by the coloured MakeInstantObject overload. DestroyMagicEffectObj destroys
    /// it.
    /// </summary>
    GameObject instantObject;
    /// <summary>
    /// Anchors only when unitID is 0 or more, and returns when that viewer is missing. The effect's
    /// materials take the given colour under the same shader rule as ShowEffectLookAllyColor.
    /// </summary>
    public void MakeInstantObject(string prefName, Vector3d _position, Color color, float scale, float time, short unitID)
    {
        Vector3 position = _position.unityVector3;

        if (position == Vector3.down)
        {
            position = obj.Pos;
        }

        GameObject attacker = null;

        if (unitID >= 0)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(unitID);
            if (unit == null)
                return;
            attacker = unit.obj.baseGO;
        }

        instantObject = InstantObjectManager.Make(prefName, position, time, attacker, scale);

        if (instantObject != null)
        {
            Renderer[] renderers = (Renderer[])instantObject.GetComponentsInChildren<Renderer>();

            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].material.shader.name == "TT/FX/NMEFF_ParticleAdd_AlphaControl_NoZ" &&
                        renderers[i].material.HasProperty("_TintColor"))
                    {
                        renderers[i].material.SetColor("_TintColor", color);
                    }

                    if (renderers[i].material.HasProperty("_TeamColor"))
                    {
                        renderers[i].material.SetColor("_TeamColor", color);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Magic cast line state: the spawned prefab, its LineRenderer and renderers, and the source
    /// object and destination unit that UpdateMagicCastLine follows.
    /// </summary>
    GameObject go_trailer;
    LineRenderer line_renderer;
    Renderer[] LineRenderer_renders;
    TBaseObj castLine_src;
    Simulator.BattleUnit castLine_dst;
    /// <summary>
    /// Set while a quick-walk dash moves the object, so Update leaves the logic position alone.
    /// </summary>
    bool nonAgentPos;

    /// <summary>
    /// Draws a tinted line between two points from a loaded prefab. Nothing is made when fog hides
    /// both ends. The prefab must contain a direct child "eff_grid_spellline" that holds a
    /// LineRenderer. The line follows the source viewer and the destination unit when their IDs are
    /// 0 or more. It is destroyed at once if the source viewer is missing or the destination is
    /// dead; otherwise it is destroyed after time seconds.
    /// </summary>
    public void MakeLineRenderer(string prefName, Vector3d _src, Vector3d _dest, Color color, float time, short srcID, short dstID)
    {

        Vector3 srcPos = _src.unityVector3;
        Vector3 destPos = _dest.unityVector3;
        if (srcPos == Vector3.down)
        {
            srcPos = obj.Pos;
        }

        if (FOWSystem.instance != null)
        {
            if (!(FOWSystem.instance.IsVisible(srcPos) || FOWSystem.instance.IsVisible(destPos)))
            {
                return;
            }
        }

        UnityEngine.Object go_effect = TsLoaderManager.Instance.Load_Object(prefName, TsLoadRequest.LoadType.None);
        go_trailer = UnityEngine.Object.Instantiate(go_effect) as GameObject;

        if (go_trailer != null)
        {
            Renderer[] renderers = go_trailer.GetComponentsInChildren<Renderer>();

            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].material.shader.name == "TT/FX/NMEFF_ParticleAdd_AlphaControl_NoZ" &&
                        renderers[i].material.HasProperty("_TintColor"))
                    {
                        renderers[i].material.SetColor("_TintColor", color);
                    }

                    if (renderers[i].material.HasProperty("_TeamColor"))
                    {
                        renderers[i].material.SetColor("_TeamColor", color);
                    }
                }
            }
        }

        Transform line = NkUtil.GetChildNoRecursive(go_trailer.transform, "eff_grid_spellline");
        line_renderer = line.GetComponentInChildren<LineRenderer>();

        LineRenderer_renders = line_renderer.GetComponentsInChildren<Renderer>(true);

        // The texture repeats 3 times per unit of ground distance. For example, ends 4 apart on
        // the XZ plane give a texture scale of 12.
        float magicDist = NkArithmeticF.Distance2DFromVec3(srcPos, destPos) * 3f;
        foreach (Renderer mesh in LineRenderer_renders)
        {
            foreach (Material mat in mesh.materials)
            {
                mat.mainTextureScale = new Vector2(magicDist, mat.mainTextureScale.y);
            }
        }

        line_renderer.gameObject.SetActive(true);
        line_renderer.SetPosition(0, srcPos);
        line_renderer.SetPosition(1, destPos);

        if (srcID >= 0)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(srcID);
            if (unit == null)
            {
                line_renderer = null;
                UnityEngine.Object.DestroyImmediate(go_trailer);
                go_trailer = null;
                return;
            }
            castLine_src = unit.obj;
        }

        if (dstID >= 0)
        {
            castLine_dst = SimBattleStage.battleRoom.GetUnit(dstID);
            if (GameDef.IsTargetDead(castLine_dst))
            {
                line_renderer = null;
                UnityEngine.Object.DestroyImmediate(go_trailer);
                go_trailer = null;
                return;
            }
        }

        UnityEngine.Object.DestroyObject(go_trailer, time);
    }

    /// <summary>
    /// Scrolls the line texture and moves the line's ends to the tracked source and destination.
    /// When there is no line, the tracking references are cleared instead.
    /// </summary>
    private void UpdateMagicCastLine()
    {
        if (line_renderer == null)
        {
            castLine_src = null;
            castLine_dst = null;
            return;
        }

        // Repeats every second. For example, Time.time 1.3 gives 2.6 % 2 = 0.6, so the offset is
        // -0.6.
        float curveSensitive = ((Time.time * 2f) % 2f);
        for (int i = 0; i < LineRenderer_renders.Length; ++i)
        {
            Renderer renderer = LineRenderer_renders[i];

            for (int j = 0; j < renderer.materials.Length; j++)
            {
                Material mat = renderer.materials[j];
                mat.mainTextureOffset = new Vector2(-curveSensitive, mat.mainTextureOffset.y);
            }
        }

        if (castLine_src != null)
        {
            line_renderer.SetPosition(0, castLine_src.CenterPos);
        }
        if (castLine_dst != null)
        {
            line_renderer.SetPosition(1, castLine_dst.CenterPos.unityVector3);
        }
    }

    /// <summary>
    /// Destroys the cast line and the last coloured instant object at once, then clears the line
    /// reference so UpdateMagicCastLine stops.
    /// </summary>
    public void DestroyMagicEffectObj()
    {
        UnityEngine.Object.DestroyImmediate(go_trailer);
        UnityEngine.Object.DestroyImmediate(instantObject);
        line_renderer = null;
    }

    /// <summary>
    /// Spawns at the dm_target of the id viewer. A negative id, or a viewer with no dm_target,
    /// spawns nothing.
    /// </summary>
    public void MakeInstantObjectDmPos(string prefName, float scale, float time, short id)
    {
        Transform dm_pos = null;
        if (id >= 0)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(id);
            if (unit == null)
                return;

            dm_pos = unit.obj.dm_target;
        }

        if (dm_pos != null)
        {
            InstantObjectManager.Make(prefName, dm_pos.position, time, null, scale);
        }
    }

    /// <summary>
    /// Skipped when there is no object, when the sound is for the owner only and this is not the
    /// client's object, or when fog hides the object's centre.
    /// </summary>
    public void PlayAudio(bool isListeningOnlyMine, string audioName, bool randompitch = true, int playType = (int)AudioManager.ePlayType.ONESHOT)
    {
        if (obj == null) return;
        if (isListeningOnlyMine == true && obj.clientObj == false)
            return;

        if (FOWSystem.IsActiveVisible(obj.CenterPos) == false)
            return;

        AudioManager.Instance.PlaySFX(obj.baseGO, audioName, randompitch, (AudioManager.ePlayType)playType);
    }

    /// <summary>
    /// audioName is a format string; its {0} is replaced by the audio manager's converted building
    /// code. The same three filters as the other PlayAudio apply.
    /// </summary>
    public void PlayAudio(bool isListeningOnlyMine, string audioName, string code, bool randompitch = true)
    {
        if (obj == null) return;
        if (isListeningOnlyMine == true && obj.clientObj == false)
            return;

        if (FOWSystem.IsActiveVisible(obj.CenterPos) == false)
            return;

        AudioManager.Instance.PlaySFX(obj.baseGO,
            string.Format(audioName, AudioManager.Instance.ChangeBuildingCode(code)),
             randompitch, AudioManager.ePlayType.OVERLAP);
    }

    /// <summary>
    /// Plays at the camera's follow target instead of at this unit, with no fog or ownership check.
    /// </summary>
    public void PlayAudioDelayNpc(string audioName, bool randompitch = true)
    {
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, audioName, randompitch, AudioManager.ePlayType.NONE);
    }

    public void PlayAudio2D(string audioName, bool randompitch = true)
    {
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, audioName, randompitch, AudioManager.ePlayType.OVERLAP);
    }
    /// <summary>
    /// An AudioGroup is added to the game object on first use and reused after that.
    /// </summary>
    public void PlayAudioGroup(bool isListeningOnlyMine, string groupName, float lifeTime = 0f)
    {
        if (obj == null) return;
        if (isListeningOnlyMine == true && obj.clientObj == false)
            return;

        AudioGroup group = obj.baseGO.GetComponent<AudioGroup>();
        if (null == group)
        {
            group = obj.baseGO.AddComponent<AudioGroup>();
        }

        group.Play(groupName, lifeTime);
    }
    /// <summary>
    /// Looks up the label under the unit's game object. A missing label is ignored.
    /// </summary>
    public void ShowLabel(string labelName, string text)
    {
        UILabel label = UITool.GetControl<UILabel>((obj as TUnitObj).baseGO, labelName);
        if (label != null)
            label.text = text;
    }

    /// <summary>
    /// Adds the "Building/" prefix to the panel name and fetches the head-up, creating it if
    /// needed. The label shows the upgrade system text with its param replaced by text, and the
    /// "Foreground" sprite's fill is set to fillAmount. Missing parts are logged.
    /// </summary>
    public void ShowSlidePanel(string panelName, string text, float fillAmount)
    {
        panelName = string.Format("Building/{0}", panelName);
        GameObject headUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp((obj as TUnitObj).baseGO, panelName, true);
        if (headUp == null)
        {
            Debug.LogError(string.Format("Not Find {0}", panelName));
            return;
        }

        UILabel label
            = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(headUp, "Label");

        if (label != null)
        {
            string formatText = ValtaNix.NTextManager.Instance.GetText("system", (Int32)globaltext.SystemTextIndex.TEXT_INDX_UPGRADE);
            string notation = string.Empty;

            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref notation, formatText, "param", text);
            label.text = notation;
        }
        else
        {
            Debug.LogError("레이블이 없어요");
        }

        UISprite slider
            = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UISprite>(headUp, "Foreground");

        if (slider == null)
        {
            Debug.LogError("슬라이드가 없어요");
            return;
        }

        slider.fillAmount = fillAmount;
    }

    /// <summary>
    /// Uses the same "Building/" prefix as ShowSlidePanel. Only unit objects that have a game
    /// object are handled.
    /// </summary>
    public void DeleteUnitHeadUp(string strHeadUpName)
    {
        if (obj.baseGO == null || obj is TUnitObj == false)
            return;
        strHeadUpName = string.Format("Building/{0}", strHeadUpName);
        MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp((obj as TUnitObj).baseGO, strHeadUpName, true);
    }

    /// <summary>
    /// Closes the named panel under a unit object's game object when it is found.
    /// </summary>
    public void ClosePanel(string panelName)
    {
        if (obj.baseGO == null || obj is TUnitObj == false)
            return;
        UIPanel panel = UITool.GetPanel((obj as TUnitObj).baseGO, panelName);
        if (panel == null)
            return;

        UITool.ClosePanel(panel);
    }

    public void LookAt(Vector3d pos)
    {
        obj.LookAt(pos.unityVector3, false);
    }

    public void LookAt(float angle)
    {
        obj.LookAt(angle);
    }

    public void Rotate(float angle)
    {
        obj.Rotate(angle);
    }

    public void GeneralSkillButtonUpdate(float percent)
    {
    }

    public void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3d magicTargetPos, int aniMotionNum)
    {
        if (obj is TUnitObj)
            (obj as TUnitObj).GeneralUseSkill(result, magicTargetPos.unityVector3, aniMotionNum);
    }

    /// <summary>
    /// The gauge shows 1 minus the elapsed share. For example, makeTime 3 of completeTime 10 gives
    /// 0.3, passed as 0.7. Hiding the gauge also reactivates the game object.
    /// </summary>
    public void Show_PVP_BuildingGuage(
        bool showGage,
        float completeTime,
        float makeTime)
    {
        float ftime = (makeTime) / (completeTime);
        if (showGage == false)
        {
            get_obj().baseGO.SetActive(true);
        }
        (obj as TBuildingObj).Show_PVP_BuildHeadup(showGage, 1 - ftime);
    }

    public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt)
    {
        (obj as TBuildingObj).PVP_MakeUnitComplete(i64UID, iWaitUnitCnt);
    }

    public void PVP_BuidCompelte(long i64UID)
    {
        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).PVP_BuidCompelte(i64UID);
        }
    }

    /// <summary>
    /// Owner only. When there is no room or the game has ended, the refresh is skipped only if the
    /// dialog is inactive.
    /// </summary>
    public void UpdateGeneralSelectUI(long UID)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");

        if (pvp == null)
            return;

        if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true)
            if (pvp.gameObject.activeInHierarchy == false)
                return;

        pvp.UpdateGeneralSideUI();
    }

    /// <summary>
    /// Runs the same checks as UpdateGeneralSelectUI, then refreshes all selection UI.
    /// </summary>
    public void Update_All_Select_UI(long UID)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");

        if (null == pvp) return;

        if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true)
            if (pvp.gameObject.activeInHierarchy == false)
                return;

        pvp.update_all_select_ui();
    }


    /// <summary>
    /// Compares UID directly with the local user's UID rather than calling IsOwnerUserID.
    /// </summary>
    public void Update_DeSelect_UI(long UID, Simulator.BattleUnit _unit)
    {
        if (UID != NrTSingleton<CUser>.Instance.UID)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");

        if (null == pvp) return;

        if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true)
            if (pvp.gameObject.activeInHierarchy == false)
                return;

        pvp.update_deselect_ui(_unit);
    }

    /// <summary>
    /// Checks ownership against this viewer's own UID field, then applies the same room and dialog
    /// checks.
    /// </summary>
    public void ActiveMechanicBtn(bool active)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");

        if (null == pvp) return;

        if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true)
            if (pvp.gameObject.activeInHierarchy == false)
                return;

        pvp.ActiveMechanicBtn(active);
    }

    /// <summary>
    /// The dialog lookup comes before the ownership check, and both must pass.
    /// </summary>
    public void Refresh_MakeGeneralUI(
        long a_lUID,
        int a_nGeneralkind,
        bool a_bIsProceed)
    {
        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        if (pvp != null)
        {
            if (NrTSingleton<CUser>.Instance.IsOwnerUserID(a_lUID) == false)
                return;

            pvp.ReFresh_GeneralMakeUI(a_nGeneralkind, a_bIsProceed);
        }
    }

    /// <summary>
    /// Refreshes the unit-making UI for whichever building is currently selected, which need not be
    /// this one. It is skipped while a building is being placed.
    /// </summary>
    public void UpdateMakeUnitUI(long a_lUID)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(a_lUID) == false)
            return;

        TBuildingObj build = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");

        if (BattleRoomViewer.viewer.IsDrawBuilding == true)
            return;

        if (pvp != null)
        {
            pvp.Update_MakeUnitUI(build);
        }
    }

    /// <summary>
    /// GetUIForm is given a root name and a load type. The dialog receives this building's
    /// remaining time.
    /// </summary>
    public void UpdateTotalWaitTime(bool isShow)
    {
        AttackMainPvPDlg pvp =
            UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11",
                            "UI Root (2D)", TsLoadRequest.LoadType.None);

        pvp.SetRemainTime((obj as TBuildingObj), isShow);
    }

    /// <summary>
    /// Only the client's own buildings set their dummy range.
    /// </summary>
    public void SetDummyRange(float angle, float rangeMax, float rangeMin)
    {
        if (obj.clientObj == false)
            return;
        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).SetDummyRange(angle, rangeMax, rangeMin);
        }
    }

    public void ShowDummyRange(bool bShow)
    {
        if (obj.clientObj == false)
            return;
        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).ShowDummyRange(bShow, false);
        }
    }

    /// <summary>
    /// Skipped in replays and for objects that are not the client's. It sets the rotate flag and
    /// shows the rotate UI and the dummy range together.
    /// </summary>
    public void SetChangeRotate(bool active)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP_REPLAY)
            return;

        if (obj.clientObj == false)
        {
            return;
        }

        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).isChangeRotate = active;
            (obj as TBuildingObj).ShowPvPRotateUI(active);
            (obj as TBuildingObj).ShowDummyRange(active, false);
        }
    }

    /// <summary>
    /// Like SetChangeRotate(bool), but the UI and the range follow isShow while the flag follows
    /// active.
    /// </summary>
    public void SetChangeRotate(bool active, bool isShow)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP_REPLAY)
            return;

        if (obj.clientObj == false)
        {
            return;
        }

        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).isChangeRotate = active;
            (obj as TBuildingObj).ShowPvPRotateUI(isShow);
            (obj as TBuildingObj).ShowDummyRange(isShow, false);
        }
    }

    /////////////////////////////////////////
    public void SetCullingFlag(bool flag)
    {
        bCullingFlag = flag;
    }

    public bool GetCullingFlag()
    {
        return bCullingFlag;
    }

    /// <summary>
    /// Catapults only. It shows the rotate UI and makes the unit the camera's selected object.
    /// </summary>
    public void ShowRotateUI(bool show)
    {
        if (obj.kind == (int)HeroKind.Catapult)
        {
            (obj as TUnitObj).ShowRotateUI(show);
            var cam = GlobalFunc.GetCamera();
            if (cam != null)
                cam.SelectGameObject = this.obj.baseGO;
        }
    }

    /// <summary>
    /// The extension flag is set before ShowUpgrade is called.
    /// </summary>
    public void ShowUpgrade(bool bShow, bool extension)
    {
        (obj as TBuildingObj).isExtension = extension;
        (obj as TBuildingObj).ShowUpgrade(bShow);
    }

    public void SetBuildUp(bool isBuidup)
    {
        (obj as TBuildingObj).isBuildup = isBuidup;
    }

    public void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show)
    {
        if (GameDef.IsGeneral(obj.kind) == false)
            return;

        if (obj is TUnitObj)
            (obj as TUnitObj).ShowGeneralCapacity(cur_soldier_num, max_soldier_num, show);
    }

    public void ShowCampCapacity(int cur_soldier_num, int max_soldier_num, bool show)
    {
        if (obj is TBuildingObj)
            (obj as TBuildingObj).ShowCampCapacity(cur_soldier_num, max_soldier_num, show);
    }

    /// <summary>
    /// Ends the drop placement at the position. A building owned by i64UID returns at this point;
    /// other objects are set to the build-up state.
    /// </summary>
    public void BuildDropEnd(long i64UID, Vector3d position)
    {
        UnitDrop.Instance.BuildDropEnd(position.unityVector3);

        if (obj is TBuildingObj
            && NrTSingleton<CUser>.Instance.IsOwnerUserID(i64UID))
            return;

        (obj as TBuildingObj).SetBuildingState(TBuildingObj.eBuildingState.BS_BUILDUP);
    }

    ////////////////////////////////////////////////////////////////////////

    public void SetTrailerTarget(short target_id)
    {
        // Aims the target trailer at the target's dm_target. When a fog system exists, one end
        // must be visible. The trailer is then aimed only if the local user owns this unit, or
        // owns the target while this unit is not GATE and the target is GATE_RIGHT.
        BattleUnitViewer trg = BattleRoomViewer.viewer.GetUnit(target_id);

        if (trg == null) return;

        bool flag = false;
        if (obj.baseGO == null || (trg.obj.baseGO == null)) return;

        if (FOWSystem.instance == null
          || (FOWSystem.instance != null
          && (FOWSystem.instance.IsVisible(obj.baseGO.transform.position)
          || FOWSystem.instance.IsVisible(trg.obj.baseGO.transform.position))))
        {
            if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID))
            {
                flag = true;
            }
            else if (NrTSingleton<CUser>.Instance.IsOwnerUserID(trg.UID)
                && obj.kind != (int)GameDef.eBUILDINGKIND.GATE
                && trg.obj.kind == (int)GameDef.eBUILDINGKIND.GATE_RIGHT)
            {
                flag = true;
            }
        }

        if (flag == false)
            return;

        if (target_trailer == null)
        {
            return;
        }

        // Unity's implicit bool test on the transform skips targets that have no dm_target.
        if (trg.obj.dm_target)
            target_trailer.set_target(trg.obj.dm_target.gameObject, 0.7f);
    }

    /// <summary>
    /// Shows the collected amount above the building. It is skipped under fog or when there is no
    /// head-up manager. The panel is reused across calls, and the label's position and alpha tweens
    /// restart each time. In replays, the amount is also sent to the replay notice.
    /// </summary>
    public void ShowCollectCount(long amount)
    {
        if (BattleRoomViewer.viewer.CheckFogVisible(obj.CenterPos) == false)
            return;

        if (null == MonoBehaviourSingleTon<HeadUpManager>.Instance)
            return;

        if (null == panelCollect)
        {
            this.panelCollect
                = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(
                        obj.baseGO, "Building/get_resource", true);
        }

        UILabel label
            = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(
                    panelCollect, "get_resource_Label");

        if (null == label)
            return;

        string addedString = "";
        // Zero and positive amounts get a "+". For example, 1234 becomes "+1,234" with the
        // culture's group separator, and -50 becomes "-50".
        if (amount >= 0)
        {
            addedString = string.Format("+{0:N0}", amount);
        }
        else
        {
            addedString = string.Format("{0:N0}", amount);
        }

        label.text = addedString;

        TweenPosition pos = label.GetComponent<TweenPosition>();
        TweenAlpha alpha = label.GetComponent<TweenAlpha>();

        pos.ResetToBeginning();
        pos.PlayForward();

        alpha.ResetToBeginning();
        alpha.PlayForward();

        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP_REPLAY)
        {
            ReplayNoticeDlg replayNoticeDlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2",
                    "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (replayNoticeDlg != null)
            {
                replayNoticeDlg.SetPlunderGoldText(amount);
            }
        }
    }

    /// <summary>
    /// Destroys the minimap marker's game object when there is one.
    /// </summary>
    public void DeleteMinimapObject()
    {
        if (null != obj.minimapUnit)
        {
            UnityEngine.Object.Destroy(obj.minimapUnit.gameObject);
        }
    }

    /// <summary>
    /// Farms only. The fill is recomputed from the room totals.
    /// </summary>
    public void ChangeResourceCapacity(int hp, int maxHp, long amount)
    {
        if (obj.kind != (int)GameDef.eBUILDINGKIND.FARM)
            return;

        ChangeResourceCapacity(
            SimBattleStage.battleRoom.ResourceSaved,
            SimBattleStage.battleRoom.FarmTotal);
    }

    /// <summary>
    /// Turns on one of three fill indicators according to a fill ratio. It runs only in simulation
    /// battles and only on objects that have a body. Gathering buildings use loot over capacity;
    /// farms use (totalcollectcnt - total_farm) / totalcollectcnt.
    /// </summary>
    public void ChangeResourceCapacity(int totalcollectcnt, int total_farm)
    {
        if (SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.SIMULATION)
            return;

        if (null == obj.body)
            return;

        Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(obj.ID);
        float res = 0f;

        BaseTable.NrBuildingInfo info =
            NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(obj.kind, obj.level,
            BaseTable.NrBuildingInfoType.Simulation);

        if (obj.kind == (int)GameDef.eBUILDINGKIND.GATHERING)
        {
            res = (float)unit.LootResource / (float)info.CapacityResource;
        }
        else if (obj.kind == (int)GameDef.eBUILDINGKIND.FARM)
        {
            // Worked example: totalcollectcnt 100 and total_farm 40 give 0.6.
            res = ((float)totalcollectcnt - (float)total_farm)
                   / (float)totalcollectcnt;
        }

        // All three indicators are hidden first. A missing slot ends the method, so no new
        // indicator is shown.
        foreach (Transform capacity in resource_capacity)
        {
            if (null == capacity) return;
            capacity.gameObject.SetActive(false);
        }

        // At 0.8 or more the third indicator shows, from 0.3 the second, and above 0 the first; 0
        // or below shows none. A ratio of 0.6 shows the second.
        if (res >= 0.8f)
        {
            resource_capacity[2].gameObject.SetActive(true);
        }
        else if (res >= 0.3f)
        {
            resource_capacity[1].gameObject.SetActive(true);
        }
        else if (res > 0f)
        {
            resource_capacity[0].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Ignored in rooms that are not simulation battles. Showing creates or reuses "Building/alert"
    /// and restarts its scale tween. Hiding reactivates the game object and deletes that head-up.
    /// </summary>
    public void ShowAlert(bool show)
    {
        if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType
                != Simulator.SimBattleRoom.eBattleType.SIMULATION)
            return;

        if (show == true)
        {
            GameObject panelAlert = MonoBehaviourSingleTon<HeadUpManager>.Instance.
                                        GetHeadUp(obj.baseGO, "Building/alert", true);
            if (panelAlert != null)
            {
                TweenScale alert = panelAlert.GetComponent<TweenScale>();
                if (null != alert)
                {
                    alert.ResetToBeginning();
                    alert.PlayForward();
                }
            }
        }
        else
        {
            if (obj != null)
            {
                if (obj.baseGO != null)
                {
                    obj.baseGO.SetActive(true);
                    MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(obj.baseGO, "Building/alert", true);
                }
            }
        }
    }

    /// <summary>
    /// Only unit objects show the exclamation effect, for time seconds.
    /// </summary>
    public void ShowExclamation(float time)
    {
        if (this.obj is TUnitObj == false)
        {
            return;
        }

        TUnitObj unitObj = (this.obj as TUnitObj);
        unitObj.ShowExclamationEffect(time);
    }

    /// <summary>
    /// Fires a bullet at the target's dm_target, using the hit code from this kind's unit info. It
    /// returns quietly when the room, the target or the info is missing.
    /// </summary>
    public void WatchTower_Attack(short target_id)
    {
        if (SimBattleStage.battleRoom == null)
            return;

        BattleUnitViewer trg = BattleRoomViewer.viewer.GetUnit(target_id);

        if (trg == null)
            return;
        TBaseObj targetObj = trg.get_obj();
        if (targetObj == null)
            return;

        BaseTable.NrUnitInfo info =
                NrTSingleton<BaseTable.TableUnitInfo>.Instance.
                                    Get(obj.kind, SimBattleStage.battleRoom.Type);
        if (info == null)
            return;

        obj.ShowBullet(targetObj, targetObj.dm_target.position, info.HitCode, 0);
    }

    /// <summary>
    /// Ends the object's bullet display.
    /// </summary>
    public void WatchTower_Stop()
    {
        obj.EndBullet();
    }

    /// <summary>
    /// Fires again with this kind's hit code, passing the cached pos field as the target position.
    /// </summary>
    public void WatchTower_ChangeTarget(short target_id)
    {
        BattleUnitViewer trg = BattleRoomViewer.viewer.GetUnit(target_id);

        if (trg == null) return;
        TBaseObj targetObj = trg.get_obj();

        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(obj.kind, SimBattleStage.battleRoom.Type);
        obj.ShowBullet(targetObj, pos, info.HitCode, 0);
    }

    /// <summary>
    /// Only client objects ask the room viewer to refresh the reserved build count.
    /// </summary>
    public void UpdateReservedBuildCountUI()
    {
        if (obj.clientObj == false)
            return;

        BattleRoomViewer.viewer.UpdateReservedBuildCountUI(obj.ID);
    }

    /// <summary>
    /// Hides the HP object through the head-up manager and deletes the "Building/HP_Building2"
    /// head-up.
    /// </summary>
    public void DeleteBuildingHeadup()
    {
        MonoBehaviourSingleTon<HeadUpManager>.Instance.HeadUpActive(this.obj.HP_Object, false);
        MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(this.obj.baseGO, "Building/HP_Building2", true);
    }

    public void HideFireEffect()
    {
        (obj as TBuildingObj).HideFireEffect();
    }

    /// <summary>
    /// Owner only. Shows the effect on the PvP minimap.
    /// </summary>
    public void ShowMinimapEffect(long uid, Vector3d position, string prefName, float time)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        PvpMiniMap.Instance.ShowMinimapEffect(position.unityVector3, prefName, time);
    }

    /// <summary>
    /// Owner only, and only for general kinds.
    /// </summary>
    public void ShowGeneralSideUIEffect(long uid, int _kind, string prefName)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        if (GameDef.IsGeneral(_kind) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        pvp.ShowGeneralUIEffect(_kind, prefName);
    }

    /// <summary>
    /// Owner only. Shows the palace effect on the PvP dialog.
    /// </summary>
    public void ShowPalaceSideUIEffect(long uid, string prefName)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        pvp.ShowPalaceUIEffect(prefName);
    }

    /// <summary>
    /// Owner only. Toggles the palace fill sprite on the PvP dialog.
    /// </summary>
    public void ControlPalaceFillSprite(long uid, bool active)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        pvp.ControlPalaceFillSprite(active);
    }

    /// <summary>
    /// Hands the unit to a new owner and redraws it. Without a CUser, browsingUID stays new_uid, so
    /// the unit is treated as the local user's. A unit of the local user reveals fog and turns its
    /// meshes and HP renderers back on. Any other unit is deselected and either reveals fog (same
    /// team) or is rendered under fog (other team). The dye colour and HP bar are then reset for
    /// the battle type, and rank matches rebuild the minimap marker.
    /// </summary>
    public void TeamChange(long new_uid)
    {
        long browsingUID = new_uid;

        if (NrTSingleton<CUser>.Instance != null)
        {
            browsingUID = NrTSingleton<CUser>.Instance.UID;
        }

        this.obj.owner_uid = new_uid;
        this.UID = new_uid;

        if (new_uid == browsingUID)
        {
            obj.clientObj = true;
            obj.AddFOWRevealer();
            obj.teamAlly = true;

            Transform center = obj.baseGO.transform.FindChild("center");
            if (center != null)
                center.gameObject.SetActive(true);

            if (obj.body != null)
            {
                MeshRenderer[] mRenderers = obj.baseGO.GetComponentsInChildren<MeshRenderer>();

                for (int i = 0; i < mRenderers.Length; i++)
                {
                    if (mRenderers[i] != null)
                        mRenderers[i].enabled = true;
                }

                if (obj is TUnitObj)
                {
                    SkinnedMeshRenderer[] sRenderers = obj.baseGO.GetComponentsInChildren<SkinnedMeshRenderer>();

                    for (int i = 0; i < sRenderers.Length; i++)
                    {
                        if (sRenderers[i] != null)
                            sRenderers[i].enabled = true;
                    }

                    obj.HP_Object.SetActive(true);
                }

                if (obj.HP_Object != null)
                {
                    Renderer[] HP_renderers = obj.HP_Object.GetComponentsInChildren<Renderer>();
                    for (int i = 0; i < HP_renderers.Length; i++)
                    {
                        // Only HP pieces that are active but have a disabled renderer are turned
                        // back on.
                        if (HP_renderers[i].gameObject.activeSelf)
                        {
                            if (HP_renderers[i].renderer.enabled == false)
                            {
                                HP_renderers[i].enabled = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            obj.clientObj = false;
            if (obj is TUnitObj)
            {
                (obj as TUnitObj).UnitSelect(false);
            }

            if (SimBattleStage.battleRoom.GetTeamID(browsingUID) == SimBattleStage.battleRoom.GetTeamID(new_uid))
            {
                obj.AddFOWRevealer();
                obj.teamAlly = true;
            }
            else
            {
                obj.AddFOWRenderer();
                obj.teamAlly = false;
            }
        }

        Color newColor = Color.black;
        // In simulation battles, the client's own units get the first dye and all others get the
        // second.
        if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIMULATION)
        {
            if (obj.clientObj == true)
            {
                Color ally = new Color(55.0f / 255.0f, 130.0f / 255.0f, 245.0f / 255.0f, 1.0f);
                newColor = ally;
            }
            else
            {
                Color ally = new Color(205.0f / 255.0f, 76.0f / 255.0f, 76.0f / 255.0f, 1.0f);
                newColor = ally;
            }

            MaterialController.ChangeColor(obj.baseGO, "_DyeColor", newColor);
            obj.HPBarColorSetting(obj.teamAlly);
            obj.materialcontroller.Keep(obj.baseGO);
        }
        else if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.RANKMATCH)
        {
            Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(obj.ID);
            Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(new_uid);
            Color ally = new Color();

            // In WORLDPVP, buildings use the building colour type and other units use
            // WORLDPVP_FERRUGO, both taken from the player's colour. Multi-team rooms use
            // TeamManager. Other rank matches pick the colour by userNum.
            if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.WORLDPVP)
            {
                BaseTable.TableColorInfo.eColorType colorType = BaseTable.TableColorInfo.eColorType.WORLDPVP_FERRUGO;

                if (unit.UnitType == GameDef.eUnitType.BUILDING)
                {
                    colorType = BaseTable.TableColorInfo.eColorType.BUILDING;
                }

                ally = GlobalFunc.GetColor(colorType, player.userColor);
            }
            else if (TeamManager.Instance.GetMultiTeam() == true)
            {
                ally = TeamManager.Instance.GetTeamColor(
                                BaseTable.TableColorInfo.eColorType.BUILDING, player);
            }
            else
            {
                ally = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.BUILDING, player.userNum);
            }

            MaterialController.ChangeColor(obj.baseGO, "_DyeColor", ally);
            obj.HPBarColorSetting(obj.teamAlly);
            obj.materialcontroller.Keep(obj.baseGO);

            // The minimap marker is removed and added again so that it matches the new owner.
            obj.RemoveMinimapUnit();
            obj.AddMinimapUnit(obj.kind, true);
        }
    }

    //////////////////////////////////////////////////////////////////////////////

    public Simulator.BattleUnit GetBattleUnit()
    {
        // The getters below read unitData directly, so they need Create to have set it.
        return unitData;
    }

    public Vector3 GetPos()
    {
        return unitData.Pos.unityVector3;
    }

    public string GetPosition()
    {
        // Debug text that compares the simulator position (ag) with the transform position (tr).
        return string.Format("ag:{0} tr:{1}", unitData.Pos.ToString(),
                                         obj.baseGO.transform.position);
    }

    public string GetCenterPosition()
    {
        return unitData.CenterPos.ToString();
    }

    public Vector3 GetCenterPositionVec()
    {
        return unitData.CenterPos.unityVector3;
    }

    public string GetMovePoint()
    {
        return unitData.movePoint.ToString();
    }

    public string GetTargetPoint()
    {
        return unitData.targetPos.ToString();
    }

    public float GetBound()
    {
        return (float)unitData.Bound;
    }

    public int GetLevel()
    {
        return unitData.Level;
    }

    public int GetKind()
    {
        return unitData.Kind;
    }

    public int GetSubKind()
    {
        return unitData.SubKind;
    }

    public short GetID()
    {
        return unitData.ID;
    }

    public string GetName()
    {
        return unitData.Info.Name;
    }

    public long GetUID()
    {
        return unitData.UID;
    }

    public long GetTeamID()
    {
        return unitData.TeamID;
    }

    public int GetMaxHp()
    {
        return unitData.MaxHP;
    }

    public int GetHP()
    {
        return unitData.HP;
    }

    public float GetSight()
    {
        return (float)unitData.Sight;
    }

    public float GetBattleSight()
    {
        return unitData.Info.BattleSight;
    }

    public int GetAttackPower()
    {
        return unitData.AttackPower;
    }

    public float GetAttackSpeed()
    {
        return (float)unitData.AttackSpeed;
    }

    public float GetMoveSpeed()
    {
        // Move speed comes from the navigation agent, not from the unit info.
        return (float)unitData.agent.speed;
    }

    public float GetAttackRangeMax()
    {
        return (float)unitData.AttackRange;
    }

    public float GetAttackRangeMin()
    {
        return (float)unitData.AttackRangeMin;
    }

    public float GetAttackAngle()
    {
        return (float)unitData.GetAngle();
    }

    public string GetState()
    {
        return unitData.State.ToString();
    }

    public string GetAgentState()
    {
        return unitData.agent.State.ToString();
    }

    public int GetBuildStatus()
    {
        return unitData.BuildStatus;
    }

    /// <summary>
    /// Returns "NULL" when there is no target; otherwise the ID, name and position separated by
    /// spaces.
    /// </summary>
    public string GetTarget()
    {
        if (unitData.Target == null)
            return "NULL";

        return string.Format("{0} {1} {2}", unitData.Target.ID,
                                        unitData.Target.Info.Name,
                                        unitData.Target.Pos);
    }

    /// <summary>
    /// Same format as GetTarget, for the sub target. GetHostTarget and GetTargetAggro below follow
    /// the same pattern.
    /// </summary>
    public string GetSubTarget()
    {
        if (unitData.SubTarget == null)
            return "NULL";

        return string.Format("{0} {1} {2}", unitData.SubTarget.ID,
                                        unitData.SubTarget.Info.Name,
                                        unitData.SubTarget.Pos);
    }

    public string GetHostTarget()
    {
        if (unitData.hostTarget == null)
            return "NULL";

        return string.Format("{0} {1} {2}", unitData.hostTarget.ID,
                                        unitData.hostTarget.Info.Name,
                                        unitData.hostTarget.Pos);
    }

    public string GetTargetAggro()
    {
        if (unitData.targetAggroUnit == null)
            return "NULL";

        return string.Format("{0} {1} {2}", unitData.targetAggroUnit.ID,
                                        unitData.targetAggroUnit.Info.Name,
                                        unitData.targetAggroUnit.Pos);
    }
    /////////////////////////////////////////////////////////////
    public int GetExtraValue()
    {
        return unitData.extraValue;
    }

    public bool GetIsSummonUnit()
    {
        return unitData.isSummonUnit;
    }

    /// <summary>
    /// Returns -1 when the list is missing, num is past the end, or the slot is null. For example,
    /// num 2 with two magics gives -1.
    /// </summary>
    public float GetMagicCoolTime(int num)
    {
        if (unitData.magics == null
            || unitData.magics.Count <= num
            || unitData.magics[num] == null)
        {
            return -1f;
        }

        return (float)unitData.magics[num].GetMagicCoolTime();
    }

    /// <summary>
    /// Same bounds rule as GetMagicCoolTime, returning -1 when out of range.
    /// </summary>
    public int GetMagicKind(int num)
    {
        if (unitData.magics == null
            || unitData.magics.Count <= num
            || unitData.magics[num] == null)
        {
            return -1;
        }

        return unitData.magics[num].magicInfo.MAGICKIND;
    }

    public string GetNonAttack()
    {
        return unitData.NonAttack.ToString();
    }

    /// <summary>
    /// Remaining time, floored at 0. For example, NonAttackTime 12.5 gives 2.5 at elapsed 10 and 0
    /// at elapsed 13; it is also 0 without a room.
    /// </summary>
    public float GetNonAttackTime()
    {
        if (SimBattleStage.battleRoom == null || unitData == null)
            return 0;

        float elapse = (float)(unitData.NonAttackTime - SimBattleStage.battleRoom.ElapsedTime);
        return elapse > 0 ? elapse : 0;
    }

    public string GetNonMove()
    {
        return unitData.NonMove.ToString();
    }

    /// <summary>
    /// Same remaining-time rule, for NonMoveTime.
    /// </summary>
    public float GetNonMoveTime()
    {
        if (SimBattleStage.battleRoom == null || unitData == null)
            return 0;

        float elapse = (float)(unitData.NonMoveTime - SimBattleStage.battleRoom.ElapsedTime);
        return elapse > 0 ? elapse : 0;
    }

    public string GetImmortal()
    {
        return unitData.BeImmortal.ToString();
    }

    /// <summary>
    /// Same remaining-time rule, for BeImmortalTime.
    /// </summary>
    public float GetImmortalTime()
    {
        if (SimBattleStage.battleRoom == null || unitData == null)
            return 0;

        float elapse = (float)(unitData.BeImmortalTime - SimBattleStage.battleRoom.ElapsedTime);
        return elapse > 0 ? elapse : 0;
    }

    public string GetUnitType()
    {
        return unitData.UnitType.ToString();
    }

    public string GetAgentUnitType()
    {
        return unitData.agent.UnitType.ToString();
    }

    public string GetMoveType()
    {
        return unitData.moveType.ToString();
    }

    public string GetAttackMoveType()
    {
        return unitData.attackMoveType.ToString();
    }

    public string GetSearchTarget()
    {
        return unitData.searchTarget.ToString();
    }



    public List<Simulator.BattleUnit> GetGeneralSoldier()
    {
        return unitData.generalSoldiers;
    }

    public Simulator.NavSimAgent GetAgent()
    {
        return unitData.agent;
    }

    /// <summary>
    /// Turns toward a non-zero target over 0.2. Unit objects then play the animation offset by
    /// aniMotionNum from skill_cast.
    /// </summary>
    public void MagicCasting(Vector3d _targetPos, int aniMotionNum)
    {
        Vector3 targetPos = _targetPos.unityVector3;
        if (targetPos != Vector3.zero)
            obj.LookTo(targetPos, 0.2f);

        if (obj is TUnitObj)
            (obj as TUnitObj).PlayAnimation((GameDef.eAni)((int)GameDef.eAni.skill_cast + aniMotionNum));
    }

    /// <summary>
    /// Same as MagicCasting, but the animation offset is counted from attack.
    /// </summary>
    public void MagicUse(Vector3d _targetPos, int aniMotionNum)
    {
        Vector3 targetPos = _targetPos.unityVector3;
        if (targetPos != Vector3.zero)
            obj.LookTo(targetPos, 0.2f);

        if (obj is TUnitObj)
            (obj as TUnitObj).PlayAnimation((GameDef.eAni)((int)GameDef.eAni.attack + aniMotionNum));
    }

    /// <summary>
    /// Each status setter stores its flag on the object. Trap, freeze and burn also show their
    /// effect for the given time; stun only stores the flag.
    /// </summary>
    public void SetTrap(bool bShow, float time)
    {
        obj.Status_Trap = bShow;
        obj.ShowBeTrapped(bShow, time);
    }

    public void SetStun(bool bShow)
    {
        obj.Status_Stun = bShow;
    }

    public void SetFreezing(bool bShow, float a_fFreezingTime)
    {
        obj.Status_Freeze = bShow;
        obj.ShowBeFreezed(bShow, a_fFreezingTime);
    }

    public void SetBurning(bool bShow, float burnTime)
    {
        obj.Status_Burn = bShow;
        obj.ShowBurn(bShow, burnTime);
    }

    /// <summary>
    /// Casts the int to GameDef.eAni and plays it on the unit object.
    /// </summary>
    public void PlayAnimation(int animation)
    {
        (obj as TUnitObj).PlayAnimation((GameDef.eAni)animation);
    }

    public void PlayAnimation(int animation, bool forcePlay, float aniTime)
    {
        (obj as TUnitObj).PlayAnimation((GameDef.eAni)animation, forcePlay, aniTime, false);
    }

    /// <summary>
    /// Returns the tutorial's unbeatable flag.
    /// </summary>
    public bool TutorialIsUpdatable()
    {
        return NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnbeatable;
    }

    /// <summary>
    /// Computes HP as a percentage, 0 for non-positive HP: for example, 450 of 1000 gives 45. The
    /// tutorial step runs when that percentage is at or below the destroy rate and the kind
    /// matches.
    /// </summary>
    public void DoTutorialHpCheck(int targetHp, int targetMaxHp, int targetKind)
    {
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
            return;

        int useHp = (0 >= targetHp ? 0 : (int)(100f * targetHp / targetMaxHp));

        if (useHp <= NrTSingleton<QuestManager>.Instance.TutorialInfo.DestroyBuildHpRate
            && targetKind == NrTSingleton<QuestManager>.Instance.TutorialInfo.DestroyBuildKind)
        {
            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
        }
    }

    /// <summary>
    /// Stores this unit's position and max attack range in the tutorial info before advancing the
    /// step.
    /// </summary>
    public void DoTutorialOpenGateCheck()
    {
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<QuestManager>.Instance.TutorialInfo.vSoldierMoverPos = GetPos();
            NrTSingleton<QuestManager>.Instance.TutorialInfo.AttackRange = GetAttackRangeMax();

            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
        }
    }

    /// <summary>
    /// Raised only in SOULSTORM and TUTORIAL rooms.
    /// </summary>
    public void SetEventBuildingDestroyed(int createPosX, int createPosY, int kind)
    {
        if (Simulator.SimBattleRoom.eType.SOULSTORM == SimBattleStage.battleRoom.Type ||
            Simulator.SimBattleRoom.eType.TUTORIAL == SimBattleStage.battleRoom.Type)
        {
            EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BuildingDestroyed), createPosX, createPosY, kind);
        }
    }

    public void SetEventBuildingHp(int createPosX, int createPosY, int kind, int hp)
    {
        if (Simulator.SimBattleRoom.eType.SOULSTORM == SimBattleStage.battleRoom.Type ||
            Simulator.SimBattleRoom.eType.TUTORIAL == SimBattleStage.battleRoom.Type)
        {
            EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BuildingHp), createPosX, createPosY, kind, hp);
        }
    }

    /// <summary>
    /// SOULSTORM only. The uid is cast to int for the event.
    /// </summary>
    public void SetEventBuildComplete(long uid, int _kind)
    {
        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.SOULSTORM)
            return;
        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BuildComplete), (int)uid, _kind);
    }

    public void SetEventUnitCreate(long uid, int _kind)
    {
        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.SOULSTORM)
            return;
        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_UnitCreate), (int)uid, _kind);
    }

    /// <summary>
    /// SOULSTORM only, and only for the local owner. It fires at most once per second of real time
    /// per viewer; for example, a call 0.4 s after the last one is dropped.
    /// </summary>
    public void SetEventUnitDistanceCheck(long uid, int _kind, int Pos_x, int Pos_y)
    {
        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.SOULSTORM)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(obj.owner_uid) == false)
            return;
        if (Math.Abs(distace_checktime - Time.realtimeSinceStartup) < 1f)
            return;

        distace_checktime = Time.realtimeSinceStartup;
        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_UnitDistanceCheck), (int)uid, _kind, Pos_x, Pos_y);
    }
    float distace_checktime = 0f;

    /// <summary>
    /// Applies the same once-per-second limit with its own timestamp, comparing the owner uid
    /// directly.
    /// </summary>
    public void SetEventUnitSkillEnableCheck(long uid, int _kind, Simulator.BattleUnit.eState state, bool canuseskill)
    {
        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.SOULSTORM)
            return;
        if (NrTSingleton<CUser>.Instance.UID != obj.owner_uid)
            return;
        if (Math.Abs(skilluse_checktime - Time.realtimeSinceStartup) < 1f)
            return;

        skilluse_checktime = Time.realtimeSinceStartup;
        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_EnableSkillCheck), _kind, state, canuseskill);
    }
    float skilluse_checktime = 0f;

    public void SetEventUnitSkillUse(long uid, int _kind)
    {
        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.SOULSTORM)
            return;
        if (NrTSingleton<CUser>.Instance.UID != obj.owner_uid)
            return;
        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_SkillUseCheck), _kind);
    }

    /// <summary>
    /// Reports a kill-mission event with count 1 and raises the killing event, in any room type.
    /// </summary>
    public void SetEventUnitKilling(int kind)
    {
        NrTSingleton<QuestManager>.Instance.OnMissionEvent(Quest.QuestMission.MISSION.KILLUNIT, new int[] { kind, 1 });

        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_UnitKilling), kind);
    }

    public void SetDirection(float angle)
    {
        if (obj == null) return;
        obj.SetDirection(angle, true);
    }

    /// <summary>
    /// Places the effect 0.1 above the centre, with a duration of 2.
    /// </summary>
    public void ShowFingerDropEffect()
    {
        if (obj == null) return;

        InstantObjectManager.Make("Prefabs/Effects/eff_FingerDrop", obj.CenterPos + new Vector3(0f, 0.1f, 0f), 2f, null);
    }

    /// <summary>
    /// Acts only on unit objects that have an animation controller.
    /// </summary>
    public void SetAniControlState(int aniState)
    {
        if (obj == null) return;
        if (null == (obj as TUnitObj).aniControl) return;
        (obj as TUnitObj).aniControl.SetState((AnimationController.eState)aniState);
    }

    public void SetAniControlForceStart()
    {
        if (obj == null) return;
        if (null == (obj as TUnitObj).aniControl) return;
        (obj as TUnitObj).aniControl.ForceStart();
    }

    /// <summary>
    /// Deactivating clears the unit's rotate UI and selection, or cancels a building's selection,
    /// and removes this game object from the camera's current and previous selection. The active
    /// state, minimap sprite and HP bar change only when the state actually differs. On activation
    /// in RTS mode, the HP bar of a visible object is refreshed.
    /// </summary>
    public void SetActive(bool active)
    {
        if (obj == null) return;

        if (active == false)
        {
            if (obj is TUnitObj)
            {
                (obj as TUnitObj).ShowRotateUI(false);
                (obj as TUnitObj).UnitSelect(false);
            }
            else if (obj is TBuildingObj)
            {
                (obj as TBuildingObj).CancelSelect();
            }

            MainCameraController cam = GlobalFunc.GetCamera();

            if(cam.Pre_SelectGameObject == obj.baseGO)
            {
              cam.Pre_SelectGameObject = null;
            }                
            if(cam.SelectGameObject == obj.baseGO)
            {
              cam.SelectGameObject = null;
            }
        }

        if (active != obj.baseGO.activeSelf)
        {
            if ((active == true) && BattleRoomViewer.IsRTS && obj.isVisible)
            {
                ShowHP(GetHP(), GetMaxHp(), 1000000f);
            }

            if (null != obj && null != obj.minimapUnit)
                obj.minimapUnit.ShowSprite(active);

            if (null != obj.baseGO)
                obj.baseGO.SetActive(active);
        }
    }

    public void DefenseTowerResume()
    {
        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).DefenseTowerResume();
        }
    }

    public void SetTowerAngle(float angle)
    {
        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).SetTowerAngle(angle);
        }
    }

    public void SetVisiblelity(float value)
    {
        obj.SetVisiblelity(value);
    }

    public void SetWorkerRice(int gather)
    {
        if (GameDef.IsWorker(obj.kind) && BattleRoomViewer.viewer.CheckFogVisible(obj.CenterPos))
        {
            (obj as TUnitObj).SetWorkerRice(gather);
        }
    }

    public void PlayBuildingEffect(bool isPlay)
    {
        if (obj is TBuildingObj)
        {
            (obj as TBuildingObj).isStateWork = isPlay;
            (obj as TBuildingObj).PlayBuildingEffect(isPlay);
        }
    }

    /// <summary>
    /// True when there is no unitData or when the unit is not live.
    /// </summary>
    public bool isUnitDead()
    {
        if (unitData != null && GameDef.IsTargetLive(unitData))
        {
            return false;
        }

        return true;
    }

    public bool isBuilding()
    {
        return obj is TBuildingObj;
    }

    /// <summary>
    /// When chkSelObj is set, the effect changes only if the chkID unit has a selection object.
    /// </summary>
    public void SetUnitSelectEffect(bool show, bool chkSelObj, short chkID)
    {
        TUnitObj tUnit = obj as TUnitObj;

        if (tUnit != null)
        {
            if (chkSelObj)
            {
                if (!CheckSelectUnit(chkID))
                    return;
            }

            tUnit.SetUnitSelectEffect(show);
        }
    }

    public void PlaySoldierCastEffect()
    {
        TUnitObj tUnit = obj as TUnitObj;

        if (tUnit != null)
        {
            tUnit.SoldierCastEffect();
        }
    }

    public void PlaySoldierReloadEffect(float rate)
    {
        TUnitObj tUnit = obj as TUnitObj;

        if (tUnit != null)
        {
            tUnit.SoldierReloadEffect(rate);
        }
    }

    /// <summary>
    /// True only when the viewer exists, holds a unit object, and that object has a selection
    /// object.
    /// </summary>
    private bool CheckSelectUnit(short chkID)
    {
        BattleUnitViewer chkTarget = BattleRoomViewer.viewer.GetUnit(chkID);
        if (chkTarget == null)
        {
            return false;
        }

        TUnitObj chkObj = chkTarget.get_obj() as TUnitObj;
        if (chkObj != null && chkObj.selectObject != null)
        {
            return true;
        }

        return false;
    }

    public void BuildingBroken(bool active)
    {
        TBuildingObj building = obj as TBuildingObj;

        if (building != null)
        {
            building.BuildingBroken(active);
        }
    }

    /// <summary>
    /// Owner only. Objects that are not buildings pass null to the dialog.
    /// </summary>
    public void ShowRemoveBuilding(bool bActive, long i64OwnerUID)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(i64OwnerUID) == false)
            return;

        AttackMainPvPDlg pvp = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        if (pvp != null)
        {
            TBuildingObj building = null;
            if (obj is TBuildingObj)
            {
                building = obj as TBuildingObj;
            }

            pvp.ShowRemoveBuilding(building, bActive);
        }
    }

    /// <summary>
    /// Owner only.
    /// </summary>
    public void InvalidateMagicInfo(long _uid)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(_uid) == false)
            return;

        if (obj != null)
            obj.InvalidateMagicInfo();
    }

    public void ShowGauge(bool show, float progress, float deltaSpeed, int gaugeType)
    {
        obj.ShowGauge(show, progress, deltaSpeed, gaugeType);
    }

    /// <summary>
    /// Owner only. true makes the camera track this object; false clears tracking.
    /// </summary>
    public void UnitCameraTracking(bool tracking, long uid)
    {
        if (false == NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
            return;

        MainCameraController mainCameraController = GlobalFunc.GetCamera();

        if (mainCameraController != null)
        {
            if (tracking)
            {
                mainCameraController.SetUnitTracking(obj);
            }
            else
            {
                mainCameraController.SetUnitTracking(null);
            }
        }
    }

    /// <summary>
    /// Forces the death_start animation, then sets the object's deactive flag.
    /// </summary>
    public void DeActiveTarget(bool deActive)
    {
        obj.PlayAnimation(GameDef.eAni.death_start, true);
        obj.SetDeActive(deActive);
    }

    /// <summary>
    /// Only in the replay scene with a room.
    /// </summary>
    public void ShowSubRangeForReplay(float time, float angle)
    {
        if (SimBattleStage.battleRoom == null || Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PVP_REPLAY) return;

        obj.ShowSubRange(time, angle, false);
    }

    public void SetDemolish(bool value)
    {
        if ((obj is TBuildingObj) == false)
        {
            return;
        }

        (obj as TBuildingObj).CanRemoveBuilding = value;
    }

    /// <summary>
    /// Stores the cloak flag. SetDeCloaking reads it when choosing whether to run the transition.
    /// </summary>
    public void SetCloaking(bool cloak)
    {
        obj.cloak = cloak;
    }

    /// <summary>
    /// Only units on a team other than the local player's change. The call returns early when the
    /// flag is unchanged, there is no room, or the local player is missing or on the same team.
    /// Otherwise the flag is stored, and the 0.6 transition runs only if the unit is cloaked.
    /// </summary>
    public void SetDeCloaking(bool deCloak)
    {
        if (obj.decloak == deCloak)
        {
            return;
        }

        if (SimBattleStage.battleRoom == null)
        {
            return;
        }

        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (player == null || player.teamID == unitData.TeamID)
        {
            return;
        }

        obj.decloak = deCloak;

        if (obj.cloak)
        {
            obj.SetDecloakTime(deCloak, 0.6f);
        }
    }
    /////////////////////////////////////////////////////////////////////////////


    public void ReleaseSpecialEffect()
    {
        // Clears references to the cast-line and charm-song state; the objects themselves are not
        // removed here.
        go_trailer = null;
        line_renderer = null;
        LineRenderer_renders = null;
        castLine_src = null;
        castLine_dst = null;
        skill_charmSong = null;
        skill_charmSong_target = null;
        skill_charmSong_chain = null;
        skill_cahrmSong_renderer = null;
        skill_targetObj = null;
        skill_charmSong_bullet = null;
    }

    /// <summary>
    /// Skipped once the game object is gone. Runs in order: cast line, charm song, quick walk.
    /// </summary>
    public void UpdateSpecialEffect()
    {
        if (obj.baseGO == null)
        {
            return;
        }

        UpdateMagicCastLine();
        Skill_CharmSong_Update();
        Skill_QuickWalk_Update();
    }

    /// <summary>
    /// Charm-song state: the effect, its "target" child, the target position, the bullet, the
    /// target unit and its viewer, the chain's LineRenderer and Renderer, and the scroll offset.
    /// </summary>
    GameObject skill_charmSong;
    string skill_prefName = string.Empty;
    Transform skill_charmSong_target;
    Vector3 skill_charmSongTargetPos;
    BattleUnitViewer skill_targetObj;
    LineRenderer skill_charmSong_chain;
    Renderer skill_cahrmSong_renderer;
    Simulator.BattleBullet skill_charmSong_bullet;
    Simulator.BattleUnit skill_charmSong_targetUnit;
    float skill_charmSong_offset;

    /// <summary>
    /// Starts the chain effect at the caster's centre, parented to its game object. The prefab must
    /// have a "target" child, which stays hidden until the bullet reaches a live target; without
    /// that child the effect reference is dropped. The chain's LineRenderer and Renderer are
    /// cached, and the first update runs at once.
    /// </summary>
    public void Skill_CharmSong(string prefName, Vector3d _targetPos, float time, Simulator.BattleBullet bullet)
    {
        Vector3 targetPos = _targetPos.unityVector3;

        skill_prefName = prefName;

        skill_charmSongTargetPos = targetPos;
        skill_charmSong_bullet = bullet;

        skill_charmSong = InstantObjectManager.Make(prefName, obj.CenterPos, time, (GameObject)obj.baseGO);
        if (skill_charmSong == null)
        {

            return;
        }

        GameObject target = NkUtil.GetChild(skill_charmSong, "target");
        if (target == null)
        {
            skill_charmSong = null;
            return;
        }

        skill_charmSong_target = target.transform;
        skill_charmSong_target.gameObject.SetActive(false);
        skill_charmSong_bullet = bullet;
        skill_charmSong_offset = 0;

        skill_charmSong_chain = skill_charmSong.GetComponentInChildren<LineRenderer>();
        skill_cahrmSong_renderer = skill_charmSong_chain.GetComponent<Renderer>();

        Skill_CharmSong_Update();
    }

    /// <summary>
    /// Keeps the chain stretched between the caster and its target, and stops it once there is
    /// nothing left to follow.
    /// </summary>
    private void Skill_CharmSong_Update()
    {
        if (skill_charmSong == null)
        {
            return;
        }

        // Once the caster is dead, Stop clears the effect and the update ends here.
        if (obj.objectState == TBaseObj.eObjState.Dead)
        {
            Skill_CharmSong_Stop();
            return;
        }

        // While a bullet is tracked, the chain's end follows the bullet's position.
        Vector3 targetPos = skill_charmSongTargetPos;
        if (skill_charmSong_bullet != null)
        {
            targetPos = skill_charmSong_bullet.bulletPosition.unityVector3;
        }

        Vector3 startPos = obj.Pos;
        Vector3 endPos = targetPos;

        // When the bullet's target is live, the target marker is shown. On the first such call,
        // the target unit and its viewer are taken and the bullet is dropped, so later calls
        // follow the unit.
        if (skill_charmSong_bullet != null && GameDef.IsTargetLive(skill_charmSong_bullet.target))
        {
            if (skill_charmSong_target.gameObject.activeSelf == false)
            {
                skill_charmSong_target.gameObject.SetActive(true);
            }

            if (skill_charmSong_bullet != null && skill_targetObj == null)
            {
                skill_charmSong_targetUnit = skill_charmSong_bullet.target;
                skill_targetObj = BattleRoomViewer.viewer.GetUnit(skill_charmSong_targetUnit.ID);
                skill_charmSong_bullet = null;
            }
        }

        // The chain stays on the target while the target and its pullTarget are both live.
        // Otherwise a playing bullet keeps it on the bullet, and any other case stops the effect.
        if (GameDef.IsTargetLive(skill_charmSong_targetUnit) && GameDef.IsTargetLive(skill_charmSong_targetUnit.pullTarget))
        {
            if (skill_targetObj != null)
            {
                skill_charmSong_target.transform.position = skill_targetObj.obj.Pos;
                endPos = skill_targetObj.obj.Pos;
            }
        }
        else if (skill_charmSong_bullet != null && skill_charmSong_bullet.result == Simulator.STATE_BULLET.PLAY)
        {
            endPos = skill_charmSong_bullet.bulletPosition.unityVector3;
        }
        else
        {
            Skill_CharmSong_Stop();
            return;
        }

        // Both ends are raised 1.5 above the unit positions.
        startPos.y += 1.5f;
        endPos.y += 1.5f;

        skill_charmSong_chain.SetPosition(0, startPos);
        skill_charmSong_chain.SetPosition(1, endPos);

        // The texture repeats twice per unit of length. For example, ends 3 apart give a scale of
        // 6.
        float dist = Vector3.Distance(startPos, endPos);
        float ofs = dist * 2f;

        skill_cahrmSong_renderer.material.mainTextureScale = new Vector2(ofs, 1);
        skill_cahrmSong_renderer.material.mainTextureOffset = new Vector2(skill_charmSong_offset, 0);

        // The offset drops by 0.15 on each call, which scrolls the texture along the chain.
        skill_charmSong_offset -= 0.15f;
    }

    /// <summary>
    /// Removes the effect by prefab name and clears the references. It does nothing when no effect
    /// is active.
    /// </summary>
    public void Skill_CharmSong_Stop()
    {
        if (skill_charmSong == null)
        {
            return;
        }

        InstantObjectManager.Remove(skill_prefName, skill_charmSong);

        skill_charmSong = null;
        skill_charmSong_target = null;
        skill_charmSong_chain = null;
        skill_cahrmSong_renderer = null;
        skill_targetObj = null;
        skill_charmSong_bullet = null;
    }
    /////////////////////////////////////////////////////////////////////////////

    float skill_QuickWalkTime = -1f;
    /// <summary>
    /// Quick-walk dash state: the play flag, the side, the radius, the leg speed, the circle centre
    /// and the start position.
    /// </summary>
    bool skill_QuickWalkPlay = false;
    bool skill_QuickWalkLeft = false;
    float skill_QuickWalkRadius = 0f;
    float skill_QuickWalkMoveSpeed = 0f;
    Vector3 skill_QuickWalkCenterPos = Vector3.zero;
    Vector3 skill_QuickWalkStartPos = Vector3.zero;

    /// <summary>
    /// Starts a dash around targetPos lasting time seconds. The end time is ELAPSEDTIME + time.
    /// nonAgentPos keeps Update from overwriting the dash, and the selection marker is hidden. The
    /// first leg runs from pos to beyond the target within 0.3.
    /// </summary>
    public void Skill_QuickWalk(Vector3d _targetPos, float radius, float time, float moveSpeed)
    {
        Vector3 targetPos = _targetPos.unityVector3;

        skill_QuickWalkTime = (float)(SimBattleStage.battleRoom.ELAPSEDTIME + time);
        skill_QuickWalkRadius = radius;
        skill_QuickWalkCenterPos = targetPos;
        skill_QuickWalkMoveSpeed = moveSpeed;
        skill_QuickWalkStartPos = pos;

        nonAgentPos = true;
        skill_QuickWalkPlay = true;
        skill_QuickWalkFirst = true;

        if (((TUnitObj)obj).selectObject != null)
        {
            ((TUnitObj)obj).selectObject.SetActive(false);
        }

        // Worked example: pos (0,0,0) and target (10,0,0) give v (8.5,0,0) and a first destination
        // of (18.5,0,0).
        Vector3 v = (targetPos - pos) * 0.85f;
        skill_QuickWalkDstPos = targetPos + v;

        // Random.Range with ints returns 0 or 1, which chooses the side of the first circling leg.
        var r = UnityEngine.Random.Range(0, 2);
        if (r == 0)
            skill_QuickWalkLeft = true;
        else
            skill_QuickWalkLeft = false;

        Skill_QuickWalkAttack(pos, targetPos + v, 0.3f);
    }

    /// <summary>
    /// Restores simulator position sync, shows the selection marker again, and snaps the object to
    /// pos.
    /// </summary>
    private void Skill_QuickWalkEnd()
    {
        nonAgentPos = false;
        skill_QuickWalkPlay = false;
        if (((TUnitObj)obj).selectObject != null)
        {
            ((TUnitObj)obj).selectObject.SetActive(true);
        }

        obj.SetLogicPosition(pos);
    }

    /// <summary>
    /// True between legs. It starts as true, so the first Update can start a leg once the wait has
    /// passed.
    /// </summary>
    bool skill_QuickWalkMoveComplete = true;

    /// <summary>
    /// Earliest elapsed time at which the next leg may start.
    /// </summary>
    float skill_QuickWalkMoveWait = 0f;
    /// <summary>
    /// Per call: the dash ends when its time is up, though the rest of this call still runs. A new
    /// leg starts when the previous one is complete and its wait has passed. Then the current leg
    /// advances and the object faces ahead.
    /// </summary>
    private void Skill_QuickWalk_Update()
    {
        if (skill_QuickWalkPlay == false) return;

        float timeGap = skill_QuickWalkTime - (float)SimBattleStage.battleRoom.ELAPSEDTIME;
        if (timeGap < 0)
        {
            Skill_QuickWalkEnd();
        }

        if (skill_QuickWalkMoveComplete == true
            && skill_QuickWalkMoveWait < SimBattleStage.battleRoom.ElapsedTime)
        {
            Vector3 s = skill_QuickWalkDstPos;
            Vector3 d = skill_QuickWalkStartPos;
            // With more than 0.3 left, the next leg goes to a point on the circle. Otherwise the
            // unit returns to its start position over the remaining time.
            if (timeGap > 0.3f)
            {
                Vector3 t = Vector3.zero;
                // After a blocked leg, the next leg returns to where the failed leg began and the
                // side is flipped.
                if (skill_QuickWalkFailMove)
                {
                    skill_QuickWalkFailMove = false;
                    skill_QuickWalkLeft = !skill_QuickWalkLeft;
                    d = skill_QuickWalkSrcPos;
                }
                else
                {
                    // The direction from the centre to the current destination is rotated by 135
                    // or -135 degrees and normalized. The new point is that far from the centre by
                    // radius: with radius 2, it lies 2 from the centre.
                    float __z = skill_QuickWalkLeft ? 135 : -135;
                    t = NkArithmeticF.RotateAngle(skill_QuickWalkDstPos - skill_QuickWalkCenterPos, __z).normalized;
                    d = skill_QuickWalkCenterPos + t * skill_QuickWalkRadius;
                }
                PlayAnimation(12, true, 1f);
                Skill_QuickWalkAttack(s, d, skill_QuickWalkMoveSpeed);
            }
            else
            {
                PlayAnimation(11, true, 1f);
                Skill_QuickWalkAttack(s, d, timeGap);
            }
        }
        Skill_QuickWalkAttackUpdate();
        obj.SetLogicPosition(skill_QuickWalkNowPos);

        // The unit faces past the destination by one leg's direction, so it looks along its path.
        obj.LookAt(skill_QuickWalkDstPos + skill_QuickWalkDirection, false);
    }

    /// <summary>
    /// Sets up one leg from src to dst lasting time. The effect threshold is drawn at random in
    /// [0.1, 0.8).
    /// </summary>
    private void Skill_QuickWalkAttack(Vector3 src, Vector3 dst, float time)
    {
        skill_QuickWalkNowPos = src;
        skill_QuickWalkSrcPos = src;
        skill_QuickWalkDstPos = dst;

        skill_QuickWalkDirection = dst - src;
        skill_QuickWalkMoveComplete = false;
        skill_QuickWalkGoalTime = (float)SimBattleStage.battleRoom.ElapsedTime + time;
        skill_QuickWalkMoveTime = time;
        skill_QuickWalkEffectProgress = UnityEngine.Random.Range(0.1f, 0.8f);
        skill_QuickWalkBeforeProgress = 0;
    }

    /// <summary>
    /// Timing and positions of the current leg; skill_QuickWalkNowPos is the position written to
    /// the object on each call.
    /// </summary>
    float skill_QuickWalkGoalTime;
    float skill_QuickWalkMoveTime;
    Vector3 skill_QuickWalkSrcPos;
    Vector3 skill_QuickWalkDstPos;
    Vector3 skill_QuickWalkDirection;
    Vector3 skill_QuickWalkNowPos;


    /// <summary>
    /// The threshold at which the dash effect spawns, set to -1 once spawned. The first-leg flag,
    /// the previous progress and the blocked-leg flag follow.
    /// </summary>
    float skill_QuickWalkEffectProgress = 0;
    bool skill_QuickWalkFirst = false;
    float skill_QuickWalkBeforeProgress = 0;
    bool skill_QuickWalkFailMove = false;
    /// <summary>
    /// Interpolates along the current leg. Progress is 1 - toGoal / moveTime: for example, moveTime
    /// 0.5 with toGoal 0.2 gives 0.6.
    /// </summary>
    private void Skill_QuickWalkAttackUpdate()
    {
        if (skill_QuickWalkMoveComplete) return;

        float toGoal = skill_QuickWalkGoalTime - (float)SimBattleStage.battleRoom.ElapsedTime;
        if (toGoal < 0)
        {
            toGoal = 0;
        }

        float toProgress = 1.0f - (toGoal / skill_QuickWalkMoveTime);
        skill_QuickWalkNowPos = Vector3.Lerp(skill_QuickWalkSrcPos, skill_QuickWalkDstPos, toProgress);

        NavMeshPlus.Plugin.GridCell cell = SimBattleStage.battleRoom.NavService.GetCell(skill_QuickWalkNowPos);
        // The dash effect spawns once per leg, when progress passes the random threshold.
        if (skill_QuickWalkEffectProgress < toProgress && skill_QuickWalkEffectProgress > 0)
        {
            skill_QuickWalkEffectProgress = -1;
            Skill_QuickWalkEffect(skill_QuickWalkNowPos, skill_QuickWalkDstPos);
        }

        // A missing cell, a cell weight of 255, or a height gap over 0.5 ends the leg at once. The
        // destination is cut back to the point reached on the previous call, and the leg is marked
        // as failed.
        if (cell == null || cell.weight == 255 || Math.Abs(cell.height - skill_QuickWalkNowPos.y) > 0.5f)
        {
            toGoal = 0;
            skill_QuickWalkFailMove = true;
            skill_QuickWalkDstPos = Vector3.Lerp(skill_QuickWalkSrcPos, skill_QuickWalkDstPos, skill_QuickWalkBeforeProgress);
        }

        // Completing the first leg adds an extra 0.25 wait; later legs can start on the next call.
        if (toGoal == 0)
        {
            float fff = 0;
            if (skill_QuickWalkFirst)
            {
                skill_QuickWalkFirst = false;
                fff = 0.25f;
            }
            skill_QuickWalkMoveWait = (float)SimBattleStage.battleRoom.ElapsedTime + fff;
            skill_QuickWalkNowPos = skill_QuickWalkDstPos;
            skill_QuickWalkMoveComplete = true;
        }
        skill_QuickWalkBeforeProgress = toProgress;
    }

    /// <summary>
    /// Spawns the dash effect up to 0.5 off the path on x and z, with a lifetime of 3, facing the
    /// destination.
    /// </summary>
    private void Skill_QuickWalkEffect(Vector3 _pos, Vector3 _tpos)
    {
        float ox = UnityEngine.Random.Range(-0.5f, 0.5f);
        float oz = UnityEngine.Random.Range(-0.5f, 0.5f);
        _pos.x += ox;
        _pos.z += oz;

        GameObject effect = InstantObjectManager.Make("Prefabs/Effects/eff_skill_quickwalk", _pos, 3f, null, 1f);
        if (effect != null)
        {
            effect.transform.LookAt(_tpos);

            Animator animator = effect.GetComponentInChildren<Animator>();
            // Random.Range(1, 5) with ints gives 1 to 4, which picks a clip from
            // "eff_skill_quickwalk_01" to "eff_skill_quickwalk_04".
            int r = UnityEngine.Random.Range(1, 5);
            animator.Play("eff_skill_quickwalk_0" + r);
        }
    }
}
