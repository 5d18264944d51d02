/*
 * Implements the simulator's battle viewer interface with members that all do nothing. Every
 * effect, sound, camera move, UI update, result report, server send and debug hook the simulator
 * asks for is accepted and dropped, so a simulation wired to this viewer produces no visuals,
 * sounds or messages through it. No method reads or writes a field, so calls can come in any order
 * or count without changing later behaviour. Instances come from Creator or from the parameterless
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using Simulator;
public class DummyBattleViewer : ISimBattleViewer
{
	public DummyBattleViewer () {}

	/// <summary>
	/// Factory typed to return ISimBattleViewer; each call builds a separate instance, and since
	/// the class has no fields every instance behaves the same.
	/// </summary>
	public static ISimBattleViewer Creator()
	{
		return new DummyBattleViewer();
	}

	public void StartBattle(){}

	#region BuildDropComplete

	/// <summary>
	/// A failed build drop gives no feedback here; the position is ignored.
	/// </summary>
	public void BuildDropFail(Vector3d position){}

	#endregion

	#region System Message

	/// <summary>
	/// The notify calls addressed by player uid or by team id both discard their arguments, so no
	/// player or team sees a message.
	/// </summary>
	public void SetSystemNotifyMessage(int notifyKey, string paramMain, string paramSub, long uid){}
	public void SetSystemNotifyMessageTeam(int notifyKey, string paramMain, string paramSub, int teamID){}

	/// <summary>
	/// When the optional id is omitted it defaults to -1; that value and the rest are ignored, as
	/// in the team variants below.
	/// </summary>
	public void SetSystemMessage(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, long id = -1){}
	public void SetSystemMessageForTeam(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID){}

	public void SetSystemMessageForTeamUseParser(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID, string parsStr, string changeStr){}

	#endregion 시스템 메시지

	/// <summary>
	/// None of the instant-object overloads creates anything, so the Remove calls below have
	/// nothing to clear and need no matching Make first.
	/// </summary>
	public void MakeInstantObject(string prefName, Vector3d position, float scale, float time){}
	public void MakeInstantObject(string prefName, Vector3d makePos, Vector3d centerPos, Vector3d LookPos, float scale, float time){} // 위치, 자식 파티클 컨트롤용
	public void MakeInstantObjectForEndPlay(string prefName, Vector3d position, float scale, float time, float endTime, short id){}
	public void MakeInstantObjectForEndPlayDirection(string prefName, Vector3d position, float scale, float time, float endTime, float direction, short id){}
	public void MakeInstantObjectForEndPlayForce(string prefName, Vector3d position, float scale, float time, float endTime){}
	public void MakeInstantObjectForUI(string prefName, string uiPath, long uid, float time, float endTime, float scale, float direction, float posX, float posY, bool usePos){}

	public void RemoveInstantObject(string prefName, float x, float y, float width, float height){}
	public void RemoveInstantObjectForUI(string prefName, long uid){}

	/// <summary>
	/// Weather effects are not recorded, so RemoveWeatherEffect has the same (empty) result whether
	/// or not a make call came before it.
	/// </summary>
	public void MakeWeatherEffect(string prefName, Vector3d position, float scale, float time, float endTime){}
	public void RemoveWeatherEffect(float endTime){}

	/// <summary>
	/// Nothing is sent at the end of the simulation; endFrame and messageCnt are not checked.
	/// </summary>
	public void SendEndSim(int endFrame, int messageCnt) {}

	/// <summary>
	/// None of the result senders reports a winner or result anywhere, whichever battle mode the
	/// caller is in.
	/// </summary>
	public void SendResultNormalBattle(BattlePlayer defenseplayer, float EndTimeElapsed){}
	public void SendResultConquest(BattlePlayer defenseplayer, float EndTimeElapsed){}
	public void SendResultSiegeGuildBattle(BattlePlayer defenseplayer, float EndTimeElapsed){}
	public void SendResultPvpBattle(bool is1stPlayer){}
	public void SendResultQuestBattle(){}
	public void SendResult_CampainBattle(){}
	public void SendResult_Usemap(){}

	public void QuestBattleComplete(){}
	public void QuestBattleComplete(bool iswin){}

	public void SendBeaconUnitDeploy(long beaconid){}

	/// <summary>
	/// No audio is played; randompitch defaults to true in the 2D overloads but has no effect.
	/// </summary>
	public void PlayAudio(Vector3d targetPos, string audioName, long uid){}
	public void PlayAudio2D(string audioName, bool randompitch = true){}
	public void PlayAudio2D(string audioName, long uid, bool randompitch = true){}
	public void PlayAudioBGM(string audioName, long uid) {}
	public void PlayAudioAMB(string audioName, long uid) {}
	public void PlayAudioDelayNpc(string audioName) { }

	public void RefillDropLimit () {}

	public void SendPlunderRevengeUpdate() {}

	#region GuildBattle
	public void ShowStartNormalBattle(){}
	public void ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense){}
	public void SiegeGuildBattleTimeStartBattle(){}
	#endregion GuildBattle

	/// <summary>
	/// No battle sync reaches a server from this viewer.
	/// </summary>
	public void SendToServerBattleSync (BattlePlayer defenseplayer){}

	public void SendItemUse(long uid, int kind, int level, bool suppported){}

	#region Control

	/// <summary>
	/// Camera and client-control calls keep no camera state, so a later Move or Shake does not
	/// depend on an earlier Set.
	/// </summary>
	public void SetDisableClientControl(bool usable) {}

	public void SetCameraPos(Vector2d pos){}
	public void SetCameraPos(Vector2d pos, long ownerID){}

	public void MoveCameraPos(Vector2d pos, float time){}
	public void MoveCameraPos(Vector2d pos, long ownerID, float time){}
	public void SetCameraHeight(float height, long ownerID){}
	public void SetCameraArea(long uid, float x, float y, float width, float height){}

	public void ShakeCamera(float radius, float time) {}
	public void ShakeCameraInMonitor(Vector2d pos, float radius, float time) {}

	#endregion

	#region Event

	public void SetEventBattleTime(float lefttime){}
	public void SetEventUnitDrop(int _kind){}
	/// <summary>
	/// The ref argument is left untouched, so accrueCoin keeps whatever value the caller passed in.
	/// </summary>
	public void GetAccrueCoin(ref int accrueCoin){}
	#endregion

	public void ShowGeneralRemakeCoolTime(int Kind, float cooltime, long uid){}
	public void MakeSideUIEffect(string pref, float lifeTime, float endTime, float sacle, int kind, short unit_id, long uid){}
	public void MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id, long uid){}
	public void ShowSkillCoolTime(int Kind, short unit_id, float cooltime, long uid){}
	public void Show_Upgrade_CoolTime(int techkind, long uid, bool isShow){}
	public void Show_PVP_BuildHeadup(long buildingID, float amount, long uid){}
	public void Updte_PVP_DropLimit(long uid){}

	public void Notify_OverResource(){}

	public void SetOffenceItems(Simulator.ItemWorker itw){}

	public void PlayBattleEndSound(int winTeamID){}

	/// <summary>
	/// 퀘스트 실패
	/// </summary>
	public void GameOverPlayer(long uid) {}

	public void CheckShowUnit() {}

	public void CheckShoweEffect() {}

	/// <summary>
	/// nonPlayTime comes back through ref unchanged and elapsedTime is ignored, so the caller's
	/// time values are not adjusted.
	/// </summary>
	public void SetElapsedTimeOnlyQuest(ref double nonPlayTime, double elapsedTime) {}

	public void ShowAggro(short id) { }

	#region DEBUG

	/// <summary>
	/// Debug hooks, including the performance init, check, save and end calls, record nothing, so
	/// they can be called in any order.
	/// </summary>
	public void DbgMapHack(bool show){} 

	public void DbgFastMake(){}

	public void DbgInitPerformance(int maxCnt){}
	public void DbgCheckPerformance(){}
	public void DbgSavePerformance(int sec){}
	public void DbgEndPerformance(){}

	public void DbgPathFindCnt(int type){}
	#endregion DEBUG

	public void Show_Refresh_UpgradeBuilding( long uid, long buildingID, bool IsUpgradeComplete, bool bCancel ) {}

	/// <summary>
	/// No player list is kept; the player and team id are dropped.
	/// </summary>
	public void AddPlayer(BattlePlayer player, int teamID){}

	public void PlunderDisconnectEvent(long uid){}
	public void PlunderDropOutEvent(long uid) { }

	/// <summary>
	/// Both overloads, with or without a uid, do nothing.
	/// </summary>
	public void OutRoomHashKeyFailed() { }
	public void OutRoomHashKeyFailed(long uid) { }

	public void PlayAmb( string name) { }
	public void StopAmb(string name) { }
	public void FadeOutAmb( string name ) { }

	public void ShowMinimapEffect(long uid, Vector3d position, string prefName, float time){}
	public void ShowSmartPing( int i32TeamID, long i64UID, int i32Type, float fPosX, float fPosY ) { }
	/// <summary>
	/// Map revealers are neither created nor tracked, so RemoveMapRevealer with any rectangle has
	/// no effect.
	/// </summary>
	public void MakeMapRevealer(long _uid, Vector3d _pos, float _time, int _sight){}
	public void RemoveMapRevealer(long _uid, float x, float y, float x2, float y2){}

	public void SetEvent_LastActionTimeCheck(float playtime) { }
	public void SetEvent_BuildStart(long uid, int _kind) { }
	public void ShowRotateAllUnitUI(bool show) {}
	public void ShowRotateAllBuildingUI(bool show) {}
	public void OffDropLimitRangeAllUnitUI() {}

	public void PerformanceWrite(string strLog) { }

	public void CameraUnitTrackingOff(long uid){}

	public void AlertAttackAlarm(long uid, Vector3d _pos) { }

	public void UpdateReserveUnitUI() { }

	public void SetUseSpecialGeneral(int unitKind) { }

	public void AllChangeResourceCapacity() { }

	public void Vignetting(long uid, double scale, double darknessTime, double durationTime, double maxDark, int targetID, Vector3d pos) { }

	// 유즈맵 대사출력
	// questTalkSide == 0: both, 1: left side, 2: right side
	public void Usemap_DisplayQuestMessage(long uid, string textKey, int questTalkSide) { }
	// questTalkSide == 0: both, 1: left side, 2: right side
	public void Usemap_HideQuestMessage(long uid, int questTalkSide) { }

	// 유즈맵 수치값 공유
	public void Usemap_GetServerValues(long uid) {}
	/// <summary>
	/// The server value get and set calls move no data in either direction, and the index arguments
	/// are not range-checked.
	/// </summary>
	public void Usemap_GetServerValue(long uid, int dbValueIdx, int playerValueIdx) {}
	public void Usemap_SetServerValues(long uid) {}
	public void Usemap_SetServerValue(long uid, int dbValueIdx, int playerValueIdx) {}

	// 유즈맵 안내창 표시
	public void Usemap_MissionText(long uid, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2) {}
	public void Usemap_MissionTextHide(long uid, int type) {}

	// 유즈맵 방향표시 표시
	public void Usemap_ShowPoint(long uid, Vector3d _pos, float direction, float size) {}
	public void Usemap_ShowPointHide(long uid, Vector3d _pos) {}

	// 유즈맵 유닛 지배권 관련
	public void Usemap_SelectUnits(long uid, List<BattleUnit> unitList) { }
	
	// 유즈맵 시간표시
	public void Usemap_ShowCountDownTimer(long uid, int timeSec) { }

	// 퀘스트 실패
	public void Usemap_Defeat(long uid) { }

	// 유즈맵 지배권 관련
	public void Usemap_PlayerCommandControl(long uid, bool displayControl, bool unitControl) { }

	/// <summary>
	/// On-screen log messages are discarded.
	/// </summary>
	public void ScreenLog(string logMsg) { }
}
