/*
 * Scripted steps for quest and tutorial sequences, each a subclass of EventTriggerSystem.Action
 * that overrides Init, Execute, IsNext and sometimes OnActive and OnDeActive. Init does the
 * one-off setup: spawning a marker or effect, moving or locking the camera, opening a dialog, or
 * ending a unit's scripted behaviour. Execute returns true while the step's work is still pending
 * and false once it is done, and IsNext reports whether the following step may start. Several
 * timed steps record Time.realtimeSinceStartup in Init and compare the elapsed real time with a
 * configured duration. The mission and intro steps also do their closing UI work inside IsNext.
 */
using System;
using System.Collections.Generic;
using Simulator;
using UnityEngine;

/// <summary>
/// Points an arrow at a building and waits until the player selects that building. Kind and
/// Position are set in Init, and IsClick compares them with the current selection. When Auto is
/// false, the fixed X and Y give the map point. Otherwise the position comes from the player's
/// first battle building of that kind.
/// </summary>
public class Action_BuildingPointShowClick : EventTriggerSystem.Action
{
    /// <summary>
    /// Code looked up in the battle building table to get Kind. Kind is matched against the
    /// player's buildings only when Auto is set.
    /// </summary>
    public string BuildingCode = string.Empty;
    private string _ArrowPath = "Interface/tuto_arrow_object";
    public int X;
    public int Y;
    public bool Auto;

    private GameObject _Arrow;
    /// <summary>
    /// Building kind resolved from BuildingCode in Init. The Auto search compares each building's
    /// Kind with this value.
    /// </summary>
    private int Kind;
    /// <summary>
    /// World position of the arrow. X goes to x, Y to z, and height is fixed at 1. IsClick compares
    /// a selection with x and z only.
    /// </summary>
    private Vector3 Position = Vector3.zero;

    public Action_BuildingPointShowClick()
    {
    }

    /// <summary>
    /// Returns the arrow to InstantObjectManager and clears the reference, so a second call does
    /// nothing.
    /// </summary>
    public override void OnDeActive()
    {
        if (_Arrow != null)
        {
            InstantObjectManager.Remove(_ArrowPath, _Arrow);
            _Arrow = null;
        }
    }

    public override void Init()
    {
        // The lookup uses the BATTLE building table, whatever the battle type is.
        Kind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode,
            BaseTable.NrBuildingInfoType.BATTLE);
        // Reset first. In Auto mode, if no building matches Kind, the arrow stays at the origin.
        Position = Vector3.zero;
        if (!Auto)
        {
            Position.x = X;
            Position.z = Y;
            Position.y = 1f;
        }
        else
        {
            // The list belongs to the local user's battle player, found by UID, so only that
            // player's buildings are searched.
            var battlePlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            for (var i = 0; i < battlePlayer.GetBuildingList().Count; i++)
            {
                var battleUnit = battlePlayer.GetBuildingList()[i];
                // The first match wins and the loop breaks. With two buildings of the same kind,
                // the arrow goes to the one earlier in the list.
                if (battleUnit.Kind == Kind)
                {
                    Position.x = (float) battleUnit.Pos.x;
                    Position.z = (float) battleUnit.Pos.z;
                    Position.y = 1f;
                    break;
                }
            }
        }

        // Spawned markers are parented under a shared "@InstantObject" root. The root is created
        // on first use and kept across scene loads with DontDestroyOnLoad.
        var gameObject = GameObject.Find("@InstantObject");
        if (null == gameObject)
        {
            gameObject = new GameObject("@InstantObject");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }

        // Loads the arrow prefab without instantiating it, then makes a copy here. The copy is
        // what OnDeActive later hands back to InstantObjectManager.Remove.
        var original = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)",
            TsLoadRequest.LoadType.None);
        _Arrow = UnityEngine.Object.Instantiate(original) as GameObject;
        if (null != _Arrow)
        {
            _Arrow.transform.position = Position;
            // The arrow is scaled up 10x on every axis.
            _Arrow.transform.localScale = new Vector3(10f, 10f, 10f);
            _Arrow.transform.parent = gameObject.transform;
            _Arrow.SetActive(true);
            // The arrow is also handed to QuestManager's effect list.
            NrTSingleton<QuestManager>.Instance.AddEffectObj(_Arrow);
        }
    }

    /// <summary>
    /// Returns true until the matching building is selected, because IsClick is true while nothing
    /// matches.
    /// </summary>
    public override bool Execute()
    {
        return IsClick();
    }

    /// <summary>
    /// The inverse of Execute: true once the matching building has been selected.
    /// </summary>
    public override bool IsNext()
    {
        return IsClick() == false;
    }

    public override string GetComment()
    {
        return
            $"X:{X} Y:{Y} {BuildingCode} 건물에 포인트 UI를 클릭할 때까지 가르킨다.";
    }

    /// <summary>
    /// Returns false when the selected building sits on the arrow's position, and true in every
    /// other case, including when nothing is selected. The selection's coordinates are cut to int
    /// before the compare, so selection x 12.7 matches Position.x 12. The arrow is hidden, not
    /// removed, when a match is found.
    /// </summary>
    private bool IsClick()
    {
        var selectObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (selectObj != null)
            if ((int) selectObj.Pos.x == Position.x)
                if ((int) selectObj.Pos.z == Position.z)
                {
                    if (_Arrow != null)
                        _Arrow.SetActive(false);
                    return false;
                }
        return true;
    }
}

/// <summary>
/// Same as the base arrow step, but the following step waits until the base's ShowTime has passed,
/// using the inherited IsOverTime.
/// </summary>
public class Action_BuildingPointShowWait : Action_BuildingPointShow
{
    public override bool IsNext()
    {
        return IsOverTime();
    }

    public override string GetComment()
    {
        return
            $"{Building} 건물에 {ShowTime.ToString()}초간 포인트 UI 를 가르키며 기다린다.";
    }
}

/// <summary>
/// Adds a pitch rotation to the camera named "Main Camera" over PlayTime seconds, and holds the
/// sequence until that time has passed.
/// </summary>
public class Action_CameraDirection : EventTriggerSystem.Action
{
    /// <summary>
    /// Degrees added around the camera's x axis. Init clamps the value to the range -30 to 30, so
    /// 45 becomes 30.
    /// </summary>
    public float AddAngle_30;
    public float PlayTime;
    private float _StartTime;

    public Action_CameraDirection()
    {
    }

    public override void OnActive()
    {
    }

    public override void Init()
    {
        var gameObject = GameObject.Find("Main Camera");
        if (null != gameObject)
        {
            if (AddAngle_30 > 30f) AddAngle_30 = 30f;
            if (AddAngle_30 < -30f) AddAngle_30 = -30f;

            var vector = new Vector3(AddAngle_30, 0f, 0f);
            // iTween adds the rotation to the current one rather than setting an absolute angle.
            // Running this step twice with 20 degrees gives 40 in total.
            iTween.RotateAdd(gameObject, vector, PlayTime);
            // The timer is only started when the camera is found. If it isn't found, _StartTime
            // stays 0, so IsNext measures from startup and is true once that exceeds PlayTime.
            _StartTime = Time.realtimeSinceStartup;
        }
    }

    public override bool Execute()
    {
        return false;
    }

    /// <summary>
    /// True once the real time since Init reaches PlayTime. The tween runs on its own, so nothing
    /// here waits for it to finish.
    /// </summary>
    public override bool IsNext()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime) return true;
        return false;
    }

    public override string GetComment()
    {
        return string.Format(" {0}초 동안 카메라를 {1}도만큼 더 회전 시킨다", PlayTime, AddAngle_30);
    }
}

/// <summary>
/// Turns the camera lock on or off in Init. IsNext is always true, so the following step can start
/// right away.
/// </summary>
public class Action_CameraLock : EventTriggerSystem.Action
{
    public bool isCameraLock;

    public Action_CameraLock()
    {
    }

    public override void Init()
    {
        GlobalFunc.GetCamera().SetCameraLock(isCameraLock);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("카메라 잠금을 {0} 시킨다 ", isCameraLock);
    }
}

/// <summary>
/// Starts a camera move to map point X, Y over MoveTime seconds. IsNext is true at once, so the
/// sequence does not wait for the move to finish.
/// </summary>
public class Action_CameraMove : EventTriggerSystem.Action
{
    public int X;
    public int Y;
    public float MoveTime = 1f;

    public Action_CameraMove()
    {
    }

    public override void Init()
    {
        var camera = GlobalFunc.GetCamera();
        camera.MoveCamera(X, Y, MoveTime);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return
            $"카메라를 X:{X.ToString()} Y:{Y.ToString()}로 {MoveTime.ToString()}초에 움직인다.";
    }
}

/// <summary>
/// Shakes the main camera controller each time Execute is called, until ShakingTime seconds have
/// passed since Init.
/// </summary>
public class Action_CameraShake : EventTriggerSystem.Action
{
    public float ShakingAmount = 1f;
    public float ShakingTime = 2f;
    private float _StartTime;
    private MainCameraController MainCamController;

    public Action_CameraShake()
    {
    }

    public override void Init()
    {
        // Checks Camera.main first. If it has no MainCameraController, the first camera in
        // Camera.allCameras that has one is used.
        MainCamController = Camera.main.GetComponent<MainCameraController>();
        if (MainCamController == null)
            foreach (var camera in Camera.allCameras)
            {
                MainCamController = camera.GetComponent<MainCameraController>();
                if (MainCamController != null) break;
            }

        _StartTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        if (MainCamController != null)
        {
            // While less than ShakingTime has elapsed, each call applies a Shake of ShakingAmount
            // and returns true. After that, or with no controller, it returns false.
            if (Math.Abs(_StartTime - Time.realtimeSinceStartup) < ShakingTime)
            {
                MainCamController.Shake(ShakingAmount);
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Always true, so the following step may start while the shake is still running.
    /// </summary>
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return "Camera가 " + ShakingTime + "초 동안 " + ShakingAmount + "의 크기로 흔들린다.";
    }
}

/// <summary>
/// Zooms the main camera toward a target height, in steps that grow each call, until the height
/// reaches or passes the target.
/// </summary>
public class Action_CameraZoom : EventTriggerSystem.Action
{
    /// <summary>
    /// Target camera height. Init clamps it to the controller's HEIGHT_Min and HEIGHT_Max.
    /// </summary>
    public float InputHeight_25_110;
    /// <summary>
    /// Step size. It restarts at 0 in Init and eases toward ZOOM_SENS in Execute.
    /// </summary>
    private float Addsize;
    /// <summary>
    /// True when the camera starts above the target, meaning the height must go down. This is fixed
    /// in Init.
    /// </summary>
    private bool ZoomInCheck;
    private MainCameraController MainCamController;
    public float ZOOM_SENS = 1f;

    public Action_CameraZoom()
    {
    }

    public override void Init()
    {
        MainCamController = Camera.main.GetComponent<MainCameraController>();
        if (MainCamController == null)
            foreach (var camera in Camera.allCameras)
            {
                MainCamController = camera.GetComponent<MainCameraController>();
                if (MainCamController != null) break;
            }

        // The direction is chosen against the requested height before it is clamped below.
        if (MainCamController.Height > InputHeight_25_110)
            ZoomInCheck = true;
        else
            ZoomInCheck = false;

        if (InputHeight_25_110 > MainCamController.HEIGHT_Max)
            InputHeight_25_110 = MainCamController.HEIGHT_Max;
        else if (InputHeight_25_110 < MainCamController.HEIGHT_Min) InputHeight_25_110 = MainCamController.HEIGHT_Min;

        Addsize = 0f;
    }

    public override bool Execute()
    {
        if (MainCamController != null)
        {
            // The step moves a deltaTime fraction of the way to ZOOM_SENS. With ZOOM_SENS 1 and
            // deltaTime 0.02, the first two steps are 0.02 and about 0.0396, so the zoom starts
            // slowly.
            Addsize = Mathf.Lerp(Addsize, ZOOM_SENS, Time.deltaTime);
            // Zooming out adds the step until the height reaches the target. Zooming in subtracts
            // it until the height is at or below the target. Either way the method returns false
            // once the target is reached.
            if (ZoomInCheck == false)
            {
                if (MainCamController.Height >= InputHeight_25_110) return false;
                MainCamController.AddCamSize(Addsize);
            }
            else
            {
                if (MainCamController.Height <= InputHeight_25_110) return false;
                MainCamController.AddCamSize(-Addsize);
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Always true. The zoom keeps going through Execute regardless.
    /// </summary>
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("카메\u07B6��� {0}의치로 ZOOM 시킨다.", InputHeight_25_110);
    }
}

/// <summary>
/// Shows a localized system message of the given Type in Init. IsNext is true at once, so the
/// sequence does not wait out ShowTime.
/// </summary>
public class Action_ColorNotify : EventTriggerSystem.Action
{
    public GameDef.eSYSTEM_MESSAGE_TYPE Type;
    public string GroupKey = "Notify";

    public string TextKey = string.Empty;
    public float ShowTime = 3f;

    public Action_ColorNotify()
    {
    }

    public override void Init()
    {
        var text = ValtaNix.NTextManager.Instance.GetText(GroupKey, TextKey, string.Empty);
        // ShowTime is in seconds, but the message call takes milliseconds, so the default 3
        // becomes 3000.
        GlobalFunc.SetSystemMessage(text, Type, (long) (ShowTime * 1000f));
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}를 {1}초 동안 공지한다.", TextKey, ShowTime);
    }
}

/// <summary>
/// Spawns a prefab effect at a map point, with an optional sound attached. It completes straight
/// away.
/// </summary>
public class Action_CreateEffect : EventTriggerSystem.Action
{
    public float Angle;
    public string EffectName = string.Empty;
    public float LifeTime = 2f;
    public int PosX;
    public int PosY;
    public float ScaleX = 1f;
    public float ScaleY = 1f;
    public string Route = "Effects";
    public string SoundRoute = string.Empty;

    public Action_CreateEffect()
    {
    }

    public override void Init()
    {
        Vector3 pos;
        // Map X and Y become world x and z, and the effect sits at height 1.
        pos.x = PosX;
        pos.z = PosY;
        pos.y = 1f;

        Vector3 scale;
        // The x and y scale both come from ScaleX. Only z uses ScaleY.
        scale.x = ScaleX;
        scale.y = ScaleX;
        scale.z = ScaleY;

        // The prefab path is built as "Prefabs/" + Route + "/" + EffectName, so the default Route
        // gives "Prefabs/Effects/<name>".
        var gameObject = InstantObjectManager.Make("Prefabs/" + Route + "/" + EffectName, pos, LifeTime, null, scale,
            Angle);
        // Only effects with a negative LifeTime are passed to QuestManager.AddEffectObj.
        if (LifeTime < 0f) NrTSingleton<QuestManager>.Instance.AddEffectObj(gameObject);

        // The sound is played on the spawned object in OVERLAP mode, and only if SoundRoute is
        // non-empty.
        if (!string.IsNullOrEmpty(SoundRoute))
            AudioManager.Instance.PlaySFX(gameObject, SoundRoute, true, AudioManager.ePlayType.OVERLAP);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return
            $"X:{PosX}, Y:{PosY} 좌표에 {EffectName}이팩트를 {LifeTime}초간 출력한다";
    }
}

/// <summary>
/// Ends the scripted state of one description unit, or all of them. Each unit gets its general
/// skills, speed and AI back. In simulator integration mode a sync message is queued instead.
/// </summary>
public class Action_DescriptionEnd : EventTriggerSystem.Action
{
    public bool AllUnitEnd;
    /// <summary>
    /// Key into DescriptionUnitList. It is cast to short, so it must fit in the short range: the
    /// default 10000 does.
    /// </summary>
    public int DescriptionUnitID = 10000;
    private BattleUnit unit;
    private BaseTable.NrUnitInfo unitinfo;

    public Action_DescriptionEnd()
    {
    }

    public override void Init()
    {
        BaseTable.NrUnitInfoType type;
        // Picks which unit table row to read. ATTACK and any unlisted type use BAT_LVL, and
        // INTEGRATION uses BATTLE.
        switch (BattleRoomViewer.BattleType)
        {
            case SimBattleRoom.eBattleType.ATTACK:
                type = BaseTable.NrUnitInfoType.BAT_LVL;
                break;

            case SimBattleRoom.eBattleType.INTEGRATION:
                type = BaseTable.NrUnitInfoType.BATTLE;
                break;

            default:
                type = BaseTable.NrUnitInfoType.BAT_LVL;
                break;
        }

        if (GlobalFunc.IsSimulatorIntegration() == false)
        {
            if (AllUnitEnd == false)
            {
                var key = (short) DescriptionUnitID;
                unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key];
                // Clears the description flag, then gives the unit back what it needs to fight.
                unit.IsQuestDescriptionUnit = false;

                unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, type);
                // Summoned units get no general skills. Every other unit gets each of
                // GeneralSkill1 to 3 whose id is above 0.
                if (!unit.isSummonUnit)
                {
                    if (unitinfo.GeneralSkill1 > 0) unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill1));

                    if (unitinfo.GeneralSkill2 > 0) unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill2));

                    if (unitinfo.GeneralSkill3 > 0) unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill3));
                }

                // Speed is set from the unit's own MoveSpeed before the AI is created.
                unit.SetSpeed(unit.MoveSpeed);
                unit.CreateAI();

                // Removes the finished unit so a later call for the same id does not find it
                // again.
                NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Remove(key);
            }
            else
            {
                // In all-units mode the list is only read inside the loop. It is emptied with
                // Clear after the loop, because removing entries during foreach would break the
                // enumeration.
                foreach (var pair in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
                {
                    unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[pair.Key];
                    unit.IsQuestDescriptionUnit = false;

                    unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, type);
                    if (unit.isSummonUnit == false)
                    {
                        if (unitinfo.GeneralSkill1 > 0) unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill1));

                        if (unitinfo.GeneralSkill2 > 0) unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill2));

                        if (unitinfo.GeneralSkill3 > 0) unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill3));
                    }

                    unit.SetSpeed(unit.MoveSpeed);
                    unit.CreateAI();
                }

                NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Clear();
            }
        }
        else
        {
            // The message is stamped for two frames after the simulator's current frame and
            // carries the same id and all-units flag.
            var msg = new SimMsgDescriptionEnd(SimBattleStage.simulator.curSimFrame + 2, DescriptionUnitID,
                AllUnitEnd);
            SimBattleStage.simulator.EnqueSyncMessage(msg);
        }
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}번 유닛의 연출을 끝낸다", DescriptionUnitID.ToString());
    }
}

/// <summary>
/// Waits until a building has been extended to a given level. It does this by creating an
/// Event_ExtendBuildComplete and listening for its callback.
/// </summary>
public class Action_ExtendBuildCompleteWait : EventTriggerSystem.Action
{
    public int ExtendBuildingLevel;
    private Event_ExtendBuildComplete _Event;
    private bool _OnEvent;
    public string Building = string.Empty;

    public Action_ExtendBuildCompleteWait()
    {
    }

    public override void OnActive()
    {
        // Resets the flag that OnEvent sets, so the wait starts from false.
        _OnEvent = false;
    }

    public override void Init()
    {
        // The inner event is created with the same Building and level, then activated and
        // registered. OnEvent is then added as its callback.
        _Event = EventTriggerSystem.EventTriggerEditUtil.CreateItem(typeof(Event_ExtendBuildComplete)) as
            Event_ExtendBuildComplete;
        _Event.Building = Building;
        _Event.ExtendBuildingLevel = ExtendBuildingLevel;
        _Event.OnActive();
        _Event.RegisterEvent();
        _Event.RegEventFunc(OnEvent);
    }

    /// <summary>
    /// Once the callback has fired, this call cleans up the inner event, drops it and returns
    /// false. Until then it returns true.
    /// </summary>
    public override bool Execute()
    {
        if (IsNext())
        {
            if (_Event != null) _Event.CleanEvent();
            _Event = null;
            return false;
        }

        return true;
    }

    public override bool IsNext()
    {
        return _OnEvent;
    }

    public override string GetComment()
    {
        return
            $"{Building} 건물이 Lv.{ExtendBuildingLevel.ToString()} 증축 되길 기다린다.";
    }

    /// <summary>
    /// Callback from the inner event. It only sets the flag that IsNext returns.
    /// </summary>
    private void OnEvent()
    {
        _OnEvent = true;
    }
}

/// <summary>
/// Plays a timed quest intro. The usual attack dialog is closed and QuestBattleStartDlg is shown.
/// After PlayTime the attack dialog comes back.
/// </summary>
public class Action_IntroDescription : EventTriggerSystem.Action
{
    private QuestBattleStartDlg dlg;
    private float StartTime;
    private bool IsOpen;
    private bool IsPlayMission;
    private GameObject Gameobj_eff;
    /// <summary>
    /// Seconds from Init until the dialog opens with the offence and defence texts.
    /// </summary>
    private float OpenTime = 1.8f;
    /// <summary>
    /// Seconds from Init until the mission text plays.
    /// </summary>
    private float PlayMission = 3.8f;
    /// <summary>
    /// Seconds from Init until IsNext closes the intro and reopens the attack dialog.
    /// </summary>
    private float PlayTime = 5.8f;
    /// <summary>
    /// Text group for the dialog's lookups: "pvpquestbattle" for RTS campaign quests, otherwise
    /// "questbattle".
    /// </summary>
    private string text_group = string.Empty;
    public string text_offence = string.Empty;
    public string text_defence = string.Empty;
    public string text_mission = string.Empty;

    public Action_IntroDescription()
    {
    }

    public override void OnActive()
    {
    }

    public override void Init()
    {
        IsOpen = false;
        IsPlayMission = false;
        StartTime = Time.realtimeSinceStartup;
        dlg = UIFormManager.Instance.GetUIForm<QuestBattleStartDlg>(QuestBattleStartDlg.PREFABNAME,
            "UI Root (2D)", TsLoadRequest.LoadType.None);

        if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign())
            text_group = "pvpquestbattle";
        else
            text_group = "questbattle";

        //QuestBattleStart 연출시에 기존 팝업 닫음
        if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign())
            UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)",
                TsLoadRequest.LoadType.None).Close();
        else
            UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)",
                TsLoadRequest.LoadType.None).Close();
    }

    public override bool Execute()
    {
        // Each flag makes its step fire once, on the first call after its time. The open step
        // fills Gameobj_eff through ref, and IsNext destroys that object later.
        if (Math.Abs(StartTime - Time.realtimeSinceStartup) >= OpenTime && !IsOpen)
        {
            IsOpen = true;
            dlg.Open(text_group, text_offence, text_defence, ref Gameobj_eff);
        }

        if (Math.Abs(StartTime - Time.realtimeSinceStartup) >= PlayMission && !IsPlayMission)
        {
            IsPlayMission = true;
            dlg.PlayMission(text_group, text_mission);
        }

        // Calls IsNext, so the closing work runs from here too once PlayTime has passed.
        return !IsNext();
    }

    /// <summary>
    /// After 5.8 s this closes the intro dialog and destroys its effect. It then opens the PvP
    /// attack dialog for RTS campaign or tutorial quests, and the normal one otherwise. Init only
    /// checks for campaign when it decides which dialog to close.
    /// </summary>
    public override bool IsNext()
    {
        if (Math.Abs(StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.Close();
            UnityEngine.Object.DestroyImmediate(Gameobj_eff);

            if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign() ||
                NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial())
                UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)",
                    TsLoadRequest.LoadType.None).Open();
            else
                UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)",
                    TsLoadRequest.LoadType.None).Open();

            return true;
        }

        return false;
    }

    public override string GetComment()
    {
        return string.Format("퀘스트 입장 연출을 시작한다");
    }
}

/// <summary>
/// Shows a range marker at map point X, Y. Execute returns true until ShowTime seconds have passed,
/// while IsNext lets the following step start at once.
/// </summary>
public class Action_MapPointShow : EventTriggerSystem.Action
{
    public float X;
    public float Y;
    private GameObject _Arrow;

    /// <summary>
    /// Prefab path for the marker. OnDeActive passes the same path back to
    /// InstantObjectManager.Remove.
    /// </summary>
    private string _ArrowPath = "Interface/attack_range_large";
    private float _StartTime;
    public float ShowTime = 3f;

    public Action_MapPointShow()
    {
    }

    /// <summary>
    /// Removes the marker and clears the reference, so a second call does nothing.
    /// </summary>
    public override void OnDeActive()
    {
        if (_Arrow != null)
        {
            InstantObjectManager.Remove(_ArrowPath, _Arrow);
            _Arrow = null;
        }
    }

    public override void Init()
    {
        var position = Vector3.zero;
        position.x = X;
        position.z = Y;
        position.y = 1f;

        var gameObject = GameObject.Find("@InstantObject");
        if (null == gameObject)
        {
            gameObject = new GameObject("@InstantObject");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }

        var original = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)",
            TsLoadRequest.LoadType.None);
        _Arrow = UnityEngine.Object.Instantiate(original) as GameObject;
        if (null != _Arrow)
        {
            _Arrow.transform.position = position;
            _Arrow.transform.localScale = new Vector3(10f, 10f, 10f);
            _Arrow.transform.parent = gameObject.transform;
            _Arrow.SetActive(true);
        }

        // The timer starts after the marker is spawned, so ShowTime is measured from here.
        _StartTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        if (IsOverTime()) return false;
        return true;
    }

    public override string GetComment()
    {
        return string.Format("X:{0} Y:{1}에 {2} 초간 표시한다.", X.ToString(), Y.ToString(), ShowTime.ToString());
    }

    /// <summary>
    /// True at once. Action_MapPointShowWait overrides this to wait on IsOverTime.
    /// </summary>
    public override bool IsNext()
    {
        return true;
    }

    /// <summary>
    /// True once ShowTime seconds of real time have passed since Init. With ShowTime 3, it turns
    /// true on the first check at least 3 s in.
    /// </summary>
    protected bool IsOverTime()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= ShowTime) return true;
        return false;
    }
}

/// <summary>
/// Moves the camera to map point X, Y and shows a range marker there. Execute returns true until
/// Point_ShowTime has passed, while IsNext is true at once.
/// </summary>
public class Action_MapPointShowCameraMove : EventTriggerSystem.Action
{
    public float X;
    public float Y;
    private GameObject _Arrow;

    private string _ArrowPath = "Interface/attack_range_large";
    public float Camera_MoveTime = 1f;
    public float Point_ShowTime = 3f;
    private float _StartTime;

    public Action_MapPointShowCameraMove()
    {
    }

    public override void OnDeActive()
    {
        if (_Arrow != null)
        {
            InstantObjectManager.Remove(_ArrowPath, _Arrow);
            _Arrow = null;
        }
    }

    public override void Init()
    {
        var position = Vector3.zero;
        position.x = X;
        position.z = Y;
        position.y = 1f;

        var gameObject = GameObject.Find("@InstantObject");
        if (null == gameObject)
        {
            gameObject = new GameObject("@InstantObject");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }

        var original = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)",
            TsLoadRequest.LoadType.None);
        _Arrow = UnityEngine.Object.Instantiate(original) as GameObject;
        if (null != _Arrow)
        {
            _Arrow.transform.position = position;
            _Arrow.transform.localScale = new Vector3(10f, 10f, 10f);
            _Arrow.transform.parent = gameObject.transform;
            _Arrow.SetActive(true);
            NrTSingleton<QuestManager>.Instance.AddEffectObj(_Arrow);
        }

        // The timer starts in the same call as the camera move. Point_ShowTime is therefore
        // counted from Init, not from the end of the move: with a 1 s move and 3 s show, the
        // marker stays about 2 s after the move ends.
        _StartTime = Time.realtimeSinceStartup;

        // The two zero arguments are passed as they stand, and the move takes Camera_MoveTime
        // seconds.
        PublicMethod.CameraMoveToTerrainPos(X, Y, 0f, 0f, Camera_MoveTime);
    }

    public override bool Execute()
    {
        if (IsOverTime()) return false;
        return true;
    }

    public override string GetComment()
    {
        return
            string.Format("카메라를 X:{0} Y:{1}로 {2}초동안 이동시킨 뒤 포인트 UI를 {3}초간 표시한다.", X.ToString(),
                Y.ToString(), Camera_MoveTime, Point_ShowTime.ToString());
    }

    public override bool IsNext()
    {
        return true;
    }

    /// <summary>
    /// Same elapsed-time check as Action_MapPointShow, but against Point_ShowTime.
    /// </summary>
    protected bool IsOverTime()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= Point_ShowTime) return true;
        return false;
    }
}

/// <summary>
/// The map marker step, but the following step waits until ShowTime has passed.
/// </summary>
public class Action_MapPointShowWait : Action_MapPointShow
{
    public override string GetComment()
    {
        return
            string.Format("X:{0} Y:{1}에 {2} 초간 표시하며 기다린다.",
                X.ToString(), Y.ToString(), ShowTime.ToString());
    }

    public override bool IsNext()
    {
        return IsOverTime();
    }
}

/// <summary>
/// Mission step: destroy DestroyNumber buildings of one kind. Progress is shown on the attack
/// dialog, and a success effect plays when the count is met.
/// </summary>
public class Action_Mission_BuildingDestroy : EventTriggerSystem.Action
{
    public int DestroyNumber;
    public bool Info_Active;
    private int BuildKind;
    public string BuildCode = string.Empty;
    private Simulator.BattlePlayer player;
    private AttackMainDlg dlg;
    private BaseTable.NrBuildingInfo info;
    public string TextKey_Info = string.Empty;
    private string TextMsgInfo;
    private float _StartTime;
    private bool isComplete;
    private float PlayTime = 0.8f;

    public Action_Mission_BuildingDestroy()
    {
    }

    public override void OnActive()
    {
        // OnActive resolves everything Execute needs: the building kind, the battle player with id
        // -1, the dialog, the building info and the info text.
        BuildKind =
            NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(BuildCode, BaseTable.NrUnitInfoType.BAT_LVL);
        // Destroy counts are read from the player with id -1.
        player = SimBattleStage.battleRoom.GetPlayer(-1L);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)",
            TsLoadRequest.LoadType.None);
        info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(BuildKind, BaseTable.NrBuildingInfoType.BAT_LVL);

        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("Quest", TextKey_Info, string.Empty);
    }

    /// <summary>
    /// Shows the mission info text, set visible or hidden by Info_Active.
    /// </summary>
    public override void Init()
    {
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        string text;

        // Below target, the progress line is written as "<building name> <label> count/target",
        // for example "... 2/5", and the method returns true.
        if (player.GetBuildDestroyCount(BuildKind) < DestroyNumber)
        {
            isComplete = false;
            text = string.Format("{2} {3} {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, info.Name,
                ValtaNix.NTextManager.Instance.GetText("pvp", 270));
            dlg.set_mission_text(text);
            return true;
        }

        // Target met: the same line is written with the [00FF00] colour prefix and the success
        // effect is shown. Each call that reaches here restarts _StartTime.
        isComplete = true;
        _StartTime = Time.realtimeSinceStartup;

        text = string.Format("[00FF00]{2} {3} {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, info.Name,
            ValtaNix.NTextManager.Instance.GetText("pvp", 270));
        dlg.set_mission_text(text);
        dlg.Show_mission_success_eff();
        return false;
    }

    /// <summary>
    /// True once the mission is complete and 0.8 s have passed since the last completing Execute.
    /// It hides the mission text as it does so.
    /// </summary>
    public override bool IsNext()
    {
        if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }

        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0}건물을 {1}개 파괴하는 미션을 추가한다", BuildCode, DestroyNumber);
    }
}

/// <summary>
/// Mission step: reach a destruction percentage in the battle. Progress and success are shown on
/// the attack dialog, in the same way as the building-destroy mission.
/// </summary>
public class Action_Mission_DestroyPercent : EventTriggerSystem.Action
{
    public int DestroyPercent = 100;
    public bool Info_Active;
    private AttackMainDlg dlg;
    public string TextKey_Info = string.Empty;
    private string TextMsgInfo;
    private float _StartTime;
    private bool isComplete;
    private float PlayTime = 0.8f;

    public Action_Mission_DestroyPercent()
    {
    }

    public override void OnActive()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)",
            TsLoadRequest.LoadType.None);

        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("Quest", TextKey_Info, string.Empty);
    }

    public override void Init()
    {
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        var breakPercent = SimBattleStage.battleRoom.GetBreakPercent();

        string text;

        // Below target, the line reads "<label> percent/target". For example, 63 against 100 gives
        // "... 63/100", and the method returns true.
        if (breakPercent < DestroyPercent)
        {
            isComplete = false;
            text = string.Format("{2} {0}/{1}", breakPercent, DestroyPercent,
                ValtaNix.NTextManager.Instance.GetText("Interface", 72));
            dlg.set_mission_text(text);
            return true;
        }

        // Target reached: the line turns green, the success effect plays and the IsNext delay
        // starts again from this call.
        isComplete = true;
        _StartTime = Time.realtimeSinceStartup;
        text = string.Format("[00FF00]{2} {0}/{1}", breakPercent, DestroyPercent,
            ValtaNix.NTextManager.Instance.GetText("Interface", 72));
        dlg.set_mission_text(text);
        dlg.Show_mission_success_eff();
        return false;
    }

    /// <summary>
    /// Waits 0.8 s after completion, then hides the mission text and lets the sequence move on.
    /// </summary>
    public override bool IsNext()
    {
        if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }

        return false;
    }

    public override string GetComment()
    {
        return string.Format("파괴율 {0}% 달성미션", DestroyPercent);
    }
}

/// <summary>
/// Shows two narration text keys in the quest warning dialog for PlayTime seconds, then hides the
/// text.
/// </summary>
public class Action_Narration : EventTriggerSystem.Action
{
    public float PlayTime;
    private float _StartTime;
    public string TextKey = string.Empty;
    public string TextKey_2 = string.Empty;

    public Action_Narration()
    {
    }

    public override void OnActive()
    {
    }

    public override void Init()
    {
        var uiform = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New",
            "UI Root (2D)", TsLoadRequest.LoadType.None);
        uiform.set_text(TextKey, TextKey_2);

        _StartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// True until PlayTime has passed. Because it calls IsNext, the text is hidden from here once
    /// time is up.
    /// </summary>
    public override bool Execute()
    {
        return !IsNext();
    }

    /// <summary>
    /// Gets the same warning dialog again to hide its text when PlayTime has elapsed. Every call
    /// after that hides it again.
    /// </summary>
    public override bool IsNext()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            var uiform = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New",
                "UI Root (2D)", TsLoadRequest.LoadType.None);
            uiform.inactive_text();
            return true;
        }

        return false;
    }

    public override string GetComment()
    {
        return string.Format(" {0}, {1}를 {2}초 동안 자막을 출력 한다", TextKey, TextKey_2, PlayTime);
    }
}

/// <summary>
/// Opens the scroll notify dialog with a localized "Notify" text, then closes it after ShowTime
/// seconds.
/// </summary>
public class Action_NotifyWait : EventTriggerSystem.Action
{
    private float _StartTime;
    public string TextKey = string.Empty;
    public float ShowTime = 3f;

    public Action_NotifyWait()
    {
    }

    public override void Init()
    {
        _StartTime = Time.realtimeSinceStartup;
        var questScrollNotifyDlg = UIFormManager.Instance.OpenUIForm<QuestScrollNotifyDlg>(
            "QuestTalk_PrintUI_Notify2", TsLoadRequest.LoadType.None, "UI Root (2D)");
        // If the dialog fails to open, no message is set, but the timer still runs and IsNext
        // still tries to close it.
        if (null != questScrollNotifyDlg)
        {
            var text = ValtaNix.NTextManager.Instance.GetText("Notify", TextKey, string.Empty);
            questScrollNotifyDlg.SetMessage(text);
        }
    }

    public override bool Execute()
    {
        return !IsNext();
    }

    /// <summary>
    /// Once ShowTime has passed, this closes the notify dialog and returns true. Execute calls it
    /// too, so the close can come from either method.
    /// </summary>
    public override bool IsNext()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= ShowTime)
        {
            UIFormManager.Instance.CloseUIForm<QuestScrollNotifyDlg>(string.Empty);
            return true;
        }

        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0}를 {1}초 동안 공지한다.", TextKey, ShowTime);
    }
}
