/*
 * Runs the PvP lobby screen. It binds the NGUI controls of four screen sections and three
 * battle-mode panels. It keeps badges, alarm buttons and the menu grid in step with the user,
 * quest and manager singletons, and opens other dialogs from button clicks. BindUIControls must
 * run before BindUIEvents, Init and Open, because all of them read the control holders and
 * dictionaries it fills. Start moves the sections off screen, the next Update tweens them back,
 * and the last tween's callback runs PostProcess, which releases the shared button lock and plays
 * any pending unlock effect. Most click handlers do nothing while PVP_ButtonManager reports lock 1
 * as held.
 */
using BaseTable;
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVP_MainUIDlg : UIForm
{
	/// <summary>
	/// Holds the controls of the top-left section. SetTopLeftCtrl fills it from the children of the
	/// "01.TopLeft" object.
	/// </summary>
	public class TopLeftCtrl
	{
		public UILabel Label_Name;

		public UILabel Label_Achievement;

		public UILabel Label_NowGradeUp;

		public UILabel Label_Cash;

		public UISprite Sprite_notice;

		public UISprite Sprite_IconRanking;

		public UIButton Btn_BuyCash;

		public UIButtonEx Btn_Guild;

		public UIButtonEx Btn_Mail;

		public UIButtonEx Btn_DayAchievement;

		public UIButtonEx Btn_News;

		public UIButtonEx Btn_Territory;

		/// <summary>
		/// Badge on the daily-achievement button and its count label. ShowDayAchievementButton
		/// shows the badge only for a positive count.
		/// </summary>
		public Transform _transDayAchievementAvailable;

		public UILabel Label_DayAchievementAvailable;

		public UIButtonEx _Btn_Event;

		/// <summary>
		/// The GiveJade button is also the REWARD_CASH alarm. SetAlarmCtrl takes its local position
		/// as the base of the alarm column.
		/// </summary>
		public UIButton _buttonGiveJade;

		public UISprite _spriteGiveJade;

		public GameObject _goGiveJadeAvailable;

		public UILabel _labelGiveJadeAvailable;

		public TweenScale _tweenScaleGiveJade;

		public TweenAlpha _tweenAlphaGiveJade;

		public GameObject _goGiveJadeFull;

		public Transform _EventNotice;

		public GameObject MailAvailable;

		public UILabel Label_Complete;

		public UISprite Sprite_Complete;

		public Transform NewsNotice;

		public Transform _transBeginnerAchievement;

		public UIButtonEx _buttonBeginnerAchievement;

		public UILabel _labelBeginnerAchievement;

		public UISprite _spriteBeginnerAchievement;

		public GameObject _goRewardCash;

		public UILabel Label_ExploitScore;

		/// <summary>
		/// SetTopLeftCtrl replaces these defaults with the Available child's local scale and its
		/// label's alpha, but only when that child exists.
		/// </summary>
		public Vector3 _initScaleGiveJade = new Vector3(1f, 1f, 1f);

		public float _initAlphaGiveJade = 1f;
	}

	/// <summary>
	/// Holds the controls of the bottom-right section: the menu grid and its buttons, their notice
	/// markers, and the Gplay buttons. SetBottomRightCtrl fills it.
	/// </summary>
	public class BottomRightCtrl
	{
		public UIGrid Grid_MainMenu;

		public UIButtonEx Btn_Menu;

		public UIButtonEx Btn_Market;

		public UIButtonEx Btn_Ranking;

		public UIButtonEx Btn_BattleRecord;

		public UIButtonEx Btn_LevelUp;

		public UIButton Btn_PVPGuildWar;

		public Transform Trans_LevelUp_Notice;

		public UIButtonEx Btn_Guild;

		public Transform Trans_Guild_Notice;

		public UIButton Btn_Achievement;

		public UIButtonEx Btn_Region;

		public Transform Trans_PvpContentsNotice;

		// gplay
		public Transform Trans_Popup;
		/// <summary>
		/// Btn_GP_Main toggles Trans_Popup, which holds the LB and Ach buttons.
		/// </summary>
		public UIButton Btn_GP_Main;
        public UIButton Btn_GP_LB;
        public UIButton Btn_GP_Ach;
	}

	/// <summary>
	/// Holds the chat area. DragPanel shows the chat list, and Gameobj_Btn_OpenChat is shown in its
	/// place while the list is hidden. Open, DisplayChatList_Coroutine and ShowBtnOpenChat always
	/// set the two to opposite states.
	/// </summary>
	public class BottomLeftCtrl
	{
		public GameObject Gameobj_DragPanel;

		public UILabel Label_ChatText;

		public UIButtonEx Btn_Chat;

		public GameObject Gameobj_Btn_OpenChat;

		public UIButtonEx Btn_OpenChat;

		public Transform Trans_ChatAvailable;

		public UILabel Label_ChatAvailable;
	}

	/// <summary>
	/// One battle-mode panel, built by SetMainCtrl from a child of the main-button grid.
	/// Trans_CloseFrame covers a mode that is not open yet, and the position of Trans_FrameBG is
	/// where the unlock effect spawns.
	/// </summary>
	public class SelectBattleInfo
	{
		public GameObject Gameobj_Root;

		public UIButtonEx Btn_SelectBattle;

		public UIButtonEx Btn_SelectBattle_Help;

		public Transform Trans_CloseFrame;

		public Transform Trans_FrameBG;

		public UILabel Label_Title;
	}

	/// <summary>
	/// Keys of _goSectionList, one for each top-level object that SetControlSection looks up.
	/// </summary>
	public enum ePVPMainUISection
	{
		MAIN_BUTTONS,
		TOP_LEFT,
		BOTTOM_RIGHT,
		BOTTOM_LEFT
	}

	/// <summary>
	/// Keys of _alarmList. The alarm column is stacked in the dictionary's enumeration order, not
	/// in the order of this enum.
	/// </summary>
	public enum eAlarmType
	{
		REWARD_CASH,
		MAIL_BOX,
		NPC_GUIDE,
		EVENT,
		BEGINNER_ACHIEVEMENT
	}

	/// <summary>
	/// Keys of dic_SelectBattleCtrl. SetMainCtrl maps each key from a fixed child name.
	/// </summary>
	public enum eSelectBattleType
	{
		CAMPAIGN,
		RANKING,
		FREE
	}

	private PVP_MainUIDlg.TopLeftCtrl _topLeftCtrl;

	private PVP_MainUIDlg.BottomRightCtrl _bottomRightCtrl;

	private PVP_MainUIDlg.BottomLeftCtrl _bottomLeftCtrl;

	private const int MAX_SELECT_BATTLE = 3;

	/// <summary>
	/// Seconds between a battle-mode click and the Invoke that acts on it. Lock 1 stays held across
	/// this gap, so a second click in that time is ignored.
	/// </summary>
	private const float l_cfButtonClickDelay = 0.2f;

	/// <summary>
	/// Section roots found by SetControlSection. The other Set*Ctrl methods and the intro animation
	/// index it directly, so all four entries must exist.
	/// </summary>
	private Dictionary<PVP_MainUIDlg.ePVPMainUISection, GameObject> _goSectionList = new Dictionary<PVP_MainUIDlg.ePVPMainUISection, GameObject>();

	/// <summary>
	/// Vertical step between stacked alarm buttons: the Event button's y minus the GiveJade
	/// button's y, both measured at bind time.
	/// </summary>
	private float _alarmAddHeight;

	/// <summary>
	/// Alarm-type buttons that UpdateAlarmButton restacks whenever ShowAlarmButton changes one of
	/// them. An entry can be null if its object was not found, and both users skip null entries.
	/// </summary>
	private Dictionary<PVP_MainUIDlg.eAlarmType, Transform> _alarmList = new Dictionary<PVP_MainUIDlg.eAlarmType, Transform>();

	private Vector3 _alarmBasePos = Vector3.zero;

	/// <summary>
	/// Filled by SetMainCtrl. BindUIEvents, CheckLimitOpen and the intro animation index all three
	/// types, so a missing panel makes those lookups throw KeyNotFoundException.
	/// </summary>
	public Dictionary<PVP_MainUIDlg.eSelectBattleType, PVP_MainUIDlg.SelectBattleInfo> dic_SelectBattleCtrl = new Dictionary<PVP_MainUIDlg.eSelectBattleType, PVP_MainUIDlg.SelectBattleInfo>();

	/// <summary>
	/// Set by CheckCampainNumber when a mode's quest is complete but its action flag is still off.
	/// LockEffect_Start then plays the unlock effect, and Event_*_UnLockRelease clears the field
	/// again.
	/// </summary>
	public bool m_isUnlock_Freebattle;

	public bool m_isUnlock_Rankingbattle;

	/// <summary>
	/// Set by Init_Ani_Position and consumed by the next Update_AniPlay, so the intro tweens start
	/// exactly once, one frame after the offsets are applied.
	/// </summary>
	private bool m_bStartAniPlay;

	/// <summary>
	/// Resting local positions saved by Init_Ani_Position_UI, keyed by GameObject name. They are
	/// the "to" values of the intro tweens.
	/// </summary>
	private Dictionary<string, Vector3> Dic_TargetOriginPos = new Dictionary<string, Vector3>();

	/// <summary>
	/// Maps a Type string from the PvP UI-level table to the name of a child of the menu grid.
	/// UpdateUILevel uses it to decide which buttons to show.
	/// </summary>
	private Dictionary<string, string> _menuButtonMap = new Dictionary<string, string>();

	/// <summary>
	/// Whether the Gplay popup is open. Only OnClickGPlay_Main flips it.
	/// </summary>
	private bool m_bGPlayClick = false;

	/// <summary>
	/// Tick of the last Update_PVP_Notify run, used by Update_WaitForSecond to run at most once per
	/// 1000 ticks.
	/// </summary>
	private long m_tickCount = 0;

	private Transform _AchievementNotice;

	private Transform _RegionNotice;

	/// <summary>
	/// Last change time seen from MenuNoticeManager. Update_MenuNotice skips all work while the
	/// manager reports the same value.
	/// </summary>
	private float menunotice_lastest_changed;

	/// <summary>
	/// Effect made by the most recent Set_Unlock_Effect call. ShakeCameraEffect shakes it together
	/// with the UI root.
	/// </summary>
	private GameObject m_EffectObj = null;

	/// <summary>
	/// Fills _goSectionList from four direct children of the UI root. It must run before any other
	/// Set*Ctrl method. A missing child makes the following .gameObject access throw.
	/// </summary>
	private void SetControlSection()
	{
		this._goSectionList.Clear();
		Transform transform = null;
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Grid");
		// The object is renamed after it is found, so a later direct-child lookup of "Grid" on the
		// UI root no longer finds it.
		transform.gameObject.name = "Grid_MainMenu";
		transform.gameObject.SetActive(true);
		this._goSectionList.Add(PVP_MainUIDlg.ePVPMainUISection.MAIN_BUTTONS, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "01.TopLeft");
		this._goSectionList.Add(PVP_MainUIDlg.ePVPMainUISection.TOP_LEFT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "06.BottomRight");
		this._goSectionList.Add(PVP_MainUIDlg.ePVPMainUISection.BOTTOM_RIGHT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "03.BottomLeft");
		this._goSectionList.Add(PVP_MainUIDlg.ePVPMainUISection.BOTTOM_LEFT, transform.gameObject);
	}

	/// <summary>
	/// Binds the top-left controls and hides the guide button, the beginner-achievement panel, the
	/// GiveJade button and Btn_Help2. Those stay hidden until other calls, such as ShowAlarmButton,
	/// show them. Children without a null check here (Name, Cash, Score, the Notice under
	/// Btn_Guild, Mail's Available, Btn_Help2) must exist in the prefab.
	/// </summary>
	private void SetTopLeftCtrl()
	{
		Transform transform = this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.TOP_LEFT].transform;
		PVP_MainUIDlg.TopLeftCtrl topLeftCtrl = new PVP_MainUIDlg.TopLeftCtrl();
		Transform child = NkUtil.GetChildNoRecursive(transform, "Name");
		UIForm.BindControl<UILabel>(child, ref topLeftCtrl.Label_Name, "Label_Name", 0);
		UIForm.BindControl<UISprite>(child, ref topLeftCtrl.Sprite_IconRanking, "Icon_Ranking", 0);
		Transform child2 = NkUtil.GetChildNoRecursive(transform, "Cash");
		UIForm.BindControl<UIButton>(child2, ref topLeftCtrl.Btn_BuyCash, "BuyButton", 0);
		UIForm.BindControl<UILabel>(child2, ref topLeftCtrl.Label_Cash, "Label_Cash", 0);
		Transform child3 = NkUtil.GetChildNoRecursive(transform, "Score");
		UIForm.BindControl<UILabel>(child3, ref topLeftCtrl.Label_Achievement, "Label_Achievement", 0);
		UIForm.BindControl<UILabel>(child3, ref topLeftCtrl.Label_NowGradeUp, "Label_Elevate", 0);
		UIForm.BindControl<UILabel>(child3, ref topLeftCtrl.Label_ExploitScore, "Label_ExploitScore", 0);
		UIForm.BindControl<UIButtonEx>(transform, ref topLeftCtrl.Btn_Guild, "Button_Guide", 0);
		Transform child4 = NkUtil.GetChildNoRecursive(topLeftCtrl.Btn_Guild.transform, "Notice");
		UIForm.BindControl<UISprite>(child4, ref topLeftCtrl.Sprite_notice, "Sprite_notice", 0);
		topLeftCtrl.Btn_Guild.gameObject.SetActive(false);
		UIForm.BindControl<UIButtonEx>(transform, ref topLeftCtrl.Btn_Mail, "Button_Mail", 0);
		UIForm.BindControl<UIButtonEx>(transform, ref topLeftCtrl._Btn_Event, "Button_Event", 0);
		topLeftCtrl._EventNotice = NkUtil.GetChildNoRecursive(topLeftCtrl._Btn_Event.transform, "Notice");
		UIForm.BindControl<UIButtonEx>(transform, ref topLeftCtrl.Btn_News, "Button_News", 0);
		Transform child5 = NkUtil.GetChildNoRecursive(topLeftCtrl.Btn_News.transform, "Available");
		// The News button's Available badge is optional and is only hidden when present. Its
		// Notice child is stored whether or not it exists.
		if (null != child5)
		{
			child5.gameObject.SetActive(false);
		}
		topLeftCtrl.NewsNotice = NkUtil.GetChildNoRecursive(topLeftCtrl.Btn_News.transform, "Notice");
		UIForm.BindControl<UIButtonEx>(transform, ref topLeftCtrl.Btn_DayAchievement, "Button_DayAchievement", 0);
		if (null != topLeftCtrl.Btn_DayAchievement)
		{
			topLeftCtrl._transDayAchievementAvailable = NkUtil.GetChildNoRecursive(topLeftCtrl.Btn_DayAchievement.transform, "Available");
			if (null != topLeftCtrl._transDayAchievementAvailable)
			{
				UIForm.BindControl<UILabel>(topLeftCtrl._transDayAchievementAvailable, ref topLeftCtrl.Label_DayAchievementAvailable, "Label_Complete", 0);
			}
		}

		// Looked up with NkUtil.GetChild rather than GetChildNoRecursive like its neighbours, and
		// every use below is guarded, so the panel may be absent.
		topLeftCtrl._transBeginnerAchievement = NkUtil.GetChild(transform, "BeginnerAchievement");
		if (null != topLeftCtrl._transBeginnerAchievement)
		{
			UIForm.BindControl<UIButtonEx>(topLeftCtrl._transBeginnerAchievement, ref topLeftCtrl._buttonBeginnerAchievement, "RewardGet_Button1", 0);
			UIForm.BindControl<UILabel>(topLeftCtrl._transBeginnerAchievement, ref topLeftCtrl._labelBeginnerAchievement, "Label_AchievementText1", 0);
			UIForm.BindControl<UISprite>(topLeftCtrl._buttonBeginnerAchievement.transform, ref topLeftCtrl._spriteBeginnerAchievement, "Sprite_Icon1", 0);
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(topLeftCtrl._transBeginnerAchievement, "Label_RewardCash");
			if (null != childNoRecursive)
			{
				topLeftCtrl._goRewardCash = childNoRecursive.gameObject;
			}
			topLeftCtrl._transBeginnerAchievement.gameObject.SetActive(false);
		}
		UIForm.BindControl<UIButton>(transform, ref topLeftCtrl._buttonGiveJade, "Button_GiveJade", 0);
		if (null != topLeftCtrl._buttonGiveJade)
		{
			UIForm.BindControl<UISprite>(topLeftCtrl._buttonGiveJade.transform, ref topLeftCtrl._spriteGiveJade, "FilledSpriteCircle", 0);
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(topLeftCtrl._buttonGiveJade.transform, "Available");
			if (null != childNoRecursive2)
			{
				topLeftCtrl._goGiveJadeAvailable = childNoRecursive2.gameObject;
				UIForm.BindControl<UILabel>(childNoRecursive2, ref topLeftCtrl._labelGiveJadeAvailable, "Label_JadeNum", 0);
				topLeftCtrl._tweenScaleGiveJade = childNoRecursive2.GetComponent<TweenScale>();
				topLeftCtrl._tweenAlphaGiveJade = childNoRecursive2.GetComponent<TweenAlpha>();
				// Saves the badge's scale and alpha as they are in the prefab, before any tween
				// changes them.
				topLeftCtrl._initScaleGiveJade = childNoRecursive2.localScale;
				topLeftCtrl._initAlphaGiveJade = topLeftCtrl._labelGiveJadeAvailable.alpha;
			}
			Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(topLeftCtrl._buttonGiveJade.transform, "Full");
			if (null != childNoRecursive3)
			{
				topLeftCtrl._goGiveJadeFull = childNoRecursive3.gameObject;
			}
			topLeftCtrl._buttonGiveJade.gameObject.SetActive(false);
		}
		UIForm.BindControl<UIButtonEx>(transform, ref topLeftCtrl.Btn_Territory, "Button_Territory", 0);
		// Mail's Available child is dereferenced without a check, so the Mail button must have
		// one.
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(topLeftCtrl.Btn_Mail.transform, "Available");
		topLeftCtrl.MailAvailable = childNoRecursive4.gameObject;
		UIForm.BindControl<UILabel>(childNoRecursive4, ref topLeftCtrl.Label_Complete, "Label_Complete", 0);
		UIForm.BindControl<UISprite>(childNoRecursive4, ref topLeftCtrl.Sprite_Complete, "Sprite_Complete", 0);
		Transform transform2 = transform.transform.FindChild("Btn_Help2");
		transform2.gameObject.SetActive(false);
		this._topLeftCtrl = topLeftCtrl;
	}

	/// <summary>
	/// Binds the chat area. The drag panel starts hidden and the open-chat button and its count
	/// badge are found under "Btn_OpenChat".
	/// </summary>
	private void SetBottomLeftCtrl()
	{
		Transform transform = this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.BOTTOM_LEFT].transform;
		PVP_MainUIDlg.BottomLeftCtrl bottomLeftCtrl = new PVP_MainUIDlg.BottomLeftCtrl();
		Transform child = NkUtil.GetChildNoRecursive(transform, "DragPanel");
		bottomLeftCtrl.Gameobj_DragPanel = child.gameObject;
		child.gameObject.SetActive(false);
		Transform child2 = NkUtil.GetChildNoRecursive(child, "Label_ChatText");
		// The label is bound from the section root, while child2 is the same-named object under
		// DragPanel, which is switched on even though its parent is still hidden.
		UIForm.BindControl<UILabel>(transform, ref bottomLeftCtrl.Label_ChatText, "Label_ChatText", 0);
		child2.gameObject.SetActive(true);
		UIForm.BindControl<UIButtonEx>(child, ref bottomLeftCtrl.Btn_Chat, "Sprite_Bg", 0);
		// Clicking the chat background inside the drag panel opens the full chat just like
		// Btn_OpenChat, which BindUIEvents wires to the same handler.
		UIForm.BindEvent(bottomLeftCtrl.Btn_Chat, new EventDelegate.Callback(this.OnClickChatUIOpen));
		Transform child3 = NkUtil.GetChildNoRecursive(transform, "Btn_OpenChat");
		bottomLeftCtrl.Gameobj_Btn_OpenChat = child3.gameObject;
		UIForm.BindControl<UIButtonEx>(child3, ref bottomLeftCtrl.Btn_OpenChat, "Button_OpenChat", 0);
		bottomLeftCtrl.Trans_ChatAvailable = NkUtil.GetChildNoRecursive(child3.transform, "Available");
		bottomLeftCtrl.Trans_ChatAvailable.gameObject.SetActive(false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl.Trans_ChatAvailable, ref bottomLeftCtrl.Label_ChatAvailable, "Label_Complete", 0);
		this._bottomLeftCtrl = bottomLeftCtrl;
	}

	/// <summary>
	/// Binds the bottom-right menu grid, its buttons and notice markers, then sets up the Gplay
	/// buttons. Btn_LevelUp, Btn_Guild, Btn_Achievement and Btn_Region are dereferenced right after
	/// binding, so those children must exist.
	/// </summary>
	private void SetBottomRightCtrl()
	{
		Transform transform = this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.BOTTOM_RIGHT].transform;
		PVP_MainUIDlg.BottomRightCtrl bottomRightCtrl = new PVP_MainUIDlg.BottomRightCtrl();
		UIForm.BindControl<UIButtonEx>(transform, ref bottomRightCtrl.Btn_Menu, "Button_Menu", 0);
		Transform transform2 = NkUtil.GetChildNoRecursive(transform, "DragPanel_MainMenu");
		UIForm.BindControl<UIGrid>(transform, ref bottomRightCtrl.Grid_MainMenu, "Grid", 0);
		Transform child = NkUtil.GetChildNoRecursive(transform2, "Grid");
		child.gameObject.SetActive(true);
		UIForm.BindControl<UIButtonEx>(child, ref bottomRightCtrl.Btn_Market, "Button_Market", 0);
		// Enables the Market button outright, whatever state the prefab left it in.
		bottomRightCtrl.Btn_Market.isEnabled = true;
		UIForm.BindControl<UIButtonEx>(child, ref bottomRightCtrl.Btn_Ranking, "Button_Ranking", 0);
		UIForm.BindControl<UIButtonEx>(child, ref bottomRightCtrl.Btn_BattleRecord, "Button_BattleRecord", 0);
		UIForm.BindControl<UIButtonEx>(child, ref bottomRightCtrl.Btn_LevelUp, "Button_LevelUp", 0);
		UIForm.BindControl<UIButton>(child, ref bottomRightCtrl.Btn_PVPGuildWar, "Button_PVPGuildWar", 0);
		UIForm.BindControl<Transform>(bottomRightCtrl.Btn_LevelUp.transform, ref bottomRightCtrl.Trans_LevelUp_Notice, "Notice", 0);
		UIForm.BindControl<UIButtonEx>(child, ref bottomRightCtrl.Btn_Guild, "Button_Guild", 0);
		UIForm.BindControl<Transform>(bottomRightCtrl.Btn_Guild.transform, ref bottomRightCtrl.Trans_Guild_Notice, "Notice", 0);
		UIForm.BindControl<UIButton>(child, ref bottomRightCtrl.Btn_Achievement, "Button_Achievement", 0);
		this._AchievementNotice = NkUtil.GetChildNoRecursive(bottomRightCtrl.Btn_Achievement.transform, "Notice");
		UIForm.BindControl<UIButtonEx>(child, ref bottomRightCtrl.Btn_Region, "Button_School", 0);
		this._RegionNotice = NkUtil.GetChildNoRecursive(bottomRightCtrl.Btn_Region.transform, "Notice");
		// The region notice is turned off here and nothing else in this class turns it back on.
		this._RegionNotice.gameObject.SetActive(false);

		// gplay
		string gplayIconName = string.Empty;
        gplayIconName = "gplay_main_icon";

        // The "Gplay" child must exist. Its main button gets its sprite name set in code, and the
        // popup stays in the prefab's state until OnClickGPlay_Main first toggles it.
        Transform Trans_Gpaly = transform.FindChild("Gplay");
        Trans_Gpaly.gameObject.SetActive(true);
        UIForm.BindControl<UIButton>(Trans_Gpaly, ref bottomRightCtrl.Btn_GP_Main, "Gplay_Main_btn", 0);
        UISlicedSprite uiSprite = bottomRightCtrl.Btn_GP_Main.GetComponent<UISlicedSprite>();
        uiSprite.spriteName = gplayIconName;
        bottomRightCtrl.Trans_Popup = Trans_Gpaly.FindChild("Gplay_popup");
        bottomRightCtrl.Btn_GP_Main.gameObject.SetActive(true);
        UIForm.BindControl<UIButton>(bottomRightCtrl.Trans_Popup, ref bottomRightCtrl.Btn_GP_Ach, "Gplay_Ach_btn", 0);
        UIForm.BindControl<UIButton>(bottomRightCtrl.Trans_Popup, ref bottomRightCtrl.Btn_GP_LB, "Gplay_LB_btn", 0);
		// Unlike the other bottom-right buttons, the PvpContents button has its click handler
		// bound here instead of in BindUIEvents.
		UIButton btn_PvpContents = transform.FindChild("Button_PvpContents").GetComponent<UIButton>();
		UIForm.BindEvent(btn_PvpContents, new EventDelegate.Callback(this.OnClickPVPContents));
		UIForm.BindControl<Transform>(btn_PvpContents.transform, ref bottomRightCtrl.Trans_PvpContentsNotice, "Notice", 0);
		this._bottomRightCtrl = bottomRightCtrl;
	}

	/// <summary>
	/// Builds a SelectBattleInfo for every child of the main-button grid, but only three fixed
	/// child names are stored. Other children still get the press trigger but are not kept.
	/// Dictionary.Add throws if two children share one of the three names.
	/// </summary>
	private void SetMainCtrl()
	{
		Transform transform = this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.MAIN_BUTTONS].transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			PVP_MainUIDlg.SelectBattleInfo selectBattleInfo = new PVP_MainUIDlg.SelectBattleInfo();
			selectBattleInfo.Gameobj_Root = child.gameObject;
			// The select button is bound by the child's own name, looked up from the grid, so it
			// resolves to the panel root itself.
			UIForm.BindControl<UIButtonEx>(transform, ref selectBattleInfo.Btn_SelectBattle, child.name, 0);
			UIForm.BindControl<UIButtonEx>(child, ref selectBattleInfo.Btn_SelectBattle_Help, "Sprite_Btn", 0);
			UIForm.BindControl<Transform>(child, ref selectBattleInfo.Trans_CloseFrame, "PVPMainUI_CloseFrame", 0);
			UIForm.BindControl<Transform>(child, ref selectBattleInfo.Trans_FrameBG, "PVPMainUI_FrameBg", 0);
			UIForm.BindControl<UILabel>(child, ref selectBattleInfo.Label_Title, "Label_Title", 0);
			// Besides the click handler, each panel also forwards OnPress to the "UIEventPvp"
			// object through SetTriggerEvent.
			this.SetTriggerEvent(child);
			if (child.name == "PVP_MainUI_SelecCampaign")
			{
				this.dic_SelectBattleCtrl.Add(PVP_MainUIDlg.eSelectBattleType.CAMPAIGN, selectBattleInfo);
				this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.CAMPAIGN].Label_Title.text = ValtaNix.NTextManager.Instance.GetText("PvP", 109);
			}
			else if (child.name == "PVP_MainUI_SelectRanking")
			{
				this.dic_SelectBattleCtrl.Add(PVP_MainUIDlg.eSelectBattleType.RANKING, selectBattleInfo);
				this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.RANKING].Label_Title.text = ValtaNix.NTextManager.Instance.GetText("PvP", 110);
			}
			else if (child.name == "PVP_MainUI_SelectFree")
			{
				this.dic_SelectBattleCtrl.Add(PVP_MainUIDlg.eSelectBattleType.FREE, selectBattleInfo);
				this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.FREE].Label_Title.text = ValtaNix.NTextManager.Instance.GetText("PvP", 111);
			}
		}
	}

	/// <summary>
	/// Shows the chat badge only when ChatManager reports a positive unchecked count. The label
	/// text is updated in every case, for example "0" when the badge is hidden.
	/// </summary>
	public void ChatCheckAvailable()
	{
		this._bottomLeftCtrl.Trans_ChatAvailable.gameObject.SetActive((ChatManager.Instance.GetChatCheckCnt() <= 0) ? false : true);
		this._bottomLeftCtrl.Label_ChatAvailable.text = ChatManager.Instance.GetChatCheckCnt().ToString();
	}

	/// <summary>
	/// Reuses or adds a UIButtonMessage so pressing the panel calls OnPress_SelectBattle on the
	/// scene object "UIEventPvp". GameObject.Find returns null when no such active object exists,
	/// and then the message has no target.
	/// </summary>
	private void SetTriggerEvent(Transform Trans_Child)
	{
		UIButtonMessage uIButtonMessage = Trans_Child.gameObject.GetComponent<UIButtonMessage>();
		if (uIButtonMessage == null)
		{
			uIButtonMessage = Trans_Child.gameObject.AddComponent<UIButtonMessage>();
		}
		GameObject gameObject = GameObject.Find("UIEventPvp");
		uIButtonMessage.target = gameObject;
		uIButtonMessage.functionName = "OnPress_SelectBattle";
		uIButtonMessage.trigger = UIButtonMessage.Trigger.OnPress;
	}

	/// <summary>
	/// Registers the alarm buttons and records the column geometry from the GiveJade and Event
	/// buttons. It needs _topLeftCtrl, so it runs after SetTopLeftCtrl. The ContainsKey guards let
	/// it run again without Add throwing.
	/// </summary>
	private void SetAlarmCtrl()
	{
		this._alarmBasePos = this._topLeftCtrl._buttonGiveJade.transform.localPosition;
		// Example: with GiveJade at y 0 and Event at y -60, _alarmAddHeight is -60, so the visible
		// alarms are placed at y 0, -60, -120 and so on.
		this._alarmAddHeight = this._topLeftCtrl._Btn_Event.transform.localPosition.y - this._topLeftCtrl._buttonGiveJade.transform.localPosition.y;
		if (!this._alarmList.ContainsKey(PVP_MainUIDlg.eAlarmType.REWARD_CASH))
		{
			this._alarmList.Add(PVP_MainUIDlg.eAlarmType.REWARD_CASH, this._topLeftCtrl._buttonGiveJade.transform);
		}
		if (!this._alarmList.ContainsKey(PVP_MainUIDlg.eAlarmType.MAIL_BOX))
		{
			// Mail and Event start hidden. ShowGetMailCount and ShowEventButton reveal them during
			// Open.
			this._topLeftCtrl.Btn_Mail.gameObject.SetActive(false);
			this._alarmList.Add(PVP_MainUIDlg.eAlarmType.MAIL_BOX, this._topLeftCtrl.Btn_Mail.transform);
		}
		if (!this._alarmList.ContainsKey(PVP_MainUIDlg.eAlarmType.EVENT))
		{
			this._topLeftCtrl._Btn_Event.gameObject.SetActive(false);
			this._alarmList.Add(PVP_MainUIDlg.eAlarmType.EVENT, this._topLeftCtrl._Btn_Event.transform);
		}
		if (!this._alarmList.ContainsKey(PVP_MainUIDlg.eAlarmType.BEGINNER_ACHIEVEMENT))
		{
			this._alarmList.Add(PVP_MainUIDlg.eAlarmType.BEGINNER_ACHIEVEMENT, this._topLeftCtrl._transBeginnerAchievement);
		}
	}

	/// <summary>
	/// Rebuilds the Type-to-button-name map. Clearing it first keeps a repeat call from throwing on
	/// duplicate keys.
	/// </summary>
	private void SetMenuButtonMapSetting()
	{
		this._menuButtonMap.Clear();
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
		this._menuButtonMap.Add("MYINFO", "Button_LevelUp");
		this._menuButtonMap.Add("SCHOOL", "Button_School");
		this._menuButtonMap.Add("PVPGUILDWAR", "Button_PVPGuildWar");
		this._menuButtonMap.Add("REPORT", "Button_Report");
		this._menuButtonMap.Add("NEWS", "Button_News");
		// The coupon entry exists only on Android. Elsewhere GetButtonNameByType returns an empty
		// string for "COUPON", so that button is never shown by table rows.
		if (TsPlatform.IsAndroid)
		{
			this._menuButtonMap.Add("COUPON", "Button_Coupon");
		}
	}

	/// <summary>
	/// Wires click handlers onto controls bound in BindUIControls. The three battle-type lookups
	/// throw KeyNotFoundException if SetMainCtrl did not find all three panels.
	/// </summary>
	public override void BindUIEvents()
	{
		UIForm.BindEvent(this._topLeftCtrl.Btn_Territory, new EventDelegate.Callback(this.OnClickTerritory));
		UIForm.BindEvent(this._topLeftCtrl.Btn_Guild, new EventDelegate.Callback(this.OnClickLeftGuild));
		UIForm.BindEvent(this._topLeftCtrl.Btn_Mail, new EventDelegate.Callback(this.OnClickMail));
		UIForm.BindEvent(this._topLeftCtrl._Btn_Event, new EventDelegate.Callback(this.OnClickEvent));
		UIForm.BindEvent(this._bottomLeftCtrl.Btn_OpenChat, new EventDelegate.Callback(this.OnClickChatUIOpen));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_Ranking, new EventDelegate.Callback(this.OnClickRanking));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_BattleRecord, new EventDelegate.Callback(this.OnClickBattleRecord));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_LevelUp, new EventDelegate.Callback(this.OnClickMyInfo));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_Guild, new EventDelegate.Callback(this.OnClickRightGuild));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_Menu, new EventDelegate.Callback(this.OnClickMenu));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_Achievement, new EventDelegate.Callback(this.OnClickAchievementUIOpen));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_Market, new EventDelegate.Callback(this.OnClickMarket));
		UIForm.BindEvent(this._bottomRightCtrl.Btn_PVPGuildWar, new EventDelegate.Callback(this.OnClickGuildBattle));
		UIForm.BindEvent(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.CAMPAIGN].Btn_SelectBattle, new EventDelegate.Callback(this.OnClick_SelectQuestBattle));
		UIForm.BindEvent(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.RANKING].Btn_SelectBattle, new EventDelegate.Callback(this.OnClick_SelectRankingBattle));
		UIForm.BindEvent(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.FREE].Btn_SelectBattle, new EventDelegate.Callback(this.OnClick_SelectFreeBattle));
		UIForm.BindEvent(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.CAMPAIGN].Btn_SelectBattle_Help, new EventDelegate.Callback(this.OnClick_SelectBattle_QuestHelp));
		UIForm.BindEvent(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.RANKING].Btn_SelectBattle_Help, new EventDelegate.Callback(this.OnClick_SelectBattle_RankingHelp));
		UIForm.BindEvent(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.FREE].Btn_SelectBattle_Help, new EventDelegate.Callback(this.OnClick_SelectBattle_FreeHelp));
		// gplay
		UIForm.BindEvent(_bottomRightCtrl.Btn_GP_Main, new EventDelegate.Callback(this.OnClickGPlay_Main));
		UIForm.BindEvent(_bottomRightCtrl.Btn_GP_LB, new EventDelegate.Callback(this.OnClickGPlay_LB));
		UIForm.BindEvent(_bottomRightCtrl.Btn_GP_Ach, new EventDelegate.Callback(this.OnClickGPlay_ACH));
	}

	/// <summary>
	/// The order matters: sections first because every other step reads _goSectionList, top-left
	/// before alarms because SetAlarmCtrl reads _topLeftCtrl, and battle panels before
	/// CheckLimitOpen and the intro animation index them.
	/// </summary>
	public override void BindUIControls()
	{
		this.SetControlSection();
		this.SetTopLeftCtrl();
		this.SetBottomRightCtrl();
		this.SetBottomLeftCtrl();
		this.SetMainCtrl();
		this.SetAlarmCtrl();
		this.SetMenuButtonMapSetting();
	}

	/// <summary>
	/// Computes the unlock state of the ranking and free modes, may open the nickname dialog, and
	/// shows or hides the GM button according to MasterLevel.
	/// </summary>
	public override void Init()
	{
		this.CheckCampainNumber();
		this.NickNameInput();
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
	}

	/// <summary>
	/// Pairs each mode with a quest found through Get_OpenLimitNum and an action-flag number. The
	/// stored results decide whether LockEffect_Start plays the unlock effect later.
	/// </summary>
	private void CheckCampainNumber()
	{
		int a_ActionFlag = 40;
		string a_strLimitNum = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10000);
		this.m_isUnlock_Rankingbattle = this.CheckLimitOpen(a_strLimitNum, PVP_MainUIDlg.eSelectBattleType.RANKING, a_ActionFlag);
		int a_ActionFlag2 = 41;
		string a_strLimitNum2 = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10001);
		this.m_isUnlock_Freebattle = this.CheckLimitOpen(a_strLimitNum2, PVP_MainUIDlg.eSelectBattleType.FREE, a_ActionFlag2);
	}

	/// <summary>
	/// Returns true only when the quest is complete and the action flag is off. Cases: quest
	/// incomplete shows the close frame and returns false. Quest complete with flag on hides the
	/// frame and returns false. Quest complete with flag off shows the frame and returns true, and
	/// the unlock sequence later hides it and sends the flag.
	/// </summary>
	private bool CheckLimitOpen(string a_strLimitNum, PVP_MainUIDlg.eSelectBattleType a_eSelectBattleType, int a_ActionFlag)
	{
		bool flag = NrTSingleton<QuestManager>.Instance.IsComplete(a_strLimitNum);
		if (flag)
		{
			bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(a_ActionFlag);
			this.dic_SelectBattleCtrl[a_eSelectBattleType].Trans_CloseFrame.gameObject.SetActive(!actionFlag);
			if (!actionFlag)
			{
				return true;
			}
		}
		else
		{
			this.dic_SelectBattleCtrl[a_eSelectBattleType].Trans_CloseFrame.gameObject.SetActive(true);
		}
		return false;
	}

	/// <summary>
	/// Opens the name-entry dialog in nickname mode only when quest 10002 is complete and
	/// UserStatus equals 100. Otherwise it does nothing.
	/// </summary>
	public void NickNameInput()
	{
		if (NrTSingleton<QuestManager>.Instance.IsComplete(10002) && NrTSingleton<CUser>.Instance.UserStatus == 100)
		{
			CharacterNameInsertDlg characterNameInsertDlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");
			if (characterNameInsertDlg != null)
			{
				characterNameInsertDlg.SetType(CharacterNameInsertDlg.eType.NickName);
			}
		}
	}

	/// <summary>
	/// Deletes the other main-screen forms before base.Open, then refreshes grade, cash, mail and
	/// event alarms, the chat area, the menu grid and the notices from current user and manager
	/// state.
	/// </summary>
	public override void Open()
	{
		MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		if (mainDlg != null)
		{
			mainDlg.Delete();
		}
		AttackMainDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New7");
		if (attackMainDlg != null)
		{
			attackMainDlg.Delete();
		}
		PVP_LoadingDlg pVP_LoadingDlg = UIFormManager.Instance.FindUIForm<PVP_LoadingDlg>("PVP_Loading2");
		if (pVP_LoadingDlg != null)
		{
			pVP_LoadingDlg.Delete();
		}
		base.Open();
		this.DisplayGrade();
		this.ShowGetMailCount(NrTSingleton<MailDetector>.Instance.getMailNum());
		this.ShowEventButton();
		this._bottomLeftCtrl.Gameobj_DragPanel.SetActive(false);
		this._bottomLeftCtrl.Gameobj_Btn_OpenChat.SetActive(true);
		this.UpdateUILevel();
		this.Update_MenuNotice();
		// The my-info notice follows Exploit: shown and animated for a positive value, otherwise
		// hidden.
		this.SetActiveMyInfoNotice(NrTSingleton<CUser>.Instance.Exploit > 0);
		NrTSingleton<ReviewPromotionManager>.Instance.IsLoginComplete=true;
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
	}

	/// <summary>
	/// Releases lock 1 so a pending click lock does not outlive the form.
	/// </summary>
	public override void CloseProcess()
	{
		this.ReleaseButton();
	}

	/// <summary>
	/// Shows the mail alarm and its badge for a positive count and always writes the label.
	/// Example: 1234 becomes "1,234[-]" under the current culture, where "[-]" is NGUI's tag that
	/// ends a colour block.
	/// </summary>
	public void ShowGetMailCount(int getMailCount)
	{
		bool flag = 0 < getMailCount;
		this.ShowAlarmButton(PVP_MainUIDlg.eAlarmType.MAIL_BOX, flag);
		this._topLeftCtrl.MailAvailable.gameObject.SetActive(flag);
		this._topLeftCtrl.Label_Complete.text = string.Format("{0:N0}[-]", getMailCount);
	}

	/// <summary>
	/// The event alarm is shown when EventInfoManager has any entry or RankingEventManager has any
	/// state. Its notice is then given a fresh pop-in and a horizontal bounce.
	/// </summary>
	public void ShowEventButton()
	{
		bool a_bIsActive = 0 < NrTSingleton<EventInfoManager>.Instance.GetCount() || 0 < MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateCnt();
		this.ShowAlarmButton(PVP_MainUIDlg.eAlarmType.EVENT, a_bIsActive);
		this.SetFirstAlarmAnimation(this._topLeftCtrl._EventNotice.gameObject);
		this.SetAlarmAnimation(this._topLeftCtrl._EventNotice.gameObject, false);
	}

	public void ShowGuideButton(bool isShow)
	{
		this.ShowAlarmButton(PVP_MainUIDlg.eAlarmType.NPC_GUIDE, isShow);
	}

	/// <summary>
	/// Returns quietly before binding has run or when the button is missing. The badge shows only
	/// for a positive completableCnt, and the label always gets the count, for example "3".
	/// </summary>
	public void ShowDayAchievementButton(bool isShow, int completableCnt)
	{
		if (this._topLeftCtrl == null)
		{
			return;
		}
		if (null == this._topLeftCtrl.Btn_DayAchievement)
		{
			return;
		}
		this._topLeftCtrl.Btn_DayAchievement.gameObject.SetActive(isShow);
		if (null == this._topLeftCtrl._transDayAchievementAvailable)
		{
			return;
		}
		bool a_bIsActive = false;
		if (0 < completableCnt)
		{
			a_bIsActive = true;
		}
		this._topLeftCtrl._transDayAchievementAvailable.gameObject.SetActive(a_bIsActive);
		this._topLeftCtrl.Label_DayAchievementAvailable.text = string.Format("{0:N0}", completableCnt);
	}

	/// <summary>
	/// Ignores alarm types that SetAlarmCtrl did not register or whose Transform is null. Otherwise
	/// it toggles the button and restacks the whole column.
	/// </summary>
	public void ShowAlarmButton(PVP_MainUIDlg.eAlarmType alarmType, bool isShow)
	{
		if (!this._alarmList.ContainsKey(alarmType))
		{
			return;
		}
		Transform transform = this._alarmList[alarmType];
		if (null == transform)
		{
			return;
		}
		transform.gameObject.SetActive(isShow);
		this.UpdateAlarmButton();
	}

	/// <summary>
	/// Places each visible alarm at _alarmBasePos.y plus _alarmAddHeight times its index among
	/// visible ones. Hidden alarms use no slot, so the column closes up when one is hidden.
	/// </summary>
	private void UpdateAlarmButton()
	{
		int num = 0;
		foreach (PVP_MainUIDlg.eAlarmType current in this._alarmList.Keys)
		{
			Transform transform = this._alarmList[current];
			if (null != transform)
			{
				// activeInHierarchy is also false when a parent is inactive, so an alarm under a
				// hidden section takes no slot either.
				if (transform.gameObject.activeInHierarchy)
				{
					Vector3 localPosition = transform.transform.localPosition;
					localPosition.y = this._alarmBasePos.y + this._alarmAddHeight * (float)num;
					transform.transform.localPosition = localPosition;
					num++;
				}
			}
		}
	}

	/// <summary>
	/// Writes the name with grade text, the rank icon, and one of three score lines, then cash and
	/// exploit. If the MMR table has no row for the grade it logs and returns, leaving all of these
	/// labels untouched.
	/// </summary>
	private void DisplayGrade()
	{
		NrPvPMMR nrPvPMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
		if (nrPvPMMR == null)
		{
			Debug.Log("Init() null == mmr_info");
			return;
		}
		string pVPGradeText = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);
		this._topLeftCtrl.Label_Name.text = string.Format("{0}({1})", NrTSingleton<CUser>.Instance.CharName, pVPGradeText);
		this._topLeftCtrl.Sprite_IconRanking.spriteName = nrPvPMMR.spritename;
		// True only for 1 to 4 total rank battles. With grade 0 this picks the placement text (PvP
		// 207) instead of league points.
		bool flag = 0 < NrTSingleton<CUser>.Instance.TotalRankBattleCnt && NrTSingleton<CUser>.Instance.TotalRankBattleCnt < 5;
		if (NrTSingleton<CUser>.Instance.Grade == 0 && flag)
		{
			this._topLeftCtrl.Label_Achievement.gameObject.SetActive(false);
			this._topLeftCtrl.Label_NowGradeUp.gameObject.SetActive(true);
			string text = ValtaNix.NTextManager.Instance.GetText("PvP", 207);
			this._topLeftCtrl.Label_NowGradeUp.text = text;
		}
		else if (NrTSingleton<CUser>.Instance.ElevateTotalCnt != 0)
		{
			this._topLeftCtrl.Label_Achievement.gameObject.SetActive(false);
			this._topLeftCtrl.Label_NowGradeUp.gameObject.SetActive(true);
			string text2 = ValtaNix.NTextManager.Instance.GetText("PvP", 633);
			if (nrPvPMMR.grade == 1)
			{
				text2 = ValtaNix.NTextManager.Instance.GetText("PvP", 632);
			}
			this._topLeftCtrl.Label_NowGradeUp.text = text2;
		}
		else
		{
			this._topLeftCtrl.Label_NowGradeUp.gameObject.SetActive(false);
			this._topLeftCtrl.Label_Achievement.gameObject.SetActive(true);
			this._topLeftCtrl.Label_Achievement.text = string.Format("{0}", NrTSingleton<CUser>.Instance.LeaguePoint);
		}
		// N0 adds group separators, for example 1500000 becomes "1,500,000" under an en-US
		// culture.
		this._topLeftCtrl.Label_Cash.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
        this._topLeftCtrl.Label_ExploitScore.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Exploit);
	}

	/// <summary>
	/// Refreshes only the cash and exploit labels, in the same format DisplayGrade uses.
	/// </summary>
	public void UpdateCash()
	{
		this._topLeftCtrl.Label_Cash.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
        this._topLeftCtrl.Label_ExploitScore.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Exploit);
	}

	/// <summary>
	/// Uses the given name and grade, not CUser, so the label can change before the user object
	/// does.
	/// </summary>
	public void SetNickName(string name, int grade)
	{
		string pVPGradeText = GlobalFunc.GetPVPGradeText(grade);
		this._topLeftCtrl.Label_Name.text = string.Format("{0}({1})", name, pVPGradeText);
	}

	/// <summary>
	/// Clears lock 1, which the click handlers, the unlock effect and the intro animation share.
	/// </summary>
	public void ReleaseButton()
	{
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(1);
	}

	/// <summary>
	/// The three help handlers open the shared ContentsHelpDlg for their mode. They respect lock 1
	/// but do not take it.
	/// </summary>
	private void OnClick_SelectBattle_QuestHelp()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		ContentsHelpDlg uIForm = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.SetInfo(ContentsHelpDlg.eContentsKind.CK_PVP_STORY);
		}
	}

	private void OnClick_SelectBattle_RankingHelp()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		ContentsHelpDlg uIForm = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.SetInfo(ContentsHelpDlg.eContentsKind.CK_PVP_RANK_BATTLE);
		}
	}

	private void OnClick_SelectBattle_FreeHelp()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		ContentsHelpDlg uIForm = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.SetInfo(ContentsHelpDlg.eContentsKind.CK_PVP_FREE_BATTLE);
		}
	}

	/// <summary>
	/// Plays the click sound, takes lock 1, and runs SelectQuestBattle after 0.2 s.
	/// SelectQuestBattle releases the lock again.
	/// </summary>
	private void OnClick_SelectQuestBattle()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_SFX_MENU_MODE_CLICK", AudioManager.ePlayType.NONE);
		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(1, true);
		base.Invoke("SelectQuestBattle", l_cfButtonClickDelay);
	}

	/// <summary>
	/// Public, so other code can start it too. Below MasterLevel 100 the mode also needs action
	/// flag 40. Without it a system message is shown and the lock is freed at once, so no delayed
	/// call is scheduled.
	/// </summary>
	public void OnClick_SelectRankingBattle()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_SFX_MENU_MODE_CLICK", AudioManager.ePlayType.NONE);
		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(1, true);
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
		{
			int a_nFlag = 40;
			bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(a_nFlag);
			if (!actionFlag)
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "501", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.MENU_INFO_MSG, 0L);
				this.ReleaseButton();
				return;
			}
		}
		// Only the invoked SelectRankingBattle can release lock 1 on this path.
		base.Invoke("SelectRankingBattle", l_cfButtonClickDelay);
	}

	/// <summary>
	/// Same flow as the ranking handler, but with action flag 41 and message PvP 198.
	/// </summary>
	private void OnClick_SelectFreeBattle()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_SFX_MENU_MODE_CLICK", AudioManager.ePlayType.NONE);
		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(1, true);
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
		{
			int a_nFlag = 41;
			bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(a_nFlag);
			if (!actionFlag)
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "198", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.MENU_INFO_MSG, 0L);
				this.ReleaseButton();
				return;
			}
		}
		base.Invoke("SelectFreeBattle", l_cfButtonClickDelay);
	}

	/// <summary>
	/// Releases the lock first, marks the RTS quest type as in progress, then opens the quest
	/// selection form.
	/// </summary>
	private void SelectQuestBattle()
	{
		this.ReleaseButton();
		NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_RTS);
		UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void SelectRankingBattle()
	{
	}

	/// <summary>
	/// Releases the lock and opens the free-room list when that form can be obtained.
	/// </summary>
	private void SelectFreeBattle()
	{
		this.ReleaseButton();
		PVP_FreeRoomListDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
		}
	}

	/// <summary>
	/// Marks chat as open on CUser and asks ChatManager to render the full chat list.
	/// </summary>
	private void OnClickChatUIOpen()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		NrTSingleton<CUser>.Instance.IsChatOpen = true;
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	/// <summary>
	/// Opens PVP_MyInfoDlg without a null check, so GetUIForm must return a form here.
	/// </summary>
	private void OnClickMyInfo()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		PVP_MyInfoDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo", "UI Root (2D)", TsLoadRequest.LoadType.None);
		uIForm.Open();
	}

	private void OnClickLeftGuild()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
	}

	/// <summary>
	/// Sets GuildDlg's league-point sort flag before opening the guild form.
	/// </summary>
	private void OnClickRightGuild()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		GuildDlg.sortLeaguePoint(true);
		UIFormManager.Instance.OpenUIForm<GuildDlg>("Guild_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClickMenu()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		UIFormManager.Instance.OpenUIForm<SubMainDlg>("PvP_Menu", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// After opening the mailbox, it also closes the "Menu" panel when the clicked button sits
	/// directly under an object named "Menu". UIButton.current is the button NGUI is dispatching
	/// the click for.
	/// </summary>
	private void OnClickMail()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != UIButton.current.transform.parent && "Menu" == UIButton.current.transform.parent.name)
		{
			UITool.ClosePanel("Menu");
		}
	}

	/// <summary>
	/// Opening the events form also clears the EVENT menu notice. Update_MenuNotice then hides the
	/// event marker once the manager reports the change.
	/// </summary>
	private void OnClickEvent()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		UIFormManager.Instance.OpenUIForm<EventDlg>("Events2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, false);
	}

	private void OnClickRanking()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		PvP_RankingDlg uIForm = UIFormManager.Instance.GetUIForm<PvP_RankingDlg>("PvP_Ranking2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
		}
	}

	private void OnClickPVPContents()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		UIFormManager.Instance.OpenUIForm<PVPContentsMenuDlg>(PVPContentsMenuDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClickBattleRecord()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		PVP_BattleRecordDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_BattleRecordDlg>("PVP_BattleRecord_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
		}
	}

	/// <summary>
	/// Clears two click flags on territory building 15 if it exists. If the quest from contents
	/// constant 10003 is incomplete, it asks through a message box whose callback is MoveTerritory;
	/// otherwise it moves right away. The mode-change sound plays in both cases.
	/// </summary>
	private void OnClickTerritory()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1))
		{
			return;
		}
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(15);
		if (building != null)
		{
			building.OnClickBuildCompleteButtonCheck = false;
			building.OnClickButtonEffectCheck = false;
		}
		NrContentsConstant nrContentsConstant = NrTSingleton<TableContentsConstant>.Instance.Get(10003);
		if (!NrTSingleton<QuestManager>.Instance.IsComplete(nrContentsConstant.quest_num))
		{
			string text = ValtaNix.NTextManager.Instance.GetText("PVP", 179);
			string text2 = ValtaNix.NTextManager.Instance.GetText("Interface", 162);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.MoveTerritory), null, text, text2, null);
		}
		else
		{
			this.MoveTerritory(string.Empty);
		}
		AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// strData is ignored; the parameter only matches the message-box button delegate. It closes
	/// this form, tells the server the new scene position, and reserves the territory stage.
	/// </summary>
	private void MoveTerritory(string strData)
	{
		base.Close();
		GS_MOVE_SCENE_POS_NFY gS_MOVE_SCENE_POS_NFY = new GS_MOVE_SCENE_POS_NFY();
		gS_MOVE_SCENE_POS_NFY.ScenePos = 1;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, gS_MOVE_SCENE_POS_NFY);
		StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	/// <summary>
	/// Toggles the count label and its sprite together for a positive count and always rewrites the
	/// text, in the same "{0:N0}[-]" form as ShowGetMailCount.
	/// </summary>
	public void ShowMailAvailable(int count)
	{
		bool flag = 0 < count;
		this._topLeftCtrl.Label_Complete.gameObject.SetActive(flag);
		this._topLeftCtrl.Sprite_Complete.gameObject.SetActive(flag);
		this._topLeftCtrl.Label_Complete.text = string.Format("{0:N0}[-]", count);
	}

	/// <summary>
	/// Runs on a coroutine because the list can only be drawn after ChatManager reports
	/// IsStartGuildChatInfo.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		base.StartCoroutine(this.DisplayChatList_Coroutine(Chat_Info_List));
	}

	private IEnumerator DisplayChatList_Coroutine(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		// Yields once per frame until the flag is set. If it never becomes true, the coroutine
		// waits for as long as this behaviour lives.
		while (!ChatManager.Instance.IsStartGuildChatInfo)
		{
			yield return true;
		}
		// The UITextList sits on the chat label's parent, not on the label itself. If it is
		// missing, the coroutine ends without showing the panel.
		UITextList uITextList = this._bottomLeftCtrl.Label_ChatText.transform.parent.GetComponent<UITextList>();
		if (null == uITextList)
		{
			yield break;
		}
		uITextList.Clear();
		// Binds the "ScrollBar" child on first use when the list has no scroll bar assigned, and
		// keeps it for later calls.
		if (null == uITextList.scrollBar)
		{
			UIProgressBar component = null;
			UIForm.BindControl<UIProgressBar>(uITextList.transform, ref component, "ScrollBar", 0);
			uITextList.scrollBar = component;
		}
		uITextList.scrollBar.enabled = true;
		// Resets to the top while the list is refilled. It is set to 1 after all lines are added.
		uITextList.scrollBar.value = 0f;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		foreach (ChatManager.tChatInfo current in Chat_Info_List)
		{
			// Entries with a null UserName are skipped entirely.
			if (current.UserName != null)
			{
				// Type 8 shows a fixed name from text Interface 646 instead of the sender's name.
				if (current.iType == 8)
				{
					empty = string.Format("[ {0} ]", ValtaNix.NTextManager.Instance.GetText("Interface", 646));
				}
				else
				{
					empty = string.Format("[ {0} ]", TKString.NEWString(current.UserName));
				}
				empty2 = TKString.NEWString(current.szMsg);
				// Type 2 messages hold a number, not text. int.Parse throws on anything else, and
				// the parsed value selects a plunder result from ChatManager.
				if (current.iType == 2)
				{
					PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 plunderResultList = ChatManager.Instance.GetPlunderResultList(int.Parse(empty2));
					// If the sender was the attacker, template System 315 is filled with the
					// defender's name; otherwise System 316 is filled with the attacker's name.
					// The result replaces the message.
					bool flag = current.UserID == plunderResultList.UserID_Attack;
					string empty4 = string.Empty;
					if (flag)
					{
						empty4 = ValtaNix.NTextManager.Instance.GetText("System", "315", string.Empty);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
						{
							empty4,
							"param",
							TKString.NEWString(plunderResultList.szID_Defense)
						});
					}
					else
					{
						empty4 = ValtaNix.NTextManager.Instance.GetText("System", "316", string.Empty);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
						{
							empty4,
							"param",
							TKString.NEWString(plunderResultList.szID_Attack)
						});
					}
				}
				// The same chat type colours both parts. Each line ends up as "[ name ] message".
				ChatManager.Instance.SetMessageColor((ChatManager.eChatType)current.iType, ref empty);
				ChatManager.Instance.SetMessageColor((ChatManager.eChatType)current.iType, ref empty2);
				empty3 = string.Format("{0} {1}", empty, empty2);
				uITextList.Add(empty3);
			}
		}
		// Scrolls to the end, then shows the chat panel in place of the open-chat button.
		uITextList.scrollBar.value = 1f;
		this._bottomLeftCtrl.Gameobj_Btn_OpenChat.SetActive(false);
		this._bottomLeftCtrl.Gameobj_DragPanel.SetActive(true);
		yield break;
	}

	/// <summary>
	/// The intro slide is skipped when the quest selection form is open and active. In that case
	/// neither Init_AniPlay nor its PostProcess runs from here.
	/// </summary>
	private void Start()
	{
		QuestSelectDlg questSelectDlg = UIFormManager.Instance.FindUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME);
		if (questSelectDlg == null || !questSelectDlg.gameObject.activeInHierarchy)
		{
			this.Init_Ani_Position();
		}
	}

	/// <summary>
	/// Runs every frame. The intro check and the menu-notice refresh are cheap, because each
	/// returns early unless something changed.
	/// </summary>
	public override void Update()
	{
		this.Update_AniPlay();
		NrTSingleton<PvPMainDlgButtonManager>.Instance.UpdatePromotion();
		this.Update_MenuNotice();
	}

	/// <summary>
	/// Rate-limits Update_PVP_Notify to at most once per 1000 units of PublicMethod.GetTick.
	/// </summary>
	private void Update_WaitForSecond()
	{
		if (this.m_tickCount + 1000L > PublicMethod.GetTick())
		{
			return;
		}
		this.m_tickCount = PublicMethod.GetTick();
		this.Update_PVP_Notify();
	}

	/// <summary>
	/// Does nothing unless the guild battle state is RUNNING. Otherwise it writes the message text
	/// and remaining time to the log.
	/// </summary>
	private void Update_PVP_Notify()
	{
		if (NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() != GameDef.E_PVP_GUILDBATTLE_STATE.RUNNING)
		{
			return;
		}
		string text = ValtaNix.NTextManager.Instance.GetText("PVP", 187);
		string text2 = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime(true);
		NDebug.LogError("Msg : {0} RemainTime : {1}", new object[]
		{
			text,
			text2
		});
	}

	/// <summary>
	/// Fires the intro tweens once. The flag is cleared first, so Init_AniPlay is not started again
	/// on later frames.
	/// </summary>
	private void Update_AniPlay()
	{
		if (!this.m_bStartAniPlay)
		{
			return;
		}
		this.m_bStartAniPlay = false;
		this.Init_AniPlay();
	}

	/// <summary>
	/// Shows or hides the my-info notice. Only showing it restarts the pop-in and the vertical
	/// bounce.
	/// </summary>
	public void SetActiveMyInfoNotice(bool bActive)
	{
		this._bottomRightCtrl.Trans_LevelUp_Notice.gameObject.SetActive(bActive);
		if (bActive)
		{
			this.SetFirstAlarmAnimation(this._bottomRightCtrl.Trans_LevelUp_Notice.gameObject);
			this.SetAlarmAnimation(this._bottomRightCtrl.Trans_LevelUp_Notice.gameObject, true);
		}
	}

	/// <summary>
	/// Same pattern as SetActiveMyInfoNotice for the bottom-right guild notice. Update_MenuNotice
	/// calls it.
	/// </summary>
	public void SetActiveGuildNotice(bool bActive)
	{
		this._bottomRightCtrl.Trans_Guild_Notice.gameObject.SetActive(bActive);
		if (bActive)
		{
			this.SetFirstAlarmAnimation(this._bottomRightCtrl.Trans_Guild_Notice.gameObject);
			this.SetAlarmAnimation(this._bottomRightCtrl.Trans_Guild_Notice.gameObject, true);
		}
	}

	/// <summary>
	/// Moves each section and battle panel off its resting place and flags the intro to start on
	/// the next Update: top left up 200, the bottom sections down 200, and the three panels left
	/// 2000.
	/// </summary>
	public void Init_Ani_Position()
	{
		this.m_bStartAniPlay = true;
		this.Init_Ani_Position_UI(this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.TOP_LEFT], new Vector3(0f, 200f, 0f));
		this.Init_Ani_Position_UI(this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.BOTTOM_LEFT], new Vector3(0f, -200f, 0f));
		this.Init_Ani_Position_UI(this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.BOTTOM_RIGHT], new Vector3(0f, -200f, 0f));
		this.Init_Ani_Position_UI(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.CAMPAIGN].Gameobj_Root, new Vector3(-2000f, 0f, 0f));
		this.Init_Ani_Position_UI(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.FREE].Gameobj_Root, new Vector3(-2000f, 0f, 0f));
		this.Init_Ani_Position_UI(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.RANKING].Gameobj_Root, new Vector3(-2000f, 0f, 0f));
	}

	private void Init_Ani_Position_UI(GameObject gameObj, Vector3 newInitPos)
	{
		Vector3 localPosition = gameObj.transform.localPosition;
		// Dictionary.Add throws on a repeated name, so this may run only once per instance, and
		// the six objects must have distinct names.
		this.Dic_TargetOriginPos.Add(gameObj.name, localPosition);
		// Example: a panel resting at (100, 0, 0) is saved as its target and moved to (-1900, 0,
		// 0).
		Vector3 localPosition2 = localPosition + newInitPos;
		gameObj.transform.localPosition = localPosition2;
	}

	/// <summary>
	/// Starts six slide-back tweens with a 0.1 s delay. Ranking takes 0.8 s, free 1 s, and campaign
	/// and the sections 1.2 s each. The shuffle sound plays after 0.1 s.
	/// </summary>
	public void Init_AniPlay()
	{
		base.Invoke("Play_MenuMode_Sound", 0.1f);
		this.Init_AniPlay_UI(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.RANKING].Gameobj_Root, 0.1f, 0.8f, null);
		this.Init_AniPlay_UI(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.FREE].Gameobj_Root, 0.1f, 1f, null);
		this.Init_AniPlay_UI(this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.CAMPAIGN].Gameobj_Root, 0.1f, 1.2f, null);
		this.Init_AniPlay_UI(this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.TOP_LEFT], 0.1f, 1.2f, null);
		this.Init_AniPlay_UI(this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.BOTTOM_LEFT], 0.1f, 1.2f, null);
		// Only the bottom-right tween carries the PostProcess callback. It finishes together with
		// the other 1.2 s tweens, after every panel has settled.
		this.Init_AniPlay_UI(this._goSectionList[PVP_MainUIDlg.ePVPMainUISection.BOTTOM_RIGHT], 0.1f, 1.2f, new EventDelegate.Callback(this.PostProcess));
	}

	/// <summary>
	/// Runs after the intro. It frees lock 1, opens the network-state form with the current ping,
	/// may start the unlock effects, and requests league info.
	/// </summary>
	public void PostProcess()
	{
		this.ReleaseButton();
		this.PingUIOpen();
		this.LockEffect_Start_Check();
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data(null);
	}

	private void PingUIOpen()
	{
		PingDlg uIForm = UIFormManager.Instance.GetUIForm<PingDlg>("NetworkState", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			uIForm.Open();
			uIForm.Set_Ping(NrTSingleton<PVP_PingManager>.Instance.NormalPing);
		}
	}

	private void Play_MenuMode_Sound()
	{
		AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_SFX_MENU_MODE_SHUFFLE", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Replaces any existing TweenPosition so the tween always runs from the current, offset
	/// position to the saved origin. A missing origin entry makes the dictionary lookup throw.
	/// </summary>
	private void Init_AniPlay_UI(GameObject Tween_GameObject, float Delay, float duration, EventDelegate.Callback a_eventdelegate)
	{
		TweenPosition tweenPosition = Tween_GameObject.GetComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			// DestroyImmediate removes the old tween in the same frame, so the following
			// AddComponent gives a fresh tween rather than two competing ones.
			UnityEngine.Object.DestroyImmediate(tweenPosition);
		}
		tweenPosition = Tween_GameObject.AddComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			Vector3 from = Tween_GameObject.transform.localPosition;
			tweenPosition.method = UITweener.Method.EaseInOut;
			tweenPosition.delay = Delay;
			tweenPosition.from = from;
			tweenPosition.to = this.Dic_TargetOriginPos[Tween_GameObject.name];
			tweenPosition.style = UITweener.Style.Once;
			tweenPosition.duration = duration;
			// ignoreTimeScale keeps the tween running while Time.timeScale is zero.
			tweenPosition.ignoreTimeScale = true;
			if (a_eventdelegate != null)
			{
				// The last argument to EventDelegate.Add marks the callback as one-shot, so it is
				// removed after the first finish.
				EventDelegate.Add(tweenPosition.onFinished, a_eventdelegate, true);
			}
			tweenPosition.enabled = true;
		}
	}

	/// <summary>
	/// Defers nothing: while the general help form is visible, the unlock effects and grade checks
	/// are skipped for this run entirely.
	/// </summary>
	public void LockEffect_Start_Check()
	{
		HelpInfoGeneralDlg helpInfoGeneralDlg = UIFormManager.Instance.FindUIForm<HelpInfoGeneralDlg>("Help_General");
		if (helpInfoGeneralDlg != null && helpInfoGeneralDlg.Visible)
		{
			return;
		}
		this.LockEffect_Start();
	}

	/// <summary>
	/// Plays the unlock effect for each mode whose flag is set, then runs the tutorial and
	/// high-grade checks.
	/// </summary>
	public void LockEffect_Start()
	{
		this.Set_Unlock_Effect(PVP_MainUIDlg.eSelectBattleType.RANKING, "Event_Ranking_UnLockActive", this.m_isUnlock_Rankingbattle);
		this.Set_Unlock_Effect(PVP_MainUIDlg.eSelectBattleType.FREE, "Event_Free_UnLockActive", this.m_isUnlock_Freebattle);
		this.TutorialCheck();
		this.GreatGradeCheck();
	}

	/// <summary>
	/// Below grade 26 it returns at once. Otherwise it reads the saved record "uid;grade;time;" to
	/// decide whether to show the grade dialog. With no record, or a record for another UID, it
	/// calls ShowGreatGradeUI(true), which itself needs grade 27.
	/// </summary>
	private void GreatGradeCheck()
	{
		if (NrTSingleton<CUser>.Instance.Grade < 26)
		{
			return;
		}
		string @string = PlayerPrefs.GetString("PVP_GREAT_GRADE_VIEW", string.Empty);
		if (string.IsNullOrEmpty(@string))
		{
			this.ShowGreatGradeUI(true);
			return;
		}
		// Because the saved format ends with ';', Split returns four parts, for example
		// "5;27;900;" gives "5", "27", "900" and "". A record with fewer than three parts makes
		// the indexing below throw.
		string[] array = @string.Split(new char[]
		{
			';'
		});
		if (array.Length <= 0)
		{
			NDebug.LogError("잘못 저장됨", new object[0]);
			return;
		}
		long num = Convert.ToInt64(array[0]);
		int num2 = Convert.ToInt32(array[1]);
		long num3 = Convert.ToInt64(array[2]);
		long serverCurTime = PublicMethod.GetServerCurTime();
		int num4 = 86400;
		// flag records whether the saved grade was 27. It later selects the up-grade texts when
		// the dialog is shown again.
		bool flag = num2 == 27;
		if (num != NrTSingleton<CUser>.Instance.UID)
		{
			this.ShowGreatGradeUI(true);
			return;
		}
		NDebug.Log("Now : {0}, SaveTime : {1}", new object[]
		{
			serverCurTime,
			num3 + (long)num4
		});
		// Nothing happens until the server time passes the saved time plus 86400. Example: saved
		// 900, so any time above 87300 qualifies.
		if (serverCurTime > num3 + (long)num4)
		{
			// A record for the current grade other than 27 is only renewed with today's time. A
			// saved 27, or a grade change, shows the dialog through ShowGreatGradeUI(false, flag).
			if (num2 != 27 && num2 == NrTSingleton<CUser>.Instance.Grade)
			{
				this.SaveGreatViewPref(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.Grade, PublicMethod.GetTodayTime(6));
			}
			else
			{
				this.ShowGreatGradeUI(false, flag);
			}
		}
	}

	/// <summary>
	/// Defaults IsUpGrade to true.
	/// </summary>
	private void ShowGreatGradeUI(bool IsFirstCheck)
	{
		this.ShowGreatGradeUI(IsFirstCheck, true);
	}

	/// <summary>
	/// Saves a new record before reading the MMR row, so a missing row still counts as seen. Then
	/// it opens the result dialog with either the up-grade texts (PvP 520 and 525) or the other
	/// pair (PvP 523 and 524), with the grade text filled in.
	/// </summary>
	private void ShowGreatGradeUI(bool IsFirstCheck, bool IsUpGrade)
	{
		// A first check shows nothing below grade 27, and then no record is written either.
		if (IsFirstCheck && NrTSingleton<CUser>.Instance.Grade < 27)
		{
			return;
		}
		this.SaveGreatViewPref(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.Grade, PublicMethod.GetTodayTime(6));
		NrPvPMMR nrPvPMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
		if (nrPvPMMR == null)
		{
			NDebug.LogError("NrPvPMMR is null", new object[0]);
			return;
		}
		string empty = string.Empty;
		string empty2 = string.Empty;
		string pVPGradeText = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);
		if (IsUpGrade)
		{
			empty = ValtaNix.NTextManager.Instance.GetText("PvP", 520);
			string text = ValtaNix.NTextManager.Instance.GetText("PvP", 525);
			// ReplaceParam writes the template, with "param" replaced by the grade text, into
			// empty2, which starts out empty.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
			{
				text,
				"param",
				pVPGradeText
			});
		}
		else
		{
			empty = ValtaNix.NTextManager.Instance.GetText("PvP", 523);
			string text2 = ValtaNix.NTextManager.Instance.GetText("PvP", 524);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
			{
				text2,
				"param",
				pVPGradeText
			});
		}
		PVP_BattleResultLevelUpDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_BattleResultLevelUpDlg>("Prt_Battle_Result_Benefit", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
			uIForm.SetMessge(empty, empty2, nrPvPMMR.spritename, IsUpGrade);
		}
	}

	/// <summary>
	/// Stores the record as "uid;grade;time;" and flushes PlayerPrefs at once, so it survives an
	/// unexpected exit.
	/// </summary>
	private void SaveGreatViewPref(long a_nUserID, int a_nGrade, long a_nTime)
	{
		PlayerPrefs.SetString("PVP_GREAT_GRADE_VIEW", string.Format("{0};{1};{2};", a_nUserID, a_nGrade, a_nTime));
		PlayerPrefs.Save();
	}

	public void TutorialCheck()
	{
		int a_nFlag = 41;
		bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(a_nFlag);
		if (actionFlag)
		{
		}
		int a_nFlag2 = 40;
		bool actionFlag2 = NrTSingleton<CUser>.Instance.GetActionFlag(a_nFlag2);
		if (actionFlag2)
		{
		}
	}

	/// <summary>
	/// Returns false without any effect when the mode was not flagged for unlocking. Otherwise it
	/// takes lock 1, spawns the unlock effect at the panel's frame, plays the sound, starts the
	/// shake, and schedules a_strFuncName by name after 2 s.
	/// </summary>
	private bool Set_Unlock_Effect(PVP_MainUIDlg.eSelectBattleType a_eType, string a_strFuncName, bool a_bIsUnLock)
	{
		if (!a_bIsUnLock)
		{
			return false;
		}
		// The lock stays held through the whole sequence, about 3.5 s, until Event_*_UnLockRelease
		// frees it.
		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(1, true);
		string a_prefebName = "Prefabs/Effects/eff_ui_pvpmain_unlock";
		Vector3 position = this.dic_SelectBattleCtrl[a_eType].Trans_FrameBG.position;
		GameObject root = InstantObjectManager.GetRoot();
		// When both modes unlock in one call, m_EffectObj keeps the second effect, and the shake
		// of the first sequence then moves that one.
		this.m_EffectObj = InstantObjectManager.Make(a_prefebName, position, 3f, root);
		AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_SFX_MENU_MODE_UNLOCK", AudioManager.ePlayType.OVERLAP);
		this.Invoke_ShakeCamera_Step1();
		base.Invoke(a_strFuncName, 2f);
		return true;
	}

	/// <summary>
	/// Shakes by 0.02 for 2.3 s, then after 1.8 s shakes by 0.3 for 0.5 s. The second shake ends
	/// near 2.3 s, shortly after the 2 s unlock callback.
	/// </summary>
	private void Invoke_ShakeCamera_Step1()
	{
		this.ShakeCameraEffect(0.02f, 2.3f);
		base.Invoke("Invoke_ShakeCamera_Step2", 1.8f);
	}

	private void Invoke_ShakeCamera_Step2()
	{
		this.ShakeCameraEffect(0.3f, 0.5f);
	}

	/// <summary>
	/// iTween.ShakePosition is applied to the whole UI root and to the effect with the same amount
	/// on all three axes.
	/// </summary>
	private void ShakeCameraEffect(float radious, float time)
	{
		iTween.ShakePosition(this.UIObject, new Vector3(radious, radious, radious), time);
		iTween.ShakePosition(this.m_EffectObj, new Vector3(radious, radious, radious), time);
	}

	/// <summary>
	/// Hides the ranking close frame 2 s into the sequence, and finishes 1.5 s later.
	/// </summary>
	public void Event_Ranking_UnLockActive()
	{
		this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.RANKING].Trans_CloseFrame.gameObject.SetActive(false);
		base.Invoke("Event_Ranking_UnLockRelease", 1.5f);
	}

	public void Event_Free_UnLockActive()
	{
		this.dic_SelectBattleCtrl[PVP_MainUIDlg.eSelectBattleType.FREE].Trans_CloseFrame.gameObject.SetActive(false);
		base.Invoke("Event_Free_UnLockRelease", 1.5f);
	}

	/// <summary>
	/// Clears the pending flag, frees lock 1, and asks the server to set action flag 40.
	/// CheckLimitOpen then finds the flag set on later visits.
	/// </summary>
	public void Event_Ranking_UnLockRelease()
	{
		this.m_isUnlock_Rankingbattle = false;
		this.ReleaseButton();
		GS_USER_ACTION_FLAG_SET_REQ gS_USER_ACTION_FLAG_SET_REQ = new GS_USER_ACTION_FLAG_SET_REQ();
		gS_USER_ACTION_FLAG_SET_REQ.actionFlag = 40;
		gS_USER_ACTION_FLAG_SET_REQ.type = 1;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, gS_USER_ACTION_FLAG_SET_REQ);
	}

	/// <summary>
	/// Same as the ranking release, but for the free mode and action flag 41.
	/// </summary>
	public void Event_Free_UnLockRelease()
	{
		this.m_isUnlock_Freebattle = false;
		this.ReleaseButton();
		GS_USER_ACTION_FLAG_SET_REQ gS_USER_ACTION_FLAG_SET_REQ = new GS_USER_ACTION_FLAG_SET_REQ();
		gS_USER_ACTION_FLAG_SET_REQ.actionFlag = 41;
		gS_USER_ACTION_FLAG_SET_REQ.type = 1;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, gS_USER_ACTION_FLAG_SET_REQ);
	}

	/// <summary>
	/// Hides every grid child that carries a UIButton or UIButtonEx, then shows, in the table's
	/// sorted key order, each row whose Type maps to an existing child and whose condition flag is
	/// set. With no table list for this grade, all such children are shown instead.
	/// </summary>
	public void UpdateUILevel()
	{
		int grade = NrTSingleton<CUser>.Instance.Grade;
		string tableName = "MAIN";
		for (int i = 0; i < this._bottomRightCtrl.Grid_MainMenu.transform.childCount; i++)
		{
			Transform child = this._bottomRightCtrl.Grid_MainMenu.transform.GetChild(i);
			if (null != child)
			{
				UIButton component = child.GetComponent<UIButton>();
				UIButtonEx component2 = child.GetComponent<UIButtonEx>();
				if (null != component || null != component2)
				{
					child.gameObject.SetActive(false);
				}
			}
		}
		SortedDictionary<int, NrPvPUILevel> list = NrTSingleton<TablePvPUILevel>.Instance.GetList(grade, tableName);
		int num = 0;
		if (list != null)
		{
			foreach (NrPvPUILevel current in list.Values)
			{
				if (current != null)
				{
					string buttonNameByType = this.GetButtonNameByType(current.Type);
					Transform childNoRecursive = NkUtil.GetChildNoRecursive(this._bottomRightCtrl.Grid_MainMenu.transform, buttonNameByType);
					if (null != childNoRecursive)
					{
						bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(current.ConditionFlag);
						if (actionFlag)
						{
							Vector3 localPosition = childNoRecursive.localPosition;
							// Visible buttons are placed left to right by their visible index.
							// Example: with cellWidth 120, the third shown button gets x = 240.
							localPosition.x = this._bottomRightCtrl.Grid_MainMenu.cellWidth * (float)num;
							childNoRecursive.localPosition = localPosition;
							childNoRecursive.gameObject.SetActive(true);
							num++;
						}
					}
				}
			}
		}
		else
		{
			for (int j = 0; j < this._bottomRightCtrl.Grid_MainMenu.transform.childCount; j++)
			{
				Transform child2 = this._bottomRightCtrl.Grid_MainMenu.transform.GetChild(j);
				if (null != child2)
				{
					UIButton component3 = child2.GetComponent<UIButton>();
					UIButtonEx component4 = child2.GetComponent<UIButtonEx>();
					if (null != component3 || null != component4)
					{
						child2.gameObject.SetActive(true);
					}
				}
			}
		}
		// Reposition lets the UIGrid lay out its active children after the manual x placement.
		this._bottomRightCtrl.Grid_MainMenu.Reposition();
	}

	/// <summary>
	/// Same selection as UpdateUILevel(). In addition, buttons whose Type is in strTypeList get
	/// their default colour alpha set to 0 and are added to goNewArriavalsList for the caller.
	/// </summary>
	public void UpdateUILevel(List<string> strTypeList, ref List<GameObject> goNewArriavalsList)
	{
		int grade = NrTSingleton<CUser>.Instance.Grade;
		string tableName = "MAIN";
		for (int i = 0; i < this._bottomRightCtrl.Grid_MainMenu.transform.childCount; i++)
		{
			Transform child = this._bottomRightCtrl.Grid_MainMenu.transform.GetChild(i);
			if (null != child)
			{
				UIButton component = child.GetComponent<UIButton>();
				UIButtonEx component2 = child.GetComponent<UIButtonEx>();
				if (null != component || null != component2)
				{
					child.gameObject.SetActive(false);
				}
			}
		}
		SortedDictionary<int, NrPvPUILevel> list = NrTSingleton<TablePvPUILevel>.Instance.GetList(grade, tableName);
		int num = 0;
		if (list != null)
		{
			foreach (NrPvPUILevel current in list.Values)
			{
				if (current != null)
				{
					string buttonNameByType = this.GetButtonNameByType(current.Type);
					Transform childNoRecursive = NkUtil.GetChildNoRecursive(this._bottomRightCtrl.Grid_MainMenu.transform, buttonNameByType);
					if (null != childNoRecursive)
					{
						bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(current.ConditionFlag);
						if (actionFlag)
						{
							Vector3 localPosition = childNoRecursive.localPosition;
							localPosition.x = this._bottomRightCtrl.Grid_MainMenu.cellWidth * (float)num;
							childNoRecursive.localPosition = localPosition;
							childNoRecursive.gameObject.SetActive(true);
							if (strTypeList.Contains(current.Type))
							{
								UIButton component3 = childNoRecursive.GetComponent<UIButton>();
								if (null != component3)
								{
									Color defaultColor = component3.defaultColor;
									defaultColor.a = 0f;
									component3.defaultColor = defaultColor;
									goNewArriavalsList.Add(component3.gameObject);
								}
								UIButtonEx component4 = childNoRecursive.GetComponent<UIButtonEx>();
								if (null != component4)
								{
									Color defaultColor2 = component4.defaultColor;
									defaultColor2.a = 0f;
									component4.defaultColor = defaultColor2;
									goNewArriavalsList.Add(component4.gameObject);
								}
							}
							num++;
						}
					}
				}
			}
		}
		else
		{
			for (int j = 0; j < this._bottomRightCtrl.Grid_MainMenu.transform.childCount; j++)
			{
				Transform child2 = this._bottomRightCtrl.Grid_MainMenu.transform.GetChild(j);
				if (null != child2)
				{
					UIButton component5 = child2.GetComponent<UIButton>();
					UIButtonEx component6 = child2.GetComponent<UIButtonEx>();
					if (null != component5 || null != component6)
					{
						child2.gameObject.SetActive(true);
					}
				}
			}
		}
		this._bottomRightCtrl.Grid_MainMenu.Reposition();
	}

	/// <summary>
	/// Returns an empty string for a Type with no mapping. UpdateUILevel then finds no matching
	/// child and skips the row.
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
	/// Returns immediately when the current scene is Scene.Type.PVP. Otherwise it opens the
	/// achievement form and clears the CPvPAchievement notice.
	/// </summary>
	private void OnClickAchievementUIOpen()
	{
		if (Scene.CurScene == Scene.Type.PVP)
		{
			return;
		}
		PvPAchievementDlg uIForm = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			uIForm.Open();
		}
		NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
	}

	private void OnClickMarket()
	{
		UIFormManager.Instance.OpenUIForm<PVP_BuildSelectDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClickGuildBattle()
	{
		PVP_GuildBattleDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_GuildBattleDlg>("pvp_guildwar", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
		}
	}

	/// <summary>
	/// Runs only when MenuNoticeManager's change time differs from the last one seen. It then walks
	/// notice types 0 to 10 and applies the three this screen shows.
	/// </summary>
	private void Update_MenuNotice()
	{
		if (this.menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed())
		{
			return;
		}
		this.menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();
		int num = 11;
		for (int i = 0; i < num; i++)
		{
			MenuNoticeManager.eNoticeType noticeType = (MenuNoticeManager.eNoticeType)i;
			bool active = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(noticeType);
			switch (noticeType)
			{
			case MenuNoticeManager.eNoticeType.PVP_ACHIEVEMENT:
				if (null != this._AchievementNotice)
				{
					this._AchievementNotice.gameObject.SetActive(active);
				}
				// The achievement notice gets a fresh pop-in and a vertical bounce on every
				// change, even when it is being hidden.
				this.SetFirstAlarmAnimation(this._AchievementNotice.gameObject);
				this.SetAlarmAnimation(this._AchievementNotice.gameObject, true);
				break;
			case MenuNoticeManager.eNoticeType.GUILD:
				this.SetActiveGuildNotice(active);
				break;
			case MenuNoticeManager.eNoticeType.EVENT:
				if (null != this._topLeftCtrl._EventNotice)
				{
					this._topLeftCtrl._EventNotice.gameObject.SetActive(active);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Shows either the open-chat button or the chat panel, never both.
	/// </summary>
	public void ShowBtnOpenChat(bool bShow)
	{
		this._bottomLeftCtrl.Gameobj_Btn_OpenChat.SetActive(bShow);
		this._bottomLeftCtrl.Gameobj_DragPanel.SetActive(!bShow);
	}

	/// <summary>
	/// If the social service reports the user is not signed in, it starts a logout to the login
	/// stage instead of toggling the popup.
	/// </summary>
	private void OnClickGPlay_Main()
	{
		if (!NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
			return;
		}
		// Starts false, so the first click shows the popup and the next one hides it.
		this.m_bGPlayClick = !this.m_bGPlayClick;
		this._bottomRightCtrl.Trans_Popup.gameObject.SetActive(this.m_bGPlayClick);
	}

	/// <summary>
	/// Shows or hides the PvpContents notice. Only showing it restarts the pop-in and the vertical
	/// bounce.
	/// </summary>
	public void SetPvpContentsNotice(bool bActive)
	{
		this._bottomRightCtrl.Trans_PvpContentsNotice.gameObject.SetActive(bActive);
		if (bActive)
		{
			this.SetFirstAlarmAnimation(this._bottomRightCtrl.Trans_PvpContentsNotice.gameObject);
			this.SetAlarmAnimation(this._bottomRightCtrl.Trans_PvpContentsNotice.gameObject, true);
		}
	}

	/// <summary>
	/// The ACH and LB handlers share the sign-in check with the main button, and then ask the
	/// social service to show its own screen.
	/// </summary>
	private void OnClickGPlay_ACH()
	{
		if (!NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
			return;
		}
		Debug.Log("OnClickGPlay_ACH");
		NrTSingleton<SocialServiceManager>.Instance.ShowAchievments();
	}

	private void OnClickGPlay_LB()
	{
		if (!NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
			return;
		}
		Debug.Log("OnClickGPlay_LB");
		NrTSingleton<SocialServiceManager>.Instance.ShowLeaderboards();
	}

	/// <summary>
	/// Replaces any TweenAlpha and TweenScale on the object with a one-second pop-in: alpha 0 to 1,
	/// and scale 0 to 1. The scale curve overshoots to 1.228 at 52.6 % of the time, dips to 0.964,
	/// then settles at 1.
	/// </summary>
	private void SetFirstAlarmAnimation(GameObject go)
	{
		if (null == go)
		{
			return;
		}
		AnimationCurve animationCurve = new AnimationCurve();
		animationCurve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
		animationCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
		TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();
		if (null != tweenAlpha)
		{
			UnityEngine.Object.DestroyImmediate(tweenAlpha);
		}
		tweenAlpha = go.AddComponent<TweenAlpha>();
		if (null != tweenAlpha)
		{
			tweenAlpha.animationCurve = animationCurve;
			tweenAlpha.from = 0f;
			tweenAlpha.to = 1f;
			tweenAlpha.style = UITweener.Style.Once;
			tweenAlpha.duration = 1f;
			tweenAlpha.ignoreTimeScale = true;
			tweenAlpha.enabled = true;
		}
		AnimationCurve animationCurve2 = new AnimationCurve();
		animationCurve2.AddKey(new Keyframe(0f, 0f, 0f, 0f));
		animationCurve2.AddKey(new Keyframe(0.526f, 1.228f, 1f, 1f));
		animationCurve2.AddKey(new Keyframe(0.706f, 0.964f, -0.5f, -0.5f));
		animationCurve2.AddKey(new Keyframe(0.841f, 1.022f, 1f, 1f));
		animationCurve2.AddKey(new Keyframe(1f, 1f, 0f, 0f));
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
			tweenScale.animationCurve = animationCurve2;
			tweenScale.from = from;
			tweenScale.to = to;
			tweenScale.style = UITweener.Style.Once;
			tweenScale.duration = 1f;
			tweenScale.ignoreTimeScale = true;
			tweenScale.enabled = true;
		}
	}

	/// <summary>
	/// Replaces the object's TweenPosition with a back-and-forth bounce between fixed local points,
	/// starting after 2 s, with 0.5 s per leg. It overwrites the object's own position, so the
	/// notice must belong where these coordinates place it.
	/// </summary>
	private void SetAlarmAnimation(GameObject go, bool isVertical = true)
	{
		if (null == go)
		{
			return;
		}
		AnimationCurve animationCurve = new AnimationCurve();
		animationCurve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
		animationCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
		// Vertical moves y from 41.3 to 60 at x -44.5. Horizontal moves x from 42.04922 to
		// 61.04922 at y 21.51963.
		Vector3 from = ((!isVertical) ? new Vector3(42.04922f, 21.51963f, 0f) : new Vector3(-44.5f, 41.3f, 0f));
		Vector3 to = ((!isVertical) ? new Vector3(61.04922f, 21.51963f, 0f) : new Vector3(-44.5f, 60f, 0f));
		TweenPosition tweenPosition = go.GetComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			UnityEngine.Object.DestroyImmediate(tweenPosition);
		}
		tweenPosition = go.AddComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			tweenPosition.animationCurve = animationCurve;
			// PingPong repeats without end, so the 2 s delay applies only before the first leg.
			tweenPosition.delay = 2f;
			tweenPosition.from = from;
			tweenPosition.to = to;
			tweenPosition.style = UITweener.Style.PingPong;
			tweenPosition.duration = 0.5f;
			tweenPosition.ignoreTimeScale = true;
			tweenPosition.enabled = true;
		}
	}
}
