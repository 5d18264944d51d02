using System.Collections.Generic;
using UnityEngine;
using Simulator;

/// <summary>
/// The RTS side of MainCameraController: the units the player has selected (SelectGameObject, the
/// one picked last; the list of a group selection; the selection before), the point of the ground
/// under the finger, moves ordered to several units at once (gathered over a frame and sent as one
/// group), the view (area the camera may look at, a unit it follows, shaking, zooms, blur), and the
/// flag that hands the input to a dragged control instead of the camera (Show_CameraPASSUI).
/// </summary>
public partial class MainCameraController
{
	const float PICK_RADIUS = 1.5f;

	public GameObject SelectGameObject = null;
	public GameObject Pre_SelectGameObject = null;

	private List<GameObject> m_kSelectList = new List<GameObject>();
	private List<GameObject> m_kPrevSelectList = new List<GameObject>();

	/// <summary>
	/// The orders of one multi-unit move: unit, target (-10000: none) and place, sent together.
	/// </summary>
	class MultiMove
	{
		public int unitID;
		public int target;
		public float x;
		public float z;
	}
	private List<MultiMove> m_kMultiMoves = new List<MultiMove>();

	private static bool s_bCameraPassUI = false;
	private bool m_bBeforeLandingTouch = false;
	private bool m_bTouching = false;

	private bool m_bUseArea = false;
	private Rect m_kArea = new Rect();

	private TBaseObj m_kTrackingObj = null;

	private float m_fShakeRadius = 0f;
	private float m_fShakeEnd = 0f;
	private Vector3 m_vShakeOffset = Vector3.zero;

	private bool m_bZooming = false;
	private float m_fZoomFrom = 0f;
	private float m_fZoomTo = 0f;
	private float m_fZoomTime = 0f;
	private float m_fZoomElapsed = 0f;

	// ---------------------------------------------------------------- input
	/// <summary>
	/// True while a dragged control (a unit, a building being placed) has the input, so the camera
	/// does not move with the drag.
	/// </summary>
	public static bool IsCameraPassUI
	{
		get { return s_bCameraPassUI; }
	}

	public static void Show_CameraPASSUI( bool bPass )
	{
		s_bCameraPassUI = bPass;
	}

	/// <summary>
	/// Whether the finger touched the ground before a placement landed (a touch that is not part of
	/// the placement).
	/// </summary>
	public bool IsBeforeLandingTouch
	{
		get { return m_bBeforeLandingTouch; }
	}

	public void SetBeforeLandingTouch( bool bTouch )
	{
		m_bBeforeLandingTouch = bTouch;
	}

	/// <summary>
	/// The screen position of the finger (the mouse's when not one finger), which the callers pick
	/// the ground under.
	/// </summary>
	public Vector3 GetInputPoint()
	{
		return Input.touchCount == 1 ? (Vector3)Input.GetTouch( 0 ).position : Input.mousePosition;
	}

	public Vector3 WorldToScreenPoint( Vector3 vWorld )
	{
		return CamMain != null ? CamMain.WorldToScreenPoint( vWorld ) : Vector3.zero;
	}

	/// <summary>
	/// The screen point of a place of the world, in the UI's pixels (the screen scaled to the
	/// 1280-wide layout of the interface).
	/// </summary>
	public Vector2 Convert_WolrdToScreenPoint_V2( Vector3 vWorld )
	{
		Vector3 vScreen = WorldToScreenPoint( vWorld );
		float fScale = Screen.width > 0 ? 1280f / Screen.width : 1f;
		return new Vector2( vScreen.x * fScale, vScreen.y * fScale );
	}

	/// <summary>
	/// The unit of the player's battle nearest to the point of the ground under the finger (the
	/// camera's point when none), within the pick radius; null when none is there.
	/// </summary>
	public TBaseObj CheckPickObject()
	{
		Vector3 vPoint;
		if ( !PickTerrain( GetInputPoint(), out vPoint ) )
			vPoint = m_vLookAt;
		TBaseObj kBest = null;
		float fBest = PICK_RADIUS;
		foreach ( UnitController kUnit in Object.FindObjectsOfType<UnitController>() )
		{
			if ( kUnit.obj == null || kUnit.obj.baseGO == null )
				continue;

			Vector3 vPos = kUnit.obj.baseGO.transform.position;
			float fDistance = Vector2.Distance( new Vector2( vPos.x, vPos.z ), new Vector2( vPoint.x, vPoint.z ) );
			if ( fDistance < fBest )
			{
				fBest = fDistance;
				kBest = kUnit.obj;
			}
		}
		return kBest;
	}

	// ---------------------------------------------------------------- selection
	static void ShowSelect( GameObject kObj, bool bSelect )
	{
		if ( kObj == null )
			return;
		UnitController kUnit = kObj.GetComponent<UnitController>();
		if ( kUnit != null && kUnit.obj != null )
			kUnit.obj.UnitSelect( bSelect );
	}

	public List<GameObject> Get_SelectGameObjList()
	{
		m_kSelectList.RemoveAll( o => o == null );
		return m_kSelectList;
	}

	public List<GameObject> Get_Prev_SelectGameObjList()
	{
		return m_kPrevSelectList;
	}

	public int GetCount_SelectGameObjList()
	{
		return Get_SelectGameObjList().Count;
	}

	public void Add_SelectGameObj( GameObject kObj )
	{
		if ( kObj == null || m_kSelectList.Contains( kObj ) )
			return;
		m_kSelectList.Add( kObj );
		ShowSelect( kObj, true );
	}

	/// <summary>
	/// A unit gone (dead) leaves every selection.
	/// </summary>
	public void Remove_SelectObj( GameObject kObj )
	{
		m_kSelectList.Remove( kObj );
		m_kPrevSelectList.Remove( kObj );
		if ( SelectGameObject == kObj )
			SelectGameObject = null;
		if ( Pre_SelectGameObject == kObj )
			Pre_SelectGameObject = null;
	}

	public void Select_SelObj( GameObject kObj, bool bPlaySound = false )
	{
		if ( kObj == null )
			return;
		SelectGameObject = kObj;
		ShowSelect( kObj, true );
		if ( bPlaySound )
			AudioManager.Instance.PlaySFX( FollowTarget, "Etc/general_pvp_click", false, AudioManager.ePlayType.FORCE );
	}

	/// <summary>
	/// The single selection is dropped.
	/// </summary>
	public void DeSelect_SelObj()
	{
		if ( SelectGameObject != null && !m_kSelectList.Contains( SelectGameObject ) )
			ShowSelect( SelectGameObject, false );
		SelectGameObject = null;
	}

	/// <summary>
	/// The selection before is shown no longer (unless it is the one selected now).
	/// </summary>
	public void DeSelect_PreSelObj()
	{
		if ( Pre_SelectGameObject != null && Pre_SelectGameObject != SelectGameObject )
			ShowSelect( Pre_SelectGameObject, false );
	}

	/// <summary>
	/// The group selection is dropped (kept as the selection before).
	/// </summary>
	public void DeSelect_AllObj()
	{
		m_kPrevSelectList.Clear();
		foreach ( GameObject kObj in Get_SelectGameObjList() )
		{
			m_kPrevSelectList.Add( kObj );
			if ( kObj != SelectGameObject )
				ShowSelect( kObj, false );
		}
		m_kSelectList.Clear();
	}

	static GameObject UnitObject( BattleUnit kUnit )
	{
		if ( kUnit == null || BattleRoomViewer.viewer == null )
			return null;
		BattleUnitViewer kViewer = BattleRoomViewer.viewer.GetUnit( kUnit.ID );
		if ( kViewer == null || kViewer.get_obj() == null )
			return null;
		return kViewer.get_obj().baseGO;
	}

	/// <summary>
	/// Selects the generals as one group.
	/// </summary>
	public void GroupSelect( List<BattleUnit> kUnits )
	{
		foreach ( BattleUnit kUnit in kUnits )
			Add_SelectGameObj( UnitObject( kUnit ) );
	}

	/// <summary>
	/// A map script selected units for the player: they replace the selection.
	/// </summary>
	public void RtsUnitSelect( List<BattleUnit> kUnits )
	{
		DeSelect_SelObj();
		DeSelect_AllObj();
		GroupSelect( kUnits );
	}

	/// <summary>
	/// One of the selected units, a different one each frame (the one that answers an order).
	/// </summary>
	public GameObject GetRandomObjForFrame()
	{
		List<GameObject> kList = Get_SelectGameObjList();
		if ( kList.Count == 0 )
			return SelectGameObject;
		return kList[Time.frameCount % kList.Count];
	}

	// ---------------------------------------------------------------- orders
	/// <summary>
	/// True while a group is selected: each unit's move is gathered and sent with the others.
	/// </summary>
	public bool IsMultiMove
	{
		get { return GetCount_SelectGameObjList() > 1; }
	}

	public void AddMultiMoveReserved( int unitID, int target, float x, float z )
	{
		MultiMove kMove = new MultiMove();
		kMove.unitID = unitID;
		kMove.target = target;
		kMove.x = x;
		kMove.z = z;
		m_kMultiMoves.Add( kMove );
	}

	/// <summary>
	/// Sends the moves gathered this frame, one targeting order per unit.
	/// </summary>
	void SendMultiMoves()
	{
		if ( m_kMultiMoves.Count == 0 )
			return;

		SimBattleRoom kRoom = SimBattleStage.battleRoom;
		if ( kRoom != null )
		{
			foreach ( MultiMove kMove in m_kMultiMoves )
			{
				PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ kReq = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ();
				kReq.i32RoomID = kRoom.RoomID;
				kReq.i32UnitID = kMove.unitID;
				kReq.i32SelUnitID = kMove.target;
				kReq.x = kMove.x;
				kReq.y = kMove.z;
				if ( kRoom.IsSoloPlay )
				{
					kReq.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
					SimBattleStage.simulator.EnqueSyncMessage( new SimMsgUnitTargeting( kReq.i32SoloClientFrame, kMove.unitID, kMove.target, kMove.x, kMove.z ) );
				}
				PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, kReq );
			}
		}
		m_kMultiMoves.Clear();
	}

	/// <summary>
	/// Where a unit of the group goes when the group is sent to pos: the group keeps its shape
	/// around its centre, each unit offset as it stands now from the group's centre (spread by the
	/// unit's size so that units do not stand on one another).
	/// </summary>
	public Vector3 GetUnitGroupMovePos( GameObject kUnit, Vector3 pos, float fSize )
	{
		List<GameObject> kList = Get_SelectGameObjList();
		if ( kUnit == null || kList.Count < 2 || !kList.Contains( kUnit ) )
			return pos;

		Vector3 vCenter = Vector3.zero;
		foreach ( GameObject kObj in kList )
			vCenter += kObj.transform.position;
		vCenter /= kList.Count;

		Vector3 vOffset = kUnit.transform.position - vCenter;
		vOffset.y = 0f;
		float fMax = Mathf.Max( 1f, fSize ) * kList.Count;
		if ( vOffset.magnitude > fMax )
			vOffset = vOffset.normalized * fMax;

		Vector3 vResult = pos + vOffset;
		vResult.x = SyncData.Round3( vResult.x );
		vResult.z = SyncData.Round3( vResult.z );
		return vResult;
	}

	/// <summary>
	/// The server placed the player's unit in the siege guild battle: the unit is dropped into the
	/// battle at the frame the server gave, on the cell (x, y).
	/// </summary>
	public void BattleUnitDrop( int kind, int level, int cellX, int cellY, int frameSync )
	{
		if ( SimBattleStage.simulator == null )
			return;
		SimBattleStage.simulator.EnqueSyncMessage( new SimMsgDrop( frameSync, NrTSingleton<CUser>.Instance.UID, (int)GameDef.eReserveUnitType.RUT_NORMAL, kind, level, cellX, cellY, false ) );
	}

	/// <summary>
	/// A finger on the map of a siege drops the reserve unit picked on the deploy bar where it
	/// touches, when the viewer allows it; the next drop waits for that unit's viewer.
	/// </summary>
	void UpdateDeployTouch()
	{
		if ( Input.touchCount != 1 || IsCameraPassUI || SimBattleStage.simulator == null || SimBattleStage.battleRoom == null || BattleRoomViewer.viewer == null )
			return;
		if ( SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE || BattleRoomViewer.SelectedUnitKind <= 0 )
			return;

		GameDef.eReserveUnitType eType = BattleRoomViewer.GetSelectReserveUnitType();
		Vector3 vWorld;
		if ( !BattleRoomViewer.viewer.CanDeployReserveUnit( eType, BattleRoomViewer.SelectedUnitKind ) || !PickTerrain( Input.GetTouch( 0 ).position, out vWorld ) )
			return;

		BattleRoomViewer.viewer.simReadyDeployReserveUnit = false;
		SimBattleStage.simulator.EnqueSyncMessage( new SimMsgDrop( SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (int)eType, BattleRoomViewer.SelectedUnitKind, 0, vWorld.x, vWorld.z, false ) );
	}

	/// <summary>
	/// In an RTS battle the viewer follows a press on the build list (the building it places once
	/// the finger leaves the list), and the building being placed follows the finger.
	/// </summary>
	void UpdateBuildTouch()
	{
		if ( !BattleRoomViewer.IsRTS || SimBattleStage.battleRoom == null || BattleRoomViewer.viewer == null )
			return;

		BattleRoomViewer.viewer.OnUpdateUICheck();
		Vector3 vWorld;
		TSelectBuildingManager kSelect = NrTSingleton<TSelectBuildingManager>.Instance;
		if ( m_eDragMode == eDragMode.PickBuilding && Input.touchCount == 1 && kSelect.SelectObj != null && PickTerrain( Input.GetTouch( 0 ).position, out vWorld ) )
			kSelect.Drag( vWorld );
	}

	/// <summary>
	/// A finger put on one of the player's own buildings in an RTS battle selects it (its panel
	/// shows its units to make); the unit selection is dropped. A finger put elsewhere lets the
	/// selected building go, and the build list shows again.
	/// </summary>
	void UpdateSelectTouch()
	{
		bool bBegan = Input.touchCount == 1 && !m_bTouching;
		m_bTouching = Input.touchCount > 0;
		if ( !bBegan || IsCameraPassUI || DisableClientControl || m_eDragMode != eDragMode.None || !BattleRoomViewer.IsRTS || SimBattleStage.battleRoom == null || BattleRoomViewer.viewer == null )
			return;

		Vector3 vWorld;
		BattlePlayer kPlayer = SimBattleStage.battleRoom.GetPlayer( NrTSingleton<CUser>.Instance.UID );
		if ( kPlayer == null || !PickTerrain( Input.GetTouch( 0 ).position, out vWorld ) )
			return;

		foreach ( BattleUnit kUnit in kPlayer.GetUnitList() )
		{
			BattleUnitViewer kViewer = BattleRoomViewer.viewer.GetUnit( kUnit.ID );
			TBuildingObj kBuilding = kViewer != null ? kViewer.get_obj() as TBuildingObj : null;
			if ( kBuilding == null || vWorld.x < kBuilding.Pos.x || vWorld.x >= kBuilding.Pos.x + kBuilding.sizeX || vWorld.z < kBuilding.Pos.z || vWorld.z >= kBuilding.Pos.z + kBuilding.sizeY )
				continue;

			DeSelect_SelObj();
			DeSelect_AllObj();
			kBuilding.SelectPvPBuilding();
			return;
		}

		if ( NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null )
			return;
		NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
		BattleRoomViewer.viewer.UpdateReservedBuildCountUI();
	}

	// ---------------------------------------------------------------- view
	public void SetCamArea( float x, float y, float width, float height )
	{
		m_kArea = new Rect( x, y, width, height );
		m_bUseArea = width > 0f && height > 0f;
	}

	/// <summary>
	/// Brings the camera's point into its area.
	/// </summary>
	public void AdjustCamera()
	{
		if ( m_bUseArea )
		{
			m_vLookAt.x = Mathf.Clamp( m_vLookAt.x, m_kArea.xMin, m_kArea.xMax );
			m_vLookAt.z = Mathf.Clamp( m_vLookAt.z, m_kArea.yMin, m_kArea.yMax );
		}
		ApplyCameraPos();
	}

	/// <summary>
	/// The camera follows the unit (null: stops following).
	/// </summary>
	public void SetUnitTracking( TBaseObj kObj )
	{
		m_kTrackingObj = kObj;
	}

	public void Shake( float fAmount )
	{
		Shake( fAmount, 0.1f );
	}

	public void Shake( float fRadius, float fTime )
	{
		m_fShakeRadius = fRadius;
		m_fShakeEnd = Time.realtimeSinceStartup + fTime;
	}

	/// <summary>
	/// A shake from a place of the battle: only when the place is in view.
	/// </summary>
	public void Shake( Vector2 vPos, float fRadius, float fTime )
	{
		if ( CamMain != null )
		{
			Vector3 vView = CamMain.WorldToScreenPoint( new Vector3( vPos.x, 0f, vPos.y ) );
			if ( vView.x < 0f || vView.x > Screen.width || vView.y < 0f || vView.y > Screen.height )
				return;
		}
		Shake( fRadius, fTime );
	}

	/// <summary>
	/// True while the camera is nearer the ground than halfway between its nearest and farthest.
	/// </summary>
	public bool isZoomIn
	{
		get { return m_fHeight < ( HEIGHT_Min + HEIGHT_Max ) * 0.5f; }
	}

	/// <summary>
	/// The camera flies out to the place (its y the height) in fTime seconds.
	/// </summary>
	public void ItweenZoomOut( Vector3 vTarget, float fTime, GameObject kTarget )
	{
		MoveCamera( vTarget.x, vTarget.z, fTime );
		ZoomTo( m_fHeight, vTarget.y, fTime );
	}

	/// <summary>
	/// The view of the territory is introduced: the camera comes down from fHeight to where it was
	/// in fTime seconds, with the text of strText ("group/key") as a notice.
	/// </summary>
	public void ZoomDescription( string strText, float fHeight, float fTime )
	{
		if ( !string.IsNullOrEmpty( strText ) )
		{
			string[] parts = strText.Split( '/' );
			if ( parts.Length == 2 )
				GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( parts[0], parts[1], string.Empty ) );
		}
		ZoomTo( fHeight, m_fHeight, fTime );
	}

	void ZoomTo( float fFrom, float fTo, float fTime )
	{
		if ( fTime <= 0f )
		{
			SetHeight( fTo );
			return;
		}
		m_fZoomFrom = fFrom;
		m_fZoomTo = fTo;
		m_fZoomTime = fTime;
		m_fZoomElapsed = 0f;
		m_bZooming = true;
		SetHeight( fFrom );
	}

	/// <summary>
	/// Blurs the view behind a dialog (the camera's image effect), or clears it.
	/// </summary>
	public void SetBlur( bool bActive )
	{
		Blur kBlur = GetComponent<Blur>();
		if ( kBlur == null && bActive )
			kBlur = gameObject.AddComponent<Blur>();
		if ( kBlur != null )
			kBlur.enabled = bActive;
	}

	void LateUpdate()
	{
		SendMultiMoves();

		if ( m_kTrackingObj != null && m_kTrackingObj.baseGO != null )
		{
			Vector3 vPos = m_kTrackingObj.baseGO.transform.position;
			m_vLookAt = new Vector3( vPos.x, 0f, vPos.z );
			AdjustCamera();
		}

		if ( m_bZooming )
		{
			m_fZoomElapsed += Time.deltaTime;
			float fRate = Mathf.Clamp01( m_fZoomElapsed / m_fZoomTime );
			m_fHeight = Mathf.Lerp( m_fZoomFrom, m_fZoomTo, fRate );
			if ( fRate >= 1f )
				m_bZooming = false;
			ApplyCameraPos();
		}

		if ( m_vShakeOffset != Vector3.zero )
		{
			transform.position -= m_vShakeOffset;
			m_vShakeOffset = Vector3.zero;
		}
		if ( Time.realtimeSinceStartup < m_fShakeEnd )
		{
			m_vShakeOffset = new Vector3( Random.Range( -m_fShakeRadius, m_fShakeRadius ), 0f, Random.Range( -m_fShakeRadius, m_fShakeRadius ) );
			transform.position += m_vShakeOffset;
		}
	}
}
