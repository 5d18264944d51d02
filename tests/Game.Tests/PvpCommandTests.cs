using System;
using System.Collections.Generic;
using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PvpCommandTests
{
	const int Palace = 15;
	const int Barrack = 10;
	const int Archer = 1005;

	[Fact]
	public void TheBarracksArcherTappedOnItsPanelIsMadeWhenTheServersKeyFrameOrdersIt()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			Ranked ranked = new Ranked(server);
			BattleUnit barrack = ranked.Player.GetUnitList().Single(u => u.Kind == Barrack);

			// The make grid's cells send their press and release to the battle's make-unit events,
			// as the prefab wires them; a tap on his barrack shows its units there.
			Transform archer = ranked.MakeCell(barrack, Archer);
			archer.gameObject.SendMessage("OnPress", true);
			archer.gameObject.SendMessage("OnPress", false);
			GS_PVP_UNIT_CREATE_REQ create = server.Expect(ePACKET_ID.GS_PVP_UNIT_CREATE_REQ).GetPacket<GS_PVP_UNIT_CREATE_REQ>();
			Assert.Equal((0, (long)barrack.ID, Archer, 1), ((int)create.Type, create.i64BuildID, create.i32Value, create.i32UnitCnt));
			Assert.Empty(barrack.GetWaitList());

			// The server orders it in its next key frame: the barrack queues it, takes its cost
			// and makes it beside itself.
			int gold = ranked.Player.GetAmount();
			ranked.KeyFrame(new GS_PVP_UNIT_CREATE_NFY { Type = 0, i64BuildID = barrack.ID, i32UnitKind = Archer, i32UnitCnt = 1, i64HostID = -1 });
			ranked.KeyFramesUntil(() => barrack.GetWaitList().Count > 0 || ranked.Player.GetUnitList().Any(u => u.Kind == Archer));
			Assert.Equal(Archer, Assert.Single(barrack.GetWaitList()).UnitKind);
			Assert.Equal(gold - 50, ranked.Player.GetAmount());
			ranked.KeyFramesUntil(() => ranked.Player.GetUnitList().Any(u => u.Kind == Archer));
			BattleUnit made = ranked.Player.GetUnitList().Single(u => u.Kind == Archer);
			Assert.True(Vector2.Distance(new Vector2((float)made.Pos.x, (float)made.Pos.z), new Vector2((float)barrack.CenterPos.x, (float)barrack.CenterPos.z)) < 4f);
			Assert.Empty(barrack.GetWaitList());
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	/// <summary>
	/// The server's ranked match on map 1 against a rival, run to its first key frames: each side
	/// with the map's palace and barrack.
	/// </summary>
	class Ranked
	{
		readonly GameHarness.GameServer m_server;
		readonly long[] m_room;
		int m_key;
		internal readonly Simulator.Simulator Sim;
		internal readonly BattlePlayer Player;

		internal Ranked(GameHarness.GameServer server)
		{
			m_server = server;
			long me = NrTSingleton<CUser>.Instance.UID;
			m_room = new long[] { me, me + 1, 0, 0 };
			Sim = BattleJobsTests.Battle(server, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, BattleJobsTests.Match(1, me, me + 1)));
			server.Expect(ePACKET_ID.GS_PVP_STANDBY_REQ);
			KeyFrame();
			KeyFrame();
			Player = Sim.battleRoom.GetPlayer(me);
			// The battle scene's camera looks down on the map (its placeholder has no angle).
			MainCameraController.CamMain.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		}

		/// <summary>The server's next key frame with its events; the game answers it.</summary>
		internal void KeyFrame(params object[] events)
		{
			List<object> records = new List<object>();
			foreach (object e in events)
			{
				records.Add(new SYNC_HEADER_INFO { i32HeaderID = (int)Enum.Parse<ePACKET_ID>(e.GetType().Name) });
				records.Add(e);
			}
			foreach (object e in events)
				e.GetType().GetField("i32SrvFrame").SetValue(e, m_key);
			m_server.Reply(1, () => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = (short)events.Length, i32SrvFrame = m_key, i64UIDs = m_room }, records.ToArray()));
			m_server.Expect(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY);
			m_key += 3;
		}

		internal void KeyFramesUntil(Func<bool> done)
		{
			for (int i = 0; i < 200 && !done(); ++i)
				KeyFrame();
			Assert.True(done());
		}

		/// <summary>
		/// The cell of the building's make grid that makes the kind, once a tap on the building
		/// has shown its units; its press and release go to the scene's make-unit events.
		/// </summary>
		internal Transform MakeCell(BattleUnit building, int kind)
		{
			GameObject events = GameObject.Find("UIEventMakeUnit") ?? new GameObject("UIEventMakeUnit", typeof(UIEventMakeUnit));
			AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
			Transform grid = hud.UIObject.GetComponentsInChildren<UIGrid>(true).Single(g => g.name == "MakeUnit_Barrack_Grid").transform;
			foreach (Transform cell in grid)
			{
				foreach (UIButtonMessage.Trigger trigger in new[] { UIButtonMessage.Trigger.OnPress, UIButtonMessage.Trigger.OnRelease })
				{
					UIButtonMessage message = cell.gameObject.AddComponent<UIButtonMessage>();
					message.target = events;
					message.trigger = trigger;
				}
			}
			Tap(building.CenterPos);
			return grid.Cast<Transform>().Single(c => c.gameObject.activeSelf && c.GetComponent<UIButtonEx>().data is int data && data == kind);
		}

		/// <summary>A finger on the map at the place, for a frame.</summary>
		internal void Tap(UnityEngine.Vector3d place)
		{
			Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint(new Vector3((float)place.x, 0f, (float)place.z));
			Input.SimulateTouch(new Vector2(screen.x, screen.y));
			GameHarness.RunFrames(2, () => false);
		}
	}
}
