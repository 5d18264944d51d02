/*
 * Implements Simulator.ISimBattleViewer as one shared instance and turns battle callbacks into
 * client-side work: effects, system messages, audio, camera moves, PvP dialog updates, usemap UI,
 * and result or sync packets sent to the game server. Most per-player callbacks compare the given
 * uid with the local CUser so each client reacts only to its own events, and a uid of -1 usually
 * means every client. Result and sync builders read the shared SimBattleStage.battleRoom and fill
 * packets in the same order: loot, destroy rate, winner flag, time, hash, supply loot, selected
 * general units, then sentinel result slots. The instance's state is small: the cached attack
 * dialog, the latest weather effect, revealer objects per uid, usemap arrow markers, and debug
 * performance buffers. DbgInitPerformance has to run before DbgCheckPerformance,
 * DbgSavePerformance and DbgEndPerformance, because it allocates the per-sample arrays they index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static AC;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;
using BaseTable;
using EventTriggerSystem;
using Teldetec.Framework.Stage;

public class BattleViewer : Simulator.ISimBattleViewer
{
    /// <summary>
    /// Number of summary periods the DbgRec* arrays can hold. DbgSavePerformance writes slot
    /// DbgSaveCnt and then increments it, so at most three periods can be saved per run.
    /// </summary>
    const int DbgSaveMAX = 3;
    /// <summary>
    /// Per-period summaries written by DbgSavePerformance: mean FPS, GC count at the period's last
    /// sample, mean mono heap growth per sample, mean mono heap size and mean app memory. Each slot
    /// is built with += and then divided by the period's sample count.
    /// </summary>
    float[] DbgRecFPS = new float[DbgSaveMAX];
    float[] DbgRecCallGC = new float[DbgSaveMAX];
    long[] DbgRecGCS = new long[DbgSaveMAX];
    long[] DbgRecMonoMem = new long[DbgSaveMAX];
    long[] DbgRecMem = new long[DbgSaveMAX];

    /// <summary>
    /// Per-period mean squared deviation (variance) of the same samples. DbgSavePerformance
    /// computes it in a second pass, using the means already stored in the DbgRec* arrays.
    /// </summary>
    float[] DbgRec2FPS = new float[DbgSaveMAX];
    long[] DbgRec2GCS = new long[DbgSaveMAX];
    long[] DbgRec2MonoMem = new long[DbgSaveMAX];
    long[] DbgRec2Mem = new long[DbgSaveMAX];

    /// <summary>
    /// Backing field for the attackMainPvpDlg property. It stays null until the property is first
    /// read.
    /// </summary>
    private AttackMainPvPDlg _attackMainPvpDlg = null;
    /// <summary>
    /// Per-period FPS extremes and unit/building statistics. Averages use integer division of the
    /// period sums by the sample count, so a unit sum of 1234 over 100 samples is stored as 12.
    /// </summary>
    float[] DbgRecMinFps = new float[DbgSaveMAX];
    float[] DbgRecMaxFps = new float[DbgSaveMAX];
    int[] DbgRecUnitAver = new int[DbgSaveMAX];
    int[] DbgRecUnitMax = new int[DbgSaveMAX];
    int[] DbgRecBuildingAver = new int[DbgSaveMAX];
    int[] DbgRecBuildingMax = new int[DbgSaveMAX];


    /// <summary>
    /// One timestamped performance event. Only "Min" records are created, by DbgCheckPerformance,
    /// each time a new lowest FPS is seen after the warm-up samples.
    /// </summary>
    public struct DbgPerformanceRecord
    {
        public DbgPerformanceRecord(string type, float time, float value)
        {
            this.type = type;
            this.time = time;
            this.value = value;
        }
        public string type;
        public float time;
        public float value;
    }
    /// <summary>
    /// Stays null until DbgInitPerformance creates a fresh list. DbgCheckPerformance appends to it,
    /// so a check before init would fail on this list.
    /// </summary>
    public List<DbgPerformanceRecord> DbgPerformanceRecordList = null;

    /// <summary>
    /// Count of DbgCheckPerformance calls since init. It also indexes the DbgFrame* arrays, which
    /// DbgInitPerformance sizes to maxCnt + 1 entries.
    /// </summary>
    int DbgCallCheckCnt = 0;
    float[] DbgFrameFPS;
    float[] DbgFrameCallGC;
    long[] DbgFrameGCS;
    long[] DbgFrameMonoMem;
    long[] DbgFrameMem;

    
    /// <summary>
    /// Running FPS extremes for the current period. They are reset to 100000 and -100000 so the
    /// first qualifying sample replaces both.
    /// </summary>
    float DbgMinFps = 0f;
    float DbgMaxFps = 0f;
    /// <summary>
    /// Running peak and sum of unit and building counts for the current period. DbgSavePerformance
    /// copies them out and then zeroes them.
    /// </summary>
    int DbgUnitMax = 0;
    int DbgBuildingMax = 0;
    int DbgUnitSum = 0;
    int DbgBuildingSum = 0;

    /// <summary>
    /// beforeMonoMemory holds the mono heap size from the previous sample and is used to compute
    /// growth per sample. lastCheckAppMemory is refreshed only every 200 samples and reused for the
    /// samples in between.
    /// </summary>
    long beforeMonoMemory = 0;
    long lastCheckAppMemory = 0;
    /// <summary>
    /// DbgSaveCnt is the next summary slot to fill. DbgLastSaveCnt is the first sample index of the
    /// current period, which is also where the previous save stopped.
    /// </summary>
    int DbgSaveCnt = 0;
    int DbgLastSaveCnt = 0;

    /// <summary>
    /// Revealer objects grouped by the uid that created them. MakeMapRevealer appends to a uid's
    /// list and creates the list on first use. RemoveMapRevealer removes entries that have become
    /// null.
    /// </summary>
    Dictionary<long, List<GameObject>> revealerList = new Dictionary<long, List<GameObject>>();
    /// <summary>
    /// Arrow markers keyed by a string built from the integer x and z of their position. Showing
    /// the same point again reuses and repositions the existing marker instead of creating a new
    /// one.
    /// </summary>
    Dictionary<string, GameObject> usemap_showPointDic = new Dictionary<string, GameObject>();

    /// <summary>
    /// Private constructor, so the static bviewer field is the only instance.
    /// </summary>
    BattleViewer()
    {
    }

    /// <summary>
    /// Created once when the type initializes. Creator returns this same object on every call, so
    /// every field below keeps its value from one battle to the next unless something resets it.
    /// </summary>
    private static Simulator.ISimBattleViewer bviewer = new BattleViewer();
    public static Simulator.ISimBattleViewer Creator()
    {
        return bviewer;
    }

    /// <summary>
    /// Looks up the "AttackMain_PVP11" form under "UI Root (2D)" on first read and caches it. Once
    /// the cached value is non-null it is returned without another lookup. Any null check written
    /// as attackMainPvpDlg != null therefore also triggers that first lookup.
    /// </summary>
    private AttackMainPvPDlg attackMainPvpDlg
    {
        get
        {
            if (_attackMainPvpDlg == null)
                _attackMainPvpDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
            return _attackMainPvpDlg;
        }
    }

    /// <summary>
    /// Copies the local player's team from the battle room into CUser.TeamID, narrowed to a byte.
    /// SetSystemNotifyMessageTeam and the SetSystemMessageForTeam methods compare against this
    /// stored value, so team-filtered messages depend on this having run first.
    /// </summary>
    public void StartBattle()
    {
        if (NrTSingleton<CUser>.Instance != null)
        {
            Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);


            if(user != null)
            {
                NrTSingleton<CUser>.Instance.TeamID = (byte)user.teamID;
            }
        }
    }

    public void BuildDropFail(Vector3d position)
    {
        // Converts the simulator vector to a Unity vector and ends the drop at that position
        // through UnitDrop.
        UnitDrop.Instance.BuildDropEnd(position.unityVector3);
    }

    public void MakeInstantObject(string prefName, Vector3d position, float scale, float time)
    {
        // Fire-and-forget world effect with no parent. The effect's lifetime is the time argument.
        InstantObjectManager.Make(prefName, position.unityVector3, time, null, scale );
    }
    /// <summary>
    /// Spawns an effect at _makePos and turns it to face along the direction from _centerPos to
    /// _LookPos, measured from the spawn point and kept level.
    /// </summary>
    public void MakeInstantObject(string prefName, Vector3d _makePos, Vector3d _centerPos, Vector3d _LookPos, float scale, float time)
    {
        GameObject inst = null;
        Vector3 makePos = _makePos.unityVector3;
        Vector3 nowPos = _centerPos.unityVector3;
        Vector3 lookPos = _LookPos.unityVector3;

        inst = InstantObjectManager.Make(prefName, makePos, time, inst, scale);

        if (inst != null)
        {
            float mP_Y = makePos.y;

            // Moves the look direction so it starts at the spawn point. With make (10,0,10),
            // centre (0,0,0) and look (1,5,0), the result is (11,5,10); the next step flattens its
            // y to 0, so the effect turns only around the vertical axis.
            lookPos = makePos + (lookPos - nowPos);
            lookPos.y = mP_Y;
 
            inst.transform.LookAt(lookPos);
        }
    }

    public void MakeInstantObjectForEndPlay(string prefName, Vector3d _position, float scale, float time, float endTime, short id)
    {
        Vector3 position = _position.unityVector3;
        GameObject parent = null;

        // A non-negative id attaches the effect to that unit's base object. A negative id, a
        // missing unit or a unit with no obj leaves parent null, and the effect is placed in world
        // space.
        if (id >= 0)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit((short)id);
            if (unit != null && unit.obj != null)
                parent = unit.obj.baseGO;
        }

        // MakeWideMagic takes both a lifetime and an end-play time. The caller gets nothing back,
        // so this effect cannot be removed individually later.
        InstantObjectManager.MakeWideMagic(prefName, position, time, endTime, parent, scale);
    }

    /// <summary>
    /// Same parenting rule as MakeInstantObjectForEndPlay, followed by a yaw turn of direction
    /// degrees around world up.
    /// </summary>
    public void MakeInstantObjectForEndPlayDirection(string prefName, Vector3d _position, float scale, float time, float endTime, float direction, short id)
    {
        Vector3 position = _position.unityVector3;
        GameObject parent = null;

        if (id >= 0)
        {
            BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit((short)id);
            if (unit != null && unit.obj != null)
                parent = unit.obj.baseGO;
        }
        GameObject go = InstantObjectManager.MakeWideMagic(prefName, position, time, endTime, parent, scale);
        // A missing prefab is logged with its name and the rotation is skipped.
        if (go == null)
        {
            MPLOG.LogError(string.Format("[MakeInstantObjectForEndPlayDirection] {0} 이펙트가 없습니다. ",prefName));
            return;
        }
        // The turn is applied after parenting and spawn, so it adds to whatever rotation the
        // instance already has.
        go.transform.Rotate(Vector3.up, direction);
    }

    public void MakeInstantObjectForEndPlayForce(string prefName, Vector3d _position, float scale, float time, float endTime)
    {
        Vector3 position = _position.unityVector3;
        InstantObjectManager.MakeForce(prefName, position, time, endTime, null, scale);
    }

    /// <summary>
    /// Only the owning client shows this. It spawns the effect at the origin, puts it on the GUI
    /// layer, and then either places it at (posX, posY) under the attack dialog or parents it to
    /// the UI transform named by uiPath.
    /// </summary>
    public void MakeInstantObjectForUI(string prefName, string uiPath, long uid, float time, float endTime, float scale, float direction, float posX, float posY, bool usePos)
    {
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
            return;

        GameObject go = InstantObjectManager.MakeForce(prefName, Vector3.zero, time, endTime, null, scale);
        if (go == null)
        {
            MPLOG.LogError(string.Format("[MakeInstantObjectForUI] {0} 이펙트가 없습니다. ", prefName));
            return;
        }
        int layer = LayerMask.NameToLayer("D05_GUI");
        // Moves the effect and every child to the D05_GUI layer before reparenting, so the whole
        // hierarchy ends up on that layer.
        NkUtil.SetAllChildLayer(go, layer);
        // With usePos the coordinates are local to the attack dialog. Reading attackMainPvpDlg
        // here can trigger its first lookup.
        if (usePos)
        {
            go.transform.parent = attackMainPvpDlg.transform;
            go.transform.localPosition = new Vector3(posX, posY, 0);
        }
        else
        {
            Transform parentUi = null;
            // uiPath is slash-separated. The first token names a form for FindUIForm, and each
            // later token moves one direct child level down. "FormA/Panel/Slot" resolves FormA,
            // then its child Panel, then Panel's child Slot.
            string[] tokens = uiPath.Split('/');
            if (tokens != null)
            {
                UIForm form = UIFormManager.Instance.FindUIForm(tokens[0]);
                parentUi = form.transform;
                for (int i = 1; i < tokens.Length; i++)
                {
                    parentUi = NkUtil.GetChildNoRecursive(parentUi, tokens[i]);
                }
            }
            // If a child name is not found, parentUi ends as whatever GetChildNoRecursive returned
            // for that step, and the effect is parented to that.
            go.transform.parent = parentUi;
        }
        // The yaw turn comes last, after parenting.
        go.transform.Rotate(Vector3.up, direction);
    }

    public void RemoveInstantObject(string prefName, float x, float y, float width, float height)
    {
        // Passes the prefab name and a rectangle (x, y, width, height) to InstantObjectManager,
        // which does the selection.
        InstantObjectManager.Remove(prefName, x, y, width, height);
    }

    /// <summary>
    /// Owner-only counterpart of MakeInstantObjectForUI. The UI instance is found by name under the
    /// attack dialog rather than by a stored reference.
    /// </summary>
    public void RemoveInstantObjectForUI(string prefName, long uid)
    {
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
            return;

        // Builds a lowercase fragment of the child's name by dropping the known folder prefixes.
        // "Prefabs/Effects/Glow" becomes "glow". The search then finds the first dialog child
        // whose lowercased name contains that fragment.
        string pref = prefName.ToLower();

        pref = pref.Replace("prefabs/effects/", string.Empty);
        pref = pref.Replace("interface/", string.Empty);
        Transform obj = NkUtil.GetChildContainsToLower(attackMainPvpDlg.transform, pref);
        if (obj != null)
        {
            // Removal is by prefab name plus the specific instance found. Nothing is removed when
            // no child matches.
            InstantObjectManager.Remove(prefName, obj.gameObject);
        }
    }

    /// <summary>
    /// Holds only the most recent weather effect. A second MakeWeatherEffect overwrites the
    /// reference, so RemoveWeatherEffect acts only on the newest one.
    /// </summary>
    GameObject weatherEffect = null;
    public void MakeWeatherEffect(string prefName, Vector3d _position, float scale, float time, float endTime)
    {
        Vector3 position = _position.unityVector3;

        // Created with MakeForce and no parent, at the given position and scale.
        weatherEffect = InstantObjectManager.MakeForce(prefName, position, time, endTime, null, scale);
    }

    public void RemoveWeatherEffect(float endTime)
    {
        if (weatherEffect != null)
        {
            // Ends the effect by playing its "end" state over endTime instead of destroying it at
            // once. The field keeps the reference afterwards.
            InstantObjectManager.RemoveEndPlay(weatherEffect, "end", endTime);
        }
    }


    public void SetSystemNotifyMessageTeam(int notifyKey, string paramMain, string paramSub, int teamID)
    {
        // Both sides are compared as bytes, matching how StartBattle stored the team. Team 257
        // would therefore match a stored team of 1.
        if ((byte)teamID == NrTSingleton<CUser>.Instance.TeamID)
            GlobalFunc.SetSystemMessage(notifyKey, paramMain, paramSub);
    }

    public void SetSystemNotifyMessage(int notifyKey, string paramMain, string paramSub, long uid)
    {
        // A uid of -1 shows the notification on every client. Any other uid shows it only to its
        // owner.
        if (uid == -1)
            GlobalFunc.SetSystemMessage(notifyKey, paramMain, paramSub);
        else
        {
            if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
                GlobalFunc.SetSystemMessage(notifyKey, paramMain, paramSub);
        }
    }

    public void SetSystemMessage(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, long id = -1)
    {
        // Same -1 rule as SetSystemNotifyMessage, but for literal text with a type and display
        // time.
        if (id == -1)
            GlobalFunc.SetSystemMessage(msg, type, time);
        else
        {
            if (NrTSingleton<CUser>.Instance.IsOwnerUserID(id))
                GlobalFunc.SetSystemMessage(msg, type, time);
        }
    }

    public void SetSystemMessageForTeam(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID)
    {
        // Returns without doing anything when there is no local user, for example on a viewer that
        // has no CUser.
        if (NrTSingleton<CUser>.Instance == null)
            return;

        // Compares the int team with the byte CUser.TeamID set in StartBattle.
        if (teamID == NrTSingleton<CUser>.Instance.TeamID)
            GlobalFunc.SetSystemMessage(msg, type, time);
    }

    public void SetSystemMessageForTeamUseParser(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID, string parsStr, string changeStr)
    {
        if (NrTSingleton<CUser>.Instance == null)
            return;

        if (teamID == NrTSingleton<CUser>.Instance.TeamID)
        {
            string resultMsg = string.Empty;
            // Fills resultMsg from msg with the placeholder parsStr replaced by changeStr before
            // showing it. Other clients get nothing.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultMsg, msg, parsStr, changeStr);
            GlobalFunc.SetSystemMessage(resultMsg, type, time);
        }
    }

    public void SendEndSim(int endFrame, int messageCnt)
    {
        // Reports the simulation frame the battle ended on and the message count to the server.
        PROTOCOL.GAME.GS_BATTLE_ENDSIM_REQ req = new GS_BATTLE_ENDSIM_REQ();
        req.SimFrame = endFrame;
        req.MsgCount = messageCnt;

        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BATTLE_ENDSIM_REQ, req);
    }

    // 약탈결과서버에 전송
    public void SendResultNormalBattle(Simulator.BattlePlayer defenseplayer, float EndTimeElapsed)
    {
        // In simulator battles, the battle must still be running and the unit drop must have
        // happened. If either check fails, no result is sent: quest flags are cleared, the quest
        // is completed locally, and the client moves to TerritoryStage.
        bool isError = false;

        if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
        {
            if (!SimBattleStage.battleRoom.IsBattleRun)
            {
                NDebug.LogError("SimBattleStage.battleRoom.IsBattleRun == false");
                isError = true;
            }
            if (!SimBattleStage.battleRoom.GetUnitDrop())
            {
                NDebug.LogError("false == BattleRoom.Instance.IsDropUnit && BattleRoom.Instance.IsBattleStarted() == false");
                isError = true;
            }
        }
        if (isError)
        {
            NrTSingleton<BattleRoom>.Instance.IsQuest = false;
            // 레벨 및 기타 수치 갱신(로비로 이동하는 것은 "공격대기" 창에서)
            BattleRoomViewer.IsQuest = false;
            NrTSingleton<QuestManager>.Instance.Completed();
            StageSystem.ReserveMoveStage(new TerritoryStage());
            return;
        }

        // Plunder result packet. The fields are filled in a fixed order, and each falls back to
        // its default when the local player is missing.
        GS_PLUNDER_RESULT_SET_REQ req = new GS_PLUNDER_RESULT_SET_REQ();

        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (user != null)
            req.AddRice = user.LootAmount;


        // Destruction rate from the battle room. A positive GlobalFunc.DbgPlunderValue replaces
        // it, so debug runs can force a chosen rate.
        int destroyPercent = SimBattleStage.battleRoom.GetBreakPercent();

        if (GlobalFunc.DbgPlunderValue > 0)
        {
            destroyPercent = GlobalFunc.DbgPlunderValue;
        }

        if (user != null)
            req.AddRice = user.LootAmount;
        req.AddTree = 0; // 서버에서 던전관련 계산할때 사용 입니다.
        req.AddStone = 0; // 서버에서 던전관련 계산할때 사용 입니다.
        // BreakPoint is set only when the local player exists and is looked up by that player's
        // team.
        if (user != null)
            req.BreakPoint = SimBattleStage.battleRoom.GetBreakPoint(user.teamID);
        req.DestroyPercent = destroyPercent;
        // The server's winner flag is derived from the rate alone: 49 gives 0 and 50 gives 1.
        req.IsWinner = req.DestroyPercent >= 50? (byte)1 : (byte)0;
        req.EndTimeElapsed = EndTimeElapsed;
        // Sends the last simulator hash value. It is also logged as SEND_HASH below.
        req.i64FrameSync = SimBattleStage.battleRoom.GetSimulatorHashValueLast();

        bool isAnnulFlag = false;
        int simMinute = 0, simSec = 0, simMilliSec = 0,simAllSec = 0;
        // The annul flag is set only when ConvertTime returns zero minute, second and millisecond
        // parts, the total seconds are at most 10, and nothing was destroyed. Every other case
        // sends 0.
        PublicMethod.ConvertTime(((int)EndTimeElapsed), ref simMinute, ref simSec, ref simMilliSec, ref simAllSec);
        if (simMinute == 0 && simSec == 0 && simMilliSec == 0)
        {
            if (simAllSec <= 10 && destroyPercent == 0) // 10초 이하면 무효 처리. 단, 승리했으면 게임셋을 무조건 보여줌.
            {
                isAnnulFlag = true;
            }
        }
        else
        {
            isAnnulFlag = false;
        }
        req.byAnnul = isAnnulFlag ? (byte)1 : (byte)0;
        NDebug.Log(string.Format("GS_PLUNDER_RESULT_SET_REQ - IsAnuul : {0} EndTime : {1}  DestroyPercent : {2}",isAnnulFlag,PublicMethod.ConvertTimeShortString(((int)EndTimeElapsed),true),destroyPercent));

        NDebug.LogWarning("SEND_HASH {0}", req.i64FrameSync);
        // Packs only the defender's supply entries with non-zero CurLoot, contiguously from index
        // 0. Loot values 0, 5, 3 end up as slot 0 = 5 and slot 1 = 3. Counter is a byte index.
        byte Counter = 0;
        foreach (var supply in defenseplayer.GetSupplyList().Values)
        {
            if (supply.CurLoot != 0)
            {
                req.CollectBIDX[Counter] = supply.IDX;
                req.CollectLootCnt[Counter] = supply.CurLoot;
                Counter++;
            }
        }

        // Lists up to 10 selected reserve units whose table entry has Type 2, with their Kind and
        // table HP. Units missing from the table are skipped. A null user gives an empty
        // dictionary, so the lists stay at their defaults.
        int UsedGeneralCounter = 0;
        Dictionary<int, ACInt32> generalList = user != null ? user.GetReserveUnit(GameDef.eReserveUnitType.SELECTED) : new Dictionary<int, ACInt32>();
        foreach (KeyValuePair<int, ACInt32> item in generalList)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(item.Key, SimBattleStage.battleRoom.Type);
            if (info == null)
                continue;
            if (info.Type != 2)
                continue;

            req.UsedGeneralKind[UsedGeneralCounter] = info.Kind;
            req.UsedGeneralHP[UsedGeneralCounter] = info.HP;
            UsedGeneralCounter++;
            if (UsedGeneralCounter >= 10)
                break;
        }

        // Every result packet built here fills the first five destroy and loot slots with
        // sentinels: -1 for IDs, counts and amounts, and -65535 for the loot user ID.
        for (int idx = 0; idx < 5; ++idx)
        {
            req.ResultDestroyTID[idx] = -1;
            req.ResultDestroyCnt[idx] = -1;
            req.ResultLootUserID[idx] = -65535;
            req.ResultLootAmount[idx] = -1;
        }
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ, req);
    }

    //길드 점령전 결과
    public void SendResultSiegeGuildBattle(Simulator.BattlePlayer defenseplayer, float EndTimeElapsed)
    {
        // Builds the siege guild battle result the same way as the plunder result. It has no
        // running/drop validation and does not set AddTree.
        GS_SIEGEGUILDBATTLE_RESULT_SET_REQ req = new GS_SIEGEGUILDBATTLE_RESULT_SET_REQ();


        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (user != null)
            req.AddRice = user.LootAmount;


        // Same rate override as the plunder path. A positive DbgPlunderValue wins.
        int destroyPercent = SimBattleStage.battleRoom.GetBreakPercent();

        if (GlobalFunc.DbgPlunderValue > 0)
        {
            destroyPercent = GlobalFunc.DbgPlunderValue;
        }

        if (user != null)
            req.AddRice = user.LootAmount;
        req.AddStone = 0; // 서버에서 던전관련 계산할때 사용 입니다.
        if (user != null)
            req.BreakPoint = SimBattleStage.battleRoom.GetBreakPoint(user.teamID);
        req.DestroyPercent = destroyPercent;
        // The same 50 percent threshold decides the winner flag.
        req.IsWinner = req.DestroyPercent >= 50 ? (byte)1 : (byte)0;
        req.EndTimeElapsed = EndTimeElapsed;
        req.i64FrameSync = SimBattleStage.battleRoom.GetSimulatorHashValueLast();

        bool isAnnulFlag = false;
        int simMinute = 0, simSec = 0, simMilliSec = 0, simAllSec = 0;
        PublicMethod.ConvertTime(((int)EndTimeElapsed), ref simMinute, ref simSec, ref simMilliSec, ref simAllSec);
        // Same annul rule as the plunder result: zero minute, second and millisecond parts, at
        // most 10 seconds in total, and no destruction.
        if (simMinute == 0 && simSec == 0 && simMilliSec == 0)
        {
            if (simAllSec <= 10 && destroyPercent == 0) // 10초 이하면 무효 처리. 단, 승리했으면 게임셋을 무조건 보여줌.
            {
                isAnnulFlag = true;
            }
        }
        else
        {
            isAnnulFlag = false;
        }
        req.byAnnul = isAnnulFlag ? (byte)1 : (byte)0;
        NDebug.Log(string.Format("GS_PLUNDER_RESULT_SET_REQ - IsAnuul : {0} EndTime : {1}  DestroyPercent : {2}", isAnnulFlag, PublicMethod.ConvertTimeShortString(((int)EndTimeElapsed), true), destroyPercent));

        NDebug.LogWarning("SEND_HASH {0}", req.i64FrameSync);
        // Same non-zero supply loot packing as the plunder result.
        byte Counter = 0;
        foreach (var supply in defenseplayer.GetSupplyList().Values)
        {
            if (supply.CurLoot != 0)
            {
                req.CollectBIDX[Counter] = supply.IDX;
                req.CollectLootCnt[Counter] = supply.CurLoot;
                Counter++;
            }
        }

        // Same selection of up to 10 Type 2 general units.
        int UsedGeneralCounter = 0;
        Dictionary<int, ACInt32> generalList = user != null ? user.GetReserveUnit(GameDef.eReserveUnitType.SELECTED) : new Dictionary<int, ACInt32>();
        foreach (KeyValuePair<int, ACInt32> item in generalList)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(item.Key, SimBattleStage.battleRoom.Type);
            if (info == null)
                continue;
            if (info.Type != 2)
                continue;

            req.UsedGeneralKind[UsedGeneralCounter] = info.Kind;
            req.UsedGeneralHP[UsedGeneralCounter] = info.HP;
            UsedGeneralCounter++;
            if (UsedGeneralCounter >= 10)
                break;
        }

        // Same sentinel filling of the five result slots.
        for (int idx = 0; idx < 5; ++idx)
        {
            req.ResultDestroyTID[idx] = -1;
            req.ResultDestroyCnt[idx] = -1;
            req.ResultLootUserID[idx] = -65535;
            req.ResultLootAmount[idx] = -1;
        }
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_RESULT_SET_REQ, req);
    }


    // 정복사용결과 서버에 전송
    public void SendResultConquest(Simulator.BattlePlayer defenseplayer, float EndTimeElapsed)
    {
        // Same running/drop checks as the plunder result, without error logging. On failure the
        // quest is cleared and completed and the client returns to TerritoryStage.
        bool isError = false;

        if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
        {
            if (!SimBattleStage.battleRoom.IsBattleRun)
                isError = true;
            if (!SimBattleStage.battleRoom.GetUnitDrop())
                isError = true;
        }
        if (isError)
        {
            NrTSingleton<BattleRoom>.Instance.IsQuest = false;
            // 레벨 및 기타 수치 갱신(로비로 이동하는 것은 "공격대기" 창에서)
            BattleRoomViewer.IsQuest = false;
            NrTSingleton<QuestManager>.Instance.Completed();
            StageSystem.ReserveMoveStage(new TerritoryStage());
            return;
        }

        // Conquest result. It carries loot, break point, rate, winner flag, time and hash like the
        // others, but no annul flag.
        GS_CONQUEST_RESULT_SET_REQ req = new GS_CONQUEST_RESULT_SET_REQ();

        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (user != null)
            req.AddRice = user.LootAmount;


        int destroyPercent = SimBattleStage.battleRoom.GetBreakPercent();

        if (GlobalFunc.DbgPlunderValue > 0)
        {
            destroyPercent = GlobalFunc.DbgPlunderValue;
        }

        // Loot and break point are both set only inside this null check, so a missing player
        // leaves both at their defaults.
        if (user != null)
        {
            req.AddRice = user.LootAmount;
            req.BreakPoint = SimBattleStage.battleRoom.GetBreakPoint(user.teamID);
        }
        req.DestroyPercent = destroyPercent;
        // A rate of 50 or more marks the attacker as winner.
        req.IsWinner = req.DestroyPercent >= 50 ? (byte)1 : (byte)0;
        req.EndTimeElapsed = EndTimeElapsed;
        req.i64FrameSync = SimBattleStage.battleRoom.GetSimulatorHashValueLast();

        int simMinute = 0, simSec = 0, simMilliSec = 0, simAllSec = 0;
        PublicMethod.ConvertTime(((int)EndTimeElapsed), ref simMinute, ref simSec, ref simMilliSec, ref simAllSec);

        NDebug.LogWarning("SEND_HASH {0}", req.i64FrameSync);
        // Supply loot packing, as in the other result builders.
        byte Counter = 0;
        foreach (var supply in defenseplayer.GetSupplyList().Values)
        {
            if (supply.CurLoot != 0)
            {
                req.CollectBIDX[Counter] = supply.IDX;
                req.CollectLootCnt[Counter] = supply.CurLoot;
                Counter++;
            }
        }

        // Up to 10 selected Type 2 general units.
        int UsedGeneralCounter = 0;
        Dictionary<int, ACInt32> generalList = user != null ? user.GetReserveUnit(GameDef.eReserveUnitType.SELECTED) : new Dictionary<int, ACInt32>();
        foreach (KeyValuePair<int, ACInt32> item in generalList)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(item.Key, SimBattleStage.battleRoom.Type);
            if (info == null)
                continue;
            if (info.Type != 2)
                continue;

            req.UsedGeneralKind[UsedGeneralCounter] = info.Kind;
            req.UsedGeneralHP[UsedGeneralCounter] = info.HP;
            UsedGeneralCounter++;
            if (UsedGeneralCounter >= 10)
                break;
        }

        // Sentinel filling of the five result slots.
        for (int idx = 0; idx < 5; ++idx)
        {
            req.ResultDestroyTID[idx] = -1;
            req.ResultDestroyCnt[idx] = -1;
            req.ResultLootUserID[idx] = -65535;
            req.ResultLootAmount[idx] = -1;
        }

        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_RESULT_SET_REQ, req);
    }

    // PVP사용결과 서버에 전송
    public void SendResultPvpBattle(bool is1stPlayer)
    {
        is1stPlayer = true;
        if (is1stPlayer)
        {
            // Logs the winning team, room and ground kind before the packet is built.
            Debug.Log(string.Format("SendResultPvpBattle winTeam:{0} roomID:{1} groundKind:{2}",
                SimBattleStage.battleRoom.winTeam, SimBattleStage.battleRoom.RoomID, NrTSingleton<CPvproom>.Instance.GroundKind));

            GS_PVP_PLUNDER_RESULT_SET_REQ req = new GS_PVP_PLUNDER_RESULT_SET_REQ();
            // Room and map identify the match. The winner team is narrowed to a byte.
            req.i32RoomID = SimBattleStage.battleRoom.RoomID;           // 룸ID
            req.i32PVPGroundMapID = NrTSingleton<CPvproom>.Instance.GroundKind; // 맵ID
            req.byWinnerTeam = (byte)SimBattleStage.battleRoom.winTeam; // 승리 진영 결정
            // Adding 0.51 and then truncating rounds play time to whole seconds: 12.4 becomes
            // 12.91 and then 12, while 12.5 becomes 13.01 and then 13.
            req.i64EndTimeElapsed = (long)(SimBattleStage.battleRoom.GetLastSecPlayTime() + 0.51f);   // 게임 진행시간
            req.i64ResultHaskKey = SimBattleStage.battleRoom.GetSimulatorHashValueLast();     // 결과 해쉬 값

            // Observer clients report with OBSERVERRESULT and players report with NORMAL.
            // i32FrameSync carries the simulator's current frame.
            req.byResultType = NrTSingleton<CUser>.Instance.IsObserveMode ? (byte)eBattleResult.OBSERVERRESULT : (byte)eBattleResult.NORMAL;
            req.i32FrameSync = SimBattleStage.battleRoom.simulator.curSimFrame;
           // 유저들의 ID / 팀아이디 // 유저들의 킬카운트

            // 현재 유저ID 목록 가져온다.
            List<long> UsersUID = new List<long>();
            // UIDs of everyone still in the battle room. A room slot counts only if its UID is in
            // this list.
            UsersUID = SimBattleStage.battleRoom.GetAllPlayerUIDList();

            // Walks the five room slots and keeps slot index i, so skipped slots leave their array
            // entries at default values. A slot is filled only when its UID is in the battle, has
            // a BattlePlayer and is non-zero.
            for (int i = 0; i < 5; i++)
            {
                PVP_USER_INFO dataInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
                if (Is_Battle_Player(dataInfo.UID, UsersUID))
                {
                    Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(dataInfo.UID);

                    if (player == null)
                        continue;

                    if (dataInfo.UID != 0)
                    {
                        req.i64UIDs[i] = dataInfo.UID;
                        req.i32UsersTeamID[i] = player.teamID;

                        //모든킬카운트합치기 계산
                        int iUnitKillCount = player.GetKillUnit(GameDef.eUnitType.INFANTRY)
                                            + player.GetKillUnit(GameDef.eUnitType.RIDER)
                                            + player.GetKillUnit(GameDef.eUnitType.CAVALRY)
                                            + player.GetKillUnit(GameDef.eUnitType.ARCHER);

                        // The kill count is the sum over infantry, rider, cavalry and archer
                        // kills. League points are sent as 0.
                        req.i32UsersUnitKillCnt[i] = iUnitKillCount;
                        req.i32UpdateLeaguePoint[i] = 0;

                        // Copies 21 characters of the room's nickname buffer into row i of the
                        // two-dimensional NickName array.
                        for (int idx = 0; idx < 21; ++idx )
                        {
                            req.NickName[i,idx] = dataInfo.NickName[idx];
                        }
                    }
                }
            }

            // Sentinel filling of the five result slots, as in the other result builders.
            for (int idx = 0; idx < 5; ++idx)
            {
                req.ResultDestroyTID[idx] = -1;
                req.ResultDestroyCnt[idx] = -1;
                req.ResultLootUserID[idx] = -65535;
                req.ResultLootAmount[idx] = -1;
            }
            // The PvP result is sent and then logged.
            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ, req);

            NDebug.Log("SEND_GS_PVP_PLUNDER_RESULT_SET_REQ");
        }
        else
        {
            GS_PVP_PLUNDER_RESULT_HASHKEY_NFY hashkeyNfy = new GS_PVP_PLUNDER_RESULT_HASHKEY_NFY();
            hashkeyNfy.i32RoomID = SimBattleStage.battleRoom.RoomID;
            hashkeyNfy.i32ResultHaskKey = 1;

            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_RESULT_HASHKEY_NFY, hashkeyNfy);
        }
    }

    // 배틀 참가 플레이어 체크
    private bool Is_Battle_Player(long a_nUID, List<long> UsersUID)
    {
        // Linear search of the UID list. It returns true on the first match, so duplicates do not
        // matter.
        for (int i = 0; i < UsersUID.Count; ++i)
        {
            if (a_nUID == UsersUID[i])      // 존재하는 유저
                return true;
        }
        return false;
    }

    // 퀘스트 완료 시 서버
    public void SendResultQuestBattle()
    {
        // Defense-mode quests report completion with the currently selected package, group and
        // quest kind. Other modes go through QuestManager.BattleComplete.
        if (SimBattleStage.battleRoom.isDefenseMode)
        {
            NrTSingleton<QuestManager>.Instance.SendComplete(
                NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind,
                NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind,
                NrTSingleton<QuestManager>.Instance.SelectQuestKind);
        }
        else
        {
            NrTSingleton<QuestManager>.Instance.BattleComplete();
        }
    }

    #region CampainMode
    public void SendResult_CampainBattle()
    {
        // The campaign result is a single byte: 1 when the local player's team equals the room's
        // winTeam, otherwise 0.
        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        byte isWin = (user.teamID == SimBattleStage.battleRoom.winTeam) ? (byte)1 : (byte)0;
        NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(isWin);
    }

    /// <summary>
    /// Usemap result. It uses the same PvP result packet and player filtering as
    /// SendResultPvpBattle but copies no nicknames.
    /// </summary>
    public void SendResult_Usemap()
    {

        GS_PVP_PLUNDER_RESULT_SET_REQ req = new GS_PVP_PLUNDER_RESULT_SET_REQ();
        req.i32RoomID = SimBattleStage.battleRoom.RoomID;           // 룸ID
        req.i32PVPGroundMapID = NrTSingleton<CPvproom>.Instance.GroundKind; // 맵ID
        req.byWinnerTeam = (byte)SimBattleStage.battleRoom.winTeam; // 승리 진영 결정
        // Same rounding as the PvP result: play time plus 0.51, truncated to whole seconds.
        req.i64EndTimeElapsed = (long)(SimBattleStage.battleRoom.GetLastSecPlayTime() + 0.51f);   // 게임 진행시간
        req.i64ResultHaskKey = SimBattleStage.battleRoom.GetSimulatorHashValueLast();     // 결과 해쉬 값
        req.byResultType = NrTSingleton<CUser>.Instance.IsObserveMode ? (byte)eBattleResult.OBSERVERRESULT : (byte)eBattleResult.NORMAL;
        req.i32FrameSync = SimBattleStage.battleRoom.simulator.curSimFrame;
        
        // 현재 유저ID 목록 가져온다.
        List<long> UsersUID = new List<long>();
        UsersUID = SimBattleStage.battleRoom.GetAllPlayerUIDList();

        // Slot index i is kept. A slot is filled only for UIDs still in the battle with a
        // BattlePlayer and a non-zero UID.
        for (int i = 0; i < 5; i++)
        {
            PVP_USER_INFO dataInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
            if (Is_Battle_Player(dataInfo.UID, UsersUID))
            {
                Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(dataInfo.UID);

                if (player == null)
                    continue;

                if (dataInfo.UID != 0)
                {
                    req.i64UIDs[i] = dataInfo.UID;
                    req.i32UsersTeamID[i] = player.teamID;

                    //모든킬카운트합치기 계산
                    int iUnitKillCount = player.GetKillUnit(GameDef.eUnitType.INFANTRY)
                                        + player.GetKillUnit(GameDef.eUnitType.RIDER)
                                        + player.GetKillUnit(GameDef.eUnitType.CAVALRY)
                                        + player.GetKillUnit(GameDef.eUnitType.ARCHER);

                    // Total kills over the four unit types. League points are sent as 0.
                    req.i32UsersUnitKillCnt[i] = iUnitKillCount;
                    req.i32UpdateLeaguePoint[i] = 0;
                }
            }
        }

        // Sentinel filling of the five result slots.
        for (int idx = 0; idx < 5; ++idx)
        {
            req.ResultDestroyTID[idx] = -1;
            req.ResultDestroyCnt[idx] = -1;
            req.ResultLootUserID[idx] = -65535;
            req.ResultLootAmount[idx] = -1;
        }
        
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ, req);

        // Logs the values that identify the result on the server side.
        Debug.Log(string.Format("SendResult_Usemap winTeam:{0} roomId:{1} pvpGroundMapId:{2} hashKey:{3}"
            ,req.byWinnerTeam
            ,req.i32RoomID
            ,req.i32PVPGroundMapID
            ,req.i64ResultHaskKey));
    }
    #endregion
    public void QuestBattleComplete()
    {
        // The unit table is keyed by an info type derived from the room type. Both overloads use
        // it for the general-unit lookup below.
        NrUnitInfoType nrUnitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ req = new PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ();

        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        int ownTeamid = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);

        int buildingPercent = 0;
        // Own team's break progress as a whole percent, using Math.Round's round-half-to-even:
        // 0.456 gives 46, while 0.125 gives 12.5, which rounds to 12.
        buildingPercent = (int)Math.Round(SimBattleStage.battleRoom.GetBreakProgress(ownTeamid) * 100);

        // Loot is reported only when QuestManager says the mission is complete. Otherwise TakeRice
        // is sent as 0 and Complete as 0.
        if (NrTSingleton<QuestManager>.Instance.IsMissionComplete())
        {
            if (user != null)
                req.TakeRice = user.LootAmount;

            req.TakeTree = 0; // 서버에서 던전관련 계산할때 사용 입니다.
            req.Complete = 1; // 1이면 S
        }
        else
        {
            req.TakeRice = 0;
            req.TakeTree = 0; // 서버에서 던전관련 계산할때 사용 입니다.
            req.Complete = 0; // 1이면 S
        }
        // Play time is rounded to whole seconds the same way as in the PvP result.
        req.i64EndTimeElapsed = (long)(SimBattleStage.battleRoom.GetLastSecPlayTime() + 0.51f);
        req.BuildingDestroyRate = buildingPercent;

        // Same selection of up to 10 selected Type 2 general units, with their Kind and table HP.
        int UsedGeneralCounter = 0;
        Dictionary<int, ACInt32> generalList = user != null ? user.GetReserveUnit(GameDef.eReserveUnitType.SELECTED) : new Dictionary<int, ACInt32>();
        foreach( KeyValuePair<int, ACInt32> item in generalList )
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( item.Key, nrUnitInfoType);
            if( info == null )
                continue;
            if( info.Type != 2 )
                continue;
            req.UsedGeneralKind[UsedGeneralCounter] = info.Kind;
            req.UsedGeneralHP[UsedGeneralCounter] = info.HP;
            UsedGeneralCounter++;
            if( UsedGeneralCounter >= 10)
                break;
        }

        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ, req);
    }

    /// <summary>
    /// Variant where the caller decides completion. Loot is sent whenever the player exists,
    /// whether or not iswin is true.
    /// </summary>
    public void QuestBattleComplete(bool iswin)
    {
        NrUnitInfoType nrUnitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ req = new PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ();

        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        int ownTeamid = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);

        int buildingPercent = 0;
        // Same rounded break percentage of the player's own team.
        buildingPercent = (int)Math.Round(SimBattleStage.battleRoom.GetBreakProgress(ownTeamid) * 100);

        if (user != null)
            req.TakeRice = user.LootAmount;
        req.TakeTree = 0;                       // 서버에서 던전관련 계산할때 사용 입니다.
        // iswin maps directly to Complete 1 or 0.
        req.Complete = iswin ? (byte)1 : (byte)0;    // 1이면 S
        req.i64EndTimeElapsed = (long)(SimBattleStage.battleRoom.GetLastSecPlayTime() + 0.51f);
        req.BuildingDestroyRate = buildingPercent;

        int UsedGeneralCounter = 0;
        // Up to 10 selected Type 2 general units.
        Dictionary<int, ACInt32> generalList = user != null ? user.GetReserveUnit(GameDef.eReserveUnitType.SELECTED) : new Dictionary<int, ACInt32>();
        foreach (KeyValuePair<int, ACInt32> item in generalList)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(item.Key, nrUnitInfoType);
            if (info == null)
                continue;
            if (info.Type != 2)
                continue;
            req.UsedGeneralKind[UsedGeneralCounter] = info.Kind;
            req.UsedGeneralHP[UsedGeneralCounter] = info.HP;
            UsedGeneralCounter++;
            if (UsedGeneralCounter >= 10)
                break;
        }

        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ, req);
    }

    // 현재 모인 골드양을 줍니다.
    public void GetAccrueCoin(ref int accrueCoin)
    {
        // Writes the local player's loot into accrueCoin. If the player is missing, the caller's
        // value is left unchanged.
        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (user != null)
            accrueCoin = user.LootAmount;
    }

    // 유닛건설완료후 서버에게 건설해도 되는지 확인받는다.
    public void SendBeaconUnitDeploy(long beaconid)
    {
        // Sends the beacon ID to the server with GS_BEACONUNIT_DEPLOY_REQ.
        PROTOCOL.GAME.GS_BEACONUNIT_DEPLOY_REQ packet = new PROTOCOL.GAME.GS_BEACONUNIT_DEPLOY_REQ();
        packet.BeaconID = beaconid;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACONUNIT_DEPLOY_REQ, packet);
    }

    public void PlayAudio2D(string audioName, bool randompitch = true)
    {
        // Plays at the camera's follow target, so the sound follows the view. OVERLAP lets it
        // layer over other sounds.
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, audioName, randompitch, AudioManager.ePlayType.OVERLAP);
    }

    public void PlayAudio2D(string audioName, long uid, bool randompitch = true)
    {
        // Owner-only UI sound, played on the attack dialog's UI object with FORCE. The null check
        // can trigger the dialog's first lookup.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) && attackMainPvpDlg != null)
        {
            AudioManager.Instance.PlayUI(attackMainPvpDlg.UIObject, audioName, AudioManager.ePlayType.FORCE);
        }
    }

    //audioName 재생
    public void PlayAudio(Vector3d _targetPos, string audioName, long uid)
    {
        Vector3 targetPos = _targetPos.unityVector3;
        // Positional sound for the owner, or for every client when uid is -1. Random pitch is off.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) || uid == -1)
        {
            AudioManager.Instance.PlaySFX(targetPos, audioName, false, AudioManager.ePlayType.OVERLAP);
        }
    }

    //PlayAudioBGM 재생
    public void PlayAudioBGM(string audioName, long uid)
    {
        // Background music is switched only for the owner, or for every client when uid is -1.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) || uid == -1)
        {
            AudioManager.Instance.PlayBGM(audioName, false, false, TsLoadRequest.LoadType.None);
        }
    }

    //PlayAudioAMB 재생
    public void PlayAudioAMB(string audioName, long uid)
    {
        // Same owner-or-all rule for ambience.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) || uid == -1)
        {
            AudioManager.Instance.PlayAMB(audioName);
        }
    }

    public void PlayAudioDelayNpc(string audioName)
    {
        // Voice line at the follow target, passed a 3-second interval.
        AudioManager.Instance.PlaySFXIntervalVoice(MainCameraController.FollowTarget, audioName, AudioManager.ePlayType.OVERLAP, 3.0f);
    }

    public void RefillDropLimit()
    {
    }

    public void ShowStartNormalBattle()
    {
        // Forwards to the room viewer, which owns the start presentation.
        BattleRoomViewer.viewer.ShowStartNormalBattle();
    }

    public void ShowStartGuildBattle(Simulator.BattlePlayer Offense, Simulator.BattlePlayer Defense)
    {
        // Forwards both players to the room viewer.
        BattleRoomViewer.viewer.ShowStartGuildBattle(Offense, Defense);
    }

    public void SiegeGuildBattleTimeStartBattle()
    {
        // If the siege manager reports a battle as started for the local user against this
        // defender, a message box is shown whose button returns to the territory stage. Otherwise
        // a start request is sent.
        if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsBattleStart(NrTSingleton<CUser>.Instance.UID, SimBattleStage.battleRoom.GetDefensePlayer().uid))
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2,
                new ButtnEventDelegate(GlobalFunc.MoveTerritoryStage), null,
                NTextManager.Instance.GetText("interface", "1813"), NTextManager.Instance.GetText("interface", "1812"));
        }
        else
        {
            GS_SIEGEGUILDBATTLE_START_BATTLE_REQ req = new GS_SIEGEGUILDBATTLE_START_BATTLE_REQ();
            // Both UIDs and nicknames come from the battle room's offense and defense players.
            // Nicknames are copied into fixed char buffers.
            req.i64OffenserUID = SimBattleStage.battleRoom.GetOffensePlayer().uid;
            req.i64DefenserUID = SimBattleStage.battleRoom.GetDefensePlayer().uid;
            TKString.StringChar(SimBattleStage.battleRoom.GetOffensePlayer().NickName, ref req.OffenserNickName);
            TKString.StringChar(SimBattleStage.battleRoom.GetDefensePlayer().NickName, ref req.DefenserNickName);
            // The start frame is set two frames after the current simulation frame.
            req.i32Frame = (int)SimBattleStage.battleRoom.SimFrame + 2;
            
            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ, req);
        }
    }

    public void SendPlunderRevengeUpdate()
    {
        if (NrTSingleton<CTerritory>.Instance.RevengePlunderID != 0)
        {
        }
    }

    public void SendToServerBattleSync(Simulator.BattlePlayer defenseplayer)
    {
        // Sync is sent only from the BATTLEROOM scene. Any other scene returns before anything is
        // built.
        Teldetec.Framework.Stage.Scene.Type currentScene = Teldetec.Framework.Stage.Scene.CurScene;
        if (currentScene != Teldetec.Framework.Stage.Scene.Type.BATTLEROOM)
        {
            return;
        }

        PROTOCOL.GAME.GS_BATTLE_SYNC_NFY req = new PROTOCOL.GAME.GS_BATTLE_SYNC_NFY();

        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (user != null)
            req.AddRice = user.LootAmount;

        int ownTeamid = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);

        int buildingPercent = 0;
        // Unlike the result packets, the sync rate comes from the rounded break progress of the
        // player's own team, not from GetBreakPercent, and the debug override does not apply here.
        buildingPercent = (int)Math.Round(SimBattleStage.battleRoom.GetBreakProgress(ownTeamid) * 100);

        req.AddTree = 0; // 서버에서 던전관련 계산할때 사용 입니다.
        req.AddStone = 0; // 서버에서 던전관련 계산할때 사용 입니다.
        req.AddIron = 0; // 서버에서 던전관련 계산할때 사용 입니다.
        req.UpdateScore = 0;// 안씀
        req.DestroyPercent = buildingPercent;
        // Same 50 percent winner threshold as the result packets.
        req.IsWinner = req.DestroyPercent >= 50 ? (byte)1 : (byte)0;

        // Same non-zero supply loot packing as the result packets.
        byte Counter = 0;
        foreach (var supply in defenseplayer.GetSupplyList().Values)
        {
            if (supply.CurLoot != 0)
            {
                req.CollectBIDX[Counter] = supply.IDX;
                req.CollectLootCnt[Counter] = supply.CurLoot;
                Counter++;
            }
        }

        // Convert.ToInt32 rounds half to even: 10.5 seconds becomes 10 and 11.5 becomes 12.
        req.LastSec = Convert.ToInt32(SimBattleStage.battleRoom.ElapsedTime);

        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BATTLE_SYNC_NFY, req);
    }
    
    // 아이템 사용하고 아이템 사용정보를 서버로 보냅니다
    public void SendItemUse(long uid, int kind, int level, bool suppported)
    {
        Teldetec.Framework.Stage.Scene.Type currentScene = Teldetec.Framework.Stage.Scene.CurScene;

        // Tutorial battles do not report item use to the server.
        if( currentScene == Teldetec.Framework.Stage.Scene.Type.TUTORIALBATTLEROOM )
            return;

        GS_ITEM_USE_REQ req = new GS_ITEM_USE_REQ();
        req.UID = uid;
        req.ItemKind = kind;
        req.ItemLevel = level;
        req.use_suppported = suppported;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_USE_REQ, req);

        // After the request is sent, the reserved unit count UI is refreshed with true.
        // UpdateReserveUnitUI passes false.
        BattleRoomViewer.viewer.UpdateReservedUnitCountUI(true);
    }

    // 흔들림 지정 : 레벨헌터, 뼈헌터
    public void ShakeCamera(float radius, float time)
    {
        MainCameraController mainCamera = GlobalFunc.GetCamera();
        // Shakes the main camera with the given radius and duration.
        mainCamera.Shake(radius, time);
    }
    public void ShakeCameraInMonitor(Vector2d a_vPos, float a_fRadius, float a_fTime)
    {
        // Shake centred on a 2D position.
        Vector2 vPos = a_vPos.unityVector2;
        MainCameraController mainCamera = GlobalFunc.GetCamera();
        mainCamera.Shake(vPos, a_fRadius, a_fTime);
    }

    // 카메라 자유 조정 비활성화/활성화
    public void SetDisableClientControl(bool usable)
    {
        MainCameraController mainCamera = GlobalFunc.GetCamera();
        // The flag is assigned straight to DisableClientControl, so passing true disables client
        // camera control.
        mainCamera.DisableClientControl = usable;
    }

    public void MoveCameraPos(Vector2d _pos, float time)
    {
        Vector2 pos = _pos.unityVector2;
        // Converts to a Unity 2D vector and moves the camera over time on every client.
        BattleRoomViewer.viewer.MoveCameraPos(pos, time);
    }

    // 조건과 일치하는지 양쪽에서 체크 해야 한다.
    public void MoveCameraPos(Vector2d _pos, long ownerID, float time)
    {
        Vector2 pos = _pos.unityVector2;
        // Only the owner's camera moves.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(ownerID))
        {
            BattleRoomViewer.viewer.MoveCameraPos(pos, time);
        }
    }

    public void SetCameraPos(Vector2d _pos)
    {
        Vector2 pos = _pos.unityVector2;
        // Sets the camera position at once on every client.
        BattleRoomViewer.viewer.SetCameraPos(pos);
    }

    // 조건과 일치하는지 양쪽에서 체크 해야 한다.
    public void SetCameraPos(Vector2d _pos, long ownerID)
    {
        Vector2 pos = _pos.unityVector2;
        // Owner-only instant camera placement.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(ownerID))
        {
            BattleRoomViewer.viewer.SetCameraPos(pos);
        }
    }

    // 조건과 일치하는지 양쪽에서 체크 해야 한다.
    public void SetCameraHeight(float height, long ownerID)
    {
        // Owner-only camera height change.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(ownerID))
        {
            BattleRoomViewer.viewer.SetCameraHeight(height);
        }
    }

    // 조건과 일치하는지 양쪽에서 체크 해야 한다.
    public void SetCameraArea(long uid, float x, float y, float width, float height)
    {
        // && binds tighter than ||, so uid -1 applies the area even when there is no local user.
        // Any other uid needs a user whose UID matches.
        if (uid == -1 || NrTSingleton<CUser>.Instance != null && uid == NrTSingleton<CUser>.Instance.UID)
        {
            BattleRoomViewer.viewer.SetCameraArea(x, y, width, height);
        }
    }

    public void ShowGeneralRemakeCoolTime(int Kind, float cooltime, long uid)
    {
        // Only in RTS mode, only for the owner, and only while the selected building's kind is 15.
        if (BattleRoomViewer.IsRTS == false)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
                return;

        // The selected object is cast to TBuildingObj before the null and kind checks.
        TBuildingObj building = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;

        if (building == null)
            return;

        if (building.kind != 15)
            return;

        if (attackMainPvpDlg != null)
        {
            attackMainPvpDlg.UpdateGeneralRemakeCooltime(Kind, cooltime);
        }
    }

    // 우측영웅UI 이펙트
    public void MakeSideUIEffect(string pref, float lifeTime, float endTime, float scale, int kind, short unit_id, long uid)
    {

        // Side UI effects pass for the owner or for uid -1, unlike the cooldown methods, which
        // accept only the owner.
        if (BattleRoomViewer.IsRTS == false)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false && uid != -1)
            return;

        if (attackMainPvpDlg != null)
        {
            attackMainPvpDlg.MakeSideUIEffect(pref, lifeTime, endTime, scale, kind, unit_id);
        }
    }

    // 아군 스킬 이펙트
    public void MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id, long uid)
    {

        // Same RTS-only, owner-or-all filtering as MakeSideUIEffect.
        if (BattleRoomViewer.IsRTS == false)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false && uid != -1)
            return;

        if (attackMainPvpDlg != null)
        {
            attackMainPvpDlg.MakeMagicUIEffect(pref, lifeTime, endTime, scale, unit_id);
        }
    }

    //  스킬 쿨타임
    public void ShowSkillCoolTime(int Kind, short unit_id, float cooltime, long uid)
    {

        // RTS and owner only. The dialog is updated only for kinds that GameDef classes as General
        // or Mechanic.
        if (BattleRoomViewer.IsRTS == false)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        if (attackMainPvpDlg != null)
        {
            if (GameDef.IsGeneral(Kind) || GameDef.IsMechanic(Kind))
            {
                attackMainPvpDlg.UpdateSkillCooltime(unit_id, cooltime);
            }
        }
    }

    /// <summary>
    /// 건물 업그레이드 시간 쿨타임 비우기
    /// </summary>
    public void Show_Refresh_UpgradeBuilding(long uid, long buildingID, bool IsUpgradeComplete, bool bCancel)
    {

        // RTS and owner only. The building is found by unit id, narrowed to short, and cast to
        // TBuildingObj.
        if (BattleRoomViewer.IsRTS == false)
            return;

        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        TBuildingObj building = (TBuildingObj)BattleRoomViewer.viewer.GetUnit((short)buildingID).obj;

        if (attackMainPvpDlg != null)
        {
            attackMainPvpDlg.Refresh_UpgradeBuilding(building, IsUpgradeComplete, bCancel);
        }
    }

    //건물 업그레이드 시간바 그리기
    public void Show_Upgrade_CoolTime(int techkind, long uid, bool isShow)
    {

        // RTS and owner only. It needs a selected building that also appears in the player's
        // upgrade_time table.
        if (BattleRoomViewer.IsRTS == false)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        TBuildingObj targetbuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (targetbuilding == null)
            return;

        Simulator.BattlePlayer userPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (!userPlayer.upgrade_time.ContainsKey((int)targetbuilding.ID))
        {
            return;
        }


        if (attackMainPvpDlg != null)
        {
            // Hiding sets the cooldown display to 0. Showing passes the remaining fraction:
            // progress 0.3 shows 0.7.
            if (!isShow)
            {
                attackMainPvpDlg.UpGrade_CoolTime(techkind, 0.0f);
            }
            else
            {
                attackMainPvpDlg.UpGrade_CoolTime(techkind, 1.0f - targetbuilding.Buildup_ProgressRate);
            }
        }

    }


    //  빌드업 체력 갱신
    public void Show_PVP_BuildHeadup(long buildingID, float amount, long uid)
    {

        // RTS and owner only. The building comes from the unit id narrowed to short.
        if (BattleRoomViewer.IsRTS == false)
            return;
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
            return;

        TBuildingObj building = (TBuildingObj)BattleRoomViewer.viewer.GetUnit((short)buildingID).obj;
        // A non-positive amount hides the build headup and reactivates the building's base object.
        // A positive amount shows 1 - amount, so 0.25 displays 0.75.
        bool isShow = amount <= 0 ? false : true;

        if (!isShow)
        {
            building.baseGO.SetActive(true);
            building.Show_PVP_BuildHeadup(isShow, 0.0f);
        }
        else
        {
            building.Show_PVP_BuildHeadup(isShow, 1 - amount);
        }
    }

    public void Updte_PVP_DropLimit(long uid)
    {
        // Refreshes the drop limit UI only on the client whose UID matches.
        if ((NrTSingleton<CUser>.Instance != null) && (uid == NrTSingleton<CUser>.Instance.UID))
            BattleRoomViewer.viewer.PVP_DropLimit();
    }

    public void Notify_OverResource()
    {
        // "자원 보관 한도량을 초과하여 약탈중 입니다."
        GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 305), GameDef.eSYSTEM_MESSAGE_TYPE.NEGATIVE, 0);
    }

    // 
    // 전투시간 변경 이벤트 발생
    //
    public void SetEventBattleTime(float lefttime)
    {
        // Raises the battle-time event with the remaining time for any registered triggers.
        EventTriggerManager.Instance.OnEvent(typeof(Event_BattleTime), lefttime);
    }

    // 
    // 유닛이 드랍 되었을때
    //
    public void SetEventUnitDrop(int _kind)
    {
        // Raises the unit-drop event with the dropped kind.
        EventTriggerManager.Instance.OnEvent(typeof(Event_UnitDrop), _kind);
    }

    public void SetOffenceItems(Simulator.ItemWorker itw)
    {
        // Passes the item worker to the room viewer.
        BattleRoomViewer.viewer.set_itemworker(itw);
    }

    public void PlayBattleEndSound(int winTeamID)
    {
        // Returns early when there is no local player, for example for pure viewers.
        Simulator.BattlePlayer User = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (User == null)
            return;

        // The sound plays on the attack dialog when it exists, otherwise on the camera's follow
        // target.
        GameObject Obj = MainCameraController.FollowTarget;
        if (attackMainPvpDlg != null)
            Obj = attackMainPvpDlg.gameObject;

        // Winners hear a voice chosen by nation. HIGHCOUNTRY and any nation not listed use the
        // default clip. Losers hear a single fixed clip.
        if (User.teamID == winTeamID)
        {
			string strSoundID = "npc/system_npc_pvp_07";
			if(User.Nation == GameDef.eNation.HIGHCOUNTRY)
			{
				strSoundID = "npc/system_npc_pvp_07";
			}
			else if( User.Nation == GameDef.eNation.BEAKJE )
			{
				strSoundID = "npc/ui_vox_baekje_win";
			}
			else if( User.Nation == GameDef.eNation.SHILLA )
			{
				strSoundID = "npc/ui_vox_silla_win";
			}
            AudioManager.Instance.PlaySFXIntervalVoice(Obj, strSoundID, AudioManager.ePlayType.OVERLAP, 3.0f);
        }
        else
        {
            AudioManager.Instance.PlaySFXIntervalVoice(Obj, "NPC/system_npc_pvp_10", AudioManager.ePlayType.OVERLAP, 3.0f);
        }
    }

    public void CheckShowUnit()
    {
        // Forwards to the room viewer, which decides unit visibility.
        BattleRoomViewer.viewer.CheckShowUnit();
    }

    public void GameOverPlayer(long uid)
    {
        // Owner only. The dialog null check can trigger its first lookup.
        if ( NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) && attackMainPvpDlg != null )
            attackMainPvpDlg.GameOver();
    }

    public void SetElapsedTimeOnlyQuest(ref double nonPlayTime, double elapsedTime)
    {
        // While a quest is selected and its trigger has not started the battle, nonPlayTime is
        // kept equal to elapsedTime. Otherwise nonPlayTime is not changed.
        if (!string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest) &&
            !NrTSingleton<CQuestTrigger>.Instance.IsBattleStart)
        {
            nonPlayTime = elapsedTime;
        }
    }

    //
    // 공격받고 있는 유닛 포커싱 해준다
    //
    public void ShowAggro(short id)
    {
        Teldetec.Framework.Stage.Scene.Type currentScene = Teldetec.Framework.Stage.Scene.CurScene;

        // Only the tutorial battle room focuses the attacked unit. Every other scene returns.
        if (currentScene != Teldetec.Framework.Stage.Scene.Type.TUTORIALBATTLEROOM)
            return;

        BattleUnitViewer user = BattleRoomViewer.viewer.GetUnit( id );
        if (user != null)
        {
            // Aggro is applied with the local user's UID.
            NrTSingleton<TAggro>.Instance.Aggro(user.obj, NrTSingleton<CUser>.Instance.UID);
        }
    }

    //
    // uid 패배 알림 ( UI에 표시해준다 )
    //
    public void PlunderDisconnectEvent(long uid)
    {
        if (SimBattleStage.battleRoom == null)
            return;

        // The player is looked up before the owner check, because only the branch for other
        // players needs it.
        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);

        // Another player's disconnect shows a message with their nickname and marks them as out of
        // the game and FORCEQUIT.
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
        {
            if ( null != player )
            {
                string text = NTextManager.Instance.GetText("System", "382");
                string param = string.Empty;

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param, text, "param", player.NickName);
                GlobalFunc.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.NEGATIVE, (long)4000);
                player.IsOutGame = true;
                player.PLAYERTYPE = Simulator.BattlePlayer.eType.FORCEQUIT;
            }
        }
        else
        {
            // The local player's own disconnect opens a modal box with only the yes button active.
            // That button runs OnMovePVPLobbyScene.
            GlobalFunc.SetIsOpenDisconnectMsg(true);

            string buttonmsg = NTextManager.Instance.GetText("SystemLogin", "42");
            string message = NTextManager.Instance.GetText("System", "384");
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(OnMovePVPLobbyScene), null, buttonmsg, message);
            NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
        }
    }

    
    public void PlunderDropOutEvent(long uid)
    {
        if (SimBattleStage.battleRoom == null)
            return;

        // Does nothing for an unknown uid, but the remaining-user check below still runs.
        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
        if (null != player)
        {
            string friendKey = string.Empty;
            string comment = string.Empty;

            // RAID-team players and other players use different text keys with different
            // placeholder names, "param" and "name".
            if (player.teamID == (int)BaseTable.NrTeamInfoType.RAID)
            {
                friendKey = NTextManager.Instance.GetText("Interface", 2003); 
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref comment, friendKey, "param", player.NickName); //"전우 " + user.NickName + "님이 이탈하였습니다.";
                GlobalFunc.SetSystemMessage(comment, GameDef.eSYSTEM_MESSAGE_TYPE.NEGATIVE, (long)4000);
            }
            else
            {
                friendKey = NTextManager.Instance.GetText("PvP", 16);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref comment, friendKey, "name", player.NickName); //"전우 " + user.NickName + "님이 이탈하였습니다.";
                GlobalFunc.SetSystemMessage(comment, GameDef.eSYSTEM_MESSAGE_TYPE.NEGATIVE, (long)4000);
            }

            // The leaving player is marked as surrendered and out of the game.
            player.IsSurrender = true;


            player.IsOutGame = true;
        }

        // 이탈자 생겨서 혼자남는경우
        if (SimBattleStage.battleRoom.GetUserCnt() == 1)
        {
            // When only one user remains, the room viewer is told to turn the dropout button off.
            BattleRoomViewer.viewer.UpdateDropoutBtn(false);
        }
    }

    private void OnMovePVPLobbyScene(string userData)
    {
        // Clears the disconnect-message flag and RTS mode and resets the win rate before the lobby
        // move is reserved.
        GlobalFunc.SetIsOpenDisconnectMsg(false);
        BattleRoomViewer.IsRTS = false;
        BattleRoomViewer.viewer.InitWinRate();
        
        StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
    }

    public void OutRoomHashKeyFailed()
    {
        NDebug.LogError("동기화 실패");
        // Logs and then delegates with the local UID, so the failure box is shown for this client.
        OutRoomHashKeyFailed(NrTSingleton<CUser>.Instance.UID);
    }

    public void OutRoomHashKeyFailed(long uid)
    {
        NDebug.LogError("동기화 실패");

        // Only the owner sees the box. It has the same single-button layout as the disconnect case
        // and leads to the lobby.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
        {
            GlobalFunc.SetIsOpenDisconnectMsg(true);

            string buttonmsg = NTextManager.Instance.GetText("SystemLogin", "42");
            string message = NTextManager.Instance.GetText("System", "385");
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(OnMovePVPLobbyScene), null, buttonmsg, message, string.Empty);
            NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
        }
    }

    // 미니맵에 임시효과 표시
    public void ShowMinimapEffect(long uid, Vector3d _position, string prefName, float time)
    {
        Vector3 position = _position.unityVector3;
        // Owner-only minimap effect at the given position.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
        {
            PvpMiniMap.Instance.ShowMinimapEffect(position, prefName, time);
        }
    }

    // 스마트핑 표시
    public void ShowSmartPing(int i32TeamID, long i64UID, int i32Type, float fPosX, float fPosY)
    {
        if (SimBattleStage.battleRoom != null)
        {
            Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if (user != null)
            {
                // Shows pings from teammates only, and skips the local user's own pings. The
                // ping's x and y map to world x and z at height 0.
                if ((user.teamID == i32TeamID) && (i64UID != NrTSingleton<CUser>.Instance.UID))
                {
                    SmartPingManager.Instance.SetPingType((SmartPingManager.ePingType) i32Type);
                    SmartPingManager.Instance.ShowSmartPingEffect(new Vector3(fPosX, 0.0f, fPosY));
                }
            }
        }
    }

    
    #region Sound AMB
    public void PlayAmb(string name)
    {
        AudioManager.Instance.PlayAMB(name);
    }
    public void StopAmb(string name)
    {
        AudioManager.Instance.StopAMB(name);
    }
    public void FadeOutAmb(string name)
    {
        AudioManager.Instance.FadeOutAMB(name, 0.0f);
    }
    #endregion

    //
    // 미니맵 시야확인용 Revealer
    //
    public void MakeMapRevealer(long _uid, Vector3d _pos, float _time, int _sight)
    {
        Vector3 pos = _pos.unityVector3;
        // When a local user exists, the revealer is created only for players on the same team as
        // the creator. If the local user has no BattlePlayer, nothing is created.
        if (NrTSingleton<CUser>.Instance != null)       // subviewer or simviewer
        {
            Simulator.BattlePlayer curPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

            if (curPlayer == null)
                return;// subviewer
            
            int curTeamID = curPlayer.teamID;

            int usedTeamID = SimBattleStage.battleRoom.GetPlayer(_uid).teamID;

            if (curTeamID != usedTeamID)
                return;
        }


        // Lifetime is shortened by 2 seconds: a 10-second reveal lasts 8. A value under 2 gives a
        // negative time.
        _time -= 2.0f;                  // 이펙트 효과 표시 시간 만큼 줄여줌
        GameObject go = InstantObjectManager.Make("Prefabs/Effects/MapRevealer", pos, _time, 0f, null, Vector3.zero, 0f, 1f, true, true, true);


        if (null == go)
        {
            Debug.LogError("맵 리빌러가 없습니다." + "Prefabs/Effects/MapRevealer " + _uid + " " + pos + " " + _time + " " + _sight);
            return;
        }

        // The reveal range is set only when a fog-of-war system exists and the object has a
        // FOWRevealer.
        if (FOWSystem.instance != null)
        {
            FOWRevealer r = go.GetComponent<FOWRevealer>();

            if (r != null)
                r.SetRange((float)_sight, FOWSystem.instance.revealMargin, 0.5f);
        }

        // Keeps the object under its creator's uid so RemoveMapRevealer can find it by area.
        if (revealerList.ContainsKey(_uid))
        {
            // 추가
            revealerList[_uid].Add(go);
        }
        else
        {
            // 생성
            revealerList.Add(_uid, new List<GameObject>());

            // 추가
            revealerList[_uid].Add(go);
        }
    }

    // revealer 제거
    public void RemoveMapRevealer(long _uid, float x, float y, float x2, float y2)
    {
        // A uid with no revealers does nothing.
        if (!revealerList.ContainsKey(_uid))
            return;

        List<GameObject> GOList = revealerList[_uid];

        for (int i = 0; i < GOList.Count; ++i)
        {
            // Drops destroyed entries in place. i-- rechecks the index that the next entry shifted
            // into.
            if (null == GOList[i])
            {
                GOList.RemoveAt(i);
                i--;
                continue;
            }

            Vector3 pos = GOList[i].transform.position;
            // Bounds are inclusive on both axes, with y compared against world z. With x = 5 and
            // x2 = 10, a revealer at x 10 is removed and one at 10.1 is kept.
            if (pos.x < x || pos.x > x2 || pos.z < y || pos.z > y2)
                continue;

            // go 지우기
            InstantObjectManager.Remove("Prefabs/Effects/MapRevealer", GOList[i]);
        }
    }

    //
    // 분당 마지막 유닛소환 이벤트
    //
    public void SetEvent_LastActionTimeCheck(float playtime)
    {
        if (NrTSingleton<CUser>.Instance == null)
            return;

        if (SimBattleStage.battleRoom == null)
            return;

        // Only defence-mode rooms raise the three last-action timing events, all with the same
        // play time.
        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.DEFENCEMODE)
            return;

        EventTriggerManager.Instance.OnEvent(typeof(Event_LastUnitMakeTimeCheck), playtime);
        EventTriggerManager.Instance.OnEvent(typeof(Event_LastBuildingMakeTimeCheck), playtime);
        EventTriggerManager.Instance.OnEvent(typeof(Event_LastUIClickTimeCheck), playtime);
    }

    public void SetEvent_BuildStart(long uid, int _kind)
    {
        if (NrTSingleton<CUser>.Instance == null)
            return;
        // Only the local user's own build start raises the event, and only in defence mode.
        if (NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }
        //uid 일때만 작동
        if (SimBattleStage.battleRoom == null)
            return;

        if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.DEFENCEMODE)
            return;
        EventTriggerManager.Instance.OnEvent(typeof(Event_BuildStart), _kind);
    }
    //
    // 관리자 기능
    //
    public void ShowRotateAllUnitUI(bool show)
    {
        // Forwards the show flag to the room viewer.
        BattleRoomViewer.viewer.ShowRotateAllUnitUI(show);
    }

    public void ShowRotateAllBuildingUI(bool show)
    {
        // Forwards the show flag to the room viewer.
        BattleRoomViewer.viewer.ShowRotateAllBuildingUI(show);
    }

    public void OffDropLimitRangeAllUnitUI()
    {
        // Turns drop-limit ranges off for every unit through the room viewer.
        BattleRoomViewer.viewer.OffDropLimitRangeAllUnitUI();
    }

    //
    // 관찰모드에서 추적 끄기
    //
    public void CameraUnitTrackingOff(long uid)
    {
        // Owner only. Tracking is cleared by setting a null target.
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
            return;

        MainCameraController mainCamera = GlobalFunc.GetCamera();

        if (mainCamera != null)
        {
            mainCamera.SetUnitTracking(null);
        }
    }

    //
    // 경보 필요시 경보발동
    //
    public void AlertAttackAlarm(long uid, Vector3d _pos)
    {
        Vector3 alarmPos = _pos.unityVector3;
        // Owner only, and it needs a camera.
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
            return;

        MainCameraController mainCamera = GlobalFunc.GetCamera();

        if (mainCamera == null)
        {
            return;
        }

        Vector3 nowCampos = mainCamera.GetCameraPos();

        // Horizontal distance between the camera and the alarm point.
        float currDist = NkArithmeticF.Distance2DFromVec3(nowCampos, alarmPos);

        // An alert fires only for points more than 17 units from the camera and while the viewer's
        // alert counter is below 2. Each alert increments the counter and stores the position.
        if (currDist > 17.0f && BattleRoomViewer.viewer.alertAttackAlarmCnt < 2)
        {
            PlayAudio2D("etc/ui_sfx_battle_warning", uid, false);
            GlobalFunc.SetSystemMessage(18, string.Empty, string.Empty);
            BattleRoomViewer.viewer.alertAttackAlarmCnt++;
            BattleRoomViewer.viewer.alertAttackAlarmPos = alarmPos;
        }
    }

    // UI에 xInit 갯수 갱신
    public void UpdateReserveUnitUI()
    {
        // Refreshes the reserved unit count UI with false. SendItemUse passes true.
        BattleRoomViewer.viewer.UpdateReservedUnitCountUI(false);
    }

    public void SetUseSpecialGeneral(int unitKind)
    {
        // Forwards the unit kind to the room viewer.
        BattleRoomViewer.viewer.SetUseSpecialGeneral(unitKind);
    }

    public void AllChangeResourceCapacity()
    {
        // Tells the territory to recompute every resource capacity.
        NrTSingleton<CTerritory>.Instance.AllChangeResourceCapacity();
    }

    /// <summary>
    /// 비네팅 효과
    /// </summary>
    /// <param name="darknessTime">비네팅을 발동시키는 시간</param>
    /// <param name="durationTime">비네팅이 발동된 상태가 유지되는 시간</param>
    /// <param name="maxDark">비네팅 강도</param>
    /// <param name="targetID">타겟지정</param>
    public void Vignetting(long uid, double scale, double darknessTime, double durationTime, double maxDark, int targetID, Vector3d pos)
    {
        // Owner only. It activates the camera's vignette object and applies the timing and
        // strength as floats.
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
            return;

        MobileAlphaPointVignetting vignetting = MainCameraController.CamVignetting;

        vignetting.gameObject.SetActive(true);

        vignetting.SetVignettingg((float)darknessTime, (float)durationTime, (float)maxDark);

        GameObject target = null;

        // A targetID above -1 parents the grid effect to that unit's base object. Otherwise the
        // effect stays in world space at pos.
        if (targetID > -1)
        {
            // 타겟지정
            BattleUnitViewer user = BattleRoomViewer.viewer.GetUnit((short)targetID);
            if (user != null)
            {
                target = user.obj.baseGO;
            }
        }

        // The grid effect lasts durationTime and uses scale.
        InstantObjectManager.Make("eff_grid_AlphaPoint", pos.unityVector3, (float)durationTime, target, (float)scale);
    }

    public void Usemap_SendCommon20(long uid, int type, byte[] data)
    {
        // Only the matching local UID sends. There is no -1 broadcast here.
        if (NrTSingleton<CUser>.Instance == null || NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }
        GS_USEMAP_COMMON_20_REQ req = new GS_USEMAP_COMMON_20_REQ();
        req.i32Type = type;
        
        // Copies at most 20 bytes. Longer data is cut at 20, and shorter data leaves the remaining
        // packet bytes at their defaults.
        for (int i = 0; i < data.Length && i < 20; i++)
        {
            req.data20[i] = data[i];
        }

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USEMAP_COMMON_20_REQ, req);
    }

    // 신규 대화창 사용 영지전 pvp
    public void Usemap_DisplayQuestMessage(long uid, string textKey, int questTalkSide)
    {
        if (NrTSingleton<CUser>.Instance == null || NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }

        // Builds a talk action at runtime, sets its text, side, default dialogue and no emotion,
        // then runs OnActive before Init.
        PvPAction_QuestTalk action = ScriptableObject.CreateInstance<PvPAction_QuestTalk>();
        action.TextKey = textKey;
        action.Side = (QuestTalkDlg._QUEST_TALK_SIDE)questTalkSide;
        action.Dialogue = QuestTalkDlg._QUEST_TALK_DIALOGUE.DEFAULT;
        action.Emotion = QuestTalkDlg._QUEST_TALK_EMOTION.NONE;
        action.OnActive();
        action.Init();

        QuestTalkDlg Dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);

        // The next button is hidden, so the dialog does not offer paging.
        Dlg.ShowNextButton(false); 

    }

    // 신규 대화창 숨기기 pvp
    public void Usemap_HideQuestMessage(long uid, int questTalkSide)
    {
        if (NrTSingleton<CUser>.Instance == null || NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }

        // Runtime hide action for the given side.
        PvPAction_QuestTalkHide action = ScriptableObject.CreateInstance<PvPAction_QuestTalkHide>();
        action.Direction = (QuestTalkDlg._QUEST_TALK_SIDE)questTalkSide;
        action.Init();
    }

    public void Usemap_GetServerValues(long uid)
    {
        // Has no uid filter. Every client that receives this call sends the request.
        Debug.Log(string.Format("Usemap_GetServerValues uid:{0} mapKind:{1}",uid, SimBattleStage.battleRoom.PvPMapIndex));
        GS_USEMAP_VALUE_GET_REQ req = new GS_USEMAP_VALUE_GET_REQ();
        req.UserID = uid;
        req.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
        // The request frame is set two frames after the current simulation frame.
        req.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USEMAP_VALUE_GET_REQ, req);
    }

    // 영지전에 사용
    public void Usemap_GetServerValue(long uid, int serverValueIdx, int playerValueIdx)
    {
        NDebug.Log("Usemap_GetServerValue uid:" + uid + " mapkind:" + SimBattleStage.battleRoom.PvPMapIndex + " serverIdx:" + (serverValueIdx + 1) + " playerIdx:" + playerValueIdx);
        GS_USEMAP_VALUE_PARAM_GET_REQ req = new GS_USEMAP_VALUE_PARAM_GET_REQ();
        req.UserID = uid;
        req.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
        // The server's parameter index starts at 1, so serverValueIdx 0 is sent as 1. The player
        // index is sent unchanged.
        req.ParamIndex = serverValueIdx + 1;            // 서버에서 1번부터 시작
        req.PlayerParamIndex = playerValueIdx;
        req.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USEMAP_VALUE_PARAM_GET_REQ, req);
    }

    public void Usemap_SetServerValues(long uid)
    {
        // Passes when uid matches the local UID, or when uid is negative. The player must also
        // exist in the room.
        if (NrTSingleton<CUser>.Instance == null || (NrTSingleton<CUser>.Instance.UID != uid && uid >= 0))// -1은 모두
            return;

        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
        if (player == null)
            return;

        Debug.Log(string.Format("Usemap_SetServerValue uid:{0} mapKind:{1}",uid,SimBattleStage.battleRoom.PvPMapIndex));
        GS_USEMAP_VALUE_SET_REQ req = new GS_USEMAP_VALUE_SET_REQ();
        req.UserID = uid;
        req.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
        req.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;

        // Sends all 30 of the player's usemap values in order.
        for (int i = 0; i < 30; i++)
        {
            req.Param[i] = player.usemapValues[i];
        }
        
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USEMAP_VALUE_SET_REQ, req);
    }

    // 영지전에 사용
    public void Usemap_SetServerValue(long uid, int serverValueIdx, int playerValueIdx)
    {
        // Same uid rule as Usemap_SetServerValues. The server index is made 1-based, and one value
        // is sent from the player's playerValueIdx.
        if (NrTSingleton<CUser>.Instance == null || (NrTSingleton<CUser>.Instance.UID != uid && uid >= 0))  // -1은 모두
            return;

        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
        if (player == null)
            return;

        Debug.Log(string.Format("Usemap_SetServerValue uid:{0} mapKind:{1} serverIdx:{2} playerIdx:{3} Value:{4}",
            uid,SimBattleStage.battleRoom.PvPMapIndex,serverValueIdx + 1,playerValueIdx,player.usemapValues[playerValueIdx]));
        GS_USEMAP_VALUE_PARAM_SET_REQ req = new GS_USEMAP_VALUE_PARAM_SET_REQ();
        req.UserID = uid;
        req.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
        req.ParamIndex = serverValueIdx + 1;
        req.PlayerParamIndex = playerValueIdx;
        req.Param = player.usemapValues[playerValueIdx];
        req.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USEMAP_VALUE_PARAM_SET_REQ, req);
    }

    public void Usemap_MissionText(long uid, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2)
    {
        // Only the local UID updates mission text.
        if (NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }

        string text = ValtaNix.NTextManager.Instance.GetText("usemap", textIdx);
        if (attackMainPvpDlg == null)
        {
            return;
        }
        // When either value index is non-negative, the room viewer is asked to keep substituting
        // those player values into the text.
        if (valueIdx1 >= 0 || valueIdx2 >= 0)
        {
            BattleRoomViewer.viewer.SetUpdateMissionTextValue(true, valueIdx1, valueIdx2, text, SimBattleStage.battleRoom.GetPlayer(uid));
        }

        // Placeholders are replaced before display. A negative infoTextIdx clears the info line.
        string parserMission = BattleRoomViewer.viewer.ReplaceMissionText(text);
        attackMainPvpDlg.set_mission_text(parserMission);

        if (infoTextIdx >= 0)
        {
            string info = ValtaNix.NTextManager.Instance.GetText("usemap", infoTextIdx);
            attackMainPvpDlg.set_mission_info_text(info, false);
        }
        else
        {
            attackMainPvpDlg.set_mission_info_text(string.Empty, false);
        }
        
    }

    public void Usemap_MissionTextHide(long uid, int type)
    {
        if (NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }

        if (attackMainPvpDlg == null)
        {
            return;
        }

        // Type 1 plays the success effect before the text is hidden. Other types just hide it.
        if (type == 1)
        {
            // 성공했다.
            attackMainPvpDlg.Show_mission_success_eff();
        }
        
        attackMainPvpDlg.inactive_mission_text();

        // Clears the live value substitution using -1 indexes and no player.
        BattleRoomViewer.viewer.SetUpdateMissionTextValue(false, -1, -1, string.Empty, null);
    }

    public void Usemap_ShowPoint(long uid, Vector3d _pos, float direction, float size)
    {
        Vector3 pos = _pos.unityVector3;
        if( NrTSingleton<CUser>.Instance.UID != uid )
        {
            return;
        }

        // The key is the integer x, then the integer z, then x again. Position (12.7, 0, 3.2)
        // gives "12312".
        string key = string.Format("{0}{1}{0}", (int)pos.x, (int)pos.z);
        // An existing marker is reset, moved to height 1, scaled and rotated by direction around
        // z, then reactivated on the Default layer.
        if( usemap_showPointDic.ContainsKey(key) )
        {
            GameObject point = usemap_showPointDic[key];
            GameObject arrow = NkUtil.GetChild(point, "Tuto_Arrow");
            arrow.transform.localPosition = Vector3.zero;
            arrow.transform.eulerAngles = Vector3.zero;
            arrow.transform.localScale = Vector3.one;
            point.transform.position = new Vector3(pos.x, 1.0f, pos.z);
            point.transform.localScale = new Vector3(size, size, size);
            point.transform.eulerAngles = Vector3.zero;
            point.transform.Rotate(new Vector3(0, 0, 1), direction);
            GameObject sprite = NkUtil.GetChild(point, "Sprite (tuto_arrow)");
            if( sprite != null )
            {
                sprite.transform.eulerAngles = new Vector3(55, 45, 0);
                sprite.transform.Rotate(new Vector3(0, 0, 1), direction);
            }
            point.SetActive(true);
            NkUtil.SetAllChildLayer(point, LayerMask.NameToLayer("Default"));
        }
        else
        {
            // A new marker is created with MakeForce, -1 times and scale 1. It is added to the
            // dictionary only when creation succeeded.
            GameObject point = InstantObjectManager.MakeForce("Interface/tuto_arrow_object", Vector3.zero, -1.0f, -1.0f, null, 1.0f);
            if (null != point)
            {
                GameObject arrow = NkUtil.GetChild(point, "Tuto_Arrow");
                arrow.transform.localPosition = Vector3.zero;
                arrow.transform.eulerAngles = Vector3.zero;
                arrow.transform.localScale = Vector3.one;
                point.transform.position = new Vector3(pos.x, 1.0f, pos.z);
                point.transform.localScale = new Vector3(size, size, size);
                point.transform.eulerAngles = Vector3.zero;
                GameObject sprite = NkUtil.GetChild(point, "Sprite (tuto_arrow)");
                if (sprite != null)
                {
                    // The sprite gets a fixed tilt of (55, 45, 0) and is then turned by direction
                    // around its z axis.
                    sprite.transform.eulerAngles = new Vector3(55, 45, 0);
                    sprite.transform.Rotate(new Vector3(0, 0, 1), direction);
                }
                point.SetActive(true);
                NkUtil.SetAllChildLayer(point, LayerMask.NameToLayer("Default"));

                usemap_showPointDic.Add(key, point);
            }
        }
    }

    public void Usemap_ShowPointHide(long uid, Vector3d _pos)
    {
        if(NrTSingleton<CUser>.Instance.UID != uid)
        {
            return;
        }
        Vector3 pos = _pos.unityVector3;
        // A negative x or z removes every marker. Values are copied to a list first, and the
        // dictionary is cleared once at the end.
        if( pos.x < 0 || pos.z < 0 )
        {
            List<GameObject> usemap_portals = new List<GameObject>();
            foreach( var item in usemap_showPointDic.Values )
            {
                usemap_portals.Add(item);
            }
            for( int i=0; i<usemap_portals.Count; i++ )
            {
                InstantObjectManager.Remove("interface/tuto_arrow_object", usemap_portals[i]);
                usemap_portals[i] = null;
            }
            usemap_showPointDic.Clear();
        }
        else
        {
            // Otherwise only the marker whose key matches the integer position is removed.
            string key = string.Format("{0}{1}{0}", (int)pos.x, (int)pos.z);
            if (usemap_showPointDic.ContainsKey(key))
            {
                InstantObjectManager.Remove("interface/tuto_arrow_object", usemap_showPointDic[key]);
                usemap_showPointDic.Remove(key);
            }
        }
    }

    // 특정 자신을 유닛을 면이나 마우스에 잡히게 하기
    public void Usemap_SelectUnits(long uid, List<Simulator.BattleUnit> unitList)
    {
        // Owner or -1 only, and returns on a null or empty list.
        if ((!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) && uid != -1) || unitList == null || unitList.Count == 0)
        {
            return;
        }

        MainCameraController mainCamera = GlobalFunc.GetCamera();

        if (mainCamera == null)
        {
            return;
        }

        mainCamera.RtsUnitSelect(unitList);
    }

    public void Usemap_ShowCountDownTimer(long uid, int timeSec)
    {
        // Owner or -1 only. Forwards the seconds to the dialog's countdown.
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) && uid != -1)
            return;

        attackMainPvpDlg.ShowCountDownTimer(timeSec);
    }

    public void Usemap_Defeat(long uid)
    {
        Debug.Log("Defeate Player:" + uid);
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) && uid != -1)
        {
            return;
        }

        // 우선 게임을 진행하는 중이면 게임 도중 포기로 판단하고 서버에게 요청함.
        // 게임이 끝난 시점인데 이쪽으로 들어왔다면 UI가 열려서 포기 판정 받으면 안됨.

        if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay)
        {
            // 로비로 강제 종료
            SimBattleStage.forceQuit = true;
            Debug.Log("Defeate SoloPlay - Player:" + uid);
        }
        else
        {
            GS_PVP_PLUNDER_DROPOUT_REQ req = new GS_PVP_PLUNDER_DROPOUT_REQ();
            req.i32RoomID = SimBattleStage.battleRoom.RoomID;

            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, req);
            Debug.Log("Defeate MultiPlay - Player:"+uid+" roomId:"+req.i32RoomID);
        }
    }

    public void Usemap_PlayerCommandControl(long uid, bool displayControl, bool unitControl)
    {
        if (!NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) && uid != -1)
        {
            return;
        }

        MainCameraController mainCamera = GlobalFunc.GetCamera();

        if (mainCamera == null)
        {
            return;
        }

        // displayControl drives the camera lock and unitControl is assigned to
        // DisableClientControl, for the owner or for every client when uid is -1.
        mainCamera.SetCameraLock(displayControl);
        mainCamera.DisableClientControl = unitControl;
    }

#region Debug Map
    
    public void ScreenLog(string logMsg)
    {
        // Prints the message on screen.
        ScreenPrinter.Print(logMsg);
    }

    public void DbgMapHack(bool show)
    {
        // show sets FlagFOW to 0 and hiding sets it to 1. Nothing happens without a fog-of-war
        // system.
        if (FOWSystem.instance == null)
            return;

        if (show)
        {
            FOWSystem.instance.FlagFOW = 0;

        }
        else
        {
            FOWSystem.instance.FlagFOW = 1;
        }
    }

    //
    // 바로만들기 체크박스
    //
    public void DbgFastMake()
    {
        // Forwards to the room viewer's fast-make debug option when a viewer exists.
        if (BattleRoomViewer.viewer != null)
            BattleRoomViewer.viewer.Dbg_FastMake();
    }

    // 시작시 초기화
    public void DbgInitPerformance(int maxCnt)
    {
        // The per-sample arrays get one extra slot. maxCnt 600 allows sample indexes 0 to 600.
        maxCnt += 1;
        DbgCallCheckCnt = 0;
        DbgSaveCnt = 0;
        DbgLastSaveCnt = 0;
        DbgPerformanceRecordList = new List<DbgPerformanceRecord>();
        DbgFrameFPS = new float[maxCnt];
        DbgFrameCallGC = new float[maxCnt];
        DbgFrameGCS = new long[maxCnt];
        DbgFrameMonoMem = new long[maxCnt];
        DbgFrameMem = new long[maxCnt];

        // FPS extremes start at sentinels so the first qualifying samples replace them.
        DbgMinFps = 100000;
        DbgMaxFps = -100000;

        DbgUnitMax = 0;
        DbgBuildingMax = 0;
        DbgUnitSum = 0;
        DbgBuildingSum = 0;

        // With the previous heap set to 10,000,000, a first sample of 12,000,000 records growth of
        // 2,000,000, and a smaller first sample records 0.
        beforeMonoMemory = 10000000;
        Fps.Reset();
    }
    // 게임 플레이중에 체크
    public void DbgCheckPerformance()
    {
        if (BattleRoomViewer.viewer == null)
        {
            return;
        }

        // App memory is read on samples 0, 200, 400 and so on. It uses the profiler object total
        // when the profiler is supported and the utility's app memory otherwise.
        if (DbgCallCheckCnt % 200 == 0)
        {
            if (Profiler.supported)
            {
                lastCheckAppMemory = MemoryByUnity.GetObjectTypeTotalMemory();
            }
            else
            {
                lastCheckAppMemory = NrTSingleton<NrUtilManager>.Instance.getNrUtil().GetAppMemory();
            }
            
        }
        DbgFrameFPS[DbgCallCheckCnt] = Fps.GetFPS();
        DbgFrameCallGC[DbgCallCheckCnt] = Fps.GetgcCount();
        DbgFrameMem[DbgCallCheckCnt] = lastCheckAppMemory;
        long curMonoMem = Fps.GetgcTotalMemory();
        // Only heap growth is recorded. A shrink or no change, for example after a collection,
        // gives 0.
        if (beforeMonoMemory >= curMonoMem)
            DbgFrameGCS[DbgCallCheckCnt] = 0;
        else
            DbgFrameGCS[DbgCallCheckCnt] = curMonoMem - beforeMonoMemory;
        beforeMonoMemory = curMonoMem;
        DbgFrameMonoMem[DbgCallCheckCnt] = curMonoMem;


        // The first 61 samples (indexes 0 to 60) are ignored for the minimum. After that, each new
        // minimum is shown as a system message and recorded with the elapsed time.
        if (DbgMinFps > DbgFrameFPS[DbgCallCheckCnt] && DbgCallCheckCnt > 60)
        {
            DbgMinFps = DbgFrameFPS[DbgCallCheckCnt];
            double time = SimBattleStage.battleRoom.ElapsedTime;
            SetSystemMessage(string.Format("Min FPS:{0:0.0} [{1:0.0}s] ", DbgMinFps, time), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 5000);
            DbgPerformanceRecordList.Add(new DbgPerformanceRecord("Min", (float)time, DbgMinFps));
        }

        // The maximum is tracked from the first sample.
        if (DbgMaxFps < DbgFrameFPS[DbgCallCheckCnt])
            DbgMaxFps = DbgFrameFPS[DbgCallCheckCnt];

        int tmpVal = 0;
        // Unit and building counts feed both the period peak and the period sum.
        tmpVal = SimBattleStage.battleRoom.GetAllUnitCnt();
        if (DbgUnitMax < tmpVal)
            DbgUnitMax = tmpVal;
        DbgUnitSum += tmpVal;

        tmpVal = SimBattleStage.battleRoom.GetAllBuildingCnt();
        if (DbgBuildingMax < tmpVal)
            DbgBuildingMax = tmpVal;
        DbgBuildingSum += tmpVal;

        int ownTeamid = 0;
        // Refreshes the main PvP UI with the win score and elapsed time. The team id it returns is
        // not used.
        attackMainPvpDlg.UpdateMainPvPUI(SimBattleStage.battleRoom.WinScore, 0, 0, 0, ref ownTeamid, (float)SimBattleStage.battleRoom.ElapsedTime);

        // Advances the sample index last, so every array above was written at the same index.
        DbgCallCheckCnt++;
    }

    // 30초마다 정보 저장
    public void DbgSavePerformance(int cnt)
    {
        // The GC figure is a snapshot of the last sample in the period, not an average.
        DbgRecCallGC[DbgSaveCnt] = DbgFrameCallGC[cnt - 1];

        // Stores the period's FPS extremes and resets them for the next period.
        DbgRecMinFps[DbgSaveCnt] = DbgMinFps;
        DbgRecMaxFps[DbgSaveCnt] = DbgMaxFps;
        DbgMinFps = 100000;
        DbgMaxFps = -100000;

        // Sums samples DbgLastSaveCnt to cnt - 1 and then divides by DbgCallCheckCnt -
        // DbgLastSaveCnt. Callers pass the current sample count so the two ranges match. With
        // samples 100 to 199 summing to 5800 FPS, the mean is 58.
        for (int i = DbgLastSaveCnt; i < cnt; ++i)
        {
            DbgRecFPS[DbgSaveCnt] += DbgFrameFPS[i];
            DbgRecGCS[DbgSaveCnt] += DbgFrameGCS[i];
            DbgRecMonoMem[DbgSaveCnt] += DbgFrameMonoMem[i];
            DbgRecMem[DbgSaveCnt] += DbgFrameMem[i];
        }
        DbgRecFPS[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRecGCS[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRecMonoMem[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRecMem[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);

        // Second pass: the mean squared difference from the stored mean, giving the variance. The
        // long arrays use integer division and truncate.
        for (int i = DbgLastSaveCnt; i < cnt; ++i)
        {
            DbgRec2FPS[DbgSaveCnt] += (DbgFrameFPS[i] - DbgRecFPS[DbgSaveCnt]) * (DbgFrameFPS[i] - DbgRecFPS[DbgSaveCnt]);
            DbgRec2GCS[DbgSaveCnt] += (DbgFrameGCS[i] - DbgRecGCS[DbgSaveCnt]) * (DbgFrameGCS[i] - DbgRecGCS[DbgSaveCnt]);
            DbgRec2MonoMem[DbgSaveCnt] += (DbgFrameMonoMem[i] - DbgRecMonoMem[DbgSaveCnt]) * (DbgFrameMonoMem[i] - DbgRecMonoMem[DbgSaveCnt]);
            DbgRec2Mem[DbgSaveCnt] += (DbgFrameMem[i] - DbgRecMem[DbgSaveCnt]) * (DbgFrameMem[i] - DbgRecMem[DbgSaveCnt]);
        }
        DbgRec2FPS[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRec2GCS[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRec2MonoMem[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRec2Mem[DbgSaveCnt] /= (DbgCallCheckCnt - DbgLastSaveCnt);

        // Average counts use integer division over the same number of samples. The peaks and sums
        // are then reset.
        DbgRecUnitAver[DbgSaveCnt] = DbgUnitSum / (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRecUnitMax[DbgSaveCnt] = DbgUnitMax;
        DbgRecBuildingAver[DbgSaveCnt] = DbgBuildingSum / (DbgCallCheckCnt - DbgLastSaveCnt);
        DbgRecBuildingMax[DbgSaveCnt] = DbgBuildingMax;
        DbgUnitSum = 0;
        DbgBuildingSum = 0;
        DbgUnitMax = 0;
        DbgBuildingMax = 0;

        // Shows the period's means as a system message for 5000.
        SetSystemMessage(string.Format("FPS:{0:0.0}, GCS:{1:0.0}, Mono:{2}, Mem:{3}", DbgRecFPS[DbgSaveCnt], DbgRecGCS[DbgSaveCnt], DbgRecMonoMem[DbgSaveCnt], DbgRecMem[DbgSaveCnt]), GameDef.eSYSTEM_MESSAGE_TYPE.NEGATIVE, 5000);

        // Moves to the next summary slot and starts the next period at cnt.
        DbgSaveCnt++;
        DbgLastSaveCnt = cnt;
    }

    // 게임 종료후 정보 보여줌
    public void DbgEndPerformance()
    {
        // Opens the PvP result dialog and passes it every stored period array and the recorded
        // events.
        PVP_BattleResultDlg dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);

        dlg.SetDbgData(
            DbgRecFPS,
            DbgRec2FPS,
            DbgRecCallGC,
            DbgRecCallGC,
            DbgRecGCS,
            DbgRec2GCS,
            DbgRecMonoMem,
            DbgRec2MonoMem,
            DbgRecMem,
            DbgRec2Mem,
            DbgRecMinFps,
            DbgRecMaxFps,
            DbgRecUnitAver,
            DbgRecUnitMax,
            DbgRecBuildingAver,
            DbgRecBuildingMax,
            DbgPerformanceRecordList);

        dlg.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL);
    }

    public void DbgPathFindCnt(int type)
    {
        // Increments the path-find debug counter for the given type.
        GlobalFunc.battleDbg_pathFindCnt[type] += 1;
    }

    public void PerformanceWrite(string strLog)
    {
        // Logs with the current simulation frame and elapsed time.
        SubBattleRoomViewer.PerformanceLog.Log(SimBattleStage.battleRoom.SimFrame, (float)SimBattleStage.battleRoom.ElapsedTime, string.Format("{0}", strLog));
    }


    #endregion
}
