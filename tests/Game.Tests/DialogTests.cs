using System.Linq;
using System.IO;
using UnityEngine;
using ValtaNix;
using Xunit;

[Collection("Game")]
public class DialogTests
{
	private static void LoadTexts()
	{
		string dir = Path.Combine(Path.GetTempPath(), "dialogtests_text");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "TextGroupList.txt"), "[TextFiles]\nSystemlogin\tsystemlogin.txt\n");
		File.WriteAllText(Path.Combine(dir, "systemlogin.txt"), "[Table]\n16\tQuit the game?\n18\tYes\n19\tNo\n");
		Assert.True(NTextManager.Instance.LoadFromGroupList(Path.Combine(dir, "TextGroupList.txt"), false, "[TextFiles]"));
	}

	[Fact]
	public void ExitDialogOpensBoundWithItsTextsAndNoClosesIt()
	{
		LoadTexts();
		Transform anchor = GameHarness.UIRoot();

		SpecialPanel_ExitDlg dlg = UIFormManager.Instance.OpenUIForm<SpecialPanel_ExitDlg>(SpecialPanel_ExitDlg.FORM_NAME);

		Assert.NotNull(dlg);
		Assert.Same(anchor, dlg.transform.parent);
		Assert.Same(dlg, UIFormManager.Instance.FindUIForm<SpecialPanel_ExitDlg>(SpecialPanel_ExitDlg.FORM_NAME));
		Assert.True(dlg.Visible);
		Assert.Equal("Quit the game?", dlg.transform.Find("Contents_Type1/Label_Contents").GetComponent<UILabel>().text);
		Assert.Equal("No", dlg.transform.Find("Button_Type2/Button_No/Label_no").GetComponent<UILabel>().text);

		// A tap: the UI kit sends OnClick to the button's object.
		UIButtonEx no = dlg.transform.Find("Button_Type2/Button_No").GetComponent<UIButtonEx>();
		int opened = UIFormManager.Instance.GetOpenListCount();
		no.gameObject.SendMessage("OnClick");

		Assert.False(dlg.Visible);
		Assert.False(dlg.gameObject.activeSelf);
		Assert.Equal(opened - 1, UIFormManager.Instance.GetOpenListCount());
	}

	[Fact]
	public void ABoxLeftOpenThroughTheLoginLetsTheLobbysNextBoxShow()
	{
		// A login of a game already running opens the low-memory box (the stand-in device reports
		// none free), which the lobby's load closes; a new player's empty nickname shows its box.
		GameHarness.LoginDialog();
		using GameHarness.GameServer server = GameHarness.Lobby(userStatus: 100);
		CharacterNameInsertDlg name = UIFormManager.Instance.FindUIForm<CharacterNameInsertDlg>(TypeForm.CharacterNameInsert_New2);
		GameHarness.Click(name, "Button_OK");
		Assert.True(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type3")?.Visible);
	}
}

[Collection("Game")]
public class DialogListTests
{
	private class Row : CustomGridFunction
	{
		public object[] data;

		public override void SetGridData(object[] obj)
		{
			data = obj;
		}
	}

	private static object RowData(Transform row)
	{
		return row.GetComponent<Row>().data[1];
	}

	[Fact]
	public void GridRowsFollowTheDataAndTheEndOfTheListAsksForTheNextPage()
	{
		GameObject view = new GameObject("DragPanel");
		UIPanel panel = view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollViewEx>();
		panel.baseClipRegion = new Vector4(0f, 0f, 300f, 150f);

		GameObject gridObj = new GameObject("Grid");
		gridObj.transform.parent = view.transform;
		ScrollGrid.CustomGrid grid = gridObj.AddComponent<ScrollGrid.CustomGrid>();
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 100f;

		GameObject content = new GameObject("Content");
		content.transform.parent = gridObj.transform;
		content.AddComponent<Row>();
		content.SetActive(false);

		grid.Init(new System.Collections.Generic.List<object> { "a", "c" }, content);
		int pages = 0;
		grid.SetLimitOverCallback(null, () => pages++);
		grid.InsertRange(1, new System.Collections.Generic.List<object> { "b" });

		// Rows are copies of the content, after it, in data order, each told its index and data.
		Assert.Equal(3, grid._dataManager._TotalDataCount);
		Assert.Equal(4, gridObj.transform.childCount);
		Assert.Equal(new object[] { "a", "b", "c" }, new[] { RowData(gridObj.transform.GetChild(1)), RowData(gridObj.transform.GetChild(2)), RowData(gridObj.transform.GetChild(3)) });
		Assert.Equal(2, gridObj.transform.GetChild(3).GetComponent<Row>().data[0]);

		grid.RemoveRange(0, 1);
		Assert.Equal("b", RowData(gridObj.transform.GetChild(1)));
		Assert.Equal(0, gridObj.transform.GetChild(1).GetComponent<Row>().data[0]);

		// Two rows of 100 in a 150 high view: at the top nothing more is asked for; scrolled to
		// the end, the next page is asked for once, and not again while the list stays as it is.
		EngineLoop.RunFrame(1f / 30f);
		Assert.Equal(0, pages);
		panel.clipOffset = new Vector2(0f, -50f);
		EngineLoop.RunFrame(1f / 30f);
		Assert.Equal(1, pages);
		EngineLoop.RunFrame(1f / 30f);
		Assert.Equal(1, pages);
	}
}

[Collection("Game")]
public class DialogButtonTests
{
	[Fact]
	public void WhileTheTutorialMarksOnlyClickButtonsOtherButtonsIgnorePressesUnlessPassed()
	{
		GameObject panel = new GameObject("Panel_Tutorial");
		UIButtonEx marked = new GameObject("Button_Marked").AddComponent<UIButtonEx>();
		UIButtonEx other = new GameObject("Button_Other").AddComponent<UIButtonEx>();
		marked.transform.parent = panel.transform;
		other.transform.parent = panel.transform;
		int markedPresses = 0, otherPresses = 0;
		UIForm.BindEvent(marked, () => markedPresses++);
		UIForm.BindEvent(other, () => otherPresses++);
		System.Collections.Generic.List<GameObject> reported = new System.Collections.Generic.List<GameObject>();
		UIUtil.ClickCallBack report = go => reported.Add(go);
		UIUtil.AddClickCallBack(report);

		try
		{
			UIUtil.SetOnlyClick(marked.gameObject, true);
			other.gameObject.SendMessage("OnClick");
			marked.gameObject.SendMessage("OnClick");
			Assert.Equal(0, otherPresses);
			Assert.Equal(1, markedPresses);
			Assert.Equal(new[] { marked.gameObject }, reported);

			UIUtil.SetPassClick("Panel_Tutorial/Button_Other", true);
			other.gameObject.SendMessage("OnClick");
			Assert.Equal(1, otherPresses);
		}
		finally
		{
			UIUtil.SubtractClickCallBack(report);
			UIUtil.ClearOnlyCanClick();
			UIUtil.ClearPassClick();
		}

		other.gameObject.SendMessage("OnClick");
		Assert.Equal(2, otherPresses);
	}
}

[Collection("Game")]
public class NickNameTests
{
	static byte[] ReadBytes(System.Net.Sockets.NetworkStream stream, int count)
	{
		byte[] buffer = new byte[count];
		for (int offset = 0; offset < count; )
		{
			int read = stream.Read(buffer, offset, count - offset);
			Assert.True(read > 0);
			offset += read;
		}
		return buffer;
	}

	[Fact]
	public void TheTypedNicknameGoesOutAndTheServersAnswerNamesThePlayer()
	{
		GameHarness.StartGame();
		System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			Assert.True(PROTOCOL.BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port));
			using System.Net.Sockets.TcpClient server = listener.AcceptTcpClient();
			System.Net.Sockets.NetworkStream stream = server.GetStream();

			// The territory as the server sends it at login (the answer refreshes its display).
			byte[] territory = PROTOCOL.NkPacketFormat.MakePacket((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORYINFO_NFY, new PROTOCOL.GAME.GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 5000 });
			stream.Write(territory, 0, territory.Length);

			// A new player (status 100): the lobby tutorial's nickname step opens the entry.
			NrTSingleton<CUser>.Instance.UserStatus = 100;
			NrTSingleton<LobbyTutorial>.Instance.Step_NickName();
			CharacterNameInsertDlg dlg = UIFormManager.Instance.FindUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2");
			Assert.NotNull(dlg);
			Assert.True(dlg.Visible);

			dlg.transform.Find("InputText").GetComponent<CustomUIInput>().value = "Hansol";
			dlg.transform.Find("Button_OK").gameObject.SendMessage("OnClick");

			byte[] head = ReadBytes(stream, PROTOCOL.NkPacketFormat.HEADER_SIZE);
			Assert.True(PROTOCOL.NkPacketFormat.ReadHeader(head, 0, out int size, out int id));
			Assert.Equal((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_NICKNAME_SET_REQ, id);
			PROTOCOL.GAME.GS_NICKNAME_SET_REQ req = new PROTOCOL.NkDeserializePacket(ReadBytes(stream, size - PROTOCOL.NkPacketFormat.HEADER_SIZE), 0).GetPacket<PROTOCOL.GAME.GS_NICKNAME_SET_REQ>();
			Assert.Equal("Hansol", TKString.NEWString(req.NickName));

			byte[] ack = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_NICKNAME_SET_ACK, new PROTOCOL.GAME.GS_NICKNAME_SET_ACK { Result = 0, NickName = req.NickName });
			stream.Write(ack, 0, ack.Length);
			GameHarness.RunFrames(60, () => NrTSingleton<CUser>.Instance.CharName == "Hansol");

			Assert.Equal("Hansol", NrTSingleton<CUser>.Instance.CharName);
			Assert.Equal((int)PROTOCOL.eUSER_STATUS_TYPE.NORMAL, NrTSingleton<CUser>.Instance.UserStatus);
			Assert.False(dlg.Visible);
		}
		finally
		{
			PROTOCOL.BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}
}

[Collection("Game")]
public class CashShopTests
{
	const int Gems = 101;

	[Fact]
	public void AGemPackTheStoreLeavesUnpaidFailsAndNothingGoesToThePurchaseCheck()
	{
		Assert.True(ValtaNix.NDataGenericLoader.Load(GameHarness.Ndt("buycash.txt"), NrTSingleton<TableBuyCash>.Instance, () => new NrBuyCashInfo()));
		GameHarness.StartGame();
		// As entering the game does: the store is readied.
		BillingManager.Instance.getBillingBase().BillingInit();

		using GameHarness.GameServer server = new GameHarness.GameServer();

		// The server lists the goods on sale: one gem pack.
		server.Reply(() => NrTSingleton<BillingInfoManager>.Instance.GetInfo(Gems) != null,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_BILLING_INFO_NFY, new PROTOCOL.GAME.GS_BILLING_INFO_NFY { Count = 1 },
				new PROTOCOL.COMMON.BILLING_INFO { ITEMTYPE = (int)BillingManager.eITEM_TYPE.IT_CASH, CASHKIND = Gems }));

		// The territory scene's objects the shop sends its events to and its camera (the repository
		// holds no scenes), made blank.
		foreach (string name in new string[] { "UIEventCash", "UIEventBuildSelect" })
			if (GameObject.Find(name) == null)
				UnityEngine.Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
		if (MainCameraController.CamMain == null)
			((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Main Camera", typeof(GameObject)))).AddComponent<MainCameraController>();

		// A build list left by an earlier test's territory holds the cards of that login's list:
		// it goes, so the shop is made with this server's list.
		BuildSelectDlg stale = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
		if (stale != null)
			typeof(UIFormManager).GetMethod("__uiForm_Delete", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(UIFormManager.Instance, new object[] { stale });
		// The player goes to the cash shop and presses the gem pack's card.
		GameObject.Find("UIEventCash").GetComponent<UIEventCash>().OnClickBuyCash();
		BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
		Assert.NotNull(shop);
		Transform card = shop.GetComponentsInChildren<Transform>(true).First(t => t.name == "Cash0001");
		card.gameObject.SendMessage("OnClick");

		// The game asks the server to open the purchase; the server gives its key.
		PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_REQ req = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ).GetPacket<PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_REQ>();
		Assert.Equal(Gems, req.i32ItemIdx);
		PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_ACK ack = new PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_ACK { i32ItemIdx = Gems };
		TKString.StringChar("key-1", ref ack.szServerKey);
		UILabel message = UIFormManager.Instance.GetUIForm<SystemMessageDlg>("SystemMessage_New3").transform.Find("Label_SystemMessage1").GetComponent<UILabel>();
		server.Reply(() => message.text == "purchase not paid", GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_ACK, ack));

		// The store answered unpaid: the player is told, and nothing goes on to the server.
		Assert.Equal("purchase not paid", message.text);
		GameHarness.RunFrames(30, () => false);
		Assert.Equal(0, server.Unread);
	}
}

[Collection("Game")]
public class MailBoxTests
{
	static byte[] MailList(params PROTOCOL.COMMON.MAILBOX_INFO[] mails)
	{
		return GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_ACK, new PROTOCOL.GAME.GS_MAILBOX_LIST_GET_ACK { TotalMailNum = mails.Length, MailBoxNum = mails.Length }, mails);
	}

	// The receive rows the grid shows, top to bottom (the row template stays hidden).
	static Transform[] Shown(MailBoxDlg dlg)
	{
		return dlg.GetComponentsInChildren<CGF_MailBoxDlg>(false).Select(row => row.transform.Find("btnReceiveMail")).Where(row => row.gameObject.activeSelf).ToArray();
	}

	static long[] Rows(MailBoxDlg dlg)
	{
		return Shown(dlg).Select(row => ((CGF_MailBoxDlg.tBtnMailBoxData)row.GetComponent<UIButtonEx>().data).i64MailID).ToArray();
	}

	// The territory's gold (the territory is the game's own internal type).
	static int Gold()
	{
		System.Type territory = typeof(CUser).Assembly.GetType("CTerritory");
		object instance = typeof(NrTSingleton<>).MakeGenericType(territory).GetProperty("Instance").GetValue(null);
		return (int)territory.GetMethod("GetRice").Invoke(instance, null);
	}

	[Fact]
	public void TheMailboxShowsTheServersMailsAndTakingAnAttachmentClaimsThatMail()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// The scene's object the mailbox sends its events to (the repository holds no scenes), made blank.
		if (GameObject.Find("UIEventMail") == null)
			UnityEngine.Object.Instantiate(Resources.Load("UIEventMail", typeof(GameObject))).name = "UIEventMail";
		GameObject.Find("UIEventMail").GetComponent<UIEventMail>(); // the blank object's handler component

		// At login the server sends the territory.
		server.Reply(() => Gold() == 5000, PROTOCOL.NkPacketFormat.MakePacket((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORYINFO_NFY, new PROTOCOL.GAME.GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 5000 }));

		// The lobby's mail button opens the mailbox on its receive tab, which asks for the first
		// page; the server lists two mails carrying gems or gold.
		LobbyMenuTests.PressLobbyButton("Button_Mail");
		MailBoxDlg dlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
		PROTOCOL.GAME.GS_MAILBOX_LIST_GET_REQ list = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_REQ).GetPacket<PROTOCOL.GAME.GS_MAILBOX_LIST_GET_REQ>();
		Assert.Equal(1, list.Page);
		PROTOCOL.COMMON.MAILBOX_INFO first = new PROTOCOL.COMMON.MAILBOX_INFO { MailID = 7001, MailType = (int)GameDef.eMAIL_TYPE.MT_PAYMENT, Cash = 50, Rice = 500 };
		PROTOCOL.COMMON.MAILBOX_INFO second = new PROTOCOL.COMMON.MAILBOX_INFO { MailID = 7002, MailType = (int)GameDef.eMAIL_TYPE.MT_PAYMENT, Rice = 300 };
		server.Reply(() => Rows(dlg).Length == 2, MailList(first, second));
		Assert.Equal(new long[] { 7001, 7002 }, Rows(dlg));

		// The player opens the first mail; the server sends it and the mail's page opens on it.
		Shown(dlg)[0].gameObject.SendMessage("OnClick");
		PROTOCOL.GAME.GS_MAILBOX_GET_REQ get = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_GET_REQ).GetPacket<PROTOCOL.GAME.GS_MAILBOX_GET_REQ>();
		Assert.Equal(7001, get.MailID);
		System.Collections.Generic.List<string> errors = LobbyMenuMoreTests.Errors(() => server.Reply(() => UIFormManager.Instance.FindUIForm<MailBoxContentsDlg>("MailContents_New") != null,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_GET_ACK, new PROTOCOL.GAME.GS_MAILBOX_GET_ACK { MailID = 7001, MailType = first.MailType, Cash = 50, Rice = 500 })));
		MailBoxContentsDlg contents = UIFormManager.Instance.FindUIForm<MailBoxContentsDlg>("MailContents_New");
		// Its gems, then its gold, each with its icon, and no error.
		Assert.Equal(new[] { "Icon_Gem", "Icon_Rice" }, new[] { "Item1", "Item2" }.Select(item => contents.transform.Find("01_03.MailDetail/Item/" + item + "/Sprite_item1").GetComponent<UISprite>().spriteName));
		Assert.Empty(errors);

		// The player takes its attachment: the game asks to receive that mail.
		contents.transform.Find("btn_receiveItem").gameObject.SendMessage("OnClick");
		PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ receive = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_APPENDING_GET_REQ).GetPacket<PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ>();
		Assert.Equal(7001, receive.MailID);

		// The server gives the gems and gold and lists what is left: the mail is off the list.
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_REQ);
		int gems = NrTSingleton<CUser>.Instance.Cash;
		server.Reply(() => Rows(dlg).Length == 1,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_APPENDING_GET_ACK, new PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_ACK { Cash = gems + 50, Rice = 5500, i32MailType = (int)GameDef.eMAIL_TYPE.MT_PAYMENT }),
			MailList(second));
		Assert.Equal(new long[] { 7002 }, Rows(dlg));
		Assert.Equal(gems + 50, NrTSingleton<CUser>.Instance.Cash);
		Assert.Equal(5500, Gold());

		// The row's own receive button claims the mail left, now the mail's page is closed.
		Shown(dlg)[0].Find("Btn_ReceiveItem").gameObject.SendMessage("OnClick");
		Assert.Equal(7002, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_APPENDING_GET_REQ).GetPacket<PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ>().MailID);

		// The history tab, then the receive tab again: one tap each turns the other tab off, and
		// the receive tab asks for its list again.
		UIToggle[] tabs = { LobbyMenuTests.Button<UIToggle>(dlg, "CheckBox/01.Checkbox_receive"), LobbyMenuTests.Button<UIToggle>(dlg, "CheckBox/03.Checkbox_history") };
		LobbyMenuTests.Click(tabs[1]);
		LobbyMenuTests.Click(tabs[0]);
		Assert.Equal((true, false), (tabs[0].value, tabs[1].value));
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_LIST_GET_REQ);

		// A system mail with gems: its page shows the gems and, beside them, its text.
		PROTOCOL.COMMON.MAILBOX_INFO welcome = new PROTOCOL.COMMON.MAILBOX_INFO { MailID = 7003, MailType = (int)GameDef.eMAIL_TYPE.eMAIL_SYSTEM, Cash = 10 };
		server.Reply(() => Rows(dlg).SequenceEqual(new long[] { 7003 }), MailList(welcome));
		Shown(dlg)[0].gameObject.SendMessage("OnClick");
		Assert.Equal(7003, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_GET_REQ).GetPacket<PROTOCOL.GAME.GS_MAILBOX_GET_REQ>().MailID);
		UILabel text = contents.transform.Find("01_03.MailDetail/Item").GetComponentsInChildren<UILabel>(true).First(l => l.name == "Label_mail");
		server.Reply(() => text.text == "Welcome", GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_GET_ACK,
			new PROTOCOL.GAME.GS_MAILBOX_GET_ACK { MailID = 7003, MailType = welcome.MailType, Cash = 10, Msg = "Welcome".PadRight(100, '\0').ToCharArray() }));
		Assert.True(text.gameObject.activeInHierarchy);
		Assert.Equal("Welcome", text.text);
	}
}
