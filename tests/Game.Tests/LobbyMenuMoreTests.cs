using System.Collections.Generic;
using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;
using static LobbyMenuTests;
using Rank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK;

/// <summary>More of the lobby's menus, each from its button, with the server's replies.</summary>
[Collection("Game")]
public class LobbyMenuMoreTests
{
	/// <summary>The faults the game logs (what its handlers throw) while the action runs.</summary>
	internal static List<string> Faults(System.Action action)
	{
		return Logged((text, type) => type != LogType.Log && type != LogType.Warning && text.Contains("Exception:"), action);
	}

	/// <summary>The errors and exceptions the game logs while the action runs.</summary>
	internal static List<string> Errors(System.Action action)
	{
		return Logged((text, type) => type == LogType.Error || type == LogType.Exception, action);
	}

	static List<string> Logged(System.Func<string, LogType, bool> which, System.Action action)
	{
		List<string> logged = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (which(text, type)) logged.Add(text); });
		try
		{
			action();
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
		return logged;
	}

	[Fact]
	public void AMemberSeesAnotherLeaveThenLeavesTheGuildFromHisOwnPage()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		NewGuildManager guild = NrTSingleton<NewGuildManager>.Instance;

		// The player's guild as the server sends it: Ann its master, the player and Bob members;
		// the lobby's guild object opens its info, whose members' tab lists the three.
		GuildDlg dlg = OpenOwnGuild(server, 3, 0, Member(me + 1, "Ann", Rank.NGMR_MASTER), Member(me, "Me", Rank.NGMR_MEMBER), Member(me + 2, "Bob", Rank.NGMR_MEMBER));
		Transform grid = MembersTab(server, dlg, me + 1, me, me + 2);

		// Bob leaves: the server's word takes him off the guild's members.
		server.Reply(() => guild.GetMemberInfoFromPersonID(me + 2) == null,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_ACK, new GS_NEWGUILD_MEMBER_LEAVE_ACK { i64PersonID = me + 2, strCharName = Name("Bob") }));
		Assert.Equal(2, guild.GetMemberCount());
		Assert.DoesNotContain(grid.GetComponentsInChildren<UILabel>(true), l => l.text == "Bob" && l.gameObject.activeInHierarchy);

		// The player's own page: its out button, confirmed, asks to leave; the answer leaves the
		// player guildless and closes the guild's windows.
		Transform mine = grid.GetComponentsInChildren<UILabel>(true).First(l => l.text == "Me").transform.parent;
		Click(mine.Find("Button_News").GetComponent<UIButtonEx>());
		GuildMemberNewsDlg news = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>("Guild_MemberNews2");
		Click(Button<UIButton>(news, "BasicInfo/BtnGrid/btn_out"));
		ConfirmMessage();
		server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ);
		server.Reply(() => guild.GetGuildID() == 0,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_ACK, new GS_NEWGUILD_MEMBER_LEAVE_ACK { i64PersonID = me, strCharName = Name("Me") }));
		Assert.Equal(0, guild.GetMemberCount());
		Assert.False(dlg.Visible);
		Assert.False(news.Visible);
	}

	[Fact]
	public void ThePlayersOwnRowInTheSiegeRankingOpensHisGradesInfo()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		CUser user = NrTSingleton<CUser>.Instance;

		// The lobby's ranking, its siege ranking: the server's list holds the player second.
		PressLobbyButton("Button_Ranking");
		Click(UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>("Ranking_Total").transform.Find("Center/ContentsGrid/Castle").GetComponent<UIButtonEx>());
		RankingDlg ranking = UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New");
		server.Expect(ePACKET_ID.GS_PLUNDER_RANKING_GET_REQ);
		const string Mine = "DragPanel_Common/CommonGrid/Ranking_List_One_New02/MyInfo";
		server.Reply(() => ranking.transform.Find(Mine).gameObject.activeInHierarchy,
			GameHarness.Packet(ePACKET_ID.GS_PLUNDER_RANKING_GET_ACK, new GS_PLUNDER_RANKING_GET_ACK { i32TotalCnt = 2 },
				new PLUNDER_RANGKING_INFO { i64UserID = user.UID + 1, szNickName = Name("Hwarang"), i32Score = 980 },
				new PLUNDER_RANGKING_INFO { i64UserID = user.UID, szNickName = Name(user.CharName), i32Score = 500 }));

		// Its battlefield button: the player's grade, its rice bonus and the next grade's score,
		// from the grades' rows.
		Assert.Empty(Faults(() => Click(ranking.transform.Find(Mine + "/Button_BattleFieldInfo").GetComponent<UIButtonEx>())));
		Assert.True(UIFormManager.Instance.FindUIForm<Siege_RankinfoDlg>(Siege_RankinfoDlg.FORM_NAME)?.Visible);
	}

	/// <summary>
	/// The server's ranked match of the player (team 0) and a rival (team 1) on map 1, at the high
	/// latency (a key frame every 3 simulator frames): its players, its start on this server, and
	/// the battle's users, until the battle runs; its first key frames then.
	/// </summary>
	static Simulator.Simulator RankedBattle(GameHarness.GameServer server, long rival)
	{
		long[] uids = { NrTSingleton<CUser>.Instance.UID, rival };
		GS_PVP_MATCHBATTLE_USERINFO_NFY match = new GS_PVP_MATCHBATTLE_USERINFO_NFY { byBattleType = 1, i32RoomID = 9, i32GroundMapKind = 1 };
		GS_PVP_USERS_BATTLEINFO_NFY start = new GS_PVP_USERS_BATTLEINFO_NFY { GroundMapKind = 1, PvpMapKind = 1, i32RandSeed = 7, i32RoomId = 9, i8LatencyType = (sbyte)PVP_PingManager.E_LATENCY_TYPE.E_HIGH };
		for (int i = 0; i < 2; ++i)
		{
			foreach (PVP_USER_INFO user in new[] { match.SlotInfo[i], start.UserInfos[i] })
			{
				user.UID = uids[i];
				user.NickName = Name(i == 0 ? NrTSingleton<CUser>.Instance.CharName : "Rival");
				user.IsSlotInPlayer = true;
				user.Team = (byte)i;
				user.MapPosIndex = i;
				foreach (Simulator.PVP_REINFORCEMENT_INFO info in user.Reinforcmentinfo)
					info.Kind = -1;
			}
		}
		Simulator.Simulator sim = BattleJobsTests.Battle(server,
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_MATCHBATTLE_USERINFO_NFY, match),
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_BATTLESTART_NFY, new GS_PVP_BATTLESTART_NFY { i32RoomID = 9, i64ChiedUID = uids[0], byBattleType = 1 }),
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, start));
		Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_STANDBY_REQ).GetPacket<GS_PVP_STANDBY_REQ>().i32RoomID);
		// The battle scene's latency overlay, which the frame handler feeds (the repository holds
		// no scenes).
		new GameObject("LatencyCounter").AddComponent<LatencyCounter>();
		foreach (int key in new int[] { 0, 3 })
		{
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = key, i64UIDs = new long[] { uids[0], rival, 0, 0 } }));
			server.Expect(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY);
		}
		return sim;
	}

	[Fact]
	public void InARankedBattleTheServersRivalInfoOpensItsCommendWhichGoesOut()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long rival = NrTSingleton<CUser>.Instance.UID + 1;
		try
		{
			RankedBattle(server, rival);

			// The server's word of the rival opens his info on its commend tab.
			byte[] info = GameHarness.Packet(ePACKET_ID.GS_PVP_TARGET_USERINFO_GET_ACK, new GS_PVP_TARGET_USERINFO_GET_ACK { i64TargetUID = rival, i32TargetGrade = 1, i32TargetRankTotalCnt = 12, i32TargetRankWinCnt = 7, szTargetNickName = Name("Rival") });
			server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_TargetUserInfoDlg>("PVP_UserInfo2")?.Visible == true, info);
			PVP_TargetUserInfoDlg dlg = UIFormManager.Instance.FindUIForm<PVP_TargetUserInfoDlg>("PVP_UserInfo2");
			Assert.True(dlg.transform.Find("Praise").gameObject.activeSelf);
			Assert.Equal("Rival", Button<UILabel>(dlg, "UserInfo/UserInfoContents/Label_UserName").text);
			Assert.Equal("7", Button<UILabel>(dlg, "UserInfo/Ranking_Record/Label_RankingWinCountNum").text);

			// The best tactician picked, the commend names the rival; the server's answer marks him
			// commended and closes the info.
			Click(Button<UIButton>(dlg, "Praise/PraiseGrid/Checkbox_Strategist"));
			Click(Button<UIButtonEx>(dlg, "Praise/Btn_Praise"));
			GS_PVP_TARGET_RECOMMAND_SET_REQ req = server.Expect(ePACKET_ID.GS_PVP_TARGET_RECOMMAND_SET_REQ).GetPacket<GS_PVP_TARGET_RECOMMAND_SET_REQ>();
			Assert.Equal((rival, (byte)2), (req.i64TargetUID, req.byRecommandType));
			server.Reply(() => !dlg.Visible, GameHarness.Packet(ePACKET_ID.GS_PVP_TARGET_RECOMMAND_SET_NFY, new GS_PVP_TARGET_RECOMMAND_SET_NFY { i64TargetUID = rival }));
			// His info again: he is commended, the commend is off.
			server.Reply(() => dlg.Visible, info);
			Assert.False(Button<UIButtonEx>(dlg, "Praise/Btn_Praise").isEnabled);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void AGmsBattleCommandDefeatsTheSecondTeamWhenTheServerHandsItBack()
	{
		using GameHarness.GameServer server = GameHarness.Lobby(100);
		long me = NrTSingleton<CUser>.Instance.UID, rival = me + 1;
		try
		{
			Simulator.Simulator sim = RankedBattle(server, rival);

			// In battle the GM button opens the battle's command list; its second team's defeat
			// goes to the server for the room.
			Click(Button<UIButton>(UIFormManager.Instance.FindUIForm<GMButtonDlg>("GMButton"), "Button_GM"));
			PvPGMListDlg list = UIFormManager.Instance.FindUIForm<PvPGMListDlg>("GMList_attack_debug");
			Click(Button<UIButton>(list, "Grid2/Btn16/Checkbox_ON"));
			GS_PVP_GM_COMMAND_REQ req = server.Expect(ePACKET_ID.GS_PVP_GM_COMMAND_REQ).GetPacket<GS_PVP_GM_COMMAND_REQ>();
			Assert.Equal((9, 1L), (req.i32RoomID, req.CommandIDX));
			Assert.False(list.Visible);

			// The server puts it in its next key frame: the rival's team falls, the player wins.
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = 1, i32SrvFrame = 6, i64UIDs = new long[] { me, rival, 0, 0 } },
				new SYNC_HEADER_INFO { i32HeaderID = (int)ePACKET_ID.GS_PVP_GM_COMMAND_NFY }, new GS_PVP_GM_COMMAND_NFY { CommandIDX = 1, i32SrvFrame = 7 }));
			GameHarness.RunFrames(60, () => sim.battleRoom.IsEndGame);
			Assert.True(sim.battleRoom.IsEndGame);
			Assert.Equal(sim.battleRoom.GetPlayer(me).teamID, sim.battleRoom.winTeam);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void ACustomMapsAchievementIsClaimedFromTheAchievementsCustomTab()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		UsemapAchieveManager records = NrTSingleton<UsemapAchieveManager>.Instance;

		// The server's custom-map records at login: custom map 1 won three times, where three
		// wins earn its first reward.
		server.Reply(() => records.Is_Complete_Achieve(1, 0),
			GameHarness.Packet(ePACKET_ID.GS_PVP_USEMAP_ACHIEVELIST_GET_NFY, new GS_PVP_USEMAP_ACHIEVELIST_GET_NFY { i32TotalCount = 1 },
				new PVP_USEMAP_ACHIEVE_INFO { i32UsemapKind = 1, i32UsemapValueIdx = 0, i32UsemapValue = 3 }));
		if (GameObject.Find("UIEventAchievement") == null)
			new GameObject("UIEventAchievement").AddComponent<UIEventAchievement>();
		SceneObjects("UIEventCommon");

		// The lobby's achievement button, its custom maps' tab: the reward to take.
		PressLobbyButton("Button_Achievement");
		PvPAchievementDlg dlg = UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("questachievement_new3");
		Click(Button<UIToggle>(dlg, "Checkbox_Custom"));
		UIButtonEx reward = Child(dlg.transform, "Custom").Find("RewardGet_Button").GetComponent<UIButtonEx>();
		Assert.True(reward.isEnabled);
		// Its other two rewards, at five and ten wins, are not reached yet.
		System.Func<int> claimable = () => dlg.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Custom" && t.Find("RewardGet_Button").GetComponent<UIButtonEx>().isEnabled);
		Assert.Equal(1, claimable());

		// The claim names the custom map's battle and reward; the answer gives the gems.
		Click(reward);
		GS_PVP_MAP_ACHIEVE_COMPLETE_REQ req = server.Expect(ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ).GetPacket<GS_PVP_MAP_ACHIEVE_COMPLETE_REQ>();
		Assert.Equal((1, (byte)4, (byte)0, 3), (req.i32UsemapKind, req.byBattleType, req.byRewardType, req.i32CurrValue));
		server.Reply(() => !reward.isEnabled,
			GameHarness.Packet(ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK, new GS_PVP_MAP_ACHIEVE_COMPLETE_ACK { i32Cash = 10, byBattleType = 4, byIsComplete = 1, i32UsemapKind = 1, i32UIIndex = req.i32UIIndex }));
		Assert.True(records.Is_Complete_Reward(1, 0));
		Assert.Equal(10, NrTSingleton<CUser>.Instance.Cash);
		Assert.Equal(0, claimable());
	}

	[Fact]
	public void TheTerritorysMissionTextOpensTheGuideWhoseRewardButtonClaimsIt()
	{
		// The territory, where the server's main mission 1 (three sieges) is reached.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_MISSION_INFO_UPDATE_NFY, new GS_SIEGE_MISSION_INFO_UPDATE_NFY { IsEnable = true, Kind = 1, i32Value = 3 }));
		// The territory scene's click target of the guide's buttons (the repository holds no scenes).
		if (GameObject.Find("UIEventGuide") == null)
			new GameObject("UIEventGuide").AddComponent<UIEventGuide>();

		// The HUD's mission text opens the guide on the mission, with its reward to take.
		MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		Click(Child(hud.transform, "MainMission").Find("Button_Text/Label_MissionTextBg").GetComponent<UIButtonEx>());
		NpcGuideDlg guide = UIFormManager.Instance.FindUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
		Assert.True(guide.Visible);
		UIButtonEx reward = Button<UIButtonEx>(guide, "Button_RewardGet");
		Assert.True(reward.gameObject.activeSelf);

		// Its reward button claims mission 1 and the guide closes.
		Click(reward);
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_REQ).GetPacket<GS_SIEGE_MISSION_COMPLETE_REQ>().Kind);
		Assert.False(guide.Visible);
	}

	[Fact]
	public void AfterTheFirstSiegeQuestTheTerritoryAsksForAReviewOnceAndTellsTheServer()
	{
		// The territory, where the server's records hold the first siege quest complete.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(ePACKET_ID.GS_QUEST_INFO_NFY, new GS_QUEST_INFO_NFY { Cnt = 1 }, new QUEST_INFO { QuestPackageKind = 2, QuestGroupKind = 1, QuestKind = 1, ui8IsComplete = 1 }));

		// Ten seconds into the territory the review is asked for, and the server is told it was.
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		System.Func<SpecialPanelReviewDlg> review = () => UIFormManager.Instance.FindUIForm<SpecialPanelReviewDlg>("SpecialPanel_Review");
		GameHarness.RunFrames(int.MaxValue, () => review()?.Visible == true || watch.Elapsed.TotalSeconds > 15);
		Assert.True(review()?.Visible);
		Assert.InRange(watch.Elapsed.TotalSeconds, 8, 15);
		Assert.Equal((byte)PROTOCOL.GAME.Action.eUSER_ACTION_FLAG.REVIEW_POPUP, server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ).GetPacket<GS_USER_ACTION_FLAG_SET_REQ>().actionFlag);

		// Its yes opens the store and thanks the player; its OK closes it.
		Click(Button<UIButtonEx>(review(), "Button_Type2/Button_Yes"));
		Click(Button<UIButtonEx>(review(), "Button_Type1/Button_OK"));
		Assert.False(review().Visible);
	}
}
