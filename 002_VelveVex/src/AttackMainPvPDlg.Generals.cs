using System.Collections.Generic;
using System;

using UnityEngine;
using ValtaNix;
using Simulator;

public partial class AttackMainPvPDlg : UIForm
{	
    /// <summary>
    /// Walks every child of the general grid and maps child i to general index i - 1, so child 3
    /// maps to general 2 and child 0 asks for index -1. A child stays visible only if its button
    /// already carries data, its general exists and that unit is not deceived. Each widget
    /// dictionary gains an entry only for an index it lacks, so repeated calls keep the widgets
    /// that were first registered.
    /// </summary>
    public void UpdateGeneralSideUI()
    {
        Transform andContorlP = _topRightCtrl.Gird_GeneralControl.transform;
        if (player == null || null == andContorlP) return;

        isGeneralChange = true;
        int childCount = andContorlP.childCount;

        for (int i = 0; i < childCount; ++i)
        {
            Transform child = andContorlP.GetChild(i);
            // Every child is switched on first, and each failing check below switches it off again
            // before moving to the next child.
            child.gameObject.SetActive(true);  //참조되는 변수가 몇개 없어졌는데 이런경우는 SetActive true 될때 껴준다

            UIButtonEx buttonEx = child.GetComponent<UIButtonEx>();
            if (null == buttonEx.data)
            {
                child.gameObject.SetActive(false);
                continue;
            }

            BattleUnit unit = player.GetGeneralbyIndex(i - 1);

            if (null == unit)
            {
                child.gameObject.SetActive(false);
                continue;
            }
            else
            {
                if (unit.bedeceived == true)
                {
                    child.gameObject.SetActive(false);
                    continue;
                }
            }

            // From here on the button's data holds the unit kind, not the slot index.
            // OnClickSelectGeneral reads it back, and GetGeneral and the unit table below are
            // queried by that kind.
            buttonEx.data = unit.Kind;

            int buttonindex = (int)buttonEx.data;

            UIFilledSprite filledsprite = null;
            // The filled sprite is the skill-cooldown overlay, reset to an empty fill.
            // UpdateSkillCooltime later drives it through the index i - 1.
            BindControl(child, ref filledsprite, "FilledSprite (GaugeBlackBack)", 0);
            filledsprite.gameObject.SetActive(true);
            filledsprite.fillAmount = 0.0f;

            // Dictionary.Add throws on a duplicate key, so the guard keeps the sprite from the
            // first call for this index and ignores the newly bound one.
            if (GeneralSkillCoolTimeList.ContainsKey(i - 1) == false)
                GeneralSkillCoolTimeList.Add(i - 1, filledsprite);

            buttonEx.option = UIButton.ButtonOptions.None;
            BindEvent(buttonEx, OnClickSelectGeneral);

            UIProgressBar progresssprite = null;
            BindControl(child, ref progresssprite, "Foreground_HP", 0);

            if (GeneralHPBarList.ContainsKey(i - 1) == false)
                GeneralHPBarList.Add(i - 1, progresssprite);

            // The HP ratio is current over max HP; for example, 300 of 1200 gives 0.25. UpdateHp
            // then writes it to both the side bar and the all-select slot.
            BattleUnit general = player.GetGeneral(buttonindex);

            if (general != null)
            {
                float hpvalue = general.HP / (float)general.MaxHP;
                UpdateHp(general.ID, hpvalue);
            }

            // optionCanBeNone is allowed only around the assignment so the toggle can be forced
            // off, then disallowed again.
            UIToggle toogle = child.gameObject.GetComponent<UIToggle>();
            toogle.option = UIToggle.ToggleOptions.None;
            toogle.optionCanBeNone = true;
            toogle.value = false;
            toogle.optionCanBeNone = false;


            UISlicedSprite general_slicedsprite = null;
            BindControl(child, ref general_slicedsprite, "SlicedSprite (NormalButton_WhiteLineBold)", 0);

            // The highlight frame is hidden only when it is first registered. On later calls its
            // visibility is left as ShowGeneralUI last set it.
            if (General_SlicedSprite_list.ContainsKey(i - 1) == false)
            {
                General_SlicedSprite_list.Add(i - 1, general_slicedsprite);
                general_slicedsprite.gameObject.SetActive(false);
            }

            // The portrait sprite name is built from the unit info's Code: a code X gives
            // "Pot_X_attackMain". The shared builder is cleared by setting Length to 0 before each
            // format.
            BaseTable.NrUnitInfo genInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(buttonindex, 1, SimBattleStage.battleRoom.Type);
            UISprite sprite = null;
            BindControl(child, ref sprite, "Pot_General", 0);

            m_sbTempString.Length = 0;
            sprite.spriteName = m_sbTempString.AppendFormat("Pot_{0}_attackMain", genInfo.Code).ToString();

            Transform nexttimeobj = NkUtil.GetChildNoRecursive(child, "UntilNextLife");
            nexttimeobj.gameObject.SetActive(false);

        }

        // Runs after the show/hide pass so the grid lays out only the children left active, then
        // the scroll view is re-enabled and scrolled back to its start.
        _topRightCtrl.Gird_GeneralControl.Reposition();
        _topRightCtrl.scrollView_General.enabled = true;
        _topRightCtrl.scrollView_General.ResetPosition();
        UIObject.GetComponent<UIPanel>().Refresh();
    }

    public void General_Side_SlicedSprite_Control(int _kind, bool active)
    {
        // The kind is turned into the side-bar index. If no frame is registered for that index,
        // nothing changes.
        if (player == null) return;

        int index = player.GetGeneralIndexbyKind(_kind);

        if (General_SlicedSprite_list.ContainsKey(index))
        {
            General_SlicedSprite_list[index].gameObject.SetActive(active);
        }
    }

    public void All_General_Side_SlicedSprite_Control(bool active)
    {
        // Touches every registered frame. ShowGeneralUI uses this to clear all highlights before
        // lighting the selected one.
        foreach (KeyValuePair<int, UISlicedSprite> item in General_SlicedSprite_list)
        {
            UISlicedSprite obj = item.Value;

            obj.gameObject.SetActive(active);
        }
    }

    public void ReFresh_GeneralMakeUI(int _kind, bool a_bIsProceed)
    {
        // Does nothing unless the building grid exists and is active in the hierarchy. The entry
        // for this kind comes from m_dicGeneral_Proceed_Info, keyed by kind.
        if (player == null) return;

        if(false == _bottomLeftCtrl.GirdList.ContainsKey(eGridType.BUILDING) )
            return;

        Transform andBuildingControlP = _bottomLeftCtrl.GirdList[eGridType.BUILDING].transform;
        if (!andBuildingControlP.gameObject.activeInHierarchy) return;

        if (m_dicGeneral_Proceed_Info.ContainsKey(_kind))
        {
            UIFilledSprite filledsprite = null;
            BindControl(m_dicGeneral_Proceed_Info[_kind], ref filledsprite, "FilledSprite (GaugeBlackBack)", 0);

            UILabel remainCost = null;
            BindControl(m_dicGeneral_Proceed_Info[_kind], ref remainCost, "Label_price", 0);
            // Both branches fill the gauge completely. Only the proceed branch also rewrites the
            // price label, formatting the remake cost with N0, so 12500 shows as "12,500" under a
            // culture that uses a comma separator.
            if (a_bIsProceed)
            {
                m_sbTempString.Length = 0;
                filledsprite.fillAmount = 1.0f;
                BaseTable.NrPvPMakeUnitInfo RemakeInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
                remainCost.text = m_sbTempString.AppendFormat("{0:N0}", player.GetUnitRemakeCost(RemakeInfo)).ToString();
            }
            else
            {
                filledsprite.fillAmount = 1.0f;
            }
        }
    }

    public void UpdateGeneralRemakeCooltime(int _kind, float cooltime)
    {
        // Applies only while the building grid exists, is non-null and is active in the hierarchy.
        if (false == _bottomLeftCtrl.GirdList.ContainsKey(eGridType.BUILDING))
            return;

        if (null == _bottomLeftCtrl.GirdList[eGridType.BUILDING])
            return;

        Transform andBuildingControlP = _bottomLeftCtrl.GirdList[eGridType.BUILDING].transform;

        if (!andBuildingControlP.gameObject.activeInHierarchy) return;

        BaseTable.NrPvPMakeUnitInfo RemakeInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);

        if (GeneralRemakeCoolTimeList.ContainsKey(_kind) == true)
        {
            // The fill is the remaining cooldown over the table's RemainTime; for example, 3 of 10
            // gives 0.3. The table row is read before the dictionary check, even when no widget is
            // registered for this kind.
            GeneralRemakeCoolTimeList[_kind].fillAmount = cooltime / RemakeInfo.RemainTime;
        }
    }
    //---------------------스킬 관련
    public void UpdateSkillCooltime(short _unit_id, float cooltime)
    {
        // The incoming cooltime is written directly as a fill amount on up to two widgets: the
        // all-select slot, found via GetSelectUnitIndexbyID, and the side-bar overlay, found via
        // the general index. A missing key skips that widget.
        if (player == null) return;

        int slotindex = GetSelectUnitIndexbyID(_unit_id);
        int index = player.GetGeneralIndexbyID(_unit_id);

        if (allselect_skillcooltime_list.ContainsKey(slotindex))
            allselect_skillcooltime_list[slotindex].fillAmount = cooltime;

        if (GeneralSkillCoolTimeList.ContainsKey(index))
            GeneralSkillCoolTimeList[index].fillAmount = cooltime;
    }
    //--------------사이드버 이펙트

    //사이드바 UI에 이펙트
    public void MakeSideUIEffect(string pref, float lifeTime, float endTime, float scale, int kind, short unit_id)
    {
        // The effect is parented to the general's side-bar highlight frame, placed at its local
        // origin, and its prefab scale is multiplied by scale, so 2 doubles it.
        if (player == null) return;

        int index = player.GetGeneralIndexbyID(unit_id);

        if (General_SlicedSprite_list != null && General_SlicedSprite_list.ContainsKey(index))
        {
            GameObject obj = General_SlicedSprite_list[index].gameObject;
            if (obj != null)
            {
                GameObject effObj = InstantObjectManager.MakeForce(pref, Vector3.zero, lifeTime, endTime, obj, 1f);
                if (effObj == null)
                {
                    // If the prefab fails to load, the error is logged and the method returns,
                    // leaving nothing spawned.
                    Debug.LogError(string.Format("MakeSideUIEffect {0} 이펙트가 없습니다.", pref));
                    return;
                }
                    
                effObj.transform.localPosition = Vector3.zero;
                effObj.transform.localScale *= scale;
            }
        }
    }

    /// <summary>
    /// The branch depends on the camera's select-list count. With 0, the effect goes on the
    /// single-unit skill button, and only if selObj matches unit_id. With more than 1, it goes on
    /// that unit's slot in the all-skill grid. A count of exactly 1 runs neither branch.
    /// </summary>
    public void MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id)
    {
        if (null == _bottomLeftCtrl) return;

        // Refreshes the shared cam field, which the drag methods also read.
        cam = GlobalFunc.GetCamera();
        if (null == cam) return;

        int count = cam.GetCount_SelectGameObjList();

        if (count == 0) //선택한 객체가 하나면
        {
            if ((null == selObj) || (selObj.ID != unit_id)) return;

            GameObject parentObj = _bottomLeftCtrl.Gameobj_GeneralSkill;
            if (parentObj == null) return;
            parentObj = NkUtil.GetChild(parentObj, "Btn_Skill");  
            
            
            GameObject effObj = InstantObjectManager.MakeForce(pref, Vector3.zero, lifeTime, endTime, parentObj, 1f);
            if (effObj == null)
            {
                Debug.LogError(string.Format("MakeMagicUIEffect {0} 이펙트가 없습니다.", pref));
                return;
            }
            // Places the effect 12 local units above the button's origin; the multi-select branch
            // uses the same offset.
            effObj.transform.localPosition = new Vector3(0, 12, 0);
        }
        else if (count > 1) //멀티 객체 이펙트라면
        {
            int index = GetSelectUnitIndexbyID(unit_id);
            UIGrid grid = _bottomLeftCtrl.Gird_GeneralAll_Skill;

            // The slot index must fall inside the grid's children, so an ID that is not selected
            // (a negative index) or an index past the end adds no effect.
            if (index >= grid.transform.childCount || index < 0)
                return;

            Transform general = grid.transform.GetChild(index); //선택된 유닛 객체를 하나 씩 받아옴

            if (general != null)
            {
                GameObject effObj = InstantObjectManager.MakeForce(pref, Vector3.zero, lifeTime, endTime, general.gameObject, 1f);
                if (effObj == null)
                {
                    Debug.LogError(string.Format("MakeMagicUIEffect {0} 이펙트가 없습니다.", pref));
                    return;
                }
                effObj.transform.localPosition = new Vector3(0, 12, 0);
            }
        }
    }

    //--------------------------------
    public void UpdateHp(short unit_id, float value)
    {
        // Uses the same two-widget lookup as UpdateSkillCooltime: the all-select slot by selection
        // index and the side-bar bar by general index. The value is a 0 to 1 ratio, as computed in
        // UpdateGeneralSideUI.
        if (player == null) return;

        int slotindex = GetSelectUnitIndexbyID(unit_id);
        int index = player.GetGeneralIndexbyID(unit_id);

        if (generalallselect_hpbar_list.ContainsKey(slotindex))
            generalallselect_hpbar_list[slotindex].value = value;

        if (GeneralHPBarList.ContainsKey(index))
            GeneralHPBarList[index].value = value;
    }

    public void Update_CurrentSelectObjHp(int _kind, short _id, float value)
    {
        // Only the bottom-left bar of the currently selected object is updated; the value for any
        // other unit ID is dropped.
        if (null == selObj) return;
        if (selObj.ID != _id) return;
        BottomLeftCtrl bottomLeftCtrl = _bottomLeftCtrl;

        bottomLeftCtrl.Progress_HPbar.value = value;
    }

    //finger up 시점
    void OnClickSelectGeneral()
    {
        // Ignored while client control is disabled. In quest rooms, kinds on the quest's
        // select-limit list are also ignored.
        cam = GlobalFunc.GetCamera();
        if (cam.DisableClientControl == true)
            return;

        GameObject clickObj = UIButton.current.gameObject;
        UIButtonEx buttonEx = clickObj.GetComponent<UIButtonEx>();

        // The data holds the unit kind written by UpdateGeneralSideUI.
        int kind = (int)buttonEx.data;

        if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.Quest)
        {
            List<int> list = NrTSingleton<QuestManager>.Instance.GetSelectLimitList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (kind == list[i])
                {
                    return;
                }
            }
        }

        selectgeneral = player.GetGeneral(kind);

        if (selectgeneral == null)
            return;

        // Starts a single-general drag and clears the other two drag flags, so of the three drag
        // updates only UpdateGeneralDrag proceeds.
        isGeneralDrag = true;
        isAllGeneralDrag = false;
        isMechanicDrag = false;

        MakeLineRenderer();
    }

    public void SetDragPanelEvent(bool isEnable)
    {
        // Turns UIDragScrollView on or off on each child of the default grid, skipping children
        // that lack one.
        BottomLeftCtrl bottomLeftCtrl = _bottomLeftCtrl;

        UIGrid girdControlP = bottomLeftCtrl.GirdList[eGridType.DEFAULT];
        Transform andButtonControlP = girdControlP.transform;

        int childCount = andButtonControlP.childCount;

        for (int i = 0; i < childCount; ++i)
        {
            Transform andList = andButtonControlP.GetChild(i);
            if (null == andList) continue;

            UIDragScrollView dragScroll = andList.GetComponent<UIDragScrollView>();
            if (null == dragScroll) continue;

            dragScroll.enabled = isEnable;
        }
    }

    void UpdateMechanicDrag()
    {
        // A drag shorter than 2 world units from startPos shows no line and, on release, sends
        // nothing. The gesture counts as released once neither mouse button 0 nor any touch is
        // down.
        if (!isMechanicDrag) return;
        //출격유닛 드래그시 건설체 선택 풀어주기
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();

        Vector3 inputPoint = cam.GetInputPoint();

        Vector3 inputWorldPos;
        MainCameraController.PickTerrain(inputPoint, out inputWorldPos);

        bool bFlag = false;
        Vector3 target3 = startPos;
        Vector3 endPos = inputWorldPos;

        //3d 거리
        float dist = Vector3.Distance(target3, endPos);


        // bFlag here means the pointer is still held. isMechanicDraging records whether the drag
        // has passed the distance threshold.
        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            bFlag = true;
        }

        if (dist >= 2)
        {
            isMechanicDraging = true;
        }
        else
        {
            isMechanicDraging = false;
        }

        if (isMechanicDraging)
        {
            line_renderer.SetPosition(0, target3);
            line_renderer.SetPosition(1, endPos);

            trans_head.position = endPos;
            trans_head.LookAt(inputWorldPos);
        }

        if (false == bFlag)
        {
            isMechanicDrag = false;
            line_renderer.gameObject.SetActive(false);
            MainCameraController.Show_CameraPASSUI(false);

            go_trailer.SetActive(false);
            // The trailer is destroyed before the distance check, so it is removed even when the
            // drag was too short to send a command.
            GameObject.Destroy(go_trailer);

            if (!isMechanicDraging) return;

            //유닛별 우선순위 분리
            int Priority = -10000;  //기본값..

            //미니맵으로 타겟팅 했다면
            if (UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject)
            {
                //미니맵 좌표 3D로 다시 계산해서
                Vector3 posMinimap = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
                // Only x and z are taken from the minimap; y keeps the terrain-picked height. No
                // ground effect is spawned on this path.
                endPos.x = posMinimap.x;
                endPos.z = posMinimap.z;

                //미니맵 이펙트 보여준다 요기서
                PvpMiniMap.Instance.ShowMinimapEffect(endPos, "eff_ui_PvpMinimap_alarm01", 1f);
            }
            else
            {
                TBaseObj PickObj = GlobalFunc.GetCamera().CheckPickObject(); //타겟일 경우

                if (PickObj != null)
                {
                    //유닛 종류별 우선순위 테이블 참조...
                    int add = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(selObj.kind, PickObj.kind, SimBattleStage.battleRoom.Type);
                    if (add > 0)
                    {
                        // The picked ID is used only if selObj has no fog renderer, its renderer
                        // is visible, or its center position is already explored.
                        if (selObj.fowRenderer == null || (selObj.fowRenderer != null && selObj.fowRenderer.isVisible) || FOWSystem.instance.IsExplored(selObj.CenterPos))
                        {
                            Priority = PickObj.ID;
                        }
                    }
                }

                // Effect 생성
                if (Priority > -1)
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_grid_attack", endPos, 0.6f);
                }
                else
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_red", endPos, 0.6f);
                }
            }

            // Select 명령 전송
            GlobalFunc.SendTargetingUnit(endPos, Priority);

        }

    }

    /// <summary>
    /// //모두 선택했을시 드래그 업데이트!  //미니맵 지점 이펙트 넣음
    /// </summary>
    void UpdateAllGeneralDrag()
    {
        // Follows the same flow as UpdateMechanicDrag, with two differences. AllGeneralSelect runs
        // once per gesture, guarded by isAllGeneralSelect, which resets on release. A picked
        // target also requires a non-null selObj that is not teamAlly.
        if (!isAllGeneralDrag) return;
        //출격유닛 드래그시 건설체 선택 풀어주기
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();

        Vector3 inputPoint = cam.GetInputPoint();

        Vector3 inputWorldPos;
        MainCameraController.PickTerrain(inputPoint, out inputWorldPos);

        bool bFlag = false;
        bool isUpSelect = false;
        Vector3 target3 = startPos;
        Vector3 endPos = inputWorldPos;

        //3d 거리
        float dist = Vector3.Distance(target3, endPos);

        // isUpSelect is true while the pointer is held. Once it turns false, the release handling
        // below runs.
        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            isUpSelect = true;
        }

        if (dist >= 2) //여기서 거리에 따라 bFlag를 리셋시켜줌
        {
            bFlag = true;
        }

        if (bFlag)
        {
            line_renderer.SetPosition(0, target3);
            line_renderer.SetPosition(1, endPos);

            trans_head.position = endPos;
            trans_head.LookAt(inputWorldPos);
        }

        if (!isAllGeneralSelect)//한번만 선택하게 수정
        {
            AllGeneralSelect();
            isAllGeneralSelect = true;
        }

        if (false == isUpSelect) //up되면..
        {
            isAllGeneralDrag = false;
            line_renderer.gameObject.SetActive(false);
            MainCameraController.Show_CameraPASSUI(false);

            go_trailer.SetActive(false);
            isAllGeneralSelect = false;
            GameObject.Destroy(go_trailer);

            // A release within 2 units of startPos ends the gesture with no command.
            if (!bFlag) return;

            //유닛별 우선순위 분리
            int Priority = -10000;  //기본값..

            //미니맵으로 타겟팅 했다면
            if (UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject)
            {
                Vector3 posMinimap = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
                endPos.x = posMinimap.x;
                endPos.z = posMinimap.z;

                PvpMiniMap.Instance.ShowMinimapEffect(endPos, "eff_ui_PvpMinimap_alarm01", 1f);
            }
            else
            {
                TBaseObj PickObj = GlobalFunc.GetCamera().CheckPickObject(); //타겟일 경우

                if (PickObj != null && selObj != null)
                {
                    int add = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(selObj.kind, PickObj.kind, SimBattleStage.battleRoom.Type);
                    if (add > 0 && !selObj.teamAlly)
                    {
                        if (selObj.fowRenderer == null || (selObj.fowRenderer != null && selObj.fowRenderer.isVisible) || FOWSystem.instance.IsExplored(selObj.CenterPos))
                        {
                            Priority = PickObj.ID;
                        }
                    }
                }
                // Effect 생성
                if (Priority > -1)
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_grid_attack", endPos, 0.6f);
                }
                else
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_red", endPos, 0.6f);
                }
            }

            // Select 명령 전송
            GlobalFunc.SendTargetingUnit(endPos, Priority);

        }

    }

    void UpdateGeneralDrag()
    {
        // First it makes the dragged general the camera's selection, once per gesture through
        // isGeneralSelect. A release that neither moved 2 units nor changed the selection counts
        // as a tap and centres the camera on the general. Otherwise, on release, it sends a
        // targeting request for the general.
        if (!isGeneralDrag) return;
        //출격유닛 드래그시 건설체 선택 풀어주기
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();

        Vector3 inputPoint = cam.GetInputPoint();

        Vector3 inputWorldPos;
        MainCameraController.PickTerrain(inputPoint, out inputWorldPos);

        bool bFlag = false;
        bool isInGame = false;
        Vector3 target3 = startPos;
        Vector3 endPos = inputWorldPos;

        //3d 거리
        float dist = Vector3.Distance(target3, endPos);

        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            isInGame = true;
        }

        if (dist >= 2) //여기서 거리에 따라 bFlag를 리셋시켜줌
        {
            bFlag = true;
        }

        if (bFlag)
        {
            line_renderer.SetPosition(0, target3);
            line_renderer.SetPosition(1, endPos);

            trans_head.position = endPos;
            trans_head.LookAt(inputWorldPos);
        }

        if (isGeneralSelect == false)//한번만 선택하게 수정
        {
            BattleUnitViewer viewerOfSelectGeneral = BattleRoomViewer.viewer.GetUnit(selectgeneral.ID);
            // If the general has no viewer, the method returns with isGeneralDrag still set, so
            // the next call tries again.
            if (viewerOfSelectGeneral == null) return;
            GameObject select = viewerOfSelectGeneral.get_obj().baseGO;
            cam.SelectGameObject = select;	//보진 않지만 내부적으로 선택해줌.
            // Selection is redone when a different object was preselected or any object is in the
            // multi-select list. The previous selection is cleared and only this general is
            // selected.
            if (cam.Pre_SelectGameObject != cam.SelectGameObject || cam.GetCount_SelectGameObjList() > 0)
            {
                cam.DeSelect_PreSelObj();
                cam.Pre_SelectGameObject = cam.SelectGameObject;
                if (cam.SelectGameObject != null)
                {
                    cam.DeSelect_AllObj();
                    cam.Select_SelObj(cam.SelectGameObject, true);
                    isGeneralSelect = true;
                }
            }
            else
            {
                // Reached when the general was already the sole selection. A quick release without
                // movement ends the drag and, unless the camera is locked, moves it to the
                // general's x and z.
                if ((bFlag == false) && (isInGame == false))
                {
                    isGeneralDrag = false;
                    if (cam.IsCameraLock() == false)
                        cam.SetCameraPos(selectgeneral.Pos.x, selectgeneral.Pos.z);
                    if (go_trailer != null)
                        GameObject.Destroy(go_trailer);
                    return;
                }

            }
        }


        if (isInGame == false)//up되면..
        {
            isGeneralDrag = false;
            line_renderer.gameObject.SetActive(false);
            go_trailer.SetActive(false);
            isGeneralSelect = false;
            MainCameraController.Show_CameraPASSUI(false);

            GameObject.Destroy(go_trailer);

            if (!bFlag) return;

            //유닛별 우선순위 분리
            int Priority = -10000;  //기본값..

            // The viewer is fetched here because it is needed for the voice lines and for the
            // attack-move counter after both branches.
            BattleUnitViewer viewerOfSelectGeneral = BattleRoomViewer.viewer.GetUnit(selectgeneral.ID);

            //미니맵으로 타겟팅 했다면
            if (UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject)
            {
                Vector3 posMinimap = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
                endPos.x = posMinimap.x;
                endPos.z = posMinimap.z;

                PvpMiniMap.Instance.ShowMinimapEffect(endPos, "eff_ui_PvpMinimap_alarm01", 1f);

                if (viewerOfSelectGeneral != null && viewerOfSelectGeneral.get_obj() != null && viewerOfSelectGeneral.get_obj().clientObj)
                {
                    //유닛에 따라서 대사다를수있게..
                    if (GameDef.IsGeneral(viewerOfSelectGeneral.GetKind()))
                    {
                        // Random.Range with integers excludes the upper bound, so index is 1 to 5.
                        // D2 pads it, so code "Abc" with index 3 gives "Char/abc_pvp_command_03".
                        int index = UnityEngine.Random.Range(1, 6);
                        BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(viewerOfSelectGeneral.GetKind(), SimBattleStage.battleRoom.Type);
                        if (unit != null)
                        {
                            m_sbTempString.Length = 0;
                            string path = m_sbTempString.AppendFormat("Char/{0}_pvp_command_{1:D2}", unit.Code.ToLower(), index).ToString();
                            viewerOfSelectGeneral.PlayAudio(true, path, false, 2);
                        }
                    }
                    else if (GameDef.IsWorker(viewerOfSelectGeneral.GetKind()))
                    {
                        // Workers share one set of voice lines; the unit's own code is not used in
                        // the path.
                        int index = UnityEngine.Random.Range(1, 6);
                        BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(viewerOfSelectGeneral.GetKind(), SimBattleStage.battleRoom.Type);
                        if (unit != null)
                        {
                            m_sbTempString.Length = 0;
                            string path = m_sbTempString.AppendFormat("Char/worker_pvp_command_{0:D2}", index).ToString();
                            viewerOfSelectGeneral.PlayAudio(true, path, false, 2);
                        }
                    }
                }
            }
            else
            {
                TBaseObj PickObj = GlobalFunc.GetCamera().CheckPickObject();

                if (PickObj != null)
                {
                    int add = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(selObj.kind, PickObj.kind, SimBattleStage.battleRoom.Type);
                    if (add > 0 && !selObj.teamAlly)
                    {
                        if (selObj.fowRenderer == null || (selObj.fowRenderer != null && selObj.fowRenderer.isVisible) || FOWSystem.instance.IsExplored(selObj.CenterPos))
                        {
                            Priority = PickObj.ID;
                        }
                    }
                }

                //이펙트
                // Effect 생성
                if (Priority > -1)
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_grid_attack", endPos, 0.6f);
                }
                else
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_red", endPos, 0.6f);
                }

                if (viewerOfSelectGeneral != null && viewerOfSelectGeneral.get_obj() != null && viewerOfSelectGeneral.get_obj().clientObj)
                {
                    // Only TUnitObj instances show the move-standby marker at the destination.
                    if (viewerOfSelectGeneral.get_obj() is TUnitObj)
                        (viewerOfSelectGeneral.get_obj() as TUnitObj).MoveStandbyEffect(1, endPos);

                    //유닛에 따라서 대사다를수있게..
                    if (GameDef.IsGeneral(viewerOfSelectGeneral.GetKind()))
                    {
                        int index = UnityEngine.Random.Range(1, 6);
                        BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(viewerOfSelectGeneral.GetKind(), SimBattleStage.battleRoom.Type);
                        if (unit != null)
                        {
                            m_sbTempString.Length = 0;
                            string path = m_sbTempString.AppendFormat("Char/{0}_pvp_command_{1:D2}", unit.Code.ToLower(), index).ToString();
                            viewerOfSelectGeneral.PlayAudio(true, path, false, 2);
                        }
                    }

                    // This is a separate check, not an else branch, so the worker test runs even
                    // after the general test.
                    if (GameDef.IsWorker(viewerOfSelectGeneral.GetKind()))
                    {
                        int index = UnityEngine.Random.Range(1, 6);
                        BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(viewerOfSelectGeneral.GetKind(), SimBattleStage.battleRoom.Type);
                        if (unit != null)
                        {
                            m_sbTempString.Length = 0;
                            string path = m_sbTempString.AppendFormat("Char/worker_pvp_command_{0:D2}", index).ToString();
                            viewerOfSelectGeneral.PlayAudio(true, path, false, 2);
                        }
                    }
                }
            }

            // Select 명령 전송
            PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ msg = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ();
            msg.i32RoomID = SimBattleStage.battleRoom.RoomID;
            msg.i32UnitID = (int)this.selectgeneral.ID;
            msg.i32SelUnitID = (int)Priority;
            // The coordinates are rounded with SyncData.Round3 before use, so the packet and the
            // solo-play simulator message carry identical values. msg.y carries the world z.
            endPos.x = SyncData.Round3(endPos.x);
            endPos.z = SyncData.Round3(endPos.z);
            msg.x = endPos.x;
            msg.y = endPos.z;

            // The attack-move counter rises only when no target ID was chosen, which includes
            // every minimap command.
            if (Priority == -10000 && viewerOfSelectGeneral != null && viewerOfSelectGeneral.get_obj() != null)
            {
                viewerOfSelectGeneral.get_obj().AttackMoveCount += 1;
            }

            // In solo play, the command is scheduled two simulation frames ahead, and the same
            // frame goes into the packet and the locally queued SimMsgUnitTargeting.
            if (SimBattleStage.battleRoom.IsSoloPlay)
            {
                msg.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
            }

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, msg);

            if (SimBattleStage.battleRoom.IsSoloPlay)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame + 2, (int)selectgeneral.ID, Priority, endPos.x, endPos.z));
            }
        }
    }

    public void ShowGeneralUI(TUnitObj unitObj, bool show)
    {
        // With more than one object selected, the single-unit panel is hidden and selObj is
        // cleared. When show is false, the selection panels close and the side-bar frame for this
        // kind is unlit. Otherwise it fills the name, HP bar and portraits for the unit.
        if (unitObj == null)
        {
            return;
        }

        BottomLeftCtrl bottomLeftCtrl = _bottomLeftCtrl;
        if (bottomLeftCtrl.Gameobj_General == null)
        {
            UnityEngine.Debug.LogError("GeneralUI is Null");
            return;
        }

        cam = GlobalFunc.GetCamera();

        if (cam.GetCount_SelectGameObjList() > 1)
        {
            selObj = null;
            ShowDistribute(false);

            bottomLeftCtrl.Gameobj_ButtonBasicInfo.SetActive(false); //여러개 선택시 아래 탭 insert 무조건 사라지게 하기.
            ShowRemoveBuilding(false, string.Empty);

            return;
        }

        ShowBuildingUI(false);

        if (show == false)
        {
            // The cancel and distribution buttons are switched off only when the deselect left
            // nothing selected.
            if (cam.GetCount_SelectGameObjList() == 0) //드래그해서 뗐는데 포인팅되있는 객체가 없는 경우
            {
                ActiveSelectCancel(false);
                ActiveDistribution(false);
            }

            ShowSelectUI(false);
            bottomLeftCtrl.Gameobj_GeneralSkill.SetActive(false);
            General_Side_SlicedSprite_Control(unitObj.kind, false);

            return; //선택이 풀렸을땐 이아래 ui는 건드리지 않아도 된다..
        }

        ActiveDistribution(true);

        bottomLeftCtrl.GameObj_SelectedInfo.gameObject.SetActive(false);
        bottomLeftCtrl.Label_RemainTime.gameObject.SetActive(false);

        // The simulation unit is looked up by the object's ID. If none is found, the error is
        // logged and the panel is left half updated.
        BattleUnit unit = SimBattleStage.battleRoom.GetUnit(unitObj.ID);
        if (unit == null) 
        {
            NDebug.LogError("해당 유닛이 없습니다." + unitObj.ID);
            return;
        }

        ShowMagicUI(unitObj); //선택된 유닛 숙련도이펙트 알려주기 딜레이때문에

        string text = NTextManager.Instance.GetText(unit.Info.NameLangType, unit.Info.NameLangIDX, string.Empty);
        bottomLeftCtrl.Label_GeneralName.text = text;

        ShowSelectUI(true);
        ActiveSelectCancel(true);

        bottomLeftCtrl.Gameobj_General_All.SetActive(false);

        UIProgressBar hpbar = bottomLeftCtrl.Progress_HPbar;
        // The HP comes from the shared selObj field, not from unitObj.
        hpbar.value = selObj.GetCurrentHPValue();

        // All side-bar frames are cleared first, so exactly the selected general's frame ends up
        // lit when its kind is registered.
        All_General_Side_SlicedSprite_Control(false);
        General_Side_SlicedSprite_Control(unitObj.kind, true);

        // Uses the same "Pot_{code}_attackMain" naming as the side-bar portraits, applied to both
        // the face and the cancel-button face.
        string textureName = string.Format("Pot_{0}_attackMain", unit.Info.Code);
        bottomLeftCtrl.Sprite_Face.spriteName = textureName;
        bottomLeftCtrl.Sprite_Cancel_Face.spriteName = textureName;
    }

    void ShowBuildingUI(bool bActive)
    {
        // Passes an empty string as the second argument of ShowRemoveBuilding.
        ShowRemoveBuilding(bActive, string.Empty);
    }    

    void Update_DistributeUI()
    {
        // The parameterless overload forwards false to the one-argument version.
        Update_DistributeUI(false);
    }
}
