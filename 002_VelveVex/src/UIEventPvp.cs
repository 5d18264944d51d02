/*
 * Handles button, toggle and pointer events for the PvP lobby, the battle console and the battle
 * minimap. Lobby handlers show or hide the join and make buttons on the Pvp_Make panel and send
 * quick-start, create-room, CPU-battle and leave-room packets through the shared SendPacket
 * instance. In-battle handlers read the SimBattleStage room and simulator to confirm leaving,
 * issue camp attack orders and reset the BattleRoomViewer build state. The minimap handlers share
 * m_bMiniMapDrag and m_fMiniMapDragTime. A press starts a drag, Update follows it each frame
 * through SetCameraPos, and a release or pointer-out ends it.
 */
using UnityEngine;
using ValtaNix;
using Teldetec.Framework.Stage;
using Simulator;

public class UIEventPvp : MonoBehaviour 
{
	void Start ()
	{
	}

	void Update () 
	{
		// While a minimap press is held, the camera is moved again every frame. Only
		// OnMousePressMiniMap raises this flag, and OnReleaseMiniMap or OnMouseOutMiniMap lowers
		// it.
		if ( m_bMiniMapDrag == true )
		    SetCameraPos();
	}

	public void OnClickQuickStart()
	{
		UIPanel uiMake		= UITool.GetPanel("Pvp_Make");
		// The solo and team join buttons sit under the 02.QuickStart child of Pvp_Make.
		// OnClickSelectGroup hides them when the panel opens, so this handler reveals them on
		// demand.
		Transform quickStart = NkUtil.GetChild(uiMake.gameObject.transform,"02.QuickStart");

		UIButtonEx soloJoin		= UITool.GetControl<UIButtonEx>(quickStart.gameObject, "SoloJoinButton");
		UIButtonEx teamJoin		= UITool.GetControl<UIButtonEx>(quickStart.gameObject, "TeamJoinButton");

		soloJoin.gameObject.SetActive(true);
		teamJoin.gameObject.SetActive(true);
	}

	public void OnClickMakeRoom()
	{
		UIPanel uiMake		= UITool.GetPanel("Pvp_Make");
		// Same pattern as OnClickQuickStart, but for the create buttons under the 03.MakeRoom
		// child.
		Transform makeRoom	= NkUtil.GetChild(uiMake.gameObject.transform,"03.MakeRoom");

		UIButtonEx soloMake		= UITool.GetControl<UIButtonEx>(makeRoom.gameObject, "SoloMakeButton");
		UIButtonEx teamMake		= UITool.GetControl<UIButtonEx>(makeRoom.gameObject, "TeamMakeButton");
		
		soloMake.gameObject.SetActive(true);
		teamMake.gameObject.SetActive(true);
	}

	public void OnClickWatch()
	{
		UITool.ClosePanel("Pvp_Make");
		UITool.OpenPanel("Pvp_RoomList");
	}

	public void OnClickGameStart()
	{
		// PlayerCountType 0 needs exactly 2 users and type 1 needs exactly 4. For example, type 1
		// with 3 users in the room shows the shortage message and sends nothing. Any other type
		// value passes this check.
		if (((NrTSingleton<CPvproom>.Instance.GetUserCnt() != 2) && (NrTSingleton<CPvproom>.Instance.PlayerCountType == 0))
		||  ((NrTSingleton<CPvproom>.Instance.GetUserCnt() != 4) && (NrTSingleton<CPvproom>.Instance.PlayerCountType == 1)))
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("PvP", "283")/*인원이 부족합니다.*/, GameDef.eSYSTEM_MESSAGE_TYPE.COMMON_MESSAGE, 0 );
			return;
		}

		// 강제 출격은 주인만.
		if (NrTSingleton<CPvproom>.Instance.ChiefUid != NrTSingleton<CUser>.Instance.UID)
		{
			// The chief check runs after the count check, so a non-chief in an underfilled room
			// sees the shortage message first.
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("PvP", "286")/*방장만 출격 가능합니다.*/, GameDef.eSYSTEM_MESSAGE_TYPE.COMMON_MESSAGE, 0 );
			return;
		}

		// This sends a quick-start request with the room's own player count type.
		PROTOCOL.GAME.GS_PVP_QUICKSTART_REQ req = new PROTOCOL.GAME.GS_PVP_QUICKSTART_REQ();
		req.byPlayerCountType = (byte)NrTSingleton<CPvproom>.Instance.PlayerCountType;		
		
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUICKSTART_REQ, req);
	}

	public void OnClickQuickStartSolo()
	{
		// Unlike OnClickGameStart, the two quick-start buttons skip all room and user checks and
		// send a fixed player count type.
		PROTOCOL.GAME.GS_PVP_QUICKSTART_REQ req = new PROTOCOL.GAME.GS_PVP_QUICKSTART_REQ();
		req.byPlayerCountType = 0;		//찾을 대상 남아수(0:2명 1:4명)
		
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUICKSTART_REQ, req);
	}

	public void OnClickQuickStartTeam()
	{
		PROTOCOL.GAME.GS_PVP_QUICKSTART_REQ req = new PROTOCOL.GAME.GS_PVP_QUICKSTART_REQ();
		req.byPlayerCountType = 1;		//찾을 대상 남아수(0:2명 1:4명)
		
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUICKSTART_REQ, req);
	}

	public void OnClickMakeRoomSolo()
	{
		// The current user is sent as the chief, and the other fields are fixed values.
		PROTOCOL.GAME.GS_PVP_CREATEROOM_REQ req	= new PROTOCOL.GAME.GS_PVP_CREATEROOM_REQ();
		req.i64ChiefUID		= NrTSingleton<CUser>.Instance.UID;
		req.byUserType			= NrTSingleton<CUser>.Instance.IsObserveMode == true? (byte)2 : (byte)1;
		req.byBattleType		= (byte)1;							//0:ai 전투 1:pvp
		req.byPlayerCountType	= (byte)0;							//0:1vs1 1:2vs2
		req.byRoomType			= (byte)1;							//0:방장위임 가능 1:위임 불가능.
		
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CREATEROOM_REQ, req);
	}

	public void OnClickMakeRoomTeam()
	{
	}


	private void OnClickCancelBattle()
	{
        // A RoomID of 0 means no battle room is set, so nothing is asked. Both prompts send
        // confirmation to DeleDropoutBattle. Only the texts differ between a room with one user
        // and a room with more.
        if( SimBattleStage.battleRoom.RoomID == 0 ) { return; }
        if( SimBattleStage.battleRoom.GetUserCnt() == 1 ) {
            NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1
                ,new ButtnEventDelegate( DeleDropoutBattle)
                , null
                , NTextManager.Instance.GetText("System", "19")
                , NTextManager.Instance.GetText("System", "40")/*싸움을 중단하겠습니까?*/
                , null 
                );
        }
        else {
            NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1
                ,new ButtnEventDelegate( DeleDropoutBattle)
                , null
                , NTextManager.Instance.GetText("System", "41")/*중도 퇴장시 패배한 것으로 간주됩니다.*/
                , NTextManager.Instance.GetText("System", "42")/*정말로 싸움을 중단하시겠습니까?*/
                , null 
                );
        }

	}

    private void DeleDropoutBattle( string userdata )
    {
        NDebug.Log( "DeleDropoutBattle" );
        // T4C battles ignore the confirmation. Otherwise, a player who has not dropped a unit yet
        // goes straight to the lobby stage. A player who has dropped one only sets
        // SimBattleStage.forceQuit, and no stage change is made here.
        if( SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.T4C ) { return; }
        if( SimBattleStage.battleRoom.IsFirstUnitDrop == false )
        {
            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( GlobalFunc.GetLobbyStage );
        }
        else
        {
            SimBattleStage.forceQuit = true;
        }
    }

    public void OnCheck_MyTeam()
    {
        // Returns when the toggle is unchecked, so only checking it opens the result form. ShowUI
        // gets 0 here and 1 in OnCheck_EnemyTeam.
        if (UIToggle.current.value == false) { return; }

        PvpBattleResultDlg uiPvpBattleResult = UIFormManager.Instance.OpenUIForm< PvpBattleResultDlg >( "Pvp_BattleResultPanel",TsLoadRequest.LoadType.None,"UI Root (2D)");
        uiPvpBattleResult.ShowUI(0);
        NDebug.Log("OnCheck_MyTeam()");
    }

    public void OnCheck_EnemyTeam()
    {
        if (UIToggle.current.value == false) { return; }

        PvpBattleResultDlg uiPvpBattleResult = UIFormManager.Instance.OpenUIForm<PvpBattleResultDlg>("Pvp_BattleResultPanel", TsLoadRequest.LoadType.None, "UI Root (2D)");
        uiPvpBattleResult.ShowUI(1);
        NDebug.Log("OnCheck_EnemyTeam()");
    }

	private void OnClickClose(GameObject sender)
	{
		// Closes the sender's panel, then sends a leave-room request with no fields set.
		UITool.ClosePanel(sender);

		PROTOCOL.GAME.GS_PVP_LEAVEROOM_REQ req	= new PROTOCOL.GAME.GS_PVP_LEAVEROOM_REQ();
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_LEAVEROOM_REQ, req);
	}

	private void OnClickSelectGroup(GameObject sender)
	{
		// Opens Pvp_Make with all four join and make buttons hidden, and OnClickQuickStart and
		// OnClickMakeRoom reveal them later. Here the buttons are searched from the panel root,
		// not from the 02.QuickStart and 03.MakeRoom children.
		UITool.ClosePanel("Pvp_Enter");
		UIPanel uiMake		= UITool.OpenPanel("Pvp_Make");

		UIButtonEx soloJoin		= UITool.GetControl<UIButtonEx>(uiMake.gameObject, "SoloJoinButton");
		UIButtonEx teamJoin		= UITool.GetControl<UIButtonEx>(uiMake.gameObject, "TeamJoinButton");

		UIButtonEx soloMake		= UITool.GetControl<UIButtonEx>(uiMake.gameObject, "SoloMakeButton");
		UIButtonEx teamMake		= UITool.GetControl<UIButtonEx>(uiMake.gameObject, "TeamMakeButton");

		soloJoin.gameObject.SetActive(false);
		teamJoin.gameObject.SetActive(false);

		soloMake.gameObject.SetActive(false);
		teamMake.gameObject.SetActive(false);

		UITool.ClosePanel("Menu");
	}

	public void OnClickClose()
	{
		// The clicked button comes from UIButton.current. In the EVENTPVP scene, closing also
		// reserves a move to the territory stage after the leave request.
		GameObject sendObject = UIButton.current.gameObject;

		OnClickClose(sendObject);

		if (Scene.CurScene == Scene.Type.EVENTPVP)
		{
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}
	}


	private void OnClick(GameObject sender)
	{
		NDebug.Log("OnClick");

		// The territory editor gets the click in extend or edit mode, and the quest territory
		// editor gets it in edit mode. Both can receive the same click.
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnClick(sender);
		}

		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClick(sender);
		}

        // click시 빌드 실패시 기존 유닛을 유지
        BattleRoomViewer.viewer.BuildFailed();
        BattleRoomViewer.viewer._IsBtnPress = false;
	}
	#region PvpBattleConsole

	private void OnClickCampAttack( GameObject sender )
	{
		// The attack source is the selected building, cast to TBuildingObj. When its Capacity is 0
		// or less, the handler returns early and skips ReleaseCancelSelectBuilding, so the
		// building stays selected.
		TBaseObj		unitObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		if (((TBuildingObj)unitObj).Capacity <= 0)
		{
			NDebug.Log("if (((TBuildingObj)unitObj).Capacity <= 0)");
			return;
		}

        // RTS battles send no order, but the selection is still released below.
        if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
        {
            // No attack..       
        }
        else if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.T4C)
        {
            // In solo play the order is stamped two simulator frames ahead, and the same frame is
            // queued in the local simulator so the packet and local state match. For example, at
            // curSimFrame 100 both use frame 102. Otherwise only the server request is sent, with
            // no frame and no local message.
            if (SimBattleStage.battleRoom.IsSoloPlay == true )
            {
                // 공격할 놈을 선택함
                PROTOCOL.GAME.GS_PVP_CAMP_ATTACK_ORDER_REQ reqAttackOrder	= new PROTOCOL.GAME.GS_PVP_CAMP_ATTACK_ORDER_REQ();
                reqAttackOrder.i32RoomID		= (int)SimBattleStage.battleRoom.RoomID;
                reqAttackOrder.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
                reqAttackOrder.i32UnitID		= (int)unitObj.ID;


                PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
                s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_REQ, reqAttackOrder);
                SimBattleStage.simulator.EnqueSyncMessage(new SimMsgCampAttackOrder( SimBattleStage.simulator.curSimFrame + 2, (int)unitObj.ID) );
            }
            else
            {
                // 공격할 놈을 선택함
                PROTOCOL.GAME.GS_PVP_CAMP_ATTACK_ORDER_REQ reqAttackOrder = new PROTOCOL.GAME.GS_PVP_CAMP_ATTACK_ORDER_REQ();
                reqAttackOrder.i32RoomID = (int)SimBattleStage.battleRoom.RoomID;
                reqAttackOrder.i32UnitID = (int)unitObj.ID;

                PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
                s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_REQ, reqAttackOrder);
            }
        }
		// Every path past the capacity check reaches this release, including RTS and any other
		// battle type.
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
	}

	private void OnClickCampRate( GameObject sender )
	{
	}

	public void OnClickNpcBattle()
	{
		UIPanel uiMake		= UITool.GetPanel("Pvp_Make");
		Transform pvpRoomList	= NkUtil.GetChild(uiMake.gameObject.transform,"PvPRoomList");
		// PvPRoomList may be absent from Pvp_Make. When it is found it is shown, and
		// OnClickCpuSelectBattle hides it again.
		if (null != pvpRoomList)
		{
			pvpRoomList.gameObject.SetActive(true);
		}


	}

	public void OnClickCpuSelectBattle()
	{
		NDebug.Log("OnClickCpuSelectBattle UIButtonEx.current.name = "+UIButtonEx.current.name);
		UIPanel uiMake		= UITool.GetPanel("Pvp_Make");
		Transform pvpRoomList	= NkUtil.GetChild( uiMake.gameObject.transform,"PvPRoomList");

		PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ req = new PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ();
        // The pressed button's name must be an integer string, and it becomes the CPU battle type.
        // A name such as "3" sends type 3, while int.Parse throws on a non-numeric name before
        // anything is sent.
        req.i32Type = int.Parse(UIButtonEx.current.name);

		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, req);

		// Pvp_Make is closed and the list hidden only after the request is sent.
		UITool.ClosePanel("Pvp_Make");

		if (null != pvpRoomList){
		    pvpRoomList.gameObject.SetActive(false);
		}
	}

	public void OnClickT4MBattle()
	{
		PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ req = new PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ();
		// Sends the same CPU battle request with a fixed type 1, and OnClickT4MBattleNewFOW sends
		// type 2.
		req.i32Type = 1;
		
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, req);
		
		UITool.ClosePanel("Pvp_Make");
	}
	
	public void OnClickT4MBattleNewFOW()
	{
		PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ req = new PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ();
		req.i32Type = 2;
		
		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, req);
		
		UITool.ClosePanel("Pvp_Make");
	}

	#endregion PvpBattleConsole

	#region MiniMap

	public void OnTestMiniMap()
	{
		NDebug.Log("OnTestMiniMap");

		if (UICamera.selectedObject == null)
			return;

		// The first call caches the selected widget's UISprite as the minimap sprite that the
		// coordinate conversions use.
		if (null == PvpMiniMap.Instance.UiMiniMap)
		    PvpMiniMap.Instance.UiMiniMap = UICamera.selectedObject.GetComponent<UISprite>();

		Vector3 pos = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
		// The world point is converted back to minimap space only for the log line. The camera
		// moves by the raw touch screen position instead.
		Vector2 res = PvpMiniMap.Instance.World3DToUIScreen(pos);

		Debug.Log(string.Format("OnReleaseMiniMap {0} {1} {2}", UICamera.currentTouch.pos, pos, res));
		
		MainCameraController cameraController = GlobalFunc.GetCamera();

		if (cameraController != null)
			cameraController.MoveCamera(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y);
	}

	/// <summary>
	/// True between a minimap press and its release or pointer-out, and Update polls it.
	/// </summary>
	private bool m_bMiniMapDrag = false;
	/// <summary>
	/// Realtime of the last minimap press, which OnReleaseMiniMap uses to tell a tap from a drag.
	/// It is 0 until the first press.
	/// </summary>
	private float m_fMiniMapDragTime = 0f;

	//카메라 이동.
	public static void SetCameraPos()
	{
		// Static, so Update on any instance can call it. The pointer's minimap position is mapped
		// into the 3D world, and its x and z become the camera's ground position, ignoring height.
		if (UICamera.selectedObject == null)
			return;

		if (null == PvpMiniMap.Instance.UiMiniMap)
		    PvpMiniMap.Instance.UiMiniMap = UICamera.selectedObject.GetComponent<UISprite>();

		Vector3 pos = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
		float xx = pos.x;
		float yy = pos.z;

		MainCameraController cameraController = GlobalFunc.GetCamera();
    
        if (cameraController != null)
        {
            cameraController.SetCameraPos(xx, yy);
        }
	}

	public void OnReleaseMiniMap()
	{
		MainCameraController cameraController = GlobalFunc.GetCamera();

		// A missing or locked camera makes the release return here, leaving the drag flag
		// unchanged.
		if (cameraController == null || cameraController.IsCameraLock() == true )
			return;

		float curTime = Time.realtimeSinceStartup;
		float duration = curTime - m_fMiniMapDragTime;
		
		// A release within 0.1 seconds of the press counts as a tap and, when pinging is ready,
		// sends a ping at that world point instead of moving the camera. For example, a press at
		// 12.00 and a release at 12.05 gives 0.05 and pings. A release at 12.40 gives 0.40 and
		// moves the camera.
		if (SmartPingManager.Instance.GetPingState() == SmartPingManager.ePingState.PS_READY && duration <= 0.1f)
		{
			SmartPingManager.Instance.SendPingPacket(PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition));
		}
		else
			SetCameraPos();
		
		if (cameraController != null)
			cameraController.isMoveMinimap = false;
		
		m_bMiniMapDrag = false;
	}

	public void OnMousePressMiniMap()
	{
		MainCameraController cameraController = GlobalFunc.GetCamera();

		if (cameraController == null || cameraController.IsCameraLock() == true )
			return;

		// The camera jumps to the pressed point at once, and Update follows from then on. The
		// timestamp opens the tap window for OnReleaseMiniMap.
		SetCameraPos();
		
		m_bMiniMapDrag = true;
		m_fMiniMapDragTime = Time.realtimeSinceStartup;
	}

    // 진법전술 모드에서는 빌드 유닛 프리뷰(취소)를 진행하지 않는다.
	public void OnMouseOverMiniMap()
	{
		MainCameraController cameraController = GlobalFunc.GetCamera();

        // With client control disabled, the build preview is not cancelled.
        if (cameraController == null || cameraController.DisableClientControl == true) { return; }

		BattleRoomViewer.viewer.SelectTempBuildCancel();
	}

	public void OnMouseOutMiniMap()
	{
		MainCameraController cameraController = GlobalFunc.GetCamera();

        if (cameraController == null || cameraController.DisableClientControl == true) { return; }

		// Leaving the minimap ends a drag like a release does, but with no tap ping and no final
		// camera move.
		cameraController.isMoveMinimap	= false;
		m_bMiniMapDrag = false;
	}
	
	#endregion MiniMap
	#region Play_Effect

	/// <summary>
	/// 이펙트 재생  : RTS 의 1:1 4:4 버튼 
	/// </summary>
	/// <param name="sender"></param>
	public void OnPress_SelectBattle( GameObject sender )
	{
		PVP_MainUIDlg pvp_MainUI		= UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6","UI Root (2D)",TsLoadRequest.LoadType.None);
		// No effect plays without the PVP_MainUI6 form, or while Is_ButtonCheck(1) is true.
		if (pvp_MainUI == null)
		{
			return;
		}


		// 현재 눌릴 수 없는 상태라면
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1) == true)
		{
			return;
		}

		
		string resPath	= string.Format("Prefabs/Effects/eff_ui_pvpmain_button");
		
		
		// The effect spawns at the world position of the sender's direct PVPMainUI_FrameBg child
		// and is placed under the instant-object root.
		Transform tf 	= NkUtil.GetChildNoRecursive(sender.transform, "PVPMainUI_FrameBg");
		Vector3 vPos = tf.position;

		

		GameObject goRoot = InstantObjectManager.GetRoot();
		InstantObjectManager.Make(resPath, vPos, 0.3f, goRoot);
	}
	#endregion

}
