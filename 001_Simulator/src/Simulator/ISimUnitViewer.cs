/*
 * Contract for presenting one BattleUnit. It covers creation and removal, movement, rotation and
 * look direction, attacks, hits and bullets, effect objects and line renderers, animation and
 * audio, headup labels, panels and gauges. It also covers status displays such as stun, freezing,
 * burning, trap and cloaking, plus tutorial checks and SetEvent hooks. TutorialIsUpdatable is the
 * only member that returns a value; every other member returns void. Positions use Vector3d and
 * colors use UnityEngine's Color.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	public interface ISimUnitViewer
	{
		void Create(BattleUnit unit);

		void ShowAggro(int aggro);

		void Blink(bool run, float value);

		void BuildUp(bool bShow);

		void ShowAttackLimit(int value);

		/// <summary>
		/// ShowRange(true) binds to this bool overload; a numeric argument binds to the float time
		/// overload below.
		/// </summary>
		void ShowRange(bool bShow);

		void ShowRange(float time);

		/// <summary>
		/// Takes an angle and a duration; the single-argument Rotate further down takes only an
		/// angle.
		/// </summary>
		void Rotate(float angle, float time);

		void RemoveUnit();

		void SetRunAwayMotion(bool val);

		void Die();

		void Kill(short targetID);

		void Stop();

		void Move();

		/// <summary>
		/// Omitting playAttackSound passes true.
		/// </summary>
		void Attack(short id, bool playAttackSound = true);

		void ShowHP(float hp, float maxhp, float time);

		void ShowRiceHit(int hp, int maxhp);

		/// <summary>
		/// Takes the attacker kind, current and max hp, a loot amount and the damage as ints, plus
		/// a sound flag with no default.
		/// </summary>
		void Hit(int attackerKind, int hp, int maxhp, int lootResource, int damage, bool playHitSound);

		void OpenGate();

		void Heal(short target_id);

		void Deceive(short target_id);

		void BeDeceived(bool show);

		void Knockback(Vector3d pos, float distance, float speed);

		/// <summary>
		/// randSize defaults to 0. The other overload puts hitCode first and takes a BattleBullet
		/// instead of a target id and position.
		/// </summary>
		void ShowBullet(short target_id, Vector3d targetPos, int hitCode, double randSize = 0);

		void ShowBullet(int hitCode, BattleBullet bullet);

		/// <summary>
		/// SetPositionForce takes only a position; SetPosition also passes a steeringTarget.
		/// </summary>
		void SetPositionForce(Vector3d pos);

		void SetPosition(Vector3d pos, Vector3d steeringTarget);

		void ShowDropUnit(Vector3d pos, int kind, long uid);

		void SetCatapultAngle(Vector3d pos);

		void ChangeCatapultTargetBlink(long targetID, long newtargetID);

		/// <summary>
		/// Omitting id passes -1, as it does in ShowEffectLook and ShowEffectEndTime.
		/// </summary>
		void ShowEffect(string prefName, Vector3d position, float scale, float time, short id = -1);

		void ShowEffectLook(string prefName, Vector3d posOwner, Vector3d posTarget, float scale, float time, short id = -1);

		/// <summary>
		/// Three overloads: one uniform scale, then separate scaleX and scaleZ, then those plus a
		/// containStr. None of them gives id a default.
		/// </summary>
		void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget, int teamID, float scale, float time, short id);

		void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget, int teamID, float scaleX, float scaleZ, float time, short id);

		void ShowEffectLookAllyColor(string prefName, Vector3d posOwner, Vector3d posTarget, int teamID, float scaleX, float scaleZ, float time, short id, string containStr);

		void ShowLookDmAttackEffect(string prefName, string audioName, Vector3d pos, float scale, float time, short id);

		void ShowLookDmAttackEffectForItem(string prefName, string audioName, Vector3d pos, float scale, float time, short id);

		void ShowEffectEndTime(string prefName, Vector3d position, float scale, float time, float endTime, short id = -1);

		/// <summary>
		/// Adds an int key and a show flag after id, none of them defaulted.
		/// </summary>
		void ShowEffectKey(string prefName, Vector3d position, float scale, float time, float endtime, short id, int key, bool show);

		void ShowEffectSkillTime(string prefName, Vector3d position, float scale, float time, float endtime, short id);

		void Show(bool isshow);

		void ChangeUnitScale(float value);

		void SetUnitScale(float value);

		void SetUnitBlink(float value, float r, float g, float b);

		void MakeWeatherEffectForUnit(string prefName, Vector3d position, float scale);

		void RemoveWeatherEffectForUnit(string prefName);

		/// <summary>
		/// The overloads add an id, then a UnityEngine Color before scale; only the third takes a
		/// color.
		/// </summary>
		void MakeInstantObject(string prefName, Vector3d position, float scale, float time);

		void MakeInstantObject(string prefName, Vector3d position, float scale, float time, short id);

		void MakeInstantObject(string prefName, Vector3d position, Color color, float scale, float time, short id);

		/// <summary>
		/// Each endpoint is given both as a position (src, dest) and as an id (srcID, dstID).
		/// </summary>
		void MakeLineRenderer(string prefName, Vector3d src, Vector3d dest, Color color, float time, short srcID, short dstID);

		void DestroyMagicEffectObj();

		void MakeInstantObjectDmPos(string prefName, float scale, float time, short id);

		void PlayAnimation(int animation);

		/// <summary>
		/// Adds forcePlay and aniSpeed to the one-argument form above.
		/// </summary>
		void PlayAnimation(int animation, bool forcePlay, float aniSpeed);

		/// <summary>
		/// playType defaults to 1 and randompitch to true; a string third argument selects the code
		/// overload instead.
		/// </summary>
		void PlayAudio(bool isListeningOnlyMine, string audioName, bool randompitch = true, int playType = 1);

		void PlayAudio(bool isListeningOnlyMine, string audioName, string code, bool randompitch = true);

		void PlayAudioDelayNpc(string audioName, bool randompitch = true);

		void PlayAudio2D(string audioName, bool randompitch = true);

		/// <summary>
		/// Omitting lifeTime passes 0f.
		/// </summary>
		void PlayAudioGroup(bool isListeningOnlyMine, string groupName, float lifeTime = 0f);

		void ShowLabel(string labelName, string text);

		void ShowSlidePanel(string panelName, string text, float fillAmount);

		void DeleteUnitHeadUp(string strHeadUpName);

		void ClosePanel(string panelName);

		/// <summary>
		/// LookAt has a Vector3d position form and a float angle form.
		/// </summary>
		void LookAt(Vector3d pos);

		void LookAt(float angle);

		void Rotate(float angle);

		void GeneralSkillButtonUpdate(float percent);

		void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3d magicTargetPos, int aniMotionNum);

		void Show_PVP_BuildingGuage(bool showGage, float completeTime, float makeTime);

		void UpdateGeneralSelectUI(long UID);

		void Update_All_Select_UI(long UID);

		void Update_DeSelect_UI(long UID, BattleUnit _unit);

		void ActiveMechanicBtn(bool active);

		void Refresh_MakeGeneralUI(long a_lUID, int a_nGeneralkind, bool a_bIsProceed);

		void UpdateMakeUnitUI(long a_lUID);

		void UpdateTotalWaitTime(bool isShow);

		/// <summary>
		/// show is required here but defaults to true in ShowGeneralCapacity.
		/// </summary>
		void ShowCampCapacity(int cur_soldier_num, int max_soldier_num, bool show);

		void SetDummyRange(float angle, float rangeMax, float rangeMin);

		void ShowDummyRange(bool bShow);

		/// <summary>
		/// The one-flag form sets only active; the two-flag form adds isShow.
		/// </summary>
		void SetChangeRotate(bool active);

		void SetChangeRotate(bool active, bool isShow);

		void ShowRotateUI(bool show);

		/// <summary>
		/// Omitting extension passes false.
		/// </summary>
		void ShowUpgrade(bool show, bool extension = false);

		void SetBuildUp(bool isBuidup);

		/// <summary>
		/// Passed by reference, so the implementer shares the caller's Dictionary&lt;int,
		/// double&gt;, including any later changes to it.
		/// </summary>
		void SetGeneralFollowUnitList(Dictionary<int, double> GeneralFollowUnitRate);

		void SizeUpBoxCollider(Vector3d scale);

		void BuildDropEnd(long i64UID, Vector3d position);

		void SetTrailerTarget(short target_id);

		void ShowCollectCount(long amount);

		void ChangeResourceCapacity(int hp, int maxHp, long amount);

		void ShowAlert(bool show);

		void ShowExclamation(float time);

		void UpdateReservedBuildCountUI();

		void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show = true);

		void DeleteBuildingHeadup();

		void HideFireEffect();

		void DeleteMinimapObject();

		void TeamChange(long new_uid);

		void WatchTower_Attack(short target_id);

		void WatchTower_Stop();

		void WatchTower_ChangeTarget(short target_id);

		void ShowMinimapEffect(long uid, Vector3d position, string prefName, float time);

		void ShowGeneralSideUIEffect(long uid, int _kind, string prefName);

		void ShowPalaceSideUIEffect(long uid, string prefName);

		void ControlPalaceFillSprite(long uid, bool active);

		void MagicCasting(Vector3d targetPos, int aniMotionNum);

		void MagicUse(Vector3d targetPos, int aniMotionNum);

		void SetTrap(bool bShow, float value);

		void SetStun(bool bShow);

		void SetFreezing(bool bShow, float a_fFreezingTime);

		void SetBurning(bool bShow, float a_fFreezingTime);

		bool TutorialIsUpdatable();

		void DoTutorialHpCheck(int targetHp, int targetMaxHp, int targetKind);

		void DoTutorialOpenGateCheck();

		void SetEventBuildingDestroyed(int createPosX, int createPosY, int kind);

		void SetEventBuildComplete(long uid, int _kind);

		void SetEventUnitCreate(long uid, int _kind);

		void SetEventUnitKilling(int kind);

		void SetEventUnitDistanceCheck(long uid, int _kind, int Pos_x, int Pos_y);

		/// <summary>
		/// Carries the unit's BattleUnit.eState together with a canuseskill flag.
		/// </summary>
		void SetEventUnitSkillEnableCheck(long uid, int _kind, BattleUnit.eState state, bool canuseskill);

		void SetEventUnitSkillUse(long uid, int _kind);

		void SetEventBuildingHp(int createPosX, int createPosY, int kind, int hp);

		void SetDirection(float angle);

		void ShowFingerDropEffect();

		void SetAniControlState(int aniState);

		void SetAniControlForceStart();

		void SetActive(bool active);

		void DefenseTowerResume();

		void SetTowerAngle(float angle);

		void SetVisiblelity(float value);

		void SetWorkerRice(int gather);

		void PlayBuildingEffect(bool isPlay);

		/// <summary>
		/// chkSelObj and the short chkID travel with the show flag.
		/// </summary>
		void SetUnitSelectEffect(bool show, bool chkSelObj, short chkID);

		void PlaySoldierCastEffect();

		void PlaySoldierReloadEffect(float rate);

		void BuildingBroken(bool active);

		void ShowRemoveBuilding(bool bActive, long i64OwnerUID);

		void InvalidateMagicInfo(long uid);

		void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt);

		void PVP_BuidCompelte(long i64UID);

		void SetAggro(long aggroPlayerUid);

		void ShowGauge(bool show, float progress, float deltaSpeed, int gaugeType);

		void DeActiveTarget(bool deActive);

		void ShowSubRangeForReplay(float time, float angle);

		void SetDemolish(bool value);

		void SetCloaking(bool cloak);

		void SetDeCloaking(bool deCloak);

		void Skill_CharmSong(string prefName, Vector3d targetPos, float time, BattleBullet bullet);

		void Skill_CharmSong_Stop();

		void Skill_QuickWalk(Vector3d targetPos, float radius, float time, float moveSpeed);

		void AddMoatList();

		void UnitCameraTracking(bool tracking, long uid);
	}
}
