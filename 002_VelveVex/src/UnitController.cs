/*
 * Attached to a unit, this component forwards NGUI-style input messages to assignable delegates
 * and runs the unit's per-frame update once Set has supplied it. For kind 1018 the rotate buttons
 * turn lastAngle by one degree per UpdateDirection call, the enemy best lined up with the new
 * angle is made to blink, and releasing a button sends the angle to the server and, in solo play,
 * to the local simulator. Sends are spaced at least 0.3 s apart; a release that comes too soon is
 * deferred and sent from Update.
 */
using System;
using UnityEngine;
using Simulator;
using PROTOCOL;
using PROTOCOL.GAME;

[RequireComponent(typeof(Rigidbody), typeof(CapsuleCollider))]
public class UnitController : MonoBehaviour
{
    /// <summary>
    /// Null until Set runs; Update does nothing while it is null.
    /// </summary>
    public TUnitObj obj;
	public NavGridAgent agent;
	public bool Jumping = false;
	/// <summary>
	/// Only used to draw gizmos; nothing is drawn while it is null.
	/// </summary>
	public Simulator.NavSimAgent dbga = null;
    /// <summary>
    /// Each delegate may stay null, in which case the matching input is ignored.
    /// </summary>
    public Action ClickEvent;
    public Action<bool> PressEvent;
    public Action PressCancelEvent;
    public Action<Vector3> DragEvent;
    public Action<string> PressSubEvent;
    private float lastUpdate;

    private bool isPressedLeft = false;
    private bool isPressedRight = false;
    /// <summary>
    /// Time of the last angle send; with pendingCatapultControl it spaces sends at least 0.3 s
    /// apart.
    /// </summary>
    private float lastCatapultControlTime;
    private bool pendingCatapultControl = false;

    /// <summary>
    /// Angle the target highlight was last computed for; -1 makes the first call compute it.
    /// </summary>
    private float checkAngle = -1;
    
    // ------------------------------------------------------
    // 이벤트 (Catapult 라던가...)
    // ------------------------------------------------------

	void Start ()
	{
    }

    void Awake()
    {
	}
	
	void OnClick()
	{
        if (ClickEvent != null)
        {
            ClickEvent();
        }
    }

	void OnPress(bool isPressed)
	{
        if (PressEvent != null)
        {
            PressEvent(isPressed);
        }
    }

    void OnPressSub(string name)
    {
        if (PressSubEvent != null)
        {
            PressSubEvent(name);
        }
    }
	
	void OnPressCancel()
	{
        if (PressCancelEvent != null)
        {
            PressCancelEvent();
        }
    }

	void OnDrag(Vector3 delta)
	{
        if (DragEvent != null)
        {
            DragEvent(delta);
        }
    }

    // ------------------------------------------------------
    // Unit 컨트롤
    // ------------------------------------------------------

	void Update ()
	{
        if (obj == null)
            return;

        obj.OnUpdate();

        // Sends a deferred angle once 0.3 s have passed since the previous send.
        if (pendingCatapultControl && lastCatapultControlTime + 0.3f <= Time.time)
        {
            CatapultControl();
        }

        if (lastUpdate + 0.1f < Time.time)
        {
            UpdateDirection();
        }        
    }

    public void Set(TUnitObj _obj)
    {
        this.obj = _obj;
		// The navigation agent is taken from the unit at assignment time.
		agent = _obj.GetAgent();
    }

	void OnDrawGizmos()
	{
		if(dbga == null)
		{
			return;
		}

		dbga.OnDrawGizmosSelected();
		dbga.OnDrawGizmos();
	}

    // ------------------------------------------------------
    // Catapult 컨트롤
    // ------------------------------------------------------

    void OnPressRotateLeft(GameObject sender)
    {
        // Press handlers only set flags; the turning itself happens in UpdateDirection.
        isPressedLeft = true;
    }

    void OnPressRotateRight(GameObject sender)
    {
        isPressedRight = true;
    }

    void OnReleaseRotateLeft(GameObject sender)
    {
        isPressedLeft = false;
        // Releasing sends the final angle, or defers it when the last send was under 0.3 s ago.
        CatapultControl();
    }

    void OnReleaseRotateRight(GameObject sender)
    {
        isPressedRight = false;
        CatapultControl();
    }

    void UpdateDirection()
    {
        // Only kind 1018 responds to the rotate buttons.
        if (obj.kind != 1018)
            return;

        // Left raises the angle and right lowers it; if both are held only left applies.
        if (isPressedLeft)
        {
            obj.lastAngle += 1;
            obj.SetDirection(obj.lastAngle, true);
            obj.SetFireDirection(obj.lastAngle);
        }
        else if (isPressedRight)
        {
            obj.lastAngle -= 1;
            obj.SetDirection(obj.lastAngle, true);
            obj.SetFireDirection(obj.lastAngle);
        }

        // The target search runs only when the angle has changed since the last search.
        if (checkAngle != obj.lastAngle)
        {
            UpdateBlinkObj(FindEnemyForCatapult(obj));
            checkAngle = obj.lastAngle;
        }

        // The wrap runs after the highlight, and jumps to the opposite bound: -1 becomes 360 and
        // 361 becomes 0.
        if (obj.lastAngle < 0)
        {
            obj.lastAngle = 360;
        }
        else if (obj.lastAngle > 360)
        {
            obj.lastAngle = 0;
        }
    }

    private void UpdateBlinkObj(short enemyId)
    {
        // -1 means no target, and the previous highlight then keeps blinking.
        if (enemyId == -1)
            return;

        TBaseObj newObj = BattleRoomViewer.viewer.GetUnit(enemyId).get_obj();
        if (newObj == null)
            return;

        // Stops the old target's blink before the new one starts, so one enemy blinks at a time.
        if (obj.prev_targetobj != null)
        {
            obj.prev_targetobj.Blink(false, 0f);
        }

        newObj.Blink(true, 1.3f, 10f);
        obj.prev_targetobj = newObj;
    }

    private void CatapultControl()
    {

        // Releases less than 0.3 s apart are deferred until 0.3 s have passed, so the latest
        // angle is still sent.
        if (lastCatapultControlTime + 0.3f > Time.time)
        {
            pendingCatapultControl = true;
            return;
        }

        pendingCatapultControl = false;
        lastCatapultControlTime = Time.time;

        // The unit keeps a truncated copy of the angle while the packet carries the rounded one.
        obj.subkind = (int)obj.lastAngle;

        GS_ATTACK_ANGLE_REQ req = new GS_ATTACK_ANGLE_REQ();
        req.i32RoomID = SimBattleStage.battleRoom.RoomID;
        req.i32BuildID = obj.ID;
        req.fAngle = SyncData.Round3(obj.lastAngle);

        if (SimBattleStage.battleRoom.IsSoloPlay == true)
        {
            // Outside solo play the frame field is not set here.
            req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        }
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_REQ, req);

        // Queueing the same angle for the same frame locally keeps the solo simulation in step
        // with what was sent.
        if (SimBattleStage.battleRoom.IsSoloPlay == true)
        {
            SimBattleStage.simulator.EnqueSyncMessage(
                new SimMsgBattleAngle(SimBattleStage.simulator.curSimFrame + 2, (int)obj.ID, req.fAngle));
        }

    }

    /// <summary>
    /// Returns the ID of the best enemy for the current angle, despite the name resultKind, or -1
    /// when the unit has no attack and move stats, is dead, has no map cell or has no priority
    /// table for the battle type.
    /// </summary>
    private short FindEnemyForCatapult(TUnitObj Catapultobj)
    {
        BattleUnit unit = SimBattleStage.battleRoom.GetUnit(Catapultobj.ID);
        short resultKind = -1;
        if (Catapultobj.unitInfo.AttackPower == 0 && Catapultobj.unitInfo.MoveSpeed == 0)
        {
            Debug.Log(string.Format("obj.AttackPower == 0 && obj.MoveSpeed == 0 kind = {0}", unit.Kind));
            return resultKind;
        }

        double maxPriority = double.MinValue;
        double maxPriority2 = double.MinValue;

        if (GameDef.IsTargetDead(unit))
            return -1;

        MapCell cell = unit.GetCurCell();

        if (cell == null)
        {
            return -1;
        }

        BaseTable.NrBattlePriorityInfo priorityInfo = null;

        if(BattleRoomViewer.IsRTS)
        {
            // The priority table is chosen by battle type: RTS when the viewer is in RTS mode,
            // multi otherwise.
            priorityInfo = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(unit.Kind,
                GameDef.GetBattleType(GameDef.eBattleType.BT_RTS));
        }
        else
        {
            priorityInfo = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(unit.Kind,
                GameDef.GetBattleType(GameDef.eBattleType.BT_MULTI));
        }

        if (priorityInfo == null)
        {
            return -1;
        }

        Vector3d _attackerPos = unit.CenterPos;
        Vector3d _targetPos = Vector3d.zero;

        System.Collections.Generic.List<Simulator.BattleUnit> unitDic = SimBattleStage.battleRoom.GetEnemyUnitList(unit.TeamID);
        for (int index = 0; index < unitDic.Count; index++)
        {
            Simulator.BattleUnit targetUnit = unitDic[index];

            if (targetUnit == null || targetUnit.createFinish == false)
                continue;

            if (targetUnit.TeamID == unit.TeamID)
                continue;

            if (targetUnit.Dead || targetUnit.createFinish == false)
                continue;

            if (targetUnit.UnitType == GameDef.eUnitType.BUT_SOIL ||
                targetUnit.UnitType == GameDef.eUnitType.BUT_ROCK)
                continue;

            // Non-target kinds are skipped unless they are resource objects.
            if (GameDef.IsNonTargetUnit(targetUnit.Kind) && !GameDef.IsResourceObject(targetUnit.Kind))
                continue;

            if (!unit.CanAttackMoveType(targetUnit))
                continue;

            if (targetUnit.Info.istrap > 0)
                continue;

            if (targetUnit.Kind == 1023 || targetUnit.Kind == 1053)
                continue;

            if (targetUnit.Kind == 17)
                continue;

            _targetPos = targetUnit.CenterPos;
            // Despite its name this holds the distance to the target, used in the score below.
            maxPriority2 = Vector3d.Distance(_attackerPos, _targetPos);

            int priority = 1000;

            if (priorityInfo != null)
            {
                priority = priorityInfo.GetPriority(targetUnit.Kind);
                // A negative priority excludes that kind entirely.
                if (priority < 0)
                    continue;
            }

            if (!unit.CheckAttackRange(targetUnit) || !unit.CheckAttackAngle(targetUnit))
            {
                continue;
            }

            if (Catapultobj.lastAngle >= 0)
            {
                float attackAngle = 5f;

                // Town-type targets must lie on the line from the catapult's centre to its end
                // position; defense towers other than kind 999 get a tolerance of 1 instead of 0.
                if (targetUnit.UnitType == GameDef.eUnitType.BUT_TOWN)
                {
                    Vector2d _centerCatapult;
                    _centerCatapult.x = Catapultobj.CenterPos.x;
                    _centerCatapult.y = Catapultobj.CenterPos.z;

                    Vector2d _endPos;
                    _endPos.x = Catapultobj.GetEndPos().x;
                    _endPos.y = Catapultobj.GetEndPos().z;

                    if (targetUnit.IsInLine(_centerCatapult, _endPos, 0d) == false)
                    {
                        if (GameDef.IsDefenseTower(targetUnit.Kind) && targetUnit.Kind != 999)
                        {
                            if (targetUnit.IsInLine(_centerCatapult, _endPos, 1d) == false)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    TBaseObj targetObj = BattleRoomViewer.viewer.GetUnit(targetUnit.ID).get_obj();
                    if (targetObj == null)
                        continue;

                    // Other targets must be within 5 degrees of where the catapult faces.
                    if (Mathf.Abs(Catapultobj.GetAngle(targetObj)) > attackAngle)
                    {
                        continue;
                    }
                }
            }

            // AttackAngle is the full cone, so 60 allows up to 30 degrees either side.
            if (unit.Info.AttackAngle > 0 &&
                System.Math.Abs(unit.GetAngle(targetUnit)) > (unit.Info.AttackAngle / 2))
            {
                continue;
            }

            // Score is priority minus ten times distance: priority 500 at distance 12 scores 380
            // and beats priority 400 at distance 3, which scores 370.
            float tempPriority = (float)priority - ((float)maxPriority2 * 10.0f);

            // Strictly greater, so on a tie the earlier unit in the list is kept.
            if (tempPriority > maxPriority)
            {
                maxPriority = tempPriority;
                resultKind = targetUnit.ID;
            }
        }

        return resultKind;
    }
}
