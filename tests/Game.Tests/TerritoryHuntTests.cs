/*
 * Drives the territory's hunt, beacon, rock, trap and merchant features through their interface,
 * as a player would, by sending OnClick to the objects and buttons the game makes. Each test first
 * enters the territory through TerritoryJobsTests.EnterTerritory, with the buildings and extra
 * entry packets it needs, and gets back the server side of the connection. The pattern is always
 * tap, then server.Expect for the request the tap must send, then assertions on its fields, then
 * server.Reply with a condition that runs frames until the client shows the answer. The order
 * matters: a request is awaited before its answer is sent, and game singletons such as CUser,
 * Inventory and TerritoryMap carry state between steps.
 */
using System;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, so these classes never touch the
/// shared game singletons and scene at the same time.
/// </summary>
[Collection("Game")]
public class TerritoryHuntTests
{
	/// <summary>
	/// Kind numbers for buildings, monsters, items and units; the tests only need them to match
	/// between the packets they send and the requests they check.
	/// </summary>
	const int DogHouse = 58;
	const int Pig = 6003;
	const int Potion = 300;
	const int Beacon = 19;
	const int Archer = 1005;
	const int Rock = 7001;
	const int Caltrop = 2002;

	[Fact]
	public void TappingAHuntGroupOpensTheHunterWhoseStartSendsTheHuntAndTheRecordsEndInTheResultWithItsItem()
	{
		// With the territory the server sends its units, eight swordmen, and a pig roaming it.
		GS_HUNT_GROUP_INFO_NFY group = new GS_HUNT_GROUP_INFO_NFY { GROUP_IDX = 7, GROUP_KIND = Pig };
		// Slot 0 of the group's arrays holds one pig at level 1; the start request below must echo
		// these same three values.
		group.MONSTER_KIND[0] = Pig;
		group.MONSTER_LEVEL[0] = 1;
		group.MONSTER_NUM[0] = 1;
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = DogHouse, i64IDX = 104, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = GameDef.KIND_SWORDMAN, i32UnitLevel = 1, i32Cnt = 8 }),
			GameHarness.Packet(ePACKET_ID.GS_HUNT_GROUP_INFO_NFY, group));

		// The player taps the pig: the hunter lists the swordmen; one is picked and sent.
		UnityEngine.Object.FindObjectOfType<HuntUnitController>().gameObject.SendMessage("OnClick");
		HunterDlg hunter = UIFormManager.Instance.FindUIForm<HunterDlg>(HunterDlg.PrefabName);
		Assert.True(hunter.Visible);
		// Row 0 of the unit grid is the swordmen, the only unit kind the entry sent; one of the
		// eight goes out, so HUNTER_NUM is 1.
		hunter.UIObject.transform.Find("UnitControlArea/UnitControlGrid").GetChild(0).gameObject.SendMessage("OnClick");
		hunter.UIObject.transform.Find("BattleStartArea/Button_Start").gameObject.SendMessage("OnClick");
		// Expect throws a TimeoutException when no such request comes, which RiceOfferedForGems in
		// TerritoryJobsTests relies on.
		GS_HUNT_START_REQ start = server.Expect(ePACKET_ID.GS_HUNT_START_REQ).GetPacket<GS_HUNT_START_REQ>();
		Assert.Equal(7, start.groupidx);
		Assert.Equal(new[] { Pig, 1, 1 }, new[] { start.MONSTER_KIND[0], start.MONSTER_LEVEL[0], start.MONSTER_NUM[0] });
		Assert.Equal(new[] { GameDef.KIND_SWORDMAN, 1, 1 }, new[] { start.HUNTER_KIND[0], start.HUNTER_LEVEL[0], start.HUNTER_NUM[0] });

		// The server's hunt: a swordman kills the pig. Once the record is played the hunter asks
		// for the spoils; the server gives two potions.
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_HUNT_START_ACK, new GS_HUNT_START_ACK { groupidx = 7, recordcount = 1, isWin = true },
			new Simulator.HuntRecord { killer_unit_uid = NrTSingleton<CUser>.Instance.UID, killer_unit_kind = GameDef.KIND_SWORDMAN, killer_unit_level = 1, dead_unit_uid = 1, dead_unit_kind = Pig, dead_unit_level = 1 }));
		// The reply before this passes a condition that never holds, so it runs all its frames and
		// the record has time to play before the take-out request is looked for.
		GS_MESSAGE_KEEPER_TAKEOUT_REQ takeout = server.Expect(ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_REQ).GetPacket<GS_MESSAGE_KEEPER_TAKEOUT_REQ>();
		Assert.True(takeout.isWin);
		GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK spoils = new GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK();
		// Slot 0 of the spoils is two potions: the inventory must then hold 2 and the result's
		// first reward row must read "2".
		spoils.itemkind[0] = Potion;
		spoils.itemnum[0] = 2;
		Func<HuntResultDlg> result = () => UIFormManager.Instance.FindUIForm<HuntResultDlg>(HuntResultDlg.PrefabName);
		// Reply stops as soon as the result dialog is shown, so the checks below see it right
		// away.
		server.Reply(() => result() != null && result().Visible, GameHarness.Packet(ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK, spoils));
		Assert.True(result().Visible);
		Assert.Equal(2, NrTSingleton<Inventory>.Instance.GetItemNum(Potion, 1));
		Assert.Equal("2", result().UIObject.transform.Find("RewardGrid").GetChild(0).Find("Label_RewardNum").GetComponent<UILabel>().text);
	}


	[Fact]
	public void AHuntGroupWithoutHuntMonstersIsGivenUp()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO { i32BuildKind = DogHouse, i64IDX = 104, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
		// Swordmen are no hunt monsters: the game asks the server to destroy the group.
		GS_HUNT_GROUP_INFO_NFY group = new GS_HUNT_GROUP_INFO_NFY { GROUP_IDX = 8, GROUP_KIND = GameDef.KIND_SWORDMAN };
		// A group whose only monster is the swordman, three of them; the client answers with a
		// destroy request carrying GROUP_IDX 8.
		group.MONSTER_KIND[0] = GameDef.KIND_SWORDMAN;
		group.MONSTER_LEVEL[0] = 1;
		group.MONSTER_NUM[0] = 3;
		// Sent straight over the connection without waiting, because the Expect in the assertion
		// does the waiting.
		server.Connection.Send(GameHarness.Packet(ePACKET_ID.GS_HUNT_GROUP_INFO_NFY, group));
		Assert.Equal(8, server.Expect(ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ).GetPacket<GS_HUNT_DESTROY_GROUP_REQ>().GROUP_IDX);
	}
	[Fact]
	public void TheBeaconsHelpButtonSendsArchersToAGuildFriendAndItsRecordButtonShowsTheSupportReceived()
	{
		// The beacon and eight archers; a guild friend's beacon (level 1, empty) asks for archers.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = Beacon, i64IDX = 105, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = Archer, i32UnitLevel = 1, i32Cnt = 8 }));
		// The id is a long literal because Call looks the method up by the runtime types of its
		// arguments; 105 as an int would look for a GetBuilding(int) overload.
		CTerritoryBuilding beacon = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 105L);
		beacon.buildingObj.baseGO.SendMessage("OnClick");
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		// The click goes to the button's Sprite_BtnFrame child, as with every panel button in
		// these tests.
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Help/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		// The friend list is requested first, and only after that is its answer sent.
		server.Expect(ePACKET_ID.GS_BEACON_FRIEND_LIST_GET_REQ);
		BEACON_FRIEND_INFO friend = new BEACON_FRIEND_INFO { i32BeaconLevel = 1, i32BeaconUnitLimitKind = Archer, i64FriendUID = 2002, i32Score = 10 };
		"ally".CopyTo(0, friend.ID, 0, 4);
		BeaconSettingDlg setting = UIFormManager.Instance.FindUIForm<BeaconSettingDlg>("Beacon_Setting_New3");
		Transform row = setting.UIObject.transform.Find("DragPanel/Grid_FriendListSendSoldier/FriendListSendSoldier_01");
		// FriendListSendSoldier_01 is the list's first row; the reply waits until it has become
		// active with the friend's entry.
		server.Reply(() => row.gameObject.activeSelf, GameHarness.Packet(ePACKET_ID.GS_BEACON_FRIEND_LIST_GET_ACK, new GS_BEACON_FRIEND_LIST_GET_ACK { FriendCnt = 1 }, friend));
		Assert.Equal("ally", row.Find("UserInfo/Label_Name").GetComponent<UILabel>().text);

		// Its send button: five archers (the archer's beacon count) go to the friend's beacon.
		row.Find("SendButton").gameObject.SendMessage("OnClick");
		GS_BEACON_SET_REQ send = server.Expect(ePACKET_ID.GS_BEACON_SET_REQ).GetPacket<GS_BEACON_SET_REQ>();
		// The three fields are widened to long so that a single assertion compares them: friend
		// 2002, archers, beacon level 1.
		Assert.Equal(new long[] { 2002, Archer, 1 }, new long[] { send.UID, send.UnitKind, send.BeaconLevel });
		// The wait ends when the territory counts 3 archers, that is the 8 it had less the 5 sent.
		server.Reply(() => (int)TerritoryJobsTests.Territory("GetUnitCount", Archer) == 3, GameHarness.Packet(ePACKET_ID.GS_BEACON_SET_ACK,
			new GS_BEACON_SET_ACK { SendUnitKind = Archer, UnitCnt_Cur = 3, BeaconLevel = 1, TotalCapacity = 5, UID = 2002, SendTime = PublicMethod.GetServerCurTime() }));
		Assert.Equal(3, (int)TerritoryJobsTests.Territory("GetUnitCount", Archer));
		// Once the support is sent, the row swaps its send button for the have-supported label.
		Assert.True(row.Find("Label_have_supported").gameObject.activeSelf);
		Assert.False(row.Find("SendButton").gameObject.activeSelf);

		// The record button: the beacon asks for archers by default, and the server's history is listed.
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_SupportUnitConditon/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GS_BEACON_LIMITINFO_SET_REQ limit = server.Expect(ePACKET_ID.GS_BEACON_LIMITINFO_SET_REQ).GetPacket<GS_BEACON_LIMITINFO_SET_REQ>();
		// With no setting made, the beacon's limit request asks for archers, 5 of them.
		Assert.Equal(new[] { Archer, 5 }, new[] { limit.UnitKind, limit.Count });
		BEACON_UNIT_HISTORY_INFO history = new BEACON_UNIT_HISTORY_INFO { SendTime = PublicMethod.GetServerCurTime() };
		"ally".CopyTo(0, history.szNickName, 0, 4);
		// Slot 0 of the history entry: 5 archers sent by "ally".
		history.UnitKind[0] = Archer;
		history.UnitCnt[0] = 5;
		BeaconRecordDlg record = UIFormManager.Instance.FindUIForm<BeaconRecordDlg>(BeaconRecordDlg.FORM_NAME);
		// With no arguments, Call looks up the parameterless GetBeaconUnitHistoryCnt; the wait
		// ends once the one entry is stored.
		server.Reply(() => (int)TerritoryJobsTests.Territory("GetBeaconUnitHistoryCnt") == 1, GameHarness.Packet(ePACKET_ID.GS_BEACONUNIT_HISTORY_GET_ACK, new GS_BEACONUNIT_HISTORY_GET_ACK { Cnt = 1 }, history));
		Transform line = record.UIObject.transform.Find("RecordPanel/Grid_RecordPanel/BeaconRecord_New3_01");
		Assert.True(line.gameObject.activeSelf);
		Assert.Equal("ally", line.Find("Label_Char").GetComponent<UILabel>().text);
		// Only the count at the label's end is checked, not the text before it.
		Assert.EndsWith(" 5", line.Find("Label_Soldier").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ARockIsRemovedFromItsPanelAndAnEmptyTrapIsRechargedForRice()
	{
		// With the territory: a rock (2 x 2 cells at (50, 50)) and an empty trap.
		NATURAL_OBJECT_INFO rock = new NATURAL_OBJECT_INFO { i32Cell_X = 50, i32Cell_Y = 50, i32Type = 2, i32Size_X = 2, i32Size_Y = 2, i32Kind = Rock, i64Idx = 900, i32Level = 1 };
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = Caltrop, i64IDX = 106, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_NATURAL_OBJECT_SET_NFY, new GS_NATURAL_OBJECT_SET_NFY(), rock));
		// A 2 x 2 rock at (50, 50) covers cells 50 to 51 on both axes, so (51, 51) is blocked.
		Assert.True(NrTSingleton<TerritoryMap>.Instance.GetCell(51, 51).Block);

		// The rock's panel: its demolish button sends the removal; the server's worker takes it away and pays 100 rice.
		UnityEngine.Object.FindObjectOfType<CNaturalComponent>().gameObject.SendMessage("OnClick");
		// This grid is kept and clicked again for the trap below, which relies on the trap's panel
		// being this same dialog object.
		Transform grid = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid");
		grid.Find("Btn_Demolish/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GS_NATURAL_OBJECT_REMOVE_START_REQ remove = server.Expect(ePACKET_ID.GS_NATURAL_OBJECT_REMOVE_START_REQ).GetPacket<GS_NATURAL_OBJECT_REMOVE_START_REQ>();
		Assert.Equal(new long[] { 900, Rock, 1 }, new long[] { remove.i64Idx, remove.i32Kind, remove.i32Level });
		// The server starts it: the engineer comes out and walks up to the rock to break it.
		CNaturalObj stone = (CNaturalObj)TerritoryJobsTests.Territory("NO_GetObject", 900L);
		// The engineer is read afresh on each call, since the worker appears only after the
		// server's start and is gone again after the removal ends.
		Func<TUnitObj> engineer = () => (TUnitObj)stone.GetWorkerObj(0);
		// Reply runs up to 900 frames until the engineer attacks; Faults collects the exceptions
		// logged meanwhile, and there must be none.
		Assert.Empty(LobbyMenuMoreTests.Faults(() => server.Reply(900, () => engineer() != null && engineer().aniControl.State == AnimationController.eState.Attack,
			GameHarness.Packet(ePACKET_ID.GS_NATURAL_OBJECT_REMOVE_START_ACK, new GS_NATURAL_OBJECT_REMOVE_START_ACK { i32State = (int)CNaturalObj.eObjectState.OS_REMOVE, i64Idx = 900, i64RemoveCompleteTime = PublicMethod.GetServerCurTime() + 60, i32Kind = Rock, i64WorkerIDX = 1 }))));
		Assert.Equal(GameDef.KIND_ENGINEER, engineer().kind);
		Assert.Equal(AnimationController.eState.Attack, engineer().aniControl.State);
		// Again a condition that never holds, so the removal's end is handled in full before the
		// checks.
		server.Reply(() => false,
			GameHarness.Packet(ePACKET_ID.GS_NATURAL_OBJECT_REMOVE_END_NFY, new GS_NATURAL_OBJECT_REMOVE_END_NFY { i64Idx = 900, i64WorkerIDX = 1, i32Gold_Add = 100, i32Gold_Cur = 5100 }));
		Assert.Null(UnityEngine.Object.FindObjectOfType<CNaturalComponent>());
		Assert.Null(engineer());
		// The end notice's gold fields carry the rice: 5,000 at entry plus the 100 added gives
		// 5,100.
		Assert.Equal(5100, (int)TerritoryJobsTests.Territory("GetRice"));

		// The trap's panel: its recharge costs 100 rice; the server's answer fills it.
		CTerritoryBuilding trap = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 106L);
		trap.buildingObj.baseGO.SendMessage("OnClick");
		grid.Find("Btn_RechargePowder/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GS_TRAP_RECHARGE_REQ recharge = server.Expect(ePACKET_ID.GS_TRAP_RECHARGE_REQ).GetPacket<GS_TRAP_RECHARGE_REQ>();
		// One trap is recharged: slot 0 names it and slot 1 stays 0.
		Assert.Equal(106, recharge.buildid[0]);
		Assert.Equal(0, recharge.buildid[1]);
		// 5,100 rice less the recharge's 100 leaves 5,000; the cash echoes the current amount, so
		// it stays as it is.
		GS_TRAP_RECHARGE_ACK filled = new GS_TRAP_RECHARGE_ACK { rice_cur = 5000, cash_cur = NrTSingleton<CUser>.Instance.Cash };
		filled.buildid[0] = 106;
		// Subkind 1 is the trap's filled state, which the reply waits for.
		filled.subkind[0] = 1;
		server.Reply(() => trap.subkind == 1, GameHarness.Packet(ePACKET_ID.GS_TRAP_RECHARGE_ACK, filled));
		Assert.Equal(1, trap.subkind);
		Assert.Equal(5000, (int)TerritoryJobsTests.Territory("GetRice"));
	}

	[Fact]
	public void AMerchantWalksIntoTheTerritoryAndItsSecretMarketTradesAPotion()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		// The server's secret market sheet (a potion, for no materials) and a merchant in this territory for an hour.
		GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY sheet = new GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY { cash = NrTSingleton<CUser>.Instance.Cash };
		// Every slot gets an empty recipe, and only slot 0 names an item: the potion at level 1,
		// with no materials.
		for (int i = 0; i < sheet.order_sheet.Length; ++i)
			sheet.order_sheet[i] = new ItemRecipe();
		sheet.order_sheet[0].item_kind = Potion;
		sheet.order_sheet[0].item_level = 1;
		// Both packets go in one reply, which waits for the merchant's controller to appear; the
		// merchant carries this player's UID and leaves in an hour.
		server.Reply(() => UnityEngine.Object.FindObjectOfType<MerchantController>() != null,
			GameHarness.Packet(ePACKET_ID.GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY, sheet),
			GameHarness.Packet(ePACKET_ID.GS_MERCHANT_SET_NFY, new GS_MERCHANT_SET_NFY { i64MerchantUID = NrTSingleton<CUser>.Instance.UID, i64Elimination = PublicMethod.GetServerCurTime() + 3600 }));

		// The player taps the merchant, picks the potion and trades for it.
		UnityEngine.Object.FindObjectOfType<MerchantController>().gameObject.SendMessage("OnClick");
		SecretmarketDlg market = UIFormManager.Instance.FindUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME);
		Assert.True(market.Visible);
		// Row 0 of the goods is the potion, the only item on the sheet; the start button then
		// trades for it.
		market.UIObject.transform.Find("RandomMarket/Grid_Goods").GetChild(0).gameObject.SendMessage("OnClick");
		market.UIObject.transform.Find("RandomMarket/Button_Start").gameObject.SendMessage("OnClick");
		GS_ITEM_MAKE_REQ trade = server.Expect(ePACKET_ID.GS_ITEM_MAKE_REQ).GetPacket<GS_ITEM_MAKE_REQ>();
		// One potion at level 1, in one group.
		Assert.Equal(new[] { Potion, 1, 1 }, new[] { trade.Make_ItemKind, trade.Make_ItemLevel, trade.Make_ItemGroupNum });
		Assert.True(trade.isSecret);
		// The wait ends when the inventory holds exactly one potion at level 1, so nothing else
		// added one.
		server.Reply(() => NrTSingleton<Inventory>.Instance.GetItemNum(Potion, 1) == 1, GameHarness.Packet(ePACKET_ID.GS_ITEM_MAKE_ACK,
			new GS_ITEM_MAKE_ACK { MakeItemKind = Potion, MakeItemLevel = 1, MakeItemNum = 1, Daily_Item_get_count = 1, Cash = NrTSingleton<CUser>.Instance.Cash }));
		Assert.Equal(1, NrTSingleton<Inventory>.Instance.GetItemNum(Potion, 1));
	}

	[Fact]
	public void TheServersMerchantListReservesEachMerchantItNames()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		// Merchants are keyed by UID: an entry with this player's UID belongs to this territory.
		long me = NrTSingleton<CUser>.Instance.UID;
		// Both merchants in the list stay for an hour from the server's current time.
		long hour = PublicMethod.GetServerCurTime() + 3600;
		// The merchant of an earlier visit has left; then the server's list names two merchants,
		// another territory's and, second, this one's, who walks in.
		server.Reply(() => UnityEngine.Object.FindObjectOfType<MerchantController>() == null,
			GameHarness.Packet(ePACKET_ID.GS_MERCHANT_DELETE_NFY, new GS_MERCHANT_DELETE_NFY { i64MerchantUID = me }));
		// The list names me + 1 first and me second; the reply ends once a MerchantController is
		// back in the scene.
		server.Reply(() => UnityEngine.Object.FindObjectOfType<MerchantController>() != null,
			GameHarness.Packet(ePACKET_ID.GS_MERCHANT_GET_ACK, new GS_MERCHANT_GET_ACK { i32MerchantCnt = 2 },
				new CMerchant.tMerchantInfo { i64UID = me + 1, i64Elimination = hour }, new CMerchant.tMerchantInfo { i64UID = me, i64Elimination = hour }));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MerchantController>());
	}
}
