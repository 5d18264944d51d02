/*
 * Handles mailbox, nickname, notice, action-flag and several PvP packets from the game server,
 * each in its own static handler. Every handler first reads its fixed packet struct from the
 * NkDeserializePacket. The list handlers then keep reading records from the same deserializer in
 * order, so the header must be read before the records. Results are written to shared singletons
 * such as the user, territory, inventory and PvP room, then pushed to whichever dialogs
 * UIFormManager hands back. Most handlers act only when Result is 0, while the two list handlers
 * hide the loading spinner whether or not they succeed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BaseTable;
using static GameDef;


/// <summary>
/// 게임 네트워크 패킷을 받았을때 처리하는 부분
/// </summary>
namespace PROTOCOL
{
internal partial class NrReceiveGame
	{

		/// <summary>
		/// 우편 보내기 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_SEND_ACK(NkDeserializePacket kDeserializePacket)
		{
			// A non-zero Result selects one of three localized failure texts and returns. Only a
			// zero Result reaches the recipient-name message below.
			PROTOCOL.GAME.GS_MAILBOX_SEND_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_SEND_ACK>();

			if( kPacket.Result != 0 )
			{
				// -1 and -90 each have their own text. Any other non-zero code, for example -5,
				// falls through to the generic send-failure text.
				if( -1 == kPacket.Result )
				{
					// 유저를 찾을 수 없음
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "306"), eSYSTEM_MESSAGE_TYPE.IMPORT_MSG, 0);
				}
				else if( -90 == kPacket.Result )
				{
					// 이미 동일한 제목으로 보냈음
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "307"), eSYSTEM_MESSAGE_TYPE.IMPORT_MSG, 0);
				}
				else
				{
					// 우편 보내기 실패
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "308"), eSYSTEM_MESSAGE_TYPE.IMPORT_MSG, 0);
				}
				// Without this return, the success message would also be shown after a failure
				// text.
				return;
			}
						
			// 우편 보내기 성공
			string strText = ValtaNix.NTextManager.Instance.GetText("System", "309");
			// ReplaceParam fills strMessage by ref, putting the recipient name in place of the
			// "param" token in the template text fetched above.
			string strMessage = string.Empty;
			// The recipient name comes from the packet's CharName_Recv field and is turned into a
			// string with TKString.NEWString before substitution.
			string strName = TKString.NEWString(kPacket.CharName_Recv);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, strText, "param", strName );
			GlobalFunc.SetSystemMessage(strMessage, eSYSTEM_MESSAGE_TYPE.IMPORT_MSG, 0);
		}

		
		/// <summary>
		/// 우편 목록 요청하기 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Only the header is read here. The MAILBOX_INFO records follow it in the same stream
			// and are read inside the Type 0 branch. The loading spinner is hidden at the end
			// whatever Result is.
			PROTOCOL.GAME.GS_MAILBOX_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_LIST_GET_ACK>();

			if( kPacket.Result == 0 )
			{
				int iTotalMailNum = kPacket.TotalMailNum;

				// 갱신
				if( 0 == kPacket.Type )
				{
					// 받은 편지
					Dictionary<long, PROTOCOL.COMMON.MAILBOX_INFO> dicMailBoxList = new Dictionary<long, PROTOCOL.COMMON.MAILBOX_INFO>();
					// MailBoxNum sets how many records are pulled, one per iteration. A null
					// record still uses up its iteration and is skipped.
					for( int i=0; i<kPacket.MailBoxNum; i++ )
					{
						PROTOCOL.COMMON.MAILBOX_INFO kMailBoxInfo = kDeserializePacket.GetPacket<COMMON.MAILBOX_INFO>();
						if (kMailBoxInfo == null)
							continue;
						
						// When MailIDs repeat, the first record is kept and later ones are
						// ignored, so Add never throws on a duplicate key. For example, IDs 5, 7,
						// 5 give a dictionary with two entries.
						if( dicMailBoxList.ContainsKey(kMailBoxInfo.MailID) == false )
							dicMailBoxList.Add(kMailBoxInfo.MailID, kMailBoxInfo);
					}

					// The parsed list reaches the dialog only if FindUIForm returns one. A null
					// result leaves the dictionary unused.
					MailBoxDlg kMailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>( "Mail_New" );
					if (null != kMailBoxDlg)
					{
						kMailBoxDlg.SetMailBoxList(iTotalMailNum, dicMailBoxList);
					}
				}
				
				// Action flag 적용
				NrTSingleton<CUser>.Instance.AddActionFlag(kPacket.ActionFlag);
								
				// 우편물 갱신
				NrTSingleton<MailDetector>.Instance.setMailNum(iTotalMailNum);
				
				// 우편물 UI 갱신
				SubMainDlg subMainDlg = UIFormManager.Inst.FindUIForm<SubMainDlg>( "Menu" );
				// The action flag, mail detector and menu badge updates run for every successful
				// Type, not only Type 0, so the badges follow TotalMailNum even when no list is
				// built.
				if(null != subMainDlg)
				{
					subMainDlg.ShowMailAvailable(iTotalMailNum);
				}
				// 우편물 UI 갱신
				PVP_MainUIDlg pvp_mainUIDlg = UIFormManager.Inst.FindUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
				// The PvP main UI gets both the count display and the availability marker from the
				// same total.
				if(null != pvp_mainUIDlg)
				{
					pvp_mainUIDlg.ShowGetMailCount(iTotalMailNum);
					pvp_mainUIDlg.ShowMailAvailable(iTotalMailNum);
				}
			}

			// Loadingspin 끄기
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		}
		

		/// <summary>
		/// 우편 한개 요청하기에 대한 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// On success the contents dialog is requested through OpenUIForm rather than
			// FindUIForm, and the received mail is handed to it. A failed Result shows nothing.
			PROTOCOL.GAME.GS_MAILBOX_GET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_GET_ACK>();

			if( kPacket.Result == 0 )
			{
				MailBoxContentsDlg dlgMailContents = UIFormManager.Instance.OpenUIForm<MailBoxContentsDlg>( "MailContents_New" );
				if( null != dlgMailContents )
				{
					dlgMailContents.SetReceiveContents(kPacket);
				}
			}
		}


		/// <summary>
		/// 우편 수령하기 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_APPENDING_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_ACK>();
			
			if( kPacket.Result == 0 )
			{
				// 첨부 아이템을 받은 양 체크 (사운드 때문에)
				int iBefore_Cash = NrTSingleton<CUser>.Instance.Cash;
				// Cash and rice are read before the packet's absolute values overwrite them
				// further down, so the differences are the amounts gained. For example, Cash 100
				// before and 150 in the packet gives iCash 50.
				int iBefore_Rice = NrTSingleton<CTerritory>.Instance.GetRice();
				int iCash = kPacket.Cash - iBefore_Cash;
				int iRice = kPacket.Rice - iBefore_Rice;
				
				// 룰렛 UI 갱신
				if( 0 < kPacket.RouletteTicketNum )
				{
					// The roulette slot is found by offsetting EVENTTOKEN by RouletteTicketType.
					// TicketNum is set to the packet's absolute count rather than increased by it.
					CUser.ROULETTE_DATA kData = NrTSingleton<CUser>.Instance.GetRoulette(NrRoulette.eSlotType.EVENTTOKEN+kPacket.RouletteTicketType);	// 동전 갯수
					if( null != kData )
					{
						kData.TicketNum = kPacket.RouletteTicketNum;
					}
				}
				
				// 무장 슬롯 갱신 (보유 장수 21장 이상일 때 우편받기 하면 서버에서는 자동으로 무장을 지급하는데 클라이언트는 비어있는 슬롯이 없으면 무장 사이즈를 키우지 않는다.)
				if( 0 < kPacket.UnitKind && true == NrTSingleton<TableUnitInfo>.Instance.IsGeneral(kPacket.UnitKind, NrUnitInfoType.Default) )
				{
					// The general is added to the user table, and general info reinitialized, only
					// when a positive empty-slot sequence comes back. A value of 0 or less leaves
					// the table unchanged.
					int iEmptySlotSeq = NrTSingleton<CUser>.Instance.GetEmptyTableSlot();
					if( 0 < iEmptySlotSeq )
					{
						NrTSingleton<GeneralInfoUtil>.Instance.AddGeneralInUserTable(kPacket.UnitKind);
						NrTSingleton<GeneralInfoUtil>.Instance.InitGeneral();
					}
				}

				// 획득 사운드 적용
				if( 0 < iCash )
				{
					// Each gain sound looks up the mailbox dialog and plays from its UIObject, so
					// no dialog means no sound. The OVERLAP play type lets the cash, rice and item
					// sounds all play for one mail.
					MailBoxDlg mailboxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>( "Mail_New" );
					if( null != mailboxDlg )
					{
						AudioManager.Instance.PlayUI(mailboxDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
					}
				}
				if( 0 < iRice )
				{
					MailBoxDlg mailboxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>( "Mail_New" );
					if( null != mailboxDlg )
					{
						AudioManager.Instance.PlayUI(mailboxDlg.UIObject, "ETC/UI_SFX_GOLD_USE", AudioManager.ePlayType.OVERLAP);
					}
				}
				// The held item count and exploit are read before SetItemNum and SetExploit run
				// below. A positive gap in either plays the item sound. For example, 3 items held
				// and ItemNum 5 in the packet gives a gap of 2.
				int iItemNum = NrTSingleton<Inventory>.Instance.GetItemNum( kPacket.ItemKind, (int)kPacket.ItemLevel );
				int iBefore_Exploit = NrTSingleton<CUser>.Instance.Exploit;
				int iExploit = kPacket.i32Exploit - iBefore_Exploit;
				if( 0 < (kPacket.ItemNum - iItemNum) || 0 < iExploit )
				{
					MailBoxDlg mailboxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>( "Mail_New" );
					if( null != mailboxDlg )
					{
						AudioManager.Instance.PlayUI(mailboxDlg.UIObject, "ETC/UI_SFX_MAIL_ITEM", AudioManager.ePlayType.OVERLAP);
					}
				}
				
				// A positive boost kind rebuilds boost info from the packet's type, win-count
				// limit and time limit. It is stored under i8BoostType before Success_Buy is
				// reported.
				if(kPacket.i32BoostKind > 0)
				{
					PROTOCOL.COMMON.EXPLOIT_BOOST_INFO RewardInfo = new COMMON.EXPLOIT_BOOST_INFO();
					
					RewardInfo.i8BoostType = kPacket.i8BoostType;
					RewardInfo.i32LimitWinCnt = kPacket.i32LimitWinCnt;
					RewardInfo.i64LimitTime = kPacket.i64LimitTime;
						
					NrTSingleton<ExploitBoostManager>.Instance.Set_BoostData(kPacket.i8BoostType, RewardInfo);
						
					NrTSingleton<ExploitBoostManager>.Instance.Success_Buy(kPacket.i32BoostKind, kPacket.i8BoostType);
				}
				
				// 재화 갱신
				NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;
				// These setters take the packet's absolute totals, which is why every delta above
				// has to be computed first. Moved earlier, the cash, rice and exploit deltas would
				// all come out as 0.
				NrTSingleton<CTerritory>.Instance.SetExploit(kPacket.i32Exploit, null, true);
				NrTSingleton<CTerritory>.Instance.SetRice(kPacket.Rice, null, true);
				// Tree has no delta and is simply overwritten.
				NrTSingleton<CTerritory>.Instance.SetTree(kPacket.Tree, null, true);
				NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
				NrTSingleton<CTerritory>.Instance.UpdateUI();
				NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
				
				// 일꾼
				NrTSingleton<CashTerritoryWorker>.Instance.setExpireDate(kPacket.i64WorkerExpireDate);

				// 아이템 획득 갱신
				if( null != NrTSingleton<TableItem>.Instance.Get(kPacket.ItemKind) )
				{
					// The absolute item count is written only when ItemKind resolves in TableItem,
					// so a mail without a valid item leaves the inventory alone. The craft dialog
					// refresh that follows runs in either case.
					NrTSingleton<Inventory>.Instance.SetItemNum( kPacket.ItemKind, (int)kPacket.ItemLevel, kPacket.ItemNum );
				}
				// 아이템 획득 - 각인창 갱신
				NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();

				// 무장 갱신
				if( null != NrTSingleton<TableUnitInfo>.Instance.Get(kPacket.UnitKind, NrUnitInfoType.ALL) )
				{
					// Units are synced by adding the gap between the server's UnitNum and the
					// client's count. For example, 7 on the server and 5 on the client adds 2, and
					// equal counts add 0.
					int iBefore_UnitCountServer = NrTSingleton<CTerritory>.Instance.GetUnitCount(kPacket.UnitKind);
					NrTSingleton<CTerritory>.Instance.AddUnit(kPacket.UnitKind, ((int)kPacket.UnitNum-iBefore_UnitCountServer));
					UnitConditionDlg kUnitConditionDlg = UIFormManager.Instance.FindUIForm<UnitConditionDlg>( "UnitCondition_New3" );
					if( null != kUnitConditionDlg )
					{
						// All four condition categories are refreshed for the received unit kind.
						kUnitConditionDlg.UpdateUnit(UnitConditionDlg.eUnitConditionType.COMMON, kPacket.UnitKind);
						kUnitConditionDlg.UpdateUnit(UnitConditionDlg.eUnitConditionType.SPECIAL, kPacket.UnitKind);
						kUnitConditionDlg.UpdateUnit(UnitConditionDlg.eUnitConditionType.WEAPON, kPacket.UnitKind);
						kUnitConditionDlg.UpdateUnit(UnitConditionDlg.eUnitConditionType.HORSE, kPacket.UnitKind);
					}
				}

				LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>( "Lobby3" );
				if( null != lobbyMainDlg )
				{
					// The lobby user data is refreshed after every successful claim, whatever was
					// attached.
					lobbyMainDlg.InvalidateUserData();
				}

				#region eMAIL_OPERATOR - 운영자 지급 (resource)
				// For the operator, attendance and first-bring mail types, each positive delta is
				// logged as a currency custom event. Amounts are formatted with "n0", meaning
				// group separators and no decimals, for example 12345 as 12,345 under an en-US
				// culture. Other mail types log nothing.
				if(101 == kPacket.i32MailType)
				{
					if(0 < iRice)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency",
							"Gold(획득)",
							"운영자 지급",
							iRice.ToString("n0"),
							0);
					}
					if(0 < iCash)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency",
							"Gem(획득)",
							"운영자 지급",
							iCash.ToString("n0"),
							0);
					}
					if(0 < iExploit)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency",
							"Merit point(획득)",
							"운영자 지급",
							iExploit.ToString("n0"),
							0);
					}
				}
				#endregion

				#region eMAIL_ATTENDANCE_REWARD - 출석부 보상
				else if (114 == kPacket.i32MailType)
				{
					// The attendance branch logs the same three currencies as the operator branch,
					// under its own source label.
					if (0 < iRice)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency"
							,"Gold(획득)"
							,"Attendance reward"
							,iRice.ToString("n0")
							,0);
					}
					if(0 < iCash)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency"
							,"Gem(획득)"
							,"Attendance reward"
							,iCash.ToString("n0")
							,0);
					}
					if(0 < iExploit)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency"
							,"Merit point(획득)"
							,"Attendance reward"
							,iExploit.ToString("n0")
							,0);
					}
				}
				#endregion

				#region eMAIL_EVENT_FIRST_BRING - 최초주시기 이벤트
				else if (111 == kPacket.i32MailType)
				{
					// 자원,병력,캐쉬
					if (0 < iRice)
					{
						// The first-bring branch logs only rice and exploit gains, so a cash gain
						// on this mail type is not logged.
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency"
							,"Gold(획득)"
							,"Deploy 선택 보상"
							,iRice.ToString("n0")
							,0);
					}
					if (0 < iExploit)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent(
							"Currency"
							,"Merit point(획득)"
							,"Realm reward 선택"
							,iExploit.ToString("n0")
							,0);
					}
				}
				#endregion
			}
		}
		
		
		/// <summary>
		/// 우편 기록 목록 요청하기 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_HISTORY_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Follows the same flow as the mail list: a header, then MailHistoryNum records. Null
			// records are skipped, and when MailIDs repeat the first one wins.
			PROTOCOL.GAME.GS_MAILBOX_HISTORY_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_HISTORY_LIST_GET_ACK>();
			
			if( kPacket.Result == 0 )
			{
				int iTotalMailHistoryNum = kPacket.TotalMailHistoryNum;
				
				// With zero history entries no dictionary is built and SetMailBoxHistoryList is
				// not called. The spinner is still hidden below.
				if( 0 < kPacket.MailHistoryNum )
				{
					Dictionary<long, PROTOCOL.COMMON.MAILBOX_HISTORY_INFO> dicMailBoxList = new Dictionary<long, PROTOCOL.COMMON.MAILBOX_HISTORY_INFO>();
					for( int i=0; i<kPacket.MailHistoryNum; i++ )
					{
						PROTOCOL.COMMON.MAILBOX_HISTORY_INFO kMailBoxInfo = kDeserializePacket.GetPacket<COMMON.MAILBOX_HISTORY_INFO>();
						if (kMailBoxInfo == null)
							continue;
						
						if( dicMailBoxList.ContainsKey(kMailBoxInfo.MailID) == false )
							dicMailBoxList.Add(kMailBoxInfo.MailID, kMailBoxInfo);
					}

					MailBoxDlg kMailBoxDlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>( "Mail_New" );
					if (null != kMailBoxDlg)
					{
						kMailBoxDlg.SetMailBoxHistoryList(iTotalMailHistoryNum, dicMailBoxList);
					}
				}
			}
			
			// Loadingspin 끄기
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		}


		/// <summary>
		/// 우편 갯수 요청하기 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_COUNT_ACK(NkDeserializePacket kDeserializePacket)
		{
			// There is no Result check here: the count is always applied to the mail detector and
			// every menu that is found.
			PROTOCOL.GAME.GS_MAILBOX_COUNT_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_COUNT_ACK>();

			int iCount = kPacket.count;
			
			// 우편물 갱신
			NrTSingleton<MailDetector>.Instance.setMailNum(kPacket.count);
			
			// 우편물 UI 갱신
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New9" );
			if(null != mainDlg)
			{
				mainDlg.ShowGetMailCount(iCount);
			}
			
			LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
            if (null != lobbyMainDlg)
            {
                lobbyMainDlg.ShowGetMailCount(iCount);
            }
			// 우편물 UI 갱신
			SubMainDlg subMainDlg = UIFormManager.Inst.FindUIForm<SubMainDlg>( "Menu" );
			if(null != subMainDlg)
			{
				subMainDlg.ShowMailAvailable(iCount);
			}
			// 우편물 UI 갱신
			PVP_MainUIDlg pvp_mainUIDlg = UIFormManager.Inst.FindUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
			if(null != pvp_mainUIDlg)
			{
				pvp_mainUIDlg.ShowGetMailCount(iCount);
				pvp_mainUIDlg.ShowMailAvailable(iCount);
			}
			// 우편물 메뉴 알림 갱신
			bool _menu_notice = ( 0 < kPacket.count);
			// The mail menu notice is on only for a positive count. For example, 3 gives true and
			// 0 gives false.
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.MAIL, _menu_notice);
		}


		/// <summary>
		/// 우편 기록 한개 요청하기에 대한 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MAILBOX_HISTORY_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_HISTORY_GET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_HISTORY_GET_ACK>();
			
			if( kPacket.Result == 0 )
			{
				MailBoxContentsDlg dlgMailContents = UIFormManager.Instance.OpenUIForm<MailBoxContentsDlg>( "MailContents_New" );
				if( null != dlgMailContents )
				{
					dlgMailContents.SetHistoryContents(kPacket);
				}
			}
		}

		
		/// <summary>
		/// MESSAGE 처리
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_MESSAGE_NFY(NkDeserializePacket kDeserializePacket)
		{
			// uiSize is only logged. The MESSAGE_HEADER is read next from the same stream.
			PROTOCOL.GAME.GS_MESSAGE_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MESSAGE_NFY>();
			NDebug.Log("GS_MESSAGE_NFY "+kPacket.uiSize);
			
			MESSAGE_HEADER kMessageHeader = kDeserializePacket.GetPacket<MESSAGE_HEADER>();
			
			// The header's i16Type is cast to the message ID enum, which becomes the content of
			// the news item.
			PROTOCOL.MESSAGE.ID.eMESSAGE_ID idMessage = (PROTOCOL.MESSAGE.ID.eMESSAGE_ID)kMessageHeader.i16Type;

			// A news item is queued only when no lobby tutorial is playing and the user status is
			// not SOMEONE_RAID. Otherwise the packet is consumed with no visible effect.
			if( false == NrTSingleton<LobbyTutorial>.Instance.IsTutorialPlaying && NrTSingleton<CUser>.Instance.UserStatus != (int)eUSER_STATUS_TYPE.SOMEONE_RAID)
			{
				NrTSingleton<NewsManager>.Instance.Add(new News_MailReceive(idMessage));
				return;
			}
		}



		/// <summary>
		/// 자신의 캐릭터 닉네임 설정 응답
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_NICKNAME_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_NICKNAME_SET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NICKNAME_SET_ACK>();
			
			if( kPacket.Result == 0 /* 성공 */ )
			{
				// CharName is set first because the PvP and main dialogs below read it back from
				// CUser.
				NrTSingleton<CUser>.Instance.CharName = TKString.NEWString(kPacket.NickName);		// 캐릭터 이름 설정
				NrTSingleton<CUser>.Instance.UserStatus = (int)eUSER_STATUS_TYPE.NORMAL;			// 상태는 일반으로 설정
				NrTSingleton<CTerritory>.Instance.UpdateUI();					// 영토 UI 갱신 (_L_R_인 경우 반각으로 표현되는 문제)
				
				// 캐릭터 창 닫기
				CharacterNameInsertDlg dlgCharacterNameInsert = UIFormManager.Instance.CloseUIForm<CharacterNameInsertDlg>();
				if( null != dlgCharacterNameInsert )
				{
					// SetType is called on the dialog that CloseUIForm returns, when one is
					// returned.
					dlgCharacterNameInsert.SetType(CharacterNameInsertDlg.eType.NickName);
				}

				// pvp닉네임 갱신
				PVP_MainUIDlg pvp_mainUIDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
				if( null != pvp_mainUIDlg )
				{
					pvp_mainUIDlg.SetNickName( NrTSingleton<CUser>.Instance.CharName, NrTSingleton<CUser>.Instance.Grade );
				}
				
				// 점령전 닉네임 갱신
				MainDlg mainDlg = UIFormManager.Instance.GetUIForm<MainDlg>( "yMainUI_New9" );
				if( null != mainDlg )
				{
					mainDlg.SetUserName(NrTSingleton<CUser>.Instance.CharName);
					mainDlg.ShowUserName(true);
				}

				// Registration completion is reported through the event hooks below only on a
				// successful nickname set.
				MAT_TeldeTec.MATEventCall("Registration");
								
				NrTSingleton<NPASDKManager>.Instance.FBLogEvent("EVENT_NAME_COMPLETED_REGISTRATION");
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("캐릭터 생성 완료");


			}
			else if( kPacket.Result == -1 /* 잘못된 닉네임 */ )
			{
				// 잘못된 닉네임 입니다.
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
														ValtaNix.NTextManager.Instance.GetText("System", "26"),
														ValtaNix.NTextManager.Instance.GetText("System", "27"),
                                                        null);
			}
			else if (kPacket.Result == -8 || kPacket.Result == -9) // 결과 값이 돌아 오지 않는거임
			{
				// Result codes -8 and -9 share one error text.
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
															ValtaNix.NTextManager.Instance.GetText("System", "26"),
															ValtaNix.NTextManager.Instance.GetText("System", "427"),
                                                            null);
			}
			else // 동일 닉네임이 존재 함
			{
				// Any other result, positive values included, gets the duplicate-nickname text.
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
															ValtaNix.NTextManager.Instance.GetText("System", "26"),
															ValtaNix.NTextManager.Instance.GetText("Systemlogin", "41"),
                                                            null);
			}
		}

		
		/// <summary>
		/// PVP Hashkey 조작 처리
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_PVP_HASHKEY_FAILED_NFY(NkDeserializePacket kDeserializePacket)
		{
			// The server frame and the failing UID are queued as a sync message on the simulator,
			// and then a PvP system message is shown.
			PROTOCOL.GAME.GS_PVP_HASHKEY_FAILED_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_HASHKEY_FAILED_NFY>();
			
			// 부정 액션 휴저 정보가 갱신됨
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgHashkeyFailed(
				kPacket.serverframe,
				kPacket.failed_uid));

			string strText = ValtaNix.NTextManager.Instance.GetText("PvP", 481);
				
			GlobalFunc.SetSystemMessage(strText, eSYSTEM_MESSAGE_TYPE.IMPORT_MSG, 0);
		}



		/// <summary>
		/// PVP 동일 유저 정보 갱신 명령 처리
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_PVP_PANELTY_REFRESH_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Copies the server's league, rating, exploit, grade and match counts onto the user.
			// If a battle room exists, it then closes the battle main dialog and fills and opens
			// the result dialog.
			PROTOCOL.GAME.GS_PVP_PANELTY_REFRESH_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_PANELTY_REFRESH_NFY>();
					
			// 유저 API 값 셋팅
			int leaguepoint_gap = 0;
			// The gap is computed only for a non-zero league point. For example, 1200 in the
			// packet with 1150 held gives 50. A zero in the packet gives a gap of 0 and sets
			// LeaguePoint to 0.
			if(kPacket.leaguepoint != 0)
			{
				leaguepoint_gap = kPacket.leaguepoint - NrTSingleton<CUser>.Instance.LeaguePoint;
			}
			
			// LeaguePoint is overwritten only after the gap above has been taken from its old
			// value.
			NrTSingleton<CUser>.Instance.LeaguePoint = kPacket.leaguepoint;
			NrTSingleton<CUser>.Instance.GetLeaguePoint = leaguepoint_gap;
			NrTSingleton<CUser>.Instance.MatchMarkingRating = kPacket.matchmakingpoint;
			NrTSingleton<CTerritory>.Instance.SetExploit(kPacket.exploit, null, true);
			NrTSingleton<CUser>.Instance.ElevateTotalCnt = kPacket.elevatetotalcount;
			NrTSingleton<CUser>.Instance.ElevateWinCnt = kPacket.elevatewincount;
			NrTSingleton<CUser>.Instance.Grade = kPacket.grade;
			NrTSingleton<CUser>.Instance.GradeGroup = kPacket.gradegroup;
			NrTSingleton<CUser>.Instance.TotalRankBattleCnt = kPacket.totalpvpcount;

			PVP_MyInfoDlg dlgPVPMyInfo = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>( "PVP_MyInfo" );
			if( null != dlgPVPMyInfo )
			{
				dlgPVPMyInfo.UpdateResource();
			}

			// 자동 재접속 관련 초기화
			NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;
				
			// 유저의 팀을 얻는다.
			PROTOCOL.COMMON.PVP_USER_INFO userInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(NrTSingleton<CUser>.Instance.UID);
			// Without a battle room, the handler stops here after the user stats and the my-info
			// dialog are updated. The result dialog is not touched.
			if (SimBattleStage.battleRoom == null)
				return;

			// The team defaults to the room's user info, or 0 if there is none. The simulator's
			// player teamID overrides it when that player is found.
			int iMyTeam = (userInfo != null) ? userInfo.Team : 0;
				
			Simulator.BattlePlayer bp = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			if (bp != null)
				iMyTeam = bp.teamID;
				
			// 전투메인 닫기
			AttackMainPvPDlg kAttackMainPvPDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" );
			// The attack main dialog is closed only while it is visible.
			if( null != kAttackMainPvPDlg && kAttackMainPvPDlg.Visible )
			{
				kAttackMainPvPDlg.Close();
			}
			
			// WinnerTeamID is reset to 0 before the result dialog is configured.
			NrTSingleton<CPvproom>.Instance.WinnerTeamID = 0;
			
			
			// 우승팀을 모르고 결과창을 보여주기 때문에 꼭 서버 정보의 우승팀으로 결과창을 셋팅해준다.
			// BF에서 경험치 우엉 정보는 이미 셋팅 되었다. reward 정보도 셋팅하고 결과창을 보인다.

			PVP_BattleResultDlg dlgPVPBattleResult = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>( PVP_BattleResultDlg.FORM_NAME );
			if( null != dlgPVPBattleResult )
			{
				//대세처리
				int slotidx = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(NrTSingleton<CUser>.Instance.UID);
				// A slot index of -1 means the user has no slot in the room. Rewards are then
				// skipped, but the dialog still opens.
				if (slotidx != -1)
				{
					// The slot's exploit is the sum of all four sources. For example, 100 + 20 +
					// 10 + 5 gives 135, while reward_info keeps the parts separate.
					int total_exploit = kPacket.i32RewardExploit + kPacket.i32BuffExploit + kPacket.i32BoostExploit + kPacket.i32VipExploit;
					
					// 마나석, 경험치는 아레나 모드 끝난다음 넣어주는 걸로 수정
					NrTSingleton<CPvproom>.Instance.SetRewardGuildLP(slotidx, kPacket.i32Update_GuildLP);
					NrTSingleton<CPvproom>.Instance.SetRewardExploit(slotidx, total_exploit);
					PROTOCOL.COMMON.PVP_RESULT_REWARD_INFO reward_info = new PROTOCOL.COMMON.PVP_RESULT_REWARD_INFO();
					// LP and cash rewards are zeroed for this result.
					reward_info.LP = 0;
					reward_info.reward_Cash = 0;
					reward_info.reward_Exploit = kPacket.i32RewardExploit;
					reward_info.reward_GuildLeaguePoint = kPacket.i32Update_GuildLP;
					reward_info.BuffExploit = kPacket.i32BuffExploit;
					reward_info.BoostExploit = kPacket.i32BoostExploit;
					reward_info.VipExploit = kPacket.i32VipExploit;
					dlgPVPBattleResult.SetReward(0, iMyTeam, reward_info);
				}
					
				// The result dialog opens with the NORMAL type whether or not rewards were set.
				dlgPVPBattleResult.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL);
			}
		}


		/// <summary>
		/// 공지 처리
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_NOTICE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_NOTICE_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NOTICE_NFY>();

			// The notice text is converted once and reused for the on-screen display and the chat
			// entry.
			string strMessage = TKString.NEWString(kPacket.Notice);

			// output_mode 0 shows the notice as a danger system message. Any other value shows it
			// in a message box.
			if (kPacket.output_mode == 0)
			{
				GlobalFunc.SetSystemMessage(strMessage, eSYSTEM_MESSAGE_TYPE.DANGER_MSG, 0);
			}
			else
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
														ValtaNix.NTextManager.Instance.GetText("Systemlogin", "43"),
														strMessage,
                                                        null);
			}

			if (!kPacket.dontInsertChatWindow)
			{
				ChatManager.tChatInfo ChatInfo;

				ChatInfo = new ChatManager.tChatInfo();
				// The chat entry uses UserID 0, a localized sender name, the packet's timestamp
				// and the GROUP_ADMIN type. The chat list is re-rendered right after the entry is
				// added.
				ChatInfo.UserID = 0;
				ChatInfo.UserName = TKString.StringChar(ValtaNix.NTextManager.Instance.GetText("Interface", "397"));		// 현지화
				ChatInfo.szMsg = TKString.StringChar(strMessage);
				ChatInfo.iTime = kPacket.i64Time;
				ChatInfo.iType = (int)eNET_CHAT_TYPE.GROUP_ADMIN;
				ChatManager.Instance.AddChatList(ChatInfo);

				ChatManager.Instance.RenderCurrentChatList();
			}

			// The loading spinner is hidden only when the packet asks for it.
			if( kPacket.closeLoadingSpin == true )
				GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);

			string szCloseUIName = TKString.NEWString(kPacket.closeUIName);
			// An empty closeUIName closes nothing. Otherwise the form with that name is closed.
			if( szCloseUIName != String.Empty )
			{
				UIFormManager.Instance.CloseUIForm(szCloseUIName);
			}
		}


		/// <summary>
		/// UserActionFlag 뉴스 정보 처리
		/// </summary>
		/// <param name="kPacket"></param>
		public static void GS_USER_ACTION_FLAG_NFY(NkDeserializePacket kDeserializePacket)
		{
			// SetActionFlag is given the packet's bFlag here, whereas the mail list ack goes
			// through AddActionFlag.
			PROTOCOL.GAME.GS_USER_ACTION_FLAG_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USER_ACTION_FLAG_NFY>();

			// 뉴스  업데이트
			NrTSingleton<CUser>.Instance.SetActionFlag(kPacket.bFlag);
		}

		#region PvP
        ///	==========================================
        /// <summary>
        /// PvP 아레나 모드 PvP 방 시작 명령
        /// </summary>
		/// <param name="PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_ACK kPacket"> 패킷
		/// </param>
        /// <returns> none
        /// </returns>
        ///	==========================================
		public static void GS_PVP_RANKINGBATTLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_ACK>();
			// Only a zero byCancel is acted on. A cancel leaves every dialog as it is.
			if(kPacket.byCancel == 0)
			{
				// 기존에 있던 대기 창도 닫자.
				BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
				// With no MMR entry for the user's grade, the handler logs and returns before the
				// waiting dialog is opened.
				if( null == mmr_info ) 
				{
					Debug.Log("GS_PVP_RANKINGBATTLE_ACK() null == mmr_info");
					return;
				}

				// The waiting dialog is opened first, and then the ranking start dialog is closed
				// if FindUIForm returns one.
				UIFormManager.Instance.OpenUIForm<PVP_WaitingRankingBattleDlg>("PVP_WaitingRankingBattle");

				PVP_RankingStartDlgNew dlgPVPRankingStart = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>( string.Empty );
				if( null != dlgPVPRankingStart )
					dlgPVPRankingStart.Close();
								
			}
		}
		
		///	==========================================
        /// <summary>
        /// PvP 아레나 모드 PvP 시작 메세지 팝업 출력 알림
        /// </summary>
		/// <param name="PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_ADVICE_NFY kPacket"> 패킷
		/// </param>
        /// <returns> none
        /// </returns>
        ///	==========================================
		public static void GS_PVP_RANKINGBATTLE_ADVICE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_ADVICE_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_ADVICE_NFY>();

			PVP_RankingStartDlgNew dlgPVPRankingStart = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>( string.Empty );

			string quest_id = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum( (int)eQUEST_TYPE.EVENT200_ARENA );
				
			// Starts as true. Any one of the four checks below turns it false: tutorial rejection,
			// advice time, the user's advice preference, or an incomplete arena quest.
			bool bAdviceMatching = true;
			//튜토리얼 진행 중이거나, 튜토리얼을 거부한 경우
			if(NrTSingleton<LobbyTutorial>.Instance.IsRejectInviteRankBattle() ||
				false == RankingBattleAdviceManager.Instance.CheckAdviceTime(Time.realtimeSinceStartup) ||
				false == RankingBattleAdviceManager.Instance.GetWantAdvice() ||
				false == NrTSingleton<QuestManager>.Instance.IsQuestComplete(quest_id))
			{
				bAdviceMatching = false;
			}


			// 대전 추천 창을 띄운다
			if(bAdviceMatching == true)
			{
				// PVP에 대한 아레나 창이 열려있는 경우
				if( null != dlgPVPRankingStart && dlgPVPRankingStart.Visible == true )
				{
					// A visible arena dialog or an active battle room suppresses the invite. Both
					// of these returns also skip the log line at the end.
					return;
				}
				// 전투중에는 대결 추천창이 보이지 않도록 한다.
				if(SimBattleStage.battleRoom != null)
				{
					return;
				}

				UIFormManager.Instance.OpenUIForm<InviteRankingBattleDlg>("InviteRankingBattle");
			}

			NDebug.Log("GS_PVP_RANKINGBATTLE_ADVICE_NFY " + kPacket.i64TargetCount);
		}

		//pvp
		///	==========================================
        /// <summary>
        /// PVP 방입장 이후 방 정보가 온다 
        /// </summary>
		/// <param name="PROTOCOL.GAME.GS_PVP_ENTERROOM_INFO_NFY kPacket"> 패킷
		/// </param>
        /// <returns> none
        /// </returns>
        ///	==========================================
		public static void GS_PVP_ENTERROOM_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			// The room is initialized before the slot loop rebuilds it from the packet.
			PROTOCOL.GAME.GS_PVP_ENTERROOM_INFO_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_ENTERROOM_INFO_NFY>();

			NrTSingleton<CPvproom>.Instance.Initialize();

			// All five user slots are walked in index order. The slot whose UID matches ChiefUID
			// creates the room, other non-zero UIDs are added as users, and UID 0 slots are
			// skipped.
			for(int i = 0 ; i < 5 ; i++)
			{
				if(kPacket.sRoomInfo.ChiefUID == kPacket.sRoomInfo.PVPUserInfos[i].UID)
				{
					string szNickName = TKString.NEWString(kPacket.sRoomInfo.PVPUserInfos[i].NickName);
					NrTSingleton<CPvproom>.Instance.CreatePvpRoom(
						0 
						, kPacket.sRoomInfo.PVPUserInfos[i].UID 
						, szNickName 
						, kPacket.sRoomInfo.BattleType 
						, kPacket.sRoomInfo.PlayerCountType 
						, kPacket.sRoomInfo.RoomType
						, kPacket.sRoomInfo.TeamType 
						, kPacket.sRoomInfo.PvpMapKind 
						, kPacket.sRoomInfo.GroundMapKind
						, kPacket.sRoomInfo.i32MaxRoomUser);
				}
				else if(kPacket.sRoomInfo.PVPUserInfos[i].UID != 0)
				{
					NrTSingleton<CPvproom>.Instance.AddUser(kPacket.sRoomInfo.PVPUserInfos[i]);
				}
			}
		}
		#endregion
	}
}
