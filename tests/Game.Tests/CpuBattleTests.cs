using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CpuBattleTests
{
	const long Cpu = -2;

	[Fact]
	public void ASlotSetToTheComputerStartsTheCpuBattleWhoseGiveUpSendsItsResultWhoseTeamResultChatsInTheBattleRoomAndLeavesForTheLobby()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		Simulator.Simulator sim = StartCpuBattle(server);
		// The computer plays its script: short of room for units, it builds a farm by the rice
		// that the map puts beside the start places, and the farm's worker comes out when it is done.
		GameHarness.RunFrames(1500, () => sim.battleRoom.GetUserUnitList(Cpu).Any(u => u.Kind == GameDef.KIND_WORKER));
		Simulator.BattleUnit farm = Assert.Single(sim.battleRoom.GetUserUnitList(Cpu), u => u.Kind == GameDef.KIND_FARM);
		Assert.False(farm.IsBuild);
		Assert.Contains(sim.battleRoom.GetDecoUnitList(), u => GameDef.IsResourceObject(u.Kind) && NkArithmeticD.Distance2DFromVec3(u.CenterPos, farm.Pos) <= 8.0);
		Assert.Contains(sim.battleRoom.GetUserUnitList(Cpu), u => u.Kind == GameDef.KIND_WORKER);

		// He gives up from the HUD's menu (the battle scene's quest event object, whose quest talk
		// the give-up hides, made as the scene would hold it): the end goes out with the result.
		new GameObject("UIEventQuest").AddComponent<UIEventQuest>();
		AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>(AttackMainPvPDlg.UI_NAME);
		BattleJobsTests.Button(hud, "Button_Menu").SendMessage("OnClick");
		PvPMenuPopUpDlg menu = UIFormManager.Instance.FindUIForm<PvPMenuPopUpDlg>("AttackMain_PVP_MenuPopup");
		BattleJobsTests.Button(menu, "Button_EndBattle").SendMessage("OnClick");
		SpecialMsgBoxDlg box = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
		Assert.False(box.UIObject.transform.FindChild("Button_Type1").gameObject.activeSelf);
		box.UIObject.transform.FindChild("Button_Type2").FindChild("Button_Yes").gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(600, () => sim.isEndSim);
		GS_PVP_PLUNDER_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_SET_REQ>();
		Assert.Equal(1, result.i32PVPGroundMapID);
		Assert.Equal(new long[] { me, Cpu, 0, 0, 0 }, result.i64UIDs);

		// The server's result shows the battle's end.
		server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME) != null,
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_NFY, new GS_PVP_PLUNDER_RESULT_SET_NFY { byWinnerTeam = 2, i64UIDs = new long[] { me, Cpu, 0, 0, 0 }, i32RewardExploit = new[] { 12, 30, 0, 0, 0 }, i32BuffExploit = new[] { 3, 0, 0, 0, 0 } }));
		PVP_BattleResultDlg shown = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
		Assert.NotNull(shown);

		// Its OK shows the team result, each slot with its exploit, whose close leaves it for the
		// lobby; the battle's buildings and units go with it.
		shown.UIObject.transform.Find("CenterAnchor/Info/CloseButton/CloseButton").gameObject.SendMessage("OnClick");
		PVP_BattleResultAllDlg all = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("pvp_battleresultall2");
		Transform members = all.UIObject.GetComponentsInChildren<UIGrid>(true).Single(g => g.name == "Grid_Member").transform;
		Assert.Equal(new[] { "15", "30" }, new[] { "Member0", "Member1" }.Select(m => members.Find(m + "/Label_Point").GetComponent<UILabel>().text));
		// Its chat button opens the chat on the battle-room tab: a typed line goes out to the
		// battle room, and the server's battle-room line shows in the team result's list.
		BattleJobsTests.Button(all, "Button_OpenChat").SendMessage("OnClick");
		ChatDlg chat = UIFormManager.Instance.FindUIForm<ChatDlg>(ChatDlg.UI_NAME);
		Assert.True(chat.Visible && chat.transform.Find("Tab/Checkbox_BattleRoom").GetComponent<UIToggle>().value);
		CustomUIInput input = chat.transform.Find("InputContents/Input").GetComponent<CustomUIInput>();
		input.value = "gg";
		input.Submit();
		Assert.Equal((byte)ChatManager.eChatType.CT_BATTLEROOM, server.Expect(ePACKET_ID.GS_CHAT_REQ).GetPacket<GS_CHAT_REQ>().ChatType);
		var lines = (System.Collections.Generic.List<string>)typeof(UITextList).GetField("mParagraphs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(all.UIObject.transform.Find("TextList_Chat").GetComponent<UITextList>());
		server.Reply(() => lines.Count > 0, GameHarness.Packet(ePACKET_ID.GS_CHAT_ACK, new GS_CHAT_ACK { SenderUID = me + 1, SenderName = LobbyMenuTests.Name("rival"), Msg = "gg".PadRight(100, '\0').ToCharArray(), ChatType = (int)ChatManager.eChatType.CT_BATTLEROOM }));
		Assert.Equal(new[] { "[e98e4c][ rival ][-] [e98e4c]gg[-]" }, lines);
		BattleJobsTests.Button(all, "CloseButton").SendMessage("OnClick");
		Assert.Equal(me, server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_EXIT_REQ>().i64UID);
		Assert.Empty(LobbyMenuMoreTests.Faults(() => GameHarness.RunFrames(300, () => { GameHarness.LobbyScene(); return GameHarness.LobbyMainOpen(); })));
		Assert.True(GameHarness.LobbyMainOpen());
	}

	[Fact]
	public void TheRoomsChangesGivenBackKeepTheirPlayersSeated()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		PVP_FreeRoomDlg room = BattleJobsTests.MadeRoom(server);

		// The chief picks his general on his slot: the change (type 1) comes back, and he stays
		// in his room.
		SlotButton(room, 0, "Sprite_Nation/Sprite_Btn").SendMessage("OnClick");
		PVP_GeneralChange picker = UIFormManager.Instance.FindUIForm<PVP_GeneralChange>(string.Empty);
		picker.UIObject.transform.Find("General/Slot1/pvp_seletedGeneral").gameObject.SendMessage("OnClick");
		GS_PVP_TYPE_CHANGE_REQ general = server.Expect(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ).GetPacket<GS_PVP_TYPE_CHANGE_REQ>();
		Assert.Equal((1, (byte)0, 1021), (general.i32RoomChangeType, general.bySlotPos, general.i32SelectIndex));
		PVP_USER_INFO chief = new PVP_USER_INFO { UID = me, IsSlotInPlayer = true, Team = 1, Level = 1, Nation = 1, IsReady = 1, Kind = 1021, byIsChief = 1 };
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = 0, userslot = chief, i32RoomChangeType = general.i32RoomChangeType, i32SelectIndex = 1021 }));
		Assert.True(room.Visible);

		// A rival in the second slot gets ready: he is shown ready in his seat.
		PVP_USER_INFO rival = new PVP_USER_INFO { UID = me + 1, IsSlotInPlayer = true, Team = 2, bySlotIndex = 1, Level = 1, Nation = 1, IsReady = 1, Kind = 1021 };
		"rival".ToCharArray().CopyTo(rival.NickName, 0);
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = 1, userslot = rival, i32RoomChangeType = (int)PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_READY }));
		Assert.Equal("rival", SlotButton(room, 1, "Label_Name").GetComponent<UILabel>().text);
		Assert.True(SlotButton(room, 1, "Sprite_Face/Label_Ready").activeSelf);
		Assert.True(room.Visible);
	}

	[Fact]
	public void AStartWhoseCountEndsWithTheRivalNotReadyCanBeTappedAgain()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		PVP_FreeRoomDlg room = BattleJobsTests.MadeRoom(server);
		PVP_USER_INFO rival = new PVP_USER_INFO { UID = me + 1, IsSlotInPlayer = true, Team = 2, bySlotIndex = 1, Level = 1, Nation = 1, IsReady = 1, Kind = 1021 };
		System.Func<byte[]> seat = () => NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = 1, userslot = rival, i32RoomChangeType = (int)PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_READY });
		UIButton start = BattleJobsTests.Button(room, "Btn_Start").GetComponent<UIButton>();

		// The chief starts with the rival ready; the rival is no longer ready when the count ends,
		// so no battle is asked for and the start comes back.
		server.Reply(() => false, seat());
		start.SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ);
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_NFY, new GS_PVP_GAMESTART_COUNTDOWN_NFY { i64ChiefUID = me }));
		rival.IsReady = 0;
		server.Reply(() => false, seat());
		GameHarness.RunFrames(300, () => start.isEnabled);
		Assert.Equal(0, server.Unread);

		// The rival ready again, the chief's next tap counts down anew.
		rival.IsReady = 1;
		server.Reply(() => false, seat());
		start.SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ);
	}

	[Fact]
	public void HisGeneralSentAtTheComputersPalaceBringsItDownAndTheBattleEndsWithHisTeamTheWinner()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		Simulator.Simulator sim = StartCpuBattle(server);
		Simulator.BattleUnit barrack = sim.battleRoom.GetUserUnitList(Cpu).Single(u => u.Kind == 10);
		Simulator.BattleUnit palace = sim.battleRoom.GetUserUnitList(Cpu).Single(u => u.Kind == GameDef.KIND_PALACE);

		// His palace's make grid offers the generals of his table he holds, 1030 first at his
		// price, and makes 1021 (alone with the computer, the battle queues him itself); his side
		// button and a drag onto the computer's palace, unseen in the fog, send him there across
		// the map.
		MainCameraController.CamMain.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Transform cell = null;
		Assert.Empty(LobbyMenuMoreTests.Faults(() => cell = PvpCommandTests.Ranked.MakeCell(sim.battleRoom.GetUserUnitList(me).Single(u => u.Kind == GameDef.KIND_PALACE), 1021)));
		Transform first = cell.parent.Cast<Transform>().First(c => c.gameObject.activeSelf);
		Assert.Equal((object)1030, first.GetComponent<UIButtonEx>().data);
		Assert.Equal("0", first.Find("Label_price").GetComponent<UILabel>().text);
		GameHarness.Press(cell);
		Simulator.BattlePlayer player = sim.battleRoom.GetPlayer(me);
		GameHarness.RunFrames(1500, () => player.GetGeneral(1021) != null);
		AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>(AttackMainPvPDlg.UI_NAME);
		Transform side = hud.UIObject.GetComponentsInChildren<UIGrid>(true).Single(g => g.name == "Grid_PvpGeneral").transform;
		side.Cast<Transform>().Single(c => c.gameObject.activeSelf && c.GetComponent<UIButtonEx>().data is int kind && kind == 1021).gameObject.SendMessage("OnClick");
		PvpCommandTests.Ranked.Drag(new Vector3(9.5f, 0f, 12.5f), new Vector3((float)palace.CenterPos.x, 0f, (float)palace.CenterPos.z));
		GS_PVP_GENERAL_TARGETING_REQ target = server.Expect(ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ).GetPacket<GS_PVP_GENERAL_TARGETING_REQ>();
		Assert.Equal((-10000, 19f, 19f), (target.i32SelUnitID, (float)System.Math.Round(target.x), (float)System.Math.Round(target.y)));

		// He attacks the buildings he meets on his way, then the palace; its fall ends the
		// battle, his own palace untouched, and the result goes out with his team the winner.
		GameHarness.RunFrames(6000, () => sim.isEndSim);
		Assert.True(GameDef.IsTargetDead(barrack));
		Assert.Equal(0, palace.HP);
		Assert.Equal(1000, sim.battleRoom.GetUserUnitList(me).Single(u => u.Kind == GameDef.KIND_PALACE).HP);
		GS_PVP_PLUNDER_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_SET_REQ>();
		Assert.Equal((byte)1, result.byWinnerTeam);
		Assert.Equal(new long[] { me, Cpu, 0, 0, 0 }, result.i64UIDs);
	}

	/// <summary>
	/// The chief of a made room sets its second slot to the computer and starts: the battle
	/// against the computer, the room left.
	/// </summary>
	static Simulator.Simulator StartCpuBattle(GameHarness.GameServer server)
	{
		long me = NrTSingleton<CUser>.Instance.UID;
		PVP_FreeRoomDlg room = BattleJobsTests.MadeRoom(server);

		// The chief closes the second slot, which waits for a player, and sets it to the computer.
		SlotButton(room, 1, "Sprite_Out/Sprite").SendMessage("OnClick");
		GS_PVP_TYPE_CHANGE_REQ close = server.Expect(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ).GetPacket<GS_PVP_TYPE_CHANGE_REQ>();
		Assert.Equal(1, close.bySlotPos);
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = 1, userslot = new PVP_USER_INFO { bySlotIndex = 1, Team = 2 }, i32RoomChangeType = close.i32RoomChangeType }));
		Assert.True(SlotButton(room, 1, "OpenSlot").activeSelf);

		SlotButton(room, 1, "OpenSlot/Label_Npc/Sprite_Bg").SendMessage("OnClick");
		GS_PVP_TYPE_CHANGE_REQ npc = server.Expect(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ).GetPacket<GS_PVP_TYPE_CHANGE_REQ>();
		Assert.Equal(((int)PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_NPC, (byte)1), (npc.i32RoomChangeType, npc.bySlotPos));
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = 1, userslot = Computer(), i32RoomChangeType = npc.i32RoomChangeType }));
		Assert.Equal("NPC", SlotButton(room, 1, "Label_Name").GetComponent<UILabel>().text);

		// The start counts down as the server says, then asks for the battle against the computer.
		BattleJobsTests.Button(room, "Btn_Start").SendMessage("OnClick");
		Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ).GetPacket<GS_PVP_GAMESTART_COUNTDOWN_REQ>().i32RoomID);
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_NFY, new GS_PVP_GAMESTART_COUNTDOWN_NFY { i64ChiefUID = me }));
		GameHarness.RunFrames(300, () => server.Unread > 0);
		GS_PVP_CPUBATTLE_REQ start = server.Expect(ePACKET_ID.GS_PVP_CPUBATTLE_REQ).GetPacket<GS_PVP_CPUBATTLE_REQ>();
		Assert.Equal((1, 9), (start.i32Type, start.i32RoomID));

		GS_PVP_CPUBATTLE_ACK ack = new GS_PVP_CPUBATTLE_ACK { GroundMapKind = 1, PvpMapKind = 1, i32RandSeed = 7, byBattleType = 2, i32RoomId = 9 };
		ack.UserInfos[0] = new PVP_USER_INFO { UID = me, IsSlotInPlayer = true, Team = 1, Level = 1, Nation = 1, IsReady = 1, Kind = 1021, byIsChief = 1 };
		ack.UserInfos[1] = Computer();
		ack.UserInfos[1].MapPosIndex = 1;
		Simulator.Simulator sim = BattleJobsTests.Battle(server, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_CPUBATTLE_ACK, ack));
		Assert.Equal("cpu_battle", GlobalFunc.battle_mode);
		// The computer's seat is played by the simulator's CPU; the room is left as the battle starts.
		Assert.NotNull(sim.battleRoom.GetPlayer(Cpu).battleCPU);
		server.Expect(ePACKET_ID.GS_PVP_LEAVEROOM_REQ);
		GameHarness.RunFrames(150, () => false);
		return sim;
	}

	/// <summary>The computer player the server puts in a slot: ready, on the second team.</summary>
	static PVP_USER_INFO Computer()
	{
		PVP_USER_INFO cpu = new PVP_USER_INFO { UID = Cpu, IsSlotInPlayer = true, Team = 2, bySlotIndex = 1, Level = 1, Nation = 1, IsReady = 1, Kind = 1021, byUserType = 1 };
		"CPU".ToCharArray().CopyTo(cpu.NickName, 0);
		return cpu;
	}

	/// <summary>The control at that path in the room's slot row.</summary>
	static GameObject SlotButton(PVP_FreeRoomDlg room, int slot, string path)
	{
		Transform row = room.UIObject.GetComponentsInChildren<Transform>(true).First(t => t.name == string.Format("RoomMember2_{0:D2}", slot));
		return row.Find(path).gameObject;
	}
}
