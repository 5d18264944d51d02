/*
 * Handles server acknowledgments and notifications for castle extension, building position edits,
 * buying and upgrading generals, rankings, beacon unit support, protection time and camp unit
 * plans. Each static handler takes the shared deserializer and reads its header packet with
 * GetPacket. Most then check a result code and return early on non-zero, then update singletons
 * such as CTerritory, CUser and RankingManager and refresh any open dialogs. Several handlers call
 * GetPacket again in a loop to read a counted list of records after the header, so their read
 * order must match the packet layout. Purchase handlers read the held amount before applying the
 * new one, so they can log how much was spent.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using Teldetec;
using Teldetec.Framework.Stage;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using BaseTable;


namespace PROTOCOL
{
    partial class NrReceiveGame
    {		
		// 왕성확장 확인
		public static void GS_CASTLE_EXTEND_OK_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_CASTLE_EXTEND_OK_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_CASTLE_EXTEND_OK_ACK>();
			// Any non-zero result only logs and returns, so the territory, rice and action flags
			// stay untouched.
			if( kPacket.Result != 0 )
			{
				NDebug.Log("GS_CASTLE_EXTEND_OK_ACK Result:{0}", kPacket.Result);
				return;
			}

			// The packet carries fixed parallel arrays; a slot whose index is zero is empty, so
			// each slot can add a building, delete one, both or neither.
			for( int i = 0; i < 15; ++i )
			{
				//신규 건설
				if( kPacket.i64AddBuildingIDX[i] != 0)
				{
					COMMON.BUILD_INFO kBuildInfo = new COMMON.BUILD_INFO();
					kBuildInfo.i64IDX = kPacket.i64AddBuildingIDX[i];
					kBuildInfo.i32BuildKind = kPacket.i32AddBuildingKind[i];
					kBuildInfo.i16Cell_X = kPacket.i16AddBuildingCell_X[i];
					kBuildInfo.i16Cell_Y = kPacket.i16AddBuildingCell_Y[i];
					// The level arrives as a 16-bit value and widens into the 32-bit level field.
					kBuildInfo.i32Level = kPacket.i16AddBuildingLevel[i];
					kBuildInfo.uiStatus = 0;
					kBuildInfo.i32CollectCnt = 0;
					kBuildInfo.i32SubKind = 0;
					// New buildings start their production clock at the current server time, with
					// status, collect count and sub-kind zeroed.
					kBuildInfo.i64Production_StartTime = PublicMethod.GetServerCurTime();
					NrTSingleton<CTerritory>.Instance.AddBuilding(kBuildInfo);
				}
				
				//파괴
				if( kPacket.i64DeleteBuildingIDX[i] != 0)
				{
					NrTSingleton<CTerritory>.Instance.DeleteBuilding(kPacket.i64DeleteBuildingIDX[i]);
				}
			}

            // 신규 건설 오브젝트 생성
            List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.buildingList;            

            // This pass walks the whole building list, not only the buildings just added, and
            // creates a scene object for each building whose kind passes IsCanRemoveNaturalObj.
            for (int i = 0; i < buildings.Count; ++i)
            {
                if( GameDef.IsCanRemoveNaturalObj( buildings[i].kind ))
                {
                    CTerritoryBuilding building = buildings[i];

                    // 테이블 데이터 체크
                    NrBuildingInfo csTableUnitInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, NrBuildingInfoType.DEFAULT);

                    // A kind with no building table entry is skipped and gets no object.
                    if (csTableUnitInfo == null)
                    {
						continue;
                    }

					TBuildingObj buildingObj = null;
					buildingObj = TObjectManager.CreateBuilding( NrTSingleton<CUser>.Instance.UID
																,-1
																,building.IDX
																,building.cell.X
																,building.cell.Y
																,building.kind
																,building.subkind
																,building.level
																,true
																,true
																,1
															   );

					// If creation fails, the building stays in the list with no object attached.
					if( null == buildingObj )
					{
						continue;
					}
				

					buildingObj.kind = building.kind;
					building.SetObject(buildingObj);

                }
            }

			// Must run before SetRice below. Worked example: 5000 rice before and TotalRiceCnt
			// 3800 gives reqRice 1200, logged as "1,200" through the "n0" format.
			int nBeforeRice = NrTSingleton<CTerritory>.Instance.GetRice();									// 성확장 전 쌀
			int reqRice = nBeforeRice - kPacket.TotalRiceCnt;												// 사용 한 돈계산			

			// A zero or negative difference, where rice did not go down, sends no spending event.
			if (0 < reqRice)
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Currency", "Gold(사용)", "Realm expansion", reqRice.ToString("n0"), 0);
			}	

			NrTSingleton<CTerritory>.Instance.SetRice( kPacket.TotalRiceCnt );
			NrTSingleton<CUser>.Instance.AddActionFlag(kPacket.ActionFlag);
		}

		
		// 왕성확장 취소
		public static void GS_CASTLE_EXTEND_CANCEL_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_CASTLE_EXTEND_CANCEL_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_CASTLE_EXTEND_CANCEL_ACK>();
			if( kPacket.Result != 0 )
			{
				NDebug.Log("GS_CASTLE_EXTEND_CANCEL_ACK Result:{0}", kPacket.Result);
				return;
			}

			// The map id is reset from CastleIDX, and then each listed building is moved back to
			// the cell the server sends.
			NrTSingleton<CTerritory>.Instance.SetMapUniq( kPacket.CastleIDX );

			for(int i = 0; i < 250; ++i)
			{
				// An index the territory does not know, including empty zero slots, returns null
				// and is skipped.
				CTerritoryBuilding tempBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.BIDX[i]);
				if(tempBuilding != null)
				{
					tempBuilding.SetCell(kPacket.CellX[i], kPacket.CellY[i]);
				}
			}

			// Reserving a move to a fresh TerritoryStage rebuilds the territory view from the
			// restored cells.
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		// 장수 구매
		public static void GS_GENERAL_BUY_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_GENERAL_BUY_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_BUY_ACK>();

			if( kPacket.i32Result != 0 )
			{
				// Only result codes -5 and -6 show a notice to the user; any other failure returns
				// silently.
				switch( kPacket.i32Result )
				{
				case -5:
					GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("interface", 1620), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
					break;
				case -6:
					GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("notify", 359), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
					break;
				}
				return;
			}

			// The general is added to the camp before the counts and UI below are refreshed, so
			// GetGeneralCount in the event already includes it.
			NrTSingleton<CTerritory>.Instance.AddCampGeneral(kPacket.i32GeneralKind);

			int preCash = NrTSingleton<CUser>.Instance.Cash;	//구매 전 cash 보유량
			// Worked example: 300 cash before and i32Cash_cur 250 gives reqCash 50, which is
			// logged as a spending event. A zero or negative difference logs nothing.
			int reqCash = preCash - kPacket.i32Cash_cur;		//사용된 cash 개수
			// 핀락 이벤트 전송
			if( 0 < reqCash )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Currency", "Gem(사용)", "영웅 구매", reqCash.ToString("n0"), 0);
				
			}
			// This event is sent on every successful purchase and carries the current general
			// count and palace level.
			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Character", "영웅 보유수", NrTSingleton<CTerritory>.Instance.GetGeneralCount().ToString(), NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString(), 0);
			
			// 캐쉬, 돈 세팅
			NrTSingleton<CTerritory>.Instance.SetCash( kPacket.i32Cash_cur );

			NrTSingleton<CTerritory>.Instance.SetExploit(kPacket.i32Exploit_cur);

			// Cash and exploit are set first, so the resource UI and the camp plan refresh read
			// the new values.
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI(); // 영웅 구매할 때 와이번 개수 Update
			NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();

			NrTSingleton<NewArrivalsPromotion>.Instance.UpdateNewArrivalGeneral(kPacket.i32GeneralKind);

			NrTSingleton<NpcGuide>.Instance.CheckCondition();
			UIEventGeneralUpgrade.OnGeneralBought();
		
			// 구매한 영웅의 상태 갱신
			NrTSingleton<OwnedGenerals>.Instance.refresh();
		
			// 캠프 영웅 구매 모션 재생
			string strFileName = string.Format("{0}.mp4", NrTSingleton<TableUnitInfo>.Instance.Get(kPacket.i32GeneralKind, NrUnitInfoType.GENERAL).Code);
			// The clip name is the general's unit table Code plus ".mp4", for example code "G001"
			// plays "G001.mp4".
			NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(strFileName);

			// 영웅도움말
			NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(kPacket.i32GeneralKind, NrUnitInfoType.GENERAL);

			//유저 획득 장수 얻을 때
			NrTSingleton<GeneralInfoUtil>.Instance.AddGeneralInUserTable(kPacket.i32GeneralKind);

			//로비 버튼 갱신
			LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			// Each dialog refresh below only happens if that form is currently found.
			if(null!=lobbyMainDlg)
			{
				lobbyMainDlg.InvalidateUserData();
			}

			//장수 정보
			PVP_BuildSelectDlg BuildSelectDlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
			if(BuildSelectDlg != null)
			{
				BuildSelectDlg.UpdateWindow();
				BuildSelectDlg.UpdateGeneralTab();
			}
			//상점에서 장수 구매
			StoreSelectedGeneralDlg csStoreSelectedGeneralDlg = UIFormManager.Instance.FindUIForm<StoreSelectedGeneralDlg>(StoreSelectedGeneralDlg.FORM_NAME);

			// A store detail dialog that is still open after the purchase is closed.
			if( null != csStoreSelectedGeneralDlg )
			{
				csStoreSelectedGeneralDlg.Close();
			}

		}

		// 장수 업그레이드
		public static void GS_GENERAL_UPGRADE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_GENERAL_UPGRADE_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_UPGRADE_ACK>();

			// Failures return with no message and no change.
			if ( kPacket.result != 0 )
			{
				return;
			}

			// 현재 장수 레벨이랑 비교
			int nBeforeLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kPacket.generalkind);

			// 장수의 레벨과 경험치 수정
			NrTSingleton<CTerritory>.Instance.SetUnitLevel(kPacket.generalkind, (short)kPacket.generallevel);

			// Experience is only stored when the general has a unit group; level is set
			// regardless.
			CTerritoryUnitGroup pTerritoryUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kPacket.generalkind);

			if (pTerritoryUnitGroup != null)
			{
				pTerritoryUnitGroup.SetExp(kPacket.generalexp);
			}

			// 계략력 수정
			NrTSingleton<CTerritory>.Instance.SetExploit(kPacket.exploit_cur);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI(); // 와이번 업데이트

			// 장수 강화 구조 개편에 따른 UI 효과 처리
			if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOBBY)
			{
				SelectedGeneralInfoDlg selectedGeneralInfoDlg = UIFormManager.Instance.GetUIForm<SelectedGeneralInfoDlg>();
				GeneralListDlg generalListDlg                 = UIFormManager.Instance.GetUIForm<GeneralListDlg>();
				GeneralInfoHalfDlg generalInfoHalfDlg         = UIFormManager.Instance.GetUIForm<GeneralInfoHalfDlg>();
				LobbyGeneralListDlg lobbygeneralListDlg = UIFormManager.Instance.GetUIForm<LobbyGeneralListDlg>();

				if (generalInfoHalfDlg != null && generalInfoHalfDlg.gameObject.activeSelf)
				{
					// Worked example: before level 4 and generallevel 5 plays the level-up effect
					// and sound; before 5 and generallevel 5 plays the experience-up ones.
					if (nBeforeLevel < kPacket.generallevel)
					{
						NrTSingleton<LobbyTutorial>.Instance.LobbySelectGeneralEffect("prefabs/effects/eff_grid_levup");
						AudioManager.Instance.PlayUI( generalInfoHalfDlg.UIObject , "etc/sfx_grid_levup", AudioManager.ePlayType.OVERLAP );
					}
					else
					{
						NrTSingleton<LobbyTutorial>.Instance.LobbySelectGeneralEffect("prefabs/effects/eff_grid_expup");
						AudioManager.Instance.PlayUI( generalInfoHalfDlg.UIObject , "etc/sfx_grid_expup", AudioManager.ePlayType.OVERLAP );
					}
					generalInfoHalfDlg.UpdateAllGeneral();
				}
				if (selectedGeneralInfoDlg != null && selectedGeneralInfoDlg.gameObject.activeSelf)
				{
					// The success popup only opens on an actual level gain. PVE opens the exploit
					// level-up dialog and PVP initializes and opens the PVP info dialog; other
					// battle types open nothing.
					if (nBeforeLevel < kPacket.generallevel)
					{
						if (selectedGeneralInfoDlg.GetSelectedType() == GameDef.eBattleType.PVE)
						{
							ExploitLvUpSuccessDlg dlg = UIFormManager.Instance.OpenUIForm<ExploitLvUpSuccessDlg>("ExploitLvUpSuccess");
							if (dlg != null)
							{
								// 장수의 종류
								dlg.SetData(kPacket.generalkind, true);
							}
						}
						else if (selectedGeneralInfoDlg.GetSelectedType() == GameDef.eBattleType.PVP)
						{
							PVP_SelectedMyinfo dlg = UIFormManager.Instance.GetUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo");
							if (dlg != null)
							{
								dlg.Initailize(kPacket.generalkind, kPacket.generallevel, true);
								dlg.Open();
							}
						}
					}

					// The selected unit view is refreshed whether or not the level changed.
					selectedGeneralInfoDlg.UpdateSelectUnit();
				}
				
				//캠프 장수 리스트
				if( null != generalListDlg && generalListDlg.gameObject.activeSelf )
				{
					generalListDlg.InitGeneralSetting();
				}

				//강화 영웅 - 로비
				if( null != lobbygeneralListDlg && lobbygeneralListDlg.gameObject.activeSelf )
				{
					lobbygeneralListDlg.InitGeneralSetting();
				}


				// 덱 슬롯 변경
				PVP_GeneralChange dlg_GeneralChange = UIFormManager.Instance.FindUIForm<PVP_GeneralChange>(string.Empty);
				// The deck slot dialog refreshes only when it exists and is visible.
				if (dlg_GeneralChange != null && dlg_GeneralChange.Visible)
				{
					dlg_GeneralChange.Update_UI();
				}
			}
		}

		public static void GS_RANKING_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_RANKING_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_RANKING_ACK>();

			// Only page and count are read here; the deserializer is handed on so RankingManager
			// can read the ranking records that follow the header.
			NrTSingleton<RankingManager>.Instance.OnReceived_AllRanking_UserRanking( kPacket.page,
																					 kPacket.num,
																					 kDeserializePacket
																				   );
		}

		public static void GS_MYRANKING_ACK( NkDeserializePacket kDeserializePacket )
		{
		}
		
		//랭킹 정보 갱신
		public static void GS_RANKING_UPDATED_NFY( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_RANKING_UPDATED_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_RANKING_UPDATED_NFY>();
			if ( kPacket == null)
			{

			}

			// Any update notice marks all rankings as updated, whatever the packet holds.
			NrTSingleton<RankingManager>.Instance.AllRanking_Updated();
		}

		public static void GS_RANKING_INFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_RANKING_INFO_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_RANKING_INFO_ACK>();	

		
			// Passes the user's own rank and the entry count to the ranking manager.
			NrTSingleton<RankingManager>.Instance.OnReceived_AllRanking_RankingInfo( kPacket.myrank, kPacket.num );
		}

		// GameSetting 값 세팅
		public static void GS_GAMESETTING_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_GAMESETTING_SET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_GAMESETTING_SET_ACK>();
			if ( kPacket == null)
			{
			
			}
		}

		public static void GS_BEACONUNIT_GET_ACK( NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BEACONUNIT_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BEACONUNIT_GET_ACK>();

			// The list is cleared first, so a count of zero leaves it empty rather than keeping
			// stale units.
			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitList();

			if( 0 == kPacket.UnitCnt )
			{
				// With zero units the method returns before the territory beacon objects are
				// rebuilt, and before the log line.
				return;
			}
			
			for(int i = 0; i < kPacket.UnitCnt; ++i)
			{
				// Each call reads the next unit record after the header, keyed by beacon id.
				COMMON.BEACON_UNIT_INFO kBeaconUnitInfo = kDeserializePacket.GetPacket<COMMON.BEACON_UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddBeaconUnitInfo(kBeaconUnitInfo.i64BeaconID, kBeaconUnitInfo);
			}

			// 내 성에서 호출했다면
			if ( Scene.CurScene == Scene.Type.TERRITORY )
			{
				NrTSingleton<CTerritory>.Instance.DestroyBeaconInfo();
				NrTSingleton<CTerritory>.Instance.CreateBeaconUnitObject();
			}

			NDebug.Log("봉화대 지원받은 유닛목록 : " + kPacket.UnitCnt );
		}

		// 봉화대 지원 정보
		public static void GS_BEACON_INFO_ACK( NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BEACON_INFO_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BEACON_INFO_ACK>();

			// Each list is cleared only when new entries of that kind arrive, so a zero count
			// keeps the previous entries.
			if(0 < kPacket.LimitInfo_Cnt)
			{
				NrTSingleton<CTerritory>.Instance.ClearFriendBeaconUnitLimitList();
			}

			if(0 < kPacket.RcvInfo_Cnt)
			{
				NrTSingleton<CTerritory>.Instance.ClearFriendBeaconUnitReceiveList();
			}
			
			// Receive records are read before limit records, so this loop order must follow the
			// packet layout.
			for(int i = 0; i < kPacket.RcvInfo_Cnt; ++i)
			{
				COMMON.BEACONUNIT_LIMITINFO kLimitInfo = kDeserializePacket.GetPacket<COMMON.BEACONUNIT_LIMITINFO>();
				NrTSingleton<CTerritory>.Instance.AddFriendBeaconUnitReceiveInfo(kLimitInfo.UnitKind, kLimitInfo);
			}

			for(int i = 0; i < kPacket.LimitInfo_Cnt; ++i)
			{
				COMMON.BEACONUNIT_LIMITINFO kLimitInfo = kDeserializePacket.GetPacket<COMMON.BEACONUNIT_LIMITINFO>();
				NrTSingleton<CTerritory>.Instance.AddFriendBeaconUnitLimitInfo(kLimitInfo.UnitKind, kLimitInfo);
			}

			// Level, sent count, permitted count and total capacity are overwritten
			// unconditionally, even when both lists were empty.
			NrTSingleton<CTerritory>.Instance.FriendBeaconLevel        = kPacket.BeaconTotalLevel;
			NrTSingleton<CTerritory>.Instance.FriendBeaconSendedCnt    = kPacket.MySendUnitCnt;
			NrTSingleton<CTerritory>.Instance.FriendBeaconPermitCnt    = kPacket.ReceiveUnitTotalCnt;
			NrTSingleton<CTerritory>.Instance.FriendBeaconTotalCapacity = kPacket.TotalCapacity;
		}

		// 봉화대 지원 허락
		public static void GS_BEACON_SET_ACK( NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BEACON_SET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BEACON_SET_ACK>();

			// Only result -9 shows a notice; other failures return silently.
			if(kPacket.Result != 0) {
				if(kPacket.Result == -9) {
					string strMessage = ValtaNix.NTextManager.Instance.GetText( "Notify", "200", string.Empty );

					GlobalFunc.SetSystemMessage( strMessage,  GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
				}
				return;
			}

			// The sender's unit count, the friend's beacon level, capacity and support time are
			// updated before the dialog refresh so it shows the new state.
			NrTSingleton<CTerritory>.Instance.UpdateUnitCount(kPacket.SendUnitKind, kPacket.UnitCnt_Cur);
			NrTSingleton<CTerritory>.Instance.SetBeaconFriendUnitInfo(kPacket.UID, kPacket.BeaconLevel, kPacket.TotalCapacity);
			NrTSingleton<CTerritory>.Instance.SetBeaconSupportedTime(kPacket.UID, kPacket.SendTime);

			BeaconSettingDlg dlg = UIFormManager.Instance.GetUIForm<BeaconSettingDlg>("Beacon_Setting_New3");

			if(null != dlg)
			{
				dlg.UpdateBeaconFriendList();
			}

			string strFriendCharName = string.Empty;
			// The friend's name stays empty if no friend info is found for this UID.
			BEACON_FRIEND_INFO kBeaconFriendInfo = NrTSingleton<CTerritory>.Instance.GetBeaconFriendInfo(kPacket.UID);

			if(null != kBeaconFriendInfo)
			{
				strFriendCharName = TKString.NEWString(kBeaconFriendInfo.ID);				
			}

			string strUnitName = string.Empty;

			NrUnitInfo TableUnit = NrTSingleton<TableUnitInfo>.Instance.Get( kPacket.SendUnitKind, NrUnitInfoType.DEFAULT );
			// The notice is shown only when the sent unit has a table entry.
			if(null != TableUnit)
			{
				strUnitName = TableUnit.Name;

				int beconRequireCapa = 0;

				// The capacity shown is the per-unit beacon value from the unit table.
				beconRequireCapa = TableUnit.i32BeaconUnitNum; 
				

				string strTextMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "159", string.Empty);
				string strMessage = string.Empty;

				// Fills param1 with the friend name, param2 with the unit name and param3 with the
				// capacity. For example, capacity 1500 is formatted "1,500" by {0:N0}.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(
                                                                  ref strMessage
																  ,strTextMsg
																  ,"param1" , strFriendCharName
																  ,"param2" , strUnitName
																  ,"param3" , string.Format("{0:N0}", beconRequireCapa)
																);

				GlobalFunc.SetSystemMessage( strMessage,  GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
			}
		}

		// 봉화대 지원 설정
		public static void GS_BEACON_LIMITINFO_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			

			GAME.GS_BEACON_LIMITINFO_SET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BEACON_LIMITINFO_SET_ACK>();
			
			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();

			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();

			// The limit list is replaced by a single entry built from the packet's kind and count.
			COMMON.BEACONUNIT_LIMITINFO kLimitInfo = new COMMON.BEACONUNIT_LIMITINFO();
			kLimitInfo.UnitKind = kPacket.UnitKind;
			kLimitInfo.Count = kPacket.Count;

			NrTSingleton<CTerritory>.Instance.AddBeaconUnitLimitInfo(kLimitInfo.UnitKind, kLimitInfo);

			string strUnitName = string.Empty;

			// If the unit kind has no table entry the name stays empty, but the notice is still
			// shown.
			NrUnitInfo TableUnit = NrTSingleton<TableUnitInfo>.Instance.Get( kPacket.UnitKind, NrUnitInfoType.DEFAULT );
			if(null != TableUnit)
			{
				strUnitName = TableUnit.Name;
			}

			string strTextMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "158", string.Empty);
			string strMessage = string.Empty;
			// Substitutes the unit name for "param" in the text template.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(
                                                              ref strMessage
															  ,strTextMsg
															  ,"param" , strUnitName
															);

			GlobalFunc.SetSystemMessage( strMessage ,  GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
		}


		public static void GS_GENERAL_CASH_TREAT_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_GENERAL_CASH_TREAT_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_CASH_TREAT_ACK>();

			// Failures return silently and leave the territory unchanged.
			if ( kPacket.Result != 0 )
			{				
				return;
			}

			// The treatment is applied before rice and cash are set and the resource UI is
			// updated.
			NrTSingleton<CTerritory>.Instance.on_general_treated(kPacket.kind);
		   
			NrTSingleton<CTerritory>.Instance.SetRice(kPacket.gold_cur);
			NrTSingleton<CTerritory>.Instance.SetCash(kPacket.cash_cur);
			
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

			// 영웅 치료 버튼 생성 & 갱신
			NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice(false); 
		}

		// 캠프 유닛 배치 저장
		public static void GS_CAMPUNITPLAN_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_CAMPUNITPLAN_SET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_CAMPUNITPLAN_SET_ACK>();
			// The notice and camp reposition happen only when user_saved is positive; otherwise
			// the acknowledgment has no effect.
			if ( 0 < kPacket.user_saved )
			{
				GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "System", "303", string.Empty ),  GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
				NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
			}
		}


		public static void GS_PLUNDER_REVENGE_UPDATE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_PLUNDER_REVENGE_UPDATE_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_REVENGE_UPDATE_ACK>();
			if ( kPacket == null )
			{
				
			}
		}

		// 영지 보호기간 구매
		public static void GS_PROTECTTIME_BUY_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_PROTECTTIME_BUY_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PROTECTTIME_BUY_ACK>();
			if ( kPacket.Result != 0)
			{
				// Only result 25 shows a notice; other failures return silently.
				if(kPacket.Result == 25) {
					GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "System", 452 ),  GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
				}
				return;
			}


			long nGuardTime = 0;
			// The packet's protect time is relative, so the current server time is added to make
			// an absolute end time. A value of zero or less sets guard time to zero.
			if ( 0 < kPacket.protecttime_new )
			{
				nGuardTime =  kPacket.protecttime_new + PublicMethod.GetServerCurTime();	// 업적 레벨에 따른 보호시간 적용하려면 서버시간 더한 값을 보내줘야 함
			}

			int nBeforeCash = NrTSingleton<CUser>.Instance.Cash;							// 구매 전 돈
			// Read before SetCash below. Worked example: 500 before and cash_cur 400 logs 100
			// spent, with the day count in the event label.
			int reqCash = nBeforeCash - kPacket.cash_cur;									// 사용 한 돈
			if ( 0 < reqCash )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Currency", "Gem(사용)", string.Format( "Realm 보호 {0}일",kPacket.i32ProtectTimeDay), reqCash.ToString("n0"), 0);
			}	

			// Guard time and cash are set before the confirmation notice is shown.
			NrTSingleton<CTerritory>.Instance.SetGuardTime( nGuardTime );
			NrTSingleton<CTerritory>.Instance.SetCash( kPacket.cash_cur );

			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "System", "304", string.Empty ),  GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDIATE_NOTICE );
		}
		
		//전장 랭킹 리스트
		public static void GS_BATTLEFIELD_RANKING_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_BATTLEFIELD_RANKING_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BATTLEFIELD_RANKING_ACK>();
			// Any positive battlefield_closed counts as closed. The deserializer is handed on so
			// the ranking records after the header are read by the manager.
			NrTSingleton<RankingManager>.Instance.OnReceived_BattleFieldRanking_Ranking( kPacket.battlefield_closed > 0 ? true : false,
																						 kPacket.groupkind,
																						 kPacket.num,
																						 kDeserializePacket
																					   );
		}

		//pvp 내 랭킹
		public static void GS_PVP_BATTLEFIELD_RANKING_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_PVP_BATTLEFIELD_RANKING_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PVP_BATTLEFIELD_RANKING_ACK>();
			// The manager reads the num records that follow from the passed deserializer.
			NrTSingleton<PVP_RankingManager>.Instance.OnReceived_MyRanking_Ranking( kPacket.num, kDeserializePacket );
		}

		//pvp 상위 랭킹
		public static void GS_PVP_TOP_RANKING_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_PVP_TOP_RANKING_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PVP_TOP_RANKING_ACK>();
			// i32TotalCount tells the manager how many top-ranking records follow in the stream.
			NrTSingleton<PVP_RankingManager>.Instance.OnReceived_TopRanking_Ranking( kPacket.i32TotalCount, kDeserializePacket );
		}

		//pvp 상위 계급
		public static void GS_PVP_TOP_GRADE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GAME.GS_PVP_TOP_GRADE_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PVP_TOP_GRADE_ACK>();
			// i32TotalCount tells the manager how many top-grade records follow in the stream.
			NrTSingleton<PVP_RankingManager>.Instance.OnReceived_TopGrade_Ranking( kPacket.i32TotalCount, kDeserializePacket );
		}

		// PvP 게임 시작 카운트 다운
		public static void GS_PVP_GAMESTART_COUNTDOWN_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PVP_GAMESTART_COUNTDOWN_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_PVP_GAMESTART_COUNTDOWN_NFY>();
			// Without an open free room dialog, the countdown is only logged.
			PVP_FreeRoomDlg dlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");

			if ( dlg != null )
			{
				dlg.Receive_GameStart_Count();
				// Invites are turned off once the countdown starts.
				dlg.Enable_InviteButton(false);
			}

			NDebug.Log("GS_PVP_GAMESTART_COUNTDOWN_NFY " + kPacket.i64ChiefUID );
		}
				
		
		/**
		* @brief 건축물 위치변경 완료 ACK
		*/
		public static void GS_BUILD_POS_EDIT_OK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BUILD_POS_EDIT_OK_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BUILD_POS_EDIT_OK_ACK>();

			// On failure the stage is not reloaded and the pending-change flag is left as it is.
			if ( kPacket.Result != 0 )
			{
				NDebug.Log("GS_BUILD_POS_EDIT_OK_ACK Result:{0}", kPacket.Result);
				return;
			}

			// When a territory change is pending, the flag is cleared before the changed map data
			// is sent again.
			if(NrTSingleton<CTerritory>.Instance.GetTerritoryChange())
			{
				UnityEngine.Debug.Log("Success : GS_BUILD_POS_EDIT_OK_ACK");

				//패킷을 보낸 적이 있다면 다시 변경된 맵 데이터를 보내준다.
				NrTSingleton<CTerritory>.Instance.SetTerritoryChange(0);
				NrTSingleton<CTerritory>.Instance.SendTerritoryChangePacket();
			}
			// On success the territory stage is always reloaded, whether or not data was resent.
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}
		
		/**
		* @brief 건축물 위치변경 취소 ACK
		*/
		public static void GS_BUILD_POS_EDIT_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BUILD_POS_EDIT_CANCEL_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_BUILD_POS_EDIT_CANCEL_ACK>();

			if ( kPacket.Result != 0 )
			{
				NDebug.Log("GS_BUILD_POS_EDIT_CANCEL_ACK Result:{0}", kPacket.Result);
				return;
			}

			// Restores each listed building's cell and sub-kind from the fixed arrays; unknown or
			// zero indexes are skipped.
			for(int i = 0; i < 250; ++i)
			{
				CTerritoryBuilding tempBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.BIDX[i]);
				if(tempBuilding != null)
				{
					tempBuilding.SetCell(kPacket.CellX[i], kPacket.CellY[i]);

					// For traps only the data sub-kind is set; for other buildings the scene
					// object's sub-kind is set as well.
					if( tempBuilding.buildingObj.IsTrap() )
					{
						tempBuilding.subkind = kPacket.SubKind[i];
					}
					else
					{
						tempBuilding.buildingObj.subkind = kPacket.SubKind[i];
						tempBuilding.subkind = kPacket.SubKind[i];
					}
					
				}
			}
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}

        /**
      * @brief 스페셜미션 이벤트 건설지 정보 불러오기
      */
        public static void GS_QUEST_BUILD_POS_INFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_QUEST_BUILD_POS_INFO_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_QUEST_BUILD_POS_INFO_ACK>();

            // On failure the edit stage is not entered and no quest data is set.
            if (kPacket.Result != 0)
            {
                NDebug.Log("GS_QUEST_BUILD_POS_INFO_ACK Result:{0}", kPacket.Result);
                return;
            }

            // The stage move is reserved first, and then the edit singleton is reset and filled.
            StageSystem.ReserveMoveStage(new QuestTerritoryEditStage());

            NrTSingleton<CQuestTerritoryEdit>.Instance.Initialize();
            NrTSingleton<CQuestTerritoryEdit>.Instance.SetMapUniq(kPacket.MapUniq);
            // Builds the quest key with zero padding. Worked example: package 7, group 3, quest 12
            // gives "007.03.012".
            NrTSingleton<CQuestTerritoryEdit>.Instance.QuestKind = string.Format("{0:000}.{1:00}.{2:000}", kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);


            for (int i = 0; i < kPacket.BuildCnt; ++i )
            {
                COMMON.TARGET_QUEST_BUILD_INFO buildInfo = kDeserializePacket.GetPacket<COMMON.TARGET_QUEST_BUILD_INFO>();
                // Buildings are numbered from 1 in read order, and each call reads the next build
                // record from the stream.
                NrTSingleton<CQuestTerritoryEdit>.Instance.AddBuilding(i + 1, buildInfo);
            }

            // Set only after every record is read, so code that checks this flag sees the full
            // building set.
            NrTSingleton<CQuestTerritoryEdit>.Instance.AllDataReceived = true;
        }
    }
}
