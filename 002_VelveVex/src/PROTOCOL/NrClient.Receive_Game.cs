/*
 * Applies server game notices and replies to the client's shared state. Each static handler takes
 * its typed packet from NkDeserializePacket.GetPacket, writes the result into singletons such as
 * CTerritory, CUser and the battle and event managers, and refreshes any dialogs it finds open.
 * The handlers cover building work completion, plunder target search (which leads into a battle
 * stage), siege guild battle deployment and removal, battle loot messages, user and hero levels,
 * and treatment timers. GS_WORK_COMPLETE_NFY branches on the command type and sets flags along the
 * way. Its shared exp, level, cash and UI tail then runs after every branch unless the repair or
 * remove branch returns early because the building is missing.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
		// 건물 건설(증축) 완료 응답
		static public void GS_WORK_COMPLETE_NFY(NkDeserializePacket kDeserializePacket )
		{
			// These flags gather across branches whether the camp unit plan must be rebuilt and
			// camp units repositioned. They act only at the end, after cash and UI have been
			// updated.
			bool wallCampting = false;
			bool horseHouse = false;
			
			GS_WORK_COMPLETE_NFY _packet = kDeserializePacket.GetPacket<GS_WORK_COMPLETE_NFY>();
			
			// Create and upgrade completions share this branch. Only an upgrade raises the level
			// and plays level-up effects; both then mark the building built, clear its work and
			// recount the remaining builds.
			if( _packet.CommandType == GameDef.eCOMMAND_TYPE.BUILDING_UPGRADE_COMPLETE ||
				_packet.CommandType == GameDef.eCOMMAND_TYPE.BUILDING_CREATE_COMPLETE )
			{
				// If the building is not found, the building updates are skipped, but unlike in
				// the repair and remove branches, the push cancel, territory refresh and the
				// shared tail still run.
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( _packet.Target_IDX );
				if( null != building )
				{
					// 증축일 경우
					if( _packet.CommandType == GameDef.eCOMMAND_TYPE.BUILDING_UPGRADE_COMPLETE )
					{
						// The level is raised by one on the client rather than read from the
						// packet, so each upgrade notice adds exactly one level; for example,
						// level 4 becomes 5.
						building.SetLevel( building.level + 1 );
						building.ChangeGameObject();
						bool bCastleBuild =false;

						// Kind 15 takes the palace path. It restarts the upgrade effect timer,
						// resets the click flags, centers the camera on the building, and fires
						// the achievement and analytics events. bCastleBuild later picks the
						// palace level-up prefab.
						if( _packet.Kind == 15 )
						{ // 캐슬이다.
							bCastleBuild = true;
							building.BuildingUpgradeEffectStartTime = Time.realtimeSinceStartup;
							building.OnClickButtonEffectCheck = false;
							building.OnClickBuildCompleteButtonCheck =false;
							building.BuildingUpgradeEffectCheck = true;

							PublicMethod.CameraMoveToTerrainPos(building.buildingObj.CenterPos.x,building.buildingObj.CenterPos.z, 0f, 0.0f, 1f) ;
							NrTSingleton<MainDlgButtonManager>.Instance.UpdateNewArrivals();
							AudioManager.Instance.PlaySFX( MainCameraController.FollowTarget, "ETC/sfx_castle_firework", true, AudioManager.ePlayType.OVERLAP); // 팡파래~
							NrTSingleton<SocialServiceManager>.Instance.AchievementSetting( BaseTable.TableAchievement.eAchievementKind.HC , 1 ); // 캐슬 레벨업 업적
							MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement( "LevelUpResult", false );
							// The palace level sent here is read after SetLevel above, so it
							// already includes this upgrade.
							MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.GameTrand(NrTSingleton<CUser>.Instance.CharName, NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
						}

						// Level-up effects spawn only when the building has a scene object and the
						// scene is territory, realm or eternium. Both last 5 seconds; only the
						// normal building effect is scaled by the building's SizeX.
						if (building.buildingObj != null)
						{
							if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REALM ||
							    Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ETERNIUM)
							{
								if (bCastleBuild)
									InstantObjectManager.Make("Prefabs/Effects/eff_levelup_palace", building.buildingObj.CenterPos, 5.0f, null);
								else
									InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", building.buildingObj.CenterPos, 5.0f, null, (float)building.buildinginfo.SizeX);

							}
						}
						// The extend-build event carries the packet kind and the level that was
						// already raised above.
						EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_ExtendBuildComplete), new object[] { _packet.Kind, building.level });
					}
					else
					{
						// A newly created building gets a shorter 2.5-second effect and has its
						// "get_resource_free" head-up icon removed, again only in territory, realm
						// or eternium.
						if (building.buildingObj != null)
						{
							if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REALM ||
							    Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ETERNIUM)
							{
								InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", building.buildingObj.CenterPos, 2.5f, null, (float)building.buildinginfo.SizeX);

								MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(building.buildingObj.baseGO,"Building/get_resource_free",true);
							}
						}
					}
					
					// Status becomes BUILDED and WorkClear runs before
					// SetTotalRemainBuildingCount, for both create and upgrade.
					building.SetStatus( CTerritoryBuilding.Status.BUILDED );
					
					building.WorkClear();
					NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
					
					// The completion sound needs both a scene object and a body, and it plays in a
					// wider set of scenes than the effects, including battle simulation, siege
					// guild battle and monster.
					if( null != building.buildingObj && null != building.buildingObj.body )
					{
						if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE_SIMULATION
						    || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ETERNIUM || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REALM
						    || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIEGE_GUILD_BATTLE || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MONSTER)
						{
							AudioManager.Instance.PlaySFX( building.buildingObj.body, "BUILDING/UI_SFX_BUILD_COMPLETE", false, AudioManager.ePlayType.OVERLAP );
						}
					}
					
					// During the tutorial, finishing the building kind that the tutorial asked for
					// closes the attention dialog and advances the tutorial step.
					if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true )
					{
						if( NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildKind == building.kind )
						{
							UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>( string.Empty );
							
							NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial( string.Empty );
						}
					}

					// Camp kinds and kinds 10, 12, 40 and 19 set wallCampting; only camp kinds and
					// 19 set horseHouse, so kind 19 triggers both follow-ups at the end.
					if( BaseTable.TableBuildingInfo.IsCamp( building.kind ) == true || building.kind == 10
						|| building.kind == 12 || building.kind == 40
						|| building.kind == 19)
					{
						wallCampting = true;
					}

					if( BaseTable.TableBuildingInfo.IsCamp( building.kind ) == true || building.kind == 19)
					{
						horseHouse = true;
					}

					// Moat handling is keyed on the packet Kind, not building.kind. The moat
					// object is registered first, then all moat directions are recomputed.
					if(GameDef.IsMoat(_packet.Kind))
					{
						MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(building.buildingObj);
						MonoBehaviourSingleTon<TMoatManager>.Instance.UpdateMoatDirection();
					}
				}
				
				// PrivatePushManager 건설, 연구, 회복 완료 푸쉬를 제거
				GlobalFunc.CancelLocalPush( (int)_packet.IDX );
				
				// The territory TPM refresh runs even when the building lookup failed.
				NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();
				
				// 유닛정보
				UnitConditionDlg dlg = UIFormManager.Instance.FindUIForm<UnitConditionDlg>( "UnitCondition_New3" );
				// FindUIForm results are null-checked, so the unit condition refresh happens only
				// when that dialog is found.
				if( null != dlg )
				{
					dlg.UpdateUnit();
				}

				NrTSingleton<NpcGuide>.Instance.CheckCondition();

				if( _packet.CommandType == GameDef.eCOMMAND_TYPE.BUILDING_CREATE_COMPLETE )
				{
					// 특정 건물들 특정 조건이 건설 완료되었을때 알려줍니다.
					if( _packet.Kind == 7 )
					{
						// The prison news is added only when the territory now holds exactly one
						// building of kind 7, which makes this completion the first one.
						if( NrTSingleton<CTerritory>.Instance.GetBuildingCount( _packet.Kind ) == 1 )
							NrTSingleton<NewsManager>.Instance.Add( new News_PrisionBuildComplete() );
					}

					// The null check is needed because this runs outside the block above that
					// already required a found building.
					if( _packet.Kind == 40 && null != building )
					{
						building.set_production_start_time( _packet.ProductionStartTime );
					}
				}
			}
			// 건물 내구 완료
			else if( _packet.CommandType == GameDef.eCOMMAND_TYPE.BUILDING_REPAIR_COMPLETE )
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( _packet.Target_IDX );
				
				// A missing building returns at once, so exp, level, cash and all UI refreshes at
				// the end are skipped.
				if( null == building )
					return;
				
				if (building.buildingObj != null)
				{
					if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REALM
					    || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ETERNIUM)
					{
						InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", building.buildingObj.CenterPos, 2.5f, null, (float)building.buildinginfo.SizeX);
					}
				}
				
				// Repair marks the building REINFORCED instead of BUILDED; the effect and sound
				// scene rules match those of the create branch.
				building.SetStatus( CTerritoryBuilding.Status.REINFORCED );
				building.WorkClear();
				
				if( null != building.buildingObj && null != building.buildingObj.body )
				{
					if ( Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE_SIMULATION
					     || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ETERNIUM || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REALM
					     || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIEGE_GUILD_BATTLE || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MONSTER)
					{
						AudioManager.Instance.PlaySFX( building.buildingObj.body, "BUILDING/UI_SFX_BUILD_COMPLETE", false, AudioManager.ePlayType.OVERLAP );
					}
				}
				
				// PrivatePushManager 건설, 연구, 회복 완료 푸쉬를 제거
				GlobalFunc.CancelLocalPush( (int)_packet.IDX );
				
				NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();

				// Repair sets only horseHouse, never wallCampting, so the camp unit plan is not
				// rebuilt here.
				if (BaseTable.TableBuildingInfo.IsCamp(building.kind) == true || building.kind == 19)
				{
					horseHouse = true;
				}
			}
			// 건물 삭제 완료
			else if( _packet.CommandType == GameDef.eCOMMAND_TYPE.BUILDING_REMOVE_COMPLETE )
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( _packet.Target_IDX );
				
				// As in the repair branch, a missing building returns without running the shared
				// tail.
				if( null == building )
					return;
				
				// The status change, break sound, work clear and explosion all run before
				// DeleteBuilding, while the building and its object can still be reached through
				// this reference.
				building.SetStatus( CTerritoryBuilding.Status.REMOVEED );
				
				if( null != building.buildingObj )
				{
					AudioManager.Instance.PlaySFX( building.buildingObj.baseGO, "BUILDING/sfx_building_break", false, AudioManager.ePlayType.OVERLAP );
				}
				
				building.WorkClear();
				
				if( null != building.buildingObj )
				{
					building.buildingObj.ShowExplosion();
				}
				
				NrTSingleton<CTerritory>.Instance.DeleteBuilding( _packet.Target_IDX );
				
				NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();
			}
			// 병영유닛 업그레이드 완료
			else if( _packet.CommandType == GameDef.eCOMMAND_TYPE.BARRACK_UNIT_UPGRADE_COMPLETE )
			{
				// The unit level for the packet Kind is read, raised by one and stored as a short;
				// for example, 3 becomes 4.
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( _packet.Target_IDX );
				
				if( null != building )
				{
					building.WorkClear();
					
					NrTSingleton<CTerritory>.Instance.SetUnitLevel( _packet.Kind, (short)(NrTSingleton<CTerritory>.Instance.GetUnitLevel(_packet.Kind)+1) );
					
					// Building kind 15 skips the unit upgrade dialog. Kind 21 refreshes the dialog
					// as SCHOOL, kind 22 as WORKSHOP, and any other kind leaves it as it is.
					if( building.kind != 15 )
					{
						UnitUpgradeDlg dlg = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>( "UnitUpgrade_New", "UI Root (2D)" , TsLoadRequest.LoadType.None);
						if( null != dlg )
						{
							if( building.kind == 21 )
							{
								dlg.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
							}
							else if( building.kind == 22 )
							{
								dlg.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
							}
						}
					}
				}
				
				// PrivatePushManager 건설, 연구, 회복 완료 푸쉬를 제거
				GlobalFunc.CancelLocalPush( (int)_packet.IDX );
				
				NrTSingleton<NpcGuide>.Instance.CheckCondition();
			}
			// 궁정유닛 업그레이드 완료
			else if( _packet.CommandType == GameDef.eCOMMAND_TYPE.SIEGE_UNIT_UPGRADE_COMPLETE )
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( _packet.Target_IDX );
				
				if( null != building )
				{
					building.WorkClear();
					
					// Unlike the barrack branch, the siege level is set straight from the packet's
					// CurLevel instead of being incremented. The same CurLevel is written to the
					// user level after the branches.
					NrTSingleton<CTerritory>.Instance.SetSiegeLevel( _packet.Kind, _packet.CurLevel );
					
					// Only building kind 15 refreshes the siege dialog and plays the 5-second
					// palace effect.
					if( building.kind == 15 )
					{
						SiegeUpgradeInfoDlg dlg = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>( SiegeUpgradeInfoDlg.UI_NAME, "UI Root (2D)" , TsLoadRequest.LoadType.None);
						
						// dlg is null when its form fails to load, as in the unit dialog branches.
						if( null != dlg )
						{
							dlg.update_siege();
						}

						if (building.buildingObj != null)
						{
							InstantObjectManager.Make("Prefabs/Effects/eff_levelup_palace", building.buildingObj.CenterPos, 5.0f, null);
						}
					}
				}
				
				// PrivatePushManager 건설, 연구, 회복 완료 푸쉬를 제거
				GlobalFunc.CancelLocalPush( (int)_packet.IDX );
				
				NrTSingleton<NpcGuide>.Instance.CheckCondition();
			}
			// 치료
			else if( _packet.CommandType == GameDef.eCOMMAND_TYPE.TREATMENT_COMPLETE )
			{
				// Treatment clears the work and refreshes the same dialog as a barrack upgrade,
				// but changes no levels.
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( _packet.Target_IDX );
				
				if( null != building )
				{
					building.WorkClear();
					
					UnitUpgradeDlg dlg = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>( "UnitUpgrade_New", "UI Root (2D)" , TsLoadRequest.LoadType.None);
					if( null != dlg )
					{
						if( building.kind == 21 )
						{
							dlg.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
						}
						else if( building.kind == 22 )
						{
							dlg.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
						}
					}
				}
				
				// PrivatePushManager 건설, 연구, 회복 완료 푸쉬를 제거
				GlobalFunc.CancelLocalPush( (int)_packet.IDX );
			}
			
			// 캐시, 레벨, 경험치
			NrTSingleton<CUser>.Instance.Exp = _packet.TotalExp;
			// Every branch that did not return, and any command type that matched no branch, still
			// overwrites the user exp and level from the packet.
			NrTSingleton<CUser>.Instance.Level = _packet.CurLevel;

			// The old cash is read before SetCash so the gain can be computed: old 120 and new 170
			// give 50. The gain is reported only when it is positive and the packet kind is 15.
			int _oldCash = NrTSingleton<CUser>.Instance.Cash;
			int _getCash = _packet.Cash_Cur - _oldCash;

			if (_getCash > 0 && _packet.Kind == 15)
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(획득)", "Palace Level up", _getCash.ToString("n0"));
			}

			NrTSingleton<CTerritory>.Instance.SetCash( _packet.Cash_Cur );
			
			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
			
			// When the completed target is the currently selected building, its selection UI is
			// shown again so it reflects the new state.
			if( NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null && _packet.Target_IDX == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX )
			{
				NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI( _packet.Target_IDX ) ;
			}
			
			// The camp follow-ups run last, after cash and resource UI have been refreshed.
			if( wallCampting == true )
			{
				NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();
			}

			if (horseHouse == true)
			{
				NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
			}
			
			// The build select and main dialogs are refreshed only if they are found open; the
			// main dialog also shows its guide button and updates the gold storage cap.
			BuildSelectDlg buildselectdlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New6" );
			if( null != buildselectdlg )
			{
				buildselectdlg.UpdateUI();
			}
			
			MainDlg maindlg = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New9" );
			if( null != maindlg )
			{
				maindlg.ShowGuideButton( true );
				maindlg.UpdateMaxGoldStorage();
			}
		}
		
		// 건설/증축/내구 즉시완료 응답
		static public void GS_IMMEDIATELY_COMPLETE_NFY( NkDeserializePacket kDeserializePacket )
		{
            GS_IMMEDIATELY_COMPLETE_NFY _packet = kDeserializePacket.GetPacket<GS_IMMEDIATELY_COMPLETE_NFY>();
						
            if( null == _packet )
                return;
		}
		
		// 탐색
		static public void GS_PLUNDER_TARGET_SEARCH_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PLUNDER_TARGET_SEARCH_ACK _packet = kDeserializePacket.GetPacket<GS_PLUNDER_TARGET_SEARCH_ACK>();

			// Any result other than success shows a message chosen by its code and returns. Code
			// -14 opens a dialog, code -15 reuses text 298, and an unmatched code returns with no
			// message.
			if (_packet.Result != (int)PROTOCOL.GAME.ePLUNDER_CONDITION.PLUNDER_CONDITION_SUCCESS)
			{
				if (_packet.Result == (int)PROTOCOL.GAME.ePLUNDER_CONDITION.PLUNDER_CONDITION_SHIELD)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System" , "297" ), GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM);
				}
				else if (_packet.Result == (int)PROTOCOL.GAME.ePLUNDER_CONDITION.PLUNDER_CONDITION_PRINCESS)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298"), GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM);
				}
				else if (_packet.Result == (int)PROTOCOL.GAME.ePLUNDER_CONDITION.PLUNDER_CONDITION_KING)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "299"), GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM);
				}
				else if (_packet.Result == (int)PROTOCOL.GAME.ePLUNDER_CONDITION.PLUNDER_CONDITION_REVENGE)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "300"), GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM);
				}
				else if (_packet.Result == -14)
				{
					UIFormManager.Instance.OpenUIForm<NotMatch_FirstPlaceUserDlg>("NotMatch_FirstPlaceUser", TsLoadRequest.LoadType.None, "UI Root (2D)");
				}
				else if (_packet.Result == -15)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298"), GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM);
				}
				else if (_packet.Result == (int)PROTOCOL.GAME.ePLUNDER_CONDITION.PLUNDER_CONDITION_NEST_PROTECT_TIME)
				{
					string nestProtectMessage = NTextManager.Instance.GetText( "Notify" , "322" );
					GlobalFunc.SetSystemMessage(nestProtectMessage, GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM);
				}

				return;
			}
			
			// From here the search succeeded: the achievement is counted and the battle setup
			// begins.
			NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.PRACTICE, 1);
			
			// Rice is read before SetRice so the search cost can be derived as old minus new: 1000
			// down to 850 logs 150. Nothing is logged when the difference is not positive.
			int realmRice = NrTSingleton<CTerritory>.Instance.GetRice();

			NrTSingleton<CTerritory>.Instance.SetRice( _packet.SearchOwnerCostSub_TotalRice, null, true );
			NrTSingleton<CTerritory>.Instance.RevengePlunderID = _packet.PlunderID;
			// The ack packet, map hash, battle mode and the deserializer itself are stored in
			// GlobalFunc before the move to the battle stage is requested.
			GlobalFunc.gs_plunder_target_search_ack = _packet;

			// BATTLE
			GlobalFunc.MapVersionHash = _packet.MapHash;

			GlobalFunc.battle_mode = "siege_battle";
			GlobalFunc.battle_packet = kDeserializePacket;

			// The MPButton dialog is opened and filled with attacker and defender balance, foot
			// control and matching scores from the packet.
			MPButtonDlg mpDlg = UIFormManager.Instance.OpenUIForm<MPButtonDlg>("MPButton", TsLoadRequest.LoadType.None, "UI Root (2D)");
			mpDlg.SetActiveUserInfo(true);
			mpDlg.SetUserInfo(MPButtonDlg.eUserType.UT_ATTACKER, _packet.AttackBalanceScore, _packet.AttackFootControlPoint, _packet.AttackerMatchingScore);
			mpDlg.SetUserInfo(MPButtonDlg.eUserType.UT_DEFENSE, _packet.DefenseBalanceScore, _packet.DefenseFootControlPoint, _packet.DefenseMatchingScore);
			// A move to a new SimBattleStage, built with true, is requested through
			// StageSystem.ReserveMoveStage.
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(true));

			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Realm-Deploy",NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString());

			int realmRiceUsedCnt = realmRice - _packet.SearchOwnerCostSub_TotalRice;
			if (0 < realmRiceUsedCnt)
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(사용)", "Deploy 검색비(Next Realm)", realmRiceUsedCnt.ToString("n0"));
			}
		}
		
		// 유닛 배치
		static public void GS_UNIT_DEPLOY_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_DEPLOY_ACK _packet = kDeserializePacket.GetPacket<GS_UNIT_DEPLOY_ACK>();
			
			// Replay Battle Check
			if( NrTSingleton<CTerritory>.Instance.IsSimulatorBattle == true)
				return;
			
			if( _packet.Result != (int)ePACKET_RESULT.SUCCESS )
			{
				return;
			}
		}
		
		// 공성길드전 유닛 배치
		static public void GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK _packet = kDeserializePacket.GetPacket<GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK>();

			// Result 1 is the success path. For the deploying user, the unit is dropped through
			// the camera at the packet's cell and frame sync, and the battle is listed only while
			// no battle is running. For other users, the battle is always listed.
			if (_packet.Result == 1)
			{
				// Battle List add
				if (_packet.i64OffenserUID == NrTSingleton<CUser>.Instance.UID)
				{
					MainCameraController camera = GlobalFunc.GetCamera();
					camera.BattleUnitDrop((int)_packet.KIND, (int)_packet.LEVEL, (int)_packet.Cell_X, (int)_packet.Cell_Y, _packet.FrameSync);

					if (false == SimBattleStage.battleRoom.IsBattleRun)
					{
						SIEGEGUILDBATTL_BATTLE_INFO Info = new SIEGEGUILDBATTL_BATTLE_INFO();
						Info.i64BattleID = _packet.i64BattleID;
						Info.i64OffenserUID = _packet.i64OffenserUID;
						Info.i64DefenserUID = _packet.i64DefenserUID;
						Info.szOffenserNickName = _packet.OffenserNickName;
						Info.szDefenserNickName = _packet.DefenserNickName;

						MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddBattleList(Info);
					}
				}
				else
				{
					SIEGEGUILDBATTL_BATTLE_INFO Info = new SIEGEGUILDBATTL_BATTLE_INFO();
					Info.i64BattleID = _packet.i64BattleID;
					Info.i64OffenserUID = _packet.i64OffenserUID;
					Info.i64DefenserUID = _packet.i64DefenserUID;
					Info.szOffenserNickName = _packet.OffenserNickName;
					Info.szDefenserNickName = _packet.DefenserNickName;

					MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddBattleList(Info);
				}
			}
			else
			{
				// A failure is shown only to the deploying user. Both the confirm and close
				// callbacks of the message box move back to the territory stage.
				if (_packet.i64OffenserUID == NrTSingleton<CUser>.Instance.UID)
				{
					NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2,
						GlobalFunc.MoveTerritoryStage,
						null,
						GlobalFunc.MoveTerritoryStage,
						ValtaNix.NTextManager.Instance.GetText("interface", "1813"),
						ValtaNix.NTextManager.Instance.GetText("interface", "1812"),
						string.Empty, TsLoadRequest.LoadType.None);
				}
			}
		}

		// 공성길드전 전투 end
		static public void GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Battles in the siege guild list are removed by the offenser UID, not by battle ID.
			GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY _packet = kDeserializePacket.GetPacket<GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY>();
			// 전투 중인 정보 제거
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.DeleteBattleList(_packet.i64OffenserUID);
		}
		
		// 비컨 배치
		static public void GS_BEACONUNIT_DEPLOY_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_BEACONUNIT_DEPLOY_ACK _packet = kDeserializePacket.GetPacket<GS_BEACONUNIT_DEPLOY_ACK>();
			
			if( _packet == null )
				return;
		}
		
		// 전투 종료
		static public void GS_BUILD_DESTROY_ACK(NkDeserializePacket kDeserializePacket )
		{
			// When prisoners were taken, a message is built, the prison is looted in the battle
			// room, and the same text is both queued locally and sent to the server with one
			// shared frame sync.
			GS_BUILD_DESTROY_ACK _packet = kDeserializePacket.GetPacket<GS_BUILD_DESTROY_ACK>();
			// 치안 메시지
			if( _packet.Prisoner > 0 )
			{
				string strTemp = NTextManager.Instance.GetText( "System" , "318" );

				string strTemp1 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strTemp1 , new object[]{strTemp , "param" , _packet.Prisoner} );

				NrTSingleton<BattleRoom>.Instance.LootPrison(_packet.Prisoner);

				// The message is scheduled two frames ahead; for example, frame 100 gives 102,
				// which the local sync message and the GS_GAME_MESSAGE_REQ both use.
				int inFrameSync = SimBattleStage.simulator.curSimFrame + 2;

				Simulator.SimMsgSystemMessage system = new Simulator.SimMsgSystemMessage(inFrameSync, -1, (int)eTELELOG_MSG_KIND.COMMON, (int)eMsgType.LOOT_PRISON, strTemp1);
				SimBattleStage.simulator.EnqueSyncMessage(system);

				GS_GAME_MESSAGE_REQ _Ingamepacket = new GS_GAME_MESSAGE_REQ();
				_Ingamepacket.i64UID = -1;
				_Ingamepacket.isSoloPlay = 1;				// 싱글이다.
				_Ingamepacket.i32FrameSync = inFrameSync;	// FrameSync
				_Ingamepacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
				_Ingamepacket.msg = strTemp1.ToCharArray();

				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GAME_MESSAGE_REQ, _Ingamepacket);
			}

			// 약탈 메시지
			int[] loot_count = new int[3];
			// loot_index packs only the slots that were kept, so loot_count stays aligned with
			// typeList. A slot is skipped when its item is unknown or its count is zero or less.
			int loot_index = 0;
			List<BaseTable.NrItemInfo> typeList = new List<BaseTable.NrItemInfo>();

			for ( int i = 0; i < (int)GameDef.DefineInt.NEST_POTION_SLOT_COUNT; ++i )
			{
				int kind = _packet.steal_item_kind[ i ];
				int level = _packet.steal_item_level[ i ];
				int num = _packet.steal_item_num[ i ];

				BaseTable.NrItemInfo item_info = NrTSingleton<BaseTable.TableItem>.Instance.Get( kind , level );

				if ( item_info == null || num <= 0 )
				{
					continue;
				}

				typeList.Add( item_info );
				loot_count[ loot_index++ ] = num;
			}

			// The message template is chosen by the number of kept items, from 1 to 3. When no
			// item was kept, no loot message is shown.
			if ( typeList.Count == 1 )
			{
				string strTemp = NTextManager.Instance.GetText( "Interface" , "1838" );

				string strTemp1 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strTemp1 , new object[]{ strTemp , "param1" , typeList[ 0 ].ITEM_NAME , "param2" , loot_count[ 0 ] } );

				// 약탈 메세지
				GlobalFunc.SetSystemMessage( strTemp1 , GameDef.eSYSTEM_MESSAGE_TYPE.STEAL_ALARM );
			}
			else if ( typeList.Count == 2 )
			{
				string strTemp = NTextManager.Instance.GetText( "Interface" , "1839" );

				string strTemp1 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strTemp1 , new object[]{ strTemp , "param1" , typeList[ 0 ].ITEM_NAME , "param2" , loot_count[ 0 ] , "param3" , typeList[ 1 ].ITEM_NAME , "param4" , loot_count[ 1 ] } );

				// 약탈 메세지
				GlobalFunc.SetSystemMessage( strTemp1 , GameDef.eSYSTEM_MESSAGE_TYPE.STEAL_ALARM );
			}
			else if ( typeList.Count == 3 )
			{
				string strTemp = NTextManager.Instance.GetText( "Interface" , "1840" );

				string strTemp1 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strTemp1 , new object[]{ strTemp , "param1" , typeList[ 0 ].ITEM_NAME , "param2" , loot_count[ 0 ] , "param3" , typeList[ 1 ].ITEM_NAME , "param4" , loot_count[ 1 ] , "param5" , typeList[ 2 ].ITEM_NAME , "param6" , loot_count[ 2 ] } );

				// 약탈 메세지
				GlobalFunc.SetSystemMessage( strTemp1 , GameDef.eSYSTEM_MESSAGE_TYPE.STEAL_ALARM );
			}

			// Horse loot and the two missing-building notices are each shown on their own, apart
			// from the item loot message.
			if ( _packet.horse_getted > 0 )
			{
				string strTemp = NTextManager.Instance.GetText( "System" , "320" );

				string strTemp1 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strTemp1 , new object[]{ strTemp , "param" , _packet.horse_getted } );

				// 말약탈 메세지
				GlobalFunc.SetSystemMessage( strTemp1 , GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM );
			}

			if ( _packet.no_prisoncamp_message == true )
			{
				string strTemp1 = NTextManager.Instance.GetText( "Notify" , "224" );
				GlobalFunc.SetSystemMessage( strTemp1 , GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM );
			}
			if ( _packet.no_horsehouse_message == true )
			{
				string strTemp1 = NTextManager.Instance.GetText( "Notify" , "225" );
				GlobalFunc.SetSystemMessage( strTemp1 , GameDef.eSYSTEM_MESSAGE_TYPE.LEVEL1_ALARM );
			}
		}

        // 레벨업 알림
        static public void GS_LEVELUP_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_LEVELUP_NFY _packet = kDeserializePacket.GetPacket<GS_LEVELUP_NFY>();

            // Level and exp are overwritten from the packet with no other UI refresh here.
            NrTSingleton<CUser>.Instance.Level = _packet.Level;
            NrTSingleton<CUser>.Instance.Exp = _packet.Exp;

            NDebug.Log("GS_LEVELUP_NFY");
        }

        // 치료 알림
        static public void GS_TREATMENTCOMPLETETIME_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_TREATMENTCOMPLETETIME_NFY _packet = kDeserializePacket.GetPacket<GS_TREATMENTCOMPLETETIME_NFY>();

            // Entries with general kind 0 are skipped. A positive remaining time updates the
            // group's timer when the group exists; zero or less treats the general as healed.
            for (int i = 0; i < _packet.GeneralKind.Length; i++)
            {
                if (_packet.GeneralKind[i] == 0)
                    continue;

                if (_packet.TreatmentCompleteSec[i] > 0)
                {
                    CTerritoryUnitGroup unitgroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup( _packet.GeneralKind[i] );
					
                    if( null != unitgroup )
                    {
                        unitgroup.SetTreatmentCompleteSec(_packet.TreatmentCompleteSec[i]);
                    }
                }
                else
                {
                    NrTSingleton<CTerritory>.Instance.on_general_treated(_packet.GeneralKind[i]);
                }
            }

            // The unit condition notice is turned off after the loop, whatever the entries held.
            NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice( false );
        }

		// 영웅 레벨업 완료
		static public void GS_GENERAL_BATTLE_UPGRADE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_GENERAL_BATTLE_UPGRADE_NFY _packet = kDeserializePacket.GetPacket<GS_GENERAL_BATTLE_UPGRADE_NFY>();
			
			if(  _packet.Result != (int)ePACKET_RESULT.SUCCESS )
			{
				return;
			}
			
			// Exactly 10 entries are processed. Each level is set from the packet, exp is set when
			// the group exists, and news is added only when the level rose; for example, 5 to 7
			// adds one news entry.
			for( int i = 0; i < 10; i++ )
			{
				int prevUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel( _packet.UnitKind[i] );
				
				NrTSingleton<CTerritory>.Instance.SetUnitLevel( _packet.UnitKind[i], (short)_packet.UnitLevel[i] );
				
				CTerritoryUnitGroup unitgroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup( _packet.UnitKind[i] );
				
				if( null != unitgroup )
				{
					unitgroup.SetExp( _packet.UnitExp[i] );
				}
				
				if ( prevUnitLevel < _packet.UnitLevel[i] )
				{
					NrTSingleton<NewsManager>.Instance.Add( new News_GeneralLevelUp( _packet.UnitKind[i] ) );
				}
			}
		}

		// 자원 생산량 채굴
		static public void GS_RESOURCE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RESOURCE_SET_NFY _packet = kDeserializePacket.GetPacket<GS_RESOURCE_SET_NFY>();
			
			if( null == _packet )
			{ //패킷이 null
				
			}
			
			NDebug.Log("GS_RESOURCE_SET_NFY");
		}
	}
}
