/*
 * Drives a pop-up menu of secondary buttons. It binds the buttons and their badge children and
 * hides every badge at bind time. On Open it lays out only the buttons the player has unlocked,
 * fills in the mail count and syncs the notice badges. Layout picks one of two unlock tables by
 * scene: the table keyed by palace level in the unit nurture room, and the PvP table keyed by user
 * grade everywhere else, each mapped to child names through the matching main form. Badge state is
 * polled each frame but only reapplied when the notice manager's change time moves.
 */
using System;
using static GameDef;
using Teldetec.Framework.Stage;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class SubMainDlg : UIForm
{
	private new const string UI_NAME = "Menu";
	private const int MENU_BUTTON_SIZE = 110;

	private Transform _MailBoxAvailable;
	private UILabel _labelMailBoxAvailable;

	private Transform _BoardAvailable;
	private UILabel _labelBoardAvaliable;

	private Transform _AchievementNotice;
	private Transform _GuildNotice;
	private Transform _InventoryComplete;
	private Transform _InventoryNotice;
	private Transform _RegionNotice;
	private UIButton _buttonBattleRecord;
	private UIButtonEx _buttonGuild;
	private UIButton _buttonUnitCondition;
	private UIButton _buttonAchievement;
	private UIButton _buttonGameSetting;
	private UIButton _buttonClose;
	private UIButton _buttonBoard;
	private UIButton _buttonMail;
	private UIButton _buttonEditMode;
	private UIButton _buttonHomePage;
	private UIButtonEx _buttonRegion;
	private UIButtonEx _buttonNews;
	private UIButtonEx _buttonCs;
	private UIButton _buttonReport;
	private UIButton _buttonCoupon;
	private Transform _BattleRecordNotice;
	private Transform _UnitConditionNotice;

	/// <summary>
	/// Last change time read from MenuNoticeManager; Update_MenuNotice compares against it so
	/// badges are only rewritten after the manager reports a change. Because it starts at 0.0f, a
	/// manager time of 0 makes the first pass do nothing, and the badges stay hidden as
	/// BindUIControls left them.
	/// </summary>
	private float menunotice_lastest_changed = 0.0f;

	public enum eNoticeType
	{
		BATTLE_RECORD,
		FRIEND,
		GUILD,
		UNIT_CONDITION,
		ACHIEVEMENT
	}

	/// <summary>
	/// Each badge lookup runs on its button's own transform, so the named button must exist for the
	/// GetChildNoRecursive call after it to work. Only the inventory button and the report badge
	/// are checked for null and may be absent. Every "Available" and "Notice" child starts hidden
	/// here; ShowMailAvailable, ShowBoardAvailable and Update_MenuNotice turn them on later.
	/// </summary>
	public override void BindUIControls()
	{
		//공지사항
		UIForm.BindControl(UIObject.transform, ref _buttonBoard, "Button_Board");
		this._BoardAvailable = NkUtil.GetChildNoRecursive(this._buttonBoard.transform, "Available");
		this._BoardAvailable.gameObject.SetActive(false);
		UIForm.BindControl(this._BoardAvailable, ref this._labelBoardAvaliable, "Label_Complete");

		UIForm.BindControl(UIObject.transform, ref _buttonMail, "Button_Mail");
		this._MailBoxAvailable = NkUtil.GetChildNoRecursive(this._buttonMail.transform, "Available");
		this._MailBoxAvailable.gameObject.SetActive(false);
		UIForm.BindControl(this._MailBoxAvailable, ref this._labelMailBoxAvailable, "Label_Complete");

		// The inventory button is found by a plain child lookup rather than BindControl and gets
		// no click handler; only its two badges are hidden.
		var buttonInventory = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Inventory");
		if (null != buttonInventory)
		{
			this._InventoryComplete = NkUtil.GetChildNoRecursive(buttonInventory, "Complete");
			this._InventoryNotice = NkUtil.GetChildNoRecursive(buttonInventory, "Notice");

			this._InventoryComplete.gameObject.SetActive(false);
			this._InventoryNotice.gameObject.SetActive(false);
		}


		//전투기록
		UIForm.BindControl(UIObject.transform, ref _buttonBattleRecord, "Button_BattleRecord");

		_BattleRecordNotice = NkUtil.GetChildNoRecursive(_buttonBattleRecord.transform, "Notice");
		_BattleRecordNotice.gameObject.SetActive(false);

		//길드
		UIForm.BindControl(UIObject.transform, ref _buttonGuild, "Button_Guild");
		this._GuildNotice = NkUtil.GetChildNoRecursive(this._buttonGuild.transform, "Notice");
		this._GuildNotice.gameObject.SetActive(false);

		//유닛상황
		UIForm.BindControl(UIObject.transform, ref _buttonUnitCondition, "Button_UnitCondition");
		this._UnitConditionNotice = NkUtil.GetChildNoRecursive(this._buttonUnitCondition.transform, "Notice");
		this._UnitConditionNotice.gameObject.SetActive(false);

		//업적
		UIForm.BindControl(UIObject.transform, ref _buttonAchievement, "Button_Achievement");
		this._AchievementNotice = NkUtil.GetChildNoRecursive(this._buttonAchievement.transform, "Notice");
		this._AchievementNotice.gameObject.SetActive(false);

		UIForm.BindControl(UIObject.transform, ref _buttonGameSetting, "Button_GameSetting");

		UIForm.BindControl(UIObject.transform, ref _buttonEditMode, "Button_EditMode");
		UIForm.BindControl(UIObject.transform, ref _buttonHomePage, "Button_HP");

		UIForm.BindControl(UIObject.transform, ref _buttonRegion, "Button_School");	// 나라
		this._RegionNotice = NkUtil.GetChildNoRecursive(this._buttonRegion.transform, "Notice");
		this._RegionNotice.gameObject.SetActive(false);

		UIForm.BindControl(UIObject.transform, ref _buttonNews, "Button_News");
		UIForm.BindControl(UIObject.transform, ref _buttonCs, "Button_CS");
		UIForm.BindControl(UIObject.transform, ref _buttonReport, "Button_Report");
		if (null != _buttonReport)
		{
			var noticeBox = NkUtil.GetChildNoRecursive(_buttonReport.transform, "Notice");
			if (null != noticeBox)
				noticeBox.gameObject.SetActive(false);
		}
		UIForm.BindControl(UIObject.transform, ref _buttonCoupon, "Button_Coupon");

		UIForm.BindControl(UIObject.transform, ref _buttonClose, "CloseButton");
	}

	public override void BindUIEvents()
	{
		//게임설정
		UIForm.BindEvent(_buttonGameSetting, new EventDelegate.Callback(OnClick_GameSetting));

		//전투기록
		UIForm.BindEvent(_buttonBattleRecord, new EventDelegate.Callback(OnClick_BattleRecord));

		//닫기
		UIForm.BindEvent(_buttonClose, new EventDelegate.Callback(OnClick_Close));

		UIForm.BindEvent(_buttonBoard, new EventDelegate.Callback(OnClick_Board));
		UIForm.BindEvent(_buttonMail, new EventDelegate.Callback(OnClick_Mail));
		UIForm.BindEvent(_buttonEditMode, new EventDelegate.Callback(OnClick_EditMode));
		UIForm.BindEvent(_buttonHomePage, new EventDelegate.Callback(OnClick_HomePage));

		UIForm.BindEvent(_buttonGuild, new EventDelegate.Callback(OnClick_Guild));

		UIForm.BindEvent(this._buttonNews, new EventDelegate.Callback(this.OnClickNews));
		UIForm.BindEvent(this._buttonCs, new EventDelegate.Callback(this.OnClickCs));
		UIForm.BindEvent(this._buttonReport, new EventDelegate.Callback(this.OnClickReport));
		UIForm.BindEvent(this._buttonCoupon, new EventDelegate.Callback(this.OnClickCoupon));
	}

	/// <summary>
	/// Order: base first, then layout (which hides and re-shows buttons), then the mail badge from
	/// the MailDetector count, then the notice badges.
	/// </summary>
	public override void Open()
	{
		base.Open();

		UpdateUILevel();

		ShowMailAvailable(NrTSingleton<MailDetector>.Instance.getMailNum());

		Update_MenuNotice();
	}

	/// <summary>
	/// Runs every frame but stays cheap, because Update_MenuNotice returns at once when the change
	/// time has not moved.
	/// </summary>
	public override void Update()
	{
		Update_MenuNotice();
	}

	public void ShowBoardAvailable(int count)
	{
		// The badge shows only for positive counts; zero or a negative count hides it, yet the
		// label text is still written. For example 1234 becomes "1,234[-]" under a culture that
		// groups digits with commas.
		bool active = (0 < count) ? true : false;
		this._BoardAvailable.gameObject.SetActive(active);
		this._labelBoardAvaliable.text = string.Format("{0:N0}[-]", count);
	}

	public void ShowMailAvailable(int count)
	{
		// Same rule as ShowBoardAvailable; Open feeds it the MailDetector count, so a count of 0
		// keeps the mail badge hidden.
		bool active = (0 < count) ? true : false;
		this._MailBoxAvailable.gameObject.SetActive(active);
		this._labelMailBoxAvailable.text = string.Format("{0:N0}[-]", count);
	}

	public void UpdateUILevel()
	{
		// Only UNIT_NURTURE_ROOM uses the palace-level table; every other scene, TOPMENU included,
		// takes the PvP grade table.
		if (Scene.CurScene == Scene.Type.UNIT_NURTURE_ROOM)
		{
			UpdateUILevelNormal();
		}
		else
		{
			UpdateUILevelPvP();
		}
	}
	
	/// <summary>
	/// Hides every button child except CloseButton, then re-enables the TableUILevel rows for the
	/// current palace level whose ConditionFlag action flag is set. It places them in a grid of
	/// four columns, 130 units apart, in the table's order. If the main form cannot be got, it
	/// returns after hiding, so only the close button remains.
	/// </summary>
	private void UpdateUILevelNormal()
	{
		var palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

		string listType = "SUB";

		//일단 모든 버튼을 닫아준다.
		for (int i = 0; i < UIObject.transform.childCount; ++i)
		{
			var childTransform = UIObject.transform.GetChild(i);

			if (null == childTransform)
				continue;
			if ("CloseButton" == childTransform.name)
				continue;

			// Only children carrying a UIButton or UIButtonEx are hidden; labels, backgrounds and
			// other decoration keep their state.
			UIButton childButton = childTransform.GetComponent<UIButton>();
			UIButtonEx childButtonEx = childTransform.GetComponent<UIButtonEx>();
			if (null != childButton || null != childButtonEx)
			{
				childTransform.gameObject.SetActive(false);
			}
		}

		// The main form is used here only to map a table Type to a child name, so both forms must
		// use the same button names.
		MainDlg MainUI = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == MainUI)
		{
			return;
		}

		//level순으로 나옴
		var uiLevels = NrTSingleton<TableUILevel>.Instance.GetList(palaceLevel, listType);

		int i_x = 0;
		int i_y = 0;

		//한줄에 4개씩 보여준다.
		foreach (var uiLevel in uiLevels.Values)
		{
			if (null == uiLevel)
				continue;

			var bOn = false;
			bOn = NrTSingleton<CUser>.Instance.GetActionFlag(uiLevel.ConditionFlag);

			//조건을 만족시키지 못하면 다음으로
			if (false == bOn)
				continue;

			//해당 UI를 찾아서 보여주고
			string strButtonName = MainUI.GetButtonNameByType(uiLevel.Type);
			if (string.IsNullOrEmpty(strButtonName))
			{
				continue;
			}

			// The lookup is direct under UIObject, not recursive, so a button nested deeper counts
			// as missing and gets the error log instead.
			var transChild = NkUtil.GetChildNoRecursive(UIObject.transform, strButtonName);
			if (null != transChild)
			{
				var pos = transChild.localPosition;
				if (Scene.CurScene == Scene.Type.UNIT_NURTURE_ROOM)
				{
					// Worked example: the fifth button shown has i_x = 4, so x = -416 + 130*0 =
					// -416 and y = 42 - 130*1 = -88, the first slot of the second row.
					pos.x = -416 + 130 * (i_x % 4);
					pos.y = 42 - 130 * i_y;
				}
				else
				{
					pos.x = 45 + 130 * (i_x % 4);
					pos.y = -139 - 130 * i_y;
				}

				transChild.localPosition = pos;
				transChild.gameObject.SetActive(true);

				// Slots advance only for buttons actually placed, so skipped rows leave no gaps;
				// the row index steps each time i_x reaches a multiple of four.
				i_x++;
				if (i_x % 4 == 0)
				{
					i_y++;
				}
			}
			else //치명적인 에러.
			{
				NDebug.LogError("transChild is null . {0}, type : {1}", new object[] { strButtonName, uiLevel.Type });
			}
		}
	}

	/// <summary>
	/// Same hide-then-show pass as UpdateUILevelNormal, but keyed on the user's Grade, with
	/// TablePvPUILevel, PVP_MainUIDlg's name mapping, and a non-nurture origin at y -70 instead of
	/// -139.
	/// </summary>
	private void UpdateUILevelPvP()
	{
		int nGrade = NrTSingleton<CUser>.Instance.Grade;

		string listType = "SUB";


		//일단 모든 버튼을 닫아준다.
		for (int i = 0; i < UIObject.transform.childCount; ++i)
		{
			var childTransform = UIObject.transform.GetChild(i);

			if (null == childTransform)
				continue;
			if ("CloseButton" == childTransform.name)
				continue;

			UIButton childButton = childTransform.GetComponent<UIButton>();
			UIButtonEx childButtonEx = childTransform.GetComponent<UIButtonEx>();
			if (null != childButton || null != childButtonEx)
			{
				childTransform.gameObject.SetActive(false);
			}
		}

		PVP_MainUIDlg PVPUI = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == PVPUI)
		{
			return;
		}

		//level순으로 나옴
		var uiLevels = NrTSingleton<TablePvPUILevel>.Instance.GetList(nGrade, listType);

		int i_x = 0;
		int i_y = 0;

		//한줄에 4개씩 보여준다.
		foreach (var uiLevel in uiLevels.Values)
		{
			if (null == uiLevel)
				continue;

			var bOn = false;
			bOn = NrTSingleton<CUser>.Instance.GetActionFlag(uiLevel.ConditionFlag);

			//조건을 만족시키지 못하면 다음으로
			if (false == bOn)
				continue;

			//해당 UI를 찾아서 보여주고
			string strButtonName = PVPUI.GetButtonNameByType(uiLevel.Type);
			if (string.IsNullOrEmpty(strButtonName))
			{
				continue;
			}

			var transChild = NkUtil.GetChildNoRecursive(UIObject.transform, strButtonName);
			if (null != transChild)
			{
				var pos = transChild.localPosition;
				if (Scene.CurScene == Scene.Type.UNIT_NURTURE_ROOM)
				{
					pos.x = -416 + 130 * (i_x % 4);
					pos.y = 42 - 130 * i_y;
				}
				else
				{
					// Example in a PvP scene: the third button shown has i_x = 2, so x = 45 +
					// 130*2 = 305 and y = -70, still on the first row.
					pos.x = 45 + 130 * (i_x % 4);
					pos.y = -70 - 130 * i_y;
				}

				transChild.localPosition = pos;
				transChild.gameObject.SetActive(true);

				i_x++;
				if (i_x % 4 == 0)
				{
					i_y++;
				}
			}
			else //치명적인 에러.
			{
				NDebug.LogError("transChild is null . {0}, type : {1}", new object[] { strButtonName, uiLevel.Type });
			}
		}
	}

	/// <summary>
	/// Casts the integers 0 through 10 to MenuNoticeManager.eNoticeType, reads each flag, and
	/// applies only the four types that have a badge here. Every other value is read and dropped by
	/// the switch.
	/// </summary>
	private void Update_MenuNotice()
	{
		if (this.menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed())
			return;

		// Stored before the badges are applied, so the same change time is never processed twice.
		this.menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();

		int count = 11;
		for (int i = 0; i < count; ++i)
		{
			MenuNoticeManager.eNoticeType notice_type = (MenuNoticeManager.eNoticeType)i;
			bool active = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(notice_type);
			switch (notice_type)
			{
				case MenuNoticeManager.eNoticeType.BATTLE_RECORD:
					this._BattleRecordNotice.gameObject.SetActive(active);
					break;
				case MenuNoticeManager.eNoticeType.GUILD:
					this._GuildNotice.gameObject.SetActive(active);
					break;
				case MenuNoticeManager.eNoticeType.UNIT_CONDITION:
					this._UnitConditionNotice.gameObject.SetActive(active);
					break;
				case MenuNoticeManager.eNoticeType.ACHIEVEMENT:
					this._AchievementNotice.gameObject.SetActive(active);
					break;
			}
		}
	}

	private void OnClick_GameSetting()
	{
		UIFormManager.Instance.OpenUIForm<GameSetting_NewDlg>(GameSetting_NewDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClick_BattleRecord()
	{
		UIFormManager.Instance.OpenUIForm<New_BattleRecordDlg>("battlerecord_new2", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClick_Close()
	{
		Close();
	}

	private void OnClick_Board()
	{
		// In the TOPMENU scene the board button does nothing: it sends no request and opens no
		// form.
		if (Scene.CurScene == Scene.Type.TOPMENU)
			return;

		// Asks for page 1 with four entries per page, bounded by the first and last chat IDs
		// CStoryChat holds. The request goes out before the board form opens.
		GS_STORYCHAT_GET_REQ _packet = new GS_STORYCHAT_GET_REQ();
		_packet.UID = NrTSingleton<CUser>.Instance.UID;
		_packet.Type = 0;
		_packet.Page = 1;
		_packet.PageSize = 4;
		_packet.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
		_packet.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
		_packet.NextRequest = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_STORYCHAT_GET_REQ, _packet);

		UIFormManager.Instance.OpenUIForm<BoardDlg>("Board_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClick_Mail()
	{
		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClick_HomePage()
	{
		// The page opens only when the "@MainFrameWork" object carries a MainFramework component;
		// the component is not used beyond that check.
		var frameWork = GameObject.Find("@MainFrameWork");
		var mainFrameWork = frameWork.GetComponent<MainFramework>();
		if (null == mainFrameWork)
		{
			return;
		}

		NoticeView nv = new NoticeView();
		nv.OnOpenNaverCafe();
	}

	private void OnClick_EditMode()
	{
		// The menu closes first, then the territory's selected building is released, and only then
		// is the move to the edit stage reserved.
		Close();

		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		StageSystem.ReserveMoveStage(new TerritoryEditStage());
	}

	private void OnClick_Guild()
	{
		Close();

		// The league-point sort flag is set to false before the guild form opens, so that form
		// sees the value.
		GuildDlg.sortLeaguePoint(false);
		UIFormManager.Instance.OpenUIForm<GuildDlg>("Guild_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClickNews()
	{
		// News and report both go through ClientLogic's OTP request info and differ only in the
		// request type.
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(eOTPRequestType.COMPLETE_PAGE_OPEN);
	}

	private void OnClickCs()
	{
		NrTSingleton<NPASDKManager>.Instance.ShowPlate();
	}

	private void OnClickReport()
	{
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.REPORT_CENTER);
	}

	private void OnClickCoupon()
	{
		UIFormManager.Instance.OpenUIForm<CouponInputDlg>("couponinput", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

}
