/*
 * Implements the simulator's per-unit viewer interface with members that do nothing except keep
 * the unit id. Create copies the BattleUnit's ID into the id field and the ID property reads it
 * back; before Create runs, ID is 0, the default for a short field. Every other member ignores its
 * arguments, and TutorialIsUpdatable returns false, so movement, combat, effect, audio, UI and
 * event notifications leave no trace and the simulator can drive units without any display.
 */
using System.Collections.Generic;
using Simulator;
using UnityEngine;

public class DummyUnitViewer : ISimUnitViewer
{
	public DummyUnitViewer()
	{
	}

	/// <summary>
	/// Each call returns a new instance with its own id field, so the id set through Create on one
	/// instance does not affect another.
	/// </summary>
	public static ISimUnitViewer Creator()
	{
		return new DummyUnitViewer();
	}

	/// <summary>
	/// Unit id copied from the BattleUnit in Create and the only state this viewer holds; it stays
	/// 0 until Create is called, and a second Create overwrites it.
	/// </summary>
	short id;

	/// <summary>
	/// Read-only view of id; nothing here validates it, so a viewer that was never created reports
	/// 0.
	/// </summary>
	public short ID { get { return id; } }

	public void SetGeneralFollowUnitList(Dictionary<int, double> GeneralFollowUnitRate) { }

	public void SizeUpBoxCollider(Vector3d scale) {}

	/// <summary>
	/// Neither position setter stores the position, so the viewer never knows where the unit is;
	/// steeringTarget is ignored too.
	/// </summary>
	public void SetPositionForce(Vector3d pos) {}
	public void SetPosition(Vector3d pos, Vector3d steeringTarget) {}

	/// <summary>
	/// The per-frame update does nothing, so calling it every frame costs only the call.
	/// </summary>
	public void Update() {}

	/*
	 * Simulator Event
	 */

	public void Create(BattleUnit unit)
	{
		// Only the ID is read from unit; if unit is null, reading unit.ID throws a
		// NullReferenceException before id changes.
		this.id = unit.ID;
	}
	public void ShowAggro(int aggro){}
	public void Blink(bool run, float value){}

	public void BuildUp(bool bShow){}
	public void ShowAttackLimit(int value){}

	/// <summary>
	/// Both ShowRange overloads, by flag and by duration, do nothing.
	/// </summary>
	public void ShowRange(bool bShow){}
	public void ShowRange(float time){}

	public void Rotate(float angle, float time){}

	public void RemoveUnit(){}

	/// <summary>
	/// targetID is ignored and no kill is recorded.
	/// </summary>
	public void Kill(short targetID){}

	public void SetRunAwayMotion(bool val){}

	public void Die(){}
	public void Stop(){}

	public void Move(){}

	/// <summary>
	/// playAttackSound has no effect because no sound plays.
	/// </summary>
	public void Attack(short id, bool playAttackSound){}

	public void ShowHP(float hp, float MaxHP, float time){}
	public void ShowRiceHit(int hp, int maxhp){}

	/// <summary>
	/// Hit receives damage, HP and looted resource figures but shows and stores none of them; hp is
	/// not checked against maxhp.
	/// </summary>
	public void Hit(int attackerKind, int hp, int maxhp, int lootResource, int damage, bool playHitSound){}
	public void OpenGate(){}

	public void Heal(short target_id) {}

	public void Deceive(short target_id){}

	public void BeDeceived(bool show){}

	public void ShowBeTrapped(bool _trapActive) { }

	public void ShowBeStuned(bool _stunActive) { }

	/// <summary>
	/// Freeze, stun and trap displays keep no flag, so turning one off without first turning it on
	/// changes nothing.
	/// </summary>
	public void ShowBeFreezed(bool bfreezed, float a_fFreezingTime) { }

	public void Knockback(Vector3d pos, float distance, float speed){}
	/// <summary>
	/// Both ShowBullet overloads ignore the bullet, target and hitCode; no projectile is drawn or
	/// tracked.
	/// </summary>
	public void ShowBullet(short target_id, Vector3d targetPos, int hitCode, double randSize){}
	public void ShowBullet(int hitCode,  BattleBullet bullet){}

	public void ShowDropUnit(Vector3d pos, int kind, long uid){}

	public void SetCatapultAngle(Vector3d pos){}

	public void ChangeCatapultTargetBlink( long targetID, long newtargetID ) { }

	// 파티클
	public void Show(bool isshow){}
	/// <summary>
	/// Effect calls create no objects, so the id and key arguments link nothing and ShowEffectKey
	/// with show false has nothing to hide.
	/// </summary>
	public void ShowEffect(string prefName, Vector3d position, float scale, float time, short id){}
	public void ShowEffectEndTime(string prefName, Vector3d position, float scale, float time, float endTime, short id){}
	public void ShowEffectLook(string prefName, Vector3d posOwner, Vector3d posTarget, float scale, float time, short id){}
	/// <summary>
	/// The three ShowEffectLookAllyColor overloads differ by one scale versus separate scaleX and
	/// scaleZ and by an extra containStr; all discard their arguments.
	/// </summary>
	public void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget, int teamID, float scale, float time, short id){}
	public void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget, int teamID, float scaleX, float scaleZ, float time, short id){}
	public void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget, int teamID, float scaleX, float scaleZ, float time, short id, string containStr) { }
	public void ShowLookDmAttackEffect(string prefName, string audioName, Vector3d pos, float scale, float time, short id) { }
	public void ShowLookDmAttackEffectForItem(string prefName, string audioName, Vector3d pos, float scale, float time, short id) { }
	public void ShowEffectKey(string prefName, Vector3d position, float scale, float time, float endtime, short id, int key, bool show){}
	public void ShowEffectSkillTime(string prefName, Vector3d position, float scale, float time, float endtime, short id) { }

	// 유닛 속성 바꾸기
	public void ChangeUnitScale(float value){}

	public void SetUnitScale(float value){}
	public void SetUnitBlink(float value, float r, float g, float b){}

	// 파티클 날씨
	public void MakeWeatherEffectForUnit(string prefName, Vector3d position, float scale){}
	public void RemoveWeatherEffectForUnit(string prefName){}


	// 순시 파티클
	public void MakeInstantObject(string prefName, Vector3d position, float scale, float time){}
	/// <summary>
	/// None of the MakeInstantObject overloads uses color, unitID or id, and DestroyMagicEffectObj
	/// has nothing to destroy.
	/// </summary>
	public void MakeInstantObject(string prefName, Vector3d position, float scale, float time, short unitID){}
	public void MakeInstantObject( string prefName, Vector3d position, Color color, float scale, float time, short id ) { }
	public void MakeInstantObjectDmPos(string prefName, float scale, float time, short id){}

	// 두점을 이어주는 파티클
	public void MakeLineRenderer(string prefName, Vector3d src, Vector3d dest, Color color, float time, short srcID, short dstID){}

	public void DestroyMagicEffectObj(){}

	// 사운드
	public void PlayAudio(bool isListeningOnlyMine, string audioName, bool randompitch = true, int playType = 1){}
	/// <summary>
	/// The default arguments on the audio methods (randompitch true, playType 1, lifeTime 0 for
	/// groups) change nothing, since no audio is played.
	/// </summary>
	public void PlayAudio(bool isListeningOnlyMine, string audioName, string code, bool randompitch = true){}
	public void PlayAudioDelayNpc(string audioName, bool randompitch = true) { }
	public void PlayAudio2D(string audioName, bool randompitch = true) { }

	public void PlayAudioGroup(bool isListeningOnlyMine, string groupName, float lifeTime = 0){}

	//uGUI _ Label, HPGuageOnlyHP, HPGuageAllThing
	public void ShowLabel(string labelName, string text){}
	/// <summary>
	/// fillAmount is neither clamped nor stored; labels and panels never appear, so ClosePanel and
	/// DeleteUnitHeadUp find nothing to remove.
	/// </summary>
	public void ShowSlidePanel(string panelName, string text, float fillAmount) {}
	public void DeleteUnitHeadUp(string strHeadUpName) { }
	public void ClosePanel(string panelName){}

	//시점 변경 및 회전
	public void LookAt(Vector3d pos){}
	public void LookAt(float angle){}
	public void Rotate(float angle){}

	//장군스킬
	public void GeneralSkillButtonUpdate(float percent){}
	/// <summary>
	/// The magic result, target position and motion number are dropped, so no skill animation
	/// follows.
	/// </summary>
	public void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3d magicTargetPos, int aniMotionNum){}

	// PVP
	public void Show_PVP_BuildingGuage(bool showGage, float completeTime, float makeTime){}
	public void UpdateGeneralSelectUI(long UID){}
	public void Update_All_Select_UI(long UID){}
	public void Update_DeSelect_UI(long UID, BattleUnit _unit){}

	// 기계장군
	public void ActiveMechanicBtn(bool active){}

	// 유닛, 장군 생산 UI 업데이트.
	public void Refresh_MakeGeneralUI(long a_lUID, int a_nGeneralkind, bool a_bIsProceed){}
	public void UpdateMakeUnitUI(long a_lUID){}
	public void UpdateTotalWaitTime(bool isShow){}
	/// <summary>
	/// Soldier counts are not compared, so a current count above the maximum gives no warning.
	/// </summary>
	public void ShowCampCapacity(int cur_soldier_num, int max_soldier_num, bool show){}

	// 유닛의 타워 사거리 표시
	public void SetDummyRange(float angle, float rangeMax, float rangeMin){}
	public void ShowDummyRange(bool bShow){}

	public void SetChangeRotate(bool active){}

	public void SetCullingZone(bool flag) {}

	public void SetChangeRotate(bool active, bool isShow){}

	public void ShowUpgrade(bool show, bool extension){}
	public void ShowRotateUI(bool show){}

	public void SetBuildUp(bool isBuidup){}

	/// <summary>
	/// The uid and position of the finished drop are ignored.
	/// </summary>
	public void BuildDropEnd(long i64UID, Vector3d position){}

	//사신 장군 관련
	public void SetTrailerTarget(short target_id){}

	// 자원
	public void ShowCollectCount(long amount){}
	/// <summary>
	/// Resource capacity and collect amounts are not kept, so a later call never sees an earlier
	/// amount.
	/// </summary>
	public void ChangeResourceCapacity(int hp, int maxHp, long amount){}
	public void DeleteMinimapObject(){}

	// 건물관련
	public void ShowAlert(bool show){}
	public void ShowExclamation(float time){}
	public void UpdateReservedBuildCountUI() { }

	public void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show) { } // 장군 전용 Slot Head UI

	/// <summary>
	/// Watch tower attack, stop and target change keep no target, so these calls can come in any
	/// order.
	/// </summary>
	public void WatchTower_Attack(short target_id){}
	public void WatchTower_Stop(){}
	public void WatchTower_ChangeTarget(short target_id){}

	/***	Client LIfe Cycle  ***/
	public void DeleteBuildingHeadup(){}
	public void HideFireEffect(){}

	// 파티클
	public void ShowMinimapEffect(long uid, Vector3d position, string prefName, float time){}
	public void ShowGeneralSideUIEffect(long uid, int _kind, string prefName){}
	public void ShowPalaceSideUIEffect(long uid, string prefName){}
	public void ControlPalaceFillSprite(long uid, bool active){}

	/// <summary>
	/// The new owner uid is not stored, so the team this viewer would show never changes.
	/// </summary>
	public void TeamChange(long new_uid){}

		// 스킬
	public void MagicCasting(Vector3d targetPos, int aniMotionNum){}
	public void MagicUse(Vector3d targetPos, int aniMotionNum){}

	// 유닛 상태 변화에 의한 처리
	public void SetTrap( bool bShow, float time ){}

	public void SetStun( bool bShow ) { }

	public void SetFreezing( bool bShow, float a_fFreezingTime ) { }

	public void SetBurning(bool bShow, float a_fFreezingTime) { }

	#region Tutorial code
	/// <summary>
	/// Returns false on every call; the two tutorial check methods below are empty as well, so no
	/// tutorial progress is reported.
	/// </summary>
	public bool TutorialIsUpdatable() { return false; }
	public void DoTutorialHpCheck(int targetHp, int targetMaxHp, int targetKind){}
	public void DoTutorialOpenGateCheck(){}
	#endregion

	/*** Animation ***/
	public void PlayAnimation(int animation){}

	/// <summary>
	/// forcePlay and aniTime have no effect, as no animation state exists to restart.
	/// </summary>
	public void PlayAnimation(int animation, bool forcePlay, float aniTime){}

	/// <summary>
	/// The building event hooks receive a grid position and kind but record nothing and report
	/// nothing back.
	/// </summary>
	public void SetEventBuildingDestroyed(int createPosX, int createPosY, int kind){}

	public void SetEventBuildingHp(int createPosX, int createPosY, int kind, int hp){}

	/// <summary>
	/// 이벤트 - 건물이 건설 완료 되었는지 체크
	/// </summary>
	public void SetEventBuildComplete(long uid, int _kind){}

	/// <summary>
	/// 이벤트 - 유닛이 생산 완료되었는지 체크
	/// </summary>
	public void SetEventUnitCreate(long uid, int _kind){}

	/// <summary>
	/// 이벤트 - 유닛이 사망를 하였는지 체크
	/// </summary>
	public void SetEventUnitKilling(int kind){}

	/// <summary>
	/// 이벤트 - 특정 유닛이 특정 위치(pos)에 도달하였는지 체크
	/// </summary>
	public void SetEventUnitDistanceCheck( long uid, int _kind, int Pos_x, int Pos_y ){}

	/// <summary>
	/// 이벤트 - 특정 상태값/스킬 사용 가능 여부 체크
	/// </summary>
	public void SetEventUnitSkillEnableCheck( long uid, int _kind, BattleUnit.eState state, bool canuseskill){}

	/// <summary>
	/// 이벤트 - 사용자가 특정 스킬을 사용했는지 체크. 
	/// </summary>
	public void SetEventUnitSkillUse( long uid, int _kind){}

	public void SetDirection(float angle){}

	public void ShowFingerDropEffect(){}

	/// <summary>
	/// The animation control state is not stored, so a force start has no state to start from.
	/// </summary>
	public void SetAniControlState(int aniState){}
	public void SetAniControlForceStart(){}

	public void SetActive(bool active){}

	/// <summary>
	/// 방어 타워 유닛의 파워 소스가 포획된 후 복구 될때
	/// </summary>
	public void DefenseTowerResume(){}

	public void SetTowerAngle(float angle){}

	/// <summary>
	/// The visibility value is neither clamped nor applied.
	/// </summary>
	public void SetVisiblelity(float value){}

	public void SetWorkerRice(int gather){}

	public void PlayBuildingEffect(bool isPlay) { }
	/// <summary>
	/// chkSelObj and chkID are not compared with id, and no selection effect appears.
	/// </summary>
	public void SetUnitSelectEffect( bool show, bool chkSelObj, short chkID ){}
	/// <summary>
	/// 마녀 869 전격.
	/// </summary>
	public void PlaySoldierCastEffect(){}

	/// <summary>
	/// 마녀 869 뇌신 재장전
	/// </summary>
	public void PlaySoldierReloadEffect(float rate){}

	public void BuildingBroken(bool active){}

	/// <summary>
	/// 지우기 건물 보이기/숨기기 
	/// </summary>
	public void ShowRemoveBuilding(bool bActive, long i64OwnerUID){}

	/// <summary>
	/// 유닛 상태 관련 UI 갱신 강제 실행
	/// </summary>
	public void InvalidateMagicInfo(long uid){}

	/// <summary>
	/// 현재 생산중인 유닛 숫자 갱신
	/// </summary>
	public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt){}

	/// <summary>
	/// PVP모드 전용 건물 건설 완료 System Event
	/// </summary>
	public void PVP_BuidCompelte(long i64UID){}

	/// <summary>
	/// The aggro player's uid is dropped; ShowAggro with an int level likewise shows nothing.
	/// </summary>
	public void SetAggro(long aggroPlayerUid){}

	/// <summary>
	/// progress and deltaSpeed are neither combined nor stored, so no gauge advances between calls.
	/// </summary>
	public void ShowGauge(bool show, float progress, float deltaSpeed, int gaugeType) {} // 채취, 건설 등..

	// 샤먼 - 매혹술
	public void Skill_CharmSong(string prefName, Vector3d targetPos, float time, BattleBullet bullet) {}
	/// <summary>
	/// Stop has nothing to stop, since Skill_CharmSong starts nothing.
	/// </summary>
	public void Skill_CharmSong_Stop() {}

	// 구미호 매혹술2
	public void Skill_QuickWalk(Vector3d targetPos, float radius, float time, float moveSpeed) {}

	public void AddMoatList() {}

	// 일시적인 유닛 활성,비활성
	public void UnitCameraTracking(bool tracking, long uid){}
	/// <summary>
	/// Camera tracking and temporary deactivation keep no flag, so toggling twice ends the same as
	/// never toggling.
	/// </summary>
	public void DeActiveTarget(bool deActive) { }

	// 첩보
	public void ShowSubRangeForReplay(float time, float angle){}

	public void SetDemolish(bool value) { }		//철거 가능 여부 표시

	/// <summary>
	/// Cloak and de-cloak keep no visibility flag, so they do not need to be called in pairs.
	/// </summary>
	public void SetCloaking(bool cloak) { }		//투명화 상태 적용
	public void SetDeCloaking(bool deCloak) { }		//투명화 상태 해제
}
