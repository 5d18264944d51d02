using System;
using System.Linq;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;
using ID = PROTOCOL.GAME.ID.ePACKET_ID;

[Collection("Game")]
public class TimeSubtractTests
{
	[Fact]
	public void AMailsHalfHourCutClaimedFromTheHudsMailboxShortensTheFarmBeingBuilt()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		Transform hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9").UIObject.transform;

		// A farm from the build list, an hour of work.
		hud.Find("06.BottomRight/Button_Market").gameObject.SendMessage("OnClick");
		UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6").UIObject.transform.Find("BuildSelectDragPanel/Button_Resource/Build_Farm").gameObject.SendMessage("OnClick");
		TBuildingObj floating = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		floating.baseGO.transform.Find("BuildConfirm").gameObject.SendMessage("OnClick");
		GS_COMMAND_REQ build = server.Expect(ID.GS_COMMAND_REQ).GetPacket<GS_COMMAND_REQ>();
		Func<CTerritoryBuilding> farm = () => (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 104L);
		server.Reply(() => farm() != null,
			GameHarness.Packet(ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = GameDef.eCOMMAND_TYPE.BUILD, Kind = 0, TARGETIDX = 104, WORKIDX = 1, Cell_X = build.Cell_X, Cell_Y = build.Cell_Y, Rice = 4800, CompleteTime = 3600 }));

		HalfHourCutFromTheMail(server, hud, 104, 1, farm);
	}

	/// <summary>
	/// A mail's 30 minutes off a building's work, claimed from the HUD's mail button: the claim lists
	/// the building's work, its button asks for the cut, and the server's answer leaves half an hour.
	/// </summary>
	internal static void HalfHourCutFromTheMail(GameHarness.GameServer server, Transform hud, long buildID, long workID, Func<CTerritoryBuilding> building)
	{
		// The server counts a mail: the HUD's mail button shows and opens the mailbox, whose
		// received tab lists a mail giving 30 minutes off a building's work.
		server.Reply(() => hud.Find("01.TopLeft/Btn_Mail").gameObject.activeSelf, GameHarness.Packet(ID.GS_MAILBOX_COUNT_ACK, new GS_MAILBOX_COUNT_ACK { count = 1 }));
		// The scene's object the mailbox sends its events to (the repository holds no scenes), made blank.
		UnityEngine.Object.Instantiate(Resources.Load("UIEventMail", typeof(GameObject))).name = "UIEventMail";
		GameObject.Find("UIEventMail").GetComponent<UIEventMail>();
		hud.Find("01.TopLeft/Btn_Mail").gameObject.SendMessage("OnClick");
		MailBoxDlg box = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
		box.GetComponentsInChildren<UIToggle>(true).First(t => t.name == "01.Checkbox_receive").gameObject.SendMessage("OnClick");
		server.Expect(ID.GS_MAILBOX_LIST_GET_REQ);
		int buildCut = (int)GameDef.eMAIL_TIMESUBTRACT_TYPE.MAIL_TIMESUBTRACT_TYPE_BUILD;
		Func<Transform> row = () => box.GetComponentsInChildren<CGF_MailBoxDlg>(false).Select(r => r.transform.Find("btnReceiveMail")).FirstOrDefault(r => r.gameObject.activeSelf);
		server.Reply(() => row() != null, GameHarness.Packet(ID.GS_MAILBOX_LIST_GET_ACK, new GS_MAILBOX_LIST_GET_ACK { TotalMailNum = 1, MailBoxNum = 1 },
			new MAILBOX_INFO { MailID = 7003, MailType = (int)GameDef.eMAIL_TYPE.eMAIL_EVENT, buildTimeSubtract = 1800, timeSubtractType = buildCut }));

		// The mail's page, and its claim: the cut's dialog lists the building at work.
		row().gameObject.SendMessage("OnClick");
		Assert.Equal(7003, server.Expect(ID.GS_MAILBOX_GET_REQ).GetPacket<GS_MAILBOX_GET_REQ>().MailID);
		Func<MailBoxContentsDlg> page = () => UIFormManager.Instance.FindUIForm<MailBoxContentsDlg>("MailContents_New");
		server.Reply(() => page() != null,
			GameHarness.Packet(ID.GS_MAILBOX_GET_ACK, new GS_MAILBOX_GET_ACK { MailID = 7003, MailType = (int)GameDef.eMAIL_TYPE.eMAIL_EVENT, buildTimeSubtract = 1800, timeSubtractType = buildCut }));
		page().transform.Find("btn_receiveItem").gameObject.SendMessage("OnClick");
		Func<TimeSubtractDlg> cut = () => UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
		Func<GameObject> cutButton = () => cut().UIObject.transform.Find("TimeDragPanel/Grid/TimeSubtractCondition01/Btn_TimeSubtract").gameObject;
		GameHarness.RunFrames(90, () => cut() != null && cut().Visible && cutButton().activeInHierarchy);
		Assert.True(cutButton().activeInHierarchy);

		// Its button asks the server to take the mail's 30 minutes off the building's work.
		cutButton().SendMessage("OnClick");
		GS_TIMESUBTRACT_BUILD_REQ ask = server.Expect(ID.GS_TIMESUBTRACT_BUILD_REQ).GetPacket<GS_TIMESUBTRACT_BUILD_REQ>();
		Assert.Equal(7003, ask.mailID);
		Assert.Equal(buildCut, ask.timeSubtractType);
		Assert.Equal(1800, ask.timeSubtract);
		Assert.Equal(buildID, ask.buildID);
		Assert.Equal(workID, ask.workID);

		// The server's answer: half an hour left; the mail's cut is spent, so its button goes.
		long now = PublicMethod.GetServerCurTime();
		server.Reply(() => !cutButton().activeInHierarchy,
			GameHarness.Packet(ID.GS_TIMESUBTRACT_BUILD_ACK, new GS_TIMESUBTRACT_BUILD_ACK { buildID = buildID, workID = workID, new_completeTime = 1800 }));
		Assert.InRange(building().GetWork().GetCompleteTime() - now, 1800 - 5, 1800 + 5);
		Assert.False(cutButton().activeInHierarchy);
	}
}
