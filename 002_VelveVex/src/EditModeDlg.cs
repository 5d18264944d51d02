/*
 * Runs an edit-mode dialog that shows a horizontal list of building slots and passes its button
 * and checkbox input to the CTerritoryEdit and CQuestTerritoryEdit singletons. BindUIControls
 * finds named widgets under BottomArea, TopArea (with its Quest and PvP parts) and Win, and
 * BindUIEvents then hooks those fields to private handlers, so binding controls must come first.
 * Callers grow or shrink the list with AddButton and RemoveButton, then fill each slot by index
 * through one of the three SetButton...Edit methods, which load portrait textures and record their
 * file names. Every handler first checks editor mode flags and acts only for editors whose flag is
 * set, often through a MessageBox confirmation whose callback checks the flags again.
 */
using UnityEngine;
using System.Collections.Generic;

#region <EDITED> // 에디트 모드 UI 추가작업
/// <summary>
/// Dialog form whose slot list and handlers serve both the territory editor and the quest editor;
/// the two editors' checks are separate ifs, so one click can reach both when both flags are set.
/// </summary>
public class EditModeDlg : UIForm
{
    private UIButtonEx	Button_AllMove;
    private UIButtonEx	Button_Exit;
    private UIButtonEx	Button_OneMove;
    private UIButtonEx	Button_Save;
    private UIToggle	Checkbox_SelectMove;
    
    private UILabel		Label_SelectMove;

    private UIPanel		DragPanel;
    private UIScrollView ScrollView;
    private UIGrid		BuildingListGrid;
    
    // 종족전
    private Transform	Trans_TopArea;
    public  Transform	Trans_Quest;
    public  Transform	Trans_PvP;

    private UILabel		Label_Pos;

    // 종족전 중
    private UIButtonEx	Button_Plus_Color;
    private UIButtonEx	Button_Minus_Color;
    private UILabel		Label_BuildingColor;

    private UIButtonEx	Button_Plus_Level;
    private UIButtonEx	Button_Minus_Level;
    private UILabel		Label_BuildingLevel;

    private UIButtonEx	Button_Plus_HP;
    private UIButtonEx	Button_Minus_HP;
    private UILabel		Label_BuildingHpLevel;

    private UIToggle	Checkbox_SelectStatus;
    
    // PVP 중
    private UIButtonEx	Button_Plus_ALLY;
    private UIButtonEx	Button_Minus_ALLY;
    public  UILabel		Label_ALLY;

    /// <summary>
    /// File names of portraits loaded by load_portrait_png, one entry per successful load, repeats
    /// included; free_potrait_png unloads and empties it.
    /// </summary>
    private List<string> loaded_portrait_png = new List<string>();

	public override void BindUIControls()
	{
        // BottomArea holds the move buttons, the move checkbox, the drag list and the save button;
        // each BindControl call looks up a child by name under the transform passed first.
        Transform objChild = NkUtil.GetChildNoRecursive(UIObject.transform, "BottomArea");

        BindControl<UIButtonEx>(objChild, ref Button_AllMove, "Button_AllMove", 0);
        BindControl<UIButtonEx>(objChild, ref Button_OneMove, "Button_OneMove", 0);

        BindControl<UIToggle>(objChild, ref Checkbox_SelectMove, "Checkbox_SelectMove", 0);
        // The move checkbox's text label is looked up by the generic name "Label" under
        // BottomArea, not under the checkbox.
        BindControl<UILabel>(objChild, ref Label_SelectMove, "Label", 0);

        BindControl<UIPanel>(objChild, ref DragPanel, "DragPanel", 0);
        // DragPanel and ScrollView are both bound from the child named "DragPanel", each with its
        // own type argument.
        BindControl<UIScrollView>(objChild, ref ScrollView, "DragPanel", 0);
        BindControl<UIGrid>(objChild, ref BuildingListGrid, "BuildingListDragPanel", 0);
        BindControl<UIButtonEx>(objChild, ref Button_Save, "Button_Save", 0);

        Trans_TopArea       = NkUtil.GetChildNoRecursive(UIObject.transform, "TopArea");
        // TopArea is switched on here, but Open hides it again after base.Open, so it shows only
        // once Active_TopArea(true) is called.
        Trans_TopArea.gameObject.SetActive(true);

        BindControl<UILabel>(Trans_TopArea, ref Label_Pos        , "Label", 0);

        // Quest and PvP are public so callers can show one part of the top area or the other.
        Trans_Quest = NkUtil.GetChildNoRecursive(Trans_TopArea, "Quest");
        Trans_PvP   = NkUtil.GetChildNoRecursive(Trans_TopArea, "PvP");

        // Quest
        objChild = NkUtil.GetChildNoRecursive(Trans_Quest, "BuildingColorConfirm");
        // The three Quest groups reuse the child names Button_Plus and Button_Minus, so objChild
        // is pointed at each group before its lookups to keep them apart.
        BindControl<UIButtonEx>(objChild, ref Button_Plus_Color, "Button_Plus", 0);
        BindControl<UIButtonEx>(objChild, ref Button_Minus_Color, "Button_Minus", 0);
        BindControl<UILabel>(objChild, ref Label_BuildingColor, "Label_BuildingColor", 0);

        objChild = NkUtil.GetChildNoRecursive(Trans_Quest, "BuildingLevelConfirm");
        BindControl<UIButtonEx>(objChild, ref Button_Plus_Level, "Button_Plus", 0);
        BindControl<UIButtonEx>(objChild, ref Button_Minus_Level, "Button_Minus", 0);
        BindControl<UILabel>(objChild, ref Label_BuildingLevel, "Label_BuildingLevel", 0);

        objChild = NkUtil.GetChildNoRecursive(Trans_Quest, "BuildingHpLevelConfirm");
        BindControl<UIButtonEx>(objChild, ref Button_Plus_HP, "Button_Plus", 0);
        BindControl<UIButtonEx>(objChild, ref Button_Minus_HP, "Button_Minus", 0);
        BindControl<UILabel>(objChild, ref Label_BuildingHpLevel, "Label_BuildingHpLevel", 0);
        // The status checkbox is looked up directly under Quest, not inside one of the three
        // groups.
        BindControl<UIToggle>(Trans_Quest, ref Checkbox_SelectStatus, "Checkbox_SelectStatus", 0);

        // PVP
        objChild = NkUtil.GetChildNoRecursive(Trans_PvP, "AllyConfirm");
        BindControl<UIButtonEx>(objChild, ref Button_Plus_ALLY, "Button_Plus", 0);
        BindControl<UIButtonEx>(objChild, ref Button_Minus_ALLY, "Button_Minus", 0);
        BindControl<UILabel>(objChild, ref Label_ALLY, "Label_Ally", 0);
        // The ally label starts at "1" each time controls are bound; after that, only code using
        // the public field changes it.
        Label_ALLY.text = "1";
        
        // The exit button lives under Win, apart from the other bottom controls.
        Transform objWin        = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        BindControl<UIButtonEx>(objWin, ref Button_Exit, "Button_Exit", 0);
	}
	
	/// <summary>
	/// Needs BindUIControls to have run, since it passes the bound fields; the color, level, HP and
	/// ally pairs go only to CQuestTerritoryEdit handlers.
	/// </summary>
	public override void BindUIEvents()
	{
        BindEvent(Button_AllMove, OnClickAllMove);
        BindEvent(Button_Exit, OnClickExit);
        BindEvent(Button_OneMove, OnClickOnMove);

        BindEvent(Button_Save, OnClickSave);
        BindEvent(Checkbox_SelectMove, OnClickSelectMove);

        BindEvent(Button_Plus_Color, OnClickBuildingColorNext);
        BindEvent(Button_Minus_Color, OnClickBuildingColorPrev);

        BindEvent(Button_Plus_Level, OnClickBuildingLevelPlus);
        BindEvent(Button_Minus_Level, OnClickBuildingLevelMinus);

        BindEvent(Button_Plus_HP, OnClickBuildingHpLevelPlus);
        BindEvent(Button_Minus_HP, OnClickBuildingHpLevelMinus);
        BindEvent(Checkbox_SelectStatus, OnClickBuildingStatus);

        BindEvent(Button_Plus_ALLY, OnClicAllyPlus);
        BindEvent(Button_Minus_ALLY, OnClicAllyMinus);
	}

	public override void SetControl()
	{
	}

    /// <summary>
    /// The top area starts hidden each time the dialog opens.
    /// </summary>
    public override void Open()
    {
        base.Open();

        Active_TopArea(false);
    }

    public void SetLabelSelectMove(string msg)
    {
        Label_SelectMove.text   = msg;
    }

    public UIPanel GetDragPanel()
    {
        return DragPanel;
    }

    /// <summary>
    /// The root object's own UIPanel, separate from the list's DragPanel returned above.
    /// </summary>
    public UIPanel GetPanel()
    {
        return UIObject.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Counts the slot objects directly under the grid; AddButton uses it as the new slot's index
    /// and RemoveButton uses it minus one as the last slot.
    /// </summary>
    public int GetGridCount()
    {
        return BuildingListGrid.transform.childCount;
    }

    /// <summary>
    /// Fills an existing slot at index (for example one created by AddButton) for the territory
    /// editor, showing image, level and count depending on whether the building table has the kind
    /// and level.
    /// </summary>
    public void SetButtonTerritoryEdit(int index, int kind, int level, int count)
    {
        // bldInfo is null when the table has no entry for this kind and level; that case hides the
        // image and level label below.
        BaseTable.NrBuildingInfo bldInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);

        Transform tmpTr = BuildingListGrid.transform.GetChild(index);
        if (null == tmpTr)
            return;

        UIButtonEx ocx_Button_Select    = null;
        UIButtonEx ocx_Button_Delete    = null;
        // The slot's root must carry at least two UIButtonEx components: the first is used as the
        // select button and the second as the delete button, so their order on the prefab matters.
        ocx_Button_Select               = tmpTr.GetComponents<UIButtonEx>()[0];
        ocx_Button_Delete               = tmpTr.GetComponents<UIButtonEx>()[1];

        UILabel ocx_Label_Level         = null;
        UILabel ocx_Label_Count         = null;

        UITexture ocx_Sprite_BuildingImage = null;

        BindControl<UILabel>(tmpTr, ref ocx_Label_Level, "Label_Level", 0);
        BindControl<UILabel>(tmpTr, ref ocx_Label_Count, "Label_Count", 0);
        BindControl<UITexture>(tmpTr, ref ocx_Sprite_BuildingImage, "Sprite_BuildingImage", 0);

        // Select reacts to clicks only while delete takes drag and click; both go to shared
        // handlers, which tell slots apart through UIButton.current.
        ocx_Button_Select.option    = UIButton.ButtonOptions.CLICK_ONLY;
        BindEvent(ocx_Button_Select, OnClickBuildingSelect);

        ocx_Button_Delete.option    = UIButton.ButtonOptions.DRAG_AND_CLICK;
        BindEvent(ocx_Button_Delete, OnClick);

        // Tags the select button with "kind_level", e.g. kind 3 and level 2 give "3_2", and
        // OnClickBuildingSelect hands this button's GameObject to the editor.
        ocx_Button_Select.data      = string.Format("{0}_{1}", kind, level);


        if (null != bldInfo)
        {
            // Name uses Code unchanged and IMG_NUM padded to two digits, e.g. IMG_NUM 7 gives
            // "body_<Code>_07.png".
            ocx_Sprite_BuildingImage.mainTexture 
                                    = load_portrait_png(string.Format("body_{0}_{1:D2}.png", bldInfo.Code, bldInfo.IMG_NUM));

            ocx_Sprite_BuildingImage.gameObject.SetActive(true);
        }
        else
        {
            ocx_Sprite_BuildingImage.gameObject.SetActive(false);
        }

        ocx_Label_Level.text    = string.Format("Lv.{0}", level);
        // The level text is always written but shown only when the table entry exists.
        ocx_Label_Level.gameObject.SetActive(null != bldInfo);

        ocx_Label_Count.text    =string.Format("{0}", count);
        // Count shows when the entry exists or count is above 1: with an entry a count of 1 still
        // shows, without one only 2 or more shows.
        ocx_Label_Count.gameObject.SetActive(1 < count || null != bldInfo);
    }

    /// <summary>
    /// Same slot wiring as the territory variant, but the image name lowercases Code with a "Body_"
    /// prefix, and both labels are always hidden, leaving only the image.
    /// </summary>
    public void SetButtonPvPEdit(int index, int kind, int level, int count)
    {
        string imageName        = string.Empty;
        BaseTable.NrBuildingInfo bldInfo 
                                = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);

        if (null != bldInfo)
        {
            // imageName stays empty without a table entry, but then the image is hidden and
            // load_portrait_png is not called.
            imageName           = string.Format("Body_{0}_{1:D2}.png", bldInfo.Code.ToLower(), bldInfo.IMG_NUM);
        }


        Transform tmpTr = BuildingListGrid.transform.GetChild(index);
        if (null == tmpTr)
            return;

        UIButtonEx ocx_Button_Select    = null;
        UIButtonEx ocx_Button_Delete    = null;
        ocx_Button_Select               = tmpTr.GetComponents<UIButtonEx>()[0];
        ocx_Button_Delete               = tmpTr.GetComponents<UIButtonEx>()[1];

        UILabel ocx_Label_Level         = null;
        UILabel ocx_Label_Count         = null;

        UITexture ocx_Sprite_BuildingImage = null;

        BindControl<UILabel>(tmpTr, ref ocx_Label_Level, "Label_Level", 0);
        BindControl<UILabel>(tmpTr, ref ocx_Label_Count, "Label_Count", 0);
        BindControl<UITexture>(tmpTr, ref ocx_Sprite_BuildingImage, "Sprite_BuildingImage", 0);


        ocx_Button_Select.option        = UIButton.ButtonOptions.CLICK_ONLY;
        BindEvent(ocx_Button_Select, OnClickBuildingSelect);

        ocx_Button_Delete.option        = UIButton.ButtonOptions.DRAG_AND_CLICK;
        BindEvent(ocx_Button_Delete, OnClick);

        ocx_Button_Select.data          = string.Format("{0}_{1}", kind, level);


        if (null != bldInfo)
        {
            ocx_Sprite_BuildingImage.mainTexture 
                                        = load_portrait_png(imageName);

            ocx_Sprite_BuildingImage.gameObject.SetActive(true);
        }
        else
        {
            ocx_Sprite_BuildingImage.gameObject.SetActive(false);
        }

        ocx_Label_Level.text            = string.Format("Lv.{0}", level);
        ocx_Label_Level.gameObject.SetActive(false);

        ocx_Label_Count.text            = string.Format("{0}", count);
        ocx_Label_Count.gameObject.SetActive(false);
    }

    // 종족전
    public void SetButtonQuestEdit(int index, int kind, int level, int count)
    {
        string imageName = string.Empty;
        BaseTable.NrBuildingInfo bldInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);

        if (null != bldInfo)
        {
            // This first name has no ".png"; it is used only when the unit table has no entry for
            // kind, since the block below replaces it whenever both lookups succeed.
            imageName           = string.Format("Body_{0}_{1:D2}", bldInfo.Code.ToLower(), bldInfo.IMG_NUM);
        }
        // The unit table is looked up by kind alone, with no level.
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
        if (null != unitInfo && null != bldInfo)
        {
            // 몬스터와 매복 방어구조물 경우는 건물 이미지가 아닌 몬스터 포트레잇 이미지로 대체  
            if(unitInfo.Type == (int)NkUserUnitInfo.eUNIT_TYPE.Monster || unitInfo.Type == (int)NkUserUnitInfo.eUNIT_TYPE.Ambush)
            {
                imageName = string.Format("icon_{0}.png", bldInfo.Code);
            }
            else
                imageName = string.Format("body_{0}_{1:D2}.png", bldInfo.Code, bldInfo.IMG_NUM);
        }

        Transform tmpTr = BuildingListGrid.transform.GetChild(index);
        if (null == tmpTr)
            return;

        UIButtonEx ocx_Button_Select    = null;
        UIButtonEx ocx_Button_Delete    = null;
        ocx_Button_Select               = tmpTr.GetComponents<UIButtonEx>()[0];
        ocx_Button_Delete               = tmpTr.GetComponents<UIButtonEx>()[1];

        UILabel ocx_Label_Level         = null;
        UILabel ocx_Label_Count         = null;

        UITexture ocx_Sprite_BuildingImage = null;

        BindControl<UILabel>(tmpTr, ref ocx_Label_Level, "Label_Level", 0);
        BindControl<UILabel>(tmpTr, ref ocx_Label_Count, "Label_Count", 0);
        BindControl<UITexture>(tmpTr, ref ocx_Sprite_BuildingImage, "Sprite_BuildingImage", 0);


        ocx_Button_Select.option        = UIButton.ButtonOptions.CLICK_ONLY;
        BindEvent(ocx_Button_Select, OnClickBuildingSelect);

        ocx_Button_Delete.option        = UIButton.ButtonOptions.DRAG_AND_CLICK;
        BindEvent(ocx_Button_Delete, OnClick);

        ocx_Button_Select.data          = string.Format("{0}_{1}", kind, level);


        if (null != bldInfo)
        {
            ocx_Sprite_BuildingImage.mainTexture 
                                        = load_portrait_png(imageName);

            ocx_Sprite_BuildingImage.gameObject.SetActive(true);
        }
        else
        {
            ocx_Sprite_BuildingImage.gameObject.SetActive(false);
        }

        ocx_Label_Level.text            = string.Format("Lv.{0}", level);
        ocx_Label_Level.gameObject.SetActive(false);

        ocx_Label_Count.text            = string.Format("{0}", count);
        ocx_Label_Count.gameObject.SetActive(false);
    }

    /// <summary>
    /// Appends one slot from the prefab, loaded again on each call; if loading or instantiating
    /// fails, the grid is left unchanged.
    /// </summary>
    public void AddButton()
    {
        string dragListPrefabName   = "Interface/EditMode_Building_New2";
        UnityEngine.Object loadBuilding 
                                    = Load_Non_Instantiate(dragListPrefabName);
        if (null == loadBuilding)
            return;

        // Read before the new child is parented, so it equals the new slot's index: with 3 slots
        // the new one gets index 3.
        int gridCount               = GetGridCount();

        GameObject tmpObj           = UnityEngine.Object.Instantiate(loadBuilding) as GameObject;
        if (null == tmpObj)
            return;

        tmpObj.transform.parent     = BuildingListGrid.transform;
        // Copies the grid's local scale onto the new slot after parenting.
        tmpObj.transform.localScale = BuildingListGrid.transform.localScale;

        Vector3 v                   = Vector3.zero;
        // Slots sit 110 units apart on x, so index 3 goes to x = 330.
        v.x                         = gridCount * 110.0f;    // 고정값
        tmpObj.transform.localPosition 
                                    = v;
    }

    /// <summary>
    /// Removes the last slot; on an empty grid endNum is -1 and the method returns without doing
    /// anything.
    /// </summary>
    public void RemoveButton()
    {
        int gridCount               = GetGridCount();
        int endNum                  = gridCount - 1;
        if (0 > endNum)
            return;

        Transform tmpTr             = BuildingListGrid.transform.GetChild(endNum);
        if (null == tmpTr)
            return;

        // DestroyImmediate drops childCount at once, unlike Destroy, which waits until the end of
        // the frame, so a following GetGridCount or AddButton sees the reduced count in the same
        // frame.
        GameObject.DestroyImmediate(tmpTr.gameObject);
    }

    /// <summary>
    /// Passes the flag to ScrollView.RestrictWithinBounds and switches each slot's UIDragScrollView
    /// to match, so false stops drags on slots from moving the list; slots without the component
    /// are skipped.
    /// </summary>
    public void SetDragPanelEvent(bool isEnable)
    {
        ScrollView.RestrictWithinBounds(isEnable);

        int cnt                     = GetGridCount();
        for (int i = 0; i < cnt; ++i)
        {
            Transform tmpTr         = BuildingListGrid.transform.GetChild(i);
            if (null == tmpTr)
                continue;

            UIDragScrollView tmpUIDrag
                                    = tmpTr.GetComponent<UIDragScrollView>();
            if (null == tmpUIDrag)
                continue;

            tmpUIDrag.enabled = isEnable;
        }
    }

    public void ScrollViewResetPosition()
    {
        ScrollView.ResetPosition();
    }

    public void isShowButtonOneMove(bool isShow)
    {
        Button_OneMove.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// optionCanBeNone is set before the value so the checkbox can also be set to unchecked.
    /// </summary>
    public void SetSelectMoveCheckBox(bool isChecked)
    {
        Checkbox_SelectMove.optionCanBeNone = true;
        Checkbox_SelectMove.value           = isChecked;
    }

    // 종족전
    public void SetLabelBuildingLevel(int level)
    {
        Label_BuildingLevel.text = string.Format("{0}", level);
    }

    public void SetLabelBuildingHpLevel(int hp)
    {
        Label_BuildingHpLevel.text = string.Format("{0}", hp);
    }

    /// <summary>
    /// Shows the x and z world coordinates with two decimals, z under the "y" caption, e.g. (1.234,
    /// 0, 5.6) gives "X : 1.23, y : 5.60".
    /// </summary>
    public void SetLabelPos(Vector3 pos)
    {
        Label_Pos.text = string.Format("X : {0:F2}, y : {1:F2}", pos.x, pos.z);
    }

    public void isShowLabelPos(bool show)
    {
        Label_Pos.gameObject.SetActive(show);
    }

    // 이벤트 핸들러
    private void OnClickAllMove()
    {
        if( NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || 
            NrTSingleton<CTerritoryEdit>.Instance.IsEditMode )
        {
            int editAbleCnt                         = NrTSingleton<CTerritory>.Instance.GetBuildingCountDeployable() - NrTSingleton<CTerritoryEdit>.Instance.GetInvenBuildingCount();
            if (0 < editAbleCnt)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(
                                                            MessageBox.Type.MESSAGEBOX_TYPE1,
                                                            OnRemoveAllYes,
                                                            null,
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1545"),
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1546")
                                                            );
                return;
            }
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode )
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(
                                                        MessageBox.Type.MESSAGEBOX_TYPE1,
                                                        OnRemoveAllYes,
                                                        null,
                                                        ValtaNix.NTextManager.Instance.GetText("Interface", "1545"),
                                                        ValtaNix.NTextManager.Instance.GetText("Interface", "1546")
                                                        );
            return;
        }
    }

    /// <summary>
    /// Confirmation callback for remove-all; it checks the flags again when the user confirms, not
    /// when the box opened.
    /// </summary>
    private void OnRemoveAllYes(string userData)
    {
        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode ||
            NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnRemoveAll();
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemoveAll();
        }
    }

    /// <summary>
    /// In territory edit mode, a territory change blocks exit with a system message, moved
    /// buildings ask for confirmation, and otherwise it exits at once; each early return also skips
    /// the quest and extend checks below.
    /// </summary>
    private void OnClickExit()
    {
        if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            // 수탐 건설된 본진 시설물만 있을 경우 경고처리            
            if (NrTSingleton<CTerritory>.Instance.GetTerritoryChange())
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 381), GameDef.eSYSTEM_MESSAGE_TYPE.GUILD_MESSAGE, 0);
                return;
            }

            if (NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(
                                                            MessageBox.Type.MESSAGEBOX_TYPE1,
                                                            OnExitYes,
                                                            null,
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1547"),
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1548")
                                                            );
                return;
            }

            NrTSingleton<CTerritoryEdit>.Instance.OnExit();
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(
                                                            MessageBox.Type.MESSAGEBOX_TYPE1,
                                                            OnExitYes,
                                                            null,
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1547"),
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1548")
                                                            );
                return;
            }

            NrTSingleton<CQuestTerritoryEdit>.Instance.OnExit();
        }

        // Extend mode exits without any confirmation, and only if no block above returned.
        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnExtendExit();
        }
    }

    /// <summary>
    /// Handles only the two edit modes; extend mode never reaches this callback because its exit
    /// does not ask for confirmation.
    /// </summary>
    private void OnExitYes(string userData)
    {
        if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnExit();
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnExit();
        }
    }
    
    /// <summary>
    /// Calls OnRemove on each editor whose flag is set, then clears the building selection in any
    /// mode.
    /// </summary>
    private void OnClickOnMove()
    {
        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode ||
            NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
			NrTSingleton<CTerritoryEdit>.Instance.OnRemove();
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemove();
        }

        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
    }

    /// <summary>
    /// Same flow as exit without the territory-change check: moved buildings ask for confirmation,
    /// otherwise it saves at once, and extend mode saves directly last.
    /// </summary>
    private void OnClickSave()
    {
        if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            if (NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(
                                                            MessageBox.Type.MESSAGEBOX_TYPE1,
                                                            OnSaveYes,
                                                            null,
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1550"),
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1549")
                                                            );
                return;
            }

            NrTSingleton<CTerritoryEdit>.Instance.OnSaveOk();
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(
                                                            MessageBox.Type.MESSAGEBOX_TYPE1,
                                                            OnSaveYes,
                                                            null,
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1550"),
                                                            ValtaNix.NTextManager.Instance.GetText("Interface", "1549")
                                                            );
                return;
            }

            NrTSingleton<CQuestTerritoryEdit>.Instance.OnSaveOk();
        }

        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnExtendSaveOk();
        }
    }

    /// <summary>
    /// Save confirmation callback; saves each editor still in edit mode when the user confirms.
    /// </summary>
    private void OnSaveYes(string userData)
    {
        if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnSaveOk();
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnSaveOk();
        }
    }

    /// <summary>
    /// The checkbox's value is read before optionCanBeNone is changed and then copied to each
    /// editor whose flag is set.
    /// </summary>
    private void OnClickSelectMove()
    {
        bool isChecked                      = UIToggle.current.value;
        UIToggle.current.optionCanBeNone    = true;

        if ( NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || 
            NrTSingleton<CTerritoryEdit>.Instance.IsEditMode )
        {
            NrTSingleton<CTerritoryEdit>.Instance.IsSelectMoveOn = isChecked;
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.IsSelectMoveOn = isChecked;
        }
    }

    // 종족전
    private void OnClickBuildingColorNext()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingColorNext();
        }
    }

    private void OnClickBuildingColorPrev()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingColorPrev();
        }
    }

    private void OnClickBuildingLevelPlus()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingLevelPlus();
        }
    }

    private void OnClickBuildingLevelMinus()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingLevelMinus();
        }
    }

    private void OnClickBuildingHpLevelPlus()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingHpLevelPlus();
        }
    }

    private void OnClickBuildingHpLevelMinus()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingHpLevelMinus();
        }
    }

    /// <summary>
    /// Passes the status checkbox's current value, read before optionCanBeNone is set, to the quest
    /// editor.
    /// </summary>
    public void OnClickBuildingStatus()
    {
        bool isChecked                      = UIToggle.current.value;
        UIToggle.current.optionCanBeNone    = true;

        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingStatus(isChecked);
        }
    }

    // PVP
    private void OnClicAllyPlus()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClicAllyPlus();
        }
    }

    private void OnClicAllyMinus()
    {
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClicAllyMinus();
        }
    }

    /// <summary>
    /// UIButton.current is the select button of the clicked slot; its GameObject carries the
    /// "kind_level" data set by the SetButton...Edit methods.
    /// </summary>
    private void OnClickBuildingSelect()
    {
        GameObject obj                      = UIButton.current.gameObject;

        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode ||
            NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnSelectReserved(obj);
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnSelectReserved(obj);
        }
    }

    /// <summary>
    /// Shared by every slot's delete button; the clicked button's GameObject goes to each editor
    /// whose flag is set.
    /// </summary>
    private void OnClick()
    {
        GameObject obj                      = UIButton.current.gameObject;

        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode ||
            NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CTerritoryEdit>.Instance.OnClick(obj);
        }

        // 종족전
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            NrTSingleton<CQuestTerritoryEdit>.Instance.OnClick(obj);
        }
    }

    /// <summary>
    /// Unloads every recorded name through TsLoaderManager and empties the list; the entries are
    /// the bare file names given to load_portrait_png.
    /// </summary>
    private void free_potrait_png()
    {
        if (loaded_portrait_png.Count <= 0)
            return;

        foreach (string png in loaded_portrait_png)
        {
            TsLoaderManager.Instance.Unload(png);
        }

        loaded_portrait_png.Clear();
    }

    /// <summary>
    /// Looks the file up under the BodyPortraits folder; on a null result nothing is recorded and
    /// null is returned, so the slot's texture is cleared.
    /// </summary>
    private Texture load_portrait_png(string filename)
    {
        string path             = string.Format("artresources/ui/BodyPortraits/{0}", filename);

        UnityEngine.Object obj  = TsLoaderManager.Instance.Load_Resouce(path, TsLoadRequest.LoadType.None);
        if (null == obj)
            return null;

        loaded_portrait_png.Add(filename);

        // Returns null if the loaded object is not a Texture, though the name is already recorded.
        return obj as Texture;
    }

    /// <summary>
    /// Shows or hides the whole top area, including the position label and the Quest and PvP parts.
    /// </summary>
    public void Active_TopArea(bool active)
    {
        Trans_TopArea.gameObject.SetActive(active);
    }
}
#endregion
