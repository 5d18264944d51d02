/*
 * Drives a two-tab mailbox dialog, for received mail and mail history, that asks the game server
 * for pages of mail and fills a scrolling grid with the replies. SetControl binds the widgets and
 * routes button and toggle events by method name to a MonoBehaviour found on the "UIEventMail"
 * object. OpenInitialize empties the grid and hooks its limit callback to SetNextPage. SetMailUI
 * clears the grid and sends a page-1 request for the active tab. The reply lists are passed to
 * SetMailBoxList or SetMailBoxHistoryList, which append rows, record the first and last mail IDs
 * and compute the page count that SetNextPage and SetPrevPage then use.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;

public class MailBoxDlg : UIForm
{
    #region UI 배열정보

    /// <summary>
    /// Holds widget references for one grid row; the first group serves history rows and the second
    /// serves received-mail rows.
    /// </summary>
    public class ContentUI
    {
        public UnityEngine.GameObject _go;
        public UIButtonEx _buttonHistoryMail;
        public UILabel _labelHitoryMailTitle;
        public UILabel _labelHistorMailReceiveTime;
		public UnityEngine.GameObject _goHistoryMailFromGM;	// GM자동발송 정보 표시
        public UIButtonEx _buttonHistoryMailReceiveItem;
        public UISprite _spriteHistoryMailReceiveItem;
        public UILabel _labelHistoryMailReceiveNum;
		
        public UIButtonEx _buttonReceiveMail;
        /// <summary>
        /// Received-mail row fields; the existing note says the item button applies only when the
        /// mail carries an item.
        /// </summary>
        public UIButtonEx _buttonReceiveItem;   // 아이템이있을때만
        public UISprite _spriteReceiveItem;
        public UILabel _labelReceiveMailNum;
        public UILabel _labelMailItemTitle;
        public UILabel _labelMailItemRestTime;
        public UILabel _labelMailItemSentTime;
		public UnityEngine.GameObject _goMailItemFromGM;	// GM자동발송 정보 표시
	}

    #endregion

    private const string UI_NAME = "Mail_New";
    private const string UI_CONTENT = "MailListContent_New";

    /// <summary>
    /// The grid lives under this scroll view; its content template is the UI_CONTENT child.
    /// </summary>
    private UIScrollViewEx _scrollView;
    private ScrollGrid.CustomGrid _grid;
    UnityEngine.GameObject Grid_Root;

    UIButton _buttonClose;

    private UIToggle _toggleReceive;
    private UIToggle _toggleHistory;

    private UISprite _spriteReceiveNumber;
    private UILabel _labelReceiveNumber;
    private UISprite _spriteHistoryNumber;
    private UILabel _labelHistoryNumber;

    /// <summary>
    /// Owner of the methods named in the EventDelegate strings (OnClickClose, OnCheckReceiveMail,
    /// OnCheckMailHistory); it must be assigned before those delegates are built.
    /// </summary>
    private MonoBehaviour _component;

    /// <summary>
    /// Mail IDs of the first and last entries of the most recent reply for each tab, sent back with
    /// later page requests.
    /// </summary>
    private long _receiveMailFirstMailID = 0;
    private long _receiveMailLastMailID = 0;
    private long _historyMailFirstMailID = 0;
    private long _historyMailLastMailID = 0;


    /// <summary>
    /// Current and maximum pages per tab, counted from 1; the maximum never drops below 1.
    /// </summary>
    private int _receiveMailPageNum = 1;
    private int _receiveMailMaxPageNum = 1;
    private int _historyMailPageNum = 1;
    private int _historyMailMaxPageNum = 1;

    /// <summary>
    /// Page size for every list request, and the divisor for the history page count.
    /// </summary>
    private const int MAX_MAIL_ITEM = 10;

    private UILabel _labelNomail;

    /// <summary>
    /// Stays false until the first Open finishes, so the first Open sends no list request.
    /// </summary>
    private bool _isFirstOpenCheck = false;

    public override void BindUIControls()
    {

    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {

    }

    public override void SetControl()
    {
        // The binding order matters: _component is read by SetWinControl and SetToggleControl, so
        // it has to be found first.
        GameObject eventMail = GameObject.Find("UIEventMail");
        _component = eventMail.GetComponent<MonoBehaviour>();

        SetScrollViewControl();
        SetWinControl();
        SetToggleControl();
        
        BindControl(UIObject.transform, ref _labelNomail, "Nomail");
    }

    private void SetScrollViewControl()
    {
        BindControl(UIObject.transform, ref _scrollView, "01_03.MailListDragPanel");
        BindControl(_scrollView.transform, ref _grid, "MailListgrid");
        // The content template under the grid also receives a CGF_MailBoxDlg component; that type
        // supplies the tMailBoxInfo rows built below.
        Grid_Root = _grid.transform.FindChild(UI_CONTENT).gameObject;
        Grid_Root.AddComponent<CGF_MailBoxDlg>();
    }

    private void SetWinControl()
    {
        Transform transformWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        BindControl(transformWin, ref _buttonClose, "Button_Close");
        // NGUI EventDelegate resolves the handler by name on _component at call time, not on this
        // class.
        _buttonClose.onClick.Add(new EventDelegate(_component, "OnClickClose"));
    }

    private void SetToggleControl()
    {
        Transform transformCheckBox = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
        BindControl(transformCheckBox, ref _toggleReceive, "01.Checkbox_receive");
        BindControl(_toggleReceive.transform, ref _spriteReceiveNumber, "Background_number");
        BindControl(_toggleReceive.transform, ref _labelReceiveNumber, "Label_number");

        BindControl(transformCheckBox, ref _toggleHistory, "03.Checkbox_history");
        BindControl(_toggleHistory.transform, ref _spriteHistoryNumber, "Background_number");
        BindControl(_toggleHistory.transform, ref _labelHistoryNumber, "Label_number");

        // The history tab's count badge starts hidden; only the received tab's badge is filled in.
        _spriteHistoryNumber.gameObject.SetActive(false);
        _labelHistoryNumber.gameObject.SetActive(false);

        _toggleReceive.onChange.Add(new EventDelegate(_component, "OnCheckReceiveMail"));
        _toggleHistory.onChange.Add(new EventDelegate(_component, "OnCheckMailHistory"));
    }

    public override void Update()
    {

    }

    public override void Open()
    {
        base.Open();
        // Reopening refreshes the active tab, while the first Open only marks the dialog as
        // opened.
        if (_isFirstOpenCheck == true)
            SetMailUI();

        _isFirstOpenCheck = true;
    }

    public override void OpenInitialize()
    {
        base.OpenInitialize();

        // Starts the grid with no data, with Grid_Root as its row template.
        _grid.Init(new List<object>(), Grid_Root);

        // When the grid reports its limit, SetNextPage fetches the following page; the other
        // callback slot is left null.
        _grid.SetLimitOverCallback(null, SetNextPage);

        // Hides the two button templates inside the row template.
        Transform transformBtnhistoryMail = Grid_Root.transform.FindChild("btnHistoryMail");
        transformBtnhistoryMail.gameObject.SetActive(false);

        Transform transformBtnReceiveMail = Grid_Root.transform.FindChild("btnReceiveMail");
        transformBtnReceiveMail.gameObject.SetActive(false);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public void SetMailUI()
    {
        if (_toggleReceive.value == true)
        {
            SetReceiveMailUI();
        }
        else if (_toggleHistory.value == true)
        {
            SetHistoryMailUI();
        }
    }

    public void SetReceiveMailUI()
    {
        // Removes every row so the page-1 reply starts from an empty list, because the reply
        // handler appends at the end.
        _grid.RemoveRange(0, _grid._dataManager._TotalDataCount);

        GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
        req.Page = 1;
        req.PageSize = MAX_MAIL_ITEM;
        req.MailType_Begin = (int)eMAILBOX.MB_NONE;
        req.MailType_End = (int)eMAILBOX.MB_USER_TEXT_TO_USER_AND_ITEM;
        // Zero IDs and NextRequest 0 ask for the first page with no earlier position to continue
        // from.
        req.FirstMailID = 0;
        req.LastMailID = 0;
        req.NextRequest = 0;
        req.Type = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req);

        // The page counter resets together with the request, so later next or previous steps count
        // from page 1.
        _receiveMailPageNum = 1;
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
    }

    public void SetHistoryMailUI()
    {
        _grid.RemoveRange(0, _grid._dataManager._TotalDataCount);

        GS_MAILBOX_HISTORY_LIST_GET_REQ req = new GS_MAILBOX_HISTORY_LIST_GET_REQ();
        req.Page = 1;
        req.PageSize = MAX_MAIL_ITEM;
        req.MailType_Begin = (int)eMAILBOX.MB_NONE;
        req.MailType_End = (int)eMAILBOX.MB_USER_TEXT_TO_USER_AND_ITEM;
        req.FirstMailID = 0;
        req.LastMailID = 0;
        req.NextRequest = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_HISTORY_LIST_GET_REQ, req);

        _historyMailPageNum = 1;
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
    }

    /// <summary>
    /// 메일함 리스트 설정
    /// </summary>
    /// <param name="totalMailNum"></param>
    /// <param name="mailboxInfoList"></param>
    public void SetMailBoxList(int totalMailNum, Dictionary<long, MAILBOX_INFO> mailboxInfoList)
    {
        List<object> objArray = new List<object>();


        int index = 0;
        // Each reply entry becomes a tMailBoxInfo marked MT_RECEIVE, with the history slot left
        // null.
        foreach (MAILBOX_INFO info in mailboxInfoList.Values)
        {
            CGF_MailBoxDlg.tMailBoxInfo mailBoxInfo = new CGF_MailBoxDlg.tMailBoxInfo();
            mailBoxInfo.eType = CGF_MailBoxDlg.eMailType.MT_RECEIVE;
            mailBoxInfo.tMailBoxHistroyInfo = null; // 같은 구조체를 이용하기에 받기함에선 필요없다.
            mailBoxInfo.tMailBoxReceiveInfo = info;
            objArray.Add(mailBoxInfo);

            // The entry at position 0 sets the first ID, and the entry at position Count-1 sets
            // the last ID.
            if (index == 0)
            {
                _receiveMailFirstMailID = info.MailID;
            }
            else if (index == mailboxInfoList.Count - 1)
            {
                _receiveMailLastMailID = info.MailID;
            }
            index++;
        }

        // Appends after the rows already in the grid, so successive pages accumulate in one list.
        _grid.InsertRange(_grid._dataManager._TotalDataCount, objArray);

        // 받은 메일이 있다면
        if (totalMailNum > 0)
        {
            

            // The float division uses the literal 10, the same value as MAX_MAIL_ITEM. For
            // example, 23 mails give 2.3, floored to 2, and the remainder 3 adds a page, giving 3;
            // 20 mails give exactly 2.
            float maxPage = totalMailNum / 10.0f;

            float fractpart = Mathf.Floor(maxPage);

            _receiveMailMaxPageNum = ((totalMailNum % MAX_MAIL_ITEM) > 0) ? (int)fractpart + 1 : (int)fractpart;

            if (_receiveMailMaxPageNum < 1)
                _receiveMailMaxPageNum = 1;

            // N0 adds thousand separators to the total, and the trailing "[-]" is NGUI's tag that
            // closes a color span.
            _labelReceiveNumber.text = string.Format("{0:N0}[-]", totalMailNum);
        }
        else
        {
            // With no mail, the count badge's label and sprite are both hidden.
            _labelReceiveNumber.gameObject.SetActive(false);
            _spriteReceiveNumber.gameObject.SetActive(false);
        }

        // The "no mail" label appears only when the server total is zero and the reply carried no
        // entries.
        _labelNomail.gameObject.SetActive(totalMailNum == 0 && index == 0);
    }

    /// <summary>
    /// 메일함 내역 리스트 설정
    /// </summary>
    /// <param name="totalHistoryMailNum"></param>
    /// <param name="mailboxHistoryList"></param>
    public void SetMailBoxHistoryList(int totalHistoryMailNum, Dictionary<long, MAILBOX_HISTORY_INFO> mailboxHistoryList)
    {
        List<object> objArray = new List<object>();

        int index = 0;
        foreach (MAILBOX_HISTORY_INFO info in mailboxHistoryList.Values)
        {
            // History entries are wrapped the same way but marked MT_HISTORY, with the received
            // slot left null.
            CGF_MailBoxDlg.tMailBoxInfo mailBoxInfo = new CGF_MailBoxDlg.tMailBoxInfo();
            mailBoxInfo.eType = CGF_MailBoxDlg.eMailType.MT_HISTORY;
            mailBoxInfo.tMailBoxHistroyInfo = info; 
            mailBoxInfo.tMailBoxReceiveInfo = null; // 같은 구조체를 이용하기에 보관함에선 필요없다.
            objArray.Add(mailBoxInfo);

            if (index == 0)
            {
                _historyMailFirstMailID = info.MailID;
            }
            else if (index == mailboxHistoryList.Count - 1)
            {
                _historyMailLastMailID = info.MailID;
            }
            index++;
        }

        _grid.InsertRange(_grid._dataManager._TotalDataCount, objArray);
        // The history tab always hides the "no mail" label, even when its list is empty.
        _labelNomail.gameObject.SetActive(false);

        // 받은 내역이 있다면
        if (totalHistoryMailNum > 0)
        {
            // Integer form of the same ceiling: 23 items give 23/10 = 2, plus 1 for the remainder
            // 3, giving 3 pages.
            _historyMailMaxPageNum = ((totalHistoryMailNum % MAX_MAIL_ITEM) > 0) ? (totalHistoryMailNum / MAX_MAIL_ITEM) + 1 : (totalHistoryMailNum / MAX_MAIL_ITEM);

            if (_historyMailMaxPageNum < 1)
                _historyMailMaxPageNum = 1;
        }
    }

    #region 버튼 이벤트 처리
    /// <summary>
    /// 선택한 메일 - 쪽지박스
    /// </summary>
    /// <param name="mailID"></param>
    public void SelectMail(long mailID)
    {
        // Asks the server for one received mail by its ID; SetMailBoxContent has the matching
        // reply type.
        GS_MAILBOX_GET_REQ req = new GS_MAILBOX_GET_REQ();
        req.MailID = mailID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_GET_REQ, req);
    }

    /// <summary>
    /// 선택한 메일 - 쪽지박스
    /// </summary>
    /// <param name="ack"></param>
    public void SetMailBoxContent(GS_MAILBOX_GET_ACK ack)
    {
    }

    /// <summary>
    /// 선택한 메일 - 보관함
    /// </summary>
    /// <param name="mailID"></param>
    public void SelectHistoryMail(long mailID)
    {
        // Same request for a history mail, matched by SetMailBoxHistoryContent.
        GS_MAILBOX_HISTORY_GET_REQ req = new GS_MAILBOX_HISTORY_GET_REQ();
        req.MailID = mailID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_HISTORY_GET_REQ, req);
    }

    /// <summary>
    /// 선택한 메일 - 보관함
    /// </summary>
    /// <param name="ack"></param>
    public void SetMailBoxHistoryContent(GS_MAILBOX_HISTORY_GET_ACK ack)
    {
    }

    /// <summary>
    /// 이전 페이지 이벤트 처리
    /// </summary>
    public void SetPrevPage()
    {
        if (_toggleReceive.value == true)
        {
           // The counter moves before the request is built, so the request carries the new page
           // number.
           _receiveMailPageNum--;

            // Below page 1 the counter is restored and the method returns without a request or a
            // spinner.
            if (_receiveMailPageNum < 1)
            {
                _receiveMailPageNum = 1;
                return;
            }

            GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
            req.Page = _receiveMailPageNum;
            req.PageSize = MAX_MAIL_ITEM;
            req.MailType_Begin = (int)eMAILBOX.MB_NONE;
            req.MailType_End = (int)eMAILBOX.MB_USER_TEXT_TO_USER_AND_ITEM;
            // Sends the boundary IDs from the last reply with NextRequest 0, the value this dialog
            // uses for a backward step.
            req.FirstMailID = _receiveMailFirstMailID;
            req.LastMailID = _receiveMailLastMailID;
            req.NextRequest = 0;
            req.Type = 0;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req);
        }

        // Each toggle is checked on its own; if both were on, one call would step both tabs.
        if (_toggleHistory.value == true)
        {

            _historyMailPageNum--;

            if (_historyMailPageNum < 1)
            {
                _historyMailPageNum = 1;
                return;
            }

            GS_MAILBOX_HISTORY_LIST_GET_REQ req = new GS_MAILBOX_HISTORY_LIST_GET_REQ();
            req.Page = _historyMailPageNum;
            req.PageSize = MAX_MAIL_ITEM;
            req.MailType_Begin = (int)eMAILBOX.MB_NONE;
            req.MailType_End = (int)eMAILBOX.MB_USER_TEXT_TO_USER_AND_ITEM;
            req.FirstMailID = _historyMailFirstMailID;
            req.LastMailID = _historyMailLastMailID;
            req.NextRequest = 0;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_HISTORY_LIST_GET_REQ, req);
        }


        // Reached only when no clamp returned, so the spinner also shows when neither tab is
        // selected.
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
    }

    /// <summary>
    /// 다음 페이지 이벤트 처리
    /// (쪽지함, 보관함)
    /// </summary>
    public void SetNextPage()
    {
        if (_toggleReceive.value == true)
        {
            // Stepping past the maximum page restores the counter and returns, so the grid's limit
            // callback does nothing more on the last page.
            _receiveMailPageNum++;

            if (_receiveMailPageNum > _receiveMailMaxPageNum)
            {
                _receiveMailPageNum = _receiveMailMaxPageNum;
                return;
            }

            GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
            req.Page = _receiveMailPageNum;
            req.PageSize = MAX_MAIL_ITEM;
            req.MailType_Begin = (int)eMAILBOX.MB_NONE;
            req.MailType_End = (int)eMAILBOX.MB_USER_TEXT_TO_USER_AND_ITEM;
            req.FirstMailID = _receiveMailFirstMailID;
            req.LastMailID = _receiveMailLastMailID;
            // NextRequest 1 marks a forward step from the stored first and last IDs.
            req.NextRequest = 1;
            req.Type = 0;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req);
            // Here the spinner starts inside each branch, so it shows only when a request was
            // actually sent.
            GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        }

        if (_toggleHistory.value == true)
        {

            // The history tab follows the same step-and-clamp rule against _historyMailMaxPageNum.
            _historyMailPageNum++;

            if (_historyMailPageNum > _historyMailMaxPageNum)
            {
                _historyMailPageNum = _historyMailMaxPageNum;
                return;
            }

            GS_MAILBOX_HISTORY_LIST_GET_REQ req = new GS_MAILBOX_HISTORY_LIST_GET_REQ();
            req.Page = _historyMailPageNum;
            req.PageSize = MAX_MAIL_ITEM;
            req.MailType_Begin = (int)eMAILBOX.MB_NONE;
            req.MailType_End = (int)eMAILBOX.MB_USER_TEXT_TO_USER_AND_ITEM;
            req.FirstMailID = _historyMailFirstMailID;
            req.LastMailID = _historyMailLastMailID;
            req.NextRequest = 1;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_HISTORY_LIST_GET_REQ, req);
            GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        }
        
    }
    #endregion
}
