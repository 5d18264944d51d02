/*
 * A dialog for changing one guild member's rank or removing them from the guild. SetGuildMember
 * stores the member, checks the box for their current rank and enables rank buttons according to
 * the viewing user's own rank. It must run before OK or Out is clicked, since both read the stored
 * member. OK takes the first checked rank and sends a rank-change request. A promotion to master
 * first goes through a confirmation box. Out asks for confirmation and then sends a discharge
 * request for the same member.
 */
using UnityEngine;

public class GuildMemberSettingDlg : UIForm
{
	UIButton					btn_close;

	UIGrid						m_grid_toggle;
	UIToggle					toggle_master;
	UIToggle					toggle_submaster;
	UIToggle					toggle_leader;
	UIToggle					toggle_member;
	UIToggle					toggle_new;

	UIButton					btn_master;
	UIButton					btn_submaster;
	UIButton					btn_leader;
	UIButton					btn_member;
	UIButton					btn_new;

	UIButton					btn_ok;

	UIButton					btn_out;

	/// <summary>
	/// The member being edited. It is set by SetGuildMember and read by every request builder and
	/// toggle handler below.
	/// </summary>
	NewGuildMember				working_guildMember;

	public override void BindUIControls()
	{
		Transform winTransform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		BindControl(winTransform, ref btn_close, "CloseButton");

		Transform memberSettingTransform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "MemberSetting");

		Transform settingGrid = NkUtil.GetChildNoRecursive(memberSettingTransform, "SettingGrid");
		m_grid_toggle = settingGrid.GetComponent<UIGrid>();
		BindControl(settingGrid, ref toggle_master, "Checkbox_Master");
		BindControl(settingGrid, ref toggle_submaster, "Checkbox_SubMaster");
		BindControl(settingGrid, ref toggle_leader, "Checkbox_Leader");
		BindControl(settingGrid, ref toggle_member, "Checkbox_Member");
		BindControl(settingGrid, ref toggle_new, "Checkbox_New");
		
		// The rank checkboxes also carry UIButton components. SetGuildMember enables or disables
		// those buttons, while the toggles hold which rank is chosen.
		btn_master = toggle_master.GetComponent<UIButton>();
		btn_submaster = toggle_submaster.GetComponent<UIButton>();
		btn_leader = toggle_leader.GetComponent<UIButton>();
		btn_member = toggle_member.GetComponent<UIButton>();
		btn_new = toggle_new.GetComponent<UIButton>();

		BindControl(memberSettingTransform, ref btn_ok, "OKButton");

		Transform outTransform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "OutSetting");
		BindControl(outTransform, ref btn_out, "OutButton");
	}
	
	public override void BindUIEvents()
	{
		BindEvent(btn_ok, OnClick_OK);
		BindEvent(btn_close, OnClick_Close);

		BindEvent(btn_out, OnClick_OUT);

		BindEvent(toggle_master, OnToggle_Master);
		BindEvent(toggle_submaster, OnToggle_SubMaster);
		BindEvent(toggle_leader, OnToggle_Leader);
		BindEvent(toggle_member, OnToggle_Member);
		BindEvent(toggle_new, OnToggle_New);
	}

	/// <summary>
	/// Maps a rank to its checkbox, with the officer rank going to the leader toggle. Any other
	/// value logs an error and yields null.
	/// </summary>
	UIToggle get_toggle_by_rank(GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK memberRank)
	{
		switch (memberRank)
		{
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER:
				return toggle_master;
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER:
				return toggle_submaster;
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER:
				return toggle_leader;
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MEMBER:
				return toggle_member;
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_NEW:
				return toggle_new;
		}
		NDebug.LogError("not defined rank : {0}", memberRank);
		return null;
	}

	public void SetGuildMember(NewGuildMember guildMember)
	{
		working_guildMember = guildMember;
		// Checking the current rank's box first makes the dialog open on the member's existing
		// rank, which OnClick_OK later compares against.
		UIToggle work_toggle = get_toggle_by_rank(guildMember.GetRank());
		work_toggle.value = true;

		// Looks up the local user's own guild record by UID. The switch below bases the selectable
		// ranks on that record's rank.
		NewGuildMember mineGuildMember = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);

		// Only master, sub-master and officer viewers have a case. For any other viewer rank, the
		// buttons keep whatever enabled state they already had.
		switch (mineGuildMember.GetRank())
		{
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER:
				{
					// A master can give the master rank only to the sub-master. If the target is
					// sub-master, the master button is enabled; if the target is a member, it is
					// disabled.
					btn_master.isEnabled = (guildMember.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER);
					btn_submaster.isEnabled = true;
					btn_leader.isEnabled = true;
					btn_member.isEnabled = true;
					btn_new.isEnabled = true;
				}
				break;
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER:
				{
					btn_master.isEnabled = false;
					btn_submaster.isEnabled = false;
					btn_leader.isEnabled = true;
					btn_member.isEnabled = true;
					btn_new.isEnabled = true;
				}
				break;
			case GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER:
				{
					btn_master.isEnabled = false;
					btn_submaster.isEnabled = false;
					btn_leader.isEnabled = false;
					btn_member.isEnabled = true;
					btn_new.isEnabled = true;
				}
				break;
		}
		// The newcomer checkbox is shown only while the target still holds that rank, so other
		// members cannot be moved back to it.
		toggle_new.gameObject.SetActive(guildMember.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_NEW);
		if (guildMember.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_NEW)
		{
			// This is true while server time has not passed join date plus the newbie limit. For
			// example, with a join date of 1000 and a limit of 500, it is true at 1400 and false
			// at 1600.
			bool exceedTime = (PublicMethod.GetServerCurTime() <= guildMember.GetJoinDate() + NrTSingleton<NewGuildManager>.Instance.GetNewbieLimitTime());
			// Within that window only the newcomer button stays enabled, overriding whatever the
			// viewer's rank allowed above.
			if (exceedTime)
			{
				btn_master.isEnabled = false;
				btn_submaster.isEnabled = false;
				btn_leader.isEnabled = false;
				btn_member.isEnabled = false;
				btn_new.isEnabled = true;
			}
		}
		// Asks the grid to lay out its children again after the newcomer checkbox's visibility has
		// changed.
		m_grid_toggle.repositionNow = true;
	}

	/// <summary>
	/// Builds the rank-change packet for the stored member and sends it, narrowing the rank to a
	/// byte for the packet field.
	/// </summary>
	void send_gs_newguild_member_change_rank_req(GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK changeRank)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ();
		req.i64PersonID_ChangeRank = working_guildMember.GetPersonID();
		req.i8NewRank = (byte)changeRank;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ, req);
	}

	void OnClick_Close()
	{
		this.Close();
	}

	void OnClick_OK()
	{
		// Stays 0 if no box is checked. The toggles are tested from the highest rank down, so the
		// first checked one wins.
		GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK changeRank = 0;

		if (toggle_master.value)
		{
			changeRank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER;
		}
		else if (toggle_submaster.value)
		{
			changeRank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER;
		}
		else if (toggle_leader.value)
		{
			changeRank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER;
		}
		else if (toggle_member.value)
		{
			changeRank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MEMBER;
		}
		else if (toggle_new.value)
		{
			changeRank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_NEW;
		}

		// Nothing is sent when the chosen rank equals the member's current rank; the dialog still
		// closes.
		bool changedRank = (changeRank != working_guildMember.GetRank());
		if (changedRank == true)
		{
			if (changeRank == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER)
			{
				string strLangTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "139");
				string strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", "151");

				// The rank reaches on_change_master_yes as a decimal string carried in the message
				// box's user data.
				string userdata = string.Format("{0}", (byte)changeRank);
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_change_master_yes, null, strLangTitle, strMessage, userdata);
				NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE1, false);
			}
			else
			{
				send_gs_newguild_member_change_rank_req(changeRank);
			}
		}
		// Closes right away, even while the master confirmation is still open. The confirmation
		// callback only needs the stored member, which stays set.
		this.Close();
	}

	void OnClick_OUT()
	{
		string strLangTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "138");
		string message = ValtaNix.NTextManager.Instance.GetText("Interface", "150");

		string strMessage = string.Empty;
		// Puts the member's character name into the "Param" slot of the text template for the
		// confirmation message.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, message, "Param", working_guildMember.GetCharName());

		// The discharge request is sent only from the confirmation callback, after the user
		// agrees.
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_dischage_member, null, strLangTitle, strMessage, null);
	}

	void on_dischage_member(string userdata)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ packet = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ();
		packet.i64DischargePersonID = working_guildMember.GetPersonID();

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ, packet);
	}

	void on_change_master_yes(string userdata)
	{
		// Reads the first comma-separated field of the user data, which holds the byte value
		// written by OnClick_OK, and casts it back to a rank.
		string[] splits = userdata.Split(",".ToCharArray());

		GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK changeRank = (GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)int.Parse(splits[0]);

		send_gs_newguild_member_change_rank_req(changeRank);
	}

	void OnToggle_Master()
	{
		if (UIToggle.current.value == false)
		{
			return;
		}
		if (working_guildMember.GetRank() != GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER)
		{
			return;
		}
	}

	void OnToggle_SubMaster()
	{
		if (UIToggle.current.value == false)
		{
			return;
		}

		// If a member who is not already sub-master is picked for sub-master while one sub-master
		// exists, a notice is shown. The box for the member's current rank is then checked again,
		// undoing the pick.
		bool isChangeRank = (working_guildMember.GetRank() != GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER);
		if (isChangeRank == true)
		{
			if (NrTSingleton<NewGuildManager>.Instance.GetMemberNumByRank(GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_SUB_MASTER) >= 1)
			{
				string message = ValtaNix.NTextManager.Instance.GetText("Notify", "182");
				GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ALIGN_1);

				UIToggle org_toggle = get_toggle_by_rank(working_guildMember.GetRank());
				org_toggle.value = true;
			}
		}
	}

	void OnToggle_Leader()
	{
		if (UIToggle.current.value == false)
		{
			return;
		}
	}

	void OnToggle_Member()
	{
		if (UIToggle.current.value == false)
		{
			return;
		}
	}

	void OnToggle_New()
	{
		if (UIToggle.current.value == false)
		{
			return;
		}
	}
}
