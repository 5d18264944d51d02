using System;
using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Xunit;

/// <summary>The PvP guild battle, from the guild battle dialog's join to the battle's result, with the server's replies.</summary>
[Collection("Game")]
public class GuildBattleTests
{
	[Fact]
	public void GuildBattleJoinAndEnterPutThePlayerInTheLeaguesBattleWhoseEndSendsItsResultAndShowsTheGuildReward()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		long rival = me + 1;
		try
		{
			// The guild battle dialog, the league recruiting, the guild not yet in.
			PVP_GuildBattleDlg dlg = Open(server, GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN, false);

			// The master's join signs the guild up.
			BattleRecordTests.Click(dlg.UIObject.transform.Find("Progress/PreparingBattle/Button_Enter"));
			GS_PVP_GUILDBATTLE_JOIN_REQ join = server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_JOIN_REQ).GetPacket<GS_PVP_GUILDBATTLE_JOIN_REQ>();
			Assert.Equal((900L, (byte)0), (join.i64GuildID, join.byCancel));

			// The server takes the guild in; it is matched, the battle gets ready (the game asks again
			// whether its guild is in), and the dialog asks whether the player joined.
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_JOIN_NFY, new GS_PVP_GUILDBATTLE_JOIN_NFY { i64UID = me }),
				GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUE_NFY, new GS_PVP_GUILDBATTLE_LEAGUE_NFY { byType = (byte)GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHED, i64GuildBattleTime = 600 }));
			Assert.Equal(900L, server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ).GetPacket<GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ>().i64GuildID);
			server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ);
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK, new GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK { byType = (byte)GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHED, i64GuildBattleTime = 600 }));
			server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ);
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK, new GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK { byIsMatchedGuild = 1 }));

			// His generals, as the server's general table gives them; the enter button joins him with
			// his general, which the server takes.
			server.Reply(() => false,
				GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = 1021, i32Cnt = 1, i32UnitLevel = 1 }),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_USER_GENERAL_TABLE_GET_ACK, new GS_USER_GENERAL_TABLE_GET_ACK { i32Slot = new int[] { 0, 1021, 0, 0, 0, 0, 0 }, i32Type = new int[7] }));
			BattleRecordTests.Click(dlg.UIObject.transform.Find("Progress/JoinBattle/Button_Enter"));
			GS_PVP_GUILDBATTLE_USERJOIN_REQ enter = server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_REQ).GetPacket<GS_PVP_GUILDBATTLE_USERJOIN_REQ>();
			Assert.Equal((1021, (byte)0), (enter.i32SelectGeneral, enter.byCancel));
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_ACK, new GS_PVP_GUILDBATTLE_USERJOIN_ACK { i32SelectGeneral = 1021 }));
			Assert.True(NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin);

			// The league's battle starts: the dialog shows it in progress; the server matches him with
			// a member of the rival guild, on map 1, in a guild battle's room.
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUE_NFY, new GS_PVP_GUILDBATTLE_LEAGUE_NFY { byType = (byte)GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START, i64GuildBattleTime = 600 }));
			BattleRecordTests.LeagueStep(server, GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START, true);
			Assert.True(dlg.UIObject.transform.Find("Progress/JoinBattle/in_progress").gameObject.activeInHierarchy);
			GS_PVP_USERS_BATTLEINFO_NFY start = BattleJobsTests.Match(1, me, rival);
			GS_PVP_MATCHBATTLE_USERINFO_NFY match = new GS_PVP_MATCHBATTLE_USERINFO_NFY { byBattleType = (byte)GameDef.E_PVP_BattleType.eGuildBattle, i32RoomID = 9, i32GroundMapKind = 1 };
			for (int i = 0; i < 2; ++i)
				match.SlotInfo[i] = start.UserInfos[i];
			Simulator.Simulator sim = BattleJobsTests.Battle(server,
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_MATCHBATTLE_USERINFO_NFY, match),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_BATTLESTART_NFY, new GS_PVP_BATTLESTART_NFY { i32RoomID = 9, i64ChiedUID = me, byBattleType = (byte)GameDef.E_PVP_BattleType.eGuildBattle }),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, start));
			Assert.Equal((byte)GameDef.E_PVP_BattleType.eGuildBattle, sim.battleRoom.PVP_BattleType);

			// The rival leaves in a key frame: the player's team wins, and the end sends the result.
			GS_PVP_PLUNDER_RESULT_SET_REQ result = BattleJobsTests.RivalLeaves(server, sim, me, rival);
			Assert.Equal((9, 1, (byte)0), (result.i32RoomID, result.i32PVPGroundMapID, result.byWinnerTeam));
			Assert.Equal(new long[] { me, rival }, result.i64UIDs.Take(2));

			// The server's result: the guild battle's exploit reward shows on the result dialog.
			GS_PVP_PLUNDER_RESULT_SET_NFY reward = new GS_PVP_PLUNDER_RESULT_SET_NFY { byWinnerTeam = result.byWinnerTeam, i64UIDs = new long[] { me, rival, 0, 0, 0 } };
			reward.i32RewardExploit[0] = 120;
			server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME)?.Visible == true,
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_NFY, reward));
			PVP_BattleResultDlg shown = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
			Assert.True(shown?.Visible);
			Assert.Equal("120", shown.UIObject.GetComponentsInChildren<UnityEngine.Transform>(true).First(t => t.name == "Reward_Exploit").Find("Label_Point").GetComponent<UILabel>().text);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void OnceTheLeagueHasEndedTheDialogsButtonAsksOnceForTheDaysResultWhichShowsTheGuildsVictoryAndClaimsItsReward()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		PVP_GuildBattleDlg dlg = Open(server, GameDef.E_PVP_GUILDBATTLE_STATE.E_END, true);

		// The ended league's button asks for the day's result of the guild, once.
		BattleRecordTests.Click(dlg.UIObject.transform.Find("Progress/PreparingBattle/Button_Enter"));
		Assert.Equal(900, server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ).GetPacket<GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ>().i64GuildID);
		GameHarness.RunFrames(5, () => false);
		Assert.Equal(0, server.Unread);

		// The server's result: the guild won more battles than its rival; the player's row. The
		// result dialog shows the victory and the game claims the reward, which the server gives.
		GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK today = new GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK { i32UserCount = 1 };
		today.ResultInfo[0] = new PVP_GUILDBATTLE_RESULT_INFO { i64GuildID = 901, i32TotalWinCount = 1 };
		today.ResultInfo[1] = new PVP_GUILDBATTLE_RESULT_INFO { i64GuildID = 900, i32TotalWinCount = 2 };
		Func<PVP_GuildBattle_ResultDlg> result = () => UIFormManager.Instance.FindUIForm<PVP_GuildBattle_ResultDlg>("PVP_GuildWar_BattleResult2");
		server.Reply(() => result()?.Visible == true, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK, today,
			new PVP_GUILDBATTLE_RESULT_USER_INFO { i64UID = me, i32Grade = 1, NickName = "Me".ToCharArray(), i32UpdateGuildLP = 15 }));
		Assert.True(result().UIObject.transform.Find("BattleResult/Victory").gameObject.activeSelf);
		Assert.Contains("Me", result().UIObject.GetComponentsInChildren<UILabel>(true).Select(l => l.text));
		server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_REWARD_SET_REQ);
		server.Reply(() => NrTSingleton<CUser>.Instance.Exploit == 700, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_REWARD_SET_ACK, new GS_PVP_GUILDBATTLE_REWARD_SET_ACK { i32RewardExploit = 200, i32TotalExploit = 700 }));
		Assert.Equal(700, NrTSingleton<CUser>.Instance.Exploit);
	}

	[Fact]
	public void TheDaysResultShowsOnEachMembersRowOnlyTheBadgeOfItsOwnTopThreeRank()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		PVP_GuildBattleDlg dlg = Open(server, GameDef.E_PVP_GUILDBATTLE_STATE.E_END, true);
		BattleRecordTests.Click(dlg.UIObject.transform.Find("Progress/PreparingBattle/Button_Enter"));
		server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ);

		// Three members ranked first, second and sixth: a badge each for the first two, none for the sixth.
		GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK today = new GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK { i32UserCount = 3 };
		today.ResultInfo[0] = new PVP_GUILDBATTLE_RESULT_INFO { i64GuildID = 900, i32TotalWinCount = 2 };
		today.ResultInfo[1] = new PVP_GUILDBATTLE_RESULT_INFO { i64GuildID = 901, i32TotalWinCount = 1 };
		Func<PVP_GuildBattle_ResultDlg> result = () => UIFormManager.Instance.FindUIForm<PVP_GuildBattle_ResultDlg>("PVP_GuildWar_BattleResult2");
		int[] ranks = { 0, 1, 5 };
		server.Reply(() => result()?.Visible == true, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK, today,
			ranks.Select(r => (object)new PVP_GUILDBATTLE_RESULT_USER_INFO { i64UID = 10 + r, i32GuildBattleRank = r, i32Grade = 1, NickName = "M".ToCharArray() }).ToArray()));
		UnityEngine.Transform grid = result().UIObject.transform.Find("DragPanel/GWBattleResultGrid");
		for (int row = 0; row < ranks.Length; ++row)
			for (int badge = 0; badge < 3; ++badge)
				Assert.Equal(ranks[row] == badge, grid.Find(string.Format("GWBattleResultMember_{0:D4}/Ranking{1}", row, badge + 1)).gameObject.activeSelf);
	}

	[Fact]
	public void TheGuildBattlesHelpShowsAnImagePageWithTheImageOfThePagesOwnAtlas()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// The shipped help table has no rows: the guild battle's topic, of one page with an image.
		Assert.True(ValtaNix.NDataGenericLoader.LoadResources("[Table]\n4\t1\tHelp\t1\t0\t1\t2\tHelp\t2\tAtlas/HelpAtlas\tHelp_GuildBattle\n", NrTSingleton<TableContentsHelpInfo>.Instance, () => new NrContentsHelpInfo()));
		try
		{
			PVPContentsMenuDlg menu = BattleRecordTests.OpenContents(server);
			BattleRecordTests.Click(menu.UIObject.transform.Find("DragPanel/MenuGrid/PvpContentsMenu_1/Btn_Help/Sprite_Btn"));
			UISprite image = UIFormManager.Instance.FindUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME).UIObject.transform.Find("Contents/_WithImage/Sprite_Image").GetComponent<UISprite>();
			Assert.Equal("Help_GuildBattle", image.spriteName);
			Assert.Same(TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/HelpAtlas").GetComponent<UIAtlas>(), image.atlas);
		}
		finally
		{
			NrTSingleton<TableContentsHelpInfo>.Instance.Clear();
		}
	}

	/// <summary>
	/// The player's guild; the lobby's PvP contents and its guild battle row (a palace below level
	/// 4 is warned first, which he confirms): the guild battle dialog, whose league step and
	/// guild's join the server gives.
	/// </summary>
	static PVP_GuildBattleDlg Open(GameHarness.GameServer server, GameDef.E_PVP_GUILDBATTLE_STATE step, bool joined)
	{
		BattleRecordTests.Guild(server);
		PVPContentsMenuDlg menu = BattleRecordTests.OpenContents(server);
		BattleRecordTests.Click(menu.UIObject.transform.Find("DragPanel/MenuGrid/PvpContentsMenu_1/Button_Join"));
		if (UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar") == null)
			LobbyMenuTests.ConfirmMessage();
		PVP_GuildBattleDlg dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
		Assert.NotNull(dlg);
		BattleRecordTests.LeagueStep(server, step, joined);
		return dlg;
	}
}
