using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static LobbyMenuTests;
using Rank = GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK;

/// <summary>The web pages that open with the auth server's one-time key, each from its button after the login.</summary>
[Collection("Game")]
public class WebPageTests
{
	/// <summary>The address the tap has the game hand to the device's browser or to its web view, as their stand-ins log it.</summary>
	static string Opened(Component button)
	{
		string url = null;
		Application.RegisterLogCallback((text, stack, type) => { Match m = Regex.Match(text, "^(Application.OpenURL|WebViewManager.ConnectWebPage): (.*)$"); if (m.Success) url = m.Groups[2].Value; });
		try
		{
			Click(button);
			GameHarness.RunFrames(150, () => url != null);
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
		return url;
	}

	/// <summary>The start of a page's address on the stand-in's web site, with a key the auth stand-in made for the player.</summary>
	static string Page(string page)
	{
		return GameHarness.s_standIn.Root + "/web/" + page + "otp" + PlayerPrefs.GetString("UserSN") + "x";
	}

	[Fact]
	public void TheGuildMarkChangeAndTheOwnPortraitOpenTheirPagesWithANewKeyEachTime()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;

		// The master's guild info: its mark change opens the guild mark's page; asked again, with a new key.
		GuildDlg dlg = OpenOwnGuild(server, 2, 0, Member(me, "Me", Rank.NGMR_MASTER), Member(me + 1, "Bob", Rank.NGMR_MEMBER));
		// (The guild's chat, which its info asks for, is empty.)
		server.Reply(() => !ChatManager.Instance.IsStartGuildChatInfo, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_BOARD_GET_ACK, new PROTOCOL.GAME.GS_NEWGUILD_BOARD_GET_ACK()));
		string first = Opened(Button<UIButtonEx>(dlg, "InfoDetail/Left/btn_ChangePic"));
		Assert.StartsWith(Page("MobilePhoto/guild.aspx?otp="), first);
		string second = Opened(Button<UIButtonEx>(dlg, "InfoDetail/Left/btn_ChangePic"));
		Assert.StartsWith(Page("MobilePhoto/guild.aspx?otp="), second);
		Assert.NotEqual(first, second);

		// The player's own page among the members: its portrait button opens his portrait's page.
		Transform grid = MembersTab(server, dlg, me, me + 1);
		Click(grid.GetComponentsInChildren<UILabel>(true).First(l => l.text == "Me").transform.parent.Find("Button_News").GetComponent<UIButtonEx>());
		GuildMemberNewsDlg news = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>("Guild_MemberNews2");
		Assert.StartsWith(Page("MobilePhoto/user.aspx?otp="), Opened(Button<UIButton>(news, "BasicInfo/Left/btn_ChangeGuildPosition")));
	}

	[Fact]
	public void TheTerritoryMenusNewsAndReportOpenTheirPagesWithTheKey()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		Click(hud.UIObject.transform.Find("06.BottomRight/Button_Menu"));
		SubMainDlg menu = UIFormManager.Instance.FindUIForm<SubMainDlg>("Menu");

		// The news in the game's web view, the report in the device's browser.
		Assert.StartsWith(Page("mobilenotice/default.aspx?OTP="), Opened(Button<UIButtonEx>(menu, "Button_News")));
		Assert.StartsWith(Page("customer/auth.aspx?OTP="), Opened(Button<UIButton>(menu, "Button_Report")));
	}
}
