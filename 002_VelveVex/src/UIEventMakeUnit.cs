/*
 * Routes the build panel's button events. In RTS battles it handles them itself; otherwise it
 * forwards them to the "MakeUnit_New4" MakeUnitDlg form. Press and release handlers share timing
 * flags with Update. Holding a make or tech button for over one second shows the AttackMainPvPDlg
 * info view for InfoKind. Releasing before then sends a create or upgrade packet and keeps the
 * info view on for two seconds. In solo play each request is also queued to the local simulator
 * for the same frame that the packet carries.
 */
using System;
using UnityEngine;
using static GameDef;
using BaseTable;
using Simulator;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
public class UIEventMakeUnit : MonoBehaviour
{
	/// <summary>
	/// Set by a press handler and cleared on release; while it is true, Update measures the hold
	/// time from IsPressStartTime.
	/// </summary>
	bool IsPressMake = false;
	/// <summary>
	/// realtimeSinceStartup at the last press, so the hold time is measured in unscaled real time.
	/// </summary>
	float IsPressStartTime = 0.0f;

	/// <summary>
	/// Kind passed to OnSelectInfo; it is a unit kind, a building kind or a tech kind, depending on
	/// which handler set it last.
	/// </summary>
	int InfoKind = 1;

	/// <summary>
	/// Set by a short release; Update then keeps the info view shown until two seconds after
	/// IsReleaseStartTime, and then hides it and clears this flag.
	/// </summary>
	bool IsReleaseMake = false;
	float IsReleaseStartTime = 0.0f;

	/// <summary>
	/// True only on frames where a long hold is showing the info view; the release handlers read it
	/// to tell a hold from a tap.
	/// </summary>
	bool isPressShow = false;

	void Start()
	{
	}


	/// <summary>
	/// Does nothing outside RTS mode. A hold takes priority and returns early, so the release timer
	/// is only checked when no long hold is active.
	/// </summary>
	void Update()
	{
		if ( !BattleRoomViewer.IsRTS )
		{
			return;
		}

		AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;

		// Example: pressed at 10.0 s, now 11.2 s, so the difference is 1.2 > 1.0 and the info view
		// is shown every frame until release.
		if ( true == this.IsPressMake && System.Math.Abs( this.IsPressStartTime - Time.realtimeSinceStartup ) > 1.0f )
		{
			form.OnSelectInfo( InfoKind, true );
			isPressShow = true;
			return;
		}

		// Cleared on every frame without a long hold, so isPressShow only reflects the current
		// hold.
		isPressShow = false;

		if ( true == this.IsReleaseMake )
		{
			// Within two seconds of a short release, the info stays shown; after that it is hidden
			// once and the flag is cleared.
			if ( System.Math.Abs( this.IsReleaseStartTime - Time.realtimeSinceStartup ) > 2.0f )
			{
				form.OnSelectInfo( InfoKind, false );
				this.IsReleaseMake = false;
			}
			else
			{
				form.OnSelectInfo( InfoKind, true );
			}
		}
	}

	/// <summary>
	/// In RTS mode, records which kind was pressed and starts the hold timer; nothing is sent until
	/// release.
	/// </summary>
	void OnPressMake( GameObject sender )
	{
		if ( true == BattleRoomViewer.IsRTS )
		{
			UIButtonEx btn = sender.GetComponent<UIButtonEx>();
			if ( null == btn ) return;

			// Unit buttons carry an int kind and building buttons carry an NrPvpBuilding; any
			// other data type makes the cast throw.
			if ( btn.data is int )
			{
				InfoKind = (int)btn.data;
			}
			else
			{
				BaseTable.NrPvpBuilding building = (BaseTable.NrPvpBuilding)btn.data;
				InfoKind = building.buildingkind;
			}

			AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;
			AudioManager.Instance.PlayUI( form.UIObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE );

			IsPressMake = true;
			// Clearing IsReleaseMake stops a pending two-second display from an earlier tap, so
			// the new hold controls the view.
			IsReleaseMake = false;
			IsPressStartTime = Time.realtimeSinceStartup;
			return;
		}

		MakeUnitDlg form_make = UIFormManager.Instance.GetUIForm<MakeUnitDlg>( "MakeUnit_New4" ) as MakeUnitDlg;
		if ( null != form_make )
		{
			form_make.OnPressMake( sender );
		}
	}

	/// <summary>
	/// In RTS mode a tap starts unit production at the selected building. A release that ends a
	/// long hold only hides the info view.
	/// </summary>
	void OnReleaseMake( GameObject sender )
	{
		if ( true == BattleRoomViewer.IsRTS )
		{
			UIButtonEx btn = sender.GetComponent<UIButtonEx>();
			if ( null == btn ) return;

			AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;

			IsPressMake = false;
			IsPressStartTime = 0;

			// A release after a long hold, with the view still active, hides it and returns before
			// any packet is built.
			if ( false == isPressShow )
			{
				IsReleaseMake = true;
				IsReleaseStartTime = Time.realtimeSinceStartup;
			}
			else if ( true == form.ActiveSelectInfo() )
			{
				form.OnSelectInfo( InfoKind, false );
				return;
			}

			if ( btn.data is int )
			{
				InfoKind = (int)btn.data;
			}
			else
			{
				BaseTable.NrPvpBuilding building = (BaseTable.NrPvpBuilding)btn.data;
				InfoKind = building.buildingkind;
				// Building buttons only show info, so no production request is sent for them.
				return;
			}

			int _UnitKind = (int)btn.data;
			BaseTable.NrPvpTech inst = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(_UnitKind, SimBattleStage.battleRoom.Type);
			if ( inst != null )
			{
			}

			// Production needs a selected building that is not being removed; otherwise the
			// release ends after the info handling.
			TBuildingObj Building = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj;
			if ( Building == null )
			{
				return;
			}

			if ( Building.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE )
			{
				return;
			}

			BaseTable.NrBuildingInfoType BuildingInfotype = NrBuildingInfoType.PVE;
			if ( SimBattleStage.battleRoom != null )
				BuildingInfotype = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );

			BaseTable.NrBuildingInfo inst2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( Building.kind, BuildingInfotype );
			if ( inst2 == null )
			{
				NDebug.LogError( "Error Type!! {0}", Building.kind );
			}

			BaseTable.NrUnitInfoType UnitInfotype = NrUnitInfoType.PVE;
			if ( SimBattleStage.battleRoom != null )
				UnitInfotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );

			BaseTable.NrUnitInfo inst_unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( _UnitKind, UnitInfotype );
			if ( inst_unit != null )
			{
				// Only these unit kinds play a selection voice line, and its sound name is built
				// from the unit's Code.
				if ( ( inst_unit.Type == 1 ) || ( inst_unit.Type == 2 ) || ( _UnitKind == 1016 ) ) // 돌격대원, 전사, 보급관
				{
					string VoxStr = string.Format( "CHAR/{0}_vox_choice_01", inst_unit.Code );

					AudioManager.Instance.PlayUIIntervalOverlap( form.UIObject, VoxStr, false );
				}
			}

			GS_PVP_UNIT_CREATE_REQ sPacket = new GS_PVP_UNIT_CREATE_REQ();
			// The same packet type with Type 1 is used for a cancel in OnReleaseCancel.
			sPacket.Type = 0; // 유닛 생산 시작
			sPacket.i64BuildID = Building.ID;
			sPacket.i32Value = _UnitKind; // 유닛 타입
			sPacket.i32UnitCnt = 1;
			// Two frames ahead of the current simulator frame; the solo-play message below uses
			// the same frame value.
			sPacket.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			sPacket.i64HostID = -1;
			PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_UNIT_CREATE_REQ, sPacket );

			//생성요청
			if ( SimBattleStage.battleRoom.IsSoloPlay )
			{
				SimBattleStage.simulator.EnqueSyncMessage( new SimMsgAddWaitUnit( SimBattleStage.simulator.curSimFrame + 2, (byte)sPacket.Type, Building.ID, _UnitKind, 1, -1 ) );
			}
			AudioManager.Instance.PlayUI( form.UIObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE );

			// Marks the building as producing only after the request has been sent and queued.
			Building.SetBuildingState( TBuildingObj.eBuildingState.BS_CREATE_UNIT );
			return;
		}

		MakeUnitDlg form_make = UIFormManager.Instance.GetUIForm<MakeUnitDlg>( "MakeUnit_New4" ) as MakeUnitDlg;
		if ( null != form_make )
		{
			form_make.OnReleaseMake( sender );
		}
	}

	void OnPressCancel( GameObject sender )
	{
		// In RTS mode a cancel is sent on release, so the press does nothing.
		if ( true == BattleRoomViewer.IsRTS )
		{
			return;
		}

		MakeUnitDlg form_make = UIFormManager.Instance.GetUIForm<MakeUnitDlg>( "MakeUnit_New4" ) as MakeUnitDlg;
		if ( null != form_make )
		{
			form_make.OnPressCancel( sender );
		}
	}

	/// <summary>
	/// Sends a cancel for one unit of the button's kind at the selected building, unless the form's
	/// quest_limit_unitcancel_btn flag blocks it.
	/// </summary>
	void OnReleaseCancel( GameObject sender )
	{
		if ( true == BattleRoomViewer.IsRTS )
		{
			UIButtonEx btn = sender.GetComponent<UIButtonEx>();
			if ( null == btn ) return;

			int _UnitKind = (int)btn.data;

			TBuildingObj Building = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj;
			if ( Building == null )
			{
				return;
			}

			AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;

			if ( form.quest_limit_unitcancel_btn == true )
			{
				return;
			}

			// Looked up with the PVE info type whatever the room type is; a miss is only logged,
			// and the cancel still goes out.
			BaseTable.NrBuildingInfo inst2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( Building.kind, NrBuildingInfoType.PVE );
			if ( inst2 == null )
			{
				NDebug.LogError( "Error Type!! {0}", Building.kind );
			}

			GS_PVP_UNIT_CREATE_REQ sPacket = new GS_PVP_UNIT_CREATE_REQ();
			sPacket.Type = 1; // 유닛생산 취소
			sPacket.i64BuildID = Building.ID;
			sPacket.i32Value = _UnitKind; // 유닛 타입
			sPacket.i32UnitCnt = 1;
			sPacket.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			sPacket.i64HostID = -1;
			PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_UNIT_CREATE_REQ, sPacket );

			//생성요청
			if ( SimBattleStage.battleRoom.IsSoloPlay )
			{
				SimBattleStage.simulator.EnqueSyncMessage( new SimMsgAddWaitUnit( SimBattleStage.simulator.curSimFrame + 2, (byte)sPacket.Type, Building.ID, _UnitKind, 1, -1 ) );
			}

			AudioManager.Instance.PlayUI( form.UIObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE );
			return;
		}

		MakeUnitDlg form_make = UIFormManager.Instance.GetUIForm<MakeUnitDlg>( "MakeUnit_New4" ) as MakeUnitDlg;
		if ( null != form_make )
		{
			form_make.OnReleaseCancel( sender );
		}
	}




	/// <summary>
	/// Starts the same hold timer as OnPressMake with the tech button's int kind, without checking
	/// for RTS mode.
	/// </summary>
	void OnPressTech( GameObject sender )
	{
		UIButtonEx btn = sender.GetComponent<UIButtonEx>();
		if ( null == btn ) return;

		int _UnitKind = (int)btn.data;
		InfoKind = _UnitKind;

		IsPressMake = true;
		IsReleaseMake = false;
		IsPressStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// A tap sends an upgrade request for the tech kind that the form maps from the button's kind.
	/// A release that ends a long hold with the view active only hides it.
	/// </summary>
	void OnReleaseTech( GameObject sender )
	{
		UIButtonEx btn = sender.GetComponent<UIButtonEx>();
		if ( null == btn ) return;

		int _UnitKind = (int)btn.data;

		AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;

		if ( form.quest_limit_techcancel_btn == true )
		{
			return;
		}

		int Kind = form.Get_UpgradeTech_Kind( _UnitKind );

		IsPressMake = false;
		IsPressStartTime = 0;

		if ( false == isPressShow )
		{
			IsReleaseMake = true;
			IsReleaseStartTime = Time.realtimeSinceStartup;

			// After a tap, the info view shows the mapped upgrade kind rather than the button's
			// own kind.
			InfoKind = Kind;
		}
		else if ( true == form.ActiveSelectInfo() )
		{
			form.OnSelectInfo( InfoKind, false );
			return;
		}

		TBuildingObj Building = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj;
		if ( Building == null )
		{
			return;
		}

		if ( Building.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE )
		{
			return;
		}

		// Hides the remove-building prompt before the upgrade request is sent.
		form.ShowRemoveBuilding( false, string.Empty );

        GS_PVP_UNIT_UPGRADE_REQ sPacket = new GS_PVP_UNIT_UPGRADE_REQ();
		sPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
		sPacket.i32BuildID = Building.ID;
		sPacket.i32TechKind = Kind;// 유닛 타입

		sPacket.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
		PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_UNIT_UPGRADE_REQ, sPacket );

		if ( SimBattleStage.battleRoom.IsSoloPlay )
		{
			SimBattleStage.simulator.EnqueSyncMessage( new SimMsgUpgradeUnit( SimBattleStage.simulator.curSimFrame + 2, sPacket.i32BuildID, sPacket.i32TechKind ) );
		}
	}


	void OnReleaseSkillInfo()
	{
		AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;
		form.OnReleaseSkillInfo();
	}

	void OnPressSkillInfo()
	{
		AttackMainPvPDlg form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" ) as AttackMainPvPDlg;
		form.OnPressSkillInfo();
	}


	void OnClickMake( GameObject sender )
	{
	}

	void OnClickCancel( GameObject sender )
	{
	}


	/// <summary>
	/// Releases the territory's selected building before closing the panel that holds the sender.
	/// </summary>
	void OnClickClose( GameObject sender )
	{
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		UITool.ClosePanel( sender );
	}




	UIPanel GetPanel()
	{
		return null;
	}


	/// <summary>
	/// Both out flags are always set. Example: 3 in training overall + 2 requested + 10 existing =
	/// 15 against a max of 15, which is not over; 1 in this building + 2 = 3 against a capacity of
	/// 3, which is not over; so it returns true.
	/// </summary>
	public bool can_reserve_unit( CTerritoryBuilding building, int capaicty_unit, ref bool allbuilding_capacity_exceed, ref bool selectedbuilding_capacity_exceed )
	{
		GameDef.eSOLIDER_TYPE eSoldierType = BaseTable.TableBuildingInfo.get_soldier_type( building.kind );

		int allbuilding_trainingsoldier = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity( eSoldierType );
		int selectedbuilding_trainingsoldier = building.GetTrainigUnitCapacity();

		allbuilding_capacity_exceed = allbuilding_trainingsoldier + capaicty_unit + NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity( eSoldierType ) > NrTSingleton<CTerritory>.Instance.GetMaxSoldier( eSoldierType );
		selectedbuilding_capacity_exceed = selectedbuilding_trainingsoldier + capaicty_unit > building.GetCapacitySol();

		return allbuilding_capacity_exceed == false && selectedbuilding_capacity_exceed == false;
	}


	/// <summary>
	/// Unlike the overload that takes a sender, this one reselects the building and closes
	/// MakeUnitDlg through the form manager.
	/// </summary>
	public void OnClickClose()
	{
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>( string.Empty );
	}
}
