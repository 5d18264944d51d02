using System;
using System.Linq;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BattleJobsTests
{
	const int Bank = 3;
	const int Swordman = 1004;
	const int General = 1021;

	[Fact]
	public void CastlePanelsAttackWithThirtySwordmenSearchesATargetWhoseReplyStartsTheSiege()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		LobbyCastleDlg castle = OpenCastle();

		Button(castle, "Attack").SendMessage("OnClick");
		Assert.Equal((byte)PlunderType.SIMULATOR_ATTACK, server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ).GetPacket<GS_PLUNDER_TARGET_SEARCH_REQ>().Type);

		// The server's target: one bank of the defender; the siege stage starts on it with the
		// player's swordmen in reserve.
		Battle(server, Target());
		Assert.Equal("siege_battle", GlobalFunc.battle_mode);
		SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Equal(SimBattleRoom.eType.SIEGE, room.Type);
		Assert.Single(room.GetUserUnitList(2), u => u.Kind == Bank);
	}

	[Fact]
	public void TerritoryHudsAttackOpensTheAttackDialogOnTheSiegeQuestLineWhoseAttackSearchesATarget()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		Button(OpenCastle(), "GoCastle").SendMessage("OnClick");
		Assert.Equal((int)Define.eMoveScenePos.TOWN, server.Expect(ePACKET_ID.GS_MOVE_SCENE_POS_NFY).GetPacket<GS_MOVE_SCENE_POS_NFY>().ScenePos);
		Func<MainDlg> hud = () => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		Army(server, 30);
		GameHarness.RunFrames(150, () => hud() != null && hud().Visible);
		Assert.NotNull(hud());

		hud().UIObject.GetComponentsInChildren<UIButton>(true).First(b => b.name == "Button_Attack").gameObject.SendMessage("OnClick");
		SelectAttackDlg dlg = UIFormManager.Instance.FindUIForm<SelectAttackDlg>("SelectAttack5");
		Assert.NotNull(dlg);
		Assert.Equal("The border fort", dlg.UIObject.transform.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Label_ChapterTitle").text);
		// A new player's attack is locked until its unlock effect has played; then the server is
		// told, and the button searches.
		int[] flags = { server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ).GetPacket<GS_USER_ACTION_FLAG_SET_REQ>().actionFlag, server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ).GetPacket<GS_USER_ACTION_FLAG_SET_REQ>().actionFlag };
		Assert.Contains((int)PROTOCOL.ActionFlag.WARZONE_COCCUPATION, flags);
		Button(dlg, "Button_RealAttack").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ);
	}

	[Fact]
	public void AfterTheHudsNextEnemySearchTheSwordmenDroppedInTheSecondBattleDestroyItsBank()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		Button(OpenCastle(), "Attack").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ);
		Simulator.Simulator first = Battle(server, Target());

		// The HUD's next-enemy button searches again; the reply starts a new battle on the target.
		Func<UIButton> next = () => UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New7")?.UIObject.GetComponentsInChildren<UIButton>(true).FirstOrDefault(b => b.name == "Button_FindEnemy");
		GameHarness.RunFrames(600, () => next() != null);
		next().gameObject.SendMessage("OnClick");
		Assert.Equal(3, server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ).GetPacket<GS_PLUNDER_TARGET_SEARCH_REQ>().Type);
		Simulator.Simulator sim = Battle(server, Target());

		for (int i = 0; i < 3; ++i)
			sim.EnqueSyncMessage(new SimMsgDrop(sim.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 12 + i, 12, false));
		GameHarness.RunFrames(6000, () => sim.isEndSim && server.Unread > 0);
		GS_PLUNDER_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PLUNDER_RESULT_SET_REQ>();
		Assert.Equal(100, result.DestroyPercent);
		Assert.Equal(1, result.IsWinner);
	}

	[Fact]
	public void TheSiegesDeployBarHoldsThePlayersArmyInReserve()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		Button(OpenCastle(), "Attack").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ);
		Simulator.Simulator sim = Battle(server, Target());

		// What the deploy bar and a drop read: the player's reserve of the battle, and its limit.
		object viewer = typeof(SimBattleStage).Assembly.GetType("BattleRoomViewer").GetProperty("viewer").GetValue(null);
		var reserve = (System.Collections.Generic.Dictionary<int, AC.ACInt32>)viewer.GetType().GetMethod("GetReservedUnitList").Invoke(viewer, new object[] { GameDef.eReserveUnitType.RUT_NORMAL });
		Assert.Equal(30, reserve[Swordman].value);
		Assert.Same(sim.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID).dropLimit, viewer.GetType().GetProperty("readOnly_DropLimit").GetValue(viewer));
		Assert.True((bool)viewer.GetType().GetMethod("CanDeployReserveUnit").Invoke(viewer, new object[] { GameDef.eReserveUnitType.RUT_NORMAL, Swordman }));
	}

	[Fact]
	public void FreeBattleListsTheRoomsAndItsQuickStartAsksForARoomWithTheGeneralsNation()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		LobbyStrategyDlg strategy = OpenPanel<LobbyStrategyDlg>(LobbyObj.eStrObj.TableStrategy);

		// The free battle asks for three generals at the table: the player's general, in three
		// slots of the table the server gives.
		server.Reply(() => false,
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = General, i32Cnt = 1, i32UnitLevel = 1 }),
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_USER_GENERAL_TABLE_GET_ACK, new GS_USER_GENERAL_TABLE_GET_ACK { i32Slot = new int[] { 0, General, General, General, 0, 0, 0 }, i32Type = new int[7] }));
		Button(strategy, "FreeBattle").SendMessage("OnClick");
		PVP_FreeRoomListDlg list = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
		Assert.NotNull(list);
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PVP_ROOMLIST_REQ).GetPacket<GS_PVP_ROOMLIST_REQ>().i32CurPage);

		Button(list, "Btn_FastEnter").SendMessage("OnClick");
		GS_PVP_QUICKSTART_REQ quick = server.Expect(ePACKET_ID.GS_PVP_QUICKSTART_REQ).GetPacket<GS_PVP_QUICKSTART_REQ>();
		Assert.Equal(1021, quick.i32SelectGeneral);
		Assert.Equal(1, quick.bySelectGeneral_Nation);
	}

	/// <summary>
	/// The server's reply that starts a battle, then frames until the new battle runs. The battle
	/// UI's event object is there when the battle is entered, and the battle scene's objects are
	/// made as its scene loads (the repository holds no scenes).
	/// </summary>
	internal static Simulator.Simulator Battle(GameHarness.GameServer server, params byte[][] packets)
	{
		BattleSceneObjects.Make();
		Simulator.Simulator earlier = SimBattleStage.simulator;
		server.Reply(300, () => SimBattleStage.simulator != earlier && SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame > 0, packets);
		Assert.NotSame(earlier, SimBattleStage.simulator);
		return SimBattleStage.simulator;
	}

	/// <summary>Makes a battle map's scene objects when its scene has loaded.</summary>
	public class BattleSceneObjects : MonoBehaviour
	{
		/// <summary>The battle scene's objects now, and on each battle map's scene load.</summary>
		internal static void Make()
		{
			if (UnityEngine.Object.FindObjectOfType<BattleSceneObjects>() == null)
			{
				GameObject maker = new GameObject("BattleSceneObjects");
				UnityEngine.Object.DontDestroyOnLoad(maker);
				maker.AddComponent<BattleSceneObjects>();
			}
			GameHarness.BattleScene();
		}

		void OnLevelWasLoaded(int level)
		{
			if (NrTSingleton<TableGroundInfo>.Instance.Get(1).SCENE_NAME != Application.loadedLevelName)
				return;
			GameObject camera = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Main Camera", typeof(GameObject)));
			camera.name = "Main Camera";
			camera.AddComponent<MainCameraController>();
			GameHarness.BattleScene();
		}
	}

	/// <summary>The server's plunder target: the defender (UID 2) with one bank; the player's rice after the search's cost.</summary>
	static byte[] Target()
	{
		GS_PLUNDER_TARGET_SEARCH_ACK ack = new GS_PLUNDER_TARGET_SEARCH_ACK { Result = (int)ePLUNDER_CONDITION.PLUNDER_CONDITION_SUCCESS, MapUniq = 1, RandSeed = 7, PlunderID = 55, DefenseUID = 2, ID = "defender".ToCharArray(), DefensePalaceLevel = 1, BuildCnt = 1, SearchOwnerCostSub_TotalRice = 4900 };
		return GameHarness.Packet(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_ACK, ack, new TARGET_BUILD_INFO { i64IDX = 100, i16Cell_X = 16, i16Cell_Y = 16, i32BuildKind = Bank, i32Level = 1 });
	}

	/// <summary>
	/// The player's territory and army as the server sends them: the palace at level 1, and his
	/// swordmen.
	/// </summary>
	static void Army(GameHarness.GameServer server, int swordmen)
	{
		server.Reply(() => false,
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 5000 }),
			GameHarness.Packet(ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { BuildCnt = 1 },
				new BUILD_INFO { i32BuildKind = GameDef.KIND_PALACE, i64IDX = 1, i16Cell_X = 10, i16Cell_Y = 10, i32Level = 1 }),
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 },
				new UNIT_INFO { i32UnitKind = Swordman, i32Cnt = swordmen, i32UnitLevel = 1 }));
	}

	/// <summary>The lobby's table object tapped (what its camera hands the lobby for a tap on it): its panel.</summary>
	static T OpenPanel<T>(LobbyObj.eStrObj obj) where T : UIForm
	{
		GameObject table = GameObject.Find(eString.Get(obj));
		Assert.NotNull(table);
		LobbyStage.lobby.SelectLobbyObject(table);
		GameHarness.RunFrames(120, () => UIFormManager.Instance.FindUIForm<T>(string.Empty) != null);
		T panel = UIFormManager.Instance.FindUIForm<T>(string.Empty);
		Assert.NotNull(panel);
		return panel;
	}

	/// <summary>The lobby's castle table tapped (what its camera hands the lobby for a tap on it): the castle panel.</summary>
	static LobbyCastleDlg OpenCastle()
	{
		GameObject table = GameObject.Find(eString.Get(LobbyObj.eStrObj.TableCastle));
		Assert.NotNull(table);
		LobbyStage.lobby.SelectLobbyObject(table);
		GameHarness.RunFrames(120, () => UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(string.Empty) != null);
		LobbyCastleDlg castle = UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(string.Empty);
		Assert.NotNull(castle);
		return castle;
	}

	/// <summary>The dialog's button of that name (found anywhere under the dialog).</summary>
	static GameObject Button(UIForm dlg, string name)
	{
		return dlg.UIObject.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == name).gameObject;
	}
}
