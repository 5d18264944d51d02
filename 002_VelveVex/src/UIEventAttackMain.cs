/*
 * Handles the button and toggle events of the attack screen: searching for an enemy, picking a
 * unit or item to deploy, leaving or finishing a battle, and pausing. The handlers read and write
 * shared singletons (CTerritory, BattleRoom, QuestManager) and static state on BattleRoomViewer
 * and SimBattleStage, so selections made here are seen by the battle code. Confirmations go
 * through MessageBox, which later calls DeleDropoutBattle or DeleFinishBattle. Those two choose
 * between sending a server request, setting SimBattleStage.forceQuit, ending the battle or moving
 * to the lobby stage.
 */
using System;
using ValtaNix;
using UnityEngine;
using Teldetec.Framework.Stage;
using BaseTable;
using Simulator;
using static GameDef;

public class UIEventAttackMain : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnClickFindAnotherEnemy()
	{
		NDebug.Log("OnClickFindAnotherEnemy", new object[0]);
		// The check comes first, so a refused search changes no dialog or camera state and only
		// shows a system message.
		if (!NrTSingleton<CTerritory>.Instance.CanFindEnemy())
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "342", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			return;
		}
		AttackMainDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// GetUIForm may return nothing when the dialog is not open, so the unit list is reset only
		// if the dialog exists.
		if (null != uIForm)
		{
			uIForm.InitUnitList();
		}
		MainCameraController component = Camera.main.GetComponent<MainCameraController>();
		// If the main camera has no MainCameraController, no searching dialog is opened and no
		// zoom runs.
		if (component != null)
		{
			FindingEnemyDlg findingEnemyDlg = UIFormManager.Instance.OpenUIForm<FindingEnemyDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
			findingEnemyDlg.PlayAnimation("FindingEnemy_close");
			// Zooms the camera out to a fixed position over 1.2 seconds while the searching dialog
			// plays its closing animation.
			component.ItweenZoomOut(new Vector3(18.2f, 92.5f, 18.2f), 1.2f, component.gameObject);
		}
	}

	public void OnClickFindEnemySimulator()
	{
		if (!NrTSingleton<CTerritory>.Instance.CanFindEnemy())
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "342", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			return;
		}
		// The flag is set before the request goes out. OnClickFinishBattle later reads it to take
		// the simulator path.
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
		PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ gS_PLUNDER_TARGET_SEARCH_REQ = new PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ();
		gS_PLUNDER_TARGET_SEARCH_REQ.Type = 3;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, gS_PLUNDER_TARGET_SEARCH_REQ);
	}

	/// <summary>
	/// Confirm callback for the box opened by OnClickPvpFinishBattle; userdata is not read. In a
	/// solo PvP room with one user, or in solo play, the battle is quit locally through forceQuit.
	/// With more users, the server is asked to drop this player from the room given by RoomID. For
	/// other battle types, a battle that has not run yet goes straight to the lobby stage, while a
	/// running one is force-quit.
	/// </summary>
	private void DeleDropoutBattle(string userdata)
	{
		NDebug.Log("UIEventAttackMain DeleDropoutBattle", new object[0]);
		if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.SOLO_PVP)
		{
			if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay)
			{
				NDebug.Log("UIEventAttackMain GS_PVP_PLUNDER_RESULT_SET_REQ", new object[0]);
				SimBattleStage.forceQuit = true;
			}
			else
			{
				PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ gS_PVP_PLUNDER_DROPOUT_REQ = new PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ();
				gS_PVP_PLUNDER_DROPOUT_REQ.i32RoomID = SimBattleStage.battleRoom.RoomID;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, gS_PVP_PLUNDER_DROPOUT_REQ);
				NDebug.Log("GS_PVP_PLUNDER_DROPOUT_REQ", new object[0]);
			}
		}
		else if (!SimBattleStage.battleRoom.IsBattleRun)
		{
			StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
		}
		else
		{
			SimBattleStage.forceQuit = true;
		}
	}

	/// <summary>
	/// Random PvP battles ignore this button. Otherwise a confirm box is shown whose title depends
	/// on whether the room has exactly one user. Both boxes share the same body text and call
	/// DeleDropoutBattle on confirm.
	/// </summary>
	public void OnClickPvpFinishBattle()
	{
		if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RANDOM_PVP)
		{
			return;
		}
		string text = NTextManager.Instance.GetText("PvP", 115);
		if (SimBattleStage.battleRoom.GetUserCnt() == 1)
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.DeleDropoutBattle), null, NTextManager.Instance.GetText("System", "19", string.Empty), text, null);
		}
		else
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.DeleDropoutBattle), null, NTextManager.Instance.GetText("System", "41", string.Empty), text, null);
		}
	}

	/// <summary>
	/// Clears the unit selection and resets the unit list first, then refuses to finish while any
	/// resource or prisoner drop is counted. If no battle has really begun, the quest flags are
	/// cleared, the quest is completed and the stage moves at once. For a simulator battle this
	/// means it is not running; for a normal one, no unit was dropped and the battle has not
	/// started. Otherwise a confirm box routes to DeleFinishBattle. The quest talk reset at the end
	/// runs in both paths, but not after the early return on drops.
	/// </summary>
	public void OnClickFinishBattle()
	{
		NrTSingleton<BattleRoom>.Instance.SelectedKind = -1;
		UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);
		AttackMainDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			uIForm.InitUnitList();
		}
		if (0 < NrTSingleton<BattleRoom>.Instance.DropResourceCnt || 0 < NrTSingleton<BattleRoom>.Instance.DropPrisonerCnt)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "343", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			return;
		}
		// The map and the description list are cleared before the branch, so they are already
		// empty whether the stage moves now or after the confirm box.
		NrTSingleton<BattleRoom>.Instance.SetMapUniq(0);
		NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Clear();
		bool flag = false;
		if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
		{
			if (!SimBattleStage.battleRoom.IsBattleRun)
			{
				flag = true;
			}
		}
		else if (!NrTSingleton<BattleRoom>.Instance.IsDropUnit && !NrTSingleton<BattleRoom>.Instance.IsBattleStarted())
		{
			flag = true;
		}
		if (flag)
		{
			NrTSingleton<BattleRoom>.Instance.IsQuest = false;
			BattleRoomViewer.IsQuest = false;
			NrTSingleton<QuestManager>.Instance.Completed();
			GlobalFunc.MoveStage();
		}
		else if (uIForm)
		{
			bool flag2 = false;
			string text = string.Empty;
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			// The play time is split into four parts. flag2 is true only when the first three
			// parts are zero, the last is at most 10 and GetWinRate is exactly 0. For example,
			// parts 0,0,0,8 with rate 0 pick text 378, while 0,0,0,11 or any nonzero rate pick
			// 374.
			PublicMethod.ConvertTime((int)uIForm.GetPlayTime(), ref num, ref num2, ref num3, ref num4);
			if (num == 0 && num2 == 0 && num3 == 0)
			{
				if (num4 <= 10 && uIForm.GetWinRate() == 0f)
				{
					flag2 = true;
				}
			}
			else
			{
				flag2 = false;
			}
			NDebug.Log(string.Format("OnClickFinishBattle - IsAnuul : {0} EndTime : {1}  DestroyPercent : {2}", new object[]
			{
				flag2,
				PublicMethod.ConvertTimeShortString((int)uIForm.GetPlayTime(), true),
				uIForm.GetWinRate()
			}), new object[0]);
			if (flag2)
			{
				text = NTextManager.Instance.GetText("System", "378", string.Empty);
			}
			else
			{
				text = NTextManager.Instance.GetText("System", "374", string.Empty);
			}
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.DeleFinishBattle), null, NTextManager.Instance.GetText("System", "19", string.Empty), text, null);
		}
		NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck = false;
		QuestTalkDlg uIForm2 = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm2)
		{
			uIForm2.ResetChar();
		}
	}

	/// <summary>
	/// Toggle callback for item buttons: an unchecked event is ignored, and the button data is cast
	/// to int as the item kind. Setting SelectedKind to -1 clears the unit selection, so a unit and
	/// an item are never selected together here.
	/// </summary>
	private void OnClickDeployItem(bool bchecked)
	{
		if (!bchecked)
		{
			return;
		}
		UIButtonEx component = UIToggle.current.GetComponent<UIButtonEx>();
		int num = (int)component.data;
		NrTSingleton<BattleRoom>.Instance.SelectedItemKind = num;
		NrTSingleton<BattleRoom>.Instance.SelectedKind = -1;
	}

	/// <summary>
	/// Reads the toggled button's data as a comma separated string. Field 0 is the kind, field 1
	/// the category ("Unit", or anything else for an item), field 2 the reserve unit type and field
	/// 3 the item level. Fewer than four fields, or a non-numeric field 0 or 3, throws. Only field
	/// 2 is caught, and it falls back to 0. For example, "1016,Unit,1,0" selects unit kind 1016
	/// from reserve type 1.
	/// </summary>
	public void OnClickDeployUnit()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
		UIButtonEx component = UIToggle.current.GetComponent<UIButtonEx>();
		if (null == component)
		{
			return;
		}
		if (!(component.data is string))
		{
			return;
		}
		string text = (string)component.data;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string[] array = text.Split(new char[]
		{
			','
		});
		int num = Convert.ToInt32(array[0]);
		int num2 = Convert.ToInt32(array[3]);
		string text2 = array[1];
		int num3 = 0;
		try
		{
			num3 = Convert.ToInt32(array[2]);
		}
		catch
		{
			NDebug.LogError("OnClickDeployUnit Error : {0}", new object[]
			{
				array[2]
			});
			num3 = 0;
		}
		// The reserve type is set on both BattleRoom and the static BattleRoomViewer so the two
		// keep the same selection.
		NrTSingleton<BattleRoom>.Instance.SetSelectReserveUnitType((GameDef.eReserveUnitType)num3);
		BattleRoomViewer.SetSelectReserveUnitType((GameDef.eReserveUnitType)num3);
		SelectedUnitDlg uIForm = UIFormManager.Instance.OpenUIForm<SelectedUnitDlg>("AttackMain_New2_SelectedUnit", TsLoadRequest.LoadType.None, "UI Root (2D)");
		// In quest scenes the selection start time goes to the viewer; in other scenes it goes to
		// BattleRoom.
		if (Scene.CurScene == Scene.Type.QUEST)
		{
			BattleRoomViewer.viewer.SelectUnit_StartTime = Time.realtimeSinceStartup;
		}
		else
		{
			NrTSingleton<BattleRoom>.Instance.SelectUnit_StartTime = Time.realtimeSinceStartup;
		}
		// In a tutorial the selected unit dialog is closed right after opening, and the calls
		// below still go to the same form object.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			uIForm.Close();
		}
		if (text2 == "Unit")
		{
			NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(num, NrUnitInfoType.BASE);
			if (nrUnitInfo == null)
			{
				return;
			}
			// A unit with UnitDropLimit clears the viewer selection and returns before
			// BattleRoom.SelectedKind is changed.
			if (nrUnitInfo.UnitDropLimit)
			{
				BattleRoomViewer.SelectedUnitKind = -1;
				return;
			}
			uIForm.SetSprite(nrUnitInfo.Code);
			// A Space of 0 calls the bool overload with false instead of passing a number.
			if (nrUnitInfo.Space != 0)
			{
				uIForm.SetUsePopulationNum(nrUnitInfo.Space.ToString());
			}
			else
			{
				uIForm.SetUsePopulationNum(false);
			}
			if (nrUnitInfo.Type == 2 || nrUnitInfo.Type == 1 || num == 1016)
			{
				AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("CHAR/{0}_vox_choice_01", nrUnitInfo.Code), true, AudioManager.ePlayType.FORCE);
			}
			NrTSingleton<BattleRoom>.Instance.SelectedKind = num;
			NrTSingleton<BattleRoom>.Instance.SelectedItemKind = -1;
			BattleRoomViewer.SelectedUnitKind = num;
			BattleRoomViewer.SelectedItemKind = -1;
			BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			// Runs only when the player holds a nonzero MECHANIC reserve entry for this kind. Each
			// placed mechanic then hides its rotate UI. Its drop limit range is shown if its Kind
			// is 1018, or if the chosen unit's Type is 4 and the mechanic is in the DROP state.
			if (player.GetReserveUnit(GameDef.eReserveUnitType.MECHANIC).ContainsKey(num) && player.GetReserveUnit(GameDef.eReserveUnitType.MECHANIC)[num].value != 0)
			{
				for (int i = 0; i < player.MechanicList.Count; i++)
				{
					BattleUnit battleUnit = player.MechanicList[i];
					TBaseObj obj = BattleRoomViewer.viewer.GetUnit(battleUnit.ID).get_obj();
					(obj as TUnitObj).ShowRotateUI(false);
					bool isShow = false;
					if (battleUnit.Kind == 1018)
					{
						isShow = true;
					}
					else if (nrUnitInfo.Type == 4 && battleUnit.State == BattleUnit.eState.DROP)
					{
						isShow = true;
					}
					(obj as TUnitObj).ShowDropLimitRange(isShow);
				}
			}
			// Advances the tutorial only when the tutorial's arrow points at this very unit kind.
			if (NrTSingleton<QuestManager>.Instance.TutorialInfo.DropUnitKind == num && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
			{
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
			}
		}
		else
		{
			// Item path: the kind and level go to both BattleRoom and the viewer, and the unit
			// selection is cleared with -1. The image lookup uses level 1, not num2.
			NrTSingleton<BattleRoom>.Instance.SelectedItemKind = num;
			NrTSingleton<BattleRoom>.Instance.SelectedItemLevel = num2;
			NrTSingleton<BattleRoom>.Instance.SelectedKind = -1;
			BattleRoomViewer.SelectedItemKind = num;
			BattleRoomViewer.SelectedItemLevel = num2;
			BattleRoomViewer.SelectedUnitKind = -1;
			NrItemInfo nrItemInfo = NrTSingleton<TableItem>.Instance.Get(num, 1);
			uIForm.SetSprite(nrItemInfo.ITEM_IMAGE);
			uIForm.SetUsePopulationNum(false);
		}
	}

	/// <summary>
	/// Confirm callback from OnClickFinishBattle. Quest scenes stop through
	/// SimBattleStage.forceQuit; other scenes stop through BattleRoom.EndBattle.
	/// </summary>
	private void DeleFinishBattle(string userdata)
	{
		NDebug.Log("DeleFinishBattle", new object[0]);
		if (Scene.CurScene == Scene.Type.QUEST)
		{
			SimBattleStage.forceQuit = true;
		}
		else
		{
			NrTSingleton<BattleRoom>.Instance.EndBattle();
		}
	}

	/// <summary>
	/// Flips the current pause state of BattleRoom.
	/// </summary>
	private void OnClickBattlePause()
	{
		BattleRoom.Pause(!BattleRoom.IsPaused());
	}
}
