/*
 * Drives the main game HUD: it binds NGUI widgets from a fixed child hierarchy, wires click
 * handlers, and shows or hides its corner groups for own-territory, visited-territory and
 * defense-battle modes. Most members read fields that only SetControl assigns, so SetControl must
 * run before Open, Update or any setter. SetControl also registers the mission and mail rows that
 * ShowAlarmButton and UpdateAlarmButton stack vertically. Update polls each frame for notice
 * changes, the lobby chat timer and the cash worker effect. Much of the state lives in singletons
 * such as the mission preview flags, the notice change stamp and the last chat time, which this
 * dialog both reads and writes, while click handlers open other forms, send server packets or
 * reserve stage moves.
 */
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIForm-derived HUD whose widget fields are filled by SetControl; the BindUIControls,
/// BindUIEvents and Init overrides do no work.
/// </summary>
public class MainDlg : UIForm
{
	/// <summary>
	/// Keys of _alarmList. SetAlarmControl registers only MAIN_MISSION, SUB_MISSION and MAIL_BOX,
	/// and ShowAlarmButton ignores any key that was not registered there.
	/// </summary>
	public enum eAlarmType
	{
		MAIN_MISSION,
		SUB_MISSION,
		MAIL_BOX,
		NPC_GUIDE,
		EVENT
	}

	/// <summary>
	/// Separate from MenuNoticeManager.eNoticeType, which is the enum Update_MenuNotice iterates
	/// and switches on.
	/// </summary>
	public enum eNoticeType
	{
		BATTLE_RECORD,
		FRIEND,
		GUILD,
		UNIT_CONDITION,
		ACHIEVEMENT
	}

	/// <summary>
	/// Selects which corner groups SetShowType activates; each case writes every visibility flag
	/// explicitly.
	/// </summary>
	public enum eShowType
	{
		TERRITORY,
		VISIT_TERRITORY,
		DEFENSE_BATTLE
	}

	private const string UI_NAME = "yMainUI_New9";

	/// <summary>
	/// Equals the number of TweenAlpha components SetControl expects on each more-info label, where
	/// index 0 fades in and index 1 fades out.
	/// </summary>
	private const int MAX_MORE_INFO_ALPHA_ANI_COUNT = 2;

	/// <summary>
	/// Milliseconds. UpdateChatCtrl uses the same value as a literal, so the chat button reappears
	/// in the lobby five minutes after the last chat listing.
	/// </summary>
	private const int CHAT_UI_HIDE_TIME_CHECK = 300000;

	private UIButtonEx _buttonShieldTimeMoreInfo;

	private TweenAlpha _alphaShieldTimeShow;

	private TweenAlpha _alphaShieldTimeHide;

	private UIButtonEx _buttonMaxResourceMoreInfo;

	private Transform _MarketAvailable;

	private UILabel _labelMarketAbailable;

	private Transform Trans_ChatAvailable;

	private Transform Trans_PvpNotice;

	private Transform _ShieldTime;

	private Transform _TopLeft;

	private Transform _TopRight;

	private Transform _TopLeft_VisitOther;

	private Transform _BottomLeft;

	private Transform _BottomLeft_VisitOther;

	private Transform _BottomRight_VisitOther;

	private Transform _BottomRight;

	private Transform _trans_resource;

	private UISprite _spriteCashEffect;

	private UISprite _spriteCashIcon;

	private UILabel _labelCash;

	private UISprite _spriteResource1Effect;

	private UISprite _spriteResource1Icon;

	private UILabel _labelResource1Qty;

	private UISlider _sliderResource1;

	private UILabel _labelMaxResource;

	private TweenAlpha _alphaMaxResourceShow;

	private TweenAlpha _alphaMaxResourceHide;

	public GameObject _goRewardCash;

	public UISprite _spriteRewardCash;

	public Transform _transBeginnerAchievement;

	public UIButtonEx _buttonBeginnerAchievement;

	public UILabel _labelBeginnerAchievement;

	public UISprite _spriteBeginnerAchievement;

	private UIButtonEx _buttonMail;

	private Transform _MailAvailable;

	private Transform _UserName;

	private UILabel _labelUserName;

	private UILabel _labelShiledTime;

	private UISprite _spriteRanking;

	private UIButton _btnShieldTimeInfo;

	private Transform _UserScore;

	private UILabel _labelScore;

	private UILabel _labelScoreInfo;

	private TweenAlpha _alphaScoreShow;

	private TweenAlpha _alphaScoreHide;

	private UIButtonEx _buttonScoreMoreInfo;

	private UIGrid _scrollViewGrid;

	private UIButton _buttonBattleRecord;

	private UIButton _buttonMarket;

	private UIButton _buttonUnitCondition;

	private Transform _BattleRecordNotice;

	private Transform _UnitConditionNotice;

	private Transform _transMainMission;

	private Transform _transMainMissionButtonShow;

	private Transform _transMainMissionButtonHide;

	private Transform _transMainMissionButtonText;

	private Transform _transMainMissionButtonGetReward;

	private Transform _transMainMissionButtonGo;

	private UIButtonEx _buttonMainMissionShow;

	private UIButtonEx _buttonMainMissionHide;

	private UIButtonEx _buttonMainMissionText;

	private UIButtonEx _buttonMainMissionGetReward;

	private UIButtonEx _buttonMainMissionGo;

	private UILabel _labelMainMissionText;

	private UILabel _labelMainMissionTextNum;

	private Transform _transSubMission;

	private Transform _transSubMissionButtonShow;

	private Transform _transSubMissionButtonHide;

	private Transform _transSubMissionButtonText;

	private Transform _transSubMissionButtonGetReward;

	private Transform _transSubMissionButtonGo;

	private UIButtonEx _buttonSubMissionShow;

	private UIButtonEx _buttonSubMissionHide;

	private UIButtonEx _buttonSubMissionText;

	private UIButtonEx _buttonSubMissionGetReward;

	private UIButtonEx _buttonSubMissionGo;

	private UILabel _labelSubMissionText;

	private UILabel _labelSubMissionTextNum;

	private UILabel _labelVisitName;

	private UILabel _labelVisitScore;

	private UISprite _spriteVisitRanking;

	private UILabel _labelWorkerNum;

	private UILabel _labelWorkerTime;

	private TweenAlpha _alphaWorkerTimeShow;

	private TweenAlpha _alphaWorkerTimeHide;

	private UIButton _buttonBuyWorker;

	private UIButtonEx _buttonWorkerMoreInfo;

	private UILabel _labelFPS;

	private UILabel _labelMemoryUsage;

	/// <summary>
	/// Vertical step between stacked alarm rows. SetAlarmControl computes it as the SubMission y
	/// minus the MainMission y, so it is negative when the sub row sits below the main row.
	/// </summary>
	private float _alarmAddHeight;

	private GameObject _goBtnOpenChat;

	private UIButtonEx _buttonOpenChat;

	private UIButtonEx Button_FriendRequest;

	private UIButton btn_restart;

	/// <summary>
	/// Plus effect that is created on first need and parented to the buy-worker button.
	/// UpdateCashWorkerState shows it while no cash worker is owned; Close only hides it.
	/// </summary>
	private GameObject m_CashWorkerEffect;

	/// <summary>
	/// Last change stamp read from MenuNoticeManager. Update_MenuNotice rebuilds the badges only
	/// when the manager's stamp differs. The field starts at 0, so the first poll runs unless the
	/// manager also reports 0.
	/// </summary>
	private float menunotice_lastest_changed;

	/// <summary>
	/// Rice icon and label with their local scales as they were at binding time, filled by
	/// SetControl and handed out by get_riceUIData.
	/// </summary>
	private ResourceUIData riceUIData = new ResourceUIData();

	/// <summary>
	/// Cash counterpart of riceUIData, filled the same way in SetControl.
	/// </summary>
	private ResourceUIData cashUIData = new ResourceUIData();

	private ResourceUIData exploitUIData = new ResourceUIData();

	/// <summary>
	/// Maps each registered alarm type to the row transform that UpdateAlarmButton repositions;
	/// SetAlarmControl fills it.
	/// </summary>
	private Dictionary<MainDlg.eAlarmType, Transform> _alarmList = new Dictionary<MainDlg.eAlarmType, Transform>();

	/// <summary>
	/// Local position of the MainMission row captured before any restacking; the first visible row
	/// is placed at its y.
	/// </summary>
	private Vector3 _alarmBasePos = Vector3.zero;

	/// <summary>
	/// Menu key to child object name, filled in SetControl and read by GetButtonNameByType.
	/// </summary>
	private Dictionary<string, string> _menuButtonMap = new Dictionary<string, string>();

	public Transform TopRight
	{
		get
		{
			return this._TopRight;
		}
	}

	public Transform trans_resource
	{
		get
		{
			return this._trans_resource;
		}
	}

	/// <summary>
	/// Local position, so the value is relative to the icon's parent transform, not a world
	/// coordinate.
	/// </summary>
	public Vector3 _icon_resource_pos
	{
		get
		{
			return this._spriteResource1Icon.gameObject.transform.localPosition;
		}
	}

	/// <summary>
	/// The control lookup and event binding for this form is done in SetControl instead of these
	/// overrides.
	/// </summary>
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Finds the seven corner groups by name, then binds controls inside them, hooks the TweenAlpha
	/// pairs, hides notice badges, registers alarm rows and menu keys, and finally binds click
	/// callbacks. Lookups wrapped in null checks (the more-info labels and the BtnGrid mission
	/// parts) are optional. The rest are dereferenced directly, so the layout must contain them.
	/// </summary>
	public override void SetControl()
	{
		// Each lookup searches only direct children of the dialog root, so these names must sit
		// one level below it; the numeric prefixes are part of the object names.
		this._TopLeft = NkUtil.GetChildNoRecursive(base.UIObject.transform, "01.TopLeft");
		this._TopRight = NkUtil.GetChildNoRecursive(base.UIObject.transform, "02.TopRight");
		this._BottomLeft = NkUtil.GetChildNoRecursive(base.UIObject.transform, "03.BottomLeft");
		this._BottomLeft_VisitOther = NkUtil.GetChildNoRecursive(base.UIObject.transform, "04.BottomLeft_VisitOther");
		this._BottomRight_VisitOther = NkUtil.GetChildNoRecursive(base.UIObject.transform, "07.BottomRight_VisitOther");
		this._TopLeft_VisitOther = NkUtil.GetChildNoRecursive(base.UIObject.transform, "05.TopLeft_VisitOther");
		this._BottomRight = NkUtil.GetChildNoRecursive(base.UIObject.transform, "06.BottomRight");
		Transform transCash = NkUtil.GetChildNoRecursive(this._TopRight, "Cash");
		MainDlg.BindControl(transCash, ref this._spriteCashIcon, "Icon_Jade");
		MainDlg.BindControl(transCash, ref this._labelCash, "Label_Cash");
		// Kept local because it is only needed to bind OnClickBuyCash near the end of this method.
		UIButton buttonBuyCash = null;
		MainDlg.BindControl(transCash, ref buttonBuyCash, "BuyButton");
		// Default scales are captured at binding time and stored together with the widgets in the
		// resource data objects.
		this.cashUIData.icon = this._spriteCashIcon;
		this.cashUIData.defualticonscale = this._spriteCashIcon.gameObject.transform.localScale;
		this.cashUIData.label = this._labelCash;
		this.cashUIData.defaultlabelscale = this._labelCash.gameObject.transform.localScale;
		UIButton buttonBuyRice = null;
		this._trans_resource = NkUtil.GetChildNoRecursive(this._TopRight, "Resource");
		MainDlg.BindControl(this._trans_resource, ref this._spriteResource1Icon, "Icon_Resource");
		MainDlg.BindControl(this._trans_resource, ref this._labelResource1Qty, "Label_Resource");
		MainDlg.BindControl(this._trans_resource, ref this._sliderResource1, "ProgressBar_Resource1");
		MainDlg.BindControl(this._trans_resource, ref buttonBuyRice, "BuyButton");
		MainDlg.BindControl(this._trans_resource, ref this._labelMaxResource, "Label_MaxResource");
		if (null != this._labelMaxResource)
		{
			// The first TweenAlpha is used to fade in and the second to fade out. Both are
			// disabled so neither plays at load; the more-info Show and Hide methods enable them.
			// With any count other than 2 the two fields stay null.
			TweenAlpha[] maxResourceAlphas = this._labelMaxResource.transform.GetComponents<TweenAlpha>();
			if (maxResourceAlphas.Length == 2)
			{
				this._alphaMaxResourceShow = maxResourceAlphas[0];
				this._alphaMaxResourceHide = maxResourceAlphas[1];
				this._alphaMaxResourceShow.enabled = false;
				this._alphaMaxResourceHide.enabled = false;
			}
		}
		MainDlg.BindControl(this._trans_resource, ref this._buttonMaxResourceMoreInfo, "Button_MoreInfo");
		this.riceUIData.icon = this._spriteResource1Icon;
		this.riceUIData.defualticonscale = this._spriteResource1Icon.gameObject.transform.localScale;
		this.riceUIData.label = this._labelResource1Qty;
		this.riceUIData.defaultlabelscale = this._labelResource1Qty.gameObject.transform.localScale;
		this._UserName = NkUtil.GetChildNoRecursive(this._TopLeft, "Name");
		MainDlg.BindControl(this._UserName, ref this._labelUserName, "Label_Name");
		this._ShieldTime = NkUtil.GetChildNoRecursive(this._TopRight, "Shield Time");
		MainDlg.BindControl(this._ShieldTime, ref this._labelShiledTime, "Label_ShieldTime");
		if (null != this._labelShiledTime)
		{
			// Same two-tween pattern as the max-resource label: index 0 fades in, index 1 fades
			// out, both start disabled.
			TweenAlpha[] shieldTimeAlphas = this._labelShiledTime.transform.GetComponents<TweenAlpha>();
			if (shieldTimeAlphas.Length == 2)
			{
				this._alphaShieldTimeShow = shieldTimeAlphas[0];
				this._alphaShieldTimeHide = shieldTimeAlphas[1];
				this._alphaShieldTimeShow.enabled = false;
				this._alphaShieldTimeHide.enabled = false;
			}
		}
		MainDlg.BindControl(this._ShieldTime, ref this._btnShieldTimeInfo, "InfoButton");
		MainDlg.BindControl(this._ShieldTime, ref this._buttonShieldTimeMoreInfo, "Button_MoreInfo");
		// The ranking icon lives under the Name group, not Score, so it is bound from _UserName.
		MainDlg.BindControl(this._UserName, ref this._spriteRanking, "Icon_Ranking");
		this._UserScore = NkUtil.GetChildNoRecursive(this._TopLeft, "Score");
		MainDlg.BindControl(this._UserScore, ref this._labelScore, "Label_Achievement");
		if (null != this._labelScore)
		{
			TweenAlpha[] scoreAlphas = this._labelScore.transform.GetComponents<TweenAlpha>();
			if (scoreAlphas.Length == 2)
			{
				this._alphaScoreShow = scoreAlphas[0];
				this._alphaScoreHide = scoreAlphas[1];
				this._alphaScoreShow.enabled = false;
				this._alphaScoreHide.enabled = false;
			}
		}
		MainDlg.BindControl(this._UserScore, ref this._labelScoreInfo, "Label_ScoreInfo");
		MainDlg.BindControl(this._UserScore, ref this._buttonScoreMoreInfo, "Button_MoreInfo");
		Transform transWorker = NkUtil.GetChildNoRecursive(this._TopRight, "Worker");
		MainDlg.BindControl(transWorker, ref this._labelWorkerNum, "Label_WorkerNum");
		MainDlg.BindControl(transWorker, ref this._labelWorkerTime, "Label_WorkerTime");
		if (null != this._labelWorkerTime)
		{
			// Worker time label uses the same show/hide pair; ShowWorkerMoreInfo also toggles the
			// label object itself.
			TweenAlpha[] workerTimeAlphas = this._labelWorkerTime.transform.GetComponents<TweenAlpha>();
			if (workerTimeAlphas.Length == 2)
			{
				this._alphaWorkerTimeShow = workerTimeAlphas[0];
				this._alphaWorkerTimeHide = workerTimeAlphas[1];
				this._alphaWorkerTimeShow.enabled = false;
				this._alphaWorkerTimeHide.enabled = false;
			}
		}
		MainDlg.BindControl(transWorker, ref this._buttonBuyWorker, "BuyButton");
		MainDlg.BindControl(transWorker, ref this._buttonWorkerMoreInfo, "Button_MoreInfo");
		UIButton buttonPvpContents = null;
		UIButton buttonAttack = null;
		UIButton buttonEdit = null;
		UIButton buttonGotoLobby = null;
		UIButtonEx buttonRanking = null;
		// Battle record, edit and ranking buttons are children of Btn_Grid, so the grid must be
		// bound before them.
		MainDlg.BindControl(this._BottomLeft, ref this._scrollViewGrid, "Btn_Grid");
		MainDlg.BindControl(this._scrollViewGrid.transform, ref this._buttonBattleRecord, "Button_BattleRecord");
		MainDlg.BindControl(this._BottomRight, ref this._buttonMarket, "Button_Market");
		MainDlg.BindControl(this._BottomLeft, ref this._buttonUnitCondition, "Button_UnitCondition");
		MainDlg.BindControl(this._BottomLeft, ref buttonPvpContents, "Button_PvpContents");
		// The PvP notice is found under the PvP contents button; SetPvpContentsNotice toggles and
		// animates it.
		MainDlg.BindControl(buttonPvpContents.transform, ref this.Trans_PvpNotice, "Notice");
		MainDlg.BindControl(this._BottomLeft, ref buttonAttack, "Button_Attack");
		MainDlg.BindControl(this._scrollViewGrid.transform, ref buttonEdit, "Button_Edit");
		MainDlg.BindControl(this._TopRight, ref buttonGotoLobby, "Button_GotoLobby");
		MainDlg.BindControl(this._scrollViewGrid.transform, ref buttonRanking, "Button_Ranking");
		// Ranking and market notices are hidden and not stored. Only the battle record, unit
		// condition and mail notices are driven later by Update_MenuNotice.
		Transform rankingNotice = NkUtil.GetChildNoRecursive(buttonRanking.transform, "Notice");
		rankingNotice.gameObject.SetActive(false);
		this._BattleRecordNotice = NkUtil.GetChildNoRecursive(this._buttonBattleRecord.transform, "Notice");
		this._BattleRecordNotice.gameObject.SetActive(false);
		// The Available badge carries the can-build count written by ShowCanBuildCount.
		this._MarketAvailable = NkUtil.GetChildNoRecursive(this._buttonMarket.transform, "Available");
		Transform marketNotice = NkUtil.GetChildNoRecursive(this._buttonMarket.transform, "Notice");
		marketNotice.gameObject.SetActive(false);
		MainDlg.BindControl(this._MarketAvailable, ref this._labelMarketAbailable, "Label_Complete");
		this._UnitConditionNotice = NkUtil.GetChildNoRecursive(this._buttonUnitCondition.transform, "Notice");
		this._UnitConditionNotice.gameObject.SetActive(false);
		// Mission parts under BtnGrid are bound only if present, but SetAlarmControl, called
		// below, reads both the MainMission and SubMission rows, so the layout needs them.
		Transform transBtnGrid = NkUtil.GetChildNoRecursive(this._TopLeft, "BtnGrid");
		if (null != transBtnGrid)
		{
			this._transMainMission = NkUtil.GetChildNoRecursive(transBtnGrid, "MainMission");
			if (null != this._transMainMission)
			{
				this._transMainMissionButtonShow = NkUtil.GetChildNoRecursive(this._transMainMission, "Button_Show");
				if (null != this._transMainMissionButtonShow)
				{
					MainDlg.BindControl(this._transMainMissionButtonShow, ref this._buttonMainMissionShow, "Sprite_Icon");
				}
				this._transMainMissionButtonHide = NkUtil.GetChildNoRecursive(this._transMainMission, "Button_Hide");
				if (null != this._transMainMissionButtonHide)
				{
					MainDlg.BindControl(this._transMainMissionButtonHide, ref this._buttonMainMissionHide, "Sprite_Icon");
				}
				this._transMainMissionButtonText = NkUtil.GetChildNoRecursive(this._transMainMission, "Button_Text");
				if (null != this._transMainMissionButtonText)
				{
					MainDlg.BindControl(this._transMainMissionButtonText, ref this._buttonMainMissionText, "Label_MissionTextBg");
					MainDlg.BindControl(this._transMainMissionButtonText, ref this._labelMainMissionText, "Label_MissionText");
					MainDlg.BindControl(this._transMainMissionButtonText, ref this._labelMainMissionTextNum, "Label_MissionTextNum");
				}
				this._transMainMissionButtonGetReward = NkUtil.GetChildNoRecursive(this._transMainMission, "Button_GetReward");
				if (null != this._transMainMissionButtonGetReward)
				{
					MainDlg.BindControl(this._transMainMissionButtonGetReward, ref this._buttonMainMissionGetReward, "Sprite_Reward");
				}
				this._transMainMissionButtonGo = NkUtil.GetChildNoRecursive(this._transMainMission, "Button_GoMission");
				if (null != this._transMainMissionButtonGo)
				{
					MainDlg.BindControl(this._transMainMissionButtonGo, ref this._buttonMainMissionGo, "Sprite_Go");
				}
			}
			this._transSubMission = NkUtil.GetChildNoRecursive(transBtnGrid, "SubMission");
			if (null != this._transSubMission)
			{
				this._transSubMissionButtonShow = NkUtil.GetChildNoRecursive(this._transSubMission, "Button_Show");
				if (null != this._transSubMissionButtonShow)
				{
					MainDlg.BindControl(this._transSubMissionButtonShow, ref this._buttonSubMissionShow, "Sprite_Icon");
				}
				this._transSubMissionButtonHide = NkUtil.GetChildNoRecursive(this._transSubMission, "Button_Hide");
				if (null != this._transSubMissionButtonHide)
				{
					MainDlg.BindControl(this._transSubMissionButtonHide, ref this._buttonSubMissionHide, "Sprite_Icon");
				}
				this._transSubMissionButtonText = NkUtil.GetChildNoRecursive(this._transSubMission, "Button_Text");
				if (null != this._transSubMissionButtonText)
				{
					MainDlg.BindControl(this._transSubMissionButtonText, ref this._buttonSubMissionText, "Label_MissionTextBg");
					MainDlg.BindControl(this._transSubMissionButtonText, ref this._labelSubMissionText, "Label_MissionText");
					MainDlg.BindControl(this._transSubMissionButtonText, ref this._labelSubMissionTextNum, "Label_MissionTextNum");
				}
				this._transSubMissionButtonGetReward = NkUtil.GetChildNoRecursive(this._transSubMission, "Button_GetReward");
				if (null != this._transSubMissionButtonGetReward)
				{
					MainDlg.BindControl(this._transSubMissionButtonGetReward, ref this._buttonSubMissionGetReward, "Sprite_Reward");
				}
				this._transSubMissionButtonGo = NkUtil.GetChildNoRecursive(this._transSubMission, "Button_GoMission");
				if (null != this._transSubMissionButtonGo)
				{
					MainDlg.BindControl(this._transSubMissionButtonGo, ref this._buttonSubMissionGo, "Sprite_Go");
				}
			}
		}
		// The mail button and its Notice child are both used later by Update_MenuNotice and
		// ShowGetMailCount.
		MainDlg.BindControl(this._TopLeft, ref this._buttonMail, "Btn_Mail");
		this._MailAvailable = NkUtil.GetChildNoRecursive(this._buttonMail.transform, "Notice");
		MainDlg.BindControl(this._TopRight, ref this._labelFPS, "Label_FPS");
		MainDlg.BindControl(this._TopRight, ref this._labelMemoryUsage, "Label_Memory");
		MainDlg.BindControl(this._TopRight, ref this.btn_restart, "Button_Restart");
		// FPS and memory labels are shown only when MasterLevel is 100 or more; level 99 hides
		// them and 100 shows them.
		bool showDebugUI = 100 <= NrTSingleton<CUser>.Instance.MasterLevel;
		this._labelFPS.gameObject.SetActive(showDebugUI);
		this._labelMemoryUsage.gameObject.SetActive(showDebugUI);
		// The restart button starts hidden; Open decides its visibility from the tester flag and
		// tutorial state.
		this.btn_restart.gameObject.SetActive(false);
		Transform transOpenChat = NkUtil.GetChildNoRecursive(this._BottomLeft, "Btn_OpenChat");
		this._goBtnOpenChat = transOpenChat.gameObject;
		MainDlg.BindControl(transOpenChat, ref this._buttonOpenChat, "Btn_OpenChat");
		this.Trans_ChatAvailable = NkUtil.GetChildNoRecursive(transOpenChat, "Notice");
		// Must come after the mail button and both mission rows are bound, because SetAlarmControl
		// reads their positions and stores them in _alarmList.
		this.SetAlarmControl();
		UIButton buttonReturn = null;
		Transform transOtherName = NkUtil.GetChildNoRecursive(this._TopLeft_VisitOther, "OtherName");
		MainDlg.BindControl(transOtherName, ref this._labelVisitName, "Label_Name");
		MainDlg.BindControl(transOtherName, ref this._spriteVisitRanking, "Icon_Ranking");
		Transform transVisitScore = NkUtil.GetChildNoRecursive(this._TopLeft_VisitOther, "Score");
		MainDlg.BindControl(transVisitScore, ref this._labelVisitScore, "Label_Achievement");
		MainDlg.BindControl(this._BottomRight_VisitOther, ref buttonReturn, "Button_Return");
		MainDlg.BindControl(this._BottomRight_VisitOther, ref this.Button_FriendRequest, "Button_FriendRequest");
		// The friend request button gets an empty handler and is hidden.
		MainDlg.BindEvent(this.Button_FriendRequest, new EventDelegate.Callback(this.OnClickFriendRequest));
		this.Button_FriendRequest.gameObject.SetActive(false);
		MainDlg.BindEvent(buttonReturn, new EventDelegate.Callback(this.OnClickReturn));
		// Keys map to child object names for GetButtonNameByType. Dictionary.Add throws on a
		// repeated key, so each key is added once.
		this._menuButtonMap.Add("ATTACK", "Button_Attack");
		this._menuButtonMap.Add("BATTLERECORD", "Button_BattleRecord");
		this._menuButtonMap.Add("FRIEND", "Button_Friend");
		this._menuButtonMap.Add("GUILD", "Button_Guild");
		this._menuButtonMap.Add("MARKET", "Button_Market");
		this._menuButtonMap.Add("PVE", "Button_Pve");
		this._menuButtonMap.Add("PVP", "Button_PVP");
		this._menuButtonMap.Add("RANKING", "Button_Ranking");
		this._menuButtonMap.Add("SIEZE", "Button_Sieze");
		this._menuButtonMap.Add("UNITCONDITION", "Button_UnitCondition");
		this._menuButtonMap.Add("ACHIEVEMENT", "Button_Achievement");
		this._menuButtonMap.Add("BOARD", "Button_Board");
		this._menuButtonMap.Add("EDITMODE", "Button_Edit");
		this._menuButtonMap.Add("GAMESETTING", "Button_GameSetting");
		this._menuButtonMap.Add("MAIL", "Button_Mail");
		this._menuButtonMap.Add("HP", "Button_HP");
		this._menuButtonMap.Add("CS", "Button_CS");
		this._menuButtonMap.Add("CREDIT", "Button_Credit");
		this._menuButtonMap.Add("EVENT", "Button_Event");
		this._menuButtonMap.Add("ITEMSTORAGE", "Button_Inventory");
		this._menuButtonMap.Add("GENERALINFO", "Button_GeneralInfo");
		this._menuButtonMap.Add("SCHOOL", "Button_School");
		this._menuButtonMap.Add("REPORT", "Button_Report");
		// COUPON is registered only on Android; on other platforms GetButtonNameByType("COUPON")
		// returns an empty string.
		if (TsPlatform.IsAndroid)
		{
			this._menuButtonMap.Add("COUPON", "Button_Coupon");
		}
		MainDlg.BindEvent(this._buttonScoreMoreInfo, new EventDelegate.Callback(this.OnClickScoreMoreInfo));
		MainDlg.BindEvent(this._buttonBuyWorker, new EventDelegate.Callback(this.OnClickBuyWorker));
		MainDlg.BindEvent(this._buttonWorkerMoreInfo, new EventDelegate.Callback(this.OnClickWorkerMoreInfo));
		MainDlg.BindEvent(buttonBuyCash, new EventDelegate.Callback(this.OnClickBuyCash));
		MainDlg.BindEvent(buttonBuyRice, new EventDelegate.Callback(this.OnClickBuyRice));
		MainDlg.BindEvent(this._buttonOpenChat, new EventDelegate.Callback(this.OnClickChatUIOpen));
		MainDlg.BindEvent(this._buttonMaxResourceMoreInfo, new EventDelegate.Callback(this.OnClickMaxResourceMoreInfo));
		MainDlg.BindEvent(this._buttonMainMissionShow, new EventDelegate.Callback(this.OnClickMainMissionShow));
		MainDlg.BindEvent(this._buttonMainMissionHide, new EventDelegate.Callback(this.OnClickMainMissionHide));
		MainDlg.BindEvent(this._buttonMainMissionText, new EventDelegate.Callback(this.OnClickMainMissionText));
		MainDlg.BindEvent(this._buttonMainMissionGetReward, new EventDelegate.Callback(this.OnClickMainMissionGetReward));
		MainDlg.BindEvent(this._buttonMainMissionGo, new EventDelegate.Callback(this.OnClickMainMissionGo));
		MainDlg.BindEvent(this._buttonSubMissionShow, new EventDelegate.Callback(this.OnClickSubMissionShow));
		MainDlg.BindEvent(this._buttonSubMissionHide, new EventDelegate.Callback(this.OnClickSubMissionHide));
		MainDlg.BindEvent(this._buttonSubMissionText, new EventDelegate.Callback(this.OnClickSubMissionText));
		MainDlg.BindEvent(this._buttonSubMissionGetReward, new EventDelegate.Callback(this.OnClickSubMissionGetReward));
		MainDlg.BindEvent(this._buttonSubMissionGo, new EventDelegate.Callback(this.OnClickSubMissionGo));
		MainDlg.BindEvent(this._buttonMail, new EventDelegate.Callback(this.OnClickMailUIOpen));
		MainDlg.BindEvent(buttonPvpContents, new EventDelegate.Callback(this.OnClickPvpContents));
		MainDlg.BindEvent(buttonAttack, new EventDelegate.Callback(this.OnClickSearchEnemy));
		MainDlg.BindEvent(this._buttonBattleRecord, new EventDelegate.Callback(this.OnClick_BattleRecord));
		MainDlg.BindEvent(buttonEdit, new EventDelegate.Callback(this.OnClickEditModeUIOpen));
		// The market button opens the build-select dialog through OnBuildTest, and the lobby
		// button runs the PvP gate in OnClickPVP.
		MainDlg.BindEvent(this._buttonMarket, new EventDelegate.Callback(this.OnBuildTest));
		MainDlg.BindEvent(buttonGotoLobby, new EventDelegate.Callback(this.OnClickPVP));
		MainDlg.BindEvent(buttonRanking, new EventDelegate.Callback(this.OnClickRankingUIOpen));
		MainDlg.BindEvent(this._buttonUnitCondition, new EventDelegate.Callback(this.OnClickUnitConditionUIOpen));
		MainDlg.BindEvent(this.btn_restart, new EventDelegate.Callback(this.OnClickRestart));
		MainDlg.BindEvent(this._btnShieldTimeInfo, new EventDelegate.Callback(this.OnClickShieldTimeInfo));
		MainDlg.BindEvent(this._buttonShieldTimeMoreInfo, new EventDelegate.Callback(this.OnClickShieldTimeMoreInfo));
	}

	/// <summary>
	/// Captures the base position and row step from the main and sub mission rows, then registers
	/// three alarm rows. The ContainsKey guards keep a second call from throwing on duplicate keys.
	/// Example: main at y 100 and sub at y 40 give a step of -60, so visible rows land at 100, 40
	/// and -20.
	/// </summary>
	private void SetAlarmControl()
	{
		this._alarmBasePos = this._transMainMission.transform.localPosition;
		this._alarmAddHeight = this._transSubMission.transform.localPosition.y - this._transMainMission.transform.localPosition.y;
		if (!this._alarmList.ContainsKey(MainDlg.eAlarmType.MAIN_MISSION))
		{
			this._alarmList.Add(MainDlg.eAlarmType.MAIN_MISSION, this._transMainMission);
		}
		if (!this._alarmList.ContainsKey(MainDlg.eAlarmType.SUB_MISSION))
		{
			this._alarmList.Add(MainDlg.eAlarmType.SUB_MISSION, this._transSubMission);
		}
		if (!this._alarmList.ContainsKey(MainDlg.eAlarmType.MAIL_BOX))
		{
			// Mail is hidden as it is registered; ShowGetMailCount turns it on once the mail count
			// is positive.
			this._buttonMail.gameObject.SetActive(false);
			this._alarmList.Add(MainDlg.eAlarmType.MAIL_BOX, this._buttonMail.transform);
		}
	}

	/// <summary>
	/// Called every frame. Notice badges recompute only when the manager's stamp changes, the chat
	/// control acts only in the lobby, and the cash worker effect is handled only while the dialog
	/// object is active.
	/// </summary>
	public override void Update()
	{
		this.Update_MenuNotice();
		this.UpdateChatCtrl();
		this.UpdateCashWorkerState();
	}

	public override void Open()
	{
		// base.Open runs first; the lines after it refresh each indicator from manager state:
		// event and mail alarms, notice badges, bottom groups, chat button, restart button, chat
		// badge, guide alarm, siege notice, gold cap text and both mission previews.
		base.Open();
		this.ShowEventButton();
		this.ShowGetMailCount(NrTSingleton<MailDetector>.Instance.getMailNum());
		this.Update_MenuNotice();
		if (null != this._BottomLeft)
		{
			this._BottomLeft.gameObject.SetActive(true);
		}
		if (null != this._BottomRight)
		{
			this._BottomRight.gameObject.SetActive(true);
		}
		this._goBtnOpenChat.SetActive(true);
		// Restart appears only for a tester account once the tutorial is finished; otherwise it
		// stays hidden.
		bool active = NrTSingleton<CUser>.Instance.isTester_GSTAR() && GlobalFunc.IsTutorialFinished();
		this.btn_restart.gameObject.SetActive(active);
		this.ChatCheckAvailable();
		this.ShowGuideButton(true);
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
		this.UpdateMaxGoldStorage();
		// Preview flags live in the mission singletons, so a row left expanded is shown expanded
		// again on the next Open.
		this.ShowMainMissionText(NrTSingleton<CSiegeMission>.Instance.IsPreviewShow);
		this.ShowSubMissionText(NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow);
	}

	/// <summary>
	/// The effect object is hidden, not destroyed; UpdateCashWorkerState re-activates it when the
	/// dialog is active and no worker is owned.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if (null != this.m_CashWorkerEffect)
		{
			this.m_CashWorkerEffect.SetActive(false);
		}
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Returns false when UIObject is null or destroyed, or when it or any parent is inactive.
	/// </summary>
	public bool IsShow()
	{
		return !(null == base.UIObject) && base.UIObject.activeInHierarchy;
	}

	/// <summary>
	/// The chat badge is on only while ChatManager reports a positive count; 0 or a negative count
	/// hides it.
	/// </summary>
	public void ChatCheckAvailable()
	{
		this.Trans_ChatAvailable.gameObject.SetActive((ChatManager.Instance.GetChatCheckCnt() <= 0) ? false : true);
	}

	/// <summary>
	/// Each case writes all flags, then every group is set active from them. TERRITORY shows the
	/// own panels and chat; VISIT_TERRITORY shows only the visit name group and the return/friend
	/// group; DEFENSE_BATTLE shows only TopLeft, and only outside the tutorial.
	/// BottomLeft_VisitOther is off in every case. A value outside the enum leaves every flag false
	/// and hides all groups.
	/// </summary>
	public void SetShowType(MainDlg.eShowType showType = MainDlg.eShowType.TERRITORY)
	{
		bool showTopLeft = false;
		bool showTopRight = false;
		bool showBottomLeft = false;
		bool showTopLeftVisit = false;
		bool showBottomLeftVisit = false;
		bool showBottomRightVisit = false;
		bool showBottomRight = false;
		bool showChat = false;
		switch (showType)
		{
		case MainDlg.eShowType.TERRITORY:
			showTopLeft = true;
			showTopRight = true;
			showBottomLeft = true;
			showTopLeftVisit = false;
			showBottomLeftVisit = false;
			showBottomRightVisit = false;
			showBottomRight = true;
			showChat = true;
			break;
		case MainDlg.eShowType.VISIT_TERRITORY:
			showTopLeft = false;
			showTopRight = false;
			showBottomLeft = false;
			showTopLeftVisit = true;
			showBottomLeftVisit = false;
			showBottomRightVisit = true;
			showBottomRight = false;
			showChat = false;
			break;
		case MainDlg.eShowType.DEFENSE_BATTLE:
			showTopLeft = (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial());
			showTopRight = false;
			showBottomLeft = false;
			showTopLeftVisit = false;
			showBottomLeftVisit = false;
			showBottomRightVisit = false;
			showBottomRight = false;
			showChat = false;
			break;
		}
		this._TopLeft.gameObject.SetActive(showTopLeft);
		this._TopRight.gameObject.SetActive(showTopRight);
		this._BottomLeft.gameObject.SetActive(showBottomLeft);
		this._TopLeft_VisitOther.gameObject.SetActive(showTopLeftVisit);
		this._BottomLeft_VisitOther.gameObject.SetActive(showBottomLeftVisit);
		this._BottomRight_VisitOther.gameObject.SetActive(showBottomRightVisit);
		this._BottomRight.gameObject.SetActive(showBottomRight);
		this._goBtnOpenChat.SetActive(showChat);
	}

	public UISprite GetCashEffect()
	{
		return this._spriteCashEffect;
	}

	public UISprite GetCashIcon()
	{
		return this._spriteCashIcon;
	}

	public UILabel GetCashLabel()
	{
		return this._labelCash;
	}

	public UILabel GetRiceLabel()
	{
		return this._labelResource1Qty;
	}

	/// <summary>
	/// ForceUpdate pushes the new value to the slider visuals at once instead of waiting for the
	/// widget's next update.
	/// </summary>
	public void SetRiceProgress(float progress)
	{
		this._sliderResource1.value = progress;
		this._sliderResource1.ForceUpdate();
	}

	/// <summary>
	/// Formats the gold cap with N0, so 1500000 becomes 1,500,000 under an English culture. The
	/// text template, the 'param' key and that string are passed to ReplaceParam, which writes into
	/// result.
	/// </summary>
	public void UpdateMaxGoldStorage()
	{
		int maxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.GOLD);
		string text = ValtaNix.NTextManager.Instance.GetText("Interface", "2712", string.Empty);
		string result = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, new object[]
		{
			text,
			"param",
			string.Format("{0:N0}", maxResource)
		});
		this._labelMaxResource.text = result;
	}

	public UISprite GetRiceEffect()
	{
		return this._spriteResource1Effect;
	}

	public UISprite GetRiceIcon()
	{
		return this._spriteResource1Icon;
	}

	/// <summary>
	/// Turning on plays a one-second pop-in and then the delayed vertical bobbing; turning off only
	/// hides the badge and leaves its tweens attached.
	/// </summary>
	public void SetPvpContentsNotice(bool bActive)
	{
		this.Trans_PvpNotice.gameObject.SetActive(bActive);
		if (bActive)
		{
			this.SetFirstAlarmAnimation(this.Trans_PvpNotice.gameObject);
			this.SetAlarmAnimation(this.Trans_PvpNotice.gameObject, true);
		}
	}

	/// <summary>
	/// The ranking icon comes from the current user's Plunder_Grade, not from the name argument.
	/// </summary>
	public void SetUserName(string userName)
	{
		this._labelUserName.text = userName;
		this._spriteRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);
	}

	public void ShowUserName(bool isShow)
	{
		this._UserName.gameObject.SetActive(isShow);
	}

	public void ShowShieldTime(bool isShow)
	{
		this._ShieldTime.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// remainTime is protectedTime minus the server clock; for example 1000 - 400 gives 600, which
	/// is passed to ConvertTimeShortString. Zero still takes the formatting branch and any negative
	/// value shows the fixed system text. The long is cast to int, so the remainder must fit in an
	/// int.
	/// </summary>
	public void SetProtectedTime(long protectedTime)
	{
		long remainTime = protectedTime - PublicMethod.GetServerCurTime();
		if (0L <= remainTime)
		{
			this._labelShiledTime.text = PublicMethod.ConvertTimeShortString((int)remainTime, true);
		}
		else
		{
			this._labelShiledTime.text = ValtaNix.NTextManager.Instance.GetText("System", "93", string.Empty);
		}
	}

	/// <summary>
	/// Shows the score with thousand separators and the NGUI [-] tag that closes the previous
	/// color. remainScore is the next grade's minimum minus score: minimum 1500 and score 1200 put
	/// 300 into the hint. With no next grade, or a score already at the minimum, remainScore is 0
	/// or less and the other text is shown.
	/// </summary>
	public void SetScore(int score)
	{
		this._labelScore.text = string.Format("{0:N0}[-]", score);
		int remainScore = 0;
		NrRankingGroupInfo nextGroup = NrTSingleton<TableRankingGroupInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Plunder_Grade + 1);
		if (nextGroup != null)
		{
			remainScore = nextGroup.minscore - score;
		}
		if (0 < remainScore)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "2857", string.Empty);
			string result = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, new object[]
			{
				text,
				"param",
				remainScore
			});
			this._labelScoreInfo.text = result;
		}
		else
		{
			this._labelScoreInfo.text = ValtaNix.NTextManager.Instance.GetText("Interface", "2873", string.Empty);
		}
	}

	/// <summary>
	/// Ticks are 100 ns each, so dividing by 10000 gives milliseconds. Outside the lobby nothing
	/// happens. In the lobby the chat button is activated once 300000 ms have passed since
	/// LastUpdatedChatTime: a stamp at t ms changes nothing until t + 300000.
	/// DisplayChatList_Coroutine hides the button and sets that stamp.
	/// </summary>
	private void UpdateChatCtrl()
	{
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LOBBY)
		{
			return;
		}
		long nowMs = DateTime.Now.Ticks / 10000L;
		DateTime lastUpdatedChatTime = NrTSingleton<CTerritory>.Instance.LastUpdatedChatTime;
		long lastChatMs = lastUpdatedChatTime.Ticks / 10000L;
		if (nowMs < lastChatMs + 300000L)
		{
			return;
		}
		if (null != this._goBtnOpenChat)
		{
			this._goBtnOpenChat.SetActive(true);
		}
	}

	/// <summary>
	/// Re-reads the notice flags only when MenuNoticeManager's change stamp differs from the stored
	/// one, so frames with no change cost one comparison. Indices 0 through 10 are cast to the
	/// manager's notice type; only battle record, unit condition and mail affect this dialog.
	/// </summary>
	private void Update_MenuNotice()
	{
		if (this.menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed())
		{
			return;
		}
		this.menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();
		int noticeCount = 11;
		for (int i = 0; i < noticeCount; i++)
		{
			MenuNoticeManager.eNoticeType noticeType = (MenuNoticeManager.eNoticeType)i;
			bool menu_notice = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(noticeType);
			switch (noticeType)
			{
			case MenuNoticeManager.eNoticeType.BATTLE_RECORD:
				if (null != this._BattleRecordNotice)
				{
					this._BattleRecordNotice.gameObject.SetActive(menu_notice);
				}
				// The tweens are rebuilt each time the stamp changes, so an active badge replays
				// its pop-in whenever any notice changes.
				this.SetFirstAlarmAnimation(this._BattleRecordNotice.gameObject);
				this.SetAlarmAnimation(this._BattleRecordNotice.gameObject, true);
				break;
			case MenuNoticeManager.eNoticeType.UNIT_CONDITION:
				if (null != this._UnitConditionNotice)
				{
					this._UnitConditionNotice.gameObject.SetActive(menu_notice);
				}
				this.SetFirstAlarmAnimation(this._UnitConditionNotice.gameObject);
				this.SetAlarmAnimation(this._UnitConditionNotice.gameObject, true);
				break;
			case MenuNoticeManager.eNoticeType.MAIL:
				if (null != this._MailAvailable)
				{
					this._MailAvailable.gameObject.SetActive(menu_notice);
					// Mail uses ShowNotice with the horizontal bobbing offsets and skips the
					// pop-in.
					this.ShowNotice(this._MailAvailable.gameObject, menu_notice, false);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Null objects are ignored. Showing activates the object and rebuilds its bobbing tween;
	/// hiding only deactivates it and leaves any tween component attached.
	/// </summary>
	public void ShowNotice(GameObject obj, bool show, bool verticalAnimation = false)
	{
		if (null == obj)
		{
			return;
		}
		if (show)
		{
			obj.SetActive(true);
			this.SetAlarmAnimation(obj, verticalAnimation);
		}
		else
		{
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// The tutorial forces the badge off regardless of the count. The pop-in plays only on an
	/// off-to-on change: a hidden badge with count 3 shows "3" and pops, and a later call with 4
	/// only updates the text. The label is written even while the badge is hidden, and wasActive
	/// uses activeInHierarchy, so a badge under a hidden parent counts as off.
	/// </summary>
	public void ShowCanBuildCount(int canBuildCount)
	{
		bool isAvailable = 0 < canBuildCount;
		isAvailable = ((!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()) ? isAvailable : false);
		bool wasActive = this._MarketAvailable.gameObject.activeInHierarchy;
		this._MarketAvailable.gameObject.SetActive(isAvailable);
		this._labelMarketAbailable.text = string.Format("{0:N0}[-]", canBuildCount);
		if (!wasActive && isAvailable)
		{
			this.SetFirstAlarmAnimation(this._MarketAvailable.gameObject);
		}
	}

	/// <summary>
	/// The mail button is visible only for a positive count; ShowAlarmButton then restacks the
	/// alarm rows, and the notice uses horizontal bobbing.
	/// </summary>
	public void ShowGetMailCount(int getMailCount)
	{
		bool hasMail = 0 < getMailCount;
		this._buttonMail.gameObject.SetActive(hasMail);
		this.ShowAlarmButton(MainDlg.eAlarmType.MAIL_BOX, hasMail);
		this.ShowNotice(this._MailAvailable.gameObject, hasMail, false);
	}

	public void ShowEventButton()
	{
		// The event state is true when either event source reports a positive count.
		bool isShow = 0 < NrTSingleton<EventInfoManager>.Instance.GetCount() || 0 < MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateCnt();
		this.ShowAlarmButton(MainDlg.eAlarmType.EVENT, isShow);
	}

	public void ShowGuideButton(bool isShow)
	{
		// The tutorial forces false; a GUIDE_LEVEL constant hides the guide once the palace level
		// reaches its PARAM[0], and a promotion count of zero or less also hides it.
		isShow = ((!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()) ? isShow : false);
		BaseTable.NrSiegeConstant guideLevel = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("GUIDE_LEVEL");
		if (guideLevel != null)
		{
			int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
			if (palaceLevel >= guideLevel.PARAM[0])
			{
				isShow = false;
			}
		}
		int totalCount = NrTSingleton<MoneyPromotion>.Instance.GetTotalCount();
		if (0 >= totalCount)
		{
			isShow = false;
		}
		isShow = false;
		this.ShowAlarmButton(MainDlg.eAlarmType.NPC_GUIDE, isShow);
	}

	public void SetVisitName(string name)
	{
		this._labelVisitName.text = name;
	}

	public void SetVisitScore(int score)
	{
		this._labelVisitScore.text = string.Format("{0:N0}[-]", score);
	}

	public void SetVisitRankingGroup(int rankingGroupKind)
	{
		this._spriteVisitRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(rankingGroupKind);
	}

	public void SetFPS(float fps)
	{
		this._labelFPS.text = string.Format("fps:{0}[-]", fps);
	}

	public void SetMemoryUsage(uint usedHeapSize, uint monoHeapSize, uint monoUsedSize)
	{
		this._labelMemoryUsage.text = string.Format("Heap:{0},MHeap:{1},MUsed:{2}", usedHeapSize, monoHeapSize, monoUsedSize);
	}

	public void ShowChatArea(bool isShow)
	{
		this._goBtnOpenChat.gameObject.SetActive(isShow);
	}

	public void ShowBtnOpenChat(bool bShow)
	{
		this._goBtnOpenChat.gameObject.SetActive(bShow);
	}

	/// <summary>
	/// Runs the listing as a coroutine on this form, so the form's object must be active for it to
	/// start and progress.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		base.StartCoroutine(this.DisplayChatList_Coroutine(Chat_Info_List));
	}

	/// <summary>
	/// Yields each frame while guild chat info is being started, then one more frame, before
	/// walking the list. At the end it hides the chat button and stamps LastUpdatedChatTime, which
	/// starts the 300000 ms wait in UpdateChatCtrl.
	/// </summary>
	private IEnumerator DisplayChatList_Coroutine(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		while (ChatManager.Instance.IsStartGuildChatInfo)
		{
			yield return true;
		}
		yield return true;
		foreach (ChatManager.tChatInfo chatInfo in Chat_Info_List)
		{
			string userName = string.Empty;
			string message = string.Empty;
			// Entries with a null UserName are skipped; type 8 entries show a fixed interface text
			// in brackets instead of the sender name.
			if (chatInfo.UserName != null)
			{
				if (chatInfo.iType == 8)
				{
					userName = string.Format("[ {0} ]", ValtaNix.NTextManager.Instance.GetText("Interface", 646));
				}
				else
				{
					userName = string.Format("[ {0} ]", TKString.NEWString(chatInfo.UserName));
				}
				message = TKString.NEWString(chatInfo.szMsg);
				// For type 2 the message must be a decimal integer index into the plunder result
				// list, or int.Parse throws and the coroutine ends. The template depends on
				// whether the sender was the attacker, and the other side's ID fills it.
				if (chatInfo.iType == 2)
				{
					PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 plunderResult = ChatManager.Instance.GetPlunderResultList(int.Parse(message));
					bool isAttacker = chatInfo.UserID == plunderResult.UserID_Attack;
					string format = string.Empty;
					if (isAttacker)
					{
						format = ValtaNix.NTextManager.Instance.GetText("System", "315", string.Empty);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
						{
							format,
							"param",
							TKString.NEWString(plunderResult.szID_Defense)
						});
					}
					else
					{
						format = ValtaNix.NTextManager.Instance.GetText("System", "316", string.Empty);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
						{
							format,
							"param",
							TKString.NEWString(plunderResult.szID_Attack)
						});
					}
				}
				// Color tags for the chat type are applied to both the name and the message
				// strings.
				ChatManager.Instance.SetMessageColor((ChatManager.eChatType)chatInfo.iType, ref userName);
				ChatManager.Instance.SetMessageColor((ChatManager.eChatType)chatInfo.iType, ref message);
			}
		}
		this._goBtnOpenChat.SetActive(false);
		NrTSingleton<CTerritory>.Instance.LastUpdatedChatTime = DateTime.Now;
	}

	/// <summary>
	/// Types absent from _alarmList, or mapped to a null transform, are ignored. After the toggle
	/// every visible row is restacked, so hidden rows leave no gaps.
	/// </summary>
	public void ShowAlarmButton(MainDlg.eAlarmType alarmType, bool isShow)
	{
		if (!this._alarmList.ContainsKey(alarmType))
		{
			return;
		}
		Transform alarm = this._alarmList[alarmType];
		if (null == alarm)
		{
			return;
		}
		alarm.gameObject.SetActive(isShow);
		this.UpdateAlarmButton();
	}

	/// <summary>
	/// Walks the registered rows in the dictionary's enumeration order and puts each row that is
	/// active in the hierarchy at base y + step × index, counting only visible rows. Example with
	/// base y 100 and step -60: main hidden, sub and mail shown gives sub 100 and mail 40. x and z
	/// are kept, and hidden rows are not moved.
	/// </summary>
	private void UpdateAlarmButton()
	{
		int index = 0;
		foreach (MainDlg.eAlarmType alarmType in this._alarmList.Keys)
		{
			Transform alarm = this._alarmList[alarmType];
			if (!(null == alarm))
			{
				if (alarm.gameObject.activeInHierarchy)
				{
					Vector3 localPosition = alarm.transform.localPosition;
					localPosition.y = this._alarmBasePos.y + this._alarmAddHeight * (float)index;
					alarm.transform.localPosition = localPosition;
					index++;
				}
			}
		}
	}

	/// <summary>
	/// Unknown keys give an empty string rather than throwing; "MAIL" gives "Button_Mail".
	/// </summary>
	public string GetButtonNameByType(string type)
	{
		if (!this._menuButtonMap.ContainsKey(type))
		{
			return string.Empty;
		}
		return this._menuButtonMap[type];
	}

	/// <summary>
	/// Writes current/max with thousand separators. The remaining-time label keeps its previous
	/// text when the worker manager returns null or an empty string.
	/// </summary>
	public void UpdateWorkerNum(int workerNumCur, int workerNumMax)
	{
		this._labelWorkerNum.text = string.Format("{0:N0}[-]/{1:N0}[-]", workerNumCur, workerNumMax);
		string remainDate = NrTSingleton<CashTerritoryWorker>.Instance.GetRemainDate();
		if (!string.IsNullOrEmpty(remainDate))
		{
			this._labelWorkerTime.text = remainDate;
		}
	}

	/// <summary>
	/// Opens the battle record form and clears its flag in MenuNoticeManager, the source
	/// Update_MenuNotice reads for the badge.
	/// </summary>
	private void OnClick_BattleRecord()
	{
		UIFormManager.Instance.OpenUIForm<New_BattleRecordDlg>("battlerecord_new2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.BATTLE_RECORD, false);
	}

	public ResourceUIData get_riceUIData()
	{
		return this.riceUIData;
	}

	public ResourceUIData get_cashUIData()
	{
		return this.cashUIData;
	}

	public ResourceUIData get_exploitUIData()
	{
		return this.exploitUIData;
	}

	/// <summary>
	/// Passes the count 1 as string data to the message box, whose OK button calls
	/// on_buy_cashworker_ok. The box type is the change message when a worker is already owned and
	/// the buy message otherwise. Nothing happens if the SpecialPanel form cannot be obtained.
	/// </summary>
	private void OnClickBuyWorker()
	{
		int count = 1;
		SpecialMsgBoxDlg msgBox = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (msgBox != null)
		{
			msgBox.Set_StrData(count.ToString());
			msgBox.Set_Delegate(new ButtnEventDelegate(this.on_buy_cashworker_ok), null, count.ToString());
			GameDef.E_SPECIAL_MSG_TYPE msgType = GameDef.E_SPECIAL_MSG_TYPE.BUY_CASHWORK_MSG;
			if (NrTSingleton<CashTerritoryWorker>.Instance.haveWorker())
			{
				msgType = GameDef.E_SPECIAL_MSG_TYPE.CHANGE_CASHWORK_MSG;
			}
			msgBox.Open((int)msgType);
		}
	}

	private void OnClickBuyBoost()
	{
		UIFormManager.Instance.OpenUIForm<ExploitBoostInfoDlg>("PVP_MyExploitBoostInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// The purchase request is sent only when isCashWorkerPurchase returns 0; any other value stops
	/// here. userdata is not read.
	/// </summary>
	private void on_buy_cashworker_ok(string userdata)
	{
		if (NrTSingleton<CashTerritoryWorker>.Instance.isCashWorkerPurchase() != 0)
		{
			return;
		}
		GS_BUY_CASHWORKER_REQ packet = new GS_BUY_CASHWORKER_REQ();
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_BUY_CASHWORKER_REQ, packet);
	}

	/// <summary>
	/// A selected building that does not release is told to cancel its selection; then the
	/// territory clears the selection and any temporary building. Only after that does build-select
	/// open on the Treasure tab, and the unit dialogs and this dialog close last.
	/// </summary>
	private void OnClickBuyCash()
	{
		CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (selectedBuilding != null && selectedBuilding.buildingObj != null && !selectedBuilding.buildingObj.Release())
		{
			selectedBuilding.buildingObj.CancelSelect();
		}
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != buildSelectDlg)
		{
			buildSelectDlg.SetChecbox("Treasure");
		}
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
		this.Close();
	}

	/// <summary>
	/// Same flow as OnClickBuyCash, including the Treasure tab and closing this dialog.
	/// </summary>
	private void OnClickBuyRice()
	{
		CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (selectedBuilding != null && selectedBuilding.buildingObj != null && !selectedBuilding.buildingObj.Release())
		{
			selectedBuilding.buildingObj.CancelSelect();
		}
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != buildSelectDlg)
		{
			buildSelectDlg.SetChecbox("Treasure");
		}
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
		this.Close();
	}

	private void OnClickChatUIOpen()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	/// <summary>
	/// Does nothing while the preview is collapsed or no mission is enabled. Text and count get one
	/// NGUI color tag when the reward can be claimed and another otherwise.
	/// </summary>
	public void UpdateMainMissionText()
	{
		if (!NrTSingleton<CSiegeMission>.Instance.IsPreviewShow)
		{
			return;
		}
		NrSiegeMission mission = NrTSingleton<CSiegeMission>.Instance.GetEnableSiegeMission();
		if (mission == null)
		{
			return;
		}
		int kind = mission.Kind;
		bool canGetReward = NrTSingleton<CSiegeMission>.Instance.CanGetReward(kind);
		string color = string.Empty;
		if (canGetReward)
		{
			color = "[00FF0C]";
		}
		else
		{
			color = "[00FFF4]";
		}
		string missionText = string.Empty;
		string missionNum = string.Empty;
		NrTSingleton<CSiegeMission>.Instance.GetMissionText(ref missionText, ref missionNum);
		this._labelMainMissionText.text = string.Format("{0}{1}", color, missionText);
		this._labelMainMissionTextNum.text = string.Format("{0}{1}", color, missionNum);
		// The NGUI anchor is re-enabled before the button is toggled so its placement is applied
		// again against the current layout.
		UIAnchor anchor = this._transMainMissionButtonGetReward.GetComponent<UIAnchor>();
		if (null != anchor)
		{
			anchor.enabled = true;
		}
		this._transMainMissionButtonGetReward.gameObject.SetActive(canGetReward);
		anchor = this._transMainMissionButtonGo.GetComponent<UIAnchor>();
		if (null != anchor)
		{
			anchor.enabled = true;
		}
		// Go is shown only when the reward cannot be claimed yet and the mission names at least
		// one target (lobby UI, realm UI or building kind). Reward not ready with only
		// TargetBuildingKind set gives Go visible; a claimable reward hides Go and shows
		// GetReward.
		bool showGo = false;
		if (!canGetReward)
		{
			showGo = true;
		}
		if (string.IsNullOrEmpty(mission.TargetUILobby) && string.IsNullOrEmpty(mission.TargetUIRealm) && string.IsNullOrEmpty(mission.TargetBuildingKind))
		{
			showGo = false;
		}
		this._transMainMissionButtonGo.gameObject.SetActive(showGo);
		// The mission kind is stored on both buttons; their click handlers read it back from
		// UIButton.current, so this must run before either is clicked.
		this._buttonMainMissionGetReward.data = kind;
		this._buttonMainMissionGo.data = kind;
	}

	/// <summary>
	/// Looks up the mission table by kind and opens the common reward dialog; an unknown kind does
	/// nothing. Reward params are passed in the order 1, 3, 2.
	/// </summary>
	public void ShowMainMissionRewardGetEffect(int i32kind)
	{
		NrSiegeMission mission = NrTSingleton<TableSiegeMission>.Instance.Get(i32kind);
		if (mission == null)
		{
			return;
		}
		CommonRewardDlg commonRewardDlg = UIFormManager.Instance.OpenUIForm<CommonRewardDlg>("Common_Reward", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != commonRewardDlg)
		{
			commonRewardDlg.SetInfoReward(mission.RewardType, mission.RewardParam1, mission.RewardParam3, mission.RewardParam2);
		}
	}

	public void ShowSubMissionRewardGetEffect(int i32Kind)
	{
		NrSiegeRandomMission mission = NrTSingleton<TableSiegeRandomMission>.Instance.Get(i32Kind);
		if (mission == null)
		{
			return;
		}
		CommonRewardDlg commonRewardDlg = UIFormManager.Instance.OpenUIForm<CommonRewardDlg>("Common_Reward", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != commonRewardDlg)
		{
			commonRewardDlg.SetInfoReward(mission.RewardType, mission.RewardParam1, mission.RewardParam3, mission.RewardParam2);
		}
	}

	/// <summary>
	/// The flag is written to the singleton so the next Open restores the same expanded state.
	/// </summary>
	private void OnClickMainMissionShow()
	{
		NrTSingleton<CSiegeMission>.Instance.IsPreviewShow = true;
		this.ShowMainMissionText(true);
	}

	private void OnClickMainMissionHide()
	{
		NrTSingleton<CSiegeMission>.Instance.IsPreviewShow = false;
		this.ShowMainMissionText(false);
	}

	/// <summary>
	/// Toggles the show/hide pair and the detail parts, then, when showing, UpdateMainMissionText
	/// runs last so it can hide GetReward or Go again by mission state. Running it before the
	/// SetActive(isShow) lines would let them undo its choices.
	/// </summary>
	private void ShowMainMissionText(bool isShow)
	{
		this._transMainMissionButtonShow.gameObject.SetActive(!isShow);
		this._transMainMissionButtonHide.gameObject.SetActive(isShow);
		this._transMainMissionButtonText.gameObject.SetActive(isShow);
		this._transMainMissionButtonGetReward.gameObject.SetActive(isShow);
		this._transMainMissionButtonGo.gameObject.SetActive(isShow);
		if (isShow)
		{
			this.UpdateMainMissionText();
		}
	}

	/// <summary>
	/// Opens the NPC guide with the detail text while the reward is not claimable, or the mission's
	/// completion text once it is. The siege mission notice is cleared even when no guide form is
	/// found, but with no enabled mission the method returns before clearing it.
	/// </summary>
	private void OnClickMainMissionText()
	{
		NrSiegeMission mission = NrTSingleton<CSiegeMission>.Instance.GetEnableSiegeMission();
		if (mission == null)
		{
			return;
		}
		int kind = mission.Kind;
		bool isEnable = NrTSingleton<CSiegeMission>.Instance.CanGetReward(kind);
		NpcGuideDlg guideDlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != guideDlg)
		{
			string text = string.Empty;
			if (!isEnable)
			{
				NrTSingleton<CSiegeMission>.Instance.GetMissionDetailText(ref text);
			}
			else
			{
				text = ValtaNix.NTextManager.Instance.GetText(mission.TextGroup, mission.CompleteKey, string.Empty);
			}
			guideDlg.SetMessageType5(text, kind, isEnable);
			guideDlg.Open();
		}
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, false);
	}

	private void OnClickMainMissionGetReward()
	{
		// Unboxes the data set by UpdateMainMissionText; this throws if data is null or not an
		// int.
		int kind = (int)((UIButtonEx)UIButton.current).data;
		// Sends the completion request only for an enabled, not yet completed mission while gold
		// is under the cap. Over the cap it shows a failure system message and closes the guide
		// instead.
		bool isEnable = NrTSingleton<CSiegeMission>.Instance.IsEnable(kind);
		if (!isEnable)
		{
			return;
		}
		bool isComplete = NrTSingleton<CSiegeMission>.Instance.IsComplete(kind);
		if (isComplete)
		{
			return;
		}
		if (NrTSingleton<CSiegeMission>.Instance.IsOverMaxGold())
		{
			string text = ValtaNix.NTextManager.Instance.GetText("System", "312", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.FAIL, 0L);
			UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
		}
		else
		{
			GS_SIEGE_MISSION_COMPLETE_REQ request = new GS_SIEGE_MISSION_COMPLETE_REQ();
			request.Kind = kind;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_REQ, request);
		}
	}

	private void OnClickMainMissionGo()
	{
		NrTSingleton<CSiegeMission>.Instance.SiegeMissionGo();
	}

	/// <summary>
	/// A missing selected sub mission hides the whole SubMission row and restacks the alarms, so
	/// the mail row moves up. Otherwise the row is shown and filled like the main mission row, with
	/// IsSiegeRandomMissionEnable deciding the color and the GetReward state.
	/// </summary>
	public void UpdateSubMissionText()
	{
		if (!NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow)
		{
			return;
		}
		NrSiegeRandomMission selectedMission = NrTSingleton<CSiegeRandomMission>.Instance.GetSelectedMission();
		if (selectedMission == null)
		{
			if (null != this._transSubMission)
			{
				this._transSubMission.gameObject.SetActive(false);
			}
			this.UpdateAlarmButton();
			return;
		}
		this._transSubMission.gameObject.SetActive(true);
		// Restacking comes after activation because UpdateAlarmButton only positions rows that are
		// active in the hierarchy.
		this.UpdateAlarmButton();
		int kind = selectedMission.Kind;
		bool isEnable = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(kind);
		string color = string.Empty;
		if (isEnable)
		{
			color = "[00FF0C]";
		}
		else
		{
			color = "[00FFF4]";
		}
		string missionText = string.Empty;
		string missionNum = string.Empty;
		NrTSingleton<CSiegeRandomMission>.Instance.GetMissionText(ref missionText, ref missionNum);
		this._labelSubMissionText.text = string.Format("{0}{1}", color, missionText);
		this._labelSubMissionTextNum.text = string.Format("{0}{1}", color, missionNum);
		UIAnchor anchor = this._transSubMissionButtonGetReward.GetComponent<UIAnchor>();
		if (null != anchor)
		{
			anchor.enabled = true;
		}
		this._transSubMissionButtonGetReward.gameObject.SetActive(isEnable);
		anchor = this._transSubMissionButtonGo.GetComponent<UIAnchor>();
		if (null != anchor)
		{
			anchor.enabled = true;
		}
		// Same Go rule as the main mission: hidden when the reward is ready or when all three
		// targets are empty.
		bool showGo = false;
		if (!isEnable)
		{
			showGo = true;
		}
		if (string.IsNullOrEmpty(selectedMission.TargetUILobby) && string.IsNullOrEmpty(selectedMission.TargetUIRealm) && string.IsNullOrEmpty(selectedMission.TargetBuildingKind))
		{
			showGo = false;
		}
		this._transSubMissionButtonGo.gameObject.SetActive(showGo);
		this._buttonSubMissionGetReward.data = kind;
		this._buttonSubMissionGo.data = kind;
	}

	private void OnClickSubMissionShow()
	{
		NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow = true;
		this.ShowSubMissionText(true);
	}

	private void OnClickSubMissionHide()
	{
		NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow = false;
		this.ShowSubMissionText(false);
	}

	/// <summary>
	/// Same order as ShowMainMissionText: visibility first, then UpdateSubMissionText may hide
	/// GetReward, Go or the whole row.
	/// </summary>
	private void ShowSubMissionText(bool isShow)
	{
		this._transSubMissionButtonShow.gameObject.SetActive(!isShow);
		this._transSubMissionButtonHide.gameObject.SetActive(isShow);
		this._transSubMissionButtonText.gameObject.SetActive(isShow);
		this._transSubMissionButtonGetReward.gameObject.SetActive(isShow);
		this._transSubMissionButtonGo.gameObject.SetActive(isShow);
		if (isShow)
		{
			this.UpdateSubMissionText();
		}
	}

	/// <summary>
	/// Like the main mission text, but it uses SetMessageType6 and clears no notice flag.
	/// </summary>
	private void OnClickSubMissionText()
	{
		NrSiegeRandomMission selectedMission = NrTSingleton<CSiegeRandomMission>.Instance.GetSelectedMission();
		if (selectedMission == null)
		{
			return;
		}
		int kind = selectedMission.Kind;
		bool isEnable = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(kind);
		NpcGuideDlg guideDlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != guideDlg)
		{
			string text = string.Empty;
			if (!isEnable)
			{
				NrTSingleton<CSiegeRandomMission>.Instance.GetMissionDetailText(ref text);
			}
			else
			{
				text = ValtaNix.NTextManager.Instance.GetText(selectedMission.TextGroup, selectedMission.CompleteKey, string.Empty);
			}
			guideDlg.SetMessageType6(text, kind, isEnable);
			guideDlg.Open();
		}
	}

	private void OnClickSubMissionGetReward()
	{
		// Kind comes from the data UpdateSubMissionText stored; an enabled mission under the gold
		// cap sends the request at once, with no separate completion check.
		int kind = (int)((UIButtonEx)UIButton.current).data;
		bool isEnable = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(kind);
		if (!isEnable)
		{
			return;
		}
		if (NrTSingleton<CSiegeRandomMission>.Instance.IsOverMaxGold())
		{
			string text = ValtaNix.NTextManager.Instance.GetText("System", "312", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.FAIL, 0L);
			UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
		}
		else
		{
			GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ request = new GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ();
			request.Kind = kind;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ, request);
		}
	}

	private void OnClickSubMissionGo()
	{
		NrTSingleton<CSiegeRandomMission>.Instance.SiegeMissionGo();
	}

	/// <summary>
	/// Plays all four more-info fades; each returns early if its own fade is already running.
	/// </summary>
	public void ShowMoreInfo()
	{
		this.ShowScoreMoreInfo();
		this.ShowMaxResourceMoreInfo();
		this.ShowWorkerMoreInfo();
		this.ShowShieldTimeMoreInfo();
	}

	private void OnClickScoreMoreInfo()
	{
		this.ShowScoreMoreInfo();
	}

	/// <summary>
	/// The two tweens act as a small state machine where both disabled means idle. Show resets and
	/// enables the fade-in with a one-shot onFinished callback to HideScoreMoreInfo, which starts
	/// the fade-out. While either tween is enabled further calls are ignored, so a click
	/// mid-animation does not restart it. Needs the pair bound in SetControl.
	/// </summary>
	private void ShowScoreMoreInfo()
	{
		if (this._alphaScoreShow.enabled || this._alphaScoreHide.enabled)
		{
			return;
		}
		this._alphaScoreShow.ResetToBeginning();
		EventDelegate.Add(this._alphaScoreShow.onFinished, new EventDelegate.Callback(this.HideScoreMoreInfo), true);
		this._alphaScoreShow.enabled = true;
		this._alphaScoreHide.enabled = false;
	}

	/// <summary>
	/// The fade-out waits REALM_MAINUI_INFO_POPUPTIME PARAM[0] seconds, since NGUI tween delays are
	/// in seconds; without that constant the delay already on the tween is kept. Disabling the show
	/// tween leaves only the hide tween running.
	/// </summary>
	private void HideScoreMoreInfo()
	{
		this._alphaScoreHide.ResetToBeginning();
		BaseTable.NrSiegeConstant popupTime = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("REALM_MAINUI_INFO_POPUPTIME");
		if (popupTime != null)
		{
			this._alphaScoreHide.delay = (float)popupTime.PARAM[0];
		}
		this._alphaScoreHide.enabled = true;
		this._alphaScoreShow.enabled = false;
	}

	private void OnClickMaxResourceMoreInfo()
	{
		this.ShowMaxResourceMoreInfo();
	}

	/// <summary>
	/// Same show/hide chain as the score info, for the gold cap label.
	/// </summary>
	private void ShowMaxResourceMoreInfo()
	{
		if (this._alphaMaxResourceShow.enabled || this._alphaMaxResourceHide.enabled)
		{
			return;
		}
		this._alphaMaxResourceShow.ResetToBeginning();
		EventDelegate.Add(this._alphaMaxResourceShow.onFinished, new EventDelegate.Callback(this.HideMaxResourceMoreInfo), true);
		this._alphaMaxResourceShow.enabled = true;
		this._alphaMaxResourceHide.enabled = false;
	}

	/// <summary>
	/// Same delayed fade-out as HideScoreMoreInfo, for the gold cap label.
	/// </summary>
	private void HideMaxResourceMoreInfo()
	{
		this._alphaMaxResourceHide.ResetToBeginning();
		BaseTable.NrSiegeConstant popupTime = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("REALM_MAINUI_INFO_POPUPTIME");
		if (popupTime != null)
		{
			this._alphaMaxResourceHide.delay = (float)popupTime.PARAM[0];
		}
		this._alphaMaxResourceHide.enabled = true;
		this._alphaMaxResourceShow.enabled = false;
	}

	private void OnClickWorkerMoreInfo()
	{
		this.ShowWorkerMoreInfo();
	}

	/// <summary>
	/// Without a remaining worker time the label is hidden and no fade runs. Otherwise the label is
	/// activated before the fade so the tween is visible.
	/// </summary>
	private void ShowWorkerMoreInfo()
	{
		string remainDate = NrTSingleton<CashTerritoryWorker>.Instance.GetRemainDate();
		if (string.IsNullOrEmpty(remainDate))
		{
			this._labelWorkerTime.gameObject.SetActive(false);
			return;
		}
		if (this._alphaWorkerTimeShow.enabled || this._alphaWorkerTimeHide.enabled)
		{
			return;
		}
		this._labelWorkerTime.gameObject.SetActive(true);
		this._alphaWorkerTimeShow.ResetToBeginning();
		EventDelegate.Add(this._alphaWorkerTimeShow.onFinished, new EventDelegate.Callback(this.HideWorkerMoreInfo), true);
		this._alphaWorkerTimeShow.enabled = true;
		this._alphaWorkerTimeHide.enabled = false;
	}

	/// <summary>
	/// Same delayed fade-out as HideScoreMoreInfo, for the worker time label.
	/// </summary>
	private void HideWorkerMoreInfo()
	{
		this._alphaWorkerTimeHide.ResetToBeginning();
		BaseTable.NrSiegeConstant popupTime = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("REALM_MAINUI_INFO_POPUPTIME");
		if (popupTime != null)
		{
			this._alphaWorkerTimeHide.delay = (float)popupTime.PARAM[0];
		}
		this._alphaWorkerTimeHide.enabled = true;
		this._alphaWorkerTimeShow.enabled = false;
	}

	private void OnClickShieldTimeMoreInfo()
	{
		this.ShowShieldTimeMoreInfo();
	}

	/// <summary>
	/// Same show/hide chain as the score info, for the shield time label.
	/// </summary>
	private void ShowShieldTimeMoreInfo()
	{
		if (this._alphaShieldTimeShow.enabled || this._alphaShieldTimeHide.enabled)
		{
			return;
		}
		this._alphaShieldTimeShow.ResetToBeginning();
		EventDelegate.Add(this._alphaShieldTimeShow.onFinished, new EventDelegate.Callback(this.HideShieldTimeMoreInfo), true);
		this._alphaShieldTimeShow.enabled = true;
		this._alphaShieldTimeHide.enabled = false;
	}

	/// <summary>
	/// Same delayed fade-out as HideScoreMoreInfo, for the shield time label.
	/// </summary>
	private void HideShieldTimeMoreInfo()
	{
		this._alphaShieldTimeHide.ResetToBeginning();
		BaseTable.NrSiegeConstant popupTime = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("REALM_MAINUI_INFO_POPUPTIME");
		if (popupTime != null)
		{
			this._alphaShieldTimeHide.delay = (float)popupTime.PARAM[0];
		}
		this._alphaShieldTimeHide.enabled = true;
		this._alphaShieldTimeShow.enabled = false;
	}

	/// <summary>
	/// Closes the Menu panel only when the pressed button's parent object is named Menu, then
	/// clears the mail notice flag.
	/// </summary>
	private void OnClickMailUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != UIButton.current.transform.parent && "Menu" == UIButton.current.transform.parent.name)
		{
			UITool.ClosePanel("Menu");
		}
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.MAIL, false);
	}

	private void OnClickCs()
	{
		NDebug.Log("---- OnClickCs()", new object[0]);
	}

	private void OnClickMenuUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<SubMainDlg>("Menu", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// Acts only in the lobby scene: releases the selected building, opens achievements, clears
	/// both achievement notices and closes the menu form if one exists.
	/// </summary>
	private void OnClickAchievementUIOpen()
	{
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LOBBY)
		{
			return;
		}
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		PvPAchievementDlg achievementDlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != achievementDlg)
		{
			achievementDlg.Open();
		}
		NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
		NrTSingleton<CAchievement>.Instance.SetNotice(false);
		SubMainDlg menuDlg = UIFormManager.Instance.GetUIForm<SubMainDlg>("Menu", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != menuDlg)
		{
			menuDlg.Close();
		}
	}

	private void OnClickPvpContents()
	{
		UIFormManager.Instance.OpenUIForm<PVPContentsMenuDlg>(PVPContentsMenuDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// During the tutorial the button starts the quest selected in QuestManager with a voice cue.
	/// Otherwise it opens attack selection, advances the tutorial with an empty step name and plays
	/// the battle button sound.
	/// </summary>
	private void OnClickSearchEnemy()
	{
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			byte questPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
			byte questGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
			short questKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
			NrTSingleton<QuestManager>.Instance.StratQuest(questPackageKind, questGroupKind, questKind);
		}
		else
		{
			UIFormManager.Instance.OpenUIForm<SelectAttackDlg>("SelectAttack5", TsLoadRequest.LoadType.None, "UI Root (2D)");
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
			AudioManager.Instance.PlayUI(base.UIObject.gameObject, "ETC/UI_SFX_BATTLE_BUTTON", AudioManager.ePlayType.OVERLAP);
		}
	}

	private void OnMovie_Finished()
	{
		NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(null);
	}

	private void OnSearchTeamEnemy()
	{
	}

	/// <summary>
	/// Skipped when already in the board scene. Requests page 1 with four story chat entries,
	/// passing the stored first and last chat IDs, before opening the board form.
	/// </summary>
	private void OnClickBoardUIOpen()
	{
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOBBY_BOARD)
		{
			return;
		}
		GS_STORYCHAT_GET_REQ request = new GS_STORYCHAT_GET_REQ();
		request.UID = NrTSingleton<CUser>.Instance.UID;
		request.Type = 0;
		request.Page = 1;
		request.PageSize = 4;
		request.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
		request.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
		request.NextRequest = 0;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_STORYCHAT_GET_REQ, request);
		UIFormManager.Instance.OpenUIForm<BoardDlg>("Board_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UITool.ClosePanel("Menu");
		if (null != UIButton.current.transform.parent && "Menu" == UIButton.current.transform.parent.name)
		{
			UITool.ClosePanel("Menu");
		}
	}

	/// <summary>
	/// The selected building is released before the stage switch is reserved.
	/// </summary>
	private void OnClickEditModeUIOpen()
	{
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		StageSystem.ReserveMoveStage(new TerritoryEditStage());
	}

	private void OnClickGuildUIOpen()
	{
		GuildDlg.sortLeaguePoint(false);
		UIFormManager.Instance.OpenUIForm<GuildDlg>("Guild_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClickInvenOpen()
	{
		NrTSingleton<InventoryDlg>.Instance.OpenUI();
		UITool.ClosePanel("Menu");
	}

	/// <summary>
	/// Territory scene only. Does the same selection cleanup as the buy buttons but opens
	/// build-select with an empty tab name. When a button triggered it, its name advances the
	/// tutorial, and once the tutorial is over the territory button effect is turned off. The
	/// dialog closes last.
	/// </summary>
	public void OnBuildTest()
	{
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
		{
			return;
		}
		CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (selectedBuilding != null && selectedBuilding.buildingObj != null && !selectedBuilding.buildingObj.Release())
		{
			selectedBuilding.buildingObj.CancelSelect();
		}
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != buildSelectDlg)
		{
			buildSelectDlg.SetChecbox(string.Empty);
		}
		if (null != UIButton.current)
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(UIButton.current.name);
			if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			{
				NrTSingleton<CTerritory>.Instance.IsShowTerritoryButtonEffect = false;
			}
		}
		this.Close();
	}

	/// <summary>
	/// Contents constant 10002 supplies the quest that gates PvP. A palace level below 4 with that
	/// quest incomplete shows a confirm box whose OK calls MovePVP; otherwise the move happens at
	/// once. Level 3 and incomplete gives the box, level 3 and complete moves directly. The mode
	/// sound plays in both branches, before any answer.
	/// </summary>
	public void OnClickPVP()
	{
		NrContentsConstant pvpConstant = NrTSingleton<TableContentsConstant>.Instance.Get(10002);
		if (NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < 4 && !NrTSingleton<QuestManager>.Instance.IsQuestComplete(pvpConstant.quest_num))
		{
			string title = ValtaNix.NTextManager.Instance.GetText("Interface", 492);
			string message = ValtaNix.NTextManager.Instance.GetText("Interface", 491);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.MovePVP), null, title, message, string.Empty);
		}
		else
		{
			this.MovePVP(string.Empty);
		}
		AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Clears the menu and building selection, notifies the server of scene position 2 and requests
	/// reinforcements. The open-limit key for 10002 is parsed into package, group and quest kinds;
	/// an incomplete quest is started, otherwise the lobby stage move is reserved. strData is not
	/// read.
	/// </summary>
	private void MovePVP(string strData)
	{
		UITool.ClosePanel("Menu");
		CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (selectedBuilding != null && selectedBuilding.buildingObj != null && !selectedBuilding.buildingObj.Release())
		{
			selectedBuilding.buildingObj.CancelSelect();
		}
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		GS_MOVE_SCENE_POS_NFY notify = new GS_MOVE_SCENE_POS_NFY();
		notify.ScenePos = 2;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, notify);
		string key = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10002);
		byte questPackageKind = QuestManager.ParseQuestPackageKind(key);
		byte questGroupKind = QuestManager.ParseQuestGroupKind(key);
		short questKind = QuestManager.ParseQuestKind(key);
		NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();
		if (!NrTSingleton<QuestManager>.Instance.IsComplete(questPackageKind, questGroupKind, questKind))
		{
			NrTSingleton<QuestManager>.Instance.StratQuest(questPackageKind, questGroupKind, questKind);
		}
		else
		{
			StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
		}
	}

	private void OnClickRankingUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UITool.ClosePanel("Menu");
	}

	private void OnClickUnitConditionUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<UnitConditionDlg>("UnitCondition_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UIFormManager.Instance.CloseUIForm<SubMainDlg>(string.Empty);
	}

	/// <summary>
	/// Leaving a visited territory reserves a move back to the own territory stage.
	/// </summary>
	private void OnClickReturn()
	{
		StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	private void OnClickFriendRequest()
	{
	}

	/// <summary>
	/// Confirmation box; only its OK path, on_restart_yes, sends the restart request.
	/// </summary>
	private void OnClickRestart()
	{
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.on_restart_yes), null, ValtaNix.NTextManager.Instance.GetText("System", "391", string.Empty), ValtaNix.NTextManager.Instance.GetText("System", "392", string.Empty), null);
	}

	private void on_restart_yes(string userdata)
	{
		GS_USER_RESTART_REQ packet = new GS_USER_RESTART_REQ();
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USER_RESTART_REQ, packet);
	}

	/// <summary>
	/// Advances the tutorial with the InfoButton step only while its arrow is enabled, then closes
	/// the attention dialog.
	/// </summary>
	private void OnClickShieldTimeInfo()
	{
		UIFormManager.Instance.OpenUIForm<ShieldTimeInfoDlg>("ShieldTimeInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial("InfoButton");
		}
		UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
	}

	private void OnClickEvent()
	{
		UIFormManager.Instance.OpenUIForm<EventDlg>("Events2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, false);
	}

	/// <summary>
	/// In visit mode both bottom groups stay hidden for a null building too; the null case only
	/// closes the select-building form, the other case opens it for the building.
	/// </summary>
	public void SetButtonVisit(CTerritoryBuilding territoryBuilding)
	{
		if (territoryBuilding == null)
		{
			if (null != this._BottomLeft)
			{
				this._BottomLeft.gameObject.SetActive(false);
			}
			if (null != this._BottomRight)
			{
				this._BottomRight.gameObject.SetActive(false);
			}
			UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>(string.Empty);
			return;
		}
		if (null != this._BottomLeft)
		{
			this._BottomLeft.gameObject.SetActive(false);
		}
		if (null != this._BottomRight)
		{
			this._BottomRight.gameObject.SetActive(false);
		}
		SelectBuildingDlg selectBuildingDlg = UIFormManager.Instance.OpenUIForm<SelectBuildingDlg>("SelectBuilding", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != selectBuildingDlg)
		{
			selectBuildingDlg.SetButtonVisit(territoryBuilding);
		}
	}

	/// <summary>
	/// A null building restores the bottom groups, except during the tutorial, and closes the
	/// select-building form. A real building hides them and opens that form with the building's
	/// buttons.
	/// </summary>
	public void SetButton(CTerritoryBuilding territoryBuilding)
	{
		if (territoryBuilding == null)
		{
			if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			{
				if (null != this._BottomLeft)
				{
					this._BottomLeft.gameObject.SetActive(true);
				}
				if (null != this._BottomRight)
				{
					this._BottomRight.gameObject.SetActive(true);
				}
			}
			UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>(string.Empty);
			return;
		}
		if (null != this._BottomLeft)
		{
			this._BottomLeft.gameObject.SetActive(false);
		}
		if (null != this._BottomRight)
		{
			this._BottomRight.gameObject.SetActive(false);
		}
		SelectBuildingDlg selectBuildingDlg = UIFormManager.Instance.OpenUIForm<SelectBuildingDlg>("SelectBuilding", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != selectBuildingDlg)
		{
			selectBuildingDlg.SetButton(territoryBuilding);
		}
	}

	/// <summary>
	/// Bottom groups are shown exactly when bActive is false, and the select-building form is
	/// opened for the object or closed to match.
	/// </summary>
	public void NaturalObjectSelectButton(CNaturalObj obj, bool bActive)
	{
		if (this._BottomLeft != null)
		{
			this._BottomLeft.gameObject.SetActive(!bActive);
		}
		if (this._BottomRight != null)
		{
			this._BottomRight.gameObject.SetActive(!bActive);
		}
		if (bActive)
		{
			SelectBuildingDlg selectBuildingDlg = UIFormManager.Instance.OpenUIForm<SelectBuildingDlg>("SelectBuilding", TsLoadRequest.LoadType.None, "UI Root (2D)");
			if (null != selectBuildingDlg)
			{
				selectBuildingDlg.NaturalObjectSelectButton(obj);
			}
		}
		else
		{
			UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>(string.Empty);
		}
	}

	/// <summary>
	/// Replaces any TweenAlpha and TweenScale on the object with fresh ones. DestroyImmediate
	/// removes the old component at once, so the new one is the only tween of its type that
	/// GetComponent finds later. Alpha goes from 0 to 1 over one second, ignoring time scale.
	/// </summary>
	private void SetFirstAlarmAnimation(GameObject go)
	{
		if (null == go)
		{
			return;
		}
		AnimationCurve alphaCurve = new AnimationCurve();
		alphaCurve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
		alphaCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
		TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();
		if (null != tweenAlpha)
		{
			UnityEngine.Object.DestroyImmediate(tweenAlpha);
		}
		tweenAlpha = go.AddComponent<TweenAlpha>();
		if (null != tweenAlpha)
		{
			tweenAlpha.animationCurve = alphaCurve;
			tweenAlpha.from = 0f;
			tweenAlpha.to = 1f;
			tweenAlpha.style = UITweener.Style.Once;
			tweenAlpha.duration = 1f;
			tweenAlpha.ignoreTimeScale = true;
			tweenAlpha.enabled = true;
		}
		// With from 0 and to 1 the curve value is the scale itself: 0 at start, 1.228 at 0.526 s,
		// 0.964 at 0.706 s, 1.022 at 0.841 s and 1.0 at the end, giving an overshoot-and-settle
		// pop.
		AnimationCurve scaleCurve = new AnimationCurve();
		scaleCurve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
		scaleCurve.AddKey(new Keyframe(0.526f, 1.228f, 1f, 1f));
		scaleCurve.AddKey(new Keyframe(0.706f, 0.964f, -0.5f, -0.5f));
		scaleCurve.AddKey(new Keyframe(0.841f, 1.022f, 1f, 1f));
		scaleCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
		Vector3 from = new Vector3(0f, 0f, 0f);
		Vector3 to = new Vector3(1f, 1f, 1f);
		TweenScale tweenScale = go.GetComponent<TweenScale>();
		if (null != tweenScale)
		{
			UnityEngine.Object.DestroyImmediate(tweenScale);
		}
		tweenScale = go.AddComponent<TweenScale>();
		if (null != tweenScale)
		{
			tweenScale.animationCurve = scaleCurve;
			tweenScale.from = from;
			tweenScale.to = to;
			tweenScale.style = UITweener.Style.Once;
			tweenScale.duration = 1f;
			tweenScale.ignoreTimeScale = true;
			tweenScale.enabled = true;
		}
	}

	/// <summary>
	/// Replaces the TweenPosition with one that waits 2 s, then ping-pongs between two local
	/// positions with 0.5 s per leg, ignoring time scale. Vertical moves y from 41.3 to 60, 18.7
	/// units; horizontal moves x by 19 units at a fixed y. The tween writes the local position, so
	/// the badge's placement comes from these values.
	/// </summary>
	private void SetAlarmAnimation(GameObject go, bool isVertical = true)
	{
		if (null == go)
		{
			return;
		}
		AnimationCurve curve = new AnimationCurve();
		// A start tangent of 2 and an end tangent of 0 make the motion leave quickly and ease into
		// each end.
		curve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
		curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
		Vector3 from = Vector3.zero;
		Vector3 to = Vector3.zero;
		if (isVertical)
		{
			from = new Vector3(-44.5f, 41.3f, 0f);
			to = new Vector3(-44.5f, 60f, 0f);
		}
		else
		{
			from = new Vector3(42.04922f, 21.51963f, 0f);
			to = new Vector3(61.04922f, 21.51963f, 0f);
		}
		TweenPosition tweenPosition = go.GetComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			UnityEngine.Object.DestroyImmediate(tweenPosition);
		}
		tweenPosition = go.AddComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			tweenPosition.animationCurve = curve;
			tweenPosition.delay = 2f;
			tweenPosition.from = from;
			tweenPosition.to = to;
			tweenPosition.style = UITweener.Style.PingPong;
			tweenPosition.duration = 0.5f;
			tweenPosition.ignoreTimeScale = true;
			tweenPosition.enabled = true;
		}
	}

	/// <summary>
	/// Runs each frame while the dialog object is active. Owning a worker hides the plus effect;
	/// not owning one creates it once under the buy-worker button and afterwards only re-activates
	/// it.
	/// </summary>
	public void UpdateCashWorkerState()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (NrTSingleton<CashTerritoryWorker>.Instance.haveWorker())
		{
			if (null != this.m_CashWorkerEffect && this.m_CashWorkerEffect.activeInHierarchy)
			{
				this.m_CashWorkerEffect.SetActive(false);
			}
		}
		else if (null == this.m_CashWorkerEffect)
		{
			UnityEngine.Object prefab = TsLoaderManager.Instance.Load_Object("prefabs/effects/eff_ui_buttonplus", TsLoadRequest.LoadType.None);
			GameObject effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (null != effect)
			{
				// Assigning transform.parent keeps the world transform, so the object's own local
				// position and scale are saved first and written back to place it relative to the
				// button.
				Vector3 localScale = effect.transform.localScale;
				Vector3 localPosition = effect.transform.localPosition;
				effect.transform.parent = this._buttonBuyWorker.transform;
				effect.transform.localPosition = localPosition;
				effect.transform.localScale = localScale;
				effect.SetActive(true);
			}
			// If the instantiated object is not a GameObject the field stays null and creation is
			// tried again on the next frame.
			this.m_CashWorkerEffect = effect;
		}
		else if (!this.m_CashWorkerEffect.activeInHierarchy)
		{
			this.m_CashWorkerEffect.SetActive(true);
		}
	}
}
