using System.IO;
using UnityEngine;
using ValtaNix;
using Xunit;

[Collection("Game")]
public class DialogTests
{
	/// <summary>
	/// The scene's interface root, as the manager finds it: "UI Root (2D)/Cam05_NGUI/Anchor".
	/// </summary>
	private static Transform MakeUIRoot()
	{
		GameObject root = GameObject.Find("UI Root (2D)") ?? new GameObject("UI Root (2D)");
		Transform cam = root.transform.Find("Cam05_NGUI");
		if (cam == null)
		{
			cam = new GameObject("Cam05_NGUI").transform;
			cam.parent = root.transform;
			new GameObject("Anchor").transform.parent = cam;
		}
		return cam.Find("Anchor");
	}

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
		Transform anchor = MakeUIRoot();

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
