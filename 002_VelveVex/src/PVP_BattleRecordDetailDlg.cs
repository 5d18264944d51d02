/*
 * Fills a PVP battle record detail dialog with the map name, size and image, the battle length,
 * and one row per player showing team or guild, win or loss, name, kill count, chosen general
 * sprite with nation text, and portrait. BindUIControls binds the fixed controls and builds a row
 * helper for each member child it finds under Grid_List. Set_PVP_BATTLE_RECORD_INFO fills only the
 * rows in that helper list, so it needs binding to have run first, and it stores the record that
 * the replay button later reads. Portraits come back through callbacks given to PortraitManager
 * and are matched to a row by user ID.
 */
using System.Collections.Generic;
using System.Collections;
using ValtaNix;
using System;
using UnityEngine;
using PROTOCOL.COMMON;
using Teldetec.Framework.Stage;
using BaseTable;

public class PVP_BattleRecordDetailDlg : UIForm
{
	/// <summary>
	/// Holds the bound controls of one player row, with a setter for each field of a record; UserID
	/// is kept so that portrait callbacks can find the row again.
	/// </summary>
	private class PVP_BattlRecord_UserInfo_UI
	{
		public Transform Trans_Root;

		public Transform Trans_Win;
		public Transform Trans_Lose;
		public UILabel Label_Team;
		public UILabel Label_UserName;
		public UILabel Label_KillCount;
		public UILabel Label_Nation;
		public UISprite Sprite_SelectGeneral;

		public UISprite Sprite_Face;
		public UITexture Texture_Face;

		public long UserID;

		/// <summary>
		/// Exactly one of the victory and defeat markers is left active.
		/// </summary>
		public void Set_Win_UI(bool a_bIsWin)
		{
			Trans_Win.gameObject.SetActive(a_bIsWin);
			Trans_Lose.gameObject.SetActive(!a_bIsWin);
		}

		public void Set_User_Name(char[] a_cNickName)
		{
			// A nickname that converts to null or an empty string is shown as "NPC".
			string _user_name = TKString.NEWString(a_cNickName);
			if (string.IsNullOrEmpty(_user_name) == true)
				_user_name = "NPC";

			Label_UserName.text = _user_name;
		}

		public void Set_KillCount(int a_nKillCount)
		{
			Label_KillCount.text = string.Format("{0}", a_nKillCount);
		}

		/// <summary>
		/// With no table entry for the general kind, a generic sprite name built from "generalAll"
		/// and a fixed PvP text are used; otherwise the unit code is lower-cased into the name,
		/// e.g. unit code "ABC" gives "Pot_abc_attackMain".
		/// </summary>
		public void Set_General_And_Nation(int a_nSelectGeneral)
		{
			string sprite_name = string.Empty;
			string str_nation = string.Empty;

			NrPvPMakeUnitInfo unit_info = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(a_nSelectGeneral, GameDef.eBattleType.PVP);
			if (unit_info == null)
			{
				sprite_name = string.Format("Pot_{0}_attackMain", "generalAll");
				str_nation = NTextManager.Instance.GetText("PvP", 326);
			}
			else
			{
				sprite_name = string.Format("Pot_{0}_attackMain", unit_info.unitCode.ToLower());
				str_nation = NTextManager.Instance.GetText("PvP", unit_info.text_nation, string.Empty);
			}

			Sprite_SelectGeneral.spriteName = sprite_name;
			Label_Nation.text = str_nation;
		}

		public void Set_Team(int a_nTeamID)
		{
			string str_team = NTextManager.Instance.GetText("interface", 691);	// COM_INTERFACE_0691
			// The team number comes first, e.g. team 2 gives "2 " followed by the interface text.
			Label_Team.text = string.Format("{0} {1}", a_nTeamID, str_team);
		}

		/// <summary>
		/// Writes into the same Label_Team that Set_Team uses. A user ID of zero or less clears the
		/// label to an empty string, and a positive ID with an empty guild name shows an interface
		/// text instead.
		/// </summary>
		public void Set_GuildName(long a_nUserID, char[] a_cGuildName)
		{
			string str_guild = string.Empty;
			if (a_nUserID > 0)
			{
				str_guild = TKString.NEWString(a_cGuildName);
				if (string.IsNullOrEmpty(str_guild) == true)
				{
					
					string str_none_voominsa = NTextManager.Instance.GetText("interface", 602);	// COM_INTERFACE_0602
					str_guild = str_none_voominsa;
				}
			}

			Label_Team.text = str_guild;
		}

		public void Set_UserID(long a_nUID)
		{
			UserID = a_nUID;
		}
	}

	private UILabel Label_MapName;
	private UILabel Label_BattleTime;
	private UILabel Label_MapSize;
	private UISprite Sprite_Map;
	private UILabel Label_ReplayCode;
	private UILabel Label_BattleNum;
	private UIButtonEx Btn_Close;
	private UIButtonEx Btn_Replay;
	private UILabel Label_Replay;
	private UIButtonEx Btn_Share;
	private UILabel Label_Share;

	private UIScrollView ScrollView_BattleRecord_Detail_PVP;
	/// <summary>
	/// One entry per member row found in the prefab, in order Member01 to Member05; entry i is
	/// filled from UserInfo[i] of the record.
	/// </summary>
	private List<PVP_BattlRecord_UserInfo_UI> list_UserInfos = new List<PVP_BattlRecord_UserInfo_UI>();


	/// <summary>
	/// Replaced by Set_PVP_BATTLE_RECORD_INFO and read by OnClick_Replay for the attack date and
	/// plunder ID.
	/// </summary>
	private PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO m_CurBattleRecordInfo = new PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO();
	
	public override void BindUIControls()
	{
		// The Grid_List settings for this prefab are unloaded and loaded again before any control
		// is bound.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("PVP_BattleRecord_Detail_New", "Grid_List");
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_BattleRecord_Detail_New", "Grid_List");
		BindControl<UILabel>(UIObject.transform, ref Label_ReplayCode, "Label_ReplayCode", UIForm.eBC_Option.Essential);
		// The replay code label is hidden as soon as it is bound.
		Label_ReplayCode.transform.gameObject.SetActive(false);

		Transform Win_Transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButtonEx>(Win_Transform, ref Btn_Close, "CloseButton", eBC_Option.Essential);

		BindControl<UIButtonEx>(UIObject.transform, ref Btn_Replay, "Btn_Replay", UIForm.eBC_Option.Essential);
		
		BindControl<UIButtonEx>(UIObject.transform, ref Btn_Share, "Btn_Share", UIForm.eBC_Option.Essential);


		Transform MapInfo_Transform = NkUtil.GetChildNoRecursive(UIObject.transform, "MapInfo");
		BindControl<UILabel>(MapInfo_Transform, ref Label_MapName, "Label_MapName", UIForm.eBC_Option.Essential);
		BindControl<UILabel>(MapInfo_Transform, ref Label_BattleTime, "Label_BattleTime", UIForm.eBC_Option.Essential);
		BindControl<UILabel>(MapInfo_Transform, ref Label_MapSize, "Label_MapSize", UIForm.eBC_Option.Essential);

		BindControl<UISprite>(MapInfo_Transform, ref Sprite_Map, "Sprite_Map", UIForm.eBC_Option.Essential);


		Transform TeamInfo_Transform = NkUtil.GetChildNoRecursive(UIObject.transform, "TeamInfo");


		Transform ScrollView_Transform = NkUtil.GetChildNoRecursive(TeamInfo_Transform, "Grid_List");
		SetCtrl_User_Info(ScrollView_Transform);

		// Share is put in its disabled state and its collider is turned off so it takes no clicks;
		// its label is drawn grey below.
		Btn_Share.SetState(UIButtonColor.State.Disabled, true);

		BoxCollider ShareCollider = Btn_Share.GetComponent<BoxCollider>();
		ShareCollider.enabled = false;

		BindControl<UILabel>(Btn_Replay.gameObject.transform, ref Label_Replay, "Label", UIForm.eBC_Option.Essential);
		BindControl<UILabel>(Btn_Share.gameObject.transform, ref Label_Share, "Label", UIForm.eBC_Option.Essential);
		Label_Share.color = new Color(114f / 255f, 114f / 255f, 114f / 255f);

	}

	/// <summary>
	/// Looks for children named PVP_BattleRecord_Member01 to PVP_BattleRecord_Member05 (D2 pads,
	/// e.g. 3 gives "03"); a missing child is skipped, so the list can hold fewer than five rows.
	/// </summary>
	public void SetCtrl_User_Info(Transform Trans_Root)
	{
		for (int i = 1; i <= 5; ++i)
		{
			string str_userinfo = string.Format("PVP_BattleRecord_Member{0:D2}", i);
			Transform Trans_User = NkUtil.GetChildNoRecursive(Trans_Root, str_userinfo);
			if (null == Trans_User)
			{
				continue;
			}

			PVP_BattlRecord_UserInfo_UI BattlRecord_UserInfo = new PVP_BattlRecord_UserInfo_UI();
			BattlRecord_UserInfo.Trans_Root = Trans_User;

			Transform Trans_Team = NkUtil.GetChildNoRecursive(Trans_User, "Team");
			BindControl<UILabel>(Trans_Team, ref BattlRecord_UserInfo.Label_Team, "Label_Team_Num", UIForm.eBC_Option.Essential);
			BindControl<UILabel>(Trans_Team, ref BattlRecord_UserInfo.Label_UserName, "Label_Name", UIForm.eBC_Option.Essential);

			Transform Trans_Result = NkUtil.GetChildNoRecursive(Trans_User, "Result");
			BattlRecord_UserInfo.Trans_Win = NkUtil.GetChildNoRecursive(Trans_Result, "Sprite_Victory");
			BattlRecord_UserInfo.Trans_Lose = NkUtil.GetChildNoRecursive(Trans_Result, "Sprite_Defeat");

			Transform Trans_KillCount = NkUtil.GetChildNoRecursive(Trans_User, "KillCount");
			BindControl<UILabel>(Trans_KillCount, ref BattlRecord_UserInfo.Label_KillCount, "Label_KillCount", UIForm.eBC_Option.Essential);

			Transform Trans_Nation = NkUtil.GetChildNoRecursive(Trans_User, "Sprite_Nation");
			BindControl<UISprite>(Trans_Nation, ref BattlRecord_UserInfo.Sprite_SelectGeneral, "Sprite_Selected", UIForm.eBC_Option.Essential);
			BindControl<UILabel>(BattlRecord_UserInfo.Sprite_SelectGeneral.transform, ref BattlRecord_UserInfo.Label_Nation, "Label_Nation", UIForm.eBC_Option.Essential);


			BindControl<UISprite>(Trans_User, ref BattlRecord_UserInfo.Sprite_Face, "Sprite_Face", UIForm.eBC_Option.Essential);
			// A UITexture on the face sprite's object is reused or added, and it is given the
			// sprite's pivot, depth and size so that a downloaded portrait takes the sprite's
			// place on screen.
			if (null != BattlRecord_UserInfo.Sprite_Face)
			{
				BattlRecord_UserInfo.Texture_Face = BattlRecord_UserInfo.Sprite_Face.gameObject.GetComponent<UITexture>();
				if (null == BattlRecord_UserInfo.Texture_Face)
				{
					BattlRecord_UserInfo.Texture_Face = BattlRecord_UserInfo.Sprite_Face.gameObject.AddComponent<UITexture>();
				}
				BattlRecord_UserInfo.Texture_Face.pivot = BattlRecord_UserInfo.Sprite_Face.pivot;
				BattlRecord_UserInfo.Texture_Face.depth = BattlRecord_UserInfo.Sprite_Face.depth;
				BattlRecord_UserInfo.Texture_Face.SetDimensions(BattlRecord_UserInfo.Sprite_Face.width, BattlRecord_UserInfo.Sprite_Face.height);
			}



			list_UserInfos.Add(BattlRecord_UserInfo);
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Close, new EventDelegate.Callback(OnClick_Close));
		BindEvent(Btn_Replay, new EventDelegate.Callback(OnClick_Replay));
		BindEvent(Btn_Share, new EventDelegate.Callback(OnClick_Share));

	}

	public override void Open()
	{
		base.Open();
	}

	void OnClick_Close()
	{
		Close();
	}

	/// <summary>
	/// Before building the replay stage, the record's attack date is compared as an integer with
	/// the first part of the main framework's simulatordata split on '_'.
	/// </summary>
	void OnClick_Replay()
	{
		String attackDate = TKString.NEWString(m_CurBattleRecordInfo.AttackDate);
		GameObject MainFramObject = GameObject.Find("@MainFrameWork");
		MainFramework _MainFramework = MainFramObject.GetComponent<MainFramework>();
		if (_MainFramework != null)
		{
			String[] simulteStamp = _MainFramework.simulatordata.Split('_');
			// An empty first part is treated as the stamp "0_0".
			if (simulteStamp[0] == string.Empty)
			{
				simulteStamp = new String[] { "0", "0" };
			}
			// Only an attack date at or before the stamp's date is checked further; a later date
			// goes straight on to the replay.
			if (Convert.ToInt32(attackDate) <= Convert.ToInt32(simulteStamp[0]))
			{
				if (Convert.ToInt32(attackDate) == Convert.ToInt32(simulteStamp[0]))
				{//당일이면
					// Hour and minute are joined with zero padding, e.g. 9:05 gives "0905", so
					// this comparison follows clock order.
					String attackTime = string.Format("{0:D2}{1:D2}", DateTime.Now.Hour, DateTime.Now.Minute);
					// On the same day, the replay is refused while the current time is at or
					// before the stamp's second part, e.g. a second part of 1200 at 11:30 gives
					// 1130 ≤ 1200 and shows system text 294.
					if (Convert.ToInt32(attackTime) <= Convert.ToInt32(simulteStamp[1]))
					{
						GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 294), GameDef.eSYSTEM_MESSAGE_TYPE.GAME_ERROR_MSG, 0);
						return;
					}
				}
				else
				{//하루에 하나만 본다.
					// An attack date before the stamp's date is always refused with the same
					// message.
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 294), GameDef.eSYSTEM_MESSAGE_TYPE.GAME_ERROR_MSG, 0);
					return;
				}
			}
		}


		NDebug.Log("ReplayRequest : PlunderID {0}, date {1}", m_CurBattleRecordInfo.PlunderID, attackDate);
		// The replay URL is built from the attack date and plunder ID, the whole stored record is
		// handed to the stage, and the stage is reserved as the next one to move to.
		PVP_SimReplayStage stage = new PVP_SimReplayStage(GlobalFunc.GetReplayURL(false, attackDate, m_CurBattleRecordInfo.PlunderID));
		stage.set_plunder_result_info(m_CurBattleRecordInfo);
		StageSystem.ReserveMoveStage(stage);
	}

	void OnClick_Share()
	{
	}

	public void Set_MapData(int a_nGroundMapKind)
	{
		NrPvpMapInfo MapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(a_nGroundMapKind);
		// With no map table entry, an error is logged and the map labels and sprite keep whatever
		// they showed before.
		if (null == MapInfo)
		{
			NDebug.LogError("NrPvpMapInfo is null");
			return;
		}

		Label_MapName.text = NTextManager.Instance.GetText(MapInfo.title_type, MapInfo.title_idx);
		Label_MapSize.text = NTextManager.Instance.GetText(MapInfo.size_type, MapInfo.size_idx);
		Sprite_Map.spriteName = MapInfo.image;
	}

	public void Set_BattleTime(int a_nEndElapseTime)
	{
		Label_BattleTime.text = PublicMethod.ConvertTimeShortString((int)a_nEndElapseTime, true);
	}

	/// <summary>
	/// The record is stored first so that the replay button uses it, then the map and time are set
	/// and each row is filled from the user at the same index.
	/// </summary>
	public void Set_PVP_BATTLE_RECORD_INFO(PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO BattleRecord_data, GameDef.E_PVP_BattleType a_nPVP_BattleType)
	{
		m_CurBattleRecordInfo = BattleRecord_data;

		Set_MapData(BattleRecord_data.GroundMapKind);
		Set_BattleTime((int)BattleRecord_data.EndTimeElapse);
		for (int i = 0; i < list_UserInfos.Count; i++)
		{
			// Rows beyond the record's user count are hidden, e.g. three users with five rows
			// hides the rows at indices 3 and 4.
			if (i >= BattleRecord_data.UserInfo.Length)
			{
				list_UserInfos[i].Trans_Root.gameObject.SetActive(false);
				continue;
			}

			PVP_BattlRecord_UserInfo_UI BattlRecord_UserInfo = list_UserInfos[i];
			PROTOCOL.COMMON.PVP_BATTLE_RECORD_USER_INFO user_info = BattleRecord_data.UserInfo[i];

			BattlRecord_UserInfo.Set_UserID(user_info.UserID);

			// KILL shows the team number and GUILD the guild name, both in the team label; any
			// other type leaves that label unchanged.
			if (a_nPVP_BattleType == GameDef.E_PVP_BattleType.KILL)
			{
				BattlRecord_UserInfo.Set_Team(user_info.TeamID);
			}
			else if (a_nPVP_BattleType == GameDef.E_PVP_BattleType.GUILD)
			{
				BattlRecord_UserInfo.Set_GuildName(user_info.UserID, user_info.szGuildName);
			}


			// A player wins when their team ID equals the record's WinTeamID.
			bool bIsWin = (BattleRecord_data.WinTeamID == user_info.TeamID) ? true : false;
			BattlRecord_UserInfo.Set_Win_UI(bIsWin);

			BattlRecord_UserInfo.Set_User_Name(user_info.NickName);
			BattlRecord_UserInfo.Set_KillCount(user_info.KillCount);
			BattlRecord_UserInfo.Set_General_And_Nation(user_info.SelectGeneralKind);


			// Portraits are requested only outside the editor, with the download and update
			// methods below passed as callbacks.
			if (TsPlatform.IsEditor == false)
			{
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(user_info.UserID, DownloadUserPortrait, UpdateUserPortrait);
			}
		}
	}


	#region 인게임 유저 초상화 그리기
	/// <summary>
	/// Runs as a coroutine that ends after one pass: the user ID is read back from the request URL,
	/// the texture is null on error, the row is updated, and only a successful texture is cached in
	/// PortraitManager.
	/// </summary>
	private IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateUserPortrait(userID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		yield break;
	}

	private void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		// The cast to UnityEngine.Object uses Unity's null check, so this also returns once the
		// component has been destroyed; an inactive UI is skipped too.
		if (null == (UnityEngine.Object)this)
		{
			return;
		}
		if (!UIObject.activeInHierarchy)
		{
			return;
		}

		PVP_BattlRecord_UserInfo_UI a_userInfo = null;
		// If no row matches, a_userInfo stays null and no row's face is updated.
		for (int i = 0; i < list_UserInfos.Count; ++i)
		{
			if (null != list_UserInfos[i])
			{
				if (userID == list_UserInfos[i].UserID)
				{
					a_userInfo = list_UserInfos[i];
					break;
				}
			}
		}

		if (null == a_userInfo)
		{
			return;
		}

		UITexture uiTex	= null;
		UISprite uiSpr = null;

		bool hasPortrait = true;

		uiTex = a_userInfo.Texture_Face;
		uiSpr = a_userInfo.Sprite_Face;

		// With hasPortrait fixed at true, the texture shows only when there is no error and the
		// face sprite only when there is one; the texture is assigned only for a positive user ID
		// and a non-null texture.
		uiTex.enabled = !error;
		uiSpr.enabled = hasPortrait == error;

		if (true == error)
		{
			return;
		}
		if (userID <= 0L)
		{
			return;
		}
		if (null == texture)
		{
			return;
		}

		uiTex.mainTexture = texture;
	}
	#endregion
}
