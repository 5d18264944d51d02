using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AttendanceTests
{
	[Fact]
	public void TodaysAttendanceRewardIsClaimedAndTheServersAckMarksTheDayTaken()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// After login the server sends the streak (nothing claimed yet) and that today's reward is unclaimed.
		server.Reply(() => UIFormManager.Instance.FindUIForm<AttendanceDlg>(AttendanceDlg.UI_NAME) != null,
			GameHarness.Packet(ePACKET_ID.GS_ATTENDANCE_GET_NFY, new GS_ATTENDANCE_GET_NFY { RewardCount = 0, next_attendance_time = 5000 }),
			GameHarness.Packet(ePACKET_ID.GS_DAY_ATTENDANCE_GET_NFY, new GS_DAY_ATTENDANCE_GET_NFY { IsRewardComplete = false }));
		AttendanceDlg dlg = UIFormManager.Instance.FindUIForm<AttendanceDlg>(AttendanceDlg.UI_NAME);
		Assert.False(dlg.Visible);

		// The lobby's attendance button opens it: day 1 (the table's 100 rice) is shown and
		// claimable; day 2, the table's last row, is the all-clear bonus, not a slot.
		LobbyMenuTests.PressLobbyButton("Button_attendence");
		Assert.True(dlg.Visible);
		Transform grid = dlg.transform.Find("RewardGrid");
		Transform day1 = grid.GetChild(0);
		Assert.True(day1.gameObject.activeSelf);
		Assert.False(grid.GetChild(1).gameObject.activeSelf);
		Assert.Equal("Icon_Rice", day1.Find("Sprite_Body").GetComponent<UISprite>().spriteName);
		Assert.StartsWith("100", day1.Find("Label_RewardNum").GetComponent<UILabel>().text);
		UIButtonEx claim = day1.Find("Button_Ok").GetComponent<UIButtonEx>();
		Assert.True(claim.gameObject.activeSelf);
		Assert.False(day1.Find("Sprite_CompleteBg").gameObject.activeSelf);

		claim.gameObject.SendMessage("OnClick");
		Assert.Equal((int)eATTENDANCE_TYPE.ATTENDANCE_TYPE_BASIC, server.Expect(ePACKET_ID.GS_ATTENDANCE_SET_REQ).GetPacket<GS_ATTENDANCE_SET_REQ>().type);

		server.Reply(() => NrTSingleton<CUser>.Instance.attendance_reward_count == 1,
			GameHarness.Packet(ePACKET_ID.GS_ATTENDANCE_SET_ACK, new GS_ATTENDANCE_SET_ACK { reward_count = 1, isRewardComplete = true, next_attendance_time = 90000 }));
		Assert.True(day1.Find("Sprite_CompleteBg").gameObject.activeSelf);
		Assert.False(claim.gameObject.activeSelf);
	}
}
