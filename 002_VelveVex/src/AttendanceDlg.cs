/*
 * Shows a paged attendance calendar plus a separate final-day reward slot, and sends claim
 * requests to the server. Open works out the page count from the attendance table and jumps to the
 * page holding the next unclaimed day. update_attendance then redraws the grid page through
 * update_page and the final slot through update_all_reward. Each slot takes its icon and texts
 * from GetRewardItem, and its buttons follow the user's attendance_reward_count and
 * is_daily_attendence_reward_complete. The page buttons only move show_page and redraw the grid,
 * while Update refreshes the countdown each frame the dialog is active.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;

public class AttendanceDlg : UIForm
{
	public static string UI_NAME = "rollbook" ;
	public static string PREFABNAME = "rollbook";
	
	/// <summary>
	/// Set in Open to the number of five-day pages, not counting the final day.
	/// </summary>
	int max_page;

	private int min_page = 1;
	/// <summary>
	/// One-based page index, clamped between min_page and max_page by Open and the page buttons.
	/// </summary>
	public int show_page = 1;

	UIGrid reward_grid;

	UILabel label_time;
	/// <summary>
	/// Filled in Init from the interface text table and placed before the countdown text in Update.
	/// </summary>
	string remain_time_format = string.Empty;

	public override void BindUIControls()
	{
		UIButton Button_Close = null; 
		BindControl<UIButton>( UIObject.transform, ref Button_Close, "Button_Close");
		BindEvent( Button_Close, Close );

		UIButton Button_Next = null; 
		BindControl<UIButton>( UIObject.transform, ref Button_Next, "Btn_Next");
		BindEvent( Button_Next, onclick_next_page );
		
		UIButton Button_Prev = null; 
		BindControl<UIButton>( UIObject.transform, ref Button_Prev, "Btn_Before");
		BindEvent( Button_Prev, onclick_prev_page );

		BindControl<UIGrid>( UIObject.transform, ref reward_grid, "RewardGrid");

		BindControl<UILabel>( UIObject.transform, ref label_time, "Label_Time");
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Init()
	{
		base.Init();
		
		remain_time_format = NTextManager.Instance.GetText("Interface", 2789);
	}

	public override void Open()
	{
		// The final day is left out because update_page hides it and update_all_reward shows it on
		// its own; a table maximum of 28 leaves 27 grid days.
		int max_count = NrTSingleton<TableAttendance>.Instance.GetMaxAttendanceCount( NrTSingleton<CUser>.Instance.attendance_type ) - 1;
		// Ceiling division by five days per page: 27 days gives 5 full pages and a remainder of 2,
		// so max_page becomes 6.
		max_page = (max_count / 5);
		if (max_count % 5 > 0)
			max_page++;

		// Jumps to the page holding the next unclaimed day: with 12 days claimed, day index 12
		// lies on page 12/5+1 = 3.
		show_page = NrTSingleton<CUser>.Instance.attendance_reward_count / 5 + 1;
		if (show_page > max_page)
			show_page = max_page;

		base.Open();

		update_attendance();
	}
	
	public override void Update()
	{
		// Skips the countdown work while the dialog is hidden.
		if (UIObject.activeInHierarchy == false)
			return;
		
		base.Update();

		// Time left is the user's next_attendance_time minus the server clock, formatted by
		// ConvertTime.
		long remain_time = NrTSingleton<CUser>.Instance.next_attendance_time - PublicMethod.GetServerCurTime();
		label_time.text = remain_time_format +" " + PublicMethod.ConvertTime(remain_time);
	}

	public void update_attendance()
	{
		// The countdown label is shown only once today's reward has been claimed.
		label_time.gameObject.SetActive( NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete );
		update_page();
		update_all_reward();
	}
	
	void update_page()
	{
		for (int i = 0 ; i < reward_grid.transform.childCount ; ++i)
		{
			Transform reward_child = reward_grid.transform.GetChild(i);
			string str_sprite_name = string.Empty;
			string str_reward_name = string.Empty;
			string str_reward_num = string.Empty;
			string str_attendance_count = string.Empty;
			
			// Maps a grid child to a zero-based day: on page 3, child 2 is index 12 and is shown
			// as day 13.
			int attendance_index = (show_page-1)*5+i;
			int attendance_count = attendance_index + 1;
			int max_reward_count = NrTSingleton<TableAttendance>.Instance.GetMaxAttendanceCount( NrTSingleton<CUser>.Instance.attendance_type );

			bool bRes = GetRewardItem(attendance_count, ref str_sprite_name, ref str_reward_name, ref str_reward_num, ref str_attendance_count);
			// Slots with no table row are hidden, and so is the final day, which belongs to the
			// all-clear slot.
			if (bRes == false || attendance_count == max_reward_count)
			{
				reward_child.gameObject.SetActive(false);
				continue;
			}
			else
			{
				reward_child.gameObject.SetActive(true);
			}
			
			UILabel Label_day = null;
			BindControl<UILabel>(reward_child, ref Label_day, "Label_day");
			Label_day.text = str_attendance_count;
			
			UISprite sprite_item = null;
			BindControl<UISprite>(reward_child, ref sprite_item, "Sprite_Body");
			sprite_item.spriteName = str_sprite_name;
			
			UILabel label_item_name = null;
			BindControl<UILabel>(reward_child, ref label_item_name, "Label_RewardName");
			label_item_name.text = str_reward_name;
			
			UILabel label_item = null;
			BindControl<UILabel>(reward_child, ref label_item, "Label_RewardNum");
			label_item.text = str_reward_num;
			
			UIButtonEx btn_receive = null;
			BindControl<UIButtonEx>(reward_child, ref btn_receive, "Button_Ok" );
			BindEvent(btn_receive, onclick_attendance );
			// Only the next unclaimed day can be claimed, and only while today's claim is still
			// open; with 12 claimed, index 12 gets the active button.
			btn_receive.enabled = (attendance_index == NrTSingleton<CUser>.Instance.attendance_reward_count && NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete == false );
			SetButtonDisable(btn_receive, btn_receive.enabled);
			
			btn_receive.gameObject.SetActive(btn_receive.enabled);

			// Every day before the claimed count shows the completed background.
			bool is_reward_check = ( attendance_index < NrTSingleton<CUser>.Instance.attendance_reward_count );
			NkUtil.GetChildNoRecursive(reward_child, "Sprite_CompleteBg").gameObject.SetActive( is_reward_check );

			// The stamp animation plays on the most recently claimed day, and only once today's
			// claim is done.
			bool is_check_ani = (attendance_index+1 == NrTSingleton<CUser>.Instance.attendance_reward_count && NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete);
			UISprite Sprite_CompleteStamp = null;
			BindControl<UISprite>(reward_child, ref Sprite_CompleteStamp, "Sprite_CompleteStamp" );
			Sprite_CompleteStamp.gameObject.SetActive(is_check_ani);
			if( is_check_ani ){
				TweenAlpha tweenAlpha = Sprite_CompleteStamp.gameObject.GetComponent<TweenAlpha>();
				tweenAlpha.enabled = true;
				tweenAlpha.PlayForward();
				
				TweenScale tweenscale = Sprite_CompleteStamp.gameObject.GetComponent<TweenScale>();
				tweenscale.enabled = true;
				tweenscale.PlayForward();
			}
		}
		// Lays the grid out again after slots were shown or hidden.
		reward_grid.Reposition();
	}

	void update_all_reward()
	{
		string str_sprite_name = string.Empty;
		string str_reward_name = string.Empty;
		string str_reward_num = string.Empty;
		string str_attendance_count = string.Empty;

		int max_reward_count = NrTSingleton<TableAttendance>.Instance.GetMaxAttendanceCount( NrTSingleton<CUser>.Instance.attendance_type );
		// isEnd is true only when attendance_reward_count exceeds 1000. It hides the days-left
		// label and shows the completion background and stamp.
		bool isEnd = ( 1000 < NrTSingleton<CUser>.Instance.attendance_reward_count );

		// The return value is ignored, so when the table has no row the labels receive the empty
		// strings set above.
		GetRewardItem(max_reward_count, ref str_sprite_name, ref str_reward_name, ref str_reward_num, ref str_attendance_count);
		Transform reward_child = NkUtil.GetChildNoRecursive(UIObject.transform, "AllClearReward");

		UISprite sprite_item = null;
		BindControl<UISprite>(reward_child, ref sprite_item, "Sprite_Body");
		sprite_item.spriteName = str_sprite_name;
		
		UILabel label_item_name = null;
		BindControl<UILabel>(reward_child, ref label_item_name, "Label_RewardName");
		label_item_name.text = str_reward_name;
		
		UILabel label_item = null;
		BindControl<UILabel>(reward_child, ref label_item, "Label_RewardNum");
		label_item.text = str_reward_num;

		UILabel label_attendance = null;
		BindControl<UILabel>(reward_child, ref label_attendance, "Label_AllClear");
		label_attendance.text = str_attendance_count;
		label_attendance.gameObject.SetActive(!isEnd);
		
		UIButtonEx btn_receive = null;
		BindControl<UIButtonEx>(reward_child, ref btn_receive, "Button_Ok" );
		BindEvent(btn_receive, onclick_reward );
		// The all-clear claim opens only when every day but the last has been claimed, for example
		// 27 claimed of a 28-day table.
		btn_receive.enabled = ( (max_reward_count-1) == NrTSingleton<CUser>.Instance.attendance_reward_count );
		SetButtonDisable(btn_receive, btn_receive.enabled);
		
		btn_receive.gameObject.SetActive(btn_receive.enabled);

		NkUtil.GetChildNoRecursive(reward_child, "Sprite_CompleteBg").gameObject.SetActive(isEnd);

		UISprite Sprite_CompleteStamp = null;
		BindControl<UISprite>(reward_child, ref Sprite_CompleteStamp, "Sprite_CompleteStamp" );
		Sprite_CompleteStamp.gameObject.SetActive(isEnd);
		if( isEnd ){
			TweenAlpha tweenAlpha = Sprite_CompleteStamp.gameObject.GetComponent<TweenAlpha>();
			tweenAlpha.enabled = true;
			tweenAlpha.PlayForward();
			
			TweenScale tweenscale = Sprite_CompleteStamp.gameObject.GetComponent<TweenScale>();
			tweenscale.enabled = true;
			tweenscale.PlayForward();
		}
	}

	/// <summary>
	/// Requests the basic daily claim and plays a sound; this handler does not redraw the dialog
	/// itself.
	/// </summary>
	void onclick_attendance()
	{
		GS_ATTENDANCE_SET_REQ get_attendance = new GS_ATTENDANCE_SET_REQ();
		get_attendance.type = (int)eATTENDANCE_TYPE.ATTENDANCE_TYPE_BASIC;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_ATTENDANCE_SET_REQ, get_attendance );

		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_mode_chang", true, AudioManager.ePlayType.FORCE );
	}

	/// <summary>
	/// Sends the same request with the all-check type, for the final-day slot.
	/// </summary>
	void onclick_reward()
	{
		GS_ATTENDANCE_SET_REQ get_attendance = new GS_ATTENDANCE_SET_REQ();
		get_attendance.type = (int)eATTENDANCE_TYPE.ATTENDANCE_TYPE_ALLCHECK;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_ATTENDANCE_SET_REQ, get_attendance );

		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_mode_chang", true, AudioManager.ePlayType.FORCE );
	}

	/// <summary>
	/// Turning off the BoxCollider stops the button from receiving clicks, and SetState switches
	/// its look between normal and disabled.
	/// </summary>
	void SetButtonDisable( UIButtonEx Button, bool bActive )
	{
		BoxCollider box = Button.GetComponent<BoxCollider>();
		box.enabled = bActive;
		if(bActive)
			Button.SetState(UIButtonColor.State.Normal, true);
		else
			Button.SetState(UIButtonColor.State.Disabled, true);
	}

	/// <summary>
	/// Fills the four ref strings for one day. It returns false only when the table has no row for
	/// that day; any row found gives true, even when no reward field is positive and the icon and
	/// name strings are left as passed in.
	/// </summary>
	bool GetRewardItem(int attendance_count, ref string sprite_name, ref string label_name, ref string label_num, ref string label_attendance_count)
	{
		NrAttendanceInfo attendance_info = NrTSingleton<TableAttendance>.Instance.Get(NrTSingleton<CUser>.Instance.attendance_type, attendance_count);
		if (attendance_info == null)
			return false;
		
		int max_count = NrTSingleton<TableAttendance>.Instance.GetMaxAttendanceCount(NrTSingleton<CUser>.Instance.attendance_type);
		if ( attendance_count == max_count)
		{
			string str_text = NTextManager.Instance.GetText(attendance_info.text_type, attendance_info.text_idx);
			string str_max_count = string.Empty;
			// The final-day text gets the number of days still to go: with a maximum of 28 and 12
			// claimed, ac is 13 and the param becomes 15.
			int ac = NrTSingleton<CUser>.Instance.attendance_reward_count+1;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_max_count, str_text, "param", (max_count - ac).ToString());
			label_attendance_count = str_max_count;
		}
		else
		{
			label_attendance_count = NTextManager.Instance.GetText(attendance_info.text_type, attendance_info.text_idx);
		}

		// Reward kinds are checked in this fixed order and the first positive one sets the icon
		// and texts, so a row with both cash and gold shows only the cash.
		if (attendance_info.reward_cash > 0)
		{
			sprite_name = "Icon_Jade";
			label_name = NTextManager.Instance.GetText("system", 91);
			label_num = string.Format("{0:N0}", attendance_info.reward_cash) + NTextManager.Instance.GetText(attendance_info.text_reward_type, attendance_info.text_reward_id);
			return true;
		}
		
		if (attendance_info.reward_gold > 0)
		{
			sprite_name = "Icon_Rice";
			label_name = NTextManager.Instance.GetText("system", 66);
			label_num = string.Format("{0:N0}",attendance_info.reward_gold) + NTextManager.Instance.GetText(attendance_info.text_reward_type, attendance_info.text_reward_id);
			return true;
		}

		if (attendance_info.reward_item_kind > 0)
		{
			// The item's image and name come from the item table, and the count is the row's
			// reward_item_num.
			NrItemInfo item_info = NrTSingleton<TableItem>.Instance.Get(attendance_info.reward_item_kind);
			sprite_name = item_info.ITEM_IMAGE;
			label_name = NTextManager.Instance.GetText( item_info.ITEM_NAME_Type, item_info.ITEM_NAME_Idx);
			label_num = attendance_info.reward_item_num.ToString() + NTextManager.Instance.GetText(attendance_info.text_reward_type, attendance_info.text_reward_id);
			return true;
		}

		if (attendance_info.reward_exploit > 0)
		{
			sprite_name = "Icon_Score_PVP";
			label_name = NTextManager.Instance.GetText("system", 489);
			label_num = string.Format("{0:N0}", attendance_info.reward_exploit) + NTextManager.Instance.GetText(attendance_info.text_reward_type, attendance_info.text_reward_id);
			return true;
		}

		if (attendance_info.reward_subtract_time > 0)
		{
			sprite_name = "Icon_TimeSubtract";
			label_name = NTextManager.Instance.GetText("Interface", 1609);
			// Time-based rewards show a short duration string instead of a count followed by the
			// unit text.
			label_num = PublicMethod.BattleConvertTimeShortString(attendance_info.reward_subtract_time, true);
			return true;
		}

		if (attendance_info.reward_term_worker > 0)
		{
			sprite_name = "Icon_Worker";
			label_name = NTextManager.Instance.GetText("Interface", 2790);
			label_num = PublicMethod.BattleConvertTimeShortString(attendance_info.reward_term_worker, true);
			return true;
		}

		if (attendance_info.reward_boost_kind > 0)
		{
			NrExploitBoostInfo exploit_boost_info = NrTSingleton<TableExploitBoost>.Instance.Get(attendance_info.reward_boost_kind);
			// When the boost table has no entry, the strings stay unchanged, yet the method still
			// returns true.
			if (exploit_boost_info != null)
			{
				string str_clear_num = string.Empty;
				// Right-type boosts show daycount and win-type boosts show wincount; any other
				// type leaves the count empty.
				if (exploit_boost_info.boosttype == (int)NrCharExploitBoost.boost_type.right)
					str_clear_num = string.Format("{0}", exploit_boost_info.daycount);
				else if (exploit_boost_info.boosttype == (int)NrCharExploitBoost.boost_type.win)
					str_clear_num = string.Format("{0}", exploit_boost_info.wincount);

				sprite_name = exploit_boost_info.spritename;
				label_name = NTextManager.Instance.GetText(exploit_boost_info.titletype, exploit_boost_info.titlekey);
				label_num = str_clear_num + NTextManager.Instance.GetText(attendance_info.text_reward_type, attendance_info.text_reward_id);
			}
			return true;
		}

		return true;
		
	}

	void onclick_next_page ()
	{
		// Increment then clamp keeps show_page at max_page; only the grid is redrawn and the
		// all-clear slot stays as it was.
		if( ++show_page > max_page ){
			show_page = max_page;
		}
		
		update_page();
	}

	void onclick_prev_page ()
	{
		// Decrement then clamp keeps show_page at min_page, and again only the grid is redrawn.
		if ( --show_page < min_page ){
			show_page = min_page;
		}
		
		update_page();	
	}
}
