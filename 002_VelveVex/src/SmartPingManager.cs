/*
 * Handles in-game smart pings. A ping type is chosen first. SendPingPacket then shows the ping
 * locally and sends it to the server tagged with a future simulator frame. In solo play it also
 * queues the same message into the local simulator. Initialize must find the PvP attack dialog
 * before any send or cancel, because cancelling goes through that dialog. State and type are plain
 * fields set from outside through SetPingState and SetPingType.
 */
using UnityEngine; // Vector3
using Simulator;
using PROTOCOL.GAME;

// 인게임 스마트핑 전용 매니져
public class SmartPingManager : MonoBehaviour{
	#region [ private definitions ]
	public enum ePingState
	{
		PS_NONE = 0,
		PS_TYPE_SETTING,
		PS_READY,
		PS_START,
		PS_MAX
	}
	public enum ePingType
	{
		PT_NONE = 0,
		PT_ON_MY_WAY,
		PT_WARNING,
		PT_ATTACK,
		PT_MAX
	}
	private static string RootGameObjectName = "@SmartPingManager";
	private static GameObject RootGameObject = null;
	private static SmartPingManager Inst = null;

	private SmartPingManager.ePingState m_ePingState;
	private SmartPingManager.ePingType m_eTargetPingType;
	
	private AttackMainPvPDlg m_AttackMainPVPDlg = null;
	#endregion

	#region [ Instance ]
	public static SmartPingManager Instance{
		get{
			if(null == Inst)
			{
				RootGameObject = new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<SmartPingManager>();
			}

			return Inst;
		}
	}
	#endregion

	/// <summary>
	/// Returns false and logs an error when the dialog "AttackMain_PVP11" is not found.
	/// SmartPingCancel dereferences the stored dialog, so a send or cancel after a failed call
	/// throws NullReferenceException.
	/// </summary>
	public bool Initialize()
	{
		m_AttackMainPVPDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" );
		
		if (null == m_AttackMainPVPDlg) 
		{
			Debug.LogError(string.Format("SmartPingManager is Initialize Call Check !!"));
			return false;
		}

		return true;
	}

	#region [ public method ]
	// 스마트 핑 전송
	public void SendPingPacket(Vector3 vTargetPos)
	{
		// Pings are sent only in draft battles. In any other battle type the call does nothing,
		// not even a state change.
		if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.BATTLE_TYPE_DRAFT) { 
			// 스마트핑 취소
			SmartPingCancel();
		
			// 스마트핑 미니맵 & 인게임 이펙트 출력
			ShowSmartPingEffect(vTargetPos);

			PROTOCOL.GAME.GS_USE_SMART_PING_REQ SendMsg = new PROTOCOL.GAME.GS_USE_SMART_PING_REQ();
			SendMsg.i32SoloClientFrame 	= SimBattleStage.simulator.curSimFrame + 2;		// 패킷을 보내는 시점에 시뮬레이터가 이미 한프레임 이동함.
			SendMsg.i64UID				= NrTSingleton<CUser>.Instance.UID;				// UID
			SendMsg.i32Type				= (int)m_eTargetPingType;			// 핑 타입
			SendMsg.fPingPosX			= vTargetPos.x;						// 핑 좌표 X축
			// Only the ground position is sent: the packet's Y field carries the world Z.
			SendMsg.fPingPosY			= vTargetPos.z;						// 핑 좌표 Z축
			
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_USE_SMART_PING_REQ, SendMsg);

			// In solo play the simulator also gets the ping directly, at the same frame number
			// that was sent to the server.
			if (SimBattleStage.battleRoom.IsSoloPlay) {
				SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUseSmartPing (
					SimBattleStage.simulator.curSimFrame + 2, SendMsg.i64UID, SendMsg.i32Type, SendMsg.fPingPosX, SendMsg.fPingPosY));
			}

			SetPingState (ePingState.PS_START);
		}
	}
	#endregion

	#region [ Ping State ]
	public void SetPingState(SmartPingManager.ePingState eState)
	{
		m_ePingState = eState;
	}

	public SmartPingManager.ePingState GetPingState()
	{
		return m_ePingState;
	}
	#endregion

	#region [ Ping Type ]
	public void SetPingType(SmartPingManager.ePingType eType)
	{
		// 핑 타입 설정
		m_eTargetPingType = eType;

		// 핑 상태가 대기중이면 핑 설정 상태로 변경
		if(m_ePingState == SmartPingManager.ePingState.PS_TYPE_SETTING)
		{
			m_ePingState = SmartPingManager.ePingState.PS_READY;
		}
	}
	#endregion

	#region [ Canncel ]
	// 스마트핑 취소
	public void SmartPingCancel()
	{
		// 핑 버튼 초기화
		m_AttackMainPVPDlg.OnClickSmartPing ();
		m_AttackMainPVPDlg.SetSmartPingType (false);
	}
	#endregion
	
	#region [ Ping Effect ]
	// 스마트핑 이펙트 보여주기
	public void ShowSmartPingEffect(Vector3 vTargetPos)
	{
		string strInGameEffectPath = string.Empty;
		string strMiniMapEffectPath = string.Empty;
		switch (m_eTargetPingType)
		{
		case SmartPingManager.ePingType.PT_ON_MY_WAY:
			{
				strInGameEffectPath = "Prefabs/Effects/eff_grid_ping_move";
				strMiniMapEffectPath = "eff_ui_ping_move";
			}
			break;
		case SmartPingManager.ePingType.PT_WARNING:
			{
				strInGameEffectPath = "Prefabs/Effects/eff_grid_ping_caution";
				strMiniMapEffectPath = "eff_ui_ping_caution";
			}
			break;
		case SmartPingManager.ePingType.PT_ATTACK:
			{
				strInGameEffectPath = "Prefabs/Effects/eff_grid_ping_attack";
				strMiniMapEffectPath = "eff_ui_ping_attack";
			}
			break;
		}
		
		// Both effects sit at ground height zero with the same 7.0 duration. The in-game effect is
		// spawned only when the minimap reports that it showed its effect.
		if(PvpMiniMap.Instance.ShowMinimapEffect (new Vector3(vTargetPos.x, 0.0f, vTargetPos.z), strMiniMapEffectPath, 7.0f) == true)
		{
			// 미니맵 이펙트 스마트핑 이펙트와 동일 한바퀴 돌고 사라지도록
			InstantObjectManager.Make(strInGameEffectPath, new Vector3(vTargetPos.x, 0.0f, vTargetPos.z), (7.0f));
		}
	}
	#endregion
}
