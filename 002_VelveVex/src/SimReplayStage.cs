using System.Collections;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Teldetec.Framework.Stage;
using RoadPointSystem;
using NavMeshPlus.Plugin;

/// <summary>
/// Stage that plays a recorded plunder (siege) battle back: it reads the replay from a URL, or a
/// local file, rebuilds a simulator from it and runs it under ReplayNoticeDlg until the battle
/// ends. It is PVP_SimReplayStage's stage (its replay fields and speed) with the siege viewers,
/// a local replay file, and the territory as the way out.
/// </summary>
public class SimReplayStage : PVP_SimReplayStage
{
	/// <summary>
	/// With isLocalFile, replayURL is the path of a replay file; else a URL of a zipped replay.
	/// Empty: the local file "replay.json".
	/// </summary>
	private bool isLocalFile = false;

	private PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 plunder_result_info = null;

	public SimReplayStage()
	{
	}

	public SimReplayStage(string replayURL)
		: base(replayURL)
	{
	}

	public SimReplayStage(string replayPath, bool isLocalFile)
		: base(replayPath)
	{
		this.isLocalFile = isLocalFile;
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.SimBattleReplay;
	}

	public override void OnPrepareSceneChange()
	{
		Scene.ReservedSceneType(SceneType());

		isEndGameProcessed = false;

		UIFormManager.Instance.CloseUIFormAll();
		GlobalFunc.OpenLoadingPanel(false);

		NrTSingleton<TerritoryMap>.Instance.Initialize();
		TObjectManager.Clear();
	}

	public override void OnEnter()
	{
		NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_SIEGE;

		// DownloadReplay creates the simulator and the battle room that LoadScene and
		// LoadComplete use.
		StartTaskSerial(DownloadReplay());
		StartTaskSerial(LoadScene());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());

		Time.timeScale = 1.0f;
	}

	public override void OnExit()
	{
		if (simulator != null)
			simulator.FrameHashLogger.Finish();

		// The playback speed lives in Time.timeScale; it must not carry into the next stage.
		Time.timeScale = 1.0f;

		AC.Instance.ClearAll();

		InstantObjectManager.RemoveAll();
		NrTSingleton<BulletViewManager>.Instance.RemoveAllActiveBullet();
		BattleRoomViewer.Release();

		NavGridService navService = NavGridMain.GetService();
		if (navService != null)
			navService.ClearNavAgent();
		TObjectManager.Clear_AllObject();

		if (simulator != null)
			simulator.ResetSimulator();
		NrTSingleton<TerritoryMap>.Instance.GridCellClear();

		SimBattleStage.battleRoom = null;
		NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_NONE;
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();

		if (simulator == null || battleRoom == null)
			return;

		if (!isEndGameProcessed)
		{
			if (simulator.isEndSim || battleRoom.IsEndGame)
			{
				isEndGameProcessed = true;
				simulator.FrameHashLogger.Finish();

				set_replay_speed(1.0f);

				ReplayNoticeDlg dlg = UIFormManager.Instance.FindUIForm<ReplayNoticeDlg>("ReplayNotice_New2");
				if (dlg != null)
					dlg.OnReplay_End();
			}
		}

		if (!isEndGameProcessed)
			simulator.Update(Time.deltaTime);
	}

	/// <summary>
	/// The way out when the replay cannot be had: back to the player's territory.
	/// </summary>
	private void ExitReplay()
	{
		StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	IEnumerator DownloadReplay()
	{
		string strError = string.Empty;
		string json = string.Empty;

		if (string.IsNullOrEmpty(replayURL))
		{
			strError = Simulator.Simulator.LoadReplay(false, "replay.json", ref rdata);
		}
		else if (isLocalFile)
		{
			strError = Simulator.Simulator.LoadReplay(false, replayURL, ref rdata);
		}
		else if (!isReplayLoaded)
		{
			WWW www = null;
			try
			{
				www = new WWW(replayURL);
			}
			catch (Exception e)
			{
				NDebug.LogWarning("Not found URL : {0}", e.Message);
				ExitReplay();
				yield break;
			}

			while (www.isDone == false)
			{
				yield return null;
			}

			if (string.IsNullOrEmpty(www.error))
			{
				try
				{
					// The download is a zip archive holding the replay's JSON.
					using (MemoryStream unzipMs = GlobalFunc.UnZipToStream(www.bytes))
					{
						if (unzipMs == null)
						{
							strError = "Fail! Replay Unzip";
						}
						else
						{
							unzipMs.Position = 0;
							using (StreamReader reader = new StreamReader(unzipMs))
							{
								json = reader.ReadToEnd();
							}

							StringBuilder exceptMsg = new StringBuilder();
							rdata = Simulator.Simulator.DeserializeReply(false, json, exceptMsg);
							if (exceptMsg.Length > 0)
								strError = exceptMsg.ToString();
						}
					}
				}
				catch (Exception e)
				{
					strError = e.ToString();
				}
			}
			else
			{
				strError = www.error;
			}
		}

		if (!string.IsNullOrEmpty(strError))
		{
			NDebug.LogError("Fail. {0}", strError);
			ExitReplay();
			yield break;
		}

		yield return null;

		isReplayLoaded = true;

		simulator = new Simulator.Simulator(false, true);
		simulator.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		simulator.InitBattleRoomWithReplayData(rdata);

		battleRoom = simulator.battleRoom;

		SimBattleStage.battleRoom = battleRoom;
		BattleRoomViewer.Release();
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
	}

	IEnumerator LoadScene()
	{
		yield return null;

		if (battleRoom == null)
			yield break;

		Scene.ChangeSceneType(SceneType());

		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(battleRoom.MapUnique);
		string territoryname = (info != null) ? info.SCENE_NAME : string.Empty;

		TsLoaderManager.Instance.Load_Scene(territoryname);
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			yield return null;
		}

		RoadPointMain rpMain = new RoadPointMain();
		rpMain.InitRoadPointClient();

		// The map goes into the battle room before the replay's commands go into the simulator.
		battleRoom.LoadMap(NavGridMain.GetService(), rpMain);
		simulator.InitReplayData(rdata);

		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
	}

	IEnumerator LoadComplete()
	{
		yield return null;

		if (simulator == null)
			yield break;

		set_replay_speed(1.0f);

		simulator.StartClientReplay();

		ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)");
		if (dlg != null)
		{
			dlg.Open();
			dlg.set_stage(this);
			dlg.OnReplay_Start();
		}

		GlobalFunc.DeleteLoadingPanel();
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);

		BattleRoomViewer.viewer.BattleSetting();
	}

	/// <summary>
	/// Seconds the recorded battle lasts, from its battle room.
	/// </summary>
	public float get_replay_playTime()
	{
		if (battleRoom == null)
			return 0f;

		return (float)battleRoom.PlayTime;
	}

	public void set_plunder_result_info(PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 _plunder_result_info)
	{
		plunder_result_info = _plunder_result_info;
	}

	public new PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 get_plunder_result_info()
	{
		return plunder_result_info;
	}
}
