/*
 * Fills one row of a mail list grid, showing either a received mail or a history (already handled)
 * mail. SetGridData unboxes a tMailBoxInfo from the second array element and hands it to
 * SetMailBoxList or SetMailBoxHistoryList. Each of those picks a title from the mail type, formats
 * a date, fills up to REWARD_MAX reward slots, and stores a tBtnMailBoxData on the row's buttons.
 * Both rely on the controls, reward slots and three atlases that BindControls sets up, and on
 * BindEvents having wired the click handlers. The handlers read that data back from the clicked
 * button and forward it to the mail list form or the mail contents form. The setters also leave
 * the build-time subtraction values in fields that OnClickConfirmMail reads later.
 */
using System;
using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// One instance holds both layouts, a received-mail button and a history-mail button, and each
/// setter shows one layout and hides the other. A recycled row can therefore switch kinds between
/// calls.
/// </summary>
public class CGF_MailBoxDlg : CustomGridFunction
{
    /// <summary>
    /// Chooses which payload of tMailBoxInfo SetGridData reads. SetGridData handles only MT_HISTORY
    /// and MT_RECEIVE, so any other value, MT_MAX included, leaves the row as it was.
    /// </summary>
    public enum eMailType
    {
        MT_HISTORY = 0,
        MT_RECEIVE,
        MT_MAX
    }
    /// <summary>
    /// Bundles every bound control of both layouts. The first group hangs under the history mail
    /// button and the second under the receive mail button. BindControls fills it through ref
    /// arguments, which write straight into the struct stored in m_ContentInfo.
    /// </summary>
    public struct tContentInfo
    {
        /// <summary>
        /// Root of the history layout; the other history controls are looked up beneath its
        /// transform, and SetMailBoxHistoryList stores the click data on it.
        /// </summary>
        public UIButtonEx _buttonHistoryMail;
        public UILabel _labelHitoryMailTitle;
        public UILabel _labelHistorMailReceiveTime;
        /// <summary>
        /// Badge object that SetMailBoxHistoryList switches on or off from the mail type and
        /// sender.
        /// </summary>
        public GameObject _goHistoryMailFromGM;
        /// <summary>
        /// Reward strip of the history layout. SetMailBoxHistoryList disables it and only shows or
        /// hides it, and BindEvents gives it no handler, so history rewards are display only.
        /// </summary>
        public UIButtonEx _buttonHistoryMailReceiveItem;
        public UISprite _spriteHistoryMailReceiveItem;
        public UILabel _labelHistoryMailReceiveNum;
        public UILabel _labelHistoryMailReceiveItemLevel;
        public UILabel _labelHistoryReceiveItem;
        /// <summary>
        /// Bound to the child named Label_Confirm and shown only when the history mail carries no
        /// attachment.
        /// </summary>
        public UILabel _labelHistoryNoItem;

        /// <summary>
        /// Root of the received-mail layout; clicking it selects the mail, and its transform
        /// parents the title, time and GM controls below.
        /// </summary>
        public UIButtonEx _buttonReceiveMail;
        /// <summary>
        /// Reward strip of the received-mail layout. The Item1 to Item3 reward slots are looked up
        /// under it, and clicking it runs OnClickConfirmMail.
        /// </summary>
        public UIButtonEx _buttonReceiveItem;
        public UISprite _spriteReceiveItem;
        public UILabel _labelReceiveMailNum;
        public UILabel _labelReceiveMailItemLevel;
        public UILabel _labelMailItemTitle;
        /// <summary>
        /// Shows the time left before the mail's end date; visible only when the mail has
        /// attachments.
        /// </summary>
        public UILabel _labelMailItemRestTime;
        /// <summary>
        /// Shows the send date; SetMailBoxList leaves it visible only when the mail has no
        /// attachments.
        /// </summary>
        public UILabel _labelMailItemSentTime;
        public GameObject _goMailItemFromGM;
        public UILabel _labelReceiveItem;
        /// <summary>
        /// Bound to Label_Confirm under the receive mail button and shown only when the mail
        /// carries no attachment.
        /// </summary>
        public UILabel _labelNoItem;
    };

    /// <summary>
    /// Snapshot of one mail that the setters attach to the buttons' data and the click handlers
    /// cast back. Only these five values reach the other forms, so a new value they need must be
    /// added here and copied in both setters.
    /// </summary>
    public struct tBtnMailBoxData
    {
        public Int64 i64MailID;
        public int i32MailType;
        public int i32ExploitBoostKind;
        public Int64 i64CashWorkerTime;
        public int i32RuneKind;
    }

    /// <summary>
    /// Carries both payloads, but SetGridData reads only the one that matches eType.
    /// </summary>
    public struct tMailBoxInfo
    {
        public eMailType eType;
        public MAILBOX_INFO tMailBoxReceiveInfo;
        public MAILBOX_HISTORY_INFO tMailBoxHistroyInfo;
    }

    /// <summary>
    /// Controls of one reward slot (Item1, Item2 or Item3). It is a class so the array elements are
    /// shared references that BindControl can fill through ref.
    /// </summary>
    public class RewardInfo
    {
        public Transform trans;
        public UILabel lb_level;
        public UILabel lb_num;
        public UISprite spr_icon;
        /// <summary>
        /// Small attribute overlay; only the rune branch turns it on, and every other branch hides
        /// it.
        /// </summary>
        public UISprite spr_icon_atb;
        /// <summary>
        /// Grade text; only the rune branch fills and shows it.
        /// </summary>
        public UILabel lb_roma_grade;
    };

    /// <summary>
    /// Number of reward slots per layout. It matches the children Item1 to Item3 and bounds how
    /// many rewards one mail can show.
    /// </summary>
    private const int REWARD_MAX = 3;
    /// <summary>
    /// Written once in BindControls and only read afterwards; the ref binding writes into this
    /// field itself, not into a copy.
    /// </summary>
    private tContentInfo m_ContentInfo;

    // 제한시간 감소
    private int m_buildSubtractTime = 0;
    /// <summary>
    /// Written, together with m_buildSubtractTime, by whichever setter ran last on this row.
    /// OnClickConfirmMail passes both on to the contents form when the time is positive.
    /// </summary>
    private GameDef.eMAIL_TIMESUBTRACT_TYPE m_timeSubtractType;

    /// <summary>
    /// Loaded once in BindControls. Get_Item_Atlas compares item atlas names against this and the
    /// next two atlases before loading anything itself.
    /// </summary>
    private UIAtlas m_newImageAtlas = null;
    /// <summary>
    /// Also the fixed atlas for unit portraits, whose sprite names are built in the unit branches.
    /// </summary>
    private UIAtlas m_newImageAtlasAttack = null;
    private UIAtlas m_IconItemAtlas = null;
    /// <summary>
    /// Slots of the received-mail layout, filled in order by SetMailBoxList through its nRewardCnt
    /// index.
    /// </summary>
    private RewardInfo[] m_rewardInfo = new RewardInfo[REWARD_MAX];
    /// <summary>
    /// Slots of the history layout, filled in the same order by SetMailBoxHistoryList.
    /// </summary>
    private RewardInfo[] m_rewardInfo_history = new RewardInfo[REWARD_MAX];

    /// <summary>
    /// Binds every control of both layouts, loads the three cached atlases and builds both reward
    /// slot arrays. The setters and Get_Item_Atlas use all of these, so this must run before any
    /// data arrives.
    /// </summary>
    protected override void BindControls()
    {
        // Lets the base class bind its own controls first.
        base.BindControls();

        // Starts from an empty struct so that every field is assigned by the bindings below.
        m_ContentInfo = new tContentInfo();

        // The two layout roots are looked up under this row's transform, and each nested control
        // under its layout root.
        BindControl<UIButtonEx>(transform, ref m_ContentInfo._buttonHistoryMail, "btnHistoryMail");
        BindControl<UILabel>(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHitoryMailTitle, "Label_MailTitle");
        BindControl<UILabel>(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistorMailReceiveTime, "Label_receiveTime");
        BindControl<UILabel>(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistoryNoItem, "Label_Confirm");

        // The GM badge is fetched as a Transform, and its GameObject is kept so the setters can
        // toggle it with SetActive.
        Transform goHistoryMailFromGM = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonHistoryMail.transform, "TextBox_FromGM");
        m_ContentInfo._goHistoryMailFromGM = goHistoryMailFromGM.gameObject;

        BindControl<UIButtonEx>(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._buttonHistoryMailReceiveItem, "Btn_ReceiveItem");
        BindControl<UILabel>(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistoryMailReceiveNum, "Label_Num");
        BindControl<UILabel>(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistoryMailReceiveItemLevel, "Label_Level");
        // The present sprite and its label sit under the history reward strip, not under the mail
        // button like the controls above.
        BindControl<UISprite>(m_ContentInfo._buttonHistoryMailReceiveItem.transform, ref m_ContentInfo._spriteHistoryMailReceiveItem, "Sprite_Present");
        BindControl<UILabel>(m_ContentInfo._buttonHistoryMailReceiveItem.transform, ref m_ContentInfo._labelHistoryReceiveItem, "Label");

        // The received-mail layout is bound the same way, except that the count and level labels
        // sit under the reward strip.
        BindControl<UIButtonEx>(transform, ref m_ContentInfo._buttonReceiveMail, "btnReceiveMail");
        BindControl<UIButtonEx>(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._buttonReceiveItem, "Btn_ReceiveItem");
        BindControl<UISprite>(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._spriteReceiveItem, "Sprite_Present");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._labelReceiveItem, "Label");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._labelReceiveMailNum, "Label_Num");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._labelReceiveMailItemLevel, "Label_Level");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelMailItemTitle, "Label_MailTitle");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelMailItemRestTime, "Label_restTime");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelMailItemSentTime, "Label_sentTime");
        BindControl<UILabel>(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelNoItem, "Label_Confirm");

        Transform goMailItemFromGM = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonReceiveMail.transform, "TextBox_FromGM");
        m_ContentInfo._goMailItemFromGM = goMailItemFromGM.gameObject;

        // If an atlas object fails to load, its field stays null.
        GameObject goAtlas_0 = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas", TsLoadRequest.LoadType.None);
        if (null != goAtlas_0)
        {
            m_newImageAtlas = goAtlas_0.GetComponent<UIAtlas>();
        }

        GameObject goAtlas_1 = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
        if (null != goAtlas_1)
        {
            m_newImageAtlasAttack = goAtlas_1.GetComponent<UIAtlas>();
        }

        GameObject goAtlas_2 = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconRunesAtlas", TsLoadRequest.LoadType.None);
        if (null != goAtlas_2)
        {
            m_IconItemAtlas = goAtlas_2.GetComponent<UIAtlas>();
        }

        // Builds the received-mail slots from children named by a one-based index. For example, i
        // = 0 looks up "Item1" under the reward strip, and the five sub-controls are bound under
        // that child.
        for (int i = 0; i < REWARD_MAX; ++i)
        {
            m_rewardInfo[i] = new RewardInfo();
            string Item = string.Format("Item{0}", (i + 1));
            m_rewardInfo[i].trans = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonReceiveItem.transform, Item);
            BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_level, "Label_Level");
            BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_num, "Label_Num");
            BindControl<UISprite>(m_rewardInfo[i].trans, ref m_rewardInfo[i].spr_icon, "Sprite_Present");
            BindControl<UISprite>(m_rewardInfo[i].trans, ref m_rewardInfo[i].spr_icon_atb, "Sprite_ATB");
            BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_roma_grade, "Label_Text");
        }

        // Same construction for the history slots, under the history reward strip instead.
        for (int i = 0; i < REWARD_MAX; ++i)
        {
            m_rewardInfo_history[i] = new RewardInfo();
            string Item = string.Format("Item{0}", (i + 1));
            m_rewardInfo_history[i].trans = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonHistoryMailReceiveItem.transform, Item);
            BindControl<UILabel>(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].lb_level, "Label_Level");
            BindControl<UILabel>(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].lb_num, "Label_Num");
            BindControl<UISprite>(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].spr_icon, "Sprite_Present");
            BindControl<UISprite>(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].spr_icon_atb, "Sprite_ATB");
            BindControl<UILabel>(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].lb_roma_grade, "Label_Text");
        }
    }

    /// <summary>
    /// Clicking a row root selects that mail in the list form, and clicking the received-mail
    /// reward strip asks the contents form to confirm it. The history reward strip has no handler.
    /// </summary>
    protected override void BindEvents()
    {
        // Keeps the base class's event bindings before adding the row's own.
        base.BindEvents();

        BindEvent(m_ContentInfo._buttonHistoryMail, new EventDelegate.Callback(OnClickSelectHistoryMail));
        BindEvent(m_ContentInfo._buttonReceiveMail, new EventDelegate.Callback(OnClickSelectMail));
        BindEvent(m_ContentInfo._buttonReceiveItem, new EventDelegate.Callback(OnClickConfirmMail));
    }

    /// <summary>
    /// Routes the row data to the matching setter. Element 1 must be a boxed tMailBoxInfo; any
    /// other type makes the cast throw InvalidCastException, and a null element throws
    /// NullReferenceException.
    /// </summary>
    public override void SetGridData(object[] obj)
    {
        // The base receives the whole array before this row reads its own element.
        base.SetGridData(obj);
        tMailBoxInfo mailInfo = (tMailBoxInfo)obj[1];
        switch (mailInfo.eType)
        {
            case eMailType.MT_RECEIVE:
                {
                    SetMailBoxList(mailInfo.tMailBoxReceiveInfo);
                }
                break;
            case eMailType.MT_HISTORY:
                {
                    SetMailBoxHistoryList(mailInfo.tMailBoxHistroyInfo);
                }
                break;
        }
    }

    /// <summary>
    /// Redraws the row as a received mail. It stores the subtraction values, works out whether
    /// anything is attached, picks the title and GM badge, writes the sent and remaining times,
    /// fills reward slots in a fixed order, and stores the click data on both buttons. It ends by
    /// showing this layout and hiding the history one.
    /// </summary>
    public void SetMailBoxList(MAILBOX_INFO mailboxInfo)
    {
        bool bAttach = false;
        // Kept for OnClickConfirmMail, which runs later on a click.
        m_buildSubtractTime = mailboxInfo.buildTimeSubtract;
        m_timeSubtractType = (GameDef.eMAIL_TIMESUBTRACT_TYPE)mailboxInfo.timeSubtractType;

        // A mail counts as having attachments when any of these twelve values is positive. Zero
        // and negative values both mean none, so, for example, Cash = -5 alone leaves bAttach
        // false.
        if (0 < mailboxInfo.Cash || 0 < mailboxInfo.Rice || 0 < mailboxInfo.Tree || 0 < mailboxInfo.ItemKind ||
            0 < mailboxInfo.UnitKind || 0 < mailboxInfo.buildTimeSubtract || 0 < mailboxInfo.i32Exploit || 0 < mailboxInfo.i64CashWorkerTime ||
            0 < mailboxInfo.i32ExploitBoostKind || 0 < mailboxInfo.i32RuneKind || 0 < mailboxInfo.RouletteTicketNum || 0 < mailboxInfo.ItemBoxKind)
        {
            bAttach = true;
        }

        m_ContentInfo._labelReceiveMailNum.gameObject.SetActive(bAttach);

        // With attachments the remaining time shows and the no-item label hides; without them the
        // reverse holds.
        m_ContentInfo._labelMailItemTitle.gameObject.SetActive(true);
        m_ContentInfo._labelMailItemRestTime.gameObject.SetActive(bAttach);
        m_ContentInfo._labelMailItemSentTime.gameObject.SetActive(true);
        m_ContentInfo._labelNoItem.gameObject.SetActive(!bAttach);

        bool bIsFromGM = false;
        string strMailTitle = string.Empty;

        // Each mail type maps to a text key, and a few also decide the GM badge. Types not listed,
        // and MT_TIMEEVENTREWARD, share MT_PAYMENT's text but show no badge.
        switch ((GameDef.eMAIL_TYPE)mailboxInfo.MailType)
        {
            case GameDef.eMAIL_TYPE.MT_PAYMENT:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 469);
                    bIsFromGM = true;
                }
                break;
            case GameDef.eMAIL_TYPE.MT_CHARACTOR:
                {
                    // Player mail shows the sender's name, or a fixed text when the converted name
                    // is empty.
                    string strCharName = TKString.NEWString(mailboxInfo.CharName_Send);
                    if (string.IsNullOrEmpty(strCharName))
                    {
                        strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 317);
                    }
                    else
                    {
                        strMailTitle = strCharName;
                    }
                }
                break;
            case GameDef.eMAIL_TYPE.MT_BILL_PAYMENT:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", "450");
                }
                break;
            case GameDef.eMAIL_TYPE.MT_EXPEDITION_RECEIVE_MAX:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2020", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_GRADE_DOWN:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2055", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_JJIM:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2122", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_RESOURCE_COLLECTION:
                {
                    string strCharName = TKString.NEWString(mailboxInfo.CharName_Send);
                    // The badge is shown when the sender name is empty or exactly "GM", and that
                    // case uses the system title. Any other name, for example "abc", becomes the
                    // title itself with no badge.
                    bIsFromGM = string.IsNullOrEmpty(strCharName) || strCharName == "GM";
                    strMailTitle = (bIsFromGM) ? ValtaNix.NTextManager.Instance.GetText("System", 469) : strCharName;
                }
                break;
            // Both donation types fall through to one shared title.
            case GameDef.eMAIL_TYPE.MT_BUDDY_WANT_DONATION:
            case GameDef.eMAIL_TYPE.MT_BUDDY_REJECT_DONATION:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2238", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_ACHIEVEMENT_BATCH:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2769", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_BBALLKARMA:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", "499");
                }
                break;
            case GameDef.eMAIL_TYPE.MT_FPARENA_DEPOSITREWARD:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2858");
                }
                break;
            case GameDef.eMAIL_TYPE.MT_TIMEEVENTREWARD:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 469);
                    bIsFromGM = false;
                }
                break;
            case GameDef.eMAIL_TYPE.MT_CHARACTER_SYSTEM:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2122", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_MB_RIMBERGIFT_RECEIVE:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("notify", 365);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_MB_RIMBER_RETURNGIFT_RECEIVE:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("interface", 2820);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_SCHEDULE:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2813);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_WORKERITEM:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2954);
                }
                break;
            // Both key-change types use the same title text.
            case GameDef.eMAIL_TYPE.MT_KEYCHANGE_CONFIRMKEY:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2878);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_KEYCHANGE_BACKUPKEY:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2878);
                }
                break;
            default:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 469);
                    bIsFromGM = false;
                }
                break;
        }

        // The badge and title are applied once after the switch, so each case only sets the two
        // locals.
        m_ContentInfo._goMailItemFromGM.SetActive(bIsFromGM);
        m_ContentInfo._labelMailItemTitle.text = strMailTitle;

        // Fills the five-parameter date template: year, month and day unpadded, hour and minute
        // padded to two digits. For example, 9:05 on day 3 yields "3" for the day, "09" and "05".
        DateTime sendTime = PublicMethod.GetDueDate(mailboxInfo.DateVary_Send);
        string strFormatSentTime = ValtaNix.NTextManager.Instance.GetText("System", "464", string.Empty);
        string strSentTime = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strSentTime, strFormatSentTime, "param1", sendTime.Year, "param2", sendTime.Month, "param3", sendTime.Day, "param4", sendTime.Hour.ToString("00"), "param5", sendTime.Minute.ToString("00"));
        m_ContentInfo._labelMailItemSentTime.text = strSentTime;
        // Overrides the earlier SetActive(true), so the sent date shows only on mails without
        // attachments.
        m_ContentInfo._labelMailItemSentTime.gameObject.SetActive(!bAttach);

        // The time left is the end value minus the server's current time, clamped at zero. For
        // example, end 1000 and now 1200 gives max(-200, 0) = 0, so an expired mail shows zero
        // rather than a negative span. The result is cast to int for the formatter.
        Int64 i64SubTime = System.Math.Max(mailboxInfo.DateVary_End - PublicMethod.GetServerCurTime(), 0);
        string strFormatRestTime = ValtaNix.NTextManager.Instance.GetText("system", 89);
        string strRestTime = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strRestTime, strFormatRestTime, "param", PublicMethod.ConvertTimeShortString((int)i64SubTime, true));
        m_ContentInfo._labelMailItemRestTime.text = strRestTime;
        // The remaining-time label and the sent-date label are always in opposite states.
        m_ContentInfo._labelMailItemRestTime.gameObject.SetActive(bAttach);

        m_ContentInfo._labelReceiveMailNum.gameObject.SetActive(false);

        // Index of the next free slot. Each present reward takes the next slot in this order: box,
        // roulette ticket, cash, rice, item, boost, unit, build time, exploit, worker time, rune,
        // package. The data must carry no more rewards than REWARD_MAX.
        int nRewardCnt = 0;
        // 아이템 상자.
        if (0 < mailboxInfo.ItemBoxKind)
        {
            // An item box shows only its icon, with no count or level.
            int i32ItemID = mailboxInfo.ItemBoxKind;

            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas(i32ItemID);

            // When no atlas is found, the slot keeps whatever atlas and sprite it showed before.
            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(i32ItemID);
            }

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 다이어 룰렛 티켓
        if (0 < mailboxInfo.RouletteTicketNum)
        {
            // Ticket type 0 maps to the golden piece and 1 to the diamond piece. Any other type
            // leaves item kind 0, which goes through the same table lookups as any other kind.
            int i32ItemID = 0;
            if (mailboxInfo.RouletteTicketType == 0)
            {
                i32ItemID = (int)ITEM.GOLDEN_RT_PIECE; // 황금 룰렛 티켓(이미지)
            }
            else if (mailboxInfo.RouletteTicketType == 1)
            {
                i32ItemID = (int)ITEM.DIAMOND_RT_PIECE;	// 다이아몬드 룰렛 티켓(이미지)
            }

            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas(i32ItemID);
            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(i32ItemID);
            }

            // N0 adds group separators, so 12345 becomes "12,345" in a comma-grouping culture. The
            // trailing "[-]" is NGUI markup that closes a colour tag.
            m_rewardInfo[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]",mailboxInfo.RouletteTicketNum);

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }

        // 유료달팽이
        if (0 < mailboxInfo.Cash)
        {
            // Cash is drawn with the SNAIL item's icon and its amount.
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.SNAIL);

            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.SNAIL);
            }

            m_rewardInfo[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]", mailboxInfo.Cash);

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }

        // 무료달팽이
        if (0 < mailboxInfo.Rice)
        {
            // Rice is drawn with the FREE_SNAIL item's icon and its amount.
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.FREE_SNAIL);

            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.FREE_SNAIL);
            }

            m_rewardInfo[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]", mailboxInfo.Rice);

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }

        // 아이템 ( 스킬 룬 )
        if (0 < mailboxInfo.ItemKind)
        {
            // A generic item shows its count and a level prefixed with "Lv.", so ItemLevel 5 reads
            // "Lv.5".
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas(mailboxInfo.ItemKind);

            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(mailboxInfo.ItemKind);
            }

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]", mailboxInfo.ItemNum);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.text = string.Format("Lv.{0:N0}", mailboxInfo.ItemLevel);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(true);

            nRewardCnt++;
        }

        // 경험치증가 패키지
        if (0 < mailboxInfo.i32ExploitBoostKind)
        {
            // The slot is switched on before the table lookup. If the lookup fails, nRewardCnt is
            // not advanced, and the next reward reuses the slot or the final loop hides it.
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            BaseTable.NrExploitBoostInfo tableinfo = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(mailboxInfo.i32ExploitBoostKind);
            if (tableinfo != null)
            {
                string szExploitBoostValue = string.Empty;
                // Type 2 shows the table's day count and type 1 its win count. Any other type
                // leaves the text empty and the icon unchanged, yet still takes a slot.
                if (tableinfo.boosttype == 2)
                {
                    // 시간기반
                    szExploitBoostValue = string.Format("{0}", tableinfo.daycount);
                    UIAtlas atlas = Get_Item_Atlas((int)ITEM.EXPLOIT_BOOST_TIMEBASE);
                    if (atlas != null)
                    {
                        m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                        m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.EXPLOIT_BOOST_TIMEBASE);
                    }
                }
                else if (tableinfo.boosttype == 1)
                {
                    // 승리기반
                    szExploitBoostValue = string.Format("{0}", tableinfo.wincount);
                    UIAtlas atlas = Get_Item_Atlas((int)ITEM.EXPLOIT_BOOST_TIMEBASE);
                    if (atlas != null)
                    {
                        m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                        // For the win-based type the atlas comes from EXPLOIT_BOOST_TIMEBASE, but
                        // the sprite is that of the item kind one below it.
                        m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.EXPLOIT_BOOST_TIMEBASE - 1);
                    }
                }

                m_rewardInfo[nRewardCnt].lb_num.text = szExploitBoostValue;
                m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
                m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);
                m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
                m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                nRewardCnt++;
            }

        }
        // 유닛
        if (0 < mailboxInfo.UnitKind)
        {
            // A unit reward uses the attack atlas with a name built from the unit code. For
            // example, code "ABC" gives "Pot_abc_attackMain".
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            // The slot is counted even when the unit is not found, and in that case the icon is
            // left as it was.
            BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(mailboxInfo.UnitKind, BaseTable.NrUnitInfoType.STARTUNIT);
            if (unitInfo != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = m_newImageAtlasAttack;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
            }

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            // Unlike the other counts, the unit count has no group separators.
            m_rewardInfo[nRewardCnt].lb_num.text = string.Format("{0}[-]", mailboxInfo.UnitNum);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 완료시간 감소(Ticket)
        if (0 < mailboxInfo.buildTimeSubtract)
        {
            // The build-time ticket shows a duration, formatted with the second argument false
            // rather than true as in the worker-time slot.
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.BUILD_TIME_SUBTRACT_TICKET);
            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.BUILD_TIME_SUBTRACT_TICKET);
            }

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.text = PublicMethod.ConvertTimeShortString(mailboxInfo.buildTimeSubtract, false); ;
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 익스플로이트
        if (mailboxInfo.i32Exploit > 0)
        {
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.EXPLOIT);
            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.EXPLOIT);
            }

            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            // The lowercase "n0" format groups digits just as N0 does above.
            m_rewardInfo[nRewardCnt].lb_num.text = mailboxInfo.i32Exploit.ToString("n0");
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // i64CashWorkerTime
        if (0 < mailboxInfo.i64CashWorkerTime)
        {
            m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.CASH_WORKERTIME_ITEM);
            if (atlas != null)
            {
                m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.CASH_WORKERTIME_ITEM);
            }

            // The 64-bit worker time is cast to int before formatting.
            m_rewardInfo[nRewardCnt].lb_num.text = PublicMethod.ConvertTimeShortString((int)mailboxInfo.i64CashWorkerTime, true);
            m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 스킬 룬
        if (0 < mailboxInfo.i32RuneKind)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            // The rune is shown only if the item table knows this kind at this level. Otherwise
            // the slot is not counted and the final loop can hide it.
            BaseTable.NrItemBasicInfo itemInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(mailboxInfo.i32RuneKind, mailboxInfo.i32RuneLevel);
            if (itemInfo != null)
            {
                UIAtlas atlas = Get_Item_Atlas(mailboxInfo.i32RuneKind);
                if (atlas != null)
                {
                    m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                    m_rewardInfo[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(mailboxInfo.i32RuneKind);
                }

                m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(true);
                // The attribute overlay sprite comes from the rune detail table for this kind and
                // level.
                m_rewardInfo[nRewardCnt].spr_icon_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(mailboxInfo.i32RuneKind, mailboxInfo.i32RuneLevel);
                m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(true);

                // The grade label is hidden when no detail row exists. Otherwise the compose table
                // maps the detail's grade to a text key.
                BaseTable.NrRuneDetailInfo DetailInfo = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(mailboxInfo.i32RuneKind, mailboxInfo.i32RuneLevel);
                if (null == DetailInfo)
                {
                    m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                }
                else
                {
                    BaseTable.NrRuneComposeInfo c_Info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(DetailInfo.grade);

                    m_rewardInfo[nRewardCnt].lb_roma_grade.text = ValtaNix.NTextManager.Instance.GetText("item", c_Info.grade_text_key);
                }
                // The number label carries the rune level here, not a count.
                m_rewardInfo[nRewardCnt].lb_num.text = mailboxInfo.i32RuneLevel.ToString();
                m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
                m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);

                nRewardCnt++;
            }
        }

        // 아이템을 받아야지 완료시간 감소쿠폰이 적용되는 경우가 있어서 무인경영 동기화 받아야 함.
        if (0 < mailboxInfo.buildTimeSubtract)
        {
            // The reward strip's caption depends only on whether a build-time subtraction is
            // attached.
            m_ContentInfo._labelReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1609);
        }
        else
        {
            m_ContentInfo._labelReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 463);
        }

        // Only package-reward mails add a slot for the currently active package step.
        if (mailboxInfo.MailType == (int)GameDef.eMAIL_TYPE.MT_PACKAGE_RECEIVEREWARD)
        {
            bool bGoDay = false;
            // Scans every time-limited package entry without stopping early, so any single daily
            // entry sets bGoDay.
            for (int j = 0; j < (int)PACKAGE_TYPE.PACKAGE_TYPE_TIME_MAX; j++)
            {
                if (NrTSingleton<NkCharManager>.Instance.m_cPackageItem[j].ePackageType == PACKAGE_TYPE.PACKAGE_DAILY)
                {
                    bGoDay = true;
                }
            }

            if (bGoDay)
            {
                // No slot is added when no step is active.
                PACKAGE_STEP_INFO cPackageStepInfo = NrTSingleton<FormulaManager>.Instance.GetActivePackageEventStepInfo();
                if (cPackageStepInfo != null)
                {
                    m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);
                    UIAtlas atlas = Get_Item_Atlas((int)cPackageStepInfo.nItemKind);
                    // Unlike Get_Item_SpriteName, this looks up the sprite by both kind and level
                    // of the step item.
                    string icon_sprite = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(cPackageStepInfo.nItemKind, cPackageStepInfo.nItemLevel).icon_sprite;
                    m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                    m_rewardInfo[nRewardCnt].spr_icon.spriteName = icon_sprite;
                    m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
                    m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                    m_rewardInfo[nRewardCnt].lb_num.text = cPackageStepInfo.nItemNum.ToString("n0");
                    m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
                    m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);
                    nRewardCnt++;
                }
            }
            else
            {
                PACKAGE_STEP_INFO cPackageStepInfo = NrTSingleton<FormulaManager>.Instance.GetActivePackageEventStepInfo();
                if (cPackageStepInfo != null)
                {
                    m_rewardInfo[nRewardCnt].trans.gameObject.SetActive(true);
                    UIAtlas atlas = Get_Item_Atlas((int)cPackageStepInfo.nItemKind);
                    string icon_sprite = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(cPackageStepInfo.nItemKind, cPackageStepInfo.nItemLevel).icon_sprite;
                    m_rewardInfo[nRewardCnt].spr_icon.atlas = atlas;
                    m_rewardInfo[nRewardCnt].spr_icon.spriteName = icon_sprite;
                    m_rewardInfo[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
                    m_rewardInfo[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                    m_rewardInfo[nRewardCnt].lb_num.text = cPackageStepInfo.nItemNum.ToString("n0");
                    m_rewardInfo[nRewardCnt].lb_num.gameObject.SetActive(true);
                    m_rewardInfo[nRewardCnt].lb_level.gameObject.SetActive(false);
                    nRewardCnt++;
                }
            }
        }

        // Final pass that shows exactly the first nRewardCnt slots and hides the rest. For
        // example, nRewardCnt = 2 shows Item1 and Item2 and hides Item3. It also hides slots
        // switched on without being counted, and leftovers from the row's previous data.
        for (int i = 0; i < REWARD_MAX; ++i)
        {
            bool bSwitch = (i < nRewardCnt) ? true : false;
            m_rewardInfo[i].trans.gameObject.SetActive(bSwitch);
        }

        // Built fresh for each call and assigned to both buttons, so either click handler sees the
        // same values.
        tBtnMailBoxData tBtnData = new tBtnMailBoxData();
        tBtnData.i64MailID = mailboxInfo.MailID;
        tBtnData.i32MailType = mailboxInfo.MailType;
        tBtnData.i32ExploitBoostKind = mailboxInfo.i32ExploitBoostKind;
        tBtnData.i64CashWorkerTime = mailboxInfo.i64CashWorkerTime;
        tBtnData.i32RuneKind = mailboxInfo.i32RuneKind;

        m_ContentInfo._buttonReceiveMail.data = tBtnData;
        m_ContentInfo._buttonReceiveItem.data = tBtnData;

        // Shows this layout and hides the history one; the reward strip appears only when
        // something is attached.
        m_ContentInfo._buttonReceiveMail.gameObject.SetActive(true);
        m_ContentInfo._buttonHistoryMail.gameObject.SetActive(false);

        m_ContentInfo._buttonReceiveItem.gameObject.SetActive(bAttach);
    }

    /// <summary>
    /// Redraws the row as a history mail, following SetMailBoxList with these differences. The
    /// reward strip is shown but disabled, the date is the read date once read, no remaining time
    /// is shown, and click data goes only on the history button.
    /// </summary>
    public void SetMailBoxHistoryList(MAILBOX_HISTORY_INFO mailboxHistoryInfo)
    {
        // Overwrites the values left by any earlier call, so OnClickConfirmMail always sees the
        // last mail shown on this row.
        m_buildSubtractTime = mailboxHistoryInfo.buildTimeSubtract;
        m_timeSubtractType = (GameDef.eMAIL_TIMESUBTRACT_TYPE)mailboxHistoryInfo.timeSubtractType;

        bool bAttach = false;
        // The same twelve-field test as in SetMailBoxList; any positive value counts as an
        // attachment.
        if (0 < mailboxHistoryInfo.Cash || 0 < mailboxHistoryInfo.Rice || 0 < mailboxHistoryInfo.Tree || 0 < mailboxHistoryInfo.ItemKind ||
            0 < mailboxHistoryInfo.UnitKind || 0 < mailboxHistoryInfo.buildTimeSubtract || 0 < mailboxHistoryInfo.i32Exploit || 0 < mailboxHistoryInfo.i64CashWorkerTime ||
            0 < mailboxHistoryInfo.i32ExploitBoostKind || 0 < mailboxHistoryInfo.i32RuneKind || 0 < mailboxHistoryInfo.RouletteTicketNum || 0 < mailboxHistoryInfo.ItemBoxKind)
        {
            bAttach = true;
        }

        // Disabled so the rewards of a handled mail can be seen but not claimed again.
        m_ContentInfo._buttonHistoryMailReceiveItem.isEnabled = false;
        m_ContentInfo._buttonHistoryMailReceiveItem.gameObject.SetActive(bAttach);
        m_ContentInfo._labelHistoryNoItem.gameObject.SetActive(!bAttach);

        bool bIsFromGM = false;
        string strMailTitle = string.Empty;

        // The mapping of mail type to title and badge is the same as in SetMailBoxList. A change
        // to one switch has to be made in both.
        switch ((GameDef.eMAIL_TYPE)mailboxHistoryInfo.MailType)
        {
            case GameDef.eMAIL_TYPE.MT_PAYMENT:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 469);
                    bIsFromGM = true;
                }
                break;
            case GameDef.eMAIL_TYPE.MT_CHARACTOR:
                {
                    string strCharName = TKString.NEWString(mailboxHistoryInfo.CharName_Send);
                    if (string.IsNullOrEmpty(strCharName))
                    {
                        strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 317);
                    }
                    else
                    {
                        strMailTitle = strCharName;
                    }
                }
                break;
            case GameDef.eMAIL_TYPE.MT_BILL_PAYMENT:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", "450");
                }
                break;
            case GameDef.eMAIL_TYPE.MT_EXPEDITION_RECEIVE_MAX:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2020", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_GRADE_DOWN:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2055", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_JJIM:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2122", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_RESOURCE_COLLECTION:
                {
                    string strCharName = TKString.NEWString(mailboxHistoryInfo.CharName_Send);
                    bIsFromGM = string.IsNullOrEmpty(strCharName) || strCharName == "GM";
                    strMailTitle = (bIsFromGM) ? ValtaNix.NTextManager.Instance.GetText("System", 469) : strCharName;
                }
                break;
            case GameDef.eMAIL_TYPE.MT_BUDDY_WANT_DONATION:
            case GameDef.eMAIL_TYPE.MT_BUDDY_REJECT_DONATION:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2238", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_ACHIEVEMENT_BATCH:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2769", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_BBALLKARMA:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", "499");
                }
                break;
            case GameDef.eMAIL_TYPE.MT_FPARENA_DEPOSITREWARD:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2858");
                }
                break;
            case GameDef.eMAIL_TYPE.MT_TIMEEVENTREWARD:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 469);
                    bIsFromGM = false;
                }
                break;
            case GameDef.eMAIL_TYPE.MT_CHARACTER_SYSTEM:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "2122", string.Empty);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_MB_RIMBERGIFT_RECEIVE:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("notify", 365);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_MB_RIMBER_RETURNGIFT_RECEIVE:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("interface", 2820);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_SCHEDULE:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2813);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_WORKERITEM:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2954);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_KEYCHANGE_CONFIRMKEY:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2878);
                }
                break;
            case GameDef.eMAIL_TYPE.MT_KEYCHANGE_BACKUPKEY:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2878);
                }
                break;
            default:
                {
                    strMailTitle = ValtaNix.NTextManager.Instance.GetText("System", 469);
                    bIsFromGM = false;
                }
                break;
        }

        m_ContentInfo._goHistoryMailFromGM.SetActive(bIsFromGM);
        m_ContentInfo._labelHitoryMailTitle.text = strMailTitle;

        m_ContentInfo._labelHistoryMailReceiveNum.gameObject.SetActive(false);
        // Shows the read date when IsRead is exactly 1, and the send date for any other value.
        // Both use the same five-parameter template.
        if (mailboxHistoryInfo.IsRead == 1)
        {
            DateTime sendTime = PublicMethod.GetDueDate(mailboxHistoryInfo.DateVary_Read);
            string strFormatSentTime = ValtaNix.NTextManager.Instance.GetText("System", "464", string.Empty);
            string strSentTime = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strSentTime, strFormatSentTime, "param1", sendTime.Year, "param2", sendTime.Month, "param3", sendTime.Day, "param4", sendTime.Hour.ToString("00"), "param5", sendTime.Minute.ToString("00"));
            m_ContentInfo._labelHistorMailReceiveTime.text = strSentTime;
        }
        else
        {
            DateTime sendTime = PublicMethod.GetDueDate(mailboxHistoryInfo.DateVary_Send);
            string strFormatSentTime = ValtaNix.NTextManager.Instance.GetText("System", "464", string.Empty);
            string strSentTime = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strSentTime, strFormatSentTime, "param1", sendTime.Year, "param2", sendTime.Month, "param3", sendTime.Day, "param4", sendTime.Hour.ToString("00"), "param5", sendTime.Minute.ToString("00"));
            m_ContentInfo._labelHistorMailReceiveTime.text = strSentTime;
        }

        // Slot index for the history strip, filled in the same order and under the same limit as
        // in SetMailBoxList.
        int nRewardCnt = 0;
        // 아이템 상자
        if (0 < mailboxHistoryInfo.ItemBoxKind)
        {
            int i32ItemID = mailboxHistoryInfo.ItemBoxKind;
            // The item box shows only its icon; count and level are hidden.
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas(i32ItemID);

            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(i32ItemID);
            }

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 다이어 룰렛 티켓
        if ( 0 < mailboxHistoryInfo.RouletteTicketNum )
        {
            int i32ItemID = 0;
            // As above: type 0 maps to the golden piece and 1 to the diamond piece, and any other
            // type leaves kind 0.
            if (mailboxHistoryInfo.RouletteTicketType == 0)
            {
                i32ItemID = (int)ITEM.GOLDEN_RT_PIECE;// 황금 룰렛 티켓
            }
            else if (mailboxHistoryInfo.RouletteTicketType == 1)
            {
                i32ItemID = (int)ITEM.DIAMOND_RT_PIECE;	// 다이아몬드 룰렛 티켓
            }

            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas(i32ItemID);
            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(i32ItemID);
            }

            m_rewardInfo_history[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]",mailboxHistoryInfo.RouletteTicketNum );

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }

        // 유료달팽이
        if (0 < mailboxHistoryInfo.Cash)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.SNAIL);

            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.SNAIL);
            }

            m_rewardInfo_history[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]", mailboxHistoryInfo.Cash);

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }

        // 무료달팽이
        if (0 < mailboxHistoryInfo.Rice)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.FREE_SNAIL);

            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.FREE_SNAIL);
            }

            m_rewardInfo_history[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]", mailboxHistoryInfo.Rice);

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }

        // 아이템 스킬룬
        if (0 < mailboxHistoryInfo.ItemKind)
        {
            // Shows the count and "Lv." level, the same as the received layout.
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas(mailboxHistoryInfo.ItemKind);

            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(mailboxHistoryInfo.ItemKind);
            }

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.text = string.Format("{0:N0}[-]", mailboxHistoryInfo.ItemNum);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.text = string.Format("Lv.{0:N0}", mailboxHistoryInfo.ItemLevel);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(true);

            nRewardCnt++;
        }

        // The slot is activated first and counted only if the boost table has the kind. Type 2
        // shows days, type 1 shows wins with the sprite of the kind one below
        // EXPLOIT_BOOST_TIMEBASE, and any other type shows empty text.
        if (0 < mailboxHistoryInfo.i32ExploitBoostKind)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            BaseTable.NrExploitBoostInfo tableinfo = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(mailboxHistoryInfo.i32ExploitBoostKind);
            if (tableinfo != null)
            {
                string szExploitBoostValue = string.Empty;
                if (tableinfo.boosttype == 2)
                {
                    // 시간기반
                    szExploitBoostValue = string.Format("{0}", tableinfo.daycount);
                    UIAtlas atlas = Get_Item_Atlas((int)ITEM.EXPLOIT_BOOST_TIMEBASE);
                    if (atlas != null)
                    {
                        m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                        m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.EXPLOIT_BOOST_TIMEBASE);
                    }
                }
                else if (tableinfo.boosttype == 1)
                {
                    // 승리기반
                    szExploitBoostValue = string.Format("{0}", tableinfo.wincount);
                    UIAtlas atlas = Get_Item_Atlas((int)ITEM.EXPLOIT_BOOST_TIMEBASE);
                    if (atlas != null)
                    {
                        m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                        m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.EXPLOIT_BOOST_TIMEBASE - 1);
                    }
                }

                m_rewardInfo_history[nRewardCnt].lb_num.text = szExploitBoostValue;
                m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
                m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);
                m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
                m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                nRewardCnt++;
            }
        }
        // The unit portrait name is built from the lowercased unit code. The slot counts even when
        // the unit is missing.
        if (0 < mailboxHistoryInfo.UnitKind)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(mailboxHistoryInfo.UnitKind, BaseTable.NrUnitInfoType.STARTUNIT);
            if (unitInfo != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = m_newImageAtlasAttack;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
            }

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.text = string.Format("{0}[-]", mailboxHistoryInfo.UnitNum);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 완료시간 감소
        if (0 < mailboxHistoryInfo.buildTimeSubtract)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.BUILD_TIME_SUBTRACT_TICKET);
            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.BUILD_TIME_SUBTRACT_TICKET);
            }

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.text = PublicMethod.ConvertTimeShortString(mailboxHistoryInfo.buildTimeSubtract, false); ;
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // 익스플로이트
        if (mailboxHistoryInfo.i32Exploit > 0)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.EXPLOIT);
            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.EXPLOIT);
            }

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.text = mailboxHistoryInfo.i32Exploit.ToString("n0");
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // i64CashWorkerTime
        if (0 < mailboxHistoryInfo.i64CashWorkerTime)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            UIAtlas atlas = Get_Item_Atlas((int)ITEM.CASH_WORKERTIME_ITEM);
            if (atlas != null)
            {
                m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName((int)ITEM.CASH_WORKERTIME_ITEM);
            }

            m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
            // The 64-bit time is cast to int before formatting, as in SetMailBoxList.
            m_rewardInfo_history[nRewardCnt].lb_num.text = PublicMethod.ConvertTimeShortString((int)mailboxHistoryInfo.i64CashWorkerTime, true);
            m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
            m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

            nRewardCnt++;
        }
        // Counted only when the item table knows the rune at this level. The grade label is hidden
        // when no detail row exists.
        if (0 < mailboxHistoryInfo.i32RuneKind)
        {
            m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);

            BaseTable.NrItemBasicInfo itemInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(mailboxHistoryInfo.i32RuneKind, mailboxHistoryInfo.i32RuneLevel);
            if (itemInfo != null)
            {
                UIAtlas atlas = Get_Item_Atlas(mailboxHistoryInfo.i32RuneKind);
                if (atlas != null)
                {
                    m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                    m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = Get_Item_SpriteName(mailboxHistoryInfo.i32RuneKind);
                }

                m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(true);
                m_rewardInfo_history[nRewardCnt].spr_icon_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(mailboxHistoryInfo.i32RuneKind, mailboxHistoryInfo.i32RuneLevel);
                m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(true);

                BaseTable.NrRuneDetailInfo DetailInfo = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(mailboxHistoryInfo.i32RuneKind, mailboxHistoryInfo.i32RuneLevel);
                if (null == DetailInfo)
                {
                    m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                }
                else
                {
                    BaseTable.NrRuneComposeInfo c_Info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(DetailInfo.grade);

                    m_rewardInfo_history[nRewardCnt].lb_roma_grade.text = ValtaNix.NTextManager.Instance.GetText("item", c_Info.grade_text_key);
                }
                m_rewardInfo_history[nRewardCnt].lb_num.text = mailboxHistoryInfo.i32RuneLevel.ToString();
                m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
                m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);

                nRewardCnt++;
            }
        }

        // 아이템을 받아야지 완료시간 감소쿠폰이 적용되는 경우가 있어서 무인경영 동기화 받아야 함.
        if (0 < mailboxHistoryInfo.buildTimeSubtract)
        {
            // Caption chosen by the build-time value as above, though the strip itself stays
            // disabled here.
            m_ContentInfo._labelHistoryReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1609);
        }
        else
        {
            m_ContentInfo._labelHistoryReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 463);
        }

        // Adds the active package step's item for package-reward mails; no slot is added when no
        // step is active.
        if (mailboxHistoryInfo.MailType == (int)GameDef.eMAIL_TYPE.MT_PACKAGE_RECEIVEREWARD)
        {
            bool bGoDay = false;
            for (int i = 0; i < (int)PACKAGE_TYPE.PACKAGE_TYPE_TIME_MAX; i++)
            {
                if (NrTSingleton<NkCharManager>.Instance.m_cPackageItem[i].ePackageType == PACKAGE_TYPE.PACKAGE_DAILY)
                {
                    bGoDay = true;
                }
            }

            if (bGoDay)
            {
                PACKAGE_STEP_INFO cPackageStepInfo = NrTSingleton<FormulaManager>.Instance.GetActivePackageEventStepInfo();
                if (cPackageStepInfo != null)
                {
                    m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);
                    UIAtlas atlas = Get_Item_Atlas((int)cPackageStepInfo.nItemKind);
                    string icon_sprite = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(cPackageStepInfo.nItemKind, cPackageStepInfo.nItemLevel).icon_sprite;
                    m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                    m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = icon_sprite;
                    m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
                    m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                    m_rewardInfo_history[nRewardCnt].lb_num.text = cPackageStepInfo.nItemNum.ToString("n0");
                    m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
                    m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);
                    nRewardCnt++;
                }
            }
            else
            {
                PACKAGE_STEP_INFO cPackageStepInfo = NrTSingleton<FormulaManager>.Instance.GetActivePackageEventStepInfo();
                if (cPackageStepInfo != null)
                {
                    m_rewardInfo_history[nRewardCnt].trans.gameObject.SetActive(true);
                    UIAtlas atlas = Get_Item_Atlas((int)cPackageStepInfo.nItemKind);
                    string icon_sprite = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(cPackageStepInfo.nItemKind, cPackageStepInfo.nItemLevel).icon_sprite;
                    m_rewardInfo_history[nRewardCnt].spr_icon.atlas = atlas;
                    m_rewardInfo_history[nRewardCnt].spr_icon.spriteName = icon_sprite;
                    m_rewardInfo_history[nRewardCnt].spr_icon_atb.gameObject.SetActive(false);
                    m_rewardInfo_history[nRewardCnt].lb_roma_grade.gameObject.SetActive(false);
                    m_rewardInfo_history[nRewardCnt].lb_num.text = cPackageStepInfo.nItemNum.ToString("n0");
                    m_rewardInfo_history[nRewardCnt].lb_num.gameObject.SetActive(true);
                    m_rewardInfo_history[nRewardCnt].lb_level.gameObject.SetActive(false);
                    nRewardCnt++;
                }
            }
        }

        // Shows the first nRewardCnt history slots and hides the rest, including slots activated
        // but not counted.
        for (int i = 0; i < REWARD_MAX; ++i)
        {
            bool bSwitch = (i < nRewardCnt) ? true : false;
            m_rewardInfo_history[i].trans.gameObject.SetActive(bSwitch);
        }

        tBtnMailBoxData tBtnData = new tBtnMailBoxData();
        tBtnData.i64MailID = mailboxHistoryInfo.MailID;
        tBtnData.i32MailType = mailboxHistoryInfo.MailType;
        tBtnData.i32ExploitBoostKind = mailboxHistoryInfo.i32ExploitBoostKind;
        tBtnData.i64CashWorkerTime = mailboxHistoryInfo.i64CashWorkerTime;
        tBtnData.i32RuneKind = mailboxHistoryInfo.i32RuneKind;

        // Only the history button gets data here. The disabled reward strip has no handler that
        // would read it.
        m_ContentInfo._buttonHistoryMail.data = tBtnData;

        // Hides the received layout and shows the history one.
        m_ContentInfo._buttonReceiveMail.gameObject.SetActive(false);
        m_ContentInfo._buttonHistoryMail.gameObject.SetActive(true);
    }

    /// <summary>
    /// UIButton.current is the NGUI button whose click is being handled. It is cast back to
    /// UIButtonEx to read the data stored by SetMailBoxList. Only the mail id goes to the list
    /// form, and nothing happens when the "Mail_New" form is not found.
    /// </summary>
    public void OnClickSelectMail()
    {
        tBtnMailBoxData tBtnData = (tBtnMailBoxData)((UIButtonEx)UIButton.current).data;

        MailBoxDlg mailboxDlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");

        if (null != mailboxDlg)
        {
            mailboxDlg.SelectMail(tBtnData.i64MailID);
        }
    }

    /// <summary>
    /// Same as OnClickSelectMail, but it reads the history button's data and calls the history
    /// selector of the same form.
    /// </summary>
    public void OnClickSelectHistoryMail()
    {
        tBtnMailBoxData tBtnData = (tBtnMailBoxData)((UIButtonEx)UIButton.current).data;

        MailBoxDlg mailboxDlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");

        if (null != mailboxDlg)
        {
            mailboxDlg.SelectHistoryMail(tBtnData.i64MailID);
        }
    }

    /// <summary>
    /// Asks the "MailContents_New" form to confirm the clicked mail. The form is flagged as a
    /// received mail only while it is not already shown, and build-time subtraction values are
    /// handed over only when positive. Both steps run before ConfirmMail so the form has them when
    /// it acts.
    /// </summary>
    public void OnClickConfirmMail()
    {
        tBtnMailBoxData tBtnData = (tBtnMailBoxData)((UIButtonEx)UIButton.current).data;

        MailBoxContentsDlg mailContentsDlg = UIFormManager.Inst.GetUIForm<MailBoxContentsDlg>("MailContents_New");

        if (null != mailContentsDlg)
        {
            if (!mailContentsDlg.IsShow())
            {
                mailContentsDlg.IsReceiveMail = true;
            }

            // This value comes from the last setter that ran on this row.
            if (m_buildSubtractTime > 0)
            {
                mailContentsDlg.SetBuildSubtractTime(m_buildSubtractTime, m_timeSubtractType);
            }

            mailContentsDlg.ConfirmMail(tBtnData);
        }
    }

    /// <summary>
    /// Finds the atlas for an item kind through the item table. A name match against the three
    /// cached atlases returns that atlas; otherwise the atlas is loaded on each call from the UI
    /// art folder. It returns null, after logging, when the kind is unknown, and null when the
    /// atlas name is empty or the load fails.
    /// </summary>
    public UIAtlas Get_Item_Atlas(int itemkind)
    {
        BaseTable.NrItemBasicInfo nrItemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(itemkind);
        if (nrItemBasicInfo == null)
        {
            NDebug.LogError("NrItemBasicInfo is null : {0}", itemkind);
            return null;
        }

        // Keeps only the lowercased file name, so "Atlas/Foo.prefab" becomes "foo". This is
        // compared with each cached atlas name, also lowercased, which makes the match
        // case-insensitive.
        string atlasName = System.IO.Path.GetFileNameWithoutExtension(nrItemBasicInfo.icon_atlas).ToLower();

        if (string.IsNullOrEmpty(atlasName))
        {
            return null;
        }

        if (atlasName.Equals(m_newImageAtlas.name.ToLower()))
        {
            return m_newImageAtlas;
        }

        if (atlasName.Equals(m_newImageAtlasAttack.name.ToLower()))
        {
            return m_newImageAtlasAttack;
        }

        if (atlasName.Equals(m_IconItemAtlas.name.ToLower()))
        {
            return m_IconItemAtlas;
        }

        // The load path uses the table's full relative path, not the stripped name. For example,
        // "Atlas/Foo" becomes "ArtResources/UI/Atlas/Foo".
        string strAtlasFilePath = string.Format("ArtResources/UI/{0}", nrItemBasicInfo.icon_atlas);

        GameObject goAtlasObject = TsLoaderManager.Instance.Load_Object(strAtlasFilePath, TsLoadRequest.LoadType.None);

        if (goAtlasObject != null)
        {
            return goAtlasObject.GetComponent<UIAtlas>();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the item table's icon sprite for the kind, or an empty string (after logging) when
    /// the kind is unknown. Callers skip it whenever Get_Item_Atlas already returned null for the
    /// same kind.
    /// </summary>
    public string Get_Item_SpriteName(int itemkind)
    {
        BaseTable.NrItemBasicInfo nrItemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(itemkind);
        if (nrItemBasicInfo == null)
        {
            NDebug.LogError("NrItemBasicInfo is null : {0}", itemkind);
            return string.Empty;
        }

        return nrItemBasicInfo.icon_sprite;
    }
}
