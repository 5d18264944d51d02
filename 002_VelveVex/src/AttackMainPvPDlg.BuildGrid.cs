/*
 * Builds and refreshes the bottom-left command grid of the PvP attack dialog: a list of buildings
 * to construct when nothing is selected, or the unit and tech buttons of one selected building,
 * plus its cancel queue, remaining-time label and some top-right effects.
 * UpdateReservedBuildCountUI fills the default grid from the PvP building table. Update_MakeUnitUI
 * switches to the building grid, where SetMakeBtn_Data first stores a unit kind, general kind or
 * tech kind in each cell's button data, and SetMakeUnitButton then sends each cell to
 * SetTechButton or SetUnitButton. Every text is built in the shared m_sbTempString, which is
 * cleared with Length = 0 before each use.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Rebuilds the default grid of buildings the player can order. It does nothing for a missing
    /// or finished player, or while any game object is selected, so the building grid of a selected
    /// object stays on screen.
    /// </summary>
    public void UpdateReservedBuildCountUI(Simulator.BattlePlayer _player)
    {
        BottomLeftCtrl bottomLeftCtrl = _bottomLeftCtrl;
        if( _player == null || _player.GameOver == true)
        {
            return;
        }
        cam = GlobalFunc.GetCamera();
        // A multi-selection list or a single selected object both count as a selection.
        if (cam.GetCount_SelectGameObjList() > 0 || cam.SelectGameObject != null)
        {
            return;
        }

        // Only a non-CPU player resets the grid list, but gridtype is switched to DEFAULT in both
        // cases.
        if (_player.cpuMode == false)
            InitGridList(eGridType.DEFAULT);

        gridtype = eGridType.DEFAULT;

        // count is the number of PvP buildings for this room type. It sizes the grid and, when
        // zero, skips the reposition at the end.
        int count = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.GetCount(SimBattleStage.battleRoom.Type);
        UIGrid gridList = bottomLeftCtrl.GirdList[eGridType.DEFAULT];
        UIScrollView scrollView = bottomLeftCtrl._scrollView;
        // The panel prefab is loaded without instantiating it; NGUITools.AddChild makes the copies
        // under the grid.
        var BuildingPanel = Load_Non_Instantiate("Interface/PvPBuildingInfo3", "UI Root (2D)");
        GameObject originalPanel = BuildingPanel as GameObject;
        // Cells are only added, never removed, so a grid that already has enough children is
        // reused as it is.
        if (gridList.gameObject.transform.childCount < count)
        {
            for( int i = 0, len = count - 1; i < len; ++i)
            {
                NGUITools.AddChild(gridList.gameObject, originalPanel);
            }
        }

        // Each entry of buildList fills the grid child at the same index, so the grid must hold at
        // least buildList.Count children, or GetChild throws.
        List<BaseTable.NrPvpBuilding> buildList = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.GetBuildList( (int)player.Nation, SimBattleStage.battleRoom.Type);
        Transform gridTransform = gridList.transform;
        for (int i = 0; i < buildList.Count; ++i)
        {
            Transform t = gridTransform.GetChild(i);
            t.gameObject.SetActive(true);
            UIFilledSprite fillShadow = null;
            // The black gauge sprite is the cell's disabled shade: fillAmount 0 shows the cell as
            // usable, 1 covers it fully.
            BindControl(t, ref fillShadow, "FilledSprite (GaugeBlackBack)");
            fillShadow.gameObject.SetActive(true);
            fillShadow.fillAmount = 0f;
            UIButtonEx btnEx = t.gameObject.GetComponent<UIButtonEx>();

            // Each cell carries its NrPvpBuilding in btnEx.data, which OnClickBuildingSelect
            // receives on click.
            BindEvent(btnEx, this.OnClickBuildingSelect);
            BaseTable.NrPvpBuilding data = buildList[i];
            btnEx.data = data;
            btnEx.option = UIButton.ButtonOptions.PlayEffect;

            UIToggle toggle = t.gameObject.GetComponent<UIToggle>();
            toggle.option = UIToggle.ToggleOptions.PlayEffect;

            UIButtonMessage[] btnmsg = t.gameObject.GetComponents<UIButtonMessage>();
            foreach( var iter in btnmsg)
            {
                // Every button message on the cell is pointed at the scene object named
                // UIEventMakeUnit, looked up by name once per message on every refresh.
                iter.target = GameObject.Find("UIEventMakeUnit");
            }

            // Label_price and Sprite_building on the controller are rebound to this cell's
            // children on each pass, so after the loop they refer to the last cell handled.
            BindControl(t, ref bottomLeftCtrl.Label_price, "Label_price");
            m_sbTempString.Length = 0;
            // N0 adds group separators and no decimals, so a cost of 1500 shows as "1,500" under
            // an invariant-style culture.
            bottomLeftCtrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}", data.cost).ToString();

            // PVP_ATTACK is the fallback info type only when there is no battle room; otherwise
            // the room type picks it.
            var infoType = BaseTable.NrBuildingInfoType.PVP_ATTACK;
            if(SimBattleStage.battleRoom != null)
                                infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );
            string imageKey = string.Empty;
            BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(data.buildingkind, 1, infoType);
            if( buildinginfo != null)
            {
                m_sbTempString.Length = 0;
                // The sprite key is built from the level 1 building info: code "Barrack" gives
                // "Body_barrack_01", with D2 padding the level to two digits.
                imageKey = m_sbTempString.AppendFormat("Body_{0}_{1:D2}", buildinginfo.Code.ToLower(), 1).ToString();
            }
            else
            {
                // The return leaves the whole method, so any later cells, the hiding of surplus
                // cells and the grid reposition are not done on this refresh.
                NDebug.LogError( "Error!! BuildingKind {0}", data.buildingkind);
                return;
            }

            m_sbTempString.Length = 0;
            // The cell is renamed after the building code, for example "BuildingPanel_12" for code
            // 12.
            t.name = m_sbTempString.AppendFormat("BuildingPanel_{0}", data.buildingcode).ToString();

            BindControl(t, ref bottomLeftCtrl.Sprite_building, "Background");
            if (null == bottomLeftCtrl.Sprite_building)
                    return;

            if( buildinginfo != null)
            {
                if( bottomLeftCtrl.Sprite_building.atlas == null )
                {
                    // UIRoot를 런타임시 생성하므로 임시 방편으로 아틀라스 로드를 제대로 수행 안할 경우 여기서 로드하도록
                    var atlasRes = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
                    if( atlasRes != null)
                    {
                        var atlas = atlasRes.GetComponent<UIAtlas>();
                        if( atlas != null)
                        {
                            bottomLeftCtrl.Sprite_building.atlas = atlas;
                        }
                    }
                }

                // The scale is reset to 1 only when the atlas holds the sprite; spriteName is
                // assigned in both cases.
                var imageAtlas = bottomLeftCtrl.Sprite_building.atlas.GetSprite(imageKey);
                if( imageAtlas != null)
                {
                    Vector3 vec = Vector3.zero;
                    vec.x = 1f;
                    vec.y = 1f;
                    vec.z = 1f;

                    bottomLeftCtrl.Sprite_building.transform.localScale = vec;
                }

                bottomLeftCtrl.Sprite_building.spriteName = imageKey;
                bottomLeftCtrl.Sprite_building.gameObject.SetActive(true);
            }

            BaseTable.NrPvpBuilding temp = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(data.buildingkind, SimBattleStage.battleRoom.Type);
            // The cell is shaded when the player lacks the building this one requires, and left
            // clear when it exists.
            fillShadow.fillAmount = (_player.IsBuildingExistence(temp.require_buildingkind)) ? 0 : 1;

            //  미리 만드는 건물은 일단 거름
            for ( int j = 0; j < QuestLimitKindList.Count; ++j)
            {
                if (data.buildingkind != QuestLimitKindList[j])
                    continue;

                t.gameObject.SetActive(false);
            }

            for(int j = 0; j < QuestDisEnableKindList.Count; ++j)
            {
                // A building on the disabled quest list stays visible but is fully shaded, and its
                // collider and button are turned off, so it cannot be clicked.
                if (data.buildingkind != QuestDisEnableKindList[j])
                    continue;

                btnEx.option = UIButton.ButtonOptions.DisableCollider;
                btnEx.enabled = false;
                fillShadow.fillAmount = 1;
            }
        }

        // Surplus children past the build list are hidden, except ones whose button already holds
        // data, which are left in their current state.
        for (int i = buildList.Count; i < gridTransform.childCount; ++i)
        {
            Transform t = gridTransform.GetChild(i);
            UIButtonEx btn = t.gameObject.GetComponent<UIButtonEx>();
            if ( btn.data != null )
                continue;

            t.gameObject.SetActive(false);
        }

        if( count != 0)
        {
            gridList.Reposition();
            scrollView.enabled = true;
            scrollView.ResetPosition();
        }

        // Passing null hides or resets the magic UI as for no selected building, in contrast to
        // Update_MakeUnitUI, which passes the building.
        ShowMagicUI(null);

        UIPanel panel = UIObject.GetComponent<UIPanel>();
        panel.Refresh();
    }

    /// <summary>
    /// Redraws the unit and tech grid of a building, but only when it is the building currently
    /// held by TSelectBuildingManager; any other call is ignored. The grid data, buttons and cancel
    /// queue are set up before the grid is repositioned and the panel refreshed.
    /// </summary>
    public void Update_MakeUnitUI( TBuildingObj building)
    {
        if (building == null)
            return;

        TBuildingObj Selectbuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (Selectbuilding == null)
            return;

        if (building != Selectbuilding)
            return;

        gridtype = eGridType.BUILDING;
        InitGridList(gridtype);
        SetMakeUnitButton(_bottomLeftCtrl, building);
        UpdateCancelUnitButton(building);

        UIGrid gridList = _bottomLeftCtrl.GirdList[gridtype];

        gridList.Reposition();
        GetScrollView().enabled = true;
        GetScrollView().ResetPosition();

        ShowMagicUI(building);

        UIPanel panel = UIObject.GetComponent<UIPanel>();
        panel.Refresh();
    }

    /// <summary>
    /// Sets up one tech research cell: price, image and the shade and hide rules. A cell is blocked
    /// by shading it and clearing the function name of its release message, so releasing no longer
    /// calls OnReleaseMake, and it is removed by deactivating it. The rules run in order, and a
    /// later one can hide a cell that an earlier one only shaded.
    /// </summary>
    void SetTechButton(int _kind, Transform transChild, BottomLeftCtrl _ctrl, TBuildingObj building, BaseTable.NrPvpTech _techinfo)
    {
        BindControl(transChild, ref _ctrl.Label_price, "Label_price");
        m_sbTempString.Length = 0;
        _ctrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}", _techinfo.upgrade_amount).ToString();

        UILabel labelPopulation = null;
        BindControl(transChild, ref labelPopulation, "Label_PopulationNum");
        // Tech cells never show a population count or the revive timer part.
        labelPopulation.gameObject.SetActive(false);

        Transform Trans_enableGameObj = NkUtil.GetChildNoRecursive(transChild, "UntilNextLife");
        Trans_enableGameObj.gameObject.SetActive(false);

        //  이미지 세팅
        m_sbTempString.Length = 0;
        // The image key is the tech's imageName taken as it is, without a prefix.
        string imageKey = m_sbTempString.AppendFormat("{0}", _techinfo.imageName).ToString();

        BindControl(transChild, ref _ctrl.Sprite_building, "Background");
        if (null == _ctrl.Sprite_building)
            return;

        // Unlike the building grid, no atlas is loaded here; with no atlas the image is left
        // unchanged.
        if (_ctrl.Sprite_building.atlas != null)
        {
            var atlas = _ctrl.Sprite_building.atlas.GetSprite(imageKey);
            if (atlas != null)
            {
                Vector3 vec = Vector3.zero;
                vec.x = 1f;
                vec.y = 1f;
                vec.z = 1f;

                _ctrl.Sprite_building.transform.localScale = vec;
            }

            _ctrl.Sprite_building.spriteName = imageKey;
            _ctrl.Sprite_building.gameObject.SetActive(true);
        }

        UIFilledSprite shadow = null;
        BindControl(transChild, ref shadow, "FilledSprite (GaugeBlackBack)");
        shadow.fillAmount = 0f;

        UIButtonMessage Makebutton = null;
        UIButtonMessage[] btnmsg = transChild.gameObject.GetComponents<UIButtonMessage>();
        // Press calls OnPressMake and release calls OnReleaseMake. The release message is kept in
        // Makebutton so later rules can clear its function name, and those rules assume the cell
        // has one.
        foreach (UIButtonMessage msg in btnmsg)
        {
            if (msg.trigger == UIButtonMessage.Trigger.OnPress)
            {
                msg.functionName = "OnPressMake";
            }
            else if (msg.trigger == UIButtonMessage.Trigger.OnRelease)
            {
                Makebutton = msg;
                msg.functionName = "OnReleaseMake";
            }
        }

        // A tech with upgrade_common set is checked against the queue of waiting units of this
        // kind; otherwise it is checked against what this building is making.
        if (_techinfo.upgrade_common != 0)
        {
            //  대기 유닛 체크
            if (0 < player.GetWaitUnitCount(_kind))
            {
                Makebutton.functionName = string.Empty;
                // While this tech waits in a queue, it is hidden in every other building and
                // shaded here when this building is making something else.
                if (player.GetWaitTechBuildingID(_kind) != building.ID)
                {
                    transChild.gameObject.SetActive(false);
                }
                else if (player.GetMakingUnitKind(building.ID) != _kind)
                {
                    shadow.fillAmount = 1f;
                }
            }
        }
        else
        {
            // For a non-common tech, -1 means this building is making nothing. When it makes
            // another kind this cell is hidden, and when it makes this one the cell stays visible
            // but cannot be started again.
            int makingUnitKind = player.GetMakingUnitKind(building.ID);
            if (makingUnitKind != -1)
            {
                if (makingUnitKind != _kind)
                {
                    transChild.gameObject.SetActive(false);
                }
                else
                {
                    Makebutton.functionName = string.Empty;
                }
            }
        }

        // 선택결과
        if (_techinfo.choiceTech > 0 && player.upgrade_choice.ContainsKey((int)_techinfo.choiceTech) && player.upgrade_choice[(int)_techinfo.choiceTech] > 0)
        {
            transChild.gameObject.SetActive(false);
        }

        // Without the building that enables it, the tech is shaded and cannot be started.
        if (player.IsExistencebuilding((int)_techinfo.require_enable_building_kind) == false)
        {
            shadow.fillAmount = 1f;
            Makebutton.functionName = string.Empty;
        }

        // The requirement counts as met if the required tech is complete either for the player or
        // for this building's ID. When it is not, a tech with first_open is shaded and blocked,
        // and one above level 1 is hidden.
        if ((player.isComplete_Upgrade(_techinfo.require_tech_kind) == false) && (player.isComplete_Upgrade((int)building.ID, (int)_techinfo.require_tech_kind) == false))
        {
            if (_techinfo.first_open != 0)
            {
                shadow.fillAmount = 1f;
                Makebutton.functionName = string.Empty;
            }
            if (_techinfo.techLv > 1)
            {
                transChild.gameObject.SetActive(false);
            }
        }

        //  이미 마친 연구 일 경우 표시하지 않음
        if (player.isComplete_Upgrade(_techinfo.techKind))
        {
            transChild.gameObject.SetActive(false);
        }

        // A tech already in this building unit's upgradeComplete set is hidden too, in addition to
        // the player-wide check above.
        Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(building.ID);
        if (unit != null && unit.upgradeComplete.ContainsKey(_techinfo.techKind))
        {
            transChild.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Sets up one unit cell, with separate handling for generals and ordinary units: price,
    /// population, revive timer and image.
    /// </summary>
    void SetUnitButton(int _kind, Transform transChild, BottomLeftCtrl _ctrl)
    {
        //  버튼에서 프레스 이벤트 편제
        UIButtonMessage Makebutton = null;
        UIButtonMessage[] btnmsg = transChild.gameObject.GetComponents<UIButtonMessage>();
        foreach (UIButtonMessage msg in btnmsg)
        {
            if (msg.trigger == UIButtonMessage.Trigger.OnPress)
            {
                msg.functionName = "OnPressMake";
            }
            else if (msg.trigger == UIButtonMessage.Trigger.OnRelease)
            {
                msg.functionName = "OnReleaseMake";
                Makebutton = msg;
            }
        }

        // Both tables are read with the room type, so the same kind may show different data per
        // room.
        BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, 1, SimBattleStage.battleRoom.Type);
        BaseTable.NrPvPMakeUnitInfo unit_PVPMake_Info = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
        BindControl(transChild, ref _ctrl.Label_price, "Label_price");


        UIFilledSprite shadow = null;
        BindControl(transChild, ref shadow, "FilledSprite (GaugeBlackBack)");
        shadow.fillAmount = 0f;

        UILabel labelPopulation = null;
        BindControl(transChild, ref labelPopulation, "Label_PopulationNum");
        Transform Trans_enableGameObj = NkUtil.GetChildNoRecursive(transChild, "UntilNextLife");

        // Outside joint attack and joint defence rooms, a general the territory does not own is
        // hidden and the rest of the setup skipped.
        if ( GameDef.IsGeneral(_kind) == true )
        {
            if (SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.JOINT_ATTACK && SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.JOINT_DEFENCE && NrTSingleton<CTerritory>.Instance.existGeneral(_kind) == false)
            {
                transChild.gameObject.SetActive(false);
                return;
            }

            // 연합 정보 처리
            if (m_dicGeneral_Proceed_Info.ContainsKey(_kind) == false)
            {
                // The cell of each general kind is recorded once; later calls for the same kind
                // keep the first transform.
                m_dicGeneral_Proceed_Info.Add(_kind, transChild);
            }

            // 이미 존재하는 유닛 처리
            for (int i = 0; i < player.BeDeceived_GeneralList.Count; ++i)
            {
                // A general in the player's BeDeceived_GeneralList is shaded and its release
                // action cleared, so it cannot be made.
                if (_kind == player.BeDeceived_GeneralList[i].Kind)
                {
                    shadow.fillAmount = 1f;
                    Makebutton.functionName = string.Empty;
                }
            }

            // 영웅 부활시간 관련
            Trans_enableGameObj.gameObject.SetActive(true);
            UIFilledSprite fillsprite_remake = null;
            BindControl(Trans_enableGameObj, ref fillsprite_remake, "FilledSprite (GaugeBlackBack)");
            fillsprite_remake.fillAmount = 0f;

            UILabel label_remaketime = null;
            BindControl(Trans_enableGameObj, ref label_remaketime, "Label_RemainTime");
            label_remaketime.gameObject.SetActive(false);

            if (GeneralRemakeCoolTimeList.ContainsKey(_kind) == false)
                GeneralRemakeCoolTimeList.Add(_kind, fillsprite_remake);

            // 값 처리
            if (player.isFirstGeneral(_kind) == true)
            {
                m_sbTempString.Length = 0;
                _ctrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}", player.GetUnitMakeCost(unit_PVPMake_Info)).ToString();
            }
            else
            {
                m_sbTempString.Length = 0;
                _ctrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}", player.GetUnitRemakeCost(unit_PVPMake_Info)).ToString();
                if (player.GetGeneral(_kind) != null)
                {
                    shadow.fillAmount = 1f;
                }
            }

            // Generals never show a population number.
            labelPopulation.gameObject.SetActive(false);
        }
        else
        {
            Trans_enableGameObj.gameObject.SetActive(false);

            m_sbTempString.Length = 0;
            _ctrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}", player.GetUnitMakeCost(unit_PVPMake_Info)).ToString();
            
            // 인구수
            BaseTable.NrUnitInfo temp = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
            m_sbTempString.Length = 0;
            // The population label shows the unit's Space value.
            labelPopulation.text = m_sbTempString.AppendFormat("{0}", temp.Space).ToString();
            labelPopulation.gameObject.SetActive(true);
        }

        m_sbTempString.Length = 0;
        // Unit portraits use the unit code: code "archer" gives "Pot_archer_attackMain".
        string imageKey = m_sbTempString.AppendFormat("Pot_{0}_attackMain", unit_PVPMake_Info.unitCode).ToString();

        BindControl(transChild, ref _ctrl.Sprite_building, "Background");
        if (null == _ctrl.Sprite_building)
            return;

        // The image is set only when level 1 unit info exists and an atlas is bound.
        if (unit_info != null && _ctrl.Sprite_building.atlas != null)
        {
            var atlas = _ctrl.Sprite_building.atlas.GetSprite(imageKey);
            if (atlas != null)
            {
                Vector3 vec = Vector3.zero;
                vec.x = 1f;
                vec.y = 1f;
                vec.z = 1f;

                _ctrl.Sprite_building.transform.localScale = vec;
            }

            _ctrl.Sprite_building.spriteName = imageKey;
            _ctrl.Sprite_building.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// transform에 해당하는 그리드셀을 데이터로 변환해서 저장시킨다.
    /// 즉, 클릭 이벤트가 발생했을때, 버튼을 이용해서 버튼이 가리키는 _trans에 대한 데이터를 들고오게 만들어준다.
    /// 그 데이터는, 크게, 만들수 있는 유닛(Worker포함), 기술 배울수 있는 리스트
    /// </summary>
    void SetMakeBtn_Data(Transform _trans, int _buildkind)
    {
        if (player == null)
            return;

        if ( _trans == null )
            return;

        int childCount = _trans.childCount;
        int count = 0;
        
        // Only a command soldier building outside joint rooms lists the local user's generals; for
        // it, the player is looked up by the current user's UID.
        if (_buildkind == (int)Kind.BUILD_CMD_SOLDIER && SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.JOINT_ATTACK && SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.JOINT_DEFENCE)
        {
            Simulator.BattlePlayer myPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if (myPlayer != null)
            {
                List<int> generalDataList = myPlayer.GeneralTableList;
                for (int i = 0; i < childCount; ++i)
                {
                    Transform t = _trans.GetChild(i);
                    UIButtonEx btnEx = t.GetComponent<UIButtonEx>();
                    // A cell with null data takes no part and keeps null, which later hides it.
                    if (btnEx.data == null)
                        continue;

                    if (count < generalDataList.Count)
                    {
                        btnEx.data = generalDataList[count++];
                    }
                    else
                    {
                        btnEx.data = -1;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < childCount; ++i)
            {
                Transform t = _trans.GetChild(i);
                UIButtonEx btnEx = t.GetComponent<UIButtonEx>();
                if (btnEx.data == null)
                    continue;

                btnEx.data = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.GetKind( ++count, (int)player.Nation, _buildkind, SimBattleStage.battleRoom.Type);
            }
        }

        // The tech index restarts at 1, so it is independent of how many unit kinds were assigned.
        count = 0;
        for (int i = 0; i < childCount; ++i)
        {
            Transform t = _trans.GetChild(i);
            UIButtonEx btnEx = t.GetComponent<UIButtonEx>();
            if (btnEx.data == null || -1 < (int)btnEx.data)
                continue;

            btnEx.data = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetKind(++count, (int)player.Nation, _buildkind, SimBattleStage.battleRoom.Type);
        }
    }

    /// <summary>
    /// Shows or hides each building grid cell from the data SetMakeBtn_Data stored, then hands
    /// visible cells to SetTechButton when the kind is in the PvP tech table and to SetUnitButton
    /// otherwise. TechCoolTimelist is rebuilt from scratch each call, keyed by tech kind.
    /// </summary>
    void SetMakeUnitButton(BottomLeftCtrl _ctrl, TBuildingObj building)
    {
        Transform gridTransform = _ctrl.GirdList[gridtype].transform;
        if (player == null || gridTransform == null || building == null)
            return;

        int childCount = gridTransform.childCount;

        SetMakeBtn_Data(gridTransform, building.kind);

        TechCoolTimelist.Clear();
        for (int i = 0; i < childCount; ++i)
        {
            Transform childTransform = gridTransform.GetChild(i);
            UIButtonEx btnEx = childTransform.GetComponent<UIButtonEx>();
            if (btnEx.data == null)
            {
                childTransform.gameObject.SetActive(false);
                continue;
            }

            int nValue = (int)btnEx.data;
            // Negative data means no kind was found in either table, so the cell is hidden.
            if( nValue < 0)
            {
                childTransform.gameObject.SetActive(false);
                continue;
            }

            btnEx.option = UIButton.ButtonOptions.PlayEffect;
            // The data is expected to be a boxed int; any other type is only logged and the cast
            // is still tried.
            if ("System.Int32" != btnEx.data.GetType().ToString())
                UnityEngine.Debug.LogError("buttonEx.data " + btnEx.data.GetType().ToString());

            UIToggle toggle = childTransform.gameObject.GetComponent<UIToggle>();
            toggle.option = UIToggle.ToggleOptions.PlayEffect;

            //  활성화 유무를 확인하여 비활성화 시킴
            int id = (int)btnEx.data;
            // Kinds that fail the player's upgrade check are hidden before any button setup.
            if (player.IsUnit_UpgradeCheck(id) == false)
            {
                childTransform.gameObject.SetActive(false);
                continue;
            }

            bool bskip = false;
            // The loop checks every entry, so bskip is set even for one match, and the cell is
            // skipped for this refresh.
            for (int j = 0; j < QuestLimitKindList.Count; ++j)
            {
                if (id != QuestLimitKindList[j])
                    continue;

                childTransform.gameObject.SetActive(false);
                bskip = true;
            }
            if (bskip)
                continue;

            childTransform.gameObject.SetActive(true);
            BaseTable.NrPvpTech techinfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(id, SimBattleStage.battleRoom.Type);
            if (techinfo != null)
            {
                SetTechButton(id, childTransform, _ctrl, building, techinfo);

                if ( TechCoolTimelist.ContainsKey(id) == false)
                {
                    TechCoolTimelist.Add( id, childTransform);

                }
                continue;
            }

            SetUnitButton(id, childTransform, _ctrl);
        }
    }

    /// <summary>
    /// Mirrors the building unit's wait list onto the cancel grid. Grid child 0 is never used: wait
    /// entry i goes to child i + 1 and, for example, with three waiting entries children 1 to 3 are
    /// shown and child 4 onward hidden. The grid itself is shown only while the list is not empty.
    /// </summary>
    void UpdateCancelUnitButton( TBuildingObj _building )
    {
        //  건물에 만들어지는 유닛 버튼은 차일드1번부터 시작
        Transform gridTransform = _bottomLeftCtrl.CancelGirdList[gridtype].transform;

        Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(_building.ID);
        if (player == null || unit == null)
            return;

        List<Simulator.WaitUnitInfo> waitUnitList = unit.GetWaitList();

        bool bshow = waitUnitList.Count > 0;
        _bottomLeftCtrl.CancelGirdList[gridtype].gameObject.SetActive(bshow);

        for (int i = 0; i < waitUnitList.Count; ++i)
        {
            // The grid must have more children than waiting entries, or GetChild throws.
            Transform childTransform = gridTransform.GetChild(i + 1);

            UIButtonEx btnEx = childTransform.GetComponent<UIButtonEx>();
            if (btnEx == null)
            {
                continue;
            }

            // A cell with null data is skipped and keeps its previous state.
            if ( btnEx.data == null)
            {
                continue;
            }

            childTransform.gameObject.SetActive(true);
            // The button normally holds the queue index, but when the player has a change-unit
            // upgrade for the kind it holds the changed kind instead, and that kind also picks the
            // image.
            btnEx.data = i;

            int nKind = waitUnitList[i].UnitKind;
            if (player.upgrade_changeUnit.ContainsKey(nKind))
            {
                btnEx.data = player.upgrade_changeUnit[nKind];
                nKind = player.upgrade_changeUnit[nKind];
            }

            BaseTable.NrUnitInfo temp = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(nKind, SimBattleStage.battleRoom.Type);
            string imageKey = string.Empty;
            // A kind not found in the unit table is treated as a tech and uses its imageName;
            // otherwise the unit portrait key is built.
            if (temp == null)
            {
                BaseTable.NrPvpTech techtemp = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(nKind, SimBattleStage.battleRoom.Type);
                imageKey = techtemp.imageName;
            }
            else
            {
                m_sbTempString.Length = 0;
                imageKey = m_sbTempString.AppendFormat( "Pot_{0}_attackMain", temp.Code).ToString();
            }
            UISprite Sprite_Face = null;
            BindControl(childTransform, ref Sprite_Face, "Sprite_Face");
            Sprite_Face.spriteName = imageKey;

            UILabel Label_count = null;
            BindControl(childTransform, ref Label_count, "Label_count");
            Label_count.gameObject.SetActive(false);
        }

        for (int i = waitUnitList.Count + 1; i < gridTransform.childCount; ++i)
        {
            Transform childTransform = gridTransform.GetChild(i);
            childTransform.gameObject.SetActive(false);
        }

        _bottomLeftCtrl.CancelGirdList[gridtype].Reposition();

        // With nothing waiting, the extra background and remaining-time label are hidden, and the
        // building state goes back to BS_NONE unless the building is researching or being removed.
        if (unit.GetWaitUnitTotalCount() == 0)
        {
            _bottomLeftCtrl.Gameobj_AdditionalBg_Unit.SetActive(false);
            _bottomLeftCtrl.Label_RemainTime.gameObject.SetActive(false);
            bool isBuildingClick = _building.GetBuildingState() == TBuildingObj.eBuildingState.BS_TECH || 
                                    _building.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE ? true : false;
            if( isBuildingClick == false)
            {
                //  건물이 연구나 파괴상황이 아닐 경우 NONE으로 초기화
                _building.SetBuildingState( TBuildingObj.eBuildingState.BS_NONE );
            }
        }
        else
        {
            _bottomLeftCtrl.Gameobj_AdditionalBg_Unit.SetActive( true );
        }
    }
    
    public void ShowSelectUI(bool active)
    {
        _bottomLeftCtrl.Gameobj_ButtonBasicInfo.SetActive(active);
    }

    /// <summary>
    /// Default overload: inactive, and always refreshes the building grid afterwards.
    /// </summary>
    public void InitBuildingSelectUI( BaseTable.NrBuildingInfo buildingInfo, bool active = false )
    {
        InitBuildingSelectUI(buildingInfo, active, true);
    }
    /// <summary>
    /// Fills the name and body image of the selected building, resets the toggles and hides the
    /// queue panels when not active, and rebuilds the default building grid when isUIupdate is
    /// true.
    /// </summary>
    public void InitBuildingSelectUI( BaseTable.NrBuildingInfo buildingInfo, bool active, bool isUIupdate )
    {
        BottomLeftCtrl bottomLeftCtrl = _bottomLeftCtrl;
        if (buildingInfo != null)
        {
            bottomLeftCtrl.Label_GeneralName.text = buildingInfo.Name;

            UISprite Sprite_Face = null;
            BindControl(bottomLeftCtrl.Gameobj_General.transform, ref Sprite_Face, "Sprite_Face");
            m_sbTempString.Length = 0;
            // The same key format as the building grid cells, so the header shows the level 1 body
            // image.
            string imageKey = m_sbTempString.AppendFormat("Body_{0}_{1:D2}", buildingInfo.Code.ToLower(), 1).ToString();
            Sprite_Face.spriteName = imageKey;
        }

        if (active == false)
        {
            InitGirdToggle();

            bottomLeftCtrl.Gameobj_AdditionalBg_Unit.SetActive(false);
            bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(false);
        }

        if( isUIupdate == true)
        {
            // 하단 그리드 리스트중 건설 가능한 건물과 불가능한 건물에 대해 처리를 실시함
            UpdateReservedBuildCountUI(player);
        }
    }

    /// <summary>
    /// Sets the HP bar from the target; a null target leaves the bar as it is.
    /// </summary>
    public void Refresh_BuildingHp(TBaseObj TargetObj)
    {
        UIProgressBar hpbar = _bottomLeftCtrl.Progress_HPbar;
        if (TargetObj != null)
        {
            hpbar.value = TargetObj.GetCurrentHPValue();
        }
    }

    /// <summary>
    /// Shows the remaining time label by default.
    /// </summary>
    public void SetRemainTime(TBuildingObj _building)
    {
        SetRemainTime(_building, true);
    }
    /// <summary>
    /// Updates the production time label only for the building currently selected. For a
    /// non-barrack selection the label is hidden; for a barrack it shows Barrack_MakeUnitTime while
    /// TotalWaitTime is above zero after the int cast.
    /// </summary>
    public void SetRemainTime(TBuildingObj _building, bool active)
    {
        if (_building == null || _building != (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj)
            return;

        BottomLeftCtrl bottomLeftCtrl = _bottomLeftCtrl;

        // set timer
        TBaseObj selectbaseobj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (selectbaseobj != null && GameDef.IsBarrack(selectbaseobj.kind) == false )
        {
            bottomLeftCtrl.Label_RemainTime.gameObject.SetActive(false);
            return;
        }

        bottomLeftCtrl.Label_RemainTime.gameObject.SetActive(active);
        Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(_building.ID);
        if (unit == null)
            return;

        if (0 < (int)unit.TotalWaitTime)
        {
            int RemainTime = (int)unit.Barrack_MakeUnitTime;
            // A negative make time leaves the label's text unchanged and stops here.
            if (RemainTime < 0)
                return;

            bottomLeftCtrl.Label_RemainTime.text = PublicMethod.BattleConvertTimeShortString(RemainTime, true);
        }
        else
        {
            bottomLeftCtrl.Label_RemainTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays a UI effect prefab on a general's slot in the top-right grid, using child index + 1,
    /// since child 0 is not a general slot. Index 2 uses child 3, and the call does nothing unless
    /// the grid has at least four children.
    /// </summary>
    public void ShowGeneralUIEffect(int _kind, string str)
    {
        TopRightCtrl topRightCtrl = _topRightCtrl;

        Transform gridTransform = topRightCtrl.Gird_GeneralControl.transform;
        int nIndex = GetSelectUnitIndexbyKind(_kind);
        if (gridTransform.childCount <= (nIndex + 1))
            return;

        Transform childTransform = gridTransform.GetChild(nIndex + 1);
        string strName = str;

        Object res = TsLoaderManager.Instance.Load_Object(strName);
        // The effect is placed at the slot's local origin and destroyed after 2 seconds; a
        // resource that is not a GameObject gives no effect.
        GameObject obj = Object.Instantiate(res) as GameObject;

        if (obj != null)
        {
            obj.transform.parent = childTransform.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            Object.DestroyObject(obj, 2.0f);
        }
    }

    /// <summary>
    /// Plays the named effect on the palace transform in the same way, removing it after 2 seconds.
    /// </summary>
    public void ShowPalaceUIEffect(string str)
    {
        TopRightCtrl topRightCtrl = _topRightCtrl;
        Transform trans = topRightCtrl.Trans_Palace;
        string strName = str;

        Object res = TsLoaderManager.Instance.Load_Object(strName);
        GameObject obj = Object.Instantiate(res) as GameObject;
        if (obj != null)
        {
            obj.transform.parent = trans;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            Object.DestroyObject(obj, 2.0f);
        }
    }

    /// <summary>
    /// Toggles the palace fill sprite only when activeInHierarchy differs from the request. If a
    /// parent is inactive, the sprite counts as inactive and SetActive(true) is called again.
    /// </summary>
    public void ControlPalaceFillSprite(bool active)
    {
        TopRightCtrl topRightCtrl = _topRightCtrl;
        if (active)
        {
            if (topRightCtrl.FilledSprite_Palace.gameObject.activeInHierarchy == false)
            {
                topRightCtrl.FilledSprite_Palace.gameObject.SetActive(true);
            }
        }
        else
        {
            if (topRightCtrl.FilledSprite_Palace.gameObject.activeInHierarchy == true)
            {
                topRightCtrl.FilledSprite_Palace.gameObject.SetActive(false);
            }
        }
    }
}
