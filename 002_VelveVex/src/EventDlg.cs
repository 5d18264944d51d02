/*
 * Builds and refreshes the event list window. SetData gathers the table-defined VIP and ranking
 * entries, plus every server-sent event that has a table row, into _eventInfo, sorted by Sort and
 * then Param. UpdateCondition runs from SetData and then from Update, at most once per second
 * while the window is visible. It walks that list, reuses or instantiates one row per shown entry
 * from the prefab loaded in SetControl, and fills that row's VIP, ranking or general panel. Rows
 * left over from an earlier, longer list are hidden and the grid is repositioned, and each row's
 * Join button carries the entry's index for the click handlers.
 */
using System.Collections.Generic;
using System;
using UnityEngine;




////////////////////////////////////////////////////////////////////
//////////////////////////////////////////////////////////////////// EventDlg
////////////////////////////////////////////////////////////////////
public class EventDlg : UIForm
{
    /// <summary>
    /// Prefab base name: SetControl appends 2 to load "Interface/EventContentsMenu2", and
    /// AddContents appends a two-digit row number to name each clone.
    /// </summary>
    private const string UI_CONTENTS = "EventContentsMenu";

    /// <summary>
    /// Uninstantiated row template loaded by SetControl; AddContents clones it, so it has to be
    /// loaded before the first row is requested.
    /// </summary>
    UnityEngine.Object  _prefab;

    UIScrollView        _scrollView;
    /// <summary>
    /// Parent of every row: BindUIControls hides its existing children, and UpdateCondition
    /// repositions it after each refresh.
    /// </summary>
    UIGrid              _grid;
    UIButton            _buttonClose;

    /// <summary>
    /// Row cache keyed by display position starting at 0. UpdateCondition asks for positions 0, 1,
    /// 2, ... in order, so keys stay contiguous, and rows are reused on each refresh rather than
    /// rebuilt.
    /// </summary>
    Dictionary<int, ContentsUI> _listContents = new Dictionary<int, ContentsUI>();

    /// <summary>
    /// Time of the last UpdateCondition pass; starting at MinValue makes the first call always run.
    /// </summary>
    DateTime            lastUpdated = DateTime.MinValue;
    /// <summary>
    /// Entries to display, rebuilt from scratch by SetData and read in order by UpdateCondition.
    /// </summary>
    List<OrderInfo>     _eventInfo = new List<OrderInfo>();

    /// <summary>
    /// The negative values mark the two table-only entries in OrderInfo.eventIdx; UpdateCondition
    /// tells them apart from server events, which it takes to have positive indexes, by sign alone.
    /// </summary>
    public enum eEvent_Type
    {
        VIP = -1,
        RANKING = -2,
        TIME = 0,
    }
    /// <summary>
    /// One sortable list entry: eventIdx is VIP, RANKING or a server event index, eventCode keys
    /// TableEventInfo, and sort then param decide its position.
    /// </summary>
    public class OrderInfo
    {
        public Int64    eventIdx = 0;
        public string   eventCode = string.Empty;
        public int      param = 0;
        public int      sort = 0;
    }
    /// <summary>
    /// Controls of a row's VIP panel, bound by AddContents from the VIP child; fields stay null
    /// when their child objects are missing.
    /// </summary>
    public class ContentsUIVip
    {
        public GameObject       _go;

        public GameObject       _goIng;

        public UISprite         _spriteCastle;
        public UISprite         _spritePvP;

        public UISprite         _spriteContents;

        public UILabel          _labelContentsTitle;
        public UILabel          _labelContentsTitleShadow;
        public UILabel          _labelContentsInfo;

        public UILabel          _labelVip;
        public UISlider         _sliderVipExp;

        public UIButtonEx       _buttonInfo;
    }
    /// <summary>
    /// Controls of the ranking panel, bound from the WeeklyRanking child; the _Trans* title
    /// transforms and _TransWaitNotice are toggled opposite each other by the ranking state.
    /// </summary>
    public class ContentsUIRanking
    {
        public GameObject       _go;                

        public GameObject       _goIng;

        public UISprite         _spriteCastle;      
        public UISprite         _spritePvP;         

        public UISprite         _spriteContents;    

        public UILabel          _labelContentsTitle;
        public UILabel          _labelContentsTitleShadow;
        public UILabel          _labelContentsSubTitle;
        public UILabel          _labelContentsSubTitleShadow;

        public UILabel          _labelContentsInfo;

        public UILabel          _labelMyScroe;          
        public UILabel          _labelDayRanking;      
        public UILabel          _labelTotalRanking;     


        public Transform        _TransMyScroe_Title;
        public Transform        _TransDayRanking_Title; 
        public Transform        _TransTotalRanking_Title;
        public Transform        _TransWaitNotice;

        // 이벤트 시간. (주간/일간)
        public UILabel          _labelTimeNum;
        public UIButtonEx       _buttonInfo;
    }
    /// <summary>
    /// Controls of the panel used for server-sent time events, bound from the General child.
    /// </summary>
    public class ContentsUIGeneral
    {
        public GameObject       _go;

        public GameObject       _goIng;

        public UISprite         _spriteCastle;
        public UISprite         _spritePvP;
        public UISprite         _spriteContents;

        public UILabel          _labelContentsTitle;
        public UILabel          _labelContentsTitleShadow;
        public UILabel          _labelContentsInfo;

        public UILabel          _labelTimeNum;

        public UIButtonEx       _buttonInfo;
    }
    public enum eMode
    {
        NONE = 0,
        SIEGE = 1,
        PVP = 2,
    }
    /// <summary>
    /// One instantiated row holding all three panels; UpdateCondition switches on exactly the one
    /// matching the entry kind and hides the other two.
    /// </summary>
    public class ContentsUI
    {
        public GameObject       _go;
        public ContentsUIVip    _vip;
        public ContentsUIRanking _ranking;
        public ContentsUIGeneral     _general;
    }

    /// <summary>
    /// Resolves the scroll view and grid, then hides every child already under the grid, so only
    /// rows created by AddContents appear.
    /// </summary>
    public override void BindUIControls()
    {
        // View Port
        BindControl( UIObject.transform , ref _scrollView , "DragPanel" , 0 );
        BindControl( _scrollView.transform, ref _grid, "MenuGrid", 0);

        int count = _grid.transform.childCount;

        for (int i = 0; i < count; ++i)
        {
            Transform trans = _grid.transform.GetChild(i);

            if (null == trans)
                continue;

            trans.gameObject.SetActive(false);
        }

        // 클로즈
        Transform trans1 = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        // The close button is bound only when the Win child exists; otherwise _buttonClose stays
        // unset when BindUIEvents runs.
        if (null != trans1)
        {
            BindControl(trans1, ref _buttonClose, "Button_Close", 0);
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonClose, OnClickClose);
    }

    /// <summary>
    /// SetData runs before the ranking request is sent, so the first draw uses whatever
    /// RankingEventManager already holds; the once-a-second refreshes from Update read the manager
    /// again.
    /// </summary>
    public override void Open()
    {
        base.Open();

        SetData();

        MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_RANKNG_GET_REQ();
    }

    public override void SetControl()
    {
        string path     = string.Format("Interface/{0}{1}", UI_CONTENTS, 2);
        _prefab         = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
    }

    /// <summary>
    /// No work is done while hidden, and UpdateCondition also throttles itself to one pass per
    /// second.
    /// </summary>
    public override void Update()
    {
        if (false == Visible)
            return;

        UpdateCondition();
    }

    #region UI Event

    void OnClickClose()                                                     {   Close();                                }

    #endregion

    #region Function

    /// <summary>
    /// Returns the cached row for a display position, creating it on first use.
    /// </summary>
    ContentsUI GetContents(int index)
    {
        if (false == _listContents.ContainsKey(index))
            AddContents(index);

        return _listContents[index];
    }
    /// <summary>
    /// Clones the prefab under the grid and names it, then binds the VIP, WeeklyRanking and General
    /// children separately; a missing child leaves that panel's fields null. Returns without
    /// caching anything when the clone is not a GameObject.
    /// </summary>
    void AddContents(int index)
    {
        if (true == _listContents.ContainsKey(index))
            return;

        GameObject goEquip = Instantiate(_prefab) as GameObject;

        if (null == goEquip)
            return;

        goEquip.transform.parent    = _grid.transform;
        goEquip.transform.localScale= _grid.transform.localScale;
        // Index 0 becomes EventContentsMenu01, and index 11 becomes EventContentsMenu12.
        goEquip.name                = string.Format("{0}{1:D2}", UI_CONTENTS , index + 1);
        goEquip.SetActive(true);

        ContentsUI info     = new ContentsUI();

        info._vip = new ContentsUIVip();
        info._ranking = new ContentsUIRanking();
        info._general = new ContentsUIGeneral();

        info._go    = goEquip;

        Transform goVip        = NkUtil.GetChildNoRecursive( goEquip.transform, "VIP" );

        if (null != goVip)
        {
            info._vip._go = goVip.gameObject;

            Transform goVipIng = NkUtil.GetChildNoRecursive(goVip, "ing");

            if( null != goVipIng )
            {
                info._vip._goIng = goVipIng.gameObject;
            }

            Transform transCategory = NkUtil.GetChildNoRecursive(goVip, "Category");

            if (null != transCategory)
            {
                BindControl(transCategory, ref info._vip._spriteCastle, "Sprite_Castle");
                BindControl(transCategory, ref info._vip._spritePvP, "Sprite_PVP");
            }

            Transform transContentsFrame = NkUtil.GetChildNoRecursive(goVip, "Sprite_ContentsFrame");

            if (null != transContentsFrame)
                BindControl(transContentsFrame, ref info._vip._spriteContents, "Sprite_Contents");

            BindControl(goVip, ref info._vip._labelContentsTitle, "Label_ContentsTitle");
            BindControl(goVip, ref info._vip._labelContentsTitleShadow, "Label_ContentsTitle2");
            BindControl(goVip, ref info._vip._labelContentsInfo, "Label_ContentsInfo");
            
            Transform transVip = NkUtil.GetChildNoRecursive(goVip, "VIPexp");

            if(null != transVip)
            {
                BindControl(transVip, ref info._vip._labelVip, "Label_VIPText");
                BindControl(transVip, ref info._vip._sliderVipExp, "VipXpBar");
            }           

            BindControl(goVip, ref info._vip._buttonInfo, "Button_Join");
            // Each panel's Join button gets its own handler; the value read on click is assigned
            // later, in UpdateCondition.
            BindEvent(info._vip._buttonInfo, OnClickVipEventInfo);

        }

        Transform goRanking = NkUtil.GetChildNoRecursive(goEquip.transform, "WeeklyRanking");

        if (null != goRanking)
        {
            info._ranking._go = goRanking.gameObject;

            Transform goRankingIng = NkUtil.GetChildNoRecursive(goRanking, "ing");

            if (null != goRankingIng)
            {
                info._ranking._goIng = goRankingIng.gameObject;
            }

            Transform transCategory = NkUtil.GetChildNoRecursive(goRanking, "Category");

            if (null != transCategory)
            {
                BindControl(transCategory, ref info._ranking._spriteCastle, "Sprite_Castle");
                BindControl(transCategory, ref info._ranking._spritePvP, "Sprite_PVP");
            }

            Transform transContentsFrame = NkUtil.GetChildNoRecursive(goRanking, "Sprite_ContentsFrame");

            if (null != transContentsFrame)
                BindControl(transContentsFrame, ref info._ranking._spriteContents, "Sprite_Contents");

            BindControl(goRanking, ref info._ranking._labelContentsTitle, "Label_ContentsTitle");
            BindControl(goRanking, ref info._ranking._labelContentsTitleShadow, "Label_ContentsTitle2");
            BindControl(goRanking, ref info._ranking._labelContentsSubTitle, "Label_ContentsSubTitle");
            BindControl(goRanking, ref info._ranking._labelContentsSubTitleShadow, "Label_ContentsSubTitle2");
            BindControl(goRanking, ref info._ranking._labelContentsInfo, "Label_ContentsInfo");

            Transform trans_RankingInfo = NkUtil.GetChildNoRecursive(goRanking, "RankingInfo");

            if(null != trans_RankingInfo)
            {
                BindControl(trans_RankingInfo, ref info._ranking._labelMyScroe, "Label_MyScoreNum");
                BindControl(trans_RankingInfo, ref info._ranking._labelDayRanking, "Label_DayRankingNum");
                BindControl(trans_RankingInfo, ref info._ranking._labelTotalRanking, "Label_TotalRankingNum");

                BindControl(trans_RankingInfo, ref info._ranking._TransMyScroe_Title, "Label_MyScore");
                BindControl(trans_RankingInfo, ref info._ranking._TransDayRanking_Title, "Label_DayRanking");
                BindControl(trans_RankingInfo, ref info._ranking._TransTotalRanking_Title, "Label_TotalRanking");

                BindControl(trans_RankingInfo, ref info._ranking._TransWaitNotice, "WaitNotice");
            }

            Transform trans_Time = NkUtil.GetChildNoRecursive(goRanking, "Time");

            if (null != trans_Time)
            {
                BindControl(trans_Time, ref info._ranking._labelTimeNum, "Label_TimeNum");
            }

            BindControl(goRanking, ref info._ranking._buttonInfo, "Button_Join");
            BindEvent(info._ranking._buttonInfo, OnClickRankingEventInfo);
        }

        Transform goGeneral = NkUtil.GetChildNoRecursive(goEquip.transform, "General");

        if (null != goGeneral)
        {
            info._general._go = goGeneral.gameObject;

            Transform goGeneralIng = NkUtil.GetChildNoRecursive(goGeneral, "ing");

            if (null != goGeneralIng)
            {
                info._general._goIng = goGeneralIng.gameObject;
            }

            Transform transCategory = NkUtil.GetChildNoRecursive(goGeneral, "Category");

            if (null != transCategory)
            {
                BindControl(transCategory, ref info._general._spriteCastle, "Sprite_Castle");
                BindControl(transCategory, ref info._general._spritePvP, "Sprite_PVP");
            }

            Transform transContentsFrame = NkUtil.GetChildNoRecursive(goGeneral, "Sprite_ContentsFrame");

            if (null != transContentsFrame)
                BindControl(transContentsFrame, ref info._general._spriteContents, "Sprite_Contents");

            BindControl(goGeneral, ref info._general._labelContentsTitle, "Label_ContentsTitle");
            BindControl(goGeneral, ref info._general._labelContentsTitleShadow, "Label_ContentsTitle2");
            BindControl(goGeneral, ref info._general._labelContentsInfo, "Label_ContentsInfo");

            Transform trans_Time = NkUtil.GetChildNoRecursive(goGeneral, "Time");

            if (null != trans_Time)
            {
                BindControl(trans_Time, ref info._general._labelTimeNum, "Label_TimeNum");
            }
            
            BindControl(goGeneral, ref info._general._buttonInfo, "Button_Join");
            BindEvent(info._general._buttonInfo, OnClickTimeEventInfo);
        }

        // Added last, so a row is cached only after all of its binding has finished.
        _listContents.Add(index, info);
    }

    /// <summary>
    /// Orders by sort ascending, then by param ascending. For example, (sort 1, param 7) comes
    /// before (sort 2, param 0), and (sort 1, param 5) comes before (sort 1, param 7). Equal pairs
    /// compare as 0, and List.Sort does not keep their original order.
    /// </summary>
    int SortByOrder(OrderInfo info1, OrderInfo info2)
    {
        if (info1.sort < info2.sort)
            return -1;
        else if (info1.sort == info2.sort)
        {
            if (info1.param < info2.param)
                return -1;
            else if (info1.param > info2.param)
                return 1;

            return 0;
        }

        return 1;
    }

    #endregion

    #region Data

    /// <summary>
    /// Rebuilds the list: the VIP entry when the table has a "vip" row, the ranking entry only when
    /// its content limit row has PARAM_1 equal to 1, and each server event whose code has a table
    /// row. Then sorts and redraws.
    /// </summary>
    public void SetData()
    {
        _eventInfo.Clear();

        // VIP 이벤트.
        NrEventInfo vip = NrTSingleton<TableEventInfo>.Instance.Get( "vip" );

        if (null != vip)
        {
            OrderInfo info  = new OrderInfo();

            info.eventIdx   = (int)eEvent_Type.VIP;
            info.eventCode  = vip.EventCode;
            info.param      = vip.Param;
            info.sort       = vip.Sort;

            _eventInfo.Add(info);
        }

        // 랭킹 이벤트 추가.
        NrEventInfo rankingevent = NrTSingleton<TableEventInfo>.Instance.Get( "rankingevent" );
        NrContentlimit content = NrTSingleton<TableContentlimit>.Instance.Get("rankingevent");
        
        if (null != rankingevent && null != content && 1 == content.PARAM_1 )
        {
            OrderInfo info  = new OrderInfo();

            info.eventIdx   = (int)eEvent_Type.RANKING;
            info.eventCode  = rankingevent.EventCode;
            info.param      = rankingevent.Param;
            info.sort       = rankingevent.Sort;

            _eventInfo.Add(info);
        }

        // 서버에서 받은 이벤트.
        var list = NrTSingleton<EventInfoManager>.Instance.GetList();
        foreach( var it in list )
        {
            if( null == it )
                continue;

            // Server event codes are converted with TKString.NEWString before lookup. Entries
            // without a table row are dropped, so every list entry has table values for sort and
            // param.
            string code = TKString.NEWString( it.EventCode );
            NrEventInfo info = NrTSingleton<TableEventInfo>.Instance.Get(code);

            if (null == code || null == info)
                continue;
            
            OrderInfo order = new OrderInfo();

            order.eventIdx = it.EventIdx;
            order.eventCode = code;
            order.param = info.Param;
            order.sort = info.Sort;

            _eventInfo.Add(order);
        }

        // 정렬.
        _eventInfo.Sort(SortByOrder);

        // The redraw is subject to the one-second throttle in UpdateCondition, so a call within a
        // second of the last pass leaves the rows unchanged until a later Update.
        UpdateCondition();
    }    

    /// <summary>
    /// Fills the general panel from the table row for the server event's code, with title and
    /// explanation text from NTextManager defaulting to an empty string. Shows the ing marker when
    /// IsEventTime returns true.
    /// </summary>
    void UpdateConditionTimeEvent( ContentsUI uiInfo, PROTOCOL.COMMON.EVENT_INFO eventInfo )
    {
        bool ing = true;

        if( null == uiInfo || null == eventInfo)
            return;

        string code = TKString.NEWString( eventInfo.EventCode );
        NrEventInfo info = NrTSingleton<TableEventInfo>.Instance.Get( code );

        if( null != info )
        {
            uiInfo._general._spriteContents.spriteName  = info.EventImage;

            string title, info2;
            title = ValtaNix.NTextManager.Instance.GetText(info.TitleLangType, info.TitleLangIdx, string.Empty);
            info2 = ValtaNix.NTextManager.Instance.GetText( info.ExplainLangType , info.ExplainLangIdx, string.Empty);

            uiInfo._general._labelContentsTitle.text        = title;
            uiInfo._general._labelContentsTitleShadow.text  = title;
            uiInfo._general._labelContentsInfo.text         = info2;
        }

        bool isEventTime = NrTSingleton<EventInfoManager>.Instance.IsEventTime( eventInfo );
        uiInfo._general._goIng.SetActive( ing == isEventTime );
    }
    /// <summary>
    /// Lays out the rows. Ticks / 10000 converts to milliseconds, so the pass runs only once at
    /// least 1000 ms have passed since lastUpdated; for example, a call 600 ms after the last pass
    /// returns at once.
    /// </summary>
    void UpdateCondition()
    {
        long now = DateTime.Now.Ticks / 10000;
        long updated = lastUpdated.Ticks / 10000;

        if (now < updated + 1000)
            return;

        lastUpdated = DateTime.Now;

        long todayDueDate = PublicMethod.GetDueDay(0);
        int index = 0;

        // index counts only the entries that are shown, so skipped entries leave no gap: if the
        // second of three entries is skipped, the third goes into row 1.
        foreach (var it in _eventInfo)
        {
            PROTOCOL.COMMON.EVENT_INFO eventInfo = null;

            // Positive indexes are server events that must still exist in EventInfoManager. VIP
            // and RANKING skip this lookup and keep eventInfo null.
            if (0 < it.eventIdx)
            {
                eventInfo = NrTSingleton<EventInfoManager>.Instance.Get(it.eventIdx);

                if (null == eventInfo)
                    continue;
            }

            NrEventInfo info = NrTSingleton<TableEventInfo>.Instance.Get(it.eventCode);
            
            if (null == info)
                continue;

            // Table-only entries use the IsShow flag. For server events the flag is replaced by
            // the end-time check, so the event stays listed while the GetDueDay(0) value is at or
            // before EndTime.
            bool isShow = (1 == info.IsShow) ? true : false;

            if (null != eventInfo)
            {
                isShow = (todayDueDate <= eventInfo.EndTime) ? true : false;
            }
            
            if(false == isShow)
                continue;

            ContentsUI uiInfo = GetContents(index);

            if (null == uiInfo)
                continue ;
            
            uiInfo._go.SetActive(true);

            // Mode 1 shows the castle icon and mode 2 the PvP icon, on the general panel only.
            // Mode 0 hides both icons on all three panels, and any other value leaves the icons as
            // they were.
            if( 1 == info.Mode )
            {
                uiInfo._general._spriteCastle.gameObject.SetActive(true);
                uiInfo._general._spritePvP.gameObject.SetActive(false);
            }
            if (2 == info.Mode)
            {
                uiInfo._general._spriteCastle.gameObject.SetActive(false);
                uiInfo._general._spritePvP.gameObject.SetActive(true);
            }
            if (0 == info.Mode )
            {
                uiInfo._vip._spriteCastle.gameObject.SetActive(false);
                uiInfo._vip._spritePvP.gameObject.SetActive(false);

                uiInfo._ranking._spriteCastle.gameObject.SetActive(false);
                uiInfo._ranking._spritePvP.gameObject.SetActive(false);

                uiInfo._general._spriteCastle.gameObject.SetActive(false);
                uiInfo._general._spritePvP.gameObject.SetActive(false);
            }

            // 시간 이벤트 - VIP, PVP, 캐슬 등.
            if (null != eventInfo)
            {
                // Server events show only the general panel.
                uiInfo._vip._go.SetActive(false);

                uiInfo._ranking._go.SetActive(false);

                uiInfo._general._go.SetActive(true);

                DateTime s = PublicMethod.GetDueDate(eventInfo.StartTime);
                DateTime e = PublicMethod.GetDueDate(eventInfo.EndTime);
                // Zero-padded start and end times; for example, a start at 9:05 and an end at
                // 18:30 give "09:05 ~ 18:30".
                string   t = string.Format("{0:D2}:{1:D2} ~ {2:D2}:{3:D2}", s.Hour, s.Minute, e.Hour, e.Minute);

                uiInfo._general._labelTimeNum.text          = t;

                // Read back by OnClickTimeEventInfo as a long.
                uiInfo._general._buttonInfo.data            = eventInfo.EventIdx;

                UpdateConditionTimeEvent(uiInfo, eventInfo);
            }

            // VIP 이벤트.
            if ((int)eEvent_Type.VIP == it.eventIdx)
            {
                uiInfo._vip._go.SetActive(true);

                uiInfo._ranking._go.SetActive(false);

                uiInfo._general._go.SetActive(false);

                uiInfo._vip._buttonInfo.data                = it.eventIdx;

                UpdateConditionVipEvent(uiInfo);
            }

            // 랭킹 이벤트.
            if ((int)eEvent_Type.RANKING == it.eventIdx)
            {
                // The ranking row's button data is -2, and OnClickRankingEventInfo opens the
                // detail form whatever that value is.
                uiInfo._vip._go.SetActive(false);

                uiInfo._ranking._go.SetActive(true);

                uiInfo._general._go.SetActive(false);

                uiInfo._ranking._buttonInfo.data            = it.eventIdx;

                UpdateConditionRankingEvent(uiInfo);
            }

            index++;
        }

        // Rows from an earlier, longer list are hidden rather than destroyed; for example, with 5
        // cached rows and 3 shown, rows 3 and 4 are switched off. Because keys are contiguous,
        // GetContents only returns existing rows here.
        for (int i = index; i < _listContents.Count; ++i)
        {
            ContentsUI uiInfo = GetContents(i);

            if (null == uiInfo)
                continue;

            uiInfo._go.SetActive(false);
        }

        // Re-lays out the grid after rows were shown or hidden.
        _grid.Reposition();
    }

    /// <summary>
    /// Opens the detail form for the clicked server event. The button data has to hold a boxed long
    /// for the cast, and zero or negative values open nothing.
    /// </summary>
    private void OnClickTimeEventInfo()
    {
        if (null == ((UIButtonEx)UIButton.current).data)
            return;

        Int64 eventIdx = (long)((UIButtonEx)UIButton.current).data;

        if (0 < eventIdx)
        {
            EventDetailDlg dlg = UIFormManager.Instance.OpenUIForm<EventDetailDlg>("Events_Detail", TsLoadRequest.LoadType.None, "UI Root (2D)");

            if (null != dlg)
            {
                dlg.SetData(eventIdx);
            }
        }
    }
    #endregion
    #region VIP 이벤트 - UpdateCondition
    /// <summary>
    /// Fills the VIP panel: image and text from the "vip" table row, then the level label and
    /// progress toward the next level. Negative experience counts as 0. When the next level has no
    /// row, maxexp stays 0 and the bar shows full; 250 of 1000 needed gives 0.25. The ing marker
    /// shows for any level above 0.
    /// </summary>
    void UpdateConditionVipEvent( ContentsUI uiInfo )
    {
        if (null == uiInfo)
            return;

        NrEventInfo vip = NrTSingleton<TableEventInfo>.Instance.Get("vip");

        if (null != vip)
        {
            uiInfo._vip._spriteContents.spriteName      = vip.EventImage;
            string title, info;
            title = ValtaNix.NTextManager.Instance.GetText(vip.TitleLangType, vip.TitleLangIdx, string.Empty);
            info = ValtaNix.NTextManager.Instance.GetText(vip.ExplainLangType, vip.ExplainLangIdx, string.Empty);

            uiInfo._vip._labelContentsTitle.text        = title;
            uiInfo._vip._labelContentsTitleShadow.text  = title;
            uiInfo._vip._labelContentsInfo.text         = info;
        }

        int vlv = NrTSingleton<CUser>.Instance.GetVipLevel();
        int vexp = NrTSingleton<CUser>.Instance.VipExp;

        if (vexp < 0)
            vexp = 0;

        int maxexp = 0;

        NrVipExp v = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(vlv + 1);

        if (null != v) maxexp = v.NEED_EXP;

        // N0 adds group separators, so level 3 gives "VIP Lv.3".
        uiInfo._vip._labelVip.text                  = string.Format("VIP Lv.{0:N0}", vlv);
        uiInfo._vip._sliderVipExp.value             = (0 == maxexp) ? 1.0f : (float)vexp / (float)maxexp;

        uiInfo._vip._goIng.SetActive(0 < vlv);
    }
    void OnClickVipEventInfo()
    {
        if (null == ((UIButtonEx)UIButton.current).data)
            return;
    }
    #endregion
    
    #region localz : 이벤트 - UpdateCondition
    /// <summary>
    /// Fills the ranking panel only when both the "rankingevent" row and the row for the current
    /// daily type exist; otherwise the panel keeps its earlier contents. The title comes from the
    /// first row, the image, subtitle and explanation from the second, and the score and ranks from
    /// RankingEventManager.
    /// </summary>
    void UpdateConditionRankingEvent( ContentsUI uiInfo )
    {
        if (null == uiInfo)
            return;

        NrEventInfo vip = NrTSingleton<TableEventInfo>.Instance.Get("rankingevent");
        NrRankingEventInfo rankingevent = NrTSingleton<TableRankingEventInfo>.Instance.Get(MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType() );

        if (null != vip && null != rankingevent)
        {
            uiInfo._ranking._spriteContents.spriteName      = rankingevent.IMG_NAME;

            string title, subTitle, info;

            title = ValtaNix.NTextManager.Instance.GetText(vip.TitleLangType, vip.TitleLangIdx, string.Empty);
            subTitle = ValtaNix.NTextManager.Instance.GetText(rankingevent.TITLE_LANG_TYPE, rankingevent.TITLE_LANG_IDX);
            info = ValtaNix.NTextManager.Instance.GetText(rankingevent.EXPLAIN_LANG_TYPE, rankingevent.EXPLAIN_LANG_IDX);

            uiInfo._ranking._labelContentsTitle.text        = title;
            uiInfo._ranking._labelContentsTitleShadow.text  = title;
            uiInfo._ranking._labelContentsSubTitle.text     = string.Format("- {0}", subTitle);
            uiInfo._ranking._labelContentsSubTitleShadow.text = string.Format("- {0}", subTitle);
            uiInfo._ranking._labelContentsInfo.text = info;

            // "n0" adds group separators and drops decimals; for example, 12345 shows as 12,345
            // under a culture that groups with commas.
            uiInfo._ranking._labelMyScroe.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyScore().ToString("n0");
            uiInfo._ranking._labelDayRanking.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyRanking().ToString("n0");
            uiInfo._ranking._labelTotalRanking.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetWeekRanking().ToString("n0");
            uiInfo._ranking._goIng.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());

            // While IsIng returns true, the score and rank labels and their titles show and the
            // wait notice hides; otherwise it is the reverse.
            uiInfo._ranking._labelMyScroe.gameObject.SetActive( MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng() );
            uiInfo._ranking._labelDayRanking.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._labelTotalRanking.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());

            uiInfo._ranking._TransMyScroe_Title.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._TransDayRanking_Title.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._TransTotalRanking_Title.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());

            uiInfo._ranking._TransWaitNotice.gameObject.SetActive(false == MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());


            PROTOCOL.COMMON.RANKING_EVENT_DATA_INFO dailyInfo = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyDataInfo();

            if (null != dailyInfo)
            {
                DateTime s = PublicMethod.GetDueDate(dailyInfo.i64StartTime);
                DateTime e = PublicMethod.GetDueDate(dailyInfo.i64EndTime);

                // Day values of 0 become 7, so each day number is 1 to 7, and the text index 1913
                // + day falls between 1914 and 1920.
                int nStartDay = 0;
                int nEndDay = 0; 

                if (0 == dailyInfo.i32StartDay) // 일요일이 0일로 준다.
                {
                    nStartDay = 7;
                }
                else
                {
                    nStartDay = dailyInfo.i32StartDay;
                }

                if (0 == dailyInfo.i32EndDay) // 일요일이 0일로 준다.
                {
                    nEndDay = 7;
                }
                else
                {
                    nEndDay = dailyInfo.i32EndDay;
                }

                
                string startDay = ValtaNix.NTextManager.Instance.GetText("Interface", 1913 + nStartDay );
                string endDay = ValtaNix.NTextManager.Instance.GetText("Interface", 1913 + nEndDay );

                if ( MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng() )
                {
                    // Hours are not zero-padded here; for example, a start at 9:05 and an end at
                    // 18:00 give "(start day) 9:05 ~ (end day) 18:00".
                    uiInfo._ranking._labelTimeNum.text = string.Format("({0}) {1}:{2:D2} ~ ({3}) {4}:{5:D2}", startDay, s.Hour, s.Minute, endDay, e.Hour, e.Minute);
                }
            }

            // When not running, the label shows GetRemainTime instead. When running but no daily
            // data exists, the label keeps its previous text.
            if ( false == MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng() )
            {
                // 이벤트 시간이 아니라면 남은 시간을 표시해주자
                uiInfo._ranking._labelTimeNum.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetRemainTime();
            }
        }
    }
    /// <summary>
    /// Opens the ranking detail form; the button data is only checked for null.
    /// </summary>
    void OnClickRankingEventInfo()
    {
        if (null == ((UIButtonEx)UIButton.current).data)
            return;

        UIFormManager.Instance.OpenUIForm<RankingEventDetailDlg>(RankingEventDetailDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)" );
    }
    #endregion
}
