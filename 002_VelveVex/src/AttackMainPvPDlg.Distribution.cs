/*
 * Drives the bottom-left panel of the PvP attack screen. It covers how a selected general splits
 * its follower units by percentage, automatic unit production, upgrade gauges and the
 * selected-object info panel. ActiveDistribution calls SoldierDistribution, which fills the shared
 * UnitRateDataList from the general's table unit list, swapping in upgraded kinds and keeping only
 * kinds that have a rate, then draws the grid through Update_DistributeUI. The plus and minus
 * buttons go through percent_change, which rebalances the other entries and redraws the labels.
 * Save sends the list as a GS_PVP_CAMPUNITPLAN_REQ, and in solo play also queues simulator
 * messages. AutoMakeCheckTime raises a one-shot CanUnitAutoMake flag that OrderMakeUnit consumes
 * to request one unit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.GAME;


// 타공 화면에서 하단 Left 버튼의 기능을 가진 Part
public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Holds the kind set by OnclickDistributionUnit, or the default 1004 written by
    /// SoldierDistribution; the plus and minus handlers adjust the entry with this kind.
    /// </summary>
    public int SelectDistributionUnitKind { get { return selectdistributionunitkind; } }
    // Distribute
    private void Update_DistributeUI(bool isOpen)
    {
        BottomLeftCtrl _ctrl = _bottomLeftCtrl;

        // m_sbTempString is one StringBuilder shared by the whole dialog, so it is emptied before
        // each AppendFormat; otherwise earlier text would be prefixed to the result.
        m_sbTempString.Length = 0;

        gridtype = eGridType.GENERAL;

        InitGridList(gridtype);

        Transform pParent = _bottomLeftCtrl.GirdList[gridtype].transform;
        // Leaves without touching any button if the GENERAL grid has no transform.
        if (null == pParent)
            return;
        int iUnitMax = pParent.childCount;

        if (isOpen == true)
        {
            // Keys are the positions 0..n-1 of the general's table unit list, in table order, so a
            // child index can be turned into a unit kind.
            System.Collections.Generic.Dictionary<int, int> unitkindlist = new System.Collections.Generic.Dictionary<int, int>();
            int count = 0;

            foreach (var unit in NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(selObj.kind, SimBattleStage.battleRoom.Type))
            {
                unitkindlist.Add(count++, unit);                    
            }
            
            for (int i = 0; i < iUnitMax; ++i)
            {
                Transform tf = pParent.GetChild(i);
                UIButtonEx ubtn = tf.GetComponent<UIButtonEx>();
                if (ubtn.data == null)
                    continue;
                // Child i receives the unit at table position i-1. Children whose data is null are
                // skipped and never get a unit kind.
                ubtn.data = unitkindlist[i - 1];
            }
        }

        // This second pass runs both when the panel opens and on every rate change (isOpen false),
        // so labels, icons and upgrade swaps are reapplied each time.
        for (int i = 0; i < iUnitMax; ++i)
        {
            Transform tf = pParent.GetChild(i);
            UIButtonEx ubtn = tf.GetComponent<UIButtonEx>();
            if (ubtn.data == null)
                continue;

            int kind = (int)ubtn.data;
            // If the player has upgraded this kind, the button's data is overwritten with the
            // upgraded kind. Later clicks and the label lookup below then use the same kind that
            // SoldierDistribution put into UnitRateDataList.
            if (player.upgrade_changeUnit.ContainsKey(kind))
            {
                ubtn.data = player.upgrade_changeUnit[kind];
                kind = player.upgrade_changeUnit[kind];
            }

            // Label_price is rebound to this child's label on every iteration through a shared
            // control field. It only changes when UnitRateDataList has the same kind. For example,
            // a rate of 40 becomes "40%".
            UIForm.BindControl<UILabel>(tf, ref _ctrl.Label_price, "Label_price");
            foreach (var unitdata in UnitRateDataList)
            {
                if (unitdata.kind == kind)
                {
                    m_sbTempString.Length = 0;
                    _ctrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}%", unitdata.rate).ToString();
                }
            }
            if(SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.TUTORIAL && NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial())
            {
                // During the RTS tutorial, every button whose kind is neither 1004 nor 1005 is
                // hidden and gets none of the setup below.
                if (kind != 1004 && kind != 1005)
                {
                    tf.gameObject.SetActive(false);
                    continue;
                }
            }

            // The option is reset to None here. OnclickDistributionUnit switches it to Enabled on
            // the button that was actually clicked.
            ubtn.option = UIButton.ButtonOptions.None;
            if (ubtn.data == null)
                continue;
            UIForm.BindEvent(ubtn, OnclickDistributionUnit);

            UIToggle toggle = tf.gameObject.GetComponent<UIToggle>();
            toggle.option = UIToggle.ToggleOptions._1;
            if (isOpen == true)
            {
                // optionCanBeNone is raised only around the assignment so the toggle can be
                // cleared to false, then lowered again.
                toggle.optionCanBeNone = true;
                toggle.value = false;
                toggle.optionCanBeNone = false;
            }

            BaseTable.NrUnitInfo tUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
                kind, 1, SimBattleStage.battleRoom.Type);
            BaseTable.NrPvPMakeUnitInfo tMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(kind, SimBattleStage.battleRoom.Type);

            // 인구수 배경 이미지 Set
            UILabel rebuildMilkLabel = null;
            UIForm.BindControl<UILabel>(tf, ref rebuildMilkLabel, "Label_PopulationNum");

            // The population label shows the unit's Space value from the unit table at level 1.
            rebuildMilkLabel.text = tUnitInfo.Space.ToString();
            rebuildMilkLabel.gameObject.SetActive(true);
            

            // 쌀, 쌀 그림자 setActive false
            UISprite rebuildMilkSprite = null;
            UIForm.BindControl<UISprite>(tf, ref rebuildMilkSprite, "Sprite_rice");
            // Both the rice sprite and its shadow are hidden, so distribution buttons show only
            // the population number and the rate.
            rebuildMilkSprite.gameObject.SetActive(false);
            UIForm.BindControl<UISprite>(tf, ref rebuildMilkSprite, "Sprite_priceShadow");
            rebuildMilkSprite.gameObject.SetActive(false);

            // 아이콘 셋
            m_sbTempString.Length = 0;
            // The icon name is built from the PvP make-unit table's unitCode, for example unitCode
            // X gives "Pot_X_attackMain".
            string strIconName = m_sbTempString.AppendFormat("Pot_{0}_attackMain", tMakeUnitInfo.unitCode).ToString();

            UIForm.BindControl<UISlicedSprite>(tf, ref _ctrl.Sprite_building, "Background");
            // Returning here stops the loop, so any later buttons in the grid are left
            // unconfigured.
            if (null == _ctrl.Sprite_building)
                return;

            if (tUnitInfo != null && _ctrl.Sprite_building.atlas != null)
            {
                // The scale is reset to 1 only when the atlas really contains the icon. The sprite
                // name is assigned either way.
                UISpriteData sprite = _ctrl.Sprite_building.atlas.GetSprite(strIconName);
                if (sprite != null)
                {
                    Vector3 tempScale = Vector3.zero;
                    tempScale.x = 1f;
                    tempScale.y = 1f;
                    tempScale.z = 1f;

                    _ctrl.Sprite_building.transform.localScale = tempScale;
                }

                _ctrl.Sprite_building.spriteName = strIconName;
                _ctrl.Sprite_building.gameObject.SetActive(true);
            }

            UIFilledSprite rebuildFilledSprite = null;
            UIForm.BindControl<UIFilledSprite>(tf, ref rebuildFilledSprite, "FilledSprite (GaugeBlackBack)");
            // Clears the black overlay gauge, which UpGrade_CoolTime fills during upgrades.
            rebuildFilledSprite.fillAmount = 0.0f;
        }
    }

    void OnclickDistributionUnit()
    {
        // UIButton.current is the button raising this event; its data already holds the upgraded
        // kind if one exists.
        var current_go = UIButton.current.gameObject;

        UIButtonEx serbtn = current_go.GetComponent<UIButtonEx>();
        serbtn.option = UIButton.ButtonOptions.Enabled;
        selectdistributionunitkind = (int)serbtn.data;
    }

    void OnClickDeSelect()
    {
        cam = GlobalFunc.GetCamera();

        // Clears the multi-selection first, then flags the single selected object as cancelled, so
        // both kinds of selection are dropped.
        if (cam.GetCount_SelectGameObjList() > 0)
            cam.DeSelect_AllObj();

        if (selObj != null)
            selObj.isCancel = true;

        isGeneralSelect = false;

        ShowSelectUI(false);
        cam.DeSelect_SelObj();
        cam.DeSelect_PreSelObj();
        InitBuildingSelectUI(null);
        ActiveSelectCancel(false);
    }

    // 선택 취소 버튼 SetActive 함수
    public void ActiveSelectCancel(bool bActive)
    {
        // Only calls SetActive when the state would change, which avoids redundant activation
        // calls each time this is invoked.
        if (_bottomLeftCtrl.Gameobj_SelectCancel.activeInHierarchy != bActive)
            _bottomLeftCtrl.Gameobj_SelectCancel.SetActive(bActive);
    }

    // 병력 분배창 SetActive 함수
    public void ActiveDistribution(bool bActive)
    {
        // Opening builds the distribution data first. That step may itself reset the grid to
        // DEFAULT when no general is selected.
        if (bActive == true)
            SoldierDistribution();
        else
            InitGridList(eGridType.DEFAULT);

        if (selObj == null || false == GameDef.IsGeneral(selObj.kind))
        {
            // With no selected general, an open request returns before the panel is shown. A close
            // request always goes on to hide the panel and the GENERAL grid.
            if (bActive == true)
                return;
        }

        ShowDistribute(bActive);
        _bottomLeftCtrl.GirdList[eGridType.GENERAL].gameObject.SetActive(bActive);
    }


    // 병력을 분배하는 기능을 처리하는 함수
    private void SoldierDistribution()
    {
        if (selObj == null || false == GameDef.IsGeneral(selObj.kind))
        {
            InitGridList(eGridType.DEFAULT);
            return;
        }

        // Generals absent from the viewer's follow-unit table are ignored without any UI change.
        if (BattleRoomViewer.viewer.AllGeneralFollowUnit.ContainsKey(selObj.kind) == false)
            return; // 존재하지 않는

        // Fixed default selection: after the list is built, the toggle named "Distribute_Unit1004"
        // is switched on below.
        selectdistributionunitkind = 1004;

        // Save starts disabled, with its collider off as well, so it cannot be pressed until a
        // plus or minus click enables it.
        _bottomLeftCtrl.m_tDistribute.Button_Save.SetState(UIButtonColor.State.Disabled, true);
        BoxCollider collider = _bottomLeftCtrl.m_tDistribute.Button_Save.GetComponent<BoxCollider>();
        collider.enabled = false;

        ++quest_ClickCount_Distribution;
        // Remembered so that OnClick_Distribute_Save sends the plan for this general even if
        // selObj changes later.
        Distribution_General_kind = selObj.kind;
        UnitRateDataList.Clear();
        List<int> higher_general_unitlist = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(selObj.kind, SimBattleStage.battleRoom.Type);

        List<int> followgeneralList = new List<int>();
        
        for (int i = 0; i < higher_general_unitlist.Count; ++i)
        {
            int tempgeneralkind = higher_general_unitlist[i];
            // Each table unit is replaced by its upgraded kind when the player has one. This keeps
            // the rate lookup and the grid buttons on the same kind.
            if (player.upgrade_changeUnit.ContainsKey(tempgeneralkind))
            {
                followgeneralList.Add(player.upgrade_changeUnit[tempgeneralkind]);
            }
            else
            {
                followgeneralList.Add(tempgeneralkind);
            }
        }

        for (int i = 0; i < followgeneralList.Count; ++i)
        {
            int kind = followgeneralList[i];
            // Rates are read from the viewer's per-general table and truncated to int, for example
            // 33.7 becomes 33. Kinds with no rate entry are left out of UnitRateDataList.
            Dictionary<int, double> tempUnitRateData = BattleRoomViewer.viewer.AllGeneral_FollowUnitRate[selObj.kind];
            if (tempUnitRateData.ContainsKey(kind))
            {
                UnitRateDataList.Add(new CampUnitData(kind, (int)tempUnitRateData[kind]));
            }

        }

        // Called with true so the buttons are rebound to table units and every toggle is cleared
        // before the default one is switched on below.
        Update_DistributeUI(true);

        m_sbTempString.Length = 0;
        string strChildName = m_sbTempString.AppendFormat("Distribute_Unit{0}",selectdistributionunitkind).ToString();
        // The grid is repositioned before the child lookup, and the child named after the selected
        // kind (for example "Distribute_Unit1004") has its toggle switched on.
        _bottomLeftCtrl.GirdList[eGridType.GENERAL].Reposition();
        Transform distribution = NkUtil.GetChildNoRecursive(_bottomLeftCtrl.GirdList[eGridType.GENERAL].transform, strChildName);
        UIToggle distributionToggle = distribution.GetComponent<UIToggle>();
        distributionToggle.value = true;
      
        _bottomLeftCtrl._scrollView.enabled = true;
        _bottomLeftCtrl._scrollView.ResetPosition();

    }

    public void SetDistribution(int _kind,int selkind,Dictionary<int,double> UnitRate)
    {
        
        // Builds the list the same way as SoldierDistribution, but for kind _kind and from the
        // rates passed in. It then sends them straight away under general kind selkind, without
        // touching the UI.
        if (BattleRoomViewer.viewer.AllGeneralFollowUnit.ContainsKey(_kind) == false)
            return; // 존재하지 않는

  
        
        UnitRateDataList.Clear();
        List<int> higher_general_unitlist = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(_kind, SimBattleStage.battleRoom.Type);

        List<int> followgeneralList = new List<int>();

        for (int i = 0; i < higher_general_unitlist.Count; ++i)
        {
            int tempgeneralkind = higher_general_unitlist[i];
            if (player.upgrade_changeUnit.ContainsKey(tempgeneralkind))
            {
                followgeneralList.Add(player.upgrade_changeUnit[tempgeneralkind]);
            }
            else
            {
                followgeneralList.Add(tempgeneralkind);
            }
        }

        for (int i = 0; i < followgeneralList.Count; ++i)
        {
            int kind = followgeneralList[i];
            if (UnitRate.ContainsKey(kind))
            {
                // Overwrites the shared UnitRateDataList, so a distribution panel that is open
                // afterwards shows these values on its next redraw.
                UnitRateDataList.Add(new CampUnitData(kind, (int)UnitRate[kind]));
            }
        }

        Send_UnitDistribution_RateData(selkind);
    }

    void Onclick_Distribute_Plus()
    {
        // Adds 20 points to the selected kind. percent_change caps the result at 100 and takes the
        // difference out of the other kinds.
        foreach (var ud in UnitRateDataList)
        {
            if (ud.kind == selectdistributionunitkind)
            {
                percent_change(selectdistributionunitkind, (ud.rate + 20));
            }
        }
        ++quest_ClickCount_Plus;

        // Any change enables Save, which SoldierDistribution and OnClick_Distribute_Save leave
        // disabled.
        if (_bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled == false)
            _bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled = true;
    }

    void Onclick_Distribute_Minus()
    {
        // A quest flag can block the minus button entirely; it is checked before any rate changes.
        if (quest_limitbtn_minus == true)
            return;

        foreach (var ud in UnitRateDataList)
        {
            // Only kinds above zero are lowered. A rate of 10 becomes -10, which percent_change
            // clamps to 0.
            if (ud.kind == selectdistributionunitkind && ud.rate > 0)
            {
                percent_change(selectdistributionunitkind, (ud.rate - 20));
            }
        }
        ++quest_ClickCount_Minus;

        if (_bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled == false)
            _bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled = true;
    }

    void OnClick_Distribute_Save()
    {
        // Uses the overload that sends Distribution_General_kind, the general recorded when the
        // panel was opened.
        Send_UnitDistribution_RateData();
        InitBuildingSelectUI(null);
        UpdateReservedBuildCountUI(player);

        // Save is disabled again after sending, including its collider, until the next plus or
        // minus click.
        _bottomLeftCtrl.m_tDistribute.Button_Save.SetState(UIButtonColor.State.Disabled, true);
        BoxCollider collider = _bottomLeftCtrl.m_tDistribute.Button_Save.GetComponent<BoxCollider>();
        collider.enabled = false;
    }

    /// <summary>
    /// Sets ChangeKind to percentage, clamped to 0..100, and splits the remaining points over the
    /// other kinds in proportion to their current rate_float. For example, with A=50, B=30, C=20
    /// (rate_float equal to rate), plus on A gives 70 and a remainder of 30. B gets 30*30/50=18,
    /// and C, last, gets 30-18=12, for a total of 100.
    /// </summary>
    void percent_change(int ChangeKind, int percentage)
    {
        const int MIN_PERCENTAGE = 0;
        const int MAX_PERCENTAGE = 100;
        int remainPercentage = 0;

        percentage = Math.Min(percentage, MAX_PERCENTAGE);
        percentage = Math.Max(percentage, MIN_PERCENTAGE);

        List<CampUnitData> unitRateDataList = new List<CampUnitData>();
        foreach (var ud in UnitRateDataList)
        {
            if (ud.kind == ChangeKind)
            {
                ud.rate = percentage;
                ud.rate_float = percentage;
                // The remainder is taken from the clamped value, so pushing past 100 leaves 0 for
                // everyone else.
                remainPercentage = 100 - ud.rate;
                continue;
            }

            // Only kinds that still hold a share take part in the normal split. Kinds at zero stay
            // at zero unless no other kind has points.
            if (ud.rate > 0)
                unitRateDataList.Add(ud);
        }

        // 나머지 퍼센티지를 수행할 유닛이 없는 경우, 0 퍼센트로 세팅된 항목 중에서 퍼센티지를 수행할 유닛을 선정한다.
        if (unitRateDataList.Count == 0)
        {
            // Every zero-rate kind other than ChangeKind is picked up. For example, lowering A
            // from 100 to 80 with two others at 0 gives them 10 each once they are raised to 1
            // below.
            foreach (var ud in UnitRateDataList)
            {
                if (ud.rate > 0)
                    continue; // 이미 선정되어있는 경우.

                unitRateDataList.Add(ud);
            }
        }

        // 나머지 퍼센티지 수행할 항목 중에서 퍼센티지 조절 중인 항목을 반영
        if (unitRateDataList.Count > 0)
        {
            // 나머지 퍼센티지 수행할 항목의 퍼센티지 총합을 구함
            int totalPercentage = 0;
            foreach (var ud in unitRateDataList)
            {
                if (ud.rate < 1)
                {
                    ud.rate = 1;    // 나머지 퍼센티지 계산시 0 분모로 설정되는 걸 방지
                    ud.rate_float = 1;
                }

                totalPercentage += ud.rate;
            }

            int calcPercentage = remainPercentage;
            float calcPercentage_float = remainPercentage;
            // 퍼센티지 계산
            int count = unitRateDataList.Count;
            int i = 0;
            // Every entry except the last is truncated to int and clamped to 0..100. The last
            // entry takes whatever is left of the remainder, so truncation losses never make the
            // total fall short.
            for (; i < count - 1; ++i)
            {
                float calcRatePercentage = unitRateDataList[i].rate_float * remainPercentage / totalPercentage;
                calcRatePercentage = Math.Min(calcRatePercentage, MAX_PERCENTAGE);
                calcRatePercentage = Math.Max(calcRatePercentage, MIN_PERCENTAGE);

                int calcRatePercentageInt = (int)calcRatePercentage;

                unitRateDataList[i].rate_float = calcRatePercentage;
                unitRateDataList[i].rate = calcRatePercentageInt;

                calcPercentage_float -= calcRatePercentage;
                calcPercentage -= calcRatePercentageInt;
            }
            unitRateDataList[i].rate = calcPercentage;
            unitRateDataList[i].rate_float = calcPercentage_float;
        }

        foreach (var urd in UnitRateDataList)
        {
            foreach (var tempUrd in unitRateDataList)
            {
                if (urd.kind == tempUrd.kind)
                {
                    urd.rate = tempUrd.rate;
                    urd.rate_float = tempUrd.rate_float;
                    continue;
                }
            }
        }

        // UI Text 변경
        Update_DistributeUI(false);
    }

    void Send_UnitDistribution_RateData()
    {
       
        GS_PVP_CAMPUNITPLAN_REQ kPacket = new GS_PVP_CAMPUNITPLAN_REQ();

        kPacket.i64UserID = NrTSingleton<CUser>.Instance.UID;
        kPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
        // The general is the one recorded by SoldierDistribution, not the current selObj.
        kPacket.i32GeneralKind = Distribution_General_kind;

        int index = 0;

        // Entries are written in UnitRateDataList order into the packet's arrays, with each rate
        // narrowed to short.
        foreach (var ud in UnitRateDataList)
        {
            kPacket.i32UnitKind[index] = ud.kind;
            kPacket.i16Rate[index] = (short)ud.rate;

            ++index;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMPUNITPLAN_REQ, kPacket);

        //싱글 확인용 코드
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            // For solo play, the packet's first 20 slots are replayed into the local simulator two
            // frames ahead, skipping slots whose kind is 0.
            for (int i = 0; i < 20; ++i)
            {
                if (kPacket.i32UnitKind[i] != 0)
                {
                    SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgGeneralUnitProbability(NrTSingleton<CUser>.Instance.UID,
                                                                                        SimBattleStage.simulator.curSimFrame + 2,
                                                                                        kPacket.i32GeneralKind, kPacket.i32UnitKind[i], kPacket.i16Rate[i]));
                }
            }
        }
    }

    /// <summary>
    /// Same as the overload above except that the general kind comes from the caller.
    /// </summary>
    void Send_UnitDistribution_RateData(int generalkind)
    {

        GS_PVP_CAMPUNITPLAN_REQ kPacket = new GS_PVP_CAMPUNITPLAN_REQ();

        kPacket.i64UserID = NrTSingleton<CUser>.Instance.UID;
        kPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
        kPacket.i32GeneralKind = generalkind;
        

        int index = 0;

        foreach (var ud in UnitRateDataList)
        {
            kPacket.i32UnitKind[index] = ud.kind;
            kPacket.i16Rate[index] = (short)ud.rate;

            ++index;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMPUNITPLAN_REQ, kPacket);

        //싱글 확인용 코드
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            for (int i = 0; i < 20; ++i)
            {
                if (kPacket.i32UnitKind[i] != 0)
                {
                    SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgGeneralUnitProbability(NrTSingleton<CUser>.Instance.UID,
                                                                                        SimBattleStage.simulator.curSimFrame + 2,
                                                                                        kPacket.i32GeneralKind, kPacket.i32UnitKind[i], kPacket.i16Rate[i]));
                }
            }
        }
    }

    void OnclickAutoMake()
    {
        AttackMainPvPDlg.BottomLeftCtrl _ctrl = _bottomLeftCtrl;

        cam = GlobalFunc.GetCamera();

        if (cam.DisableClientControl)
        {
            // While client control is disabled, only the indicator sprite's alpha is flipped;
            // IsAutoMake and the timer are left unchanged.
            _ctrl.Sprite_AutoMake.alpha = (_ctrl.Sprite_AutoMake.alpha == 0) ? 1 : 0;
            return;
        }

        ++quest_ClickCount_AutoMake;

        IsAutoMake = !IsAutoMake;
        _ctrl.Sprite_AutoMake.alpha = IsAutoMake ? 1 : 0;

        // System message 71 is shown when auto-make turns on, and 72 when it turns off.
        int NTEXTiD = IsAutoMake ? 71 : 72;
        GlobalFunc.SetSystemMessage(NTEXTiD, string.Empty, string.Empty);

        // A far-off timestamp makes the next AutoMakeCheckTime see a gap over one second and grant
        // production right away.
        AutoMakechecktime = 99999;

        // Turning auto-make off also drops any grant that has not been used yet, so OrderMakeUnit
        // does nothing afterwards.
        if (IsAutoMake == false && CanUnitAutoMake == true)
            CanUnitAutoMake = false;
    }
	
    void AutoMakeCheckTime()
    {
        if (IsAutoMake == false)
            return;

        // Grants production when more than a second has passed since the last grant and restarts
        // the timer. The next call, under a second later, clears the flag again, so a grant is
        // true for a single check.
        if (Math.Abs(AutoMakechecktime - Time.realtimeSinceStartup) > 1.0f)
        {
            CanUnitAutoMake = true;
            AutoMakechecktime = Time.realtimeSinceStartup;
        }
        else
        {
            CanUnitAutoMake = false;
        }
    }

    /// <summary>
    /// Picks the auto-making general with the least used unit space that can still take one more
    /// unit, choosing the later one on a tie. It then picks the buildable kind that lags furthest
    /// behind its target share and asks a nearby building to make one unit of it.
    /// </summary>
    void OrderMakeUnit()
    {
        if (CanUnitAutoMake == false)
            return;

        BaseTable.NrPvPMakeUnitInfo unitMakeInfo = null;
        BaseTable.NrUnitInfo unitInfo = null;
        Simulator.BattleUnit viewer_master = null;

        List<Simulator.BattleUnit> generalList = player.GetGeneralList();

        int currentMinimumUnitSpace = 99999;

        for (int i = 0; i < generalList.Count; ++i)
        {
            Simulator.BattleUnit general = generalList[i];
            if (general.isAutoMaker() == false)
                continue;

            // For example, a general at 10 of 10 space is skipped because 10+1 exceeds 10.
            if (general.generalUnitSpace + 1 > general.generalMaxUnitSpace)
                continue;

            if (general.generalUnitSpace <= currentMinimumUnitSpace)
            {
                viewer_master = general;
                currentMinimumUnitSpace = general.generalUnitSpace;
            }
        }

        if (viewer_master == null)
            return;

        List<int> possibleMakeUnitKindList = new List<int>();

        // A general with no entry in the probability table is logged before the table is indexed.
        if (player.GeneralUnit_Probability.ContainsKey(viewer_master.Kind) == false)
        {
            Debug.LogError("AutoMake Error!! GeneralKind " + viewer_master.Kind);
            return;
        }

        // Candidate kinds are the keys of the player's probability table for this general. Each
        // must pass the cost, total-capacity, required-building, general-space and upgrade checks
        // below.
        foreach (var generalUnitkind in player.GeneralUnit_Probability[viewer_master.Kind].Keys)
        {
            unitMakeInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(
                            generalUnitkind, SimBattleStage.battleRoom.Type);
            unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
                generalUnitkind, 1, SimBattleStage.battleRoom.Type);

            int expectTotalUnitSpace = player.GetTotalUnitSpace() + unitInfo.Space;
            int maxCapacity = player.MaxCapacity;

            // 현재 가진 양과 유닛을 생산하는데 필요한 지원의 갯수가 다르면 무시한다.
            if (player.GetAmount() < player.GetUnitMakeCost(unitMakeInfo))
                continue;

            // 전체 유닛 수 + 새로 추가되는 유닛 수가 전체 유닛 수보다 클경우 무시한다.
            if (expectTotalUnitSpace > maxCapacity)
                continue;

            if (player.IsExistence_MakeUnitBuilding(unitMakeInfo.requireBuildingKind, false) == false)
                continue;

            if (viewer_master.generalUnitSpace + 1 > viewer_master.generalMaxUnitSpace)
                continue;

            // 업그레이드가 진행 중인 유닛일 경우 패스..
            if (player.IsUnit_UpgradeCheck(generalUnitkind) == false)
                continue;

            possibleMakeUnitKindList.Add(generalUnitkind);
        }

        Dictionary<int, float> unitSpaceWithProbaility = new Dictionary<int, float>();
        for (int i = 0; i < possibleMakeUnitKindList.Count; ++i)
        {
            int kind = possibleMakeUnitKindList[i];
            if (player.GeneralUnit_Probability[viewer_master.Kind].ContainsKey(kind) == false)
            {
                Debug.LogError("AutoMake Error!! UnitKind " + kind);
                continue;
            }

            if (player.GeneralUnit_Probability[viewer_master.Kind][kind] <= 0)
                continue; // 혹시모를 나눗셈 확률 파티.. 체크..

            // 현재 채우고 있는 유닛 점유율 구함.
            float spacePercent = (float)viewer_master.GetGneralaSoldierSpace(kind) / (float)viewer_master.generalMaxUnitSpace * 100f;

            // 채우고 있는 유닛 점유율을 확률 값으로 나눔.
            float gainRateWhenMakeUnit = (float)((float)spacePercent / (float)player.GeneralUnit_Probability[viewer_master.Kind][kind]);

            unitSpaceWithProbaility.Add(kind, gainRateWhenMakeUnit);
        }

        if (unitSpaceWithProbaility.Count <= 0)
            return;

        int minGainRateUnitKind = -1;
        float minGainRate = 99999;
        foreach (var pair in unitSpaceWithProbaility)
        {
            // The <= comparison means that on a tie, the kind found later in the dictionary's
            // enumeration wins.
            if (pair.Value <= minGainRate)
            {
                minGainRateUnitKind = pair.Key;
                minGainRate = pair.Value;
            }
        }

        unitMakeInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(
                 minGainRateUnitKind, SimBattleStage.battleRoom.Type);
        unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
            minGainRateUnitKind, 1, SimBattleStage.battleRoom.Type);

        // The producing building must be near the chosen general. Nothing is sent if none exists
        // or if it is being removed or is busy with a tech upgrade.
        Simulator.BattleUnit producer = player.FindNearbyBuilding(unitMakeInfo.requireBuildingKind, viewer_master.Pos, false);
        if (producer == null)
            return;

        TBuildingObj buildingObj = (TBuildingObj)BattleRoomViewer.viewer.GetUnit(producer.ID).get_obj();
        if (buildingObj == null)
            return;

        if (buildingObj.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE || buildingObj.GetBuildingState() == TBuildingObj.eBuildingState.BS_TECH)
            return;

        BaseTable.NrBuildingInfoType tType = 0;
        if (SimBattleStage.battleRoom != null)
            tType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrBuildingInfo CheckTable = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildingObj.kind, tType);
        // A missing building-table entry is only logged. The unit request is still sent.
        if (CheckTable == null)
            NDebug.LogError("Error Type!! {0}", buildingObj.kind);
       

        GS_PVP_UNIT_CREATE_REQ packet = new GS_PVP_UNIT_CREATE_REQ();
        packet.Type = 0;
        packet.i64BuildID = buildingObj.ID;
        packet.i32Value = minGainRateUnitKind;
        packet.i32UnitCnt = 1;
        packet.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        packet.i64HostID = viewer_master.ID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_CREATE_REQ, packet);
        // Marks the building as creating a unit after sending, and then mirrors the request into
        // the local simulator for solo play, two frames ahead like the packet's frame.
        buildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_CREATE_UNIT);

        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgAddWaitUnit(SimBattleStage.simulator.curSimFrame + 2, packet.Type, (long)buildingObj.ID, minGainRateUnitKind, 1, (long)viewer_master.ID));
        }
    }

    public void UpGrade_CoolTime(int _kind, float amount)
    {
        // Logs and stops if the grid for the current gridtype is missing, even though the gauge is
        // actually found through TechCoolTimelist.
        if (_bottomLeftCtrl.GirdList[gridtype] == null)
        {
            Debug.LogError(
                string.Format("에러 발견 - kind : {0} gridtype : {1}",
                                _kind,
                                gridtype
                                ));
            return;
        }

        Transform GridTemp = null;
        if (TechCoolTimelist.ContainsKey(_kind))
            GridTemp = TechCoolTimelist[_kind];

        if (GridTemp == null)
            return;

        UIFilledSprite UpGradeGaugeImg = null;
        UIForm.BindControl<UIFilledSprite>(GridTemp, ref UpGradeGaugeImg, "FilledSprite (GaugeBlackBack)");

        // An amount of exactly 1 means the upgrade has finished, so the gauge is cleared rather
        // than shown full.
        if (1f == amount)
        {
            UpGradeGaugeImg.fillAmount = 0.0f;
            return;
        }

        UpGradeGaugeImg.fillAmount = amount;
    }

    // 업그레이드 UI 새로 갱신.
    public void Refresh_UpgradeBuilding(TBuildingObj buildingObj, bool IsUpgradeComplete, bool bCancel)
    {
        // 유닛 생성이 가능하도록 BS_NONE 상태로..
        if (IsUpgradeComplete == true || bCancel == true)
        {
            buildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
        }
        else
        { // 예약 상태로.. 모든 버튼기능비활성 시킴.
            // BS_TECH also makes OrderMakeUnit skip this building until the upgrade ends or is
            // cancelled.
            buildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_TECH);
        }

        // 정보창 UI 리프레시
        Update_MakeUnitUI(buildingObj);
    }

    /// <summary>
    /// Walks the tech chain through next_tech_kind while the current step is complete. For example,
    /// if step 1 is complete and its next step 2 is not, step 2 is returned. A completed last step,
    /// whose next kind is 0, is returned as it is. Returns null if the table entry or the player is
    /// missing.
    /// </summary>
    public BaseTable.NrPvpTech Get_UpgradeTech(int a_nTechKind)
    {
        BaseTable.NrPvpTech tTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(a_nTechKind, SimBattleStage.battleRoom.Type);
        if (tTech == null)
            return null;

        if (player == null)
            return null;

        // 다음 단계가 존재하고, 현재 단계를 업그레이드 했으면..
        if (player.upgrade_IsComplete.ContainsKey(tTech.techKind) && player.upgrade_IsComplete[tTech.techKind] && tTech.next_tech_kind != 0)        // 현재 업그레이드 단계는 건너 뛴다
            return Get_UpgradeTech(tTech.next_tech_kind);

        return tTech;
    }
    /// <summary>
    /// Same walk as Get_UpgradeTech but returns only the kind. It has no null checks on the table
    /// entry or the player.
    /// </summary>
    public int Get_UpgradeTech_Kind(int a_nTechKind)
    {
        BaseTable.NrPvpTech tTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(a_nTechKind, SimBattleStage.battleRoom.Type);

        // 다음 단계가 존재하고, 현재 단계를 업그레이드 했으면..
        if (player.upgrade_IsComplete.ContainsKey(tTech.techKind) && player.upgrade_IsComplete[tTech.techKind] && tTech.next_tech_kind != 0)        // 현재 업그레이드 단계는 건너 뛴다
            return Get_UpgradeTech_Kind(tTech.next_tech_kind);

        return tTech.techKind;
    }

    public void OnSelectInfo(int _kind, bool isShow)
    {
        if (player == null)
            return;

        AttackMainPvPDlg.BottomLeftCtrl pUICtrl = _bottomLeftCtrl;

        // The panel is repositioned on every call, even when the content below is left as it is.
        MoveCheck_SelectInfo(pUICtrl);

        // 정보 창이 이미 그려졌다면 그리지 않음.
        if (m_nBeforeSelectKind == _kind
            && m_bIsAlreadyShow == isShow)
        {
            return;
        }

        m_nBeforeSelectKind = _kind;
        m_bIsAlreadyShow = isShow;

        pUICtrl.GameObj_SelectedInfo.SetActive(isShow);
        if (isShow == false)
            return;

        BaseTable.NrUnitInfo tTable = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
            _kind, SimBattleStage.battleRoom.Type);
        if (tTable != null)
        {
            string sName = ValtaNix.NTextManager.Instance.GetText(
                tTable.NameLangType, tTable.NameLangIDX);
            pUICtrl.Label_SelectedInfoTitle.text = sName;

            string tempString = ValtaNix.NTextManager.Instance.GetText(tTable.ExplainLangType, tTable.ExplainLangIDX);
            string sTemp = string.Empty;

            float makeUnitTime = 0.0f;

            // Only warrior, archer, robot and building types fill in a production time; any other
            // type shows 0.
            switch ((GameDef.eUnitType)tTable.Type)
            {
                case GameDef.eUnitType.WARRIER:
                case GameDef.eUnitType.ARCHER:
                case GameDef.eUnitType.ROBOT:
                    {
                        BaseTable.NrPvPMakeUnitInfo pvpUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
                        if (pvpUnitInfo != null)
                            makeUnitTime = (float)player.GetUnitMakeTime(pvpUnitInfo);
                    } break;
                case GameDef.eUnitType.BUILDING:
                    {
                        BaseTable.NrPvpBuilding pvpBuildInfo =
                            NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
                        if (pvpBuildInfo != null)
                            makeUnitTime = (float)player.GetBuildingMakeTime(pvpBuildInfo);
                    } break;
            }

            // The unit's explanation text has its "param" placeholder replaced with the production
            // time.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sTemp,
                          new object[] { tempString, "param", makeUnitTime });

            pUICtrl.Label_SelectedInfo.text = sTemp;
        }
        else
        {
            // A kind missing from the unit table is treated as a tech. The info shown is for the
            // first step of its chain that is not yet complete, with the upgrade time filled into
            // "param".
            BaseTable.NrPvpTech pvpTech = Get_UpgradeTech(_kind);
            if (pvpTech == null)
                return;

            String tUpDate = String.Format("{0}", pvpTech.upgrade_time);

            pUICtrl.Label_SelectedInfoTitle.text = ValtaNix.NTextManager.Instance.GetText(pvpTech.nameLangType, pvpTech.nameLangIdx);
            pUICtrl.Label_SelectedInfo.text = GlobalFunc.Get_TextMsg(pvpTech.explainLangType, pvpTech.explainLangIdx,
                "param", tUpDate);
        }
    }

    public void MoveCheck_SelectInfo(AttackMainPvPDlg.BottomLeftCtrl _ctrl)
    {
        // 선택 정보창이 켜져 있지 않으면 패스..
        if (_ctrl.GameObj_SelectedInfo.activeInHierarchy == false)
            return;

        // The panel keeps its x and z and only moves vertically: y is 250 when any of the unit
        // background, building cancel or select cancel objects is active, and 180 otherwise.
        Vector3 bindPos = _ctrl.GameObj_SelectedInfo.transform.localPosition;

        bool 주황색_오브젝트_켜져있는지 = _ctrl.Gameobj_AdditionalBg_Unit.activeInHierarchy ||
                                            _ctrl.Gameobj_BuildingCancel.activeInHierarchy ||
                                            _ctrl.Gameobj_SelectCancel.activeInHierarchy;
        if (주황색_오브젝트_켜져있는지)
        {
            Vector3 identifiability = new Vector3(bindPos.x, 250, bindPos.z);
            _ctrl.GameObj_SelectedInfo.transform.localPosition = identifiability;
        }
        else
        {
            Vector3 identifiability = new Vector3(bindPos.x, 180, bindPos.z);
            _ctrl.GameObj_SelectedInfo.transform.localPosition = identifiability;
        }
    }

    public bool ActiveSelectInfo()
    {
        AttackMainPvPDlg.BottomLeftCtrl _ctrl = _bottomLeftCtrl;
        // Reports whether the selected-info panel is active in the hierarchy, meaning its parents
        // are active too.
        return _ctrl.GameObj_SelectedInfo.activeInHierarchy;
    }

    void OnclickMenu()
    {
        // Opens the PvP menu popup form by its resource name.
        UIFormManager.Instance.OpenUIForm<PvPMenuPopUpDlg>("AttackMain_PVP_MenuPopup",
                        TsLoadRequest.LoadType.None);
    }

    void OnClickBuildingSelect()
    {
        cam = GlobalFunc.GetCamera();

        // Building selection is ignored while client control is disabled.
        if (cam.DisableClientControl)
            return;

        var current_go = UIButton.current.gameObject;

        // Hands the pressed button to the viewer and flags a button press for the viewer's own
        // handling.
        BattleRoomViewer.viewer.OnSelectReserved(current_go);
        BattleRoomViewer.viewer._IsBtnPress = true;

        UISprite pSprite = null;
        UIForm.BindControl<UISprite>(current_go.transform, ref pSprite, "Background");

        string strEffectPath = "Prefabs/Effects/eff_ui_click";
        // Spawns the click effect at the world center of the button's "Background" sprite,
        // attached to the button.
        InstantObjectManager.Make(strEffectPath, pSprite.worldCenter, 0.2f, 0, current_go);
    }

    void OnPressGeneralAllSelect()
    {
        cam = GlobalFunc.GetCamera();

        if (cam.DisableClientControl)
            return;

        // In the tutorial, a non-empty quest selection-limit list blocks selecting all generals.
        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.TUTORIAL)
        {
            List<int> list = NrTSingleton<QuestManager>.Instance.GetSelectLimitList();
            if (list.Count > 0)
                return;
        }

        // 소환된 용병이 있는 경우애만 그림자를 생성한다.
        List<Simulator.BattleUnit> generalList = player.GetGeneralList();
        if (generalList.Count <= 0)
            return;

        // Switches drag mode to all generals and clears the single-general and mechanic drag
        // flags, so only one drag mode is set before the line renderer is built.
        isAllGeneralDrag = true;
        isGeneralDrag = false;
        isMechanicDrag = false;

        MakeLineRenderer();
    }
}
