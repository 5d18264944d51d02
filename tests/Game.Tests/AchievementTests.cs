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
		Assert.True(ValtaNix.NDataGenericLoader.Load(GameHarness.Ndt("achievement.txt"), NrTSingleton<TableAchievementInfo>.Instance, () => new NrAchievementInfo()));
		GameHarness.StartGame();
		// The scene's click targets of the dialog's buttons (the repository holds no scenes).
		if (GameObject.Find("UIEventAchievement") == null)
			new GameObject("UIEventAchievement").AddComponent<UIEventAchievement>();
		if (GameObject.Find("UIEventCommon") == null)
			Object.Instantiate(Resources.Load("UIEventCommon", typeof(GameObject))).name = "UIEventCommon";

		using GameHarness.GameServer server = new GameHarness.GameServer();
		// At login the server sends the player's territory and achievements: kind 1 at step 0 with
		// its count of 12, past the first step's goal of 10.
		server.Reply(() => NrTSingleton<CAchievement>.Instance.GetParam(Kind) == 12,
			GameHarness.Packet(ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 50 }),
			GameHarness.Packet(ePACKET_ID.GS_ACHIEVEMENT_INFO_NFY, new GS_ACHIEVEMENT_INFO_NFY { Cnt = 1 },
				new ACHIEVEMENT_INFO { i32Kind = Kind, i32Param = 12, ui8Step = 0 }));

		// As LobbyMainDlg.OnClickAchievement opens it; the first content row is the claimable one.
		PvPAchievementDlg dlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3", "UI Root (2D)");
		dlg.Open();
		Transform row = dlg.transform.Find("PVP_AchievementGrid_Contents/Content01");
		UIButtonEx reward = row.Find("RewardGet_Button").GetComponent<UIButtonEx>();
		Assert.True(reward.isEnabled);
		Assert.Equal("Icon_Star_Empty", row.Find("Star/Grid/Sprite_1").GetComponent<UISprite>().spriteName);

		// The row's prefab names the handler its button message calls (the repository holds no prefabs).
		reward.GetComponent<UIButtonMessage>().functionName = "OnClickRewardGet";
		reward.gameObject.SendMessage("OnClick");
		Assert.Equal(Kind, server.Expect(ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_REQ).GetPacket<GS_ACHIEVEMENT_COMPLETE_REQ>().KInd);

		server.Reply(() => NrTSingleton<CAchievement>.Instance.GetStep(Kind) == 1,
			GameHarness.Packet(ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_ACK, new GS_ACHIEVEMENT_COMPLETE_ACK { Kind = Kind, Step = 1, Rice = 100, Cash = 5, Level = 1 }));
		Assert.Equal("Icon_Star_Half", row.Find("Star/Grid/Sprite_1").GetComponent<UISprite>().spriteName);
		Assert.False(reward.isEnabled);
	}
}
