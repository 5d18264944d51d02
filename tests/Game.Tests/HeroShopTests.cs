using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class HeroShopTests
{
	/// <summary>A tap on the button at that path under the dialog's root.</summary>
	static void Tap(UIForm form, string path)
	{
		form.UIObject.transform.Find(path).gameObject.SendMessage("OnClick");
	}

	static T Label<T>(UIForm form, string path) where T : Component
	{
		return form.UIObject.transform.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// The lobby, with what the server sends at login for these jobs: the territory and the units,
	/// general 1021 at level 1 with 10 experience among them.
	/// </summary>
	static GameHarness.GameServer LobbyWithGeneral()
	{
		GameHarness.GameServer server = GameHarness.Lobby();
		server.Reply(() => NrTSingleton<CUser>.Instance.GetUserGeneralList().Count == 1,
			GameHarness.Packet(ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 50 }),
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 },
				new UNIT_INFO { i32UnitKind = 1021, i32Cnt = 1, i32UnitLevel = 1, i32UnitExp = 10 }));
		return server;
	}

	static LobbyMainDlg LobbyMain()
	{
		return UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
	}

	[Fact]
	public void AGeneralFromTheListLevelsUpWithMeritPointsAndNotWithoutThem()
	{
		using GameHarness.GameServer server = LobbyWithGeneral();

		Tap(LobbyMain(), "BottomLeft/Btn_Grid/Button_GeneralList");
		LobbyGeneralListDlg list = UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>(string.Empty);
		Assert.True(list.Visible);
		Tap(list, "Bottom/Lobby_GeneralSelect/Lobby_GeneralSelect");
		SelectedGeneralInfoDlg info = UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>(string.Empty);
		Assert.True(info.Visible);
		// Level 1 of the general experience table ends at 100.
		Assert.Equal("10 / 100", Label<UILabel>(info, "Center/SelectedGeneralDetail/Label_Exp").text);

		// No merit points yet: a notice, and nothing goes out.
		const string LvUp = "Center/Button_LvupXpNumber/Button_LvupXpNumber";
		Tap(info, LvUp);
		GameHarness.RunFrames(3, () => false);
		Assert.Equal(0, NrTSingleton<CUser>.Instance.Exploit);

		// The server's notice of 500 merit points; the level-up asks for the 90 the level lacks.
		server.Reply(() => NrTSingleton<CUser>.Instance.Exploit == 500,
			GameHarness.Packet(ePACKET_ID.GS_BUY_STORE_PACKAGE_NFY, new GS_BUY_STORE_PACKAGE_NFY { i32PackageKind = 1, i32BuyCount = 1, i32Exploit_Cur = 500 }));
		Tap(info, LvUp);
		GS_GENERAL_UPGRADE_REQ req = server.Expect(ePACKET_ID.GS_GENERAL_UPGRADE_REQ).GetPacket<GS_GENERAL_UPGRADE_REQ>();
		Assert.Equal(1021, req.generalkind);
		Assert.Equal(90, req.exploit);

		// Level 2 is the general's last: the detail shows it at its top.
		server.Reply(() => NrTSingleton<CUser>.Instance.Exploit == 410,
			GameHarness.Packet(ePACKET_ID.GS_GENERAL_UPGRADE_ACK, new GS_GENERAL_UPGRADE_ACK { generalkind = 1021, generallevel = 2, generalexp = 100, exploit_cur = 410 }));
		Assert.Equal(2, NrTSingleton<CUser>.Instance.GetUserGeneralList()[0].level);
		Assert.Equal("0", Label<UILabel>(info, "Center/SelectedGeneralDetail/Label_Exp").text);
	}
}
