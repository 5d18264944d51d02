using System.Collections.Generic;
using System.Linq;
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
	static List<string> Faults(System.Action action)
	{
		List<string> faults = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log && type != LogType.Warning && text.Contains("Exception:")) faults.Add(text); });
		try
		{
			action();
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
		return faults;
	}

	[Fact]
	public void AMemberSeesAnotherLeaveThenLeavesTheGuildFromHisOwnPage()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		CloseLeftMessages();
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
}
