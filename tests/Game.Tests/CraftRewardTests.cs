using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

/// <summary>The item craft panel's queue and the common reward popup, each from its button.</summary>
[Collection("Game")]
public class CraftRewardTests
{
	[Fact]
	public void TheCraftPanelQueuesABombShowsItsQueueAndItsCancelGivesTheHerbsBack()
	{
		// Into the territory with three herbs and an ore, and the server's order sheet: bombs (320)
		// of two herbs (310) and an ore (311). Its loaded stage makes the craft panel.
		GS_ITEM_ORDER_SHEET_GET_NFY sheet = HeroShopMoreTests.BombSheet();
		sheet.order_sheet[0].recipe_kind[1] = 311;
		sheet.order_sheet[0].recipe_num[1] = 1;
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(ePACKET_ID.GS_USERITEM_NFY, new GS_USERITEM_NFY { num = 2 }, new ITEM_INFO { ItemKind = 310, ItemLevel = 1, ItemNum = 3 }, new ITEM_INFO { ItemKind = 311, ItemLevel = 1, ItemNum = 1 }),
			GameHarness.Packet(ePACKET_ID.GS_ITEM_ORDER_SHEET_GET_NFY, sheet));
		GameHarness.RunFrames(300, () => UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew") == null);
		Transform craft = GameObject.Find("UI Root (2D)").transform.Find("ItemStorage_Craft");
		Transform bomb = craft.Find("MakeItemDragPanel/MakeItemGrid/MakeItem_320");
		Assert.Equal("Bomb", bomb.Find("Label_Name").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "herb", "ore" }, new[] { bomb.Find("Sprite_Resource1").GetComponent<UISprite>().spriteName, bomb.Find("Sprite_Resource2").GetComponent<UISprite>().spriteName });
		Transform cancel = craft.Find("CancelButton/CancelButtonGrid/CancelItem_320");
		Assert.False(cancel.gameObject.activeSelf);
		Assert.True(craft.Find("Label_Empty").gameObject.activeSelf);

		// The bomb's tap asks the server to queue one (the territory scene's make-item events; the
		// repository holds no scenes).
		GameObject events = new GameObject("UIEventMakeItem");
		events.AddComponent<UIEventMakeItem>();
		GameHarness.Press(bomb);
		GS_ITEM_WAITQUE_REQ queued = server.Expect(ePACKET_ID.GS_ITEM_WAITQUE_REQ).GetPacket<GS_ITEM_WAITQUE_REQ>();
		Assert.Equal(new[] { 0, 320, 1 }, new[] { (int)queued.Type, queued.ITEMKIND, (int)queued.Cnt });

		// The server queues it and takes two herbs and the ore: the panel's next frame shows the
		// queued bomb, the herb left, no ore, and the bomb's costs in red for the herbs lacking.
		GS_ITEM_WAITQUE_ACK ack = new GS_ITEM_WAITQUE_ACK { WAITQUECNT = 1, ITEMKIND = 320, FirstRegTime = PublicMethod.GetServerCurTime() };
		ack.RecipeItemKind[0] = 310; ack.RecipeItemCnt[0] = 1;
		ack.RecipeItemKind[1] = 311; ack.RecipeItemCnt[1] = 0;
		server.Reply(() => cancel.gameObject.activeSelf, GameHarness.Packet(ePACKET_ID.GS_ITEM_WAITQUE_ACK, ack));
		Assert.Equal(320, Assert.Single(NrTSingleton<ItemMake>.Instance.GetItemWaitQue().waitQue).Kind);
		Assert.Equal("1", cancel.Find("Label_count").GetComponent<UILabel>().text);
		Assert.False(craft.Find("Label_Empty").gameObject.activeSelf);
		Transform slots = craft.Find("DragPanel/ItemListGrid");
		Assert.Equal(new[] { "herb", "1" }, new[] { slots.GetChild(1).Find("SlicedSprite (Imsi_Swordman)").GetComponent<UISlicedSprite>().spriteName, slots.GetChild(1).Find("Label_count").GetComponent<UILabel>().text });
		Assert.False(slots.GetChild(2).gameObject.activeSelf);
		Assert.Equal("[ff0000]2", bomb.Find("Label_CostResource1").GetComponent<UILabel>().text);
		Assert.False(bomb.GetComponent<UIButtonEx>().isEnabled);

		// The queued bomb's tap cancels it; the server gives the herbs and the ore back.
		GameHarness.Press(cancel);
		GS_ITEM_WAITQUE_REQ cancelled = server.Expect(ePACKET_ID.GS_ITEM_WAITQUE_REQ).GetPacket<GS_ITEM_WAITQUE_REQ>();
		Assert.Equal(new[] { 1, 320, 1 }, new[] { (int)cancelled.Type, cancelled.ITEMKIND, (int)cancelled.Cnt });
		ack = new GS_ITEM_WAITQUE_ACK { WAITQUECNT = 0, ITEMKIND = 320 };
		ack.RecipeItemKind[0] = 310; ack.RecipeItemCnt[0] = 3;
		ack.RecipeItemKind[1] = 311; ack.RecipeItemCnt[1] = 1;
		server.Reply(() => !cancel.gameObject.activeSelf, GameHarness.Packet(ePACKET_ID.GS_ITEM_WAITQUE_ACK, ack));
		Assert.Empty(NrTSingleton<ItemMake>.Instance.GetItemWaitQue().waitQue);
		Assert.True(craft.Find("Label_Empty").gameObject.activeSelf);
		Assert.Equal("3", slots.GetChild(1).Find("Label_count").GetComponent<UILabel>().text);
		Assert.True(bomb.GetComponent<UIButtonEx>().isEnabled);
		Object.Destroy(events);
	}

	[Fact]
	public void TheLobbysMissionRewardShowsItsCashInThePopupThatThenClosesItself()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		LobbyMainDlg lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
		const string Main = "TopLeft/BtnGrid/MainMission/";
		// The resource counters that the reward moves are bound to these scene objects (the repository holds no scenes).
		LobbyMenuTests.SceneObjects("UIEventUnitInfo", "UIEventCash");
		server.Reply(() => LobbyMenuTests.Button<UILabel>(lobby, Main + "Button_Text/Label_MissionTextNum").text == "[00FF0C]3/3",
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_MISSION_INFO_UPDATE_NFY, new GS_SIEGE_MISSION_INFO_UPDATE_NFY { IsEnable = true, Kind = 1, i32Value = 3 }));

		// Mission 1's reward (20 gems) claimed; the server's answer shows it in the popup.
		LobbyMenuTests.Click(LobbyMenuTests.Button<UIButtonEx>(lobby, Main + "Button_GetReward/Sprite_Reward"));
		server.Expect(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_REQ);
		CommonRewardDlg popup = null;
		server.Reply(() => (popup = UIFormManager.Instance.FindUIForm<CommonRewardDlg>("Common_Reward")) != null,
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_ACK, new GS_SIEGE_MISSION_COMPLETE_ACK { Cash = 20, Gold = 100, IsComplete = true, Kind = 1, i32Value = 3 }));
		Assert.True(popup.Visible);
		Transform icon = popup.UIObject.transform.Find("Center/Sprite_IconImage");
		Assert.Equal("Icon_Jade", icon.GetComponent<UISprite>().spriteName);
		Assert.Equal("20", icon.Find("line/Label_Reward").GetComponent<UILabel>().text);

		// It shows, stays a second, fades and closes.
		GameHarness.RunFrames(600, () => !popup.Visible);
		Assert.False(popup.Visible);
	}
}
