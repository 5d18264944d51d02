/*
 * Carries out a magic's table-defined parameter list inside the battle simulation.
 * BattleMagicAction pairs a target handler and a non-target handler built from the same magic kind
 * and passes position setters to both. MagicActiveValue holds their shared state: table row, room,
 * owner unit or player, team, and three points (the magic point, start point and direction point).
 * BattleMagicNonTargetActive.Action walks the row's parameter types and values together and, for
 * each type, spawns bullets, zones and auras, summons units, shows effects and sounds, moves or
 * warps the owner, or grants gold. Bullets, zones and auras can carry further BattleMagicActions
 * for looping and finishing. Many branches need a living owner unit, while some fall back to the
 * owning player or the room.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace Simulator
{
	/// <summary>
	/// Action(target) runs only the target handler, and Action() runs only the non-target handler,
	/// so callers pick the one that matches the magic.
	/// </summary>
	public class BattleMagicAction
	{
		public BattleMagicNonTargetActive nonTargetAction;
		public BattleMagicTargetActive targetAction;

		/// <summary>
		/// Player form: the point comes from magicPos and the non-target handler has no owner unit.
		/// </summary>
		public BattleMagicAction(BattlePlayer ownerPlayer, Vector3d magicPos, int magicKind)
		{
			nonTargetAction = new BattleMagicNonTargetActive(ownerPlayer, magicPos, magicKind);
			targetAction = new BattleMagicTargetActive(ownerPlayer, magicPos, magicKind);
		}
		/// <summary>
		/// Unit form: the non-target handler starts with the owner's CenterPos as its point.
		/// </summary>
		public BattleMagicAction(BattleUnit owner, int magicKind)
		{
			nonTargetAction = new BattleMagicNonTargetActive(owner, magicKind);
			targetAction = new BattleMagicTargetActive(owner, magicKind);
		}

		public void SetStartPos(Vector3d pos)
		{
			nonTargetAction.SetStartPos(pos);
			targetAction.SetStartPos(pos);
		}
		public void SetActivePos(Vector3d pos)
		{
			nonTargetAction.SetActivePos(pos);
			targetAction.SetActivePos(pos);
		}
		public void SetDirPos(Vector3d pos)
		{
			nonTargetAction.SetDirPos(pos);
			targetAction.SetDirPos(pos);
		}
		public void Action(BattleUnit target)
		{
			targetAction.Action(target);
		}
		
		public void Action()
		{
			nonTargetAction.Action();
		}
	}

	/// <summary>
	/// UID and team start at -1 until a constructor fills them in.
	/// </summary>
	public class MagicActiveValue
	{
		public BaseTable.NrMagicInfo magicinfo = null;
		public SimBattleRoom battleRoom = null;
		public BattleUnit owner = null;
		public BattlePlayer ownerPlayer = null;
		public long ownerUID = -1;
		public int ownerTeamID = -1;
		public double keepTime = 0;
		public Vector3d MagicPos;
		public Vector3d StartPos;
		public Vector3d DirPos;

		public MagicActiveValue()
		{

		}

		public void SetStartPos(Vector3d pos)
		{
			StartPos = pos;
		}
		public void SetActivePos(Vector3d pos)
		{
			MagicPos = pos;
		}
		public void SetDirPos(Vector3d pos)
		{
			DirPos = pos;
		}
	}

	public class BattleMagicNonTargetActive : MagicActiveValue
	{
		public BattleMagicNonTargetActive(BattlePlayer _ownerPlayer, Vector3d _magicPos, int magicKind)
		{
			// The row is fetched per room type, so the same magic kind can resolve to different
			// rows in different battle modes.
			magicinfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, _ownerPlayer.BattleRoom.Type);
			battleRoom = _ownerPlayer.BattleRoom;
			owner = null;
			ownerPlayer = _ownerPlayer;
			ownerUID = _ownerPlayer.uid;
			ownerTeamID = _ownerPlayer.teamID;
			MagicPos = _magicPos;
			keepTime = magicinfo.KEEPTIME;
		}

		/// <summary>
		/// ownerPlayer comes from the unit's CurPlayer, and ownerUID from the unit's UID.
		/// </summary>
		public BattleMagicNonTargetActive(BattleUnit _owner, int magicKind)
		{
			magicinfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, _owner.BattleRoom.Type);
			battleRoom = _owner.BattleRoom;
			owner = _owner;
			ownerPlayer = owner.CurPlayer;
			ownerUID = owner.UID;
			ownerTeamID = owner.TeamID;
			MagicPos = owner.CenterPos;
			keepTime = magicinfo.KEEPTIME;
		}


		public void Action()
		{
			// PARAMTYPES[i] goes with PARAMVALUES[i]. The loop runs over PARAMTYPES.Length, so
			// PARAMVALUES must be at least as long. Parameters run in table order.
			for (int i = 0; i < magicinfo.PARAMTYPES.Length; ++i)
			{
				BaseTable.NrMagicInfo.eParamType paramType = magicinfo.PARAMTYPES[i];
				string paramValue = magicinfo.PARAMVALUES[i];

				// Types not listed in this switch do nothing.
				switch (paramType)
				{
					case BaseTable.NrMagicInfo.eParamType.SUB_MAGIC:
						{
							int bulletKind = int.Parse(paramValue);

							// 타입에 따라 위치값을 재지정한다
							Vector3d actPos = MagicPos;
							if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.SECTOR)
							{
								// SECTOR moves the point 65 percent of the way from StartPos to
								// MagicPos, and STRAIGHT moves it 50 percent. With StartPos
								// (0,0,0) and MagicPos (10,0,20), SECTOR gives (6.5,0,13) and
								// STRAIGHT gives (5,0,10). Other types keep MagicPos. The later
								// branches repeat this same adjustment.
								actPos = (MagicPos - StartPos) * 0.65f + StartPos;
							}
							else if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STRAIGHT)
							{
								actPos = (MagicPos - StartPos) * 0.5f + StartPos;
							}

							BattleMagicAction action = null;

							BattleBullet_Magic bulletInfo = null;
							
							// A living owner casts as the unit. Otherwise the player found by
							// ownerUID casts at actPos, so sub-magic still fires after the caster
							// dies. If neither exists, no bullet is created.
							if(GameDef.IsTargetLive(owner))
							{
								action = new BattleMagicAction(owner, bulletKind);
								bulletInfo = new BattleBullet_Magic(owner, actPos, bulletKind, action);
							}
							else
							{
								BattlePlayer player = battleRoom.GetPlayer(ownerUID);
								if(player != null)
								{
									action = new BattleMagicAction(player, actPos, bulletKind);
									bulletInfo = new BattleBullet_Magic(player, actPos, bulletKind, action);
								}
							}
							if(bulletInfo != null)
								battleRoom.bulletMgr.Create(bulletInfo);
						}
						break;

					case BaseTable.NrMagicInfo.eParamType.SUB_ACTION:
						if(GameDef.IsTargetLive(owner))
						{
							Vector3d actPos = MagicPos;
							if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.SECTOR)
							{
								actPos = (MagicPos - StartPos) * 0.65f + StartPos;
							}
							else if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STRAIGHT)
							{
								actPos = (MagicPos - StartPos) * 0.5f + StartPos;
							}
							
							
							string[] values = paramValue.Split(';');
							// The value is "loop;end" magic kinds, where a negative kind means
							// none. id takes the loop kind if there is one, else the end kind. For
							// example, "12;-1" gives a loop of 12, an id of 12 and no finish
							// action.
							int loopMagicKind = int.Parse(values[0]);
							int endMagicKind = int.Parse(values[1]);
							int id = loopMagicKind >= 0 ? loopMagicKind : endMagicKind;
							
							// The id row's BULLETSPEED is passed along with the loop action.
							BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(id, battleRoom.Type);
							
							BattleMagicAction loopAction = null;
							BattleMagicAction endAction = null;
							BattleBullet_Magic_Attack bulletInfo = null;

							if (loopMagicKind >= 0)
								loopAction = new BattleMagicAction(owner, loopMagicKind);	
							// Here an end kind of 0 still creates a finish action. MAKE_ZONE and
							// the auras need an end kind above 0.
							if (endMagicKind >= 0)
								endAction = new BattleMagicAction(owner, endMagicKind);
							
							bulletInfo = new BattleBullet_Magic_Attack(owner, actPos, id);
							if (loopAction != null)
								bulletInfo.SetLoop(loopAction, magicInfo.BULLETSPEED);
							if (endAction != null)
								bulletInfo.SetFinish(endAction);

							battleRoom.bulletMgr.Create(bulletInfo);
						}
						break;

					case BaseTable.NrMagicInfo.eParamType.MAKE_ZONE:
						// 영역 마법을 만들어준다. 죽은 사람이 시전하면 만들어주지 않는다.
						if(GameDef.IsTargetLive(owner))
						{
							Vector3d actPos = MagicPos;
							if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.SECTOR)
							{
								actPos = (MagicPos - StartPos) * 0.65f + StartPos;
							}
							else if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STRAIGHT)
							{
								actPos = (MagicPos - StartPos) * 0.5f + StartPos;
							}

							string[] values = paramValue.Split(';');
							int loopMagicKind = int.Parse(values[0]);
							int endMagicKind = int.Parse(values[1]);
							
							// The loop kind is always used and sets the zone's row and speed. The
							// zone is placed at the shape-adjusted point.
							BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(loopMagicKind, owner.BattleRoom.Type);
							
							BattleBullet_Magic_Zone bulletInfo = new BattleBullet_Magic_Zone(owner, actPos, loopMagicKind);
							BattleMagicAction action = new BattleMagicAction(owner, loopMagicKind);
							bulletInfo.SetLoop(action, magicInfo.BULLETSPEED);
							
							if (endMagicKind > 0)
							{
								action = new BattleMagicAction(owner, endMagicKind);
								bulletInfo.SetFinish(action);
							}
							battleRoom.bulletMgr.Create(bulletInfo);
						}
						break;

						case BaseTable.NrMagicInfo.eParamType.MAKE_AURA:
							// 오라 스킬을 만들어준다. 죽은 사람이 시전하면 만들어주지 않는다.
							if(GameDef.IsTargetLive(owner))
							{
								string[] values = paramValue.Split(';');
								int loopMagicKind = int.Parse(values[0]);
								int endMagicKind = int.Parse(values[1]);
								
								BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(loopMagicKind, owner.BattleRoom.Type);
								
								// Unlike zones, auras are placed at MagicPos with no shape
								// adjustment.
								BattleBullet_Magic_Aura bulletInfo = new BattleBullet_Magic_Aura(owner, MagicPos, loopMagicKind);
								BattleMagicAction action = new BattleMagicAction(owner, loopMagicKind);
								bulletInfo.SetLoop(action, magicInfo.BULLETSPEED);
								
								if (endMagicKind > 0)
								{
									action = new BattleMagicAction(owner, endMagicKind);
									bulletInfo.SetFinish(action);
								}
								battleRoom.bulletMgr.Create(bulletInfo);
							}
							break;

					case BaseTable.NrMagicInfo.eParamType.MAKE_AURA2:
						// 오라 스킬을 만들어준다. 죽은 사람이 시전하면 만들어주지 않는다.
						if(GameDef.IsTargetLive(owner))
						{
							string[] values = paramValue.Split(';');
							int loopMagicKind = int.Parse(values[0]);
							int endMagicKind = int.Parse(values[1]);
							
							BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(loopMagicKind, owner.BattleRoom.Type);
							
							// Same pattern as MAKE_AURA, but it builds a BattleBullet_Magic_Aura2.
							BattleBullet_Magic_Aura2 bulletInfo = new BattleBullet_Magic_Aura2(owner, MagicPos, loopMagicKind);
							BattleMagicAction action = new BattleMagicAction(owner, loopMagicKind);
							bulletInfo.SetLoop(action, magicInfo.BULLETSPEED);
							
							if (endMagicKind > 0)
							{
								action = new BattleMagicAction(owner, endMagicKind);
								bulletInfo.SetFinish(action);
							}
							battleRoom.bulletMgr.Create(bulletInfo);
						}
						break;

					case BaseTable.NrMagicInfo.eParamType.SOUND:
						// 사운드 재생
						if(GameDef.IsTargetLive(owner))
						{
							// With a living owner the sound is attached to its view. Otherwise it
							// plays at MagicPos through the room viewer.
							owner.simViewer.PlayAudio(false, paramValue, false);
						}
						else
						{
							battleRoom.simBattleViewer.PlayAudio(MagicPos, paramValue);
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.SUMMON:
						{
							// 종류;레벨;캐스트타임;유지 시간;소환 제한

							string[] values = paramValue.Split(';');
							int paramKind     = int.Parse(values[0]);
							int paramLevel    = int.Parse(values[1]);
							double castTime      = double.Parse(values[2], CultureInfo.InvariantCulture);
							int liveTime      = int.Parse(values[3]);
							if (GameDef.IsTargetLive(owner))
							{
								// The limit field is read only for a living owner. When the limit
								// is above 0 and the queue is full, the oldest summon is dequeued,
								// unlinked and killed before the new one appears. With a limit of
								// 3 and three summons alive, the first summon goes.
								int limitSummonCount = int.Parse(values[4]);
								if (limitSummonCount > 0 && owner.SummonUnitQue.Count >= limitSummonCount)
								{
									BattleUnit oldUnit = owner.SummonUnitQue.Dequeue();
									owner.linkUnitList.Remove(oldUnit);
									oldUnit.Die();	
								}
								owner.SummonUnit(MagicPos, paramKind, paramLevel, castTime, liveTime);
							}
							else
							{
								// Magic이 끝나고 나서 남아있는 소환수
								battleRoom.CreateUnit(ownerUID, paramKind, paramLevel, MagicPos.x, MagicPos.z,false);
							}
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.EFFECT:
						{
							string[] info = paramValue.Split(';');
							// This runs without any owner check.
							Vector3d pos = MagicPos;
							if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.SECTOR)
							{
								pos = (MagicPos - StartPos) * 0.65f + StartPos;
							}
							else if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STRAIGHT)
							{
								pos = (MagicPos - StartPos) * 0.5f + StartPos;
							}
							// Fields are name;scale;range;keep time. Defaults are scale 5, a range
							// of twice TARGET_AREA (3 gives 6) and a keep time of 0.
							float scale = 5.0f;
							if (info.Length >= 2) scale = float.Parse(info[1], CultureInfo.InvariantCulture);
							float rndRange = (float)magicinfo.TARGET_AREA * 2;
							if (info.Length >= 3) rndRange = float.Parse(info[2], CultureInfo.InvariantCulture);

							float ignoreRemoveTime = 0;
							if (info.Length >= 4)
							{
								ignoreRemoveTime = float.Parse(info[3], CultureInfo.InvariantCulture);
							}

							// A keep time above 0 uses the timed end-play object. Otherwise
							// MakeInstantObject is called and also receives StartPos.
							if (ignoreRemoveTime > 0)
							{
								battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(info[0], pos, rndRange, scale, ignoreRemoveTime); 
							}
							else
							{
								battleRoom.simBattleViewer.MakeInstantObject(info[0], pos, StartPos, pos, rndRange, scale); 
							}
						}
						break;

					case BaseTable.NrMagicInfo.eParamType.EFFECT_LOOKAT:
						// 적용된 스킬의 방향으로 이펙트를 출력하다. 죽은 사람이 시전하면 만들어주지 않는다.
						if(GameDef.IsTargetLive(owner))
						{
							string[] info = paramValue.Split(';');
							// The effect is drawn from the owner's centre toward DirPos. The size
							// defaults to TARGET_AREA, without the doubling that EFFECT uses.
							double scale = 5.0;
							if (info.Length >= 2) scale = double.Parse(info[1], CultureInfo.InvariantCulture);
							double effSize = magicinfo.TARGET_AREA;
							if (info.Length >= 3) effSize = double.Parse(info[2], CultureInfo.InvariantCulture);
							
							owner.ShowEffectLook(info[0], owner.CenterPos, DirPos, effSize, scale);
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.EFFECT_RANDOM:
						{
							// 영역 안에 랜덤한 곳에 생겨난다.
							string[] info = paramValue.Split(';');
							double scale = 5.0f;
							if (info.Length >= 2) scale = double.Parse(info[1], CultureInfo.InvariantCulture);
							double rndRange = 1.0f;
							if (info.Length >= 3) rndRange = double.Parse(info[2], CultureInfo.InvariantCulture);
							double ignoreRemoveTime = 0;
							if (info.Length >= 4)
							{
								ignoreRemoveTime = double.Parse(info[3], CultureInfo.InvariantCulture);
							}
							
							// By default the point is picked from a square of half-width
							// TARGET_AREA, shrunk by 0.5 on each side. With MagicPos.x 10 and
							// TARGET_AREA 3, x ranges from 7.5 to 12.5.
							double startX = MagicPos.x - magicinfo.TARGET_AREA + 0.5f;
							double endX= MagicPos.x + magicinfo.TARGET_AREA - 0.5f;
							double startZ = MagicPos.z - magicinfo.TARGET_AREA + 0.5f;
							double endZ = MagicPos.z + magicinfo.TARGET_AREA - 0.5f;
							
							// 타입에 따라 위치값을 재지정한다
							if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STRAIGHT || magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.SECTOR )
							{
								// For STRAIGHT and SECTOR, the range instead runs from StartPos to
								// MagicPos on each axis.
								startX = StartPos.x;
								endX = MagicPos.x;
								startZ = StartPos.z;
								endZ = MagicPos.z;
							}
							
							// The point is drawn from the room's simRandom, and its height then
							// comes from NavService at that point.
							double rndX = battleRoom.simRandom.Range(startX, endX);
							double rndZ = battleRoom.simRandom.Range(startZ, endZ);
							
							Vector3d pos = new Vector3d(rndX, 0, rndZ);
							pos.y = battleRoom.NavService.GetHeight(pos);
							
							battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(info[0], pos, (float)rndRange, (float)scale, (float)ignoreRemoveTime);
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.EFFECT_OWNER:
						if(GameDef.IsTargetLive(owner))
						{
							string[] info = paramValue.Split(';');
							// 1234;10 : scale -> <= 0 : 오너의 대미지 범위만큼
							double scale = 5.0;
							double psize = 1.0;
							double delay = 0;
							
							if (info.Length >= 2) scale = double.Parse(info[1], CultureInfo.InvariantCulture);
							if (info.Length >= 3) psize = double.Parse(info[2], CultureInfo.InvariantCulture);
							// A size of 0 or less, whether given or parsed, is replaced with the
							// owner's Info.Size.
							if (psize <= 0) psize = owner.Info.Size;
							
							if (info.Length >= 4) delay = double.Parse(info[3], CultureInfo.InvariantCulture);
							
							// Passes Vector3d.down and the owner's ID instead of a world point.
							owner.simViewer.ShowEffectEndTime(info[0], Vector3d.down, (float)psize, (float)scale, (float)delay, owner.ID);
						}
						break;

					case BaseTable.NrMagicInfo.eParamType.EFFECT_BREAK:
						// 스킬 자체의 인식범위에 이펙트를 출력한다.
						if(GameDef.IsTargetLive(owner))
						{
							// Uses the shape-adjusted point and passes -1 as the ID.
							// EFFECT_BREAK_OWNER passes Vector3d.down and owner.ID instead.
							Vector3d pos = MagicPos;
							if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.SECTOR)
							{
								pos = (MagicPos - StartPos) * 0.65f + StartPos;
							}
							else if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STRAIGHT)
							{
								pos = (MagicPos - StartPos) * 0.5f + StartPos;
							}
							
							
							string[] info = paramValue.Split(';');
							double scale = 5.0f;
							double psize = 1.0f;
							double delay = 0;
							
							if (info.Length >= 2) scale = double.Parse(info[1], CultureInfo.InvariantCulture);
							if (info.Length >= 3) psize = double.Parse(info[2], CultureInfo.InvariantCulture);
							if (psize <= 0) psize = owner.Info.Size;
							if (info.Length >= 4) delay = double.Parse(info[3], CultureInfo.InvariantCulture);
							
							owner.simViewer.ShowEffectSkillTime(info[0], pos, (float)psize, (float)scale, (float)delay, -1);
						}
						break;

						case BaseTable.NrMagicInfo.eParamType.EFFECT_BREAK_OWNER:
							// 스킬 자체의 인식범위에 이펙트를 출력한다.
							if(GameDef.IsTargetLive(owner))
							{
								string[] info = paramValue.Split(';');
								double scale = 5.0f;
								double psize = 1.0f;
								double delay = 0;
								
								if (info.Length >= 2) scale = double.Parse(info[1], CultureInfo.InvariantCulture);
								if (info.Length >= 3) psize = double.Parse(info[2], CultureInfo.InvariantCulture);
								if (psize <= 0) psize = owner.Info.Size;
								if (info.Length >= 4) delay = double.Parse(info[3], CultureInfo.InvariantCulture);
								
								owner.simViewer.ShowEffectSkillTime(info[0], Vector3d.down, (float)psize, (float)scale, (float)delay, owner.ID);
							}
							break;

							
							case BaseTable.NrMagicInfo.eParamType.SHAKE_MONITOR:
							{
								// The whole value is the shake strength, and 2.0 is passed as a
								// fixed argument. This runs without any owner check.
								double scale = double.Parse(paramValue, CultureInfo.InvariantCulture);
								// 100 : 카메라 쉐이킹;
								battleRoom.simBattleViewer.ShakeCameraInMonitor(new Vector2d(MagicPos.x, MagicPos.z), 2.0f, (float)scale);
							}
							break;
					case BaseTable.NrMagicInfo.eParamType.WARP:
						// 해당 위치로 순간이동한다.
						if(GameDef.IsTargetLive(owner))
						{
							//1000;0.5 : effect;warptime(1.0f이내의 경직이 흐름)
							string[] info = paramValue.Split(';');
							// The value is "effect;time", and both fields are required.
							double warpTime = double.Parse(info[1], CultureInfo.InvariantCulture);
							owner.Warp(MagicPos, info[0], warpTime, 0);
							
							// 부대원들도 같이 순간이동
							if(owner.generalSoldiers != null)
							{
								// Each soldier gets the same target point, effect and time as the
								// owner.
								foreach(BattleUnit us in owner.generalSoldiers)
								{
									// 정지시간을 임의로 설정해준다(2초로 두지만 바로 다음 함수에서 정지를 풀어준다)
									us.CastTime = 2;

									us.Stop();
								   	us.Warp(MagicPos, info[0], warpTime, 0);
								}
							}

							// 순간이동한 유저의 모니터를 이동한다
							battleRoom.simBattleViewer.SetCameraPos(new Vector2d(MagicPos.x,MagicPos.z), owner.UID);
						}
						break;

						case BaseTable.NrMagicInfo.eParamType.SCOUT:
							// 소환 후 뇌를 지정된 방식으로 바꾼다
							// 500;1;5.0;MOVE      
							// 500번 아이템을, 1레벨 기준으로, 유닛 소환 후 5.0초 후, 방식을 MOVE로 바꾼다
							if(GameDef.IsTargetLive(owner))
							{
								string[] info = paramValue.Split(';');
								int kind = int.Parse(info[0]);
								int lv = int.Parse(info[1]);
								double castTime = double.Parse(info[2], CultureInfo.InvariantCulture);
								// 공통부분
								// 힘타일 경우 : MOVE;xx;xx
								// 어그로 : AGRO
								string piece = string.Format("{0},{1}", MagicPos.x, MagicPos.z);
								string[] createParam = new string[] { "MOVE", piece };
								// 소환수 소환
								BattleUnit summon = owner.SummonUnit(owner.Pos, kind, lv, castTime, 1);

								summon.createParam = createParam;
								summon.nonFollowFlag = true;// 임의의 유닛을 만들어서, 추종 상태가 아니라 강제로 이동중인 상태로 만들어준다.
							}
							break;
					case BaseTable.NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT:
						if (GameDef.IsTargetLive(owner))
						{
							// STRAIGHT and STRAIGHT_IGNORE also set callBackStopSkillCancel. The
							// NONSTOP variants leave it unchanged, and NONSTOP2 calls
							// MoveStraightIgnore2.
							owner.MoveStraight(MagicPos);
							owner.callBackStopSkillCancel = true;
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT_IGNORE:
						if (GameDef.IsTargetLive(owner))
						{
							owner.MoveStraightIgnore(MagicPos);
							owner.callBackStopSkillCancel = true;
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP:
						if (GameDef.IsTargetLive(owner))
						{
							owner.MoveStraightIgnore(MagicPos);
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP2:
						if (GameDef.IsTargetLive(owner))
						{
							owner.MoveStraightIgnore2(MagicPos);
						}
						break;
					case BaseTable.NrMagicInfo.eParamType.AMOUNT:
						BattlePlayer amountPlayer = null;
						// Uses the player found by ownerUID, so gold is still granted after the
						// owner unit dies. The value is parsed as an int.
						amountPlayer = battleRoom.GetPlayer(ownerUID);
						if(amountPlayer != null)
						{
							int Amount = int.Parse(paramValue);
							amountPlayer.AddAmount(Amount);
						}
						break;		
					case BaseTable.NrMagicInfo.eParamType.VIGNETTING:
						// 특정 위치에 비네팅 효과를 만든다
						// 500;500;500;1000 : intensity(0.0f ~ 1.0f);smoothness;color;도는 시간(밀리세컨드)
						string[] vignettingvalue = paramValue.Split(';');
						// All four fields are required. The effect is sent for ownerUID at
						// MagicPos, with -1 passed as a fixed argument.
						double vignetting_Intensity = double.Parse(vignettingvalue[0], CultureInfo.InvariantCulture); // 0~1
						double vignetting_Smooth = double.Parse(vignettingvalue[1], CultureInfo.InvariantCulture);
						double vignetting_Color = double.Parse(vignettingvalue[2], CultureInfo.InvariantCulture);
						double vignetting_OnTime_mil = double.Parse(vignettingvalue[3], CultureInfo.InvariantCulture);
						battleRoom.simBattleViewer.Vignetting(ownerUID, vignetting_Intensity, vignetting_Smooth, vignetting_Color, vignetting_OnTime_mil, -1, MagicPos);
						break;
					case BaseTable.NrMagicInfo.eParamType.DARKSCREEN:
						// 화면 전체 어두운 이펙트를 보여준다
						battleRoom.simBattleViewer.MakeInstantObjectForEndPlayForce("Prefabs/Effects/eff_ui_camerascreen", Vector3d.zero, 1, 6, 0);
						break;
						
				}
			}
		}
	}
}
