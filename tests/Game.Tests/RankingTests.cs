/*
 * Checks the ranking dialogs against a server the test plays itself. The first test opens a real
 * loopback socket, lets the game connect, writes answer packets to it and reads the game's
 * requests back with ReadRequest; RowText then reads the labels of the rows the answer filled. The
 * second uses the harness's lobby server and the lobby menu helpers to tap between the tabs of
 * both ranking dialogs and checks which toggle stays lit.
 */
using System;
using System.Net;
using System.Net.Sockets;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;
using static LobbyMenuTests;

[Collection("Game")]
public class RankingTests
{
	// The next packet the game sends whose id is the one asked for, read as the server reads it.
	static T ReadRequest<T>(NetworkStream stream, ePACKET_ID id)
	{
		// Five seconds: a request the game never sends fails the read with an IOException instead
		// of hanging the test.
		stream.ReadTimeout = 5000;
		while (true)
		{
			byte[] header = new byte[NkPacketFormat.HEADER_SIZE];
			stream.ReadExactly(header, 0, header.Length);
			int size, packetID;
			Assert.True(NkPacketFormat.ReadHeader(header, 0, out size, out packetID));
			// The header's size counts the whole packet, header included, so the body is size
			// minus the header's length; both go into one buffer, and the deserializer starts
			// after the header.
			byte[] packet = new byte[size];
			Buffer.BlockCopy(header, 0, packet, 0, header.Length);
			stream.ReadExactly(packet, header.Length, size - header.Length);
			// A packet of any other id is still read whole and dropped, which keeps the stream on
			// the next header.
			if (packetID == (int)id)
				return new NkDeserializePacket(packet, NkPacketFormat.HEADER_SIZE).GetPacket<T>();
		}
	}

	static string RowText(Transform dlg, int row, string path)
	{
		// Rows count from 1 and are padded to two digits, so row 1 is Ranking_List_All_New01.
		return dlg.Find(string.Format("DragPanel_TopRank/TopGrid/Ranking_List_All_New{0:D2}/OtherInfo/{1}", row, path)).GetComponent<UILabel>().text;
	}

	[Fact]
	public void RankingPageTheServerSendsIsThePageTheDialogShows()
	{
		GameHarness.StartGame();
		// Port 0 lets the system pick a free port, which the game is then pointed at.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
			using TcpClient server = listener.AcceptTcpClient();
			// The player's territory, as the server sends it at login (the overview shows its score).
			byte[] territory = NkPacketFormat.MakePacket((int)ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Score = 1500, DayPlayTimeMinute = 42 });
			server.GetStream().Write(territory, 0, territory.Length);
			// The minutes are waited on as the sign that the packet was handled before the
			// overview reads its score.
			GameHarness.RunFrames(30, () => NrTSingleton<CUser>.Instance.DayPlayTimeMinute == 42);

			// As LobbyMainDlg.OnClickRanking opens the overview; the player taps the siege ranking
			// there, and in the ranking dialog the whole-ranking tab.
			Ranking_TotalDlg total = UIFormManager.Instance.OpenUIForm<Ranking_TotalDlg>("Ranking_Total", TsLoadRequest.LoadType.None, "UI Root (2D)");
			Assert.Equal("1500", total.transform.Find("Center/ContentsGrid/Castle/MyInfo/Label_CastleRanking").GetComponent<UILabel>().text);
			total.transform.Find("Center/ContentsGrid/Castle").gameObject.SendMessage("OnClick");
			RankingDlg dlg = UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New");
			Assert.True(dlg.Visible);
			dlg.transform.Find("CheckBox/Checkbox_TopRanking").gameObject.SendMessage("OnClick");

			// The tab asks for page 0, the page that holds the player; the server answers with the
			// number of ranked players, then page 2 and its rows.
			GS_RANKING_REQ req = ReadRequest<GS_RANKING_REQ>(server.GetStream(), ePACKET_ID.GS_RANKING_REQ);
			Assert.Equal(0, req.i32Page);
			// Twenty-five ranked players give the page label its total of 3; the rows come as page
			// 2, so the label below reads 2/3.
			byte[] info = NkPacketFormat.MakePacket((int)ePACKET_ID.GS_RANKING_INFO_ACK, new GS_RANKING_INFO_ACK { myrank = 12, num = 25 });
			byte[] page = GameHarness.Packet(ePACKET_ID.GS_RANKING_ACK, new GS_RANKING_ACK { page = 2, num = 2 },
				new RANKING_USER_INFO { i64UID = 71, i32Rank = 11, szNickName = "Hwarang".ToCharArray(), szGuildName = "Eagles".ToCharArray(), i32RankingGroup = 1, i32Score = 980 },
				new RANKING_USER_INFO { i64UID = 72, i32Rank = 12, szNickName = "Baekje".ToCharArray(), i32RankingGroup = 1, i32Score = 900 });
			server.GetStream().Write(info, 0, info.Length);
			server.GetStream().Write(page, 0, page.Length);
			// The first row turning active is the sign that the page was drawn; 60 frames are the
			// limit.
			GameHarness.RunFrames(60, () => dlg.transform.Find("DragPanel_TopRank/TopGrid/Ranking_List_All_New01").gameObject.activeSelf);

			Transform t = dlg.transform;
			Assert.Equal("Hwarang", RowText(t, 1, "UserInfo/Label_Name"));
			Assert.Equal("11", RowText(t, 1, "Ranking/Label_Ranking"));
			Assert.Equal("980", RowText(t, 1, "ScoreInfo/Label_Score"));
			Assert.Equal("Eagles", RowText(t, 1, "UserInfo/Label_GuildName"));
			Assert.Equal("Baekje", RowText(t, 2, "UserInfo/Label_Name"));
			Assert.Equal("12", RowText(t, 2, "Ranking/Label_Ranking"));
			// Only two rows came, so the third stays hidden.
			Assert.False(t.Find("DragPanel_TopRank/TopGrid/Ranking_List_All_New03").gameObject.activeSelf);
			Assert.Equal("2/3", t.Find("Page/Label_Page").GetComponent<UILabel>().text);
		}
		finally
		{
			// The connection and the listener are closed even when an assertion fails, so neither
			// outlives the test.
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	[Fact]
	public void TheRankingsTabsSwitchWithOneTapAndOnlyTheTappedOneIsLit()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();

		// The PvP ranking opens on the player's bracket; the top 200, then the bracket again.
		PressLobbyButton("Button_Ranking");
		Click(UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>("Ranking_Total").transform.Find("Center/ContentsGrid/Strategy").GetComponent<UIButtonEx>());
		PvP_RankingDlg pvp = UIFormManager.Instance.FindUIForm<PvP_RankingDlg>("PvP_Ranking2");
		UIToggle[] pvpTabs = { Button<UIToggle>(pvp, "CheckBox/Checkbox_MyBattleField"), Button<UIToggle>(pvp, "CheckBox/Checkbox_TopRanking"), Button<UIToggle>(pvp, "CheckBox/Checkbox_Top200") };
		Click(pvpTabs[2]);
		// The top 200 tab asks the server for its list.
		server.Expect(ePACKET_ID.GS_PVP_TOP_RANKING_REQ);
		Click(pvpTabs[0]);
		// One tap back is enough: the first toggle is on and the other two off.
		Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(pvpTabs, t => t.value));
		Assert.True(pvp.transform.Find("DragPanel_Common").gameObject.activeSelf);
		Assert.False(pvp.transform.Find("DragPanel_Top200").gameObject.activeSelf);

		// Its arrow leads to the siege ranking, on the player's battlefield; the search, then the
		// battlefield again.
		Click(pvp.transform.Find("Btn_Next/Btn_Next").GetComponent<UIButtonEx>());
		RankingDlg siege = UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New");
		// Opening the siege ranking asks the server for it at once, before any tab is tapped.
		server.Expect(ePACKET_ID.GS_PLUNDER_RANKING_GET_REQ);
		// These tabs are in another order than the PvP dialog's, so the lit battlefield tab is the
		// second value below.
		UIToggle[] siegeTabs = { Button<UIToggle>(siege, "CheckBox/Checkbox_TopRanking"), Button<UIToggle>(siege, "CheckBox/Checkbox_MyBattleField"), Button<UIToggle>(siege, "CheckBox/Checkbox_SearchUser") };
		Click(siegeTabs[2]);
		Click(siegeTabs[1]);
		Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(siegeTabs, t => t.value));
		Assert.True(siege.transform.Find("DragPanel_Common").gameObject.activeSelf);
	}

}
