/*
 * Fills and drives a mail-detail popup from one server reply, either a mail being claimed
 * (GS_MAILBOX_GET_ACK) or a mail viewed from history (GS_MAILBOX_HISTORY_GET_ACK). Init loads
 * three shared atlases, and SetControl binds the labels, sprites, buttons and up to three reward
 * slots. The two Set*Contents methods then fill the sender title, the reward slots, the body text
 * and the button set. They store the mail's key data on the buttons and remember whether this is a
 * claim and whether a build-time reduction is pending. When a button is pressed, ConfirmMail uses
 * that state either to close, to open a follow-up dialog, or to send the claim request to the
 * server.
 */
using System;
using UnityEngine;
using System.IO;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;



/// <summary>
/// 메일박스
/// </summary>
public class MailBoxContentsDlg : UIForm
{
	/// <summary>
	/// Controls of one reward slot, bound from a child named "Item1", "Item2" or "Item3" under the
	/// Item panel; the Set*Contents methods turn each sub-control on or off to suit the reward
	/// type.
	/// </summary>
	public class rewardInfo
	{
		public Transform	trans					= null;
		public UILabel		lb_level				= null;
		public UILabel		lb_num					= null;
		public UILabel		lb_name					= null;
		public UISprite		spr_icon				= null;
		public UISprite		spr_icon_atb			= null;
		public UILabel		lb_roma_grade			= null;
	};

    /// <summary>
    /// Number of reward slots. It sizes m_rewardInfo and bounds the bind loop in SetControl and the
    /// hide loops at the end of both Set*Contents methods.
    /// </summary>
    const int REWARD_MAX = 3;

	#region member variable
    const string UI_NAME = "MailContent_New";

    private const int MAX_MAIL_ITEM = 10;

    /// <summary>
    /// 제목
    /// </summary>
    private UILabel _labelTitle;
    /// <summary>
    /// 닫기버튼
    /// </summary>
    private UIButtonEx _buttonClose;

    /// <summary>
    /// 아이템(아이템메일일때)
    /// </summary>
    private GameObject _goItem;
    /// <summary>
    /// 아이템 이름
    /// </summary>
    private UILabel _labelItemName;
    /// <summary>
    /// 아이템 개수
    /// </summary>
    private UILabel _labelItemNumber;
    /// <summary>
    /// 아이템 아이콘
    /// </summary>
    private UISprite _spriteItem;
    /// <summary>
    /// 아이템 내용
    /// </summary>
    private UILabel _labelItemContents;

    /// <summary>
    /// 내용(일반메일일때)
    /// </summary>
    private GameObject _goText;
    /// <summary>
    /// 일반 내용
    /// </summary>
    private UILabel _labelTextContents;

    /// <summary>
    /// 수령
    /// </summary>
    private UIButtonEx _buttonReceiveItem;
    /// <summary>
    /// 확인
    /// </summary>
    private UIButtonEx _buttonOk;
    /// <summary>
    /// VIP
    /// </summary>
    private UIButtonEx _buttonVip;
    /// <summary>
    /// 수령 버튼 이름
    /// </summary>
    private UILabel _labelReceiveItem;

    /// <summary>
    /// 아이템 레벨
    /// </summary>
    private UILabel _labelItemLevel;

    /// <summary>
    /// 수령인지 확인인지
    /// </summary>
    private bool _isReceiveMail;

	/// <summary>
	/// Slots are filled in a fixed order by the Set*Contents methods: box, roulette ticket, cash,
	/// rice, item, exploit boost, unit, build-time reduction, exploit, cash worker, rune. Each
	/// filled slot moves the write index on by one.
	/// </summary>
	rewardInfo[]			m_rewardInfo							= new rewardInfo[REWARD_MAX];

	#endregion member variable

	#region property
	/// <summary>
	/// 메일수령여부
	/// </summary>
	public bool IsReceiveMail
    {
        // Set to true by SetReceiveContents and to false by SetHistoryContents. ConfirmMail reads
        // it to choose between claiming the mail and simply closing.
        get { return _isReceiveMail; }
        set { _isReceiveMail = value; }
    }
	#endregion property

	#region Locakl Variable
	/// <summary>
	/// Pending build-time reduction amount for the mail on show, set through SetBuildSubtractTime.
	/// A positive value sends ConfirmMail into the time-reduction path, so Close and both
	/// Set*Contents methods clear it first.
	/// </summary>
	int m_buildSubtractTime = 0;
	/// <summary>
	/// Kind of reduction that goes with m_buildSubtractTime. ConfirmMail passes it to the territory
	/// check and to TimeSubtractDlg.
	/// </summary>
	GameDef.eMAIL_TIMESUBTRACT_TYPE m_timeSubtractType = GameDef.eMAIL_TIMESUBTRACT_TYPE.ETC;

	/// <summary>
	/// Atlases loaded once in Init. Get_Item_Atlas matches item icons against their names before it
	/// loads anything else, and unit portraits are always drawn from _newImageAtlasAttack.
	/// </summary>
	UIAtlas	_newImageAtlas;
	UIAtlas	_newImageAtlasAttack;
	UIAtlas _IconItemAtlas;
	#endregion

    #region Base UI Func
    /// <summary>
    /// 컨트롤 바인드
    /// </summary>
    public override void BindUIControls()
    {
	}
    /// <summary>
    /// 이벤트 바인드
    /// </summary>
    public override void BindUIEvents()
    {
	}

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init()
    {
		// Each atlas prefab is loaded by path and its UIAtlas component is kept. If a load returns
		// null, that field stays null.
		GameObject px = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas", TsLoadRequest.LoadType.None);
		if(null != px)
		{
			_newImageAtlas = px.GetComponent<UIAtlas>();
		}


		GameObject py = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
		if(null != py)
		{
			_newImageAtlasAttack = py.GetComponent<UIAtlas>();
		}


		GameObject pz = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconRunesAtlas", TsLoadRequest.LoadType.None);
		if(null != pz)
		{
			_IconItemAtlas = pz.GetComponent<UIAtlas>();
		}
	}

    /// <summary>
    /// 컨트롤 초기화
    /// </summary>
    public override void SetControl()
    {
        // The click target for every button is the first MonoBehaviour on the scene object
        // "UIEventMail". NGUI's EventDelegate calls the named method on it, so these names must
        // match public methods on that component.
        GameObject bundle = GameObject.Find("UIEventMail");
        MonoBehaviour skill = bundle.GetComponent<MonoBehaviour>();
       

        // Controls are found by child name under fixed container names ("Title", "Win",
        // "01_03.MailDetail"), so renaming objects in the prefab breaks binding.
        Transform title = NkUtil.GetChildNoRecursive(UIObject.transform, "Title");

        //제목
        UIForm.BindControl<UILabel>(title, ref this._labelTitle, "Label_Title", 0);

        //닫기 버튼
        Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        UIForm.BindControl<UIButtonEx>(win, ref this._buttonClose, "CloseButton", 0);

        //아이템이 있는 메일일때
        Transform winMail = NkUtil.GetChildNoRecursive(UIObject.transform, "01_03.MailDetail");
        
        Transform itemTrans = NkUtil.GetChildNoRecursive(winMail, "Item");
        // The Item and Text panels are kept as GameObjects so the Set*Contents methods can show
        // only one of them: Item when the mail has any attachment, Text otherwise.
        this._goItem = itemTrans.gameObject;
        UIForm.BindControl<UILabel>(itemTrans, ref this._labelItemName, "Label_itemName", 0);
        UIForm.BindControl<UILabel>(itemTrans, ref this._labelItemNumber, "Label_itemNumber", 0);
        UIForm.BindControl<UISprite>(itemTrans, ref this._spriteItem, "Sprite_item1", 0);
        UIForm.BindControl<UILabel>(itemTrans, ref this._labelItemContents, "Label_mail", 0);
        UIForm.BindControl<UILabel>(itemTrans, ref this._labelItemLevel, "Label_Level", 0);

        //일반 메일일때
        Transform textTrans = NkUtil.GetChildNoRecursive(winMail, "Text");
        this._goText = textTrans.gameObject;
        UIForm.BindControl<UILabel>(textTrans, ref this._labelTextContents, "Label_mail", 0);


        //수령 버튼
		UIForm.BindControl<UIButtonEx>(UIObject.transform, ref this._buttonReceiveItem, "btn_receiveItem", 0);
        UIForm.BindControl<UIButtonEx>(UIObject.transform, ref this._buttonOk, "btn_ok", 0);
        UIForm.BindControl<UIButtonEx>(UIObject.transform, ref this._buttonVip, "btn_vip", 0);
		// The claim button's label is bound from inside the button itself, so SetReceiveContents
		// can switch its caption between two texts.
		UIForm.BindControl<UILabel>(this._buttonReceiveItem.transform, ref this._labelReceiveItem, "Label_received", 0);


		// Builds one rewardInfo per slot, named Item1..Item3 under the Item panel. For example, i
		// = 0 looks up "Item1".
		for (int i = 0; i < REWARD_MAX; ++i)
		{
			m_rewardInfo[i] = new rewardInfo();

			string itemtag				= string.Format("Item{0}", i + 1);
			m_rewardInfo[i].trans		= NkUtil.GetChildNoRecursive(itemTrans, itemtag);
			UIForm.BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_level, "Label_Level", 0);
			UIForm.BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_num, "Label_itemNumber", 0);
			UIForm.BindControl<UISprite>(m_rewardInfo[i].trans, ref m_rewardInfo[i].spr_icon, "Sprite_item1", 0);
			UIForm.BindControl<UISprite>(m_rewardInfo[i].trans, ref m_rewardInfo[i].spr_icon_atb, "Sprite_ATB", 0);
			UIForm.BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_roma_grade, "Label_Text", 0);
			UIForm.BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_name, "Label_itemName", 0);
		}

        //바인드
        this._buttonClose.onClick.Add(new EventDelegate(skill, "OnClickCloseContents"));
		// The claim, OK and VIP buttons all call the same handler name. They differ only in which
		// one is visible and in the tBtnMailBoxData stored in their data field.
		this._buttonReceiveItem.onClick.Add(new EventDelegate(skill, "OnClickConfirmMail"));
		this._buttonOk.onClick.Add(new EventDelegate(skill, "OnClickConfirmMail"));
		this._buttonVip.onClick.Add(new EventDelegate(skill, "OnClickConfirmMail"));
    }

    /// <summary>
    /// 갱신.
    /// </summary>
    public override void Update()
    {
      
    }
	#endregion

    #region Public Func

    /// <summary>
    /// UI 열기.
    /// </summary>
    public override void Open()
    {
        base.Open();
    }        

    public override void Close()
    {
		// Clears the pending reduction so that a later ConfirmMail on another mail cannot pick up
		// this mail's value.
		m_buildSubtractTime = 0;

        base.Close();
	}

	/// <summary>
	/// UI 숨기기.
	/// </summary>
	public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// UI 보여주기.
    /// </summary>
    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// 메일내용 보고있는지 여부
    /// </summary>
    /// <returns></returns>
    public bool IsShow()
    {
        // Uses activeInHierarchy, so this is false while any parent object is inactive, even if
        // the popup's own object is active.
        return this.UIObject.activeInHierarchy;
    }

    /// <summary>
    /// 메일 수령했을때 
    /// </summary>
    /// <param name="ack"></param>
    public void SetReceiveContents(GS_MAILBOX_GET_ACK ack)
    {
		// Resets state left by an earlier mail before anything else, because SetBuildSubtractTime
		// below sets it only when this mail carries a reduction.
		m_buildSubtractTime = 0;

        // Marks this as a claimable mail, which makes ConfirmMail send a claim request instead of
        // just closing.
        _isReceiveMail = true;

        //버튼 data에 메일아이디 보냄
        CGF_MailBoxDlg.tBtnMailBoxData BtnData = new CGF_MailBoxDlg.tBtnMailBoxData();

        // Copies the fields ConfirmMail needs (mail ID, type, boost kind, cash-worker time, rune
        // kind) into one object shared by all three buttons.
        BtnData.i64MailID					= ack.MailID;
        BtnData.i32MailType					= ack.MailType;
        BtnData.i32ExploitBoostKind			= ack.i32ExploitBoostKind;
        BtnData.i64CashWorkerTime			= ack.i64CashWorkerTime;
        BtnData.i32RuneKind					= ack.i32RuneKind;

        // The same BtnData object goes to every button, so whichever button is visible hands
        // ConfirmMail identical data.
        this._buttonReceiveItem.data		= BtnData;
		this._buttonOk.data					= BtnData;
		this._buttonVip.data				= BtnData;

        //아이템있음
		bool bItem							= false;
		//0개면 아이템 없는 걸로
        if (
				0 < ack.Cash ||
				0 < ack.Rice ||
				0 < ack.Tree ||
				0 < ack.ItemKind ||
				0 < ack.UnitKind ||
				0 < ack.buildTimeSubtract ||
				0 < ack.i32Exploit ||
				0 < ack.i32ExploitBoostKind ||
				0 < ack.i64CashWorkerTime ||
				0 < ack.i32RuneKind ||
				0 < ack.RouletteTicketNum ||
				0 < ack.BoxKind
			)
        {
            // Any single positive attachment field is enough to show the Item panel and, unless
            // the mail type is VIP apply, the claim button.
            bItem = true;

			// The reduction is stored only here, inside the attachment check, together with the
			// kind cast from the packet's int field.
			if( 0 < ack.buildTimeSubtract )
			{
				//시간 감소 박스가 떨어져 있으면 UI 에 표시를 해준다.
				SetBuildSubtractTime(ack.buildTimeSubtract, (GameDef.eMAIL_TIMESUBTRACT_TYPE)ack.timeSubtractType);
			}
		}

		//제목
		string szMailSender				= string.Empty;
        // The popup title shows a sender text. Most mail types map to a fixed localized text, item
        // and GM mails may show the sender's name, and unknown types fall to the default.
        switch ((GameDef.eMAIL_TYPE)ack.MailType)
        {
            case GameDef.eMAIL_TYPE.eMAIL_NORMAL:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("System", 469);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_ITEM:
                string localName		= TKString.NEWString(ack.CharName_Send);
                // An item mail shows the sender character name converted from the packet field. If
                // that name is empty, a fixed system text is used instead.
                szMailSender				= string.IsNullOrEmpty(localName) ? ValtaNix.NTextManager.Instance.GetText("System", 317) : localName;
                break;

            case GameDef.eMAIL_TYPE.eMAIL_RFA:     //신청한 이벤트의 보상을 받는 메일
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("System", 450);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EVENT:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2020);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EVENT_1:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2055);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EVENT_2:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2122);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_GMMEMO:
                {
                    string sender		= TKString.NEWString(ack.CharName_Send);
                    // A GM memo whose sender is empty or exactly "GM" gets the same generic text
                    // as a normal mail. Any other sender name is shown as is.
                    bool empty			= string.IsNullOrEmpty(sender) || sender == "GM";
                    szMailSender		= (empty == true) ? ValtaNix.NTextManager.Instance.GetText("System", 469) : sender;
                }
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EXCHANGE:
            case GameDef.eMAIL_TYPE.eMAIL_EXCHANGE_SERVER:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", "2238", string.Empty);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_VIPAPPLY:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", "2769", string.Empty);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EXCHANGE_CHANGE:
            case GameDef.eMAIL_TYPE.eMAIL_EXCHANGE_VIP:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", "2223", string.Empty);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_MONTHLY:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("System", 499);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_SELECTBOX:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", "2858", string.Empty);
                break;
			// This title comes from the Interface table by number, while the mail body for this
			// type is built further down from the message's "@"-separated fields.
			case GameDef.eMAIL_TYPE.eMAIL_GET_UNIT:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 178);	//이적 히스토리창 제목	//"장수이적 히스토리";
				break;

			case GameDef.eMAIL_TYPE.eMAIL_EVENT_STAGE_MAIL_TREE_REWARD:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2122);	//조조의 발자취 우편 제목 "이벤트담당자"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_ATTENDANCE:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("notify", 365);		//출석 우편 제목 "출석 이벤트 상품"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_MYTHRAID:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("interface", 2820);	//신수 레이드 우편 제목 "운영자"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_GETVIP:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2813);	//진영에서 빠진 VIP 보상 우편 제목 "진영"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_COUPON :
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2954);	//쿠폰이벤트 우편 제목
				break;
			case GameDef.eMAIL_TYPE.eMAIL_GS_CREATE_MYTHTREASURE :
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2878);	//신수의 보물 우편 제목 "1일 1리이벤트 운영자"
				break;

			case GameDef.eMAIL_TYPE.eMAIL_FASHIONITEM :
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2878);	//꾸미기 템 우편 제목 "1일 1리이벤트 운영자"
				break;

            // Types not listed above use the same generic text as eMAIL_NORMAL.
            default:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("System", 469);
                break;
        }
        _labelTitle.text					= szMailSender;

		//첨부된 선물이 있다.	
		int refindex						= 0;
		// refindex is the next free slot. Each branch below that draws a reward writes slot
		// refindex and then adds one. For example, a mail with a box and cash fills slot 0 with
		// the box and slot 1 with the cash, and the loop after the branches hides slot 2.
		if( 0 < ack.BoxKind )
		{
			int reward_item_kind			= ack.BoxKind;

			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(reward_item_kind);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(reward_item_kind);
			}

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_num.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

		//첨부된 선물이 있다.	//루렛 티켓
		if( 0 < ack.RouletteTicketNum )
		{
			int roulette_count						= ack.RouletteTicketNum;
			// The ticket icon is looked up as an item kind: 20001 when RouletteTicketType is 1,
			// otherwise 20000. The icon is set only if Get_Item_Atlas finds an atlas.
			int reward_item_kind					= 20000;
			if( 1 == ack.RouletteTicketType )	//일일 무료 티켓이면
				reward_item_kind					= 20001;

			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas							= Get_Item_Atlas(reward_item_kind);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(reward_item_kind);
			}

			// "{0:N0}" groups thousands, so 12345 tickets shows as "12,345" in an en-US culture,
			// followed by NGUI's "[-]" colour-end tag.
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", roulette_count);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        // Cash and rice each use a fixed item kind for their icon. Their name label comes from a
        // localized template whose "param" slot is filled with the grouped amount.
        if (0 < ack.Cash)
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas							= Get_Item_Atlas(99998);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(99998);
			}

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

			string cash								= ValtaNix.NTextManager.Instance.GetText("System", 470);
			string sztext							= string.Empty;
			// ReplaceParam receives the template followed by name/value pairs and writes the
			// result into sztext.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { cash, "param", string.Format("{0:N0}", ack.Cash) });

			m_rewardInfo[refindex].lb_name.text		= sztext;
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.Cash);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
        }

        if (0 < ack.Rice)
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas							= Get_Item_Atlas(99997);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(99997);
			}

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

			string text								= ValtaNix.NTextManager.Instance.GetText("System", 471);
			string sztext							= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param", string.Format("{0:N0}", ack.Rice) });

			m_rewardInfo[refindex].lb_name.text		= sztext;
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.Rice);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        if (0 < ack.ItemKind)
        {
            // An item reward is drawn only if the item table knows ItemKind. If the lookup returns
            // null, no slot is used and refindex does not move.
            NrItemInfo info							= NrTSingleton<TableItem>.Instance.Get(ack.ItemKind);
            if (null != info)
            {
				m_rewardInfo[refindex].trans.gameObject.SetActive(true);
				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

				UIAtlas atlas						= Get_Item_Atlas(ack.ItemKind);
				if(null != atlas)
				{
					m_rewardInfo[refindex].spr_icon.atlas				= atlas;
					m_rewardInfo[refindex].spr_icon.spriteName			= Get_Item_SpriteName(ack.ItemKind);
				}

				string text							= ValtaNix.NTextManager.Instance.GetText("System", 472);
				string sztext						= string.Empty;
				// The same template (System 472) serves items and units: "param1" gets the name
				// and "param2" gets the grouped count.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param1", info.ITEM_NAME, "param2", string.Format("{0:N0}", ack.ItemNum) });

				m_rewardInfo[refindex].lb_name.text		= sztext;
				m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.ItemNum);

				// Level text is built as "Lv." plus the grouped level, for example "Lv.15".
				m_rewardInfo[refindex].lb_level.text	= string.Format("Lv.{0:N0}", ack.ItemLevel);
		
				refindex++;
            }
        }

        if (0 < ack.i32ExploitBoostKind)
        {
            // The boost is drawn only if its table row exists. Its count label and icon depend on
            // boosttype, as the branches below show.
            NrExploitBoostInfo info					= NrTSingleton<TableExploitBoost>.Instance.Get(ack.i32ExploitBoostKind);
            if (null != info)
            {
                string szCount						= string.Empty;
                //버프종류(2:일수제 , 1:승리횟수 이외에는 일단 0으로)
                if (info.boosttype == 2)
                {
                    // Type 2 shows the row's daycount with the icon of item kind 951.
                    szCount							= string.Format("{0}", info.daycount);

					UIAtlas atlas					= Get_Item_Atlas(951);
					if(null != atlas)
					{
						m_rewardInfo[refindex].spr_icon.atlas			= atlas;
						m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(951);
					}
                }
                else if (info.boosttype == 1)
                {
                    // Type 1 shows wincount with the icon of item kind 950. For any other type the
                    // count stays empty and no icon is assigned, so the sprite keeps what this
                    // slot last showed.
                    szCount							= string.Format("{0}", info.wincount);

					UIAtlas atlas					= Get_Item_Atlas(950);
					if(null != atlas)
					{
						m_rewardInfo[refindex].spr_icon.atlas			= atlas;
						m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(950);
					}
				}

				// Shared slot setup for a boost. It runs after the type branches because they
				// write only the icon.
				m_rewardInfo[refindex].trans.gameObject.SetActive(true);
				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_num.text		= szCount;
				m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
				m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

				refindex++;
			}
		}

        if (0 < ack.UnitKind)
        {
            NrUnitInfo info							= NrTSingleton<TableUnitInfo>.Instance.Get(ack.UnitKind, NrUnitInfoType.BATTLE);
            if (null != info)
            {
                //아이콘이미지/커맨더이름 넣기
				m_rewardInfo[refindex].trans.gameObject.SetActive(true);

				// Unit portraits are not looked up through the item table. The sprite name is
				// built from the unit's Code in lower case: for example, Code "AbC" gives
				// "Pot_abc_attackMain" in the attack atlas.
				m_rewardInfo[refindex].spr_icon.atlas					= _newImageAtlasAttack;
				m_rewardInfo[refindex].spr_icon.spriteName				= string.Format("Pot_{0}_attackMain", info.Code.ToLower());
				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

				string text							= ValtaNix.NTextManager.Instance.GetText("System", 472);
				string sztext						= string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param1", info.Name, "param2", string.Format("{0:N0}", ack.UnitNum) });

				m_rewardInfo[refindex].lb_name.text		= sztext;
				m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.UnitNum);
				m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

				refindex++;
			}
		}

        // The reduction slot shows the amount through PublicMethod.ConvertTimeShortString, and its
        // name is the same Interface 1609 text that also becomes the claim button caption below.
        if (0 < ack.buildTimeSubtract)
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas							= Get_Item_Atlas(900);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(900);
			}

			m_rewardInfo[refindex].lb_name.text		= ValtaNix.NTextManager.Instance.GetText("Interface", 1609);
			m_rewardInfo[refindex].lb_num.text		= PublicMethod.ConvertTimeShortString(ack.buildTimeSubtract);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        if( 0 < ack.i32Exploit )
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			// Exploit passes the raw int as "param1" into template System 473, while the count
			// label shows it grouped.
			UIAtlas atlas							= Get_Item_Atlas(99999);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(99999);
			}

			string text								= ValtaNix.NTextManager.Instance.GetText("System", 473);
			string sztext							= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param1", ack.i32Exploit });

			m_rewardInfo[refindex].lb_name.text				= sztext;
			m_rewardInfo[refindex].lb_num.text				= string.Format("{0:N0}[-]", ack.i32Exploit);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        // The 64-bit worker time is cast to int before it is formatted. The extra true argument
        // selects another formatting mode of ConvertTimeShortString.
        if( 0 < ack.i64CashWorkerTime )
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas							= Get_Item_Atlas(970);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(970);
			}

			// This slot sets only lb_num and leaves lb_name unchanged.
			m_rewardInfo[refindex].lb_num.text		= PublicMethod.ConvertTimeShortString((int)ack.i64CashWorkerTime, true);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);
			
			refindex++;
        }

        if( 0 < ack.i32RuneKind )
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			// The slot is switched on before the lookup. If no row exists for this kind and level,
			// the slot stays active with its previous contents and refindex does not move.
			NrItemBasicInfo info					= NrTSingleton<TableItemBasicInfo>.Instance.Get(ack.i32RuneKind, ack.i32RuneLevel);
			if(null != info)
			{
				UIAtlas atlas						= Get_Item_Atlas(ack.i32RuneKind);
				if(null != atlas)
				{
					m_rewardInfo[refindex].spr_icon.atlas			= atlas;
					m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(ack.i32RuneKind);
				}

				m_rewardInfo[refindex].lb_name.text		= ValtaNix.NTextManager.Instance.GetText(info.text_type_name, info.text_key_name, string.Empty);

				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(true);
				// The attribute badge sprite comes from the rune detail table for this kind and
				// level. It only changes spriteName and keeps the badge's current atlas.
				m_rewardInfo[refindex].spr_icon_atb.spriteName		= NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(ack.i32RuneKind, ack.i32RuneLevel);

				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(true);
				// The grade label is turned on first and then turned off again when no detail row
				// exists. Otherwise its text comes from the "item" text table through the compose
				// row for the rune's grade.
				NrRuneDetailInfo detailInfo		= NrTSingleton<TableRuneDetailInfo>.Instance.Get(ack.i32RuneKind, ack.i32RuneLevel);
				if (null == detailInfo)
				{
					m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
				}
				else
				{
					NrRuneComposeInfo composeInfo	= NrTSingleton<TableRuneCompose>.Instance.Get(detailInfo.grade);
					m_rewardInfo[refindex].lb_roma_grade.text = ValtaNix.NTextManager.Instance.GetText("item", composeInfo.grade_text_key);
				}

				// For runes the count label shows the rune level rather than a quantity.
				m_rewardInfo[refindex].lb_num.text		= ack.i32RuneLevel.ToString();
				m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
				m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

				refindex++;
			}
		}

		// Hides every slot past the last one filled, so slots used by an earlier mail do not stay
		// visible.
		for (int i = refindex; i < REWARD_MAX; ++i)
		{
			m_rewardInfo[i].trans.gameObject.SetActive(false);
		}
	
		// The claim button reads Interface 1609 when the mail carries a build-time reduction and
		// Interface 463 otherwise. ConfirmMail sends the reduction case to TimeSubtractDlg instead
		// of claiming at once.
		if( 0 < ack.buildTimeSubtract )
			_labelReceiveItem.text				= ValtaNix.NTextManager.Instance.GetText("Interface", 1609);
		else
			_labelReceiveItem.text				= ValtaNix.NTextManager.Instance.GetText("Interface", 463);

		//본문           
		if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_SYSTEM)
		{
			//시스템 메시지는 파싱해준다.
			ValtaNix.NParamString ns				= new ValtaNix.NParamString();
			// System mail bodies are parameter strings. NParamString resolves them against the
			// text manager, and ReplaceParam is then run with only the resolved string and no
			// name/value pairs.
			string resultStr					= ns.ParseParamString(TKString.NEWString(ack.Msg), ValtaNix.NTextManager.Instance);
			string sztext 						= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { resultStr });

			// Both body labels get the same text, so it shows whichever of the Item and Text
			// panels is made visible below.
			_labelTextContents.text				= sztext;
			_labelItemContents.text				= sztext;
		}
		else if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_ITEM)
		{
			string localStr						= TKString.NEWString(ack.Msg);
			// An item mail with an empty message falls back to text System 323.
			_labelItemContents.text				= string.IsNullOrEmpty(localStr) ? ValtaNix.NTextManager.Instance.GetText("System", 323) : localStr;
			_labelTextContents.text				= _labelItemContents.text;
		}
		else if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_GET_UNIT)	//장수 이적 메일
		{
			string localStr						= TKString.NEWString(ack.Msg);
			string sztext						= string.Empty;

			char[] cSeperator					= new char[32];
			TKString.StringChar("@", ref cSeperator);
			// The message is split on the separator chars that TKString.StringChar writes from "@"
			// into a 32-char buffer, and field 1 is expected to hold the unit kind.
			string[] tempStr					= localStr.Split(cSeperator);

			int kind							= 0;
			try
			{
				// If there is no field 1 or it is not a number, the exception is only logged and
				// kind stays 0.
				kind							= int.Parse(tempStr[1]);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log(e);
			}

			// Looks up the unit with a fixed second argument of 1 and the OUTGAME info type. With
			// a kind of 0 or an unknown kind the lookup can fail, leaving sztext empty.
			NrUnitInfo info						= NrTSingleton<TableUnitInfo>.Instance.Get(kind, 1, NrUnitInfoType.OUTGAME);	//아군 이적 문구 고정
			if(null != info)
			{
				// The raw message is replaced by the fixed template System 178, and its
				// "generalname" slot gets the unit's localized name.
				localStr = ValtaNix.NTextManager.Instance.GetText("System", 178);	//아군 이적 문구 고정			//"%generalname% 이(가) 우리 진영으로 이적해 왔습니다.\n잘 대해주시기를 바랍니다.";

				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] 
				{
					localStr, 
					"generalname", ValtaNix.NTextManager.Instance.GetText(info.NameLangType, info.NameLangIDX, string.Empty) 
				});
			}

			// When the unit lookup failed, both body labels are cleared to an empty string.
			_labelTextContents.text				= sztext;
			_labelItemContents.text				= sztext;
		}
		else
		{
			// Every other type shows the converted message text unchanged.
			string localStr						= TKString.NEWString(ack.Msg);
			_labelTextContents.text				= localStr;
			_labelItemContents.text				= localStr;
		}

		//아이템 있으면
		this._goItem.SetActive(bItem);
		// Exactly one of the two content panels is active: Item when any attachment exists, Text
		// otherwise.
		this._goText.SetActive(!bItem);


        //버튼 눌렀을때 유형에 따라서(반쯤 디폴트)
        if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_VIPAPPLY)
        {
            // VIP-apply mails show only the VIP button, whatever they carry. Otherwise the claim
            // button appears with attachments and the OK button without them.
            _buttonReceiveItem.gameObject.SetActive(false);
            _buttonOk.gameObject.SetActive(false);
            _buttonVip.gameObject.SetActive(true);
        }
        else
        {
            _buttonReceiveItem.gameObject.SetActive(bItem);
            _buttonOk.gameObject.SetActive(!bItem);
            _buttonVip.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// 메일 내역 확인했을때
	/// </summary>
	/// <param name="ack"></param>
	public void SetHistoryContents(GS_MAILBOX_HISTORY_GET_ACK ack)
    {
		// Clears any reduction left from a mail shown earlier. Inside the attachment check below
		// it can be set again, but in history mode ConfirmMail closes before reading it.
		m_buildSubtractTime = 0;

		// History mode: ConfirmMail will only close, or open the VIP info dialog first for
		// VIP-apply mails.
		_isReceiveMail = false;

        //버튼 data에 메일아이디 보냄
        CGF_MailBoxDlg.tBtnMailBoxData BtnData = new CGF_MailBoxDlg.tBtnMailBoxData();
        BtnData.i64MailID				= ack.MailID;
        BtnData.i32MailType				= ack.MailType;
        BtnData.i32ExploitBoostKind		= ack.i32ExploitBoostKind;
        BtnData.i64CashWorkerTime		= ack.i64CashWorkerTime;
        BtnData.i32RuneKind				= ack.i32RuneKind;

		// Only OK and VIP get data here, because in history mode the claim button is never shown.
		this._buttonOk.data				= BtnData;
		this._buttonVip.data			= BtnData;

        //아이템있음
		bool bItem						= false;
		//0개면 아이템 없는 걸로
        if (
			0 < ack.Cash || 
			0 < ack.Rice || 
			0 < ack.Tree || 
			0 < ack.ItemKind ||
			0 < ack.UnitKind ||
			0 < ack.buildTimeSubtract ||
			0 < ack.i32Exploit ||
			0 < ack.i32ExploitBoostKind ||
			0 < ack.i64CashWorkerTime ||
			0 < ack.i32RuneKind ||
			0 < ack.RouletteTicketNum ||
			0 < ack.BoxKind
			)
        {
            // The same attachment test as in claim mode. Here it only chooses between the Item and
            // Text panels.
            bItem = true;

			if( 0 < ack.buildTimeSubtract )
			{
				//시간 감소 박스가 떨어져 있으면 UI 에 표시를 해준다.
				SetBuildSubtractTime(ack.buildTimeSubtract, (GameDef.eMAIL_TIMESUBTRACT_TYPE)ack.timeSubtractType);
			}
		}

		//제목
		string szMailSender				= string.Empty;
        // Title mapping matches SetReceiveContents case for case.
        switch ((GameDef.eMAIL_TYPE)ack.MailType)
        {
            case GameDef.eMAIL_TYPE.eMAIL_NORMAL:
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("System", 469);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_ITEM:
				string localName		= TKString.NEWString(ack.CharName_Send);
                szMailSender				= string.IsNullOrEmpty(localName) ? ValtaNix.NTextManager.Instance.GetText("System", 317) : localName;
                break;

            case GameDef.eMAIL_TYPE.eMAIL_RFA:     //신청한 이벤트의 보상을 받는 메일
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("System", 450);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EVENT:
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("Interface", 2020);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EVENT_1:
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("Interface", 2055);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EVENT_2:
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("Interface", 2122);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_GMMEMO:
                {
					string sender		= TKString.NEWString(ack.CharName_Send);
                    bool empty			= string.IsNullOrEmpty(sender) || sender == "GM";
                    szMailSender		= (empty == true) ? ValtaNix.NTextManager.Instance.GetText("System", 469) : sender;
                }
                break;

            case GameDef.eMAIL_TYPE.eMAIL_EXCHANGE:
            case GameDef.eMAIL_TYPE.eMAIL_EXCHANGE_SERVER:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", "2238", string.Empty);
                break;

            case GameDef.eMAIL_TYPE.eMAIL_VIPAPPLY:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", "2769", string.Empty);
				break;

            case GameDef.eMAIL_TYPE.eMAIL_MONTHLY:
                szMailSender			= ValtaNix.NTextManager.Instance.GetText("System", 499);
               break;

            case GameDef.eMAIL_TYPE.eMAIL_SELECTBOX:
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("Interface", "2858", string.Empty);
                break;

			case GameDef.eMAIL_TYPE.eMAIL_GET_UNIT:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 178);	//이적 히스토리창 제목	//"장수이적 히스토리";
				break;

			case GameDef.eMAIL_TYPE.eMAIL_EVENT_STAGE_MAIL_TREE_REWARD:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2122);		//조조의 발자취 우편 제목 "이벤트담당자"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_ATTENDANCE:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("notify", 365);		//출석 우편 제목 "출석 이벤트 상품"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_MYTHRAID:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("interface", 2820);	//신수 레이드 우편 제목 "운영자"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_GETVIP:
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2813);	//진영에서 빠진 VIP 보상 우편 제목 "진영"
				break;
			case GameDef.eMAIL_TYPE.eMAIL_COUPON :
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2954);	//쿠폰이벤트 우편 제목
				break;
			case GameDef.eMAIL_TYPE.eMAIL_GS_CREATE_MYTHTREASURE :
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2878);	//신수의 보물 우편 제목 "1일 1리이벤트 운영자"
				break;

			case GameDef.eMAIL_TYPE.eMAIL_FASHIONITEM :
				szMailSender			= ValtaNix.NTextManager.Instance.GetText("Interface", 2878);	//꾸미기 템 우편 제목 "1일 1리이벤트 운영자"
				break;

            default:
               szMailSender				= ValtaNix.NTextManager.Instance.GetText("System", 469);
                break;
        }
        _labelTitle.text					= szMailSender;

		//첨부된 선물이 있다.	
		int refindex						= 0;
		// Reward slots are filled in the same order and with the same rules as in claim mode, so a
		// mail looks the same in both views.
		if( 0 < ack.BoxKind )
		{
			int reward_item_kind			= ack.BoxKind;

			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(reward_item_kind);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(reward_item_kind);
			}

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_num.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

		//첨부된 선물이 있다.	//루렛 티켓
		if( 0 < ack.RouletteTicketNum )
		{
			int roulette_count						= ack.RouletteTicketNum;
			int reward_item_kind					= 20000;
			if( 1 == ack.RouletteTicketType )	//일일 무료 티켓이면
				reward_item_kind					= 20001;

			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(reward_item_kind);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(reward_item_kind);
			}

			// The count gets the same "{0:N0}[-]" format as in claim mode. For example, 3 tickets
			// shows "3[-]" before NGUI drops the tag.
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", roulette_count);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        if (0 < ack.Cash)
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(99998);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(99998);
			}

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

			string text						= ValtaNix.NTextManager.Instance.GetText("System", 470);
			string sztext					= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param", string.Format("{0:N0}", ack.Cash) });

			m_rewardInfo[refindex].lb_name.text		= sztext;
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.Cash);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
        }

        if (0 < ack.Rice)
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(99997);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(99997);
			}

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

			string text						= ValtaNix.NTextManager.Instance.GetText("System", 471);
			string sztext					= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param", string.Format("{0:N0}", ack.Rice) });

			m_rewardInfo[refindex].lb_name.text		= sztext;
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.Rice);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        // An item that the table does not know gives no slot, and refindex stays where it was.
        if (0 < ack.ItemKind)
        {
            NrItemInfo info					= NrTSingleton<TableItem>.Instance.Get(ack.ItemKind);
            if (null != info)
            {
				m_rewardInfo[refindex].trans.gameObject.SetActive(true);

				UIAtlas atlas				= Get_Item_Atlas(ack.ItemKind);
				if(null != atlas)
				{
					m_rewardInfo[refindex].spr_icon.atlas			= atlas;
					m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(ack.ItemKind);
				}

				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

				string text					= ValtaNix.NTextManager.Instance.GetText("System", 472);
				string sztext				= string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param1", info.ITEM_NAME, "param2", string.Format("{0:N0}", ack.ItemNum) });

				m_rewardInfo[refindex].lb_name.text		= sztext;
				m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.ItemNum);
				m_rewardInfo[refindex].lb_level.text	= string.Format("Lv.{0:N0}", ack.ItemLevel);

				refindex++;
            }
        }

        // Boost slots follow the same type-2 day count / type-1 win count rule as in claim mode.
        if (0 < ack.i32ExploitBoostKind)
        {
            NrExploitBoostInfo info			= NrTSingleton<TableExploitBoost>.Instance.Get(ack.i32ExploitBoostKind);
            if (null != info)
            {
                string szCount				= string.Empty;
                //버프종류(2:일수제 , 1:승리횟수 이외에는 일단 0으로)
                if (info.boosttype == 2)
                {
                    szCount					= string.Format("{0}", info.daycount);

					UIAtlas atlas			= Get_Item_Atlas(951);
					if(null != atlas)
					{
						m_rewardInfo[refindex].spr_icon.atlas			= atlas;
						m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(951);
					}
                }
                else if (info.boosttype == 1)
                {
                    szCount					= string.Format("{0}", info.wincount);

					UIAtlas atlas			= Get_Item_Atlas(950);
					if(null != atlas)
					{
						m_rewardInfo[refindex].spr_icon.atlas			= atlas;
						m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(950);
					}
                }

				m_rewardInfo[refindex].lb_num.text		= szCount;
				m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
				m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

                refindex++;
			}
		}

        if (0 < ack.UnitKind)
        {
            // Unit lookup uses the BATTLE info type, while the body text of eMAIL_GET_UNIT uses
            // OUTGAME.
            NrUnitInfo info					= NrTSingleton<TableUnitInfo>.Instance.Get(ack.UnitKind, NrUnitInfoType.BATTLE);
            if (null != info)
            {
                //아이콘이미지/커맨더이름
				m_rewardInfo[refindex].trans.gameObject.SetActive(true);

				m_rewardInfo[refindex].spr_icon.atlas					= _newImageAtlasAttack;
				m_rewardInfo[refindex].spr_icon.spriteName				= string.Format("Pot_{0}_attackMain", info.Code.ToLower());
				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

				string text						= ValtaNix.NTextManager.Instance.GetText("System", 472);
				string sztext					= string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param1", info.Name, "param2", string.Format("{0:N0}", ack.UnitNum) });

				m_rewardInfo[refindex].lb_name.text		= sztext;
				m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.UnitNum);
				m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

				refindex++;
			}
		}

        if (0 < ack.buildTimeSubtract)
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(900);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(900);
			}

			m_rewardInfo[refindex].lb_name.text		= ValtaNix.NTextManager.Instance.GetText("Interface", 1609);
			m_rewardInfo[refindex].lb_num.text		= PublicMethod.ConvertTimeShortString(ack.buildTimeSubtract);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        if( 0 < ack.i32Exploit )
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);
			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);

			UIAtlas atlas					= Get_Item_Atlas(99999);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(99999);
			}

			string text						= ValtaNix.NTextManager.Instance.GetText("System", 473);
			string sztext					= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { text, "param1", ack.i32Exploit });

			m_rewardInfo[refindex].lb_name.text		= sztext;
			m_rewardInfo[refindex].lb_num.text		= string.Format("{0:N0}[-]", ack.i32Exploit);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        if( 0 < ack.i64CashWorkerTime )
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			UIAtlas atlas					= Get_Item_Atlas(970);
			if(null != atlas)
			{
				m_rewardInfo[refindex].spr_icon.atlas			= atlas;
				m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(970);
			}

			m_rewardInfo[refindex].lb_num.text		= PublicMethod.ConvertTimeShortString((int)ack.i64CashWorkerTime, true);

			m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
			m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
			m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

			refindex++;
		}

        if( 0 < ack.i32RuneKind )
        {
			m_rewardInfo[refindex].trans.gameObject.SetActive(true);

			// As in claim mode, the slot is switched on before the lookup and is not counted if
			// the lookup fails.
			NrItemBasicInfo info			= NrTSingleton<TableItemBasicInfo>.Instance.Get(ack.i32RuneKind, ack.i32RuneLevel);
			if(null != info)
			{
				UIAtlas atlas				= Get_Item_Atlas(ack.i32RuneKind);
				if(null != atlas)
				{
					m_rewardInfo[refindex].spr_icon.atlas			= atlas;
					m_rewardInfo[refindex].spr_icon.spriteName		= Get_Item_SpriteName(ack.i32RuneKind);
				}
				m_rewardInfo[refindex].spr_icon_atb.gameObject.SetActive(true);
				m_rewardInfo[refindex].spr_icon_atb.spriteName			= NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(ack.i32RuneKind, ack.i32RuneLevel);

				m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(true);
				NrRuneDetailInfo detailInfo	= NrTSingleton<TableRuneDetailInfo>.Instance.Get(ack.i32RuneKind, ack.i32RuneLevel);
				if(null == detailInfo)
				{
					m_rewardInfo[refindex].lb_roma_grade.gameObject.SetActive(false);
				}
				else
				{
					NrRuneComposeInfo composeInfo	= NrTSingleton<TableRuneCompose>.Instance.Get(detailInfo.grade);
					m_rewardInfo[refindex].lb_roma_grade.text			= ValtaNix.NTextManager.Instance.GetText("item", composeInfo.grade_text_key);
				}

				m_rewardInfo[refindex].lb_num.text		= ack.i32RuneLevel.ToString();
				m_rewardInfo[refindex].lb_num.gameObject.SetActive(true);
				m_rewardInfo[refindex].lb_level.gameObject.SetActive(false);

				refindex++;
			}
		}

		// Sets every slot in one pass: indices below refindex are shown and the rest hidden. For
		// example, refindex 2 shows slots 0 and 1 and hides slot 2.
		for (int i = 0; i < REWARD_MAX; ++i)
		{
			bool bShow							= i < refindex ? true : false;
			m_rewardInfo[i].trans.gameObject.SetActive(bShow);
		}

		//본문           
		if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_SYSTEM)
		{
			//시스템 메시지는 파싱해준다.
			ValtaNix.NParamString ns				= new ValtaNix.NParamString();
			string resultStr					= ns.ParseParamString(TKString.NEWString(ack.Msg), ValtaNix.NTextManager.Instance);
			string sztext 						= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] { resultStr });

			_labelTextContents.text				= sztext;
			_labelItemContents.text				= sztext;
		}
		else if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_ITEM)
		{
			string localStr						= TKString.NEWString(ack.Msg);
			_labelItemContents.text				= string.IsNullOrEmpty(localStr) ? ValtaNix.NTextManager.Instance.GetText("System", 323) : localStr;
			_labelTextContents.text				= _labelItemContents.text;
		}
		else if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_GET_UNIT)	//장수 이적 메일
		{
			string localStr						= TKString.NEWString(ack.Msg);
			string sztext						= string.Empty;

			char[] cSeperator					= new char[32];
			TKString.StringChar("@", ref cSeperator);
			string[] tempStr					= localStr.Split(cSeperator);

			int kind							= 0;
			try
			{
				kind							= int.Parse(tempStr[1]);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log(e);
			}

			NrUnitInfo info						= NrTSingleton<TableUnitInfo>.Instance.Get(kind, 1, NrUnitInfoType.OUTGAME);	//아군 이적 문구 고정
			if(null != info)
			{
				localStr = ValtaNix.NTextManager.Instance.GetText("System", 178);	//아군 이적 문구 고정			//"%generalname% 이(가) 우리 진영으로 이적해 왔습니다.\n잘 대해주시기를 바랍니다.";

				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztext, new object[] 
				{
					localStr, 
					"generalname", ValtaNix.NTextManager.Instance.GetText(info.NameLangType, info.NameLangIDX, string.Empty) 
				});
			}

			_labelTextContents.text				= sztext;
			_labelItemContents.text				= sztext;
		}
		else
		{
			string localStr						= TKString.NEWString(ack.Msg);
			_labelTextContents.text				= localStr;
			_labelItemContents.text				= localStr;
		}

		//아이템 있으면
		this._goItem.SetActive(bItem);
		this._goText.SetActive(!bItem);

        //버튼 눌렀을때 유형에 따라서(반쯤 디폴트)
        if (ack.MailType == (int)GameDef.eMAIL_TYPE.eMAIL_VIPAPPLY)
        {
            _buttonReceiveItem.gameObject.SetActive(false);
            _buttonOk.gameObject.SetActive(false);
            _buttonVip.gameObject.SetActive(true);
        }
        else
        {
            // History mails never show the claim button. OK is shown unless the mail is a VIP
            // apply.
            _buttonReceiveItem.gameObject.SetActive(false);
            _buttonOk.gameObject.SetActive(true);
            _buttonVip.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Stores the reduction amount and kind that ConfirmMail reads. Both Set*Contents methods call
	/// this only when buildTimeSubtract is positive, after clearing the amount.
	/// </summary>
	public void SetBuildSubtractTime(int buildSubtractTime, GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType)
	{
		m_buildSubtractTime = buildSubtractTime;
		m_timeSubtractType	= timeSubtractType;
	}

    /// <summary>
    /// 수령 or 확인 버튼 눌렀을 때 
    /// </summary>
    public void ConfirmMail( CGF_MailBoxDlg.tBtnMailBoxData a_BtnData )
    {
        // History view or an already handled mail: close without sending anything. For VIP-apply
        // mails the VIP info dialog opens first.
        if( false == _isReceiveMail)
        {
            //단순 확인
            if( a_BtnData.i32MailType == (int)GameDef.eMAIL_TYPE.eMAIL_VIPAPPLY )
            {
                UIFormManager.Instance.OpenUIForm<VipInfoDlg>("VipInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
            }

            this.Close();

            return;
        }

		// The reduction path comes before every other claim check and returns on each branch, so a
		// mail with a reduction never reaches the claim request sent below.
		if( 0 < m_buildSubtractTime )
		{
			// In the COMBAT scene a notice is shown and the pending reduction is cleared, and the
			// popup stays open.
			if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.COMBAT)
			{
				string text		= ValtaNix.NTextManager.Instance.GetText("Notify", 223);
				GlobalFunc.SetSystemMessage( text, GameDef.eSYSTEM_MESSAGE_TYPE.EMERGENCY_NOTIFY, 0);
				m_buildSubtractTime = 0;
				return;
			}
			
			// If the territory has no work this reduction kind can apply to, a notice is shown and
			// the pending value is cleared.
			if( false == NrTSingleton<CTerritory>.Instance.ExistSubtractTimeAbleWorks(m_timeSubtractType) )
			{
				string text		= ValtaNix.NTextManager.Instance.GetText("Notify", 226);
				GlobalFunc.SetSystemMessage( text, GameDef.eSYSTEM_MESSAGE_TYPE.EMERGENCY_NOTIFY, 0);
				m_buildSubtractTime = 0;
				return;
			}

			// TimeSubtractDlg gets the mail ID, amount and kind, and this popup closes. No claim
			// request is sent from here.
			TimeSubtractDlg dlg = UIFormManager.Instance.OpenUIForm<TimeSubtractDlg>("TimeSubtract", TsLoadRequest.LoadType.None, "UI Root (2D)");
			dlg.SetData(a_BtnData.i64MailID, m_buildSubtractTime, m_timeSubtractType);
			this.Close();

			return;
		}

		// A boost mail is claimed only if the boost manager allows buying that boost kind.
		// Otherwise the method returns and the popup stays open.
		if(0 < a_BtnData.i32ExploitBoostKind)
		{
			if (false == NrTSingleton<ExploitBoostManager>.Instance.Can_BuyExploitBoost(a_BtnData.i32ExploitBoostKind))
				return;
		}

		if(0 < a_BtnData.i64CashWorkerTime)
		{
			// A cash-worker mail stops here when isCashWorkerPurchase returns anything other than
			// 0.
			if (0 != NrTSingleton<CashTerritoryWorker>.Instance.isCashWorkerPurchase())
				return;
		}

		// For VIP-apply mails the VIP info dialog opens, and the claim request below is still
		// sent.
		if (a_BtnData.i32MailType == (int)GameDef.eMAIL_TYPE.eMAIL_VIPAPPLY)
		{
			UIFormManager.Instance.OpenUIForm<VipInfoDlg>("VipInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}

		//룬 인벤토리가 가득 차 있으면 받을 수 없다.
		NrItemBasicInfo runeInfo			= NrTSingleton<TableItemBasicInfo>.Instance.Get(a_BtnData.i32RuneKind);
		// The rune check runs only if the item table has a row for i32RuneKind and that row is a
		// RUNE. If the rune inventory has no room for one more, system message 75 is shown and
		// nothing is sent.
		if (null != runeInfo && runeInfo.itemType == GameDef.eITEM_TYPE.RUNE)
		{
			if (NrTSingleton<Inventory>.Instance.isFullRuneInventory(1))
			{
				GlobalFunc.SetSystemMessage(75, string.Empty, string.Empty);
				return;
			}
		}

		// The claim request repeats the mail ID together with the boost kind, worker time and rune
		// kind carried on the button data.
		PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ req = new PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ();
		req.MailID						= a_BtnData.i64MailID;
		req.i32ExploitBoostKind			= a_BtnData.i32ExploitBoostKind;
		req.i64CashWorkerTime			= a_BtnData.i64CashWorkerTime;
		req.RuneKind					= a_BtnData.i32RuneKind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_APPENDING_GET_REQ, req);

        // After sending, the mail list dialog, if one is open, is told to update its received-mail
        // display, and this popup closes.
        MailBoxDlg dlgMail = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlgMail)
            dlgMail.SetReceiveMailUI();

		this.Close();
    }
    #endregion
   
	/// <summary>
	/// Resolves an item kind to its icon atlas. It looks up the kind's icon_atlas path, reuses one
	/// of the three atlases loaded in Init when the file name matches, and otherwise loads the
	/// atlas from ArtResources/UI. It returns null for an unknown kind, an empty name or a failed
	/// load.
	/// </summary>
	public UIAtlas Get_Item_Atlas(int itemkind)
	{
		NrItemBasicInfo info					= NrTSingleton<TableItemBasicInfo>.Instance.Get(itemkind);
		if(null == info)
		{
			NDebug.LogError("NrItemBasicInfo is null : {0}", itemkind);
			return null;
		}

		// The directory and extension are dropped and the name is lower-cased before matching. For
		// example, "Atlas/NewImageAtlas.prefab" becomes "newimageatlas", which matches
		// _newImageAtlas if its object name is NewImageAtlas.
		string szName							= System.IO.Path.GetFileNameWithoutExtension(info.icon_atlas).ToLower();
		if(true == string.IsNullOrEmpty(szName))
		{
			return null;
		}
		else
		{
			// Matching is case-insensitive against the loaded atlases' object names, checked in
			// the order they were loaded in Init.
			if(true == string.Equals(szName, _newImageAtlas.name.ToLower()))
			{
				return _newImageAtlas;
			}
			else if(true == string.Equals(szName, _newImageAtlasAttack.name.ToLower()))
			{
				return _newImageAtlasAttack;
			}
			else if(true == string.Equals(szName, _IconItemAtlas.name.ToLower()))
			{
				return _IconItemAtlas;
			}
			else
			{
				// The load uses the full icon_atlas value from the table, with its folders and
				// extension, under "ArtResources/UI/". Atlases loaded here are not cached, so each
				// call loads again.
				string szPath					= string.Format("ArtResources/UI/{0}", info.icon_atlas);
				GameObject go					= TsLoaderManager.Instance.Load_Object(szPath, TsLoadRequest.LoadType.None);
				if(null != go)
				{
					return go.GetComponent<UIAtlas>();
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Gives the icon_sprite name of an item kind, or an empty string with an error log when the
	/// table has no row. Callers use it together with Get_Item_Atlas for the same kind.
	/// </summary>
	public string Get_Item_SpriteName(int itemkind)
	{
		NrItemBasicInfo info					= NrTSingleton<TableItemBasicInfo>.Instance.Get(itemkind);
		if(null == info)
		{
			NDebug.LogError("NrItemBasicInfo is null : {0}", itemkind);
			return string.Empty;
		}

		return info.icon_sprite;
	}

}
