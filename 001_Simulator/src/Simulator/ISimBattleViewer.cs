/*
 * Contract for presenting a battle. It covers system and notify messages, instant and weather
 * effect objects, audio, camera placement and movement, result sending, cooldown and upgrade
 * displays, Dbg performance hooks, and Usemap quest text, markers, server values and unit
 * selection. Every member returns void, so values come back only through the ref parameters of
 * GetAccrueCoin and SetElapsedTimeOnlyQuest. Positions use Vector3d and Vector2d, while sizes and
 * times are mostly float.
 */
using UnityEngine;

namespace Simulator
{
	public interface ISimBattleViewer
	{
		void StartBattle();

		void BuildDropFail(Vector3d position);

		/// <summary>
		/// Omitting id passes -1L; the team variants below take a required teamID instead.
		/// </summary>
		void SetSystemMessage(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, long id = -1L);

		void SetSystemMessageForTeam(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID);

		/// <summary>
		/// Same parameters as SetSystemMessageForTeam, plus two extra strings, parsStr and
		/// changeStr.
		/// </summary>
		void SetSystemMessageForTeamUseParser(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID, string parsStr, string changeStr);

		/// <summary>
		/// Omitting uid passes -1; SetSystemNotifyMessageTeam takes a required teamID in its place.
		/// </summary>
		void SetSystemNotifyMessage(int notifyKey, string paramMain, string paramSub, long uid = -1);

		void SetSystemNotifyMessageTeam(int notifyKey, string paramMain, string paramSub, int teamID);

		/// <summary>
		/// This overload takes scale before time, while the next one takes time before scale.
		/// Switching overloads means reordering those two floats.
		/// </summary>
		void MakeInstantObject(string prefName, Vector3d position, float scale, float time);

		void MakeInstantObject(string prefName, Vector3d makePos, Vector3d centerPos, Vector3d LookPos, float time, float scale);

		/// <summary>
		/// Omitting endTime passes 0f and omitting id passes -1; the Direction variant has no
		/// defaults and puts a direction before id.
		/// </summary>
		void MakeInstantObjectForEndPlay(string prefName, Vector3d position, float scale, float time, float endTime = 0f, short id = -1);

		void MakeInstantObjectForEndPlayDirection(string prefName, Vector3d position, float scale, float time, float endTime, float direction, short id);

		void MakeInstantObjectForEndPlayForce(string prefName, Vector3d position, float scale, float time, float endTime);

		/// <summary>
		/// Placed by UI path and uid rather than a world position; posX and posY come together with
		/// the usePos flag.
		/// </summary>
		void MakeInstantObjectForUI(string prefName, string uiPath, long uid, float time, float endTime, float scale, float direction, float posX, float posY, bool usePos);

		/// <summary>
		/// Removal takes a prefab name and an area given as x, y, width and height.
		/// </summary>
		void RemoveInstantObject(string prefName, float x, float y, float width, float height);

		void RemoveInstantObjectForUI(string prefName, long uid);

		void MakeWeatherEffect(string prefName, Vector3d position, float scale, float time, float endTime);

		void RemoveWeatherEffect(float endTime);

		void SendEndSim(int endFrame, int messageCnt);

		void SendResultNormalBattle(BattlePlayer defenseplayer, float EndTimeElapsed);

		void SendResultConquest(BattlePlayer defenseplayer, float EndTimeElapsed);

		void SendResultSiegeGuildBattle(BattlePlayer defenseplayer, float EndTimeElapsed);

		void SendResultPvpBattle(bool is1stPlayer);

		void SendResultQuestBattle();

		void SendResult_CampainBattle();

		void SendResult_Usemap();

		void QuestBattleComplete();

		/// <summary>
		/// Overloads the parameterless QuestBattleComplete above with an iswin flag.
		/// </summary>
		void QuestBattleComplete(bool iswin);

		void SendBeaconUnitDeploy(long beaconid);

		/// <summary>
		/// Omitting uid passes -1.
		/// </summary>
		void PlayAudio(Vector3d targetPos, string audioName, long uid = -1);

		/// <summary>
		/// Both PlayAudio2D overloads default randompitch to true. An integer second argument
		/// converts to long and picks the uid overload, while a bool picks this one.
		/// </summary>
		void PlayAudio2D(string audioName, bool randompitch = true);

		void PlayAudio2D(string audioName, long uid, bool randompitch = true);

		void PlayAudioBGM(string audioName, long uid);

		void PlayAudioAMB(string audioName, long uid);

		void PlayAudioDelayNpc(string audioName);

		void RefillDropLimit();

		void SendPlunderRevengeUpdate();

		void ShowStartNormalBattle();

		void ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense);

		void SiegeGuildBattleTimeStartBattle();

		void SendToServerBattleSync(BattlePlayer defenseplayer);

		void SendItemUse(long uid, int kind, int level, bool suppported);

		void SetDisableClientControl(bool usable);

		/// <summary>
		/// Each camera call has a form with and without ownerID; MoveCameraPos also takes a
		/// duration as its last float.
		/// </summary>
		void SetCameraPos(Vector2d pos);

		void SetCameraPos(Vector2d pos, long ownerID);

		void MoveCameraPos(Vector2d pos, float time);

		void MoveCameraPos(Vector2d pos, long ownerID, float time);

		void SetCameraHeight(float height, long ownerID);

		void SetCameraArea(long uid, float x, float y, float width, float height);

		void ShowGeneralRemakeCoolTime(int Kind, float cooltime, long uid);

		void MakeSideUIEffect(string pref, float lifeTime, float endTime, float scale, int kind, short unit_id, long uid);

		void MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id, long uid);

		void ShowSkillCoolTime(int Kind, short unit_id, float cooltime, long uid);

		void Show_Upgrade_CoolTime(int techkind, long uid, bool isShow);

		void Show_PVP_BuildHeadup(long buildingID, float amount, long uid);

		void ShakeCamera(float radius, float time);

		void ShakeCameraInMonitor(Vector2d pos, float radius, float time);

		void SetEventBattleTime(float lefttime);

		void SetEventUnitDrop(int _kind);

		/// <summary>
		/// Passed by ref, so the implementer reads the caller's coin count and can overwrite it in
		/// place.
		/// </summary>
		void GetAccrueCoin(ref int accrueCoin);

		void SetOffenceItems(ItemWorker itw);

		void PlayBattleEndSound(int winTeamID);

		void GameOverPlayer(long uid);

		/// <summary>
		/// nonPlayTime is passed by ref and may be changed for the caller; elapsedTime is passed by
		/// value.
		/// </summary>
		void SetElapsedTimeOnlyQuest(ref double nonPlayTime, double elapsedTime);

		void ShowAggro(short id);

		void DbgMapHack(bool show);

		void DbgFastMake();

		void DbgInitPerformance(int maxCnt);

		void DbgCheckPerformance();

		void DbgSavePerformance(int cnt);

		void DbgEndPerformance();

		void DbgPathFindCnt(int type);

		void Show_Refresh_UpgradeBuilding(long uid, long buildingID, bool IsUpgradeComplete, bool bCancel);

		void Updte_PVP_DropLimit(long uid);

		void Notify_OverResource();

		void PlunderDisconnectEvent(long uid);

		void PlunderDropOutEvent(long uid);

		void MakeMapRevealer(long _uid, Vector3d _pos, float _time, int _sight);

		/// <summary>
		/// Unlike RemoveInstantObject, this area is given as x, y, x2 and y2 rather than a width
		/// and height.
		/// </summary>
		void RemoveMapRevealer(long _uid, float x, float y, float x2, float y2);

		void SetEvent_LastActionTimeCheck(float playtime);

		void SetEvent_BuildStart(long uid, int _kind);

		/// <summary>
		/// Two overloads: one with no arguments and one naming a uid.
		/// </summary>
		void OutRoomHashKeyFailed();

		void OutRoomHashKeyFailed(long uid);

		void ShowMinimapEffect(long uid, Vector3d position, string prefName, float time);

		void ShowSmartPing(int i32TeamID, long i64UID, int i32Type, float fPosX, float fPosY);

		void PlayAmb(string name);

		void StopAmb(string name);

		void FadeOutAmb(string name);

		void PerformanceWrite(string strLog);

		void ShowRotateAllUnitUI(bool show);

		void ShowRotateAllBuildingUI(bool show);

		void OffDropLimitRangeAllUnitUI();

		void CameraUnitTrackingOff(long uid);

		void AlertAttackAlarm(long uid, Vector3d pos);

		void UpdateReserveUnitUI();

		void SetUseSpecialGeneral(int unitKind);

		void AllChangeResourceCapacity();

		/// <summary>
		/// Unlike most members here, the scale, time and darkness values are doubles; targetID and
		/// pos come last.
		/// </summary>
		void Vignetting(long uid, double scale, double darknessTime, double durationTime, double maxDark, int targetID, Vector3d pos);

		void Usemap_DisplayQuestMessage(long uid, string textKey, int questTalkSide);

		void Usemap_HideQuestMessage(long uid, int questTalkSide);

		void Usemap_MissionText(long uid, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2);

		void Usemap_MissionTextHide(long uid, int type);

		void Usemap_ShowPoint(long uid, Vector3d pos, float direction, float size);

		void Usemap_ShowPointHide(long uid, Vector3d pos);

		void Usemap_GetServerValues(long uid);

		/// <summary>
		/// The single-value Get and Set forms pair a dbValueIdx with a playerValueIdx; the plural
		/// forms take only a uid.
		/// </summary>
		void Usemap_GetServerValue(long uid, int dbValueIdx, int playerValueIdx);

		void Usemap_SetServerValues(long uid);

		void Usemap_SetServerValue(long uid, int dbValueIdx, int playerValueIdx);

		/// <summary>
		/// The list is passed by reference, so the implementer and the caller share the same
		/// List&lt;BattleUnit&gt; object.
		/// </summary>
		void Usemap_SelectUnits(long uid, global::System.Collections.Generic.List<BattleUnit> unitList);

		void Usemap_ShowCountDownTimer(long uid, int timeSec);

		void Usemap_Defeat(long uid);

		/// <summary>
		/// Display control and unit control are separate flags and can be set independently.
		/// </summary>
		void Usemap_PlayerCommandControl(long uid, bool displayControl, bool unitControl);

		void ScreenLog(string logMsg);
	}
}
