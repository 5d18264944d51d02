using System;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class TerritoryHuntTests
{
	const int DogHouse = 58;
	const int Pig = 6003;
	const int Potion = 300;
	const int Beacon = 19;
	const int Archer = 1005;

	[Fact]
	public void TappingAHuntGroupOpensTheHunterWhoseStartSendsTheHuntAndTheRecordsEndInTheResultWithItsItem()
	{
		// With the territory the server sends its units, eight swordmen, and a pig roaming it.
		GS_HUNT_GROUP_INFO_NFY group = new GS_HUNT_GROUP_INFO_NFY { GROUP_IDX = 7, GROUP_KIND = Pig };
		group.MONSTER_KIND[0] = Pig;
		group.MONSTER_LEVEL[0] = 1;
		group.MONSTER_NUM[0] = 1;
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = DogHouse, i64IDX = 104, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = GameDef.KIND_SWORDMAN, i32UnitLevel = 1, i32Cnt = 8 }),
			GameHarness.Packet(ePACKET_ID.GS_HUNT_GROUP_INFO_NFY, group));
		GameHarness.RunFrames(100, () => UnityEngine.Object.FindObjectOfType<HuntUnitController>() != null);

		// The player taps the pig: the hunter lists the swordmen; one is picked and sent.
		UnityEngine.Object.FindObjectOfType<HuntUnitController>().gameObject.SendMessage("OnClick");
		HunterDlg hunter = UIFormManager.Instance.FindUIForm<HunterDlg>(HunterDlg.PrefabName);
		Assert.True(hunter.Visible);
		hunter.UIObject.transform.Find("UnitControlArea/UnitControlGrid").GetChild(0).gameObject.SendMessage("OnClick");
		hunter.UIObject.transform.Find("BattleStartArea/Button_Start").gameObject.SendMessage("OnClick");
		GS_HUNT_START_REQ start = server.Expect(ePACKET_ID.GS_HUNT_START_REQ).GetPacket<GS_HUNT_START_REQ>();
		Assert.Equal(7, start.groupidx);
		Assert.Equal(new[] { Pig, 1, 1 }, new[] { start.MONSTER_KIND[0], start.MONSTER_LEVEL[0], start.MONSTER_NUM[0] });
		Assert.Equal(new[] { GameDef.KIND_SWORDMAN, 1, 1 }, new[] { start.HUNTER_KIND[0], start.HUNTER_LEVEL[0], start.HUNTER_NUM[0] });

		// The server's hunt: a swordman kills the pig. Once the record is played the hunter asks
		// for the spoils; the server gives two potions.
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_HUNT_START_ACK, new GS_HUNT_START_ACK { groupidx = 7, recordcount = 1, isWin = true },
			new Simulator.HuntRecord { killer_unit_uid = NrTSingleton<CUser>.Instance.UID, killer_unit_kind = GameDef.KIND_SWORDMAN, killer_unit_level = 1, dead_unit_uid = 1, dead_unit_kind = Pig, dead_unit_level = 1 }));
		GS_MESSAGE_KEEPER_TAKEOUT_REQ takeout = server.Expect(ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_REQ).GetPacket<GS_MESSAGE_KEEPER_TAKEOUT_REQ>();
		Assert.True(takeout.isWin);
		GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK spoils = new GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK();
		spoils.itemkind[0] = Potion;
		spoils.itemnum[0] = 2;
		Func<HuntResultDlg> result = () => UIFormManager.Instance.FindUIForm<HuntResultDlg>(HuntResultDlg.PrefabName);
		server.Reply(() => result() != null && result().Visible, GameHarness.Packet(ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK, spoils));
		Assert.True(result().Visible);
		Assert.Equal(2, NrTSingleton<Inventory>.Instance.GetItemNum(Potion, 1));
		Assert.Equal("2", result().UIObject.transform.Find("RewardGrid").GetChild(0).Find("Label_RewardNum").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheBeaconsHelpButtonSendsArchersToAGuildFriendAndItsRecordButtonShowsTheSupportReceived()
	{
		// The beacon and eight archers; a guild friend's beacon (level 1, empty) asks for archers.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = Beacon, i64IDX = 105, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = Archer, i32UnitLevel = 1, i32Cnt = 8 }));
		CTerritoryBuilding beacon = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 105L);
		beacon.buildingObj.baseGO.SendMessage("OnClick");
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Help/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_BEACON_FRIEND_LIST_GET_REQ);
		BEACON_FRIEND_INFO friend = new BEACON_FRIEND_INFO { i32BeaconLevel = 1, i32BeaconUnitLimitKind = Archer, i64FriendUID = 2002, i32Score = 10 };
		"ally".CopyTo(0, friend.ID, 0, 4);
		BeaconSettingDlg setting = UIFormManager.Instance.FindUIForm<BeaconSettingDlg>("Beacon_Setting_New3");
		Transform row = setting.UIObject.transform.Find("DragPanel/Grid_FriendListSendSoldier/FriendListSendSoldier_01");
		server.Reply(() => row.gameObject.activeSelf, GameHarness.Packet(ePACKET_ID.GS_BEACON_FRIEND_LIST_GET_ACK, new GS_BEACON_FRIEND_LIST_GET_ACK { FriendCnt = 1 }, friend));
		Assert.Equal("ally", row.Find("UserInfo/Label_Name").GetComponent<UILabel>().text);

		// Its send button: five archers (the archer's beacon count) go to the friend's beacon.
		row.Find("SendButton").gameObject.SendMessage("OnClick");
		GS_BEACON_SET_REQ send = server.Expect(ePACKET_ID.GS_BEACON_SET_REQ).GetPacket<GS_BEACON_SET_REQ>();
		Assert.Equal(new long[] { 2002, Archer, 1 }, new long[] { send.UID, send.UnitKind, send.BeaconLevel });
		server.Reply(() => (int)TerritoryJobsTests.Territory("GetUnitCount", Archer) == 3, GameHarness.Packet(ePACKET_ID.GS_BEACON_SET_ACK,
			new GS_BEACON_SET_ACK { SendUnitKind = Archer, UnitCnt_Cur = 3, BeaconLevel = 1, TotalCapacity = 5, UID = 2002, SendTime = PublicMethod.GetServerCurTime() }));
		Assert.Equal(3, (int)TerritoryJobsTests.Territory("GetUnitCount", Archer));
		Assert.True(row.Find("Label_have_supported").gameObject.activeSelf);
		Assert.False(row.Find("SendButton").gameObject.activeSelf);

		// The record button: the beacon asks for archers by default, and the server's history is listed.
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_SupportUnitConditon/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GS_BEACON_LIMITINFO_SET_REQ limit = server.Expect(ePACKET_ID.GS_BEACON_LIMITINFO_SET_REQ).GetPacket<GS_BEACON_LIMITINFO_SET_REQ>();
		Assert.Equal(new[] { Archer, 5 }, new[] { limit.UnitKind, limit.Count });
		BEACON_UNIT_HISTORY_INFO history = new BEACON_UNIT_HISTORY_INFO { SendTime = PublicMethod.GetServerCurTime() };
		"ally".CopyTo(0, history.szNickName, 0, 4);
		history.UnitKind[0] = Archer;
		history.UnitCnt[0] = 5;
		BeaconRecordDlg record = UIFormManager.Instance.FindUIForm<BeaconRecordDlg>(BeaconRecordDlg.FORM_NAME);
		server.Reply(() => (int)TerritoryJobsTests.Territory("GetBeaconUnitHistoryCnt") == 1, GameHarness.Packet(ePACKET_ID.GS_BEACONUNIT_HISTORY_GET_ACK, new GS_BEACONUNIT_HISTORY_GET_ACK { Cnt = 1 }, history));
		Transform line = record.UIObject.transform.Find("RecordPanel/Grid_RecordPanel/BeaconRecord_New3_01");
		Assert.True(line.gameObject.activeSelf);
		Assert.Equal("ally", line.Find("Label_Char").GetComponent<UILabel>().text);
		Assert.EndsWith(" 5", line.Find("Label_Soldier").GetComponent<UILabel>().text);
	}
}
