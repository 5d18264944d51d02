/*
 * Shows the player's beacon friends as a paged list of up to ten rows and lets the player send a
 * unit to a friend's beacon. Open resets to page 1, draws whatever friend data CTerritory already
 * holds, then sends GS_BEACON_FRIEND_LIST_GET_REQ. UpdateBeaconFriendList is public so it can
 * redraw again later. Each redraw splits friends into three groups (can send, too few units,
 * already supported), sorts each group by score and lays them out in that order across pages. Row
 * widgets are built on demand by GetContent and cached by 1-based row index. A row's send button
 * carries "uid_unitKind" text, which OnClickSupportBeaconUnit parses and rechecks before sending
 * GS_BEACON_SET_REQ.
 */
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BeaconSettingDlg : UIForm
{
    /// <summary>
    /// Prefab name for the template child hidden in the grid and for the resource loaded under
    /// Interface/ to build rows; built rows get a two-digit suffix, e.g. FriendListSendSoldier_03.
    /// </summary>
    private const string UI_CONTENT = "FriendListSendSoldier";
    /// <summary>
    /// Rows per page; also how many row controls the first redraw creates, indices 1 to 10.
    /// </summary>
    private const int MAX_CONTENT_PER_PAGE = 10;

    private UIScrollView _scrollView;
    private UIGrid _grid;
    /// <summary>
    /// Shown when the beacon friend count is zero or less.
    /// </summary>
    private GameObject _goIfNotInGuild;
    /// <summary>
    /// Shown when there are friends but none pass the filters in UpdateBeaconFriendList.
    /// </summary>
    private GameObject _goIfCanNotSend;
    private UIButtonEx _buttonPrevPage;
    private UIButtonEx _buttonNextPage;
    private UILabel _labelPage;

    private UIButton _buttonClose;

    /// <summary>
    /// Row controls keyed by 1-based row index, filled lazily by AddContent.
    /// </summary>
    private Dictionary< int, BeaconSettingCtrl >    _contentList = new Dictionary< int, BeaconSettingCtrl >();

    private List<BEACON_FRIEND_INFO> _possibleSupportList = new List<BEACON_FRIEND_INFO>();
    private List<BEACON_FRIEND_INFO> _impossibleSupportList = new List<BEACON_FRIEND_INFO>();
    private List<BEACON_FRIEND_INFO> _supportCompleteList = new List<BEACON_FRIEND_INFO>();

    private StringBuilder   _sbUIString = new StringBuilder();

    /// <summary>
    /// 1-based; the prev and next handlers clamp it to the range 1 to _maxPageNum.
    /// </summary>
    private int             _curPageNum     = 1;
    /// <summary>
    /// Recomputed on every redraw and at least 1 afterwards; 0 only between Open's reset and the
    /// first redraw.
    /// </summary>
    private int             _maxPageNum     = 0;

    public override void BindUIControls()
    {
        //Scroll View
        BindControl(UIObject.transform, ref _scrollView, "DragPanel");
        BindControl(_scrollView.transform, ref _grid, "Grid_FriendListSendSoldier");

        // The template instance sitting in the grid is hidden so only rows built by AddContent
        // appear.
        Transform trans = NkUtil.GetChildNoRecursive(_grid.transform, UI_CONTENT);
        if (null != trans)
        {
            trans.gameObject.SetActive(false);
        }

        // These lookups are null-checked, so a missing child leaves its field null.
        Transform trsIfNotInGuild = NkUtil.GetChildNoRecursive(UIObject.transform, "IfNotInGuild");
        if (null != trsIfNotInGuild)
        {
            _goIfNotInGuild = trsIfNotInGuild.gameObject;
        }

        Transform trsIfCanNotSend = NkUtil.GetChildNoRecursive(UIObject.transform, "IfCanNotSend");
        if (null != trsIfCanNotSend)
        {
            _goIfCanNotSend = trsIfCanNotSend.gameObject;
        }

        Transform trsPage = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
        if (null != trsPage)
        {
            BindControl(trsPage, ref _buttonPrevPage, "Button_PreviousPage");
            BindControl(trsPage, ref _buttonNextPage, "Button_NextPage");
            BindControl(trsPage, ref _labelPage, "Label_Page");
        }

        Transform trsBtns = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        if (null != trsBtns)
        {
            BindControl(trsBtns, ref _buttonClose, "Button_Close");
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonPrevPage, OnClickPrevPage);
        BindEvent(_buttonNextPage, OnClickNextPage);
        BindEvent(_buttonClose, OnClickClose);
    }

    public override void SetControl()
    {
        // Forgets the cached row controls, so GetContent builds new rows on the next redraw; the
        // old row objects are not destroyed here.
        _contentList.Clear();
    }

    public override void Open()
    {
        base.Open();

        // Page state is reset before drawing so a previous opening's page is not shown; the first
        // draw uses the cached list, then the list is requested.
        _curPageNum = 1;
        _maxPageNum = 0;
        
        UpdateBeaconFriendList();
        UpdatePageNum();
        RequestBeaconFriendList();
    }

    private void OnClickSupportBeaconUnit()
    {
        // UIButton.current is the clicked send button; its data is the string SetDataItem stored,
        // e.g. "42_7" gives uid 42 and unit kind 7.
        if (null == ((UIButtonEx)UIButton.current).data)
        {
            return;
        }

        string strData = (string)((UIButtonEx)UIButton.current).data;
        string[] fixData = strData.Split('_');
        if (2 != fixData.Length)
        {
            return;
        }

        // long.Parse and int.Parse throw on non-numeric text; SetDataItem writes only numbers
        // here.
        long uid = long.Parse(fixData[0]);
        int unitKind = int.Parse(fixData[1]);

        BEACON_FRIEND_INFO info = NrTSingleton<CTerritory>.Instance.GetBeaconFriendInfo(uid);
        if (null == info)
        {
            return;
        }

        // The beacon's soldier capacity comes from the building table entry for the beacon kind at
        // the friend's beacon level.
        BaseTable.NrBuildingInfo beaconBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(
            (int)GameDef.ENUM_BUILDING_KIND.BEACON,
            info.i32BeaconLevel,
            BaseTable.NrBuildingInfoType.NONE
            );

        if (null == beaconBuildingInfo)
        {
            return;
        }

        // A full beacon takes nothing more: capacity 50 with 50 already placed returns here.
        if (beaconBuildingInfo.CapacitySoldier <= info.i32BeaconUnitCapacity)
        {
            return;
        }

        // Proceeds only once IsOverBeaconSupportedTime is true, the same test that shows the send
        // button in SetDataItem.
        if (false == NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(uid))
        {
            return;
        }

        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.NONE);
        if (null == unitInfo)
        {
            return;
        }

        // Owning fewer units of this kind than the limit count shows a notice naming the unit
        // instead of sending; e.g. limit 20 with 15 owned blocks.
        if (info.i32BeaconUnitLimitCount > NrTSingleton<CTerritory>.Instance.GetUnitCount(unitKind))
        {
            string message   = NTextManager.Instance.GetText("Notify", "179");
            string notfiyMsg = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref notfiyMsg, message ,"param", unitInfo.Name);

            GlobalFunc.SetSystemMessage(notfiyMsg);
            return;
        }

        // The request carries the friend's uid, the unit kind from the button, the beacon level
        // and the friend's ID.
        GS_BEACON_SET_REQ packet = new GS_BEACON_SET_REQ();
        packet.UID = uid;
        packet.UnitKind = unitKind;
        packet.BeaconLevel = info.i32BeaconLevel;
        packet.ID = info.ID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_SET_REQ, packet);
    }

    #region Button Click Event Handler
    private void OnClickPrevPage()
    {
        // Clamps at page 1, then redraws; the redraw also recomputes _maxPageNum.
        _curPageNum--;

        if (_curPageNum < 1)
        {
            _curPageNum = 1;
        }

        UpdateBeaconFriendList();
    }
    private void OnClickNextPage()
    {
        // Clamps at _maxPageNum from the last redraw.
        _curPageNum++;

        if (_curPageNum > _maxPageNum)
        {
            _curPageNum = _maxPageNum;
        }

        UpdateBeaconFriendList();
    }
    private void OnClickClose()
    {
        UIFormManager.Instance.CloseUIForm<BeaconSettingDlg>(string.Empty);
    }
    #endregion

    #region Private Method

    /// <summary>
    /// Returns the cached row for a 1-based index, building it first; if AddContent cannot load or
    /// instantiate the prefab it adds nothing and the indexer throws KeyNotFoundException.
    /// </summary>
    private BeaconSettingCtrl GetContent(int index)
    {
        if (_contentList.ContainsKey(index) == false)
        {
            AddContent(index);
        }

        return _contentList[index];
    }

    private void AddContent(int index)
    {
        string path = string.Format("Interface/{0}", UI_CONTENT);

        // Loads the row prefab without instantiating it; the clone is made below.
        Object resLoad = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null == resLoad)
            return;

        GameObject obj = Object.Instantiate(resLoad) as GameObject;
        if (null == obj)
            return;

        Vector3 pos = Vector3.zero;
        // Initial y is index times cellHeight, e.g. index 3 with cellHeight 80 gives 240;
        // _grid.Reposition later lays out active rows again.
        pos.y = index * _grid.cellHeight;

        //scroll view
        obj.transform.parent = _grid.transform;
        obj.transform.localScale = _grid.transform.localScale;
        obj.transform.localPosition = pos;
        obj.name = UI_CONTENT + string.Format("_{0:D2}", index);
        obj.SetActive(true);

        BeaconSettingCtrl content = new BeaconSettingCtrl();
        content._go = obj;

        Transform ranking = NkUtil.GetChildNoRecursive(obj.transform, "Ranking");
        BindControl(ranking, ref content._spriteRanking, "Sprite_Rankingicon");

        Transform scoreInfo = NkUtil.GetChildNoRecursive(obj.transform, "ScoreInfo");
        BindControl(scoreInfo, ref content._labelScore, "Label_Score");

        Transform userInfo = NkUtil.GetChildNoRecursive(obj.transform, "UserInfo");
        BindControl(userInfo, ref content._labelName, "Label_Name");
        BindControl(userInfo, ref content._labelNew, "Label_New");
        BindControl(userInfo, ref content._spriteNew, "Sprite_New");

        BindControl(obj.transform, ref content._buttonSend, "SendButton");
        // Every row's send button goes to the same handler, which tells rows apart by the button's
        // data string.
        BindEvent(content._buttonSend, OnClickSupportBeaconUnit);

        // These widgets are children of the send button, so hiding the button hides them too.
        BindControl(content._buttonSend.transform, ref content._spriteBackgroundDisable, "Background_disable");
        BindControl(content._buttonSend.transform, ref content._labelNotEnoughToDisable, "Label_not_enough_to_disable");
        BindControl(content._buttonSend.transform, ref content._labelSupport, "Label_Support");
        BindControl(content._buttonSend.transform, ref content._spriteFace, "Sprite_Face");
        BindControl(content._buttonSend.transform, ref content._labelCount, "Label_count");
        BindControl(content._buttonSend.transform, ref content.Label_UsePopulationNum, "Label_UsePopulationNum");

        BindControl(content._go.transform, ref content._labelHaveSupported, "Label_have_supported");

        _contentList.Add(index, content);
    }

    private void SetDataItem(int ctrlIndex, BEACON_FRIEND_INFO info)
    {
        BeaconSettingCtrl r = GetContent(ctrlIndex);
        // Only the sprite shows the new state; the label is always hidden.
        bool isNewIcon = (1 == info.ui8IsNewIcon);

        //new check
        if (null != r._labelNew)
        {
            r._labelNew.gameObject.SetActive(false);
        }
        r._spriteNew.gameObject.SetActive(isNewIcon);

        r._spriteRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.i32RankingKind);
        r._labelName.text = TKString.NEWString(info.ID);
        // N0 adds group separators and [-] is NGUI's end-of-colour tag, so 12345 shows as 12,345.
        r._labelScore.text = string.Format("{0:N0}[-]", info.i32Score);

        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.i32BeaconUnitLimitKind, BaseTable.NrUnitInfoType.NONE);
        // With no table entry for the unit kind, button data, face, count and space keep whatever
        // this row showed on an earlier redraw.
        if(null != unitInfo)
        {
            r._buttonSend.data = string.Format("{0}_{1}", info.i64FriendUID, info.i32BeaconUnitLimitKind);
            // Face sprite name is built from the lower-cased unit code, e.g. code Archer gives
            // Pot_archer_attackMain.
            r._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
            r._labelCount.text = string.Format("{0:N0}[-]", unitInfo.i32BeaconUnitNum);
            r.Label_UsePopulationNum.text = unitInfo.Space.ToString();
        }
        
        // While IsOverBeaconSupportedTime is false, the row shows the have-supported label and
        // hides the send button.
        bool bEnableSend = NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(info.i64FriendUID);
        r._labelHaveSupported.gameObject.SetActive(false == bEnableSend);
         
        if(true == bEnableSend)
        {
            r._buttonSend.gameObject.SetActive(true);

            //SendButton - Button FriendSoldier Background UV
            bool bDisable = false;
            // Owning fewer units than the limit count gives the disabled look, matching the block
            // in OnClickSupportBeaconUnit; the button stays active, so that handler's own check
            // decides.
            if (info.i32BeaconUnitLimitCount > NrTSingleton<CTerritory>.Instance.GetUnitCount(info.i32BeaconUnitLimitKind))
            {
                bDisable = true;
            }
            r._spriteBackgroundDisable.gameObject.SetActive(bDisable);
            r._labelNotEnoughToDisable.gameObject.SetActive(bDisable);
            r._labelSupport.gameObject.SetActive(false == bDisable);
        }
        else
        {
            r._buttonSend.gameObject.SetActive(false);
            r._spriteBackgroundDisable.gameObject.SetActive(false);
            r._labelNotEnoughToDisable.gameObject.SetActive(false);
        }
        
        // Rows hidden at the start of UpdateBeaconFriendList become visible only through this
        // call.
        r._go.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the three groups from CTerritory, fills the rows for _curPageNum, recomputes
    /// _maxPageNum and refreshes the page label.
    /// </summary>
    public void UpdateBeaconFriendList()
    {
        _possibleSupportList.Clear();
        _impossibleSupportList.Clear();
        _supportCompleteList.Clear();

        Dictionary<long, BEACON_FRIEND_INFO>.ValueCollection lst = NrTSingleton<CTerritory>.Instance.GetBeaconFriendList();
        int beaconFriendCnt = NrTSingleton<CTerritory>.Instance.GetBeaconFriendCnt();

        // With zero or fewer friends the groups stay empty, every row ends hidden and the page
        // count becomes 1.
        _goIfNotInGuild.SetActive(beaconFriendCnt <= 0);

        if (beaconFriendCnt > 0)
        {
            foreach (BEACON_FRIEND_INFO info in lst)
            {
                //건설된 Unit 이 없으면...
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
                    info.i32BeaconUnitLimitKind, BaseTable.NrUnitInfoType.NONE);

                if (null == unitInfo)
                {
                    continue;
                }

                // The player's own entry is left out.
                if (info.i64FriendUID == NrTSingleton<CUser>.Instance.UID)
                {
                    continue;
                }

                //already max capacity
                if(NrTSingleton<CTerritory>.Instance.IsMaxBeaconCapacity(info.i32BeaconLevel, info.i32BeaconUnitCapacity))
                {
                    continue;
                }

                if (0 >= info.i32BeaconUnitLimitKind)
                {
                    info.i32BeaconUnitLimitKind = 1005;
                }

                //유닛 제한 생산량
                info.i32BeaconUnitLimitCount = unitInfo.i32BeaconUnitNum;

                //지원 가능 시간인 경우
                bool isValidDate = NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(info.i64FriendUID);
                // Split three ways: supportable and enough units, supportable but too few units,
                // or still within the supported time.
                if (isValidDate)
                {
                    bool isDisable = false;
                    if (info.i32BeaconUnitLimitCount > NrTSingleton<CTerritory>.Instance.GetUnitCount(info.i32BeaconUnitLimitKind))
                    {
                        isDisable = true;
                    }

                    //지원하지 못하는 유저
                    if (isDisable)
                    {
                        _impossibleSupportList.Add(info);
                    }
                    else
                    {
                        _possibleSupportList.Add(info);
                    }
                }
                else
                {
                    _supportCompleteList.Add(info);
                }
            }

            //지원 가능 사용자
            _possibleSupportList.Sort(_sort_friendrank);

            //지원 불가능 사용자
            _impossibleSupportList.Sort(_sort_friendrank);

            //지원 완료 사용자
            _supportCompleteList.Sort(_sort_friendrank);
        }

        //페이지에 해당하는 인덱스를 가져오는 백터
        int iWantStartIndex = (_curPageNum - 1) * MAX_CONTENT_PER_PAGE;

        //총 갯수
        int iTotalNum = 0;

        //컨트롤 인덱스
        int controlIndex = 1;

        // All ten rows are created on the first redraw and hidden; SetDataItem reactivates the
        // ones it fills.
        for (int i = 1; i <= MAX_CONTENT_PER_PAGE; i++)
        {
            BeaconSettingCtrl content = GetContent(i);
            content._go.SetActive(false);
        }

        // The three groups are walked in order as one sequence numbered by iTotalNum; an item is
        // drawn when its number is at least iWantStartIndex and a row is free. Page 2 starts at
        // 10, so items 10 to 19 fill rows 1 to 10 and controlIndex stops it after ten. iTotalNum
        // ends as the total across all groups.
        foreach (var v in _possibleSupportList)
        {
            if (controlIndex <= MAX_CONTENT_PER_PAGE &&
                iTotalNum >= iWantStartIndex &&
                iTotalNum <= (iWantStartIndex + MAX_CONTENT_PER_PAGE))
            {
                SetDataItem(controlIndex, v);
                controlIndex++;
            }

            iTotalNum++;
        }

        foreach (var v in _impossibleSupportList)
        {
            if (controlIndex <= MAX_CONTENT_PER_PAGE &&
                iTotalNum >= iWantStartIndex &&
                iTotalNum <= (iWantStartIndex + MAX_CONTENT_PER_PAGE))
            {
                SetDataItem(controlIndex, v);
                controlIndex++;
            }

            iTotalNum++;
        }

        foreach (var v in _supportCompleteList)
        {
            if (controlIndex <= MAX_CONTENT_PER_PAGE &&
                iTotalNum >= iWantStartIndex &&
                iTotalNum <= (iWantStartIndex + MAX_CONTENT_PER_PAGE))
            {
                SetDataItem(controlIndex, v);
                controlIndex++;
            }

            iTotalNum++;
        }

        // Re-lays out the active rows and scrolls back to the top after rows were shown or hidden.
        _grid.Reposition();
        _scrollView.ResetPosition();

        // Changed only when friends exist; with none, the not-in-guild object covers this case and
        // this one keeps its last state.
        if (0 < beaconFriendCnt)
        {
            _goIfCanNotSend.gameObject.SetActive(0 == iTotalNum);
        }

        //최대 페이지 설정
        float tmpnum         = ((float)iTotalNum) / MAX_CONTENT_PER_PAGE;
        // Page count is the ceiling of total/10 with a minimum of one: 23 items give 2 + 1 = 3
        // pages, 20 give 2, 0 give 1.
        int   integerPortion = (int)Mathf.Floor(tmpnum);
        _maxPageNum          = (0 < (iTotalNum % MAX_CONTENT_PER_PAGE)) ? integerPortion + 1 : integerPortion;

        if (_maxPageNum < 1)
        {
            _maxPageNum = 1;
        }

        UpdatePageNum();
    }

    private void UpdatePageNum()
    {
        // Reuses one StringBuilder; the label reads like "2[-]/3".
        _sbUIString.Length = 0;
        _sbUIString.AppendFormat("{0:N0}[-]/{1:N0}", _curPageNum, _maxPageNum);
        _labelPage.text = _sbUIString.ToString();
    }

    /// <summary>
    /// Puts new-icon entries first, then higher score, then larger i64RegDate; entries tied on all
    /// three return 1.
    /// </summary>
    private int _sort_newicon(BEACON_FRIEND_INFO _friend1, BEACON_FRIEND_INFO _friend2)
    {
        if (_friend1.ui8IsNewIcon == 1 && _friend2.ui8IsNewIcon != 1)
        {
            return -1;
        }
        else if (_friend1.ui8IsNewIcon != 1 && _friend2.ui8IsNewIcon == 1)
        {
            return 1;
        }

        if (_friend1.i32Score > _friend2.i32Score)
        {
            return -1;
        }
        else if (_friend1.i32Score < _friend2.i32Score)
        {
            return 1;
        }

        if (_friend1.i64RegDate > _friend2.i64RegDate)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// Higher score first; equal scores compare as 0, and List.Sort is not stable, so the order
    /// among equal scores is not fixed.
    /// </summary>
    private int _sort_friendrank(BEACON_FRIEND_INFO _friend1, BEACON_FRIEND_INFO _friend2)
    {
        if (_friend1.i32Score > _friend2.i32Score)
        {
            return -1;
        }
        else if (_friend1.i32Score < _friend2.i32Score)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    #endregion
    #region Request Packet
    private void RequestBeaconFriendList()
    {
        // Request sent with Type 0 and no other fields set here.
        var _packet = new GS_BEACON_FRIEND_LIST_GET_REQ();
        _packet.Type = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_FRIEND_LIST_GET_REQ, _packet);
    }
    #endregion

    /// <summary>
    /// Widget references for one row, bound by AddContent and written by SetDataItem.
    /// </summary>
    public class BeaconSettingCtrl
    {
        // BeaconSetting
        public GameObject   _go;

        public UISprite     _spriteRanking;
        public UILabel      _labelScore;
        public UILabel      _labelName;
        public UILabel      _labelNew;
        public UISprite     _spriteNew;

        public UIButtonEx   _buttonSend;
        public UISprite     _spriteBackgroundDisable;
        public UILabel      _labelNotEnoughToDisable;
        public UILabel      _labelSupport;
        public UILabel      _labelHaveSupported;
        public UISprite     _spriteFace;
        public UILabel      _labelCount;
        public UILabel      Label_UsePopulationNum;
    }
}
