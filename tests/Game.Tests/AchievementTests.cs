using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AchievementTests
{
	[Fact]
	public void AReachedAchievementIsClaimedAndTheServersAckShowsItsNextStep()
	{
		const int Kind = 1;
		using GameHarness.GameServer server = GameHarness.Lobby();
		// The lobby scene's click targets of the dialog's buttons (the repository holds no scenes).
		if (GameObject.Find("UIEventAchievement") == null)
			new GameObject("UIEventAchievement").AddComponent<UIEventAchievement>();
		LobbyMenuTests.SceneObjects("UIEventCommon");

		// The server sends the player's achievements: kind 1 at step 0 with its count of 12, past
		// the first step's goal of 10.
		server.Reply(() => NrTSingleton<CAchievement>.Instance.GetParam(Kind) == 12,
			GameHarness.Packet(ePACKET_ID.GS_ACHIEVEMENT_INFO_NFY, new GS_ACHIEVEMENT_INFO_NFY { Cnt = 1 },
				new ACHIEVEMENT_INFO { i32Kind = Kind, i32Param = 12, ui8Step = 0 }));

		// The lobby's achievement button; the first content row is the claimable one.
		LobbyMenuTests.PressLobbyButton("Button_Achievement");
		PvPAchievementDlg dlg = UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("questachievement_new3");
		Transform row = dlg.transform.Find("PVP_AchievementGrid_Contents/Content01");
		UIButtonEx reward = row.Find("RewardGet_Button").GetComponent<UIButtonEx>();
		Assert.True(reward.isEnabled);
		Assert.Equal("Icon_Star_Empty", row.Find("Star/Grid/Sprite_1").GetComponent<UISprite>().spriteName);

		reward.gameObject.SendMessage("OnClick");
		Assert.Equal(Kind, server.Expect(ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_REQ).GetPacket<GS_ACHIEVEMENT_COMPLETE_REQ>().KInd);

		server.Reply(() => NrTSingleton<CAchievement>.Instance.GetStep(Kind) == 1,
			GameHarness.Packet(ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_ACK, new GS_ACHIEVEMENT_COMPLETE_ACK { Kind = Kind, Step = 1, Rice = 100, Cash = 5, Level = 1 }));
		Assert.Equal("Icon_Star_Half", row.Find("Star/Grid/Sprite_1").GetComponent<UISprite>().spriteName);
		Assert.False(reward.isEnabled);

		// The contents tab's total counts ten steps for each of its kinds: kind 1's one step of 10.
		LobbyMenuTests.Click(dlg.transform.Find("Checkbox_Contents"));
		Assert.Equal("10%[-] (1/10)", LobbyMenuTests.Button<UILabel>(dlg, "Label_CompleteRate").text);
	}

	[Fact]
	public void TheAchievementTabsSwitchWithOneTapLightingOnlyTheTappedOne()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		if (GameObject.Find("UIEventAchievement") == null)
			new GameObject("UIEventAchievement").AddComponent<UIEventAchievement>();
		LobbyMenuTests.SceneObjects("UIEventCommon");

		// The lobby's achievement button opens the custom maps' tab; the normal battles', the
		// contents' and the custom maps' tabs again, one tap each.
		LobbyMenuTests.PressLobbyButton("Button_Achievement");
		PvPAchievementDlg dlg = UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("questachievement_new3");
		string[] tabs = { "Contents", "Custom", "NormalBattle" };
		foreach (int tapped in new[] { 2, 0, 1 })
		{
			LobbyMenuTests.Click(dlg.transform.Find("Checkbox_" + tabs[tapped]));
			for (int i = 0; i < tabs.Length; ++i)
				Assert.Equal((i == tapped, i == tapped), (LobbyMenuTests.Button<UIToggle>(dlg, "Checkbox_" + tabs[i]).value, dlg.transform.Find("DragPanel_" + tabs[i]).gameObject.activeSelf));
		}
	}
}
