/*
 * Drives the skill button and skill casting for the PvP battle dialog: it shows the selected
 * unit's magic name, icon, cooldown fill and a description popup, and turns a press, drag and
 * release on the battlefield into a UseMagic call. OnClickSkillButton checks the cooldown and
 * calls InitUseType, which sizes the preview objects for the magic's use type and stores one of
 * the UpdateUnitUseMagic_* handlers in UpdateUnitUseMagic. UpdateUseSKill then runs that handler
 * on each call. Each handler gets positions from UseMagicTouchCheck, shows a preview while the
 * pointer is down, and on release casts and clears the handler. The shared flags selObj,
 * magicUseObj, IsSkillButtonClick and isSkillUse link these steps. The file also toggles guide
 * texts, loads the icon atlases and sends a cheat request packet.
 */
using System;
using System.Collections.Generic;
using Simulator;
using System.Text;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;


public partial class AttackMainPvPDlg : UIForm {

    #region Main

    #region Inactive Object

    /// <summary>
    /// Hides the guide condition label, its WIN object and the guide info label together.
    /// </summary>
    public void inactive_mission_text()
    {
        TopLeftCtrl ctrl = _topLeftCtrl;
        ctrl.Label_GuideCondition.gameObject.SetActive(false);
        ctrl.Gameobj_GuideCondition_WIN.SetActive(false);
        ctrl.Label_GuideConditionInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Flips the guide info label between shown and hidden, based on whether it is active in the
    /// hierarchy now.
    /// </summary>
    private void ShowGuideInfo()
    {
        TopLeftCtrl ctrl = _topLeftCtrl;
        bool isAct = ctrl.Label_GuideConditionInfo.gameObject.activeInHierarchy;
        ctrl.Label_GuideConditionInfo.gameObject.SetActive(!isAct);
    }
    #endregion
    #endregion

    #region Tool

    /// <summary>
    /// Sends a cheat request for the local user's player in the current battle room. It does
    /// nothing if that player is not in the room or if its recorded use count for this option index
    /// is above the room's repeat limit.
    /// </summary>
    void SendCheatPacket(int cheatSetKind, int cheatSetOptionIdx, int cheatInfoKind)
    {
        Debug.LogError("SendCheatPacket " + cheatSetKind + " " + cheatSetOptionIdx + " " + cheatInfoKind);
        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (player == null)
        {
            Debug.LogError("CHEAT 해당 플레이어는 없습니다. " + NrTSingleton<CUser>.Instance.UID);
            return;
        }

        // An option index with no entry in useCheatCount counts as unused (0). Because the test is
        // strictly greater than, a count equal to the limit still sends. For example, with limit 3
        // a count of 3 is sent and a count of 4 is refused.
        int useCnt = 0;
        if (player.useCheatCount.ContainsKey(cheatSetOptionIdx))
        {
            useCnt = player.useCheatCount[cheatSetOptionIdx];
        }

        int maxCnt = SimBattleStage.battleRoom.battleCheat.GetCheatRepeatCount(cheatSetOptionIdx);
        if (useCnt > maxCnt)
        {
            Debug.LogError("CHEAT 사용 횟수를 넘었습니다. cnt:" + useCnt + " limit:" + maxCnt
                + " kind:" + cheatSetKind + " option:" + cheatSetOptionIdx + " info:" + cheatInfoKind);
            return;
        }

        // The request carries the current simulation frame and the use count read above, so the
        // values match the moment of sending.
        GS_PVP_CHEAT_REQ req = new GS_PVP_CHEAT_REQ();
        req.TargetUid = NrTSingleton<CUser>.Instance.UID;
        req.FrameCnt = SimBattleStage.battleRoom.SimFrame;
        req.CheatSetKind = cheatSetKind;
        req.CheatSestOptionIdx = cheatSetOptionIdx;
        req.CheatInfoKind = cheatInfoKind;
        req.CheatUseCount = useCnt;

        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_CHEAT_REQ, req);
    }

    #endregion 

    #region Members

    /// <summary>
    /// Loads each of the two UI atlases only while its field is null, so repeated calls do not
    /// reload them. If a load returns no object, that field stays null.
    /// </summary>
    private void InitAtlasObj()
    {
        if (atlas_IconItemAtlas == null)
        {
            GameObject obj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas");

            if (null != obj)
                atlas_IconItemAtlas = obj.GetComponent<UIAtlas>();       
        }

        if (atlas_NewImageAtlasAttack == null)
        {
            GameObject obj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack");

            if (null != obj)
                atlas_NewImageAtlasAttack = obj.GetComponent<UIAtlas>();       
        }
    }

    /// <summary>
    /// Drops the atlas references only; a later InitAtlasObj will load them again.
    /// </summary>
    private void ReleaseAtlasObj()
    {
        atlas_IconItemAtlas = null;
        atlas_NewImageAtlasAttack = null;     
    }

    /// <summary>
    /// Sets up the skill button for a unit. It is hidden for a null unit, and also for the guild
    /// PvE event case when quest_recon_control is set and the unit kind matches. If the simulated
    /// unit is dead, the method returns and leaves the button as it was.
    /// </summary>
    public void ShowMagicUI(TBaseObj unitObj)
    {
        BottomLeftCtrl ctrl = _bottomLeftCtrl;

        if (unitObj == null)
        {
            ctrl.Gameobj_BtnSkill.SetActive(false);
            return;
        }

        if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.EVENT_GUILD_PVE && quest_recon_control && unitObj.kind == 15)
        {
            ctrl.Gameobj_BtnSkill.SetActive(false);
            return;
        }

        BattleUnit unit = SimBattleStage.battleRoom.GetUnit(unitObj.ID);

        if (GameDef.IsTargetDead(unit))
            return;

        // The button is shown only when the unit has a usable magic. The general-skill object is
        // shown only when the unit kind is not in SkillLimit.
        BaseTable.NrMagicInfo magicinfo = unit.GetUseMagicInfo();
        if(magicinfo != null)
        {
            ctrl.Gameobj_BtnSkill.SetActive(true);

            SetSkillUI(magicinfo, unitObj);

            bool isButtonType = !SkillLimit.Contains(unitObj.kind);
            ctrl.Gameobj_GeneralSkill.SetActive(isButtonType);
        }
        else
        {
            ctrl.Gameobj_BtnSkill.SetActive(false);
        }
          
    }

    /// <summary>
    /// Refreshes the skill button only when _obj is the current selection, so updates for other
    /// units change nothing. Unlike ShowMagicUI, it leaves the general-skill object's visibility as
    /// it is.
    /// </summary>
    public void InvalidateMagicInfo(TBaseObj _obj)
    {
        if (_obj == selObj)
        {
            BottomLeftCtrl ctrl = _bottomLeftCtrl;
            if (ctrl.Gameobj_General == null)
            {
                Debug.LogError("GeneralUI is Null");
                return;
            }

            BattleUnit unit = SimBattleStage.battleRoom.GetUnit(_obj.ID);
            if (unit == null)
            {
                NDebug.LogError("해당 유닛이 없습니다." + _obj.ID);
                return;
            }
            BaseTable.NrMagicInfo magicinfo = unit.GetUseMagicInfo();

            if (magicinfo != null)
            {
                ctrl.Gameobj_BtnSkill.SetActive(true);
                SetSkillUI(magicinfo, _obj);
            }
            else
            {
                ctrl.Gameobj_BtnSkill.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Fills the skill label and icon. The shuttle get-off magic takes its icon from the attack
    /// atlas, keyed by the vehicle code. Every other magic uses MAGIC_IMAGE from the item icon
    /// atlas.
    /// </summary>
    public void SetSkillUI(BaseTable.NrMagicInfo magicinfo, TBaseObj _obj)
    {
        BottomLeftCtrl ctrl = _bottomLeftCtrl;
        UILabel label_Magic = ctrl.Label_Skill;
        UISprite sprite_Magic = ctrl.Sprite_Skill;

        if (magicinfo.MAGIC_NAME == "shuttle_GetOff") // Shuttle's get off
        {
            BattleUnit unit = SimBattleStage.battleRoom.GetUnit(_obj.ID);
            if (unit != null)
            {
                // Only the first ridden vehicle that is controllable and moves as a shuttle is
                // used. If none matches, the label and sprite keep their previous values.
                for (int i = 0; i < unit.vehicleRide.Count; ++i)
                {
                    if (unit.vehicleRide[i].Info.canControl > 0
                        && unit.vehicleRide[i].moveType == BaseTable.NrUnitInfo.eMoveType.Shuttle
                        )
                    {
                        sprite_Magic.atlas = atlas_NewImageAtlasAttack;
                        // Clearing the shared StringBuilder before AppendFormat keeps text from an
                        // earlier use out of the sprite name.
                        m_sbTempString.Length = 0;
                        sprite_Magic.spriteName = m_sbTempString.AppendFormat("Pot_{0}_attackMain", unit.vehicleRide[i].Info.Code).ToString();
                        label_Magic.text = ValtaNix.NTextManager.Instance.GetText(magicinfo.NAME_LANG_TYPE, magicinfo.NAME_LANG_IDX);
                        break;
                    }
                }
            }
        }
        else
        {
            sprite_Magic.atlas = atlas_IconItemAtlas;
            label_Magic.text = ValtaNix.NTextManager.Instance.GetText(magicinfo.NAME_LANG_TYPE, magicinfo.NAME_LANG_IDX);
            sprite_Magic.spriteName = magicinfo.MAGIC_IMAGE;        
        }

    }

    /// <summary>
    /// Shows or hides the skill description popup for the selected unit. MoveCheck_SelectInfo runs
    /// on every call, even when nothing else changes.
    /// </summary>
    private void OnSelectMagicInfo(int _kind, bool isShow)
    {
        BottomLeftCtrl ctrl = _bottomLeftCtrl;

        MoveCheck_SelectInfo(ctrl);

        // A call with the same kind and the same show flag as the last one stops here. This lets
        // per-frame callers repeat the request without rebuilding the text.
        if (m_nBeforeSelectKind == _kind && m_bIsAlreadyShow == isShow)
            return;
        m_nBeforeSelectKind = _kind;
        m_bIsAlreadyShow = isShow;

        // Visibility is set before the null checks below. A show request therefore opens the popup
        // even when its text cannot be filled.
        ctrl.GameObj_SelectedInfo.SetActive(isShow);
        if (!isShow)
            return;

        if (selObj == null)
            return;

        BattleUnit unit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
        if (unit == null)
        {
            NDebug.LogError("해당 유닛이 없습니다." + selObj.ID);
            return;
        }
        BaseTable.NrMagicInfo magicinfo = unit.GetUseMagicInfo();
        if (magicinfo == null)
            return;
        ctrl.Label_SelectedInfoTitle.text = ValtaNix.NTextManager.Instance.GetText(magicinfo.NAME_LANG_TYPE, magicinfo.NAME_LANG_IDX);
        string t_talent = ValtaNix.NTextManager.Instance.GetText(magicinfo.EXPLAIN_LANG_TYPE, magicinfo.EXPLAIN_LANG_IDX);
        string t_explain = string.Empty;

        // The value shown through "param" is casting time plus magic time, labelled cool time.
        // ReplaceParam writes to t_explain, which the label shows.
        float coolTime = magicinfo.CASTING_TIME + magicinfo.MAGIC_TIME;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref t_explain, t_talent, "param", coolTime);

        ctrl.Label_SelectedInfo.text = t_explain;
    }

    /// <summary>
    /// Drives the description popup from press and release timing. While the button has been held
    /// more than 1 second, the popup is shown and isPressShow is set. After a short press, the
    /// popup stays shown until 2 seconds have passed since the release, and then it closes.
    /// </summary>
    void UpgradeSkillInfo()
    {
        // Math.Abs of the time difference is used. For example, a press at 10.0 s seen at 11.2 s
        // gives 1.2, which is over 1.0, so the popup is shown.
        if (IsPressMake && Math.Abs(IsPressStartTime - Time.realtimeSinceStartup) > 1.0f)
        {
            OnSelectMagicInfo(InfoKind, true);
            isPressShow = true;
        }
        else
        {                 
            isPressShow = false;

            if (IsReleaseMake)
            {
                if (Math.Abs(IsReleaseStartTime - Time.realtimeSinceStartup) > 2.0f)
                {
                    OnSelectMagicInfo(InfoKind, false);
                    IsReleaseMake = false;
                }
                else
                {
                    OnSelectMagicInfo(InfoKind, true);
                }
            }
            
        }
 
    }

    /// <summary>
    /// Ends a press on the skill info for a general unit. If the long-press popup never appeared, a
    /// release timer starts so UpgradeSkillInfo shows the popup briefly. If it did appear, it is
    /// closed now, but only while ActiveSelectInfo reports true.
    /// </summary>
    public void OnReleaseSkillInfo()
    {
        if (selObj == null || !GameDef.IsGeneral(selObj.kind))
            return;

        IsPressMake = false;
        // Resetting the press state here means UpgradeSkillInfo stops treating the button as held.
        IsPressStartTime = 0;

        if (!isPressShow)
        {           
            IsReleaseMake = true;
            IsReleaseStartTime = Time.realtimeSinceStartup;
            InfoKind = selObj.kind;
        }
        else
        {
            if (ActiveSelectInfo())
            {
                OnSelectMagicInfo(InfoKind, false);
            }
        }  
    }

    /// <summary>
    /// Starts a press timer for a general unit and cancels any pending release timer, so only the
    /// press path in UpgradeSkillInfo applies.
    /// </summary>
    public void OnPressSkillInfo()
    {
        if (selObj == null || !GameDef.IsGeneral(selObj.kind))
            return;


        InfoKind = selObj.kind;
        IsPressMake = true;
        IsReleaseMake = false;
        IsPressStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Starts targeting for the selected unit's first magic. It does nothing while client control
    /// is disabled, while the magic cools down (time above 0), or when the cooldown reads -1.
    /// </summary>
    public void OnClickSkillButton()
    {
        cam = GlobalFunc.GetCamera();
        if (cam.DisableClientControl)
            return;

        // When more than one object is selected, the unit comes from the data on the pressed
        // button. This replaces selObj, and a button without data stops the click.
        if (cam.GetCount_SelectGameObjList() > 1)
        {
            
            GameObject eventObj = UIButton.current.gameObject;
            UIButtonEx uiBtnEx = eventObj.GetComponent<UIButtonEx>();
            if (uiBtnEx.data == null)
                return;
            BattleUnit unit = (BattleUnit)uiBtnEx.data;
            selObj = BattleRoomViewer.viewer.GetUnit(unit.ID).get_obj();
        }
        
        if (selObj == null)
            return;
       
        float coolTime = BattleRoomViewer.viewer.GetUnit(selObj.ID).GetMagicCoolTime(0);
        if(coolTime > 0.0f || coolTime == -1.0f)
            return;

        // magicUseObj keeps the caster whose use effect the handlers disable later, even if selObj
        // changes meanwhile.
        magicUseObj = selObj;

        Vector3 cameraInput = GlobalFunc.GetCamera().GetInputPoint();
        Vector3 _pos = Vector3.zero;
        MainCameraController.PickMagicTerrain(cameraInput, out _pos);
        InitUseType();

        // This flag lets the UpdateUnitUseMagic_* handlers act. Each handler clears it on release.
        IsSkillButtonClick = true;
        
    }

    /// <summary>
    /// Picks the preview handler for the magic's use type and scales the preview objects.
    /// TARGET_AREA and MAGIC_RANGE are radii, so circles are scaled to twice them. For example,
    /// TARGET_AREA 3 gives a 6 by 6 circle.
    /// </summary>
    private void InitUseType()
    {   
        if (selObj == null)
        {
            NDebug.LogError("선택된 유닛이 없습니다.");
            return;
        }

        BattleUnit unit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
        if (unit == null)
        {
            NDebug.LogError("해당 유닛이 없습니다." + selObj.ID);
            return;
        }

        BaseTable.NrMagicInfo magicinfo = unit.GetUseMagicInfo();

        // Resetting lastColor here keeps range tinting from one cast away from the next.
        lastColor = Color.black;
        switch (magicinfo.USETYPE)
        {
            case BaseTable.NrMagicInfo.eUseType.Circle:
                UpdateUnitUseMagic = UpdateUnitUseMagic_Circle;

                float scale = magicinfo.TARGET_AREA * 2;
                magicCircle.transform.localScale = new Vector3(scale, 1.0f, scale);
                float scale2 = magicinfo.MAGIC_RANGE * 2;
                magicRange.transform.localScale = new Vector3(scale2, 1.0f, scale2);
                break;
            case BaseTable.NrMagicInfo.eUseType.Straight:
                UpdateUnitUseMagic = UpdateUnitUseMagic_Straight;

                // The straight preview is at most 6 long. USETYPE_PARAM is read as a half width in
                // invariant culture, so "1.5" gives width 3 no matter what the device locale is.
                float length = (magicinfo.TARGET_AREA < 6.0f) ? magicinfo.TARGET_AREA : 6.0f;
                float width = float.Parse(magicinfo.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) * 2;
                magicStraight.transform.localScale = new Vector3(width, 1.0f, length);
                break;
            case BaseTable.NrMagicInfo.eUseType.StandCircle:
                UpdateUnitUseMagic = UpdateUnitUseMagic_StandCircle;

                float standscale = magicinfo.TARGET_AREA * 2;
                magicCircle.transform.localScale = new Vector3(standscale, 1.0f, standscale);

                break;
            case BaseTable.NrMagicInfo.eUseType.Sector:
                UpdateUnitUseMagic = UpdateUnitUseMagic_Sector;
                // USETYPE_PARAM holds the sector angle as an integer and selects a prefab for that
                // angle. If no prefab matches, the method clears UpdateUnitUseMagic and
                // returns.
                magicSector_Sel = GetUseMagicSector(int.Parse(magicinfo.USETYPE_PARAM));
                if (magicSector_Sel == null)
                {
                    Debug.LogError("해당 각도의 마법이 없습니다 " + magicinfo.USETYPE_PARAM);
                    UpdateUnitUseMagic = null;
                    return;
                }
             
                // The sector preview is scaled by TARGET_AREA directly, not doubled like the
                // circles.
                float area = magicinfo.TARGET_AREA;
                magicSector.transform.localScale = new Vector3(area, 1.0f, area);
                break;
            case BaseTable.NrMagicInfo.eUseType.Stand:
                UpdateUnitUseMagic = UpdateUnitUseMagic_Stand;
                float standscale2 = magicinfo.TARGET_AREA * 2;
                magicCircle.transform.localScale = new Vector3(standscale2, 1.0f, standscale2);
                break;
            case BaseTable.NrMagicInfo.eUseType.Target:
                UpdateUnitUseMagic = UpdateUnitUseMagic_Target;

                magicCircle.transform.localScale = new Vector3(magicinfo.TARGET_AREA * 2, 1.0f, magicinfo.TARGET_AREA * 2);
                float targetscale = magicinfo.MAGIC_RANGE * 2;
                magicRange.transform.localScale = new Vector3(targetscale, 1.0f, targetscale);
                break;
        }

    }

    /// <summary>
    /// Each call updates the cooldown fill and then runs the handler chosen by InitUseType. Losing
    /// the selection cancels both the click and the pending use.
    /// </summary>
    private void UpdateUseSKill()
    {
        if (selObj == null)
        {
            isSkillUse = false;
            IsSkillButtonClick = false;
            return;
        }

        UpdateUnitMagicCoolTime();

        if (UpdateUnitUseMagic != null)
        {
            UpdateUnitUseMagic();
        }       
    }

    /// <summary>
    /// Sets the skill button fill from the first magic's cooldown percent. It returns quietly when
    /// there is no room, no unit or no first magic.
    /// </summary>
    void UpdateUnitMagicCoolTime()
    {
        if (SimBattleStage.battleRoom == null)
            return;

        BattleUnit unit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
        if (unit == null)
            return;

        if (unit.magics == null)
            return;

        if (unit.magics.Count == 0 || unit.magics[0] == null)
            return;

        float coolTimePercent = (float)unit.magics[0].GetMagicCoolTimePercent();

        if (_bottomLeftCtrl != null && _bottomLeftCtrl.fillsprite_generalSkill != null)
        {
            _bottomLeftCtrl.fillsprite_generalSkill.fillAmount = (float)coolTimePercent;
        }
    }


    /// <summary>
    /// Sector preview and cast. While touching, the sector sits at the unit and faces the touch
    /// point. On release, the cast point lies TARGET_AREA away from the unit in the touch
    /// direction.
    /// </summary>
    private void UpdateUnitUseMagic_Sector()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 unit, touch;
        bool isTouch;
        if (!UseMagicTouchCheck(out unit, out touch, out isTouch))
            return;

        // The touch point is levelled to the unit's height, so LookAt only turns the preview
        // around the vertical axis.
        touch.y = unit.y;

        if (isTouch)
        {
            magicSector.SetActive(true);
            magicSector_Sel.SetActive(true);
            magicSector.transform.position = unit;
            magicSector.transform.LookAt(touch);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            // A release with no valid preview beforehand, such as one over the bottom UI, ends
            // targeting without casting.
            if (!isSkillUse)
                return;

            DisableMagicUseEffect(magicUseObj);
            InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", touch, 0.6f);

            BattleUnit curUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
            BaseTable.NrMagicInfo magicinfo = curUnit.GetUseMagicInfo();
            if (magicinfo == null)
            {
                Debug.LogError("magicInfo is null");
                return;
            }

            // Example: unit (0,0,0), touch (3,0,4) and TARGET_AREA 10 give direction (0.6,0,0.8),
            // so the cast point is (6,0,8) however close the touch was.
            touch = (touch - unit).normalized * magicinfo.TARGET_AREA + unit;
            selObj.UseMagic(0, touch.x, touch.z);
            UpdateUnitUseMagic = null;
        }
    }

    /// <summary>
    /// Stand-type preview and cast. The circle stays on the caster, and on release the magic is
    /// cast with the levelled touch coordinates.
    /// </summary>
    private void UpdateUnitUseMagic_Stand()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 unit, touch;
        bool isTouch;
        if (!UseMagicTouchCheck(out unit, out touch, out isTouch))
            return;

        touch.y = unit.y;

        if (isTouch)
        {
            magicCircle.SetActive(true);
            magicCircle.transform.position = unit;

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (!isSkillUse)
                return;
            DisableMagicUseEffect(magicUseObj);
            selObj.UseMagic(0, touch.x, touch.z);
            UpdateUnitUseMagic = null;
        }
    }

    /// <summary>
    /// Target-type preview and cast. While touching, it tints the range ring, finds the closest
    /// valid unit near the touch point, and snaps the line and circle to it. On release, it casts
    /// on that unit only if one was found.
    /// </summary>
    private void UpdateUnitUseMagic_Target()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 unit, touch;
        bool isTouch;
        if (!UseMagicTouchCheck(out unit, out touch, out isTouch))
            return;

        if (isTouch)
        {
            magicRange.SetActive(true);
            
            Vector3 target = unit;

            magicRange.transform.position = target;

            Color useRangeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.Soldier, 3);
            // MAGIC_RANGE was doubled into the ring's scale, so this test means the distance is
            // less than MAGIC_RANGE. For example, range 5 gives scale 10, and a touch 4 away gives
            // 8 < 10, so the ring is white.
            if (NkArithmeticF.Distance2DFromVec3(unit, touch) * 2 < magicRange.transform.localScale.x)
                useRangeColor = Color.white;
            MagicRangeDye(useRangeColor);

            BattleUnit curUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
            BaseTable.NrMagicInfo magicinfo = curUnit.GetUseMagicInfo();
            if (magicinfo == null)
            {
                Debug.LogError("magicInfo is null");
                return;
            }

            // 타깃 마법 예상 공격 대상 출력
            List<BattleUnit> unitList = SimBattleStage.battleRoom.GetUnitInDivideDist(UnityEngine.Vector3d.Convert(touch), 3.0d);

            // The search starts at 3.0, so only units closer than 3 to the touch point can be
            // chosen. The closest one wins.
            BattleUnit ret = null;
            float shortestDist = 3.0f;
            for (int i = 0; i < unitList.Count; ++i)
            {
                BattleUnit u = unitList[i];

                if (GameDef.IsNonTargetUnit(u.Kind) || GameDef.IsTargetDead(u))
                    continue;

                // These team rules drop units outside the magic's target team: own team, only the
                // caster, or only the other team.
                if (magicinfo.TARGET_TEAM == BaseTable.NrMagicInfo.eTargetType.MyTeam && curUnit.TeamID != u.TeamID)
                    continue;

                if (magicinfo.TARGET_TEAM == BaseTable.NrMagicInfo.eTargetType.OneSelf && curUnit.UID != u.UID)
                    continue;

                if (magicinfo.TARGET_TEAM == BaseTable.NrMagicInfo.eTargetType.OtherTeam && curUnit.TeamID == u.TeamID)
                    continue;

                bool isMatch = false;
                BaseTable.NrMagicInfo.eSelectTargetType[] select = magicinfo.SELECT_TARGETTYPE;
                int j = 0;
                // An entry that breaks out of this loop rejects the unit, because j then stays
                // below select.Length. MagicCaster rejects the caster, Others rejects non-casters,
                // Same rejects the same kind, and Others_Solder rejects kinds in
                // SELECT_EXCLUDE_TARGET. Separately, the unit also needs at least one unit-type
                // entry that matches.
                for (j = 0; j < select.Length; j++)
                {
                    if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.MagicCaster && u == curUnit)
                        break;
                    if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Others && u != curUnit)
                        break;
                    if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Same && u.Kind == curUnit.Kind)
                        break;
                    if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Others_Solder)
                    {
                        int a = 0;
                        for (a = 0; a < magicinfo.SELECT_EXCLUDE_TARGET.Count; ++a)
                            if (u.Kind == magicinfo.SELECT_EXCLUDE_TARGET[a])
                                break;
                        if (a < magicinfo.SELECT_EXCLUDE_TARGET.Count)
                            break;

                    }
                    else if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Infantry && u.UnitType == GameDef.eUnitType.Infantry)
                        isMatch = true; // 사병
                    else if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Artillery && u.UnitType == GameDef.eUnitType.Artillery)
                        isMatch = true; // 포병
                    else if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Cavalry && u.UnitType == GameDef.eUnitType.Cavalry)
                        isMatch = true; // 기마
                    else if (select[j] == BaseTable.NrMagicInfo.eSelectTargetType.Monster && u.UnitType == GameDef.eUnitType.Monster)
                        isMatch = true; // 몬스터

                }
                // Example: select {Infantry, Cavalry} with a cavalry unit sets isMatch at j=1. The
                // loop finishes with j=2, and the unit is kept.
                if (j < select.Length || !isMatch)
                    continue;

                float dist = NkArithmeticF.Distance2DFromVec3(touch, u.CenterPos);

                if (dist < shortestDist)
                {
                    shortestDist = dist;
                    ret = u;
                }
            }

            // With a target, the preview snaps to its center. Without one, the preview follows the
            // touch point and useMagicTarget is cleared, so a release casts nothing.
            if (ret != null)
            {
                touch = ret.CenterPos.unityVector3;
                useMagicTarget = ret;
            }
            else
            {
                useMagicTarget = null;
            }

            magicLine.SetActive(true);
            magicLine_Render.SetPosition(0, unit);
            magicLine_Render.SetPosition(1, touch);

            magicCircle.SetActive(true);
            magicCircle.transform.position = touch;
            magicCircle.transform.LookAt(touch);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (!isSkillUse)
                return;

            DisableMagicUseEffect(magicUseObj);

            short targetId = -1;

            // With no target stored, the release sends no cast but still ends targeting below.
            if (useMagicTarget != null)
            {
                targetId = useMagicTarget.ID;
                touch = useMagicTarget.CenterPos.unityVector3;

                selObj.UseMagic(0, touch.x, touch.z, targetId);

                InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", touch, 0.6f);
            }
            
            
            UpdateUnitUseMagic = null;
            useMagicTarget = null;
        }
    }

    /// <summary>
    /// Straight-type preview and cast. The rectangle starts at the unit and faces the touch point.
    /// On release, the cast point lies TARGET_AREA from the unit toward the touch.
    /// </summary>
    private void UpdateUnitUseMagic_Straight()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 unit, touch;
        bool isTouch;
        if (!UseMagicTouchCheck(out unit, out touch, out isTouch))
            return;

        touch.y = unit.y;

        if (isTouch)
        {
            magicStraight.SetActive(true);
            magicStraight.transform.position = unit;
            magicStraight.transform.LookAt(touch);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (!isSkillUse)
                return;

            DisableMagicUseEffect(magicUseObj);
            InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", touch, 0.6f);

            BattleUnit curUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
            BaseTable.NrMagicInfo magicinfo = curUnit.GetUseMagicInfo();
            if (magicinfo == null)
            {
                Debug.LogError("magicInfo is null");
                return;
            }

            touch = (touch - unit).normalized * magicinfo.TARGET_AREA + unit;
            selObj.UseMagic(0, touch.x, touch.z);
            UpdateUnitUseMagic = null;
        }
    }

    /// <summary>
    /// StandCircle places the circle in the touch direction at MAGIC_RANGE minus 0.5 from the unit.
    /// The same point is used for the preview and the cast. For example, range 4 places it 3.5
    /// away.
    /// </summary>
    private void UpdateUnitUseMagic_StandCircle()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 unit, touch;
        bool isTouch;
        if (!UseMagicTouchCheck(out unit, out touch, out isTouch))
            return;
        touch.y = unit.y;

        BattleUnit curUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
        if (curUnit == null)
        {
            NDebug.LogError("해당 유닛이 없습니다." + selObj.ID);
            return;
        }

        BaseTable.NrMagicInfo magicinfo = curUnit.GetUseMagicInfo();
        // This runs before the touch branch, so the preview and the released cast use the same
        // clamped point. A touch exactly on the unit gives a zero direction and leaves the point
        // at the unit.
        touch = (touch - unit).normalized * (magicinfo.MAGIC_RANGE - 0.5f) + unit;

        if (isTouch)
        {
            magicCircle.SetActive(true);
            magicCircle.transform.position = touch;
            magicCircle.transform.LookAt(touch);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (!isSkillUse)
                return;

            DisableMagicUseEffect(magicUseObj);

            InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", touch, 0.6f);
            selObj.UseMagic(0, touch.x, touch.z);
            UpdateUnitUseMagic = null;
        }
    }

    /// <summary>
    /// Circle-type preview and cast at the touch point. It draws the tinted range ring, a line from
    /// the unit and the target circle. A release over the minimap casts at the matching world
    /// position.
    /// </summary>
    private void UpdateUnitUseMagic_Circle()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 unit, touch;
        bool isTouch;
        if (!UseMagicTouchCheck(out unit, out touch, out isTouch))
            return;

        if (isTouch)
        {
            magicRange.SetActive(true);

            Vector3 target = unit;

            magicRange.transform.position = target;

            Color useRangeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.Soldier, 3);
            // White means the touch lies within MAGIC_RANGE of the unit. Outside that range, the
            // ring takes soldier color index 3.
            if (NkArithmeticF.Distance2DFromVec3(unit, touch) * 2 < magicRange.transform.localScale.x)
                useRangeColor = Color.white;
            MagicRangeDye(useRangeColor);

            magicLine.SetActive(true);
            magicLine_Render.SetPosition(0, unit);
            magicLine_Render.SetPosition(1, touch);

            magicCircle.SetActive(true);
            magicCircle.transform.position = touch;
            magicCircle.transform.LookAt(touch);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (!isSkillUse)
                return;

            DisableMagicUseEffect(magicUseObj);

            GameObject obj = UICamera.hoveredObject;
            // When the release is over the minimap, only x and z are replaced by the converted
            // world point, and the feedback effect plays on the minimap instead of in the world.
            if (obj == PvpMiniMap.Instance.UiMiniMap.gameObject)
            {
                Vector3 miniMapCoord = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
                touch.x = miniMapCoord.x;
                touch.z = miniMapCoord.z;

                PvpMiniMap.Instance.ShowMinimapEffect(touch, "eff_ui_PvpMinimap_alarm01", 1.0f);
            }
            else
            {
                InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", touch, 0.6f);
            }

            selObj.UseMagic(0, touch.x, touch.z);
            UpdateUnitUseMagic = null;
        }
    }

    /// <summary>
    /// Gives the selected unit's center as src and the picked terrain point as dest. isTouch is
    /// true while the left mouse button or any touch is down. It returns false only when the
    /// pointer is down inside the bottom-left UI area.
    /// </summary>
    private bool UseMagicTouchCheck(out Vector3 src, out Vector3 dest , out bool isTouch)
    {
        Vector3 cameraInput = GlobalFunc.GetCamera().GetInputPoint();
        Vector3 _pos = Vector3.zero;
        MainCameraController.PickMagicTerrain(cameraInput, out _pos);
        src = selObj.CenterPos;
        dest = _pos;
        isTouch = false;

        float touchYpos = 0;
        float touchXpos = 0;

        if (Input.GetMouseButton(0) || 0 < Input.touchCount)
        {
            isTouch = true;
            // The mouse position is used before the first touch when both are present.
            touchYpos = (Input.GetMouseButton(0)) ? Input.mousePosition.y : Input.GetTouch(0).position.y;
            touchXpos = (Input.GetMouseButton(0)) ? Input.mousePosition.x : Input.GetTouch(0).position.x;
        }

        Vector2 wh = Get_BottomUI_WH();
        MainCameraController.Show_CameraPASSUI(isTouch);

        // A press inside the bottom UI rectangle (x below its width and y below its height) hides
        // every preview object and clears isSkillUse. A release that follows then casts nothing.
        if(isTouch && wh.y > touchYpos && touchXpos < wh.x)
        {
            magicRange.SetActive(false);
            magicSector.SetActive(false);
            if (magicSector_Sel != null)
            {
                magicSector_Sel.SetActive(false);
            }
            magicLine.SetActive(false);
            magicCircle.SetActive(false);
            magicStraight.SetActive(false);
            isSkillUse = false;
            return false;
        }
        // With no press, this returns true with isTouch false, and the caller takes that as the
        // release that fires the cast.
        return true;
    }
    #endregion
}
