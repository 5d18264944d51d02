/*
 * Attached to a building, this component routes clicks to behaviour that depends on the current
 * scene, tutorial state and battle mode, runs the building's per-frame update, and handles rotate
 * buttons for defense towers. Press handlers only set flags; Update steps the direction every 100
 * ms and passes it to SetDirection, which applies it locally and, once both buttons are up after a
 * press, sends one rotation request to the server. Towers with a nonzero angle also sway back and
 * forth around their direction at random intervals.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

using Simulator;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;

[AddComponentMenu("TT/TerritoryObject")]
public class TerritoryObject : MonoBehaviour {

	private TBuildingObj baseObj = null;
	private BaseTable.NrBuildingInfo buildingInfo = null;
    private BattleUnit battleUnit = null;
    private BattleUnitViewer battleUnitViewer = null;
    /// <summary>
    /// Facing in degrees, kept within 0 to 360 by the stepping in Update.
    /// </summary>
    public float direction = 0;
    /// <summary>
    /// Sway amplitude; its sign flips on each swing and 0 turns swaying off.
    /// </summary>
    public float angle = 0;

    public bool updatePivot = true;
    /// <summary>
    /// Time.time of the last swing and the length of the current one; _start stays 0 until the
    /// first swing.
    /// </summary>
    private float _start;
    private float _interval;

    private bool isPressedLeft = false;
    private bool isPressedRight = false;

    private System.DateTime lastUpdated;
    /// <summary>
    /// Set by any rotate press and cleared when SetDirection sends its request, so a
    /// press-and-release yields a single packet.
    /// </summary>
    private bool pressRotate;

    public TBuildingObj BaseObj
    {
        get { return (baseObj); }
        set { baseObj = value; }
    }

    public BattleUnit Unit
    {
        get { return battleUnit; }
        set { battleUnit = value; }
    }

    public BattleUnitViewer UnitViewer
    {
        get { return (battleUnitViewer); }
        set { battleUnitViewer = value; }
    }

    // Use this for initialization
    void Start()
    {
        // The first swing waits 3 to 5 s from startup, while later swings use 3 to 3.5 s.
        _interval = UnityEngine.Random.Range(3.0f, 5.0f);
        lastUpdated = System.DateTime.Now;
    }

	void OnClick ()
	{
		// Both tutorial gates must allow picking buildings, otherwise the click is ignored.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnablePickBuilding == false)
		{
			return;
		}
		
		if (NrTSingleton<NpcGuide>.Instance.IsEnablePickBuilding == false)
		{
			return;
		}

		// During an unbeatable tutorial step only the target building kind can be clicked, and
		// clicking it advances the tutorial.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnbeatable == true)
		{
			if (baseObj.kind != NrTSingleton<QuestManager>.Instance.TutorialInfo.TargetBuildKind)
			{
				return;
			}
			
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
		}

		if (Scene.CurScene == Scene.Type.BATTLE || 
            NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
		{
			if (baseObj != null)
			{
				GmDebugDlg.CheckUnitLog(baseObj.ID);

				// Server-side objects outside observe mode are handled here and never reach
				// SelectPvPBuilding; client objects or observe mode fall through to the formation
				// check below.
				if (baseObj.clientObj == false && NrTSingleton<CUser>.Instance.IsObserveMode == false)
				{
					BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
					if (boxCollider == null)
					{
						return;
					}

					if (GameDef.IsNonTargetUnit(baseObj.kind))
						return;

					if (baseObj.objectState == TBaseObj.eObjState.Dead)
						return;
					
                    if (SimBattleStage.battleRoom != null && 
                        SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.BT_SINGLE)
					{
                        // In a running single battle the click sets the player's aggro on this
                        // building; before the battle starts it shows this building's head-up UI
                        // and the range of all units of the same kind instead.
                        if (SimBattleStage.battleRoom.IsBattleRun)
                        {
                            NrTSingleton<TAggro>.Instance.Aggro(baseObj, NrTSingleton<CUser>.Instance.UID);
                        }
                        else
                        {
                            baseObj.SelectMotion();
                            BattleRoomViewer.viewer.ShowHeadUpAllBuildingUI(false);
                            BattleRoomViewer.viewer.ShowRangeAllUnitUI(false);
                            baseObj.ShowHeadpUp(true, baseObj.level);
                            BattleRoomViewer.viewer.ShowRangeAllSameKindUnitUI(true, baseObj.kind);
                        }
					}
					return;
				}

                // In formation rooms, kinds on the quest select-limit list cannot be picked.
                if (SimBattleStage.battleRoom != null && 
                    SimBattleStage.battleRoom.Type == SimBattleRoom.eType.TYPE_FORMATION)
                {
                    for (int i = 0; i < NrTSingleton<QuestManager>.Instance.GetSelectLimitList().Count; i++)
                    {
                        if (baseObj.kind == NrTSingleton<QuestManager>.Instance.GetSelectLimitList()[i])
                            return;
                    }
                }

                baseObj.SelectPvPBuilding();
			}
		}
		else if (Scene.CurScene == Scene.Type.VISIT)
		{
			baseObj.SelectInVisit();
		}
        else if (Scene.CurScene == Scene.Type.PVP)
        {
            // A PvP click passes a chain of filters (collider present, alive, not soil or rock,
            // not one of the listed kinds, not a trap) before it becomes an aggro target.
            BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
            if (boxCollider == null)
            {
                return;
            }

            if (battleUnit.Dead)
                return;

            if (battleUnit.UnitType == GameDef.eUnitType.BUT_SOIL ||
                battleUnit.UnitType == GameDef.eUnitType.BUT_ROCK)
                return;

            if (battleUnit.Kind == 20 ||
                battleUnit.Kind == 27 ||
                battleUnit.Kind == 2001 ||
                battleUnit.Kind == 2002 ||
                battleUnit.Kind == 2003 ||
                battleUnit.Kind == 17)
                return;

            // Kind 3001 becomes clickable only after the battle has started.
            if (NrTSingleton<BattleRoom>.Instance.IsBattleStarted() == false &&
                battleUnit.Kind == 3001)
                return;

            if (battleUnit.Info.istrap > 0)
                return;

            // Resetting the previous target keeps player aggro on a single unit at a time.
            if (NrTSingleton<BattleRoom>.Instance.lastAggroUnit != null && NrTSingleton<BattleRoom>.Instance.lastAggroUnit != battleUnit)
            {
                NrTSingleton<BattleRoom>.Instance.lastAggroUnit.ResetAggro();
            }

            if (battleUnit.Dead == false && battleUnit.Kind != 20)
            {
                NrTSingleton<BattleRoom>.Instance.lastAggroUnit = battleUnit;
                battleUnit.AddAggro(40);
            }
        }
		else if (Scene.CurScene != Scene.Type.REPLAY)
		{
            // In the remaining scenes other than replay a click toggles the selection, except
            // while a temporary building is being placed.
            bool shouldReturn = false;

            if (NrTSingleton<CTerritory>.Instance.GetTempBuildling() != null)
            {
                shouldReturn = true;
            }

            if (shouldReturn == false)
            {
				if (baseObj.IsShowSelectBuild == true)
				{
					baseObj.CancelSelect();
				}
				else
				{
					baseObj.Select(true);
				}
            }
        }
	}

    void OnRelease()
	{
		baseObj.Release();
	}

    void Update()
    {
        if (baseObj == null)
            return;

        // Every building updates each frame; only defense towers continue to rotation and sway.
        baseObj.OnUpdate();

        if (GameDef.IsDefenseTower(baseObj.kind) == false)
            return;

        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds.
        long currentTimeStamp = System.DateTime.Now.Ticks / 10000;
        long lastTimeStamp = lastUpdated.Ticks / 10000;

        // Steps of 10 degrees every 100 ms turn a held button about 100 degrees per second; e.g.
        // 355 + 10 = 365 wraps to 5, and 5 - 10 = -5 wraps to 355.
        if (currentTimeStamp >= (lastTimeStamp + 100))
        {
            if (isPressedLeft)
            {
                direction += 10f;
                if (direction > 360f)
                    direction -= 360f;
            }
            if (isPressedRight)
            {
                direction -= 10f;
                if (direction < 0f)
                    direction += 360f;
            }
            lastUpdated = System.DateTime.Now;
            // Called on every step even with no button held, so a pending request goes out on the
            // first step after release.
            SetDirection(direction);
        }

        if (updatePivot)
        {
            if (angle == 0)
                return;

            if (Time.time < (_start + _interval))
                return;

            // Example: direction 90 and angle 15 give swing targets of 75, then 105, then 75, each
            // reached over the interval minus 0.1 s.
            angle = angle * -1;
            _start = Time.time;
            _interval = UnityEngine.Random.Range(3.0f, 3.5f);
            BaseObj.Rotate(this.direction + angle, _interval - 0.1f);
        }
    }

	/// <summary>
	/// The first lookup is cached; the info type comes from the battle room when one exists and is
	/// 0 otherwise.
	/// </summary>
	private BaseTable.NrBuildingInfo GetBuildingInfo()
	{
		BaseTable.NrBuildingInfoType _type = 0;
		
		if (SimBattleStage.battleRoom != null)
		{
			_type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		
		if (buildingInfo == null)
		{
			buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(baseObj.kind, _type);
		}
		
		return buildingInfo;
	}

    void OnPressRotateLeft(GameObject sender)
    {
        isPressedLeft = true;
        pressRotate = true;
    }

    void OnPressRotateRight(GameObject sender)
    {
        isPressedRight = true;
        pressRotate = true;
    }

    /// <summary>
    /// Releasing only clears the flag; the request is sent from the next 100 ms step through
    /// SetDirection.
    /// </summary>
    void OnReleaseRotateLeft(GameObject sender)
    {
        isPressedLeft = false;
    }

    void OnReleaseRotateRight(GameObject sender)
    {
        isPressedRight = false;
    }

    /// <summary>
    /// Leaves pressRotate alone, so a pending request is still sent on the next SetDirection.
    /// </summary>
    public void ReleaseRotate()
    {
        isPressedLeft = false;
        isPressedRight = false;
    }

    public void SetDirection(float _direction)
    {
        // The rounded value is stored before use so the local facing and the sent angle agree.
        direction = SyncData.Round3(_direction);
        if (Scene.CurScene == Scene.Type.TERRITORY)
        {
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(BaseObj.IDX);
            BaseObj.SetDirection(direction, false);

            // The stored subkind truncates the angle, e.g. 97.5 becomes 97.
            if (building != null)
                building.subkind = (int)direction;

            if (isPressedLeft == false && isPressedRight == false)
            {
                if (pressRotate == true)
                {
                    pressRotate = false;
                    // Sent only when both buttons are up and a press is pending, so holding a
                    // button sends nothing.
                    GS_BUILDING_ROTATE_SET_REQ Building_Rotate_Set_REQ = new GS_BUILDING_ROTATE_SET_REQ();
                    Building_Rotate_Set_REQ.BIDX = BaseObj.IDX;
                    Building_Rotate_Set_REQ.Angle = direction;
                    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILDING_ROTATE_SET_REQ, Building_Rotate_Set_REQ);
                }
            }
        }
        else if (Scene.CurScene == Scene.Type.QUEST_TERRITORY || Scene.CurScene == Scene.Type.QUEST_TUTORIAL)
        {
            // Quest territory and tutorial scenes update the building locally and send no packet.
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(baseObj.IDX);
            BaseObj.SetDirection(direction, false);

            if (building != null)
                building.subkind = (int)direction;
        }
        else if (Scene.CurScene == Scene.Type.QUEST_EDIT)
        {
            // The quest editor keeps its own building records, so it is looked up there instead.
            CTerritoryBuilding building = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(baseObj.IDX);
            BaseObj.SetDirection(direction, false);

            if (building != null)
                building.subkind = (int)direction;
        }
        else if (BattleRoomViewer.IsRTS == true)
        {
            BaseObj.SetDirection(direction, false);
            if (isPressedLeft == false && isPressedRight == false)
            {
                if (pressRotate == true)
                {
                    pressRotate = false;
                    GS_ATTACK_ANGLE_REQ atk_angle_req = new GS_ATTACK_ANGLE_REQ();
                    atk_angle_req.i32RoomID = SimBattleStage.battleRoom.RoomID;
                    atk_angle_req.i32BuildID = baseObj.ID;
                    atk_angle_req.fAngle = SyncData.Round3(direction);
                    // The angle is scheduled two frames ahead; in solo play the same frame and
                    // angle are queued into the local simulator so both apply together.
                    atk_angle_req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
                    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_REQ, atk_angle_req);

                    if (SimBattleStage.battleRoom.IsSoloPlay == true)
                    {
                        SimBattleStage.simulator.EnqueSyncMessage(
                            new SimMsgBattleAngle(SimBattleStage.simulator.curSimFrame + 2, (int)baseObj.ID, atk_angle_req.fAngle));
                    }
                }
            }
        }
    }
}
