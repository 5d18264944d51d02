/*
 * Stages the lobby's 3D scene: general units standing at pose points around a table, the table and
 * lobby menu objects, and floating menu titles above them. Initialize must run first, because it
 * sizes every per-slot array from the user's general table slots and finds the scene transforms by
 * name. GeneralSetting then creates or reuses one unit per slot. The selection methods move one
 * unit, or a separately created preview unit, to the select pose and park the rest below the
 * scene. A shared disableAnimation flag blocks new animation requests while a timed skill sequence
 * is still pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LobbyObj
{
    /// <summary>
    /// Each value carries a string through eStr that eString.Get returns; Initialize uses those
    /// strings as child names to find objects. Several values share a string ("Back", "menutitle"),
    /// so only the enum value is unique. General001 to General007 are used through ToString, not
    /// through their attribute strings.
    /// </summary>
    public enum eStrObj
    {
        [eStr("TopLeft")] TopLeft = 0,
        [eStr("TopRight")] TopRight,
        [eStr("BottomLeft")] BottomLeft,
        [eStr("BottomRight")] BottomRight,
        [eStr("lobby_table")] Table,
        [eStr("lobby_obj_05")] TableStrategy,
        [eStr("lobby_obj_04")] TableCastle,
        [eStr("lobby_obj_03")] LobbyRecord,
        [eStr("lobby_obj_01")] LobbyGuild,
        [eStr("General001")] General001,
        [eStr("General002")] General002,
        [eStr("General003")] General003,
        [eStr("General004")] General004,
        [eStr("General005")] General005,
        [eStr("General006")] General006,
        [eStr("General007")] General007,
        [eStr("Back")] Btn_StrategyBack,
        [eStr("Btn_Next")] Btn_StrategyNext,
        [eStr("Btn_Before")] Btn_StrategyBefore,
        [eStr("Story")] Btn_StrategyStory,
        [eStr("FreeBattle")] Btn_StrategyFreeBattle,
        [eStr("RankingBattle")] Btn_StrategyRankingBattle,
        [eStr("MyInfo")] Btn_StrategyMyInfo,
        [eStr("Back")] Btn_CastleBack,
        [eStr("Btn_Next")] Btn_CastleNext,
        [eStr("Btn_Before")] Btn_CastleBefore,
        [eStr("Conquest")] Btn_CastleConquest,
        [eStr("Story")] Btn_CastleStory,
        [eStr("UnitCondition")] Btn_CastleUnitCondition,
        [eStr("GetResource")] Btn_CastleGetResource,
        [eStr("GoCastle")] Btn_CastleGoCastle,
        [eStr("Attack")] Btn_CastleAttack,
        [eStr("QuestSelect_New8")] Dlg_StrategyQuestMap,
        [eStr("menutitle")] Head_Strategy,
        [eStr("menutitle")] Head_Castle,
        [eStr("menutitle")] Head_Guild,
        [eStr("menutitle")] Head_Record

    }

    #region private member
    /// <summary>
    /// Holds 0 until Initialize copies in the length of the user's general table slot array.
    /// </summary>
    private int MAX_GENERAL = 0;

    private Transform generalSelectPos = null;
    /// <summary>
    /// Per-slot standing pose, filled in Initialize: slot 0 uses child "victor", and slot 3, for
    /// example, uses "after_003".
    /// </summary>
    private Transform[] generalAfterPos = null;

    private TUnitObj[] generalObj = null;
    /// <summary>
    /// Filled in GeneralSetting when a slot's unit is created successfully, and used for rim
    /// colors.
    /// </summary>
    private AdjustRim[] generalAdjustRim = null;
    private TUnitObj generalTempObj = null; // 상세보기 용도의 장수
    /// <summary>
    /// Stays -1 until SelectGeneralSetting gets a valid slot; RotateGeneral(float) and
    /// GetSelectGeneralObj read it.
    /// </summary>
    private int lastSelectGeneralSlot = -1;

    Dictionary<eStrObj, Transform> lobbyObjPos = null;
    LobbyCameraController lobbyCam;

    /// <summary>
    /// Set when a SKILL_READY sequence starts and cleared by the timer callbacks or GeneralSetting;
    /// while true, both animation request methods return at once.
    /// </summary>
    bool disableAnimation = false;

    #endregion


    /// <summary>
    /// Every other method except SetLobbyCamera indexes the arrays built here, so they throw if
    /// this has not run; only GeneralSetting checks for that. GameObject.Find returns null for a
    /// missing name, and the .transform access then throws.
    /// </summary>
    public void Initialize()
    {
        disableAnimation = false;

        MAX_GENERAL = NrTSingleton<CUser>.Instance.UserGeneralTableSlot.Length;
        generalObj = new TUnitObj[MAX_GENERAL];
        generalAdjustRim = new AdjustRim[MAX_GENERAL];
        generalAfterPos = new Transform[MAX_GENERAL];

        Transform poseTr = GameObject.Find("tt_pose").transform;
        Transform tableTr = GameObject.Find("lobby_table").transform;
        Transform lobbyObj = GameObject.Find("lobby_obj").transform;

        generalAfterPos[0] = NkUtil.GetChild(poseTr, "victor");
        for (int i = 1; i < MAX_GENERAL; i++)
            generalAfterPos[i] = NkUtil.GetChild(poseTr, string.Format("after_00{0}", i));
        generalSelectPos = NkUtil.GetChild(poseTr, "select_pose");

        // A new dictionary is built on each call; only these five keys exist, so ShowLobbyObj or
        // MakeMenuHeadUp with any other key throws KeyNotFoundException.
        lobbyObjPos = new Dictionary<LobbyObj.eStrObj, Transform>();

        lobbyObjPos.Add(eStrObj.Table, tableTr);
        lobbyObjPos.Add(eStrObj.TableStrategy, NkUtil.GetChild(tableTr, eString.Get(eStrObj.TableStrategy)));
        lobbyObjPos.Add(eStrObj.TableCastle, NkUtil.GetChild(tableTr, eString.Get(eStrObj.TableCastle)));
        lobbyObjPos.Add(eStrObj.LobbyRecord, NkUtil.GetChild(lobbyObj, eString.Get(eStrObj.LobbyRecord)));
        lobbyObjPos.Add(eStrObj.LobbyGuild, NkUtil.GetChild(lobbyObj, eString.Get(eStrObj.LobbyGuild)));

    }
    
    /// <summary>
    /// Removes only the slot units; the preview unit in generalTempObj is not touched here.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < generalObj.Length; i++)
        {
            if (generalObj[i] == null)
                continue;

            generalObj[i].Remove();
            generalObj[i] = null;
        }
    }

    public void SetLobbyCamera(LobbyCameraController _lobbyCamera)
    {
        lobbyCam = _lobbyCamera;
    }

    /// <summary>
    /// Only accepts keys registered in Initialize.
    /// </summary>
    public void ShowLobbyObj(eStrObj obj, bool show)
    {
        lobbyObjPos[obj].gameObject.SetActive(show);
    }

    /// <summary>
    /// Brings each slot in line with the user's slot data: it keeps a unit whose kind still
    /// matches, removes a stale one and creates any that are missing.
    /// </summary>
    public void GeneralSetting()
    {
        if (generalObj == null)
        {
            NDebug.LogError("[LobbyObj] GeneralSetting is Null");
            return;
        }

        Vector3 pos = Vector3.zero;
        for (short i = 0; i < MAX_GENERAL; i++)
        {
            int generalKind = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i];

            if (generalObj[i] != null)
            {
                // Example: if slot 2 held kind 1001 and the data now says 1005, the old unit is
                // removed and a new one is created below; if the data says 0, it is removed and
                // the slot is skipped.
                if ((generalKind <= 0) || (generalObj[i].kind != generalKind))
                {
                    generalObj[i].Remove();
                    generalObj[i] = null;
                }
            }

            // Kind 1030 bypasses both the positive-kind test and the territory existence check.
            if(generalKind != 1030)
            {
                if (generalKind <= 0 || !NrTSingleton<CTerritory>.Instance.IsExistUnit(generalKind))
                    continue;
            }
            
            pos = generalAfterPos[i].position;

            // A reused unit of the same kind is not recreated; it is only repositioned and its
            // appear animation replayed.
            if (generalObj[i] == null)
                generalObj[i] = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, (Int16)generalKind, pos.x, pos.z, generalKind, 0, 1, true, true, GameDef.eLayer.PERCEIVER) as TUnitObj;

            // On failure the slot may hold null or an object without baseGO, and its
            // generalAdjustRim entry keeps any earlier value.
            if (generalObj[i] == null || generalObj[i].baseGO == null)
            {
                string logStr = string.Format("[GeneralSetting] 장수 생성 실패 kind:{0}", generalKind);
                NDebug.LogError(logStr);
            }
            else
            {
                generalObj[i].baseGO.transform.position = pos;
                generalObj[i].LookAt(lobbyObjPos[eStrObj.Table].position);
                generalObj[i].PlayAnimation(GameDef.eAni.APPEAR_RIGHT, true);
                generalObj[i].SetUseTeamColor(false);
                generalAdjustRim[i] = generalObj[i].baseGO.GetComponentInChildren<AdjustRim>();                
            }
        }

        // Resets every cached rim to color type 0 and clears the animation lock, so a pending
        // skill sequence no longer blocks requests.
        SetGeneralRimColor(0);
        disableAnimation = false;
    }

    /// <summary>
    /// Requests are dropped while a skill sequence is pending; an out-of-range or empty slot only
    /// logs an error.
    /// </summary>
    public void GeneralPlayAnimation(int slotNum, GameDef.eAni animation, bool force)
    {
        if (disableAnimation == true)
            return;

        if (slotNum >= generalObj.Length || slotNum < 0)
        {
            NDebug.LogError("[GeneralPlayAnimation] 슬롯 번호 값이 이상합니다. " + slotNum);
            return;
        }

        if (generalObj[slotNum] == null)
        {
            NDebug.LogError("[GeneralPlayAnimation] 해당 슬롯이 null 입니다. " + slotNum);
            return;
        }

        generalObj[slotNum].PlayAnimation(animation, force, 1f, true);
        // SKILL_READY schedules SKILL_POSE after 2.34 s. For kind 1036 the special path plays
        // SKILL_POSE at 2.34 s and the idle animation at 3.84 s, and the lock is released only
        // then. For other kinds the lock is released at 2.34 s.
        if (animation == GameDef.eAni.SKILL_READY)
        {
            if(generalObj[slotNum].kind == 1036)
                GlobalFunc.WaitFunc(2.34f, new WaitTimerFunc.TimerCallBackFunc(PlaySpecialSkillAnimation), generalObj[slotNum]);
            else
                GlobalFunc.WaitFunc(2.34f, new WaitTimerFunc.TimerCallBackFunc(PlaySkillAnimation), generalObj[slotNum]);
            
            disableAnimation = true;
        }
        
    }

    /// <summary>
    /// Same sequence as GeneralPlayAnimation, applied to the preview unit; a missing preview
    /// returns silently without logging.
    /// </summary>
    public void GeneralTempPlayAnimation(GameDef.eAni animation, bool force)
    {
        if (disableAnimation == true)
            return;

        if (generalTempObj == null || generalTempObj.baseGO == null)
            return;

        generalTempObj.PlayAnimation(animation, force, 1f, true);
        if (animation == GameDef.eAni.SKILL_READY)
        {
            if(generalTempObj.kind == 1036)
                GlobalFunc.WaitFunc(2.34f, new WaitTimerFunc.TimerCallBackFunc(PlaySpecialSkillAnimation), generalTempObj);
            else
                GlobalFunc.WaitFunc(2.34f, new WaitTimerFunc.TimerCallBackFunc(PlaySkillAnimation), generalTempObj);

            disableAnimation = true;
        }
    }
    #region Chara Animation delegate function
    /// <summary>
    /// The lock is cleared before the null check, so even a null argument unlocks animation
    /// requests.
    /// </summary>
    private void PlaySkillAnimation(System.Object obj)
    {
        disableAnimation = false;

        if (obj == null)
        {
            return;
        }
        
        TUnitObj tObj = obj as TUnitObj;
        if(tObj != null)
            tObj.PlayAnimation(GameDef.eAni.SKILL_POSE);
    }

    private void PlayLobbyIdleAnimation(System.Object obj)
    {
        disableAnimation = false;

        if (obj == null)
        {
            return;
        }

        TUnitObj tObj = obj as TUnitObj;
        if (tObj != null)
            tObj.PlayAnimation(GameDef.eAni.APPEAR_RIGHT, false, 1f, true);
    }

    /// <summary>
    /// This does not clear the lock; PlayLobbyIdleAnimation does it 1.5 s later. If obj is null or
    /// not a TUnitObj, the lock stays set until GeneralSetting clears it.
    /// </summary>
    private void PlaySpecialSkillAnimation(System.Object obj)
    {
        if (obj == null)
        {
            return;
        }

        TUnitObj tObj = obj as TUnitObj;
        if (tObj != null)
        {
            tObj.PlayAnimation(GameDef.eAni.SKILL_POSE);
            GlobalFunc.WaitFunc(1.5f, new WaitTimerFunc.TimerCallBackFunc(PlayLobbyIdleAnimation), tObj);
        }
    }
    #endregion

    /// <summary>
    /// A negative slotNum skips selection entirely and only removes the preview unit; a slot at or
    /// past the array length logs an error and returns.
    /// </summary>
    public void SelectGeneralSetting(int slotNum)
    {
        if (slotNum >= generalObj.Length)
        {
            NDebug.LogError("[SelectGeneralSetting] 장수 수보다 큰 슬롯 번호가 넘어왔습니다. " + slotNum);
            return;
        }

        if (slotNum >= 0 && generalObj[slotNum] == null)
        {
            NDebug.LogError("[SelectGeneralSetting] 해당 장수 슬롯은 Null 입니다. " + slotNum);
            return;
        }

        if (slotNum >= 0)
        {
            lastSelectGeneralSlot = slotNum;   

            for (int i = 0; i < generalObj.Length; i++)
            {
                if (generalObj[i] == null || generalObj[i].baseGO == null)
                    continue;

                if (slotNum == i)
                    continue;
                
                // Units are parked at y = -10 rather than removed, so SelectGeneralSettingClear
                // can restore them to their generalAfterPos poses.
                generalObj[i].baseGO.transform.position = new Vector3(0f, -10f, 0f);
            }
            
            // 이놈이 그놈
            if (generalObj[slotNum] != null && generalObj[slotNum].baseGO != null)
            {
                generalObj[slotNum].baseGO.transform.position = generalSelectPos.position;
                generalObj[slotNum].LookAt(lobbyObjPos[eStrObj.Table].position);
            }
        }

        // 전에껀 지우고
        if (generalTempObj != null && generalTempObj.baseGO != null)
            generalTempObj.Remove();
    }
    
    /// <summary>
    /// Creates a preview unit of any kind at the select pose and parks every slot unit below the
    /// scene. Kind 0 is accepted and only negatives are rejected.
    /// </summary>
    public void SelectListGeneralSetting(int generalKind)
    {
        if (generalKind < 0)
        {
            NDebug.LogError("[SelectListGeneralSetting] 0 미만의 번호를 가진 유닛은 없습니다. " + generalKind);
            return;
        }

        // 전에껀 지우고
        if (generalTempObj != null && generalTempObj.baseGO != null)
            generalTempObj.Remove();

        // The kind is narrowed to Int16 for the unit-kind argument and also passed unchanged as an
        // int.
        generalTempObj = (TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, (Int16)generalKind, generalSelectPos.position.x, generalSelectPos.position.z, generalKind, 0, 1, true, true, GameDef.eLayer.PERCEIVER)) as TUnitObj;

        if (generalTempObj == null || generalTempObj.baseGO == null)
        {
            string logStr = string.Format("[SelectListGeneralSetting] 장수 생성 실패 kind:{0}",generalKind);
            NDebug.LogError(logStr);
            return;
        }

        generalTempObj.baseGO.transform.position = generalSelectPos.position;
        generalTempObj.LookAt(lobbyObjPos[eStrObj.Table].position);
        generalTempObj.PlayAnimation(GameDef.eAni.APPEAR_RIGHT, true);
        generalTempObj.SetUseTeamColor(false);
        
        for (int i = 0; i < generalObj.Length; i++)
        {
            if (generalObj[i] == null || generalObj[i].baseGO == null)
                continue;

            generalObj[i].baseGO.transform.position = new Vector3(0f, -10f, 0f);
        }


    }

    /// <summary>
    /// Undoes selection: every slot unit goes back to its own pose, faces the table and replays its
    /// appear animation, and the preview unit is removed.
    /// </summary>
    public void SelectGeneralSettingClear()
    {
        for (int i = 0; i < generalObj.Length; i++)
        {
            if (generalObj[i] == null || generalObj[i].baseGO == null)
                continue;
            
            generalObj[i].baseGO.transform.position = generalAfterPos[i].position;
            generalObj[i].LookAt(lobbyObjPos[eStrObj.Table].position);
            generalObj[i].PlayAnimation(GameDef.eAni.APPEAR_RIGHT, true);
        }

        if (generalTempObj != null && generalTempObj.baseGO != null)
            generalTempObj.Remove();
    }
    
    /// <summary>
    /// Slot 0 maps to General007 and slots 1 to 6 map to General001 to General006. Fewer than seven
    /// slots throws IndexOutOfRangeException, and Dictionary.Add throws if a key is already
    /// present.
    /// </summary>
    public void GeneralSettingForLobbyTutorial(Dictionary<string, GameObject> objDic)
    {
        if (generalObj[0] != null)
            objDic.Add(eStrObj.General007.ToString(), generalObj[0].baseGO);
        if (generalObj[1] != null)
            objDic.Add(eStrObj.General001.ToString(), generalObj[1].baseGO);
        if (generalObj[2] != null)
            objDic.Add(eStrObj.General002.ToString(), generalObj[2].baseGO);
        if (generalObj[3] != null)
            objDic.Add(eStrObj.General003.ToString(), generalObj[3].baseGO);
        if (generalObj[4] != null)
            objDic.Add(eStrObj.General004.ToString(), generalObj[4].baseGO);
        if (generalObj[5] != null)
            objDic.Add(eStrObj.General005.ToString(), generalObj[5].baseGO);
        if (generalObj[6] != null)
            objDic.Add(eStrObj.General006.ToString(), generalObj[6].baseGO);
    }

    /// <summary>
    /// The four text keys are looked up in the "Interface" group; the tutorial's headup setup runs
    /// after all four titles exist.
    /// </summary>
    public void HeadupSetting()
    {
        MakeMenuHeadUp(eStrObj.LobbyGuild, "Interface", 395, 0.5f, new Vector3(0.5f, 2.2f, 0.45f));
        MakeMenuHeadUp(eStrObj.LobbyRecord, "Interface", 65, 0.5f, new Vector3(-0.3f, 1.25f, 0.6f));
        MakeMenuHeadUp(eStrObj.TableStrategy, "Interface", 1582, 0.5f, new Vector3(1.3f, 1.3f, 0f));
        MakeMenuHeadUp(eStrObj.TableCastle, "Interface", 2240, 0.5f, new Vector3(-1.2f, 1.3f, 0f));

        NrTSingleton<LobbyTutorial>.Instance.SetLobbyHeadUp();
    }

    /// <summary>
    /// SetLobbyCamera must have been called first, because the billboard targets lobbyCam's camera.
    /// The label is found under the lobby object's "Menu_Name" child, not under the headup, and the
    /// offset is applied to the headup's parent.
    /// </summary>
    void MakeMenuHeadUp(eStrObj obj, string textGroup, int textKey, float scale, Vector3 pos)
    {
        GameObject ha = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(lobbyObjPos[obj].gameObject, "lobby/menutitle", true);

        if (ha == null)
        {
            NDebug.LogError("headup is null = " + obj);
            return;
        }

        UILabel trpgLabel;
        BillBoard bill = ha.AddComponent<BillBoard>();
        bill.targetCam = lobbyCam.camera;
        trpgLabel = NkUtil.GetChild(lobbyObjPos[obj].gameObject, "Menu_Name").GetComponent<UILabel>();
        trpgLabel.text = ValtaNix.NTextManager.Instance.GetText(textGroup, textKey);

        ha.transform.localScale = new Vector3(scale, scale, scale);
        ha.transform.parent.localPosition = pos;
    }

    /// <summary>
    /// Linear scan that skips empty slots and returns the first slot whose baseGO matches, or -1
    /// when none does.
    /// </summary>
    public int GetGeneralSlot(GameObject obj)
    {
        int i = 0;
        for (; i < generalObj.Length; i++)
        {
            if (generalObj[i] == null)
                continue;

            if (obj == generalObj[i].baseGO)
                break;
        }

        if (i >= generalObj.Length)
        {
            return -1;
        }

        return i;
    }

    /// <summary>
    /// Only the upper bound is checked, so a negative slot throws.
    /// </summary>
    public TUnitObj GetGeneralObj(int slot)
    {
        if(generalObj.Length <= slot)
            return null;
        return generalObj[slot];
    }

    /// <summary>
    /// Returns null until a slot has been selected.
    /// </summary>
    public TUnitObj GetSelectGeneralObj()
    {
        if(lastSelectGeneralSlot < 0 || lastSelectGeneralSlot >= generalObj.Length)
        {
            return null;
        }
        return generalObj[lastSelectGeneralSlot];
    }
    
    public TUnitObj GetTempGeneralObj()
    {
        return generalTempObj;
    }

    public Vector3 GetSelectGeneralDmPos()
    {
        return generalSelectPos.position;
    }

    public void SetGeneralRimPower(bool active)
    {
        for (int i = 0; i < generalObj.Length; i++)
        {
            if (generalObj[i] == null)
                continue;

            generalObj[i].SetUseRimPower(active);
        }
    }

    /// <summary>
    /// Silently ignores a slot at or past the array length; a negative slot throws.
    /// </summary>
    public void SetGeneralRimPower(int slot, bool active)
    {
        if (generalObj.Length <= slot || generalObj[slot] == null)
            return;

        generalObj[slot].SetUseRimPower(active);
    }

    public void SetGeneralRimColor(int type)
    {
        for (int i = 0; i < generalAdjustRim.Length; i++)
        {
            if (generalAdjustRim[i] == null)
            {
                continue;
            }

            generalAdjustRim[i].SetRimColor(type);
        }
    }

    /// <summary>
    /// No bounds check, so a slot outside the array throws.
    /// </summary>
    public void SetGeneralRimColor(int slot, int type)
    {
        if (generalAdjustRim[slot] == null)
            return;

        generalAdjustRim[slot].SetRimColor(type);
    }

    /// <summary>
    /// Uses the last selected slot; before any selection it is -1 and only an error is logged.
    /// </summary>
    public void RotateGeneral(float rotateDelta)
    {
        RotateGeneral(lastSelectGeneralSlot, rotateDelta);
    }

    public void RotateGeneral(int slotNum, float rotateDelta)
    {
        if (slotNum >= generalObj.Length || slotNum < 0)
        {
            NDebug.LogError("[RotateGeneral] 슬롯 번호 값이 이상합니다. " + slotNum);
            return;
        }

        if (generalObj[slotNum] == null)
        {
            NDebug.LogError("[RotateGeneral] 해당 슬롯이 null 입니다. " + slotNum);
            return;
        }

        // The preview unit, if present, turns by the same delta, so both stay aligned.
        generalObj[slotNum].Rotate(rotateDelta);

        if (generalTempObj != null && generalTempObj.baseGO != null)
            generalTempObj.Rotate(rotateDelta);
    }
}
