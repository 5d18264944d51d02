/*
 * A dialog for choosing which general to use in PvP, with behavior set by the type passed to
 * Set_DlgType. GeneralCtrl binds six slot widgets under "General" and fills them from the user's
 * general table slots 1 to 6. It keeps the globally stored selected kind toggled on, or falls back
 * to the first filled slot. Open calls Update_UI, which refills the slots and, for ranking
 * battles, pushes the stored kind to the ranking start dialog. A slot click routes by type: free
 * battle sends a type change request and closes, ranking stores the kind and stays open, guild
 * battle sends a join request and closes.
 */
using UnityEngine;
using Protocol = PROTOCOL;

using PROTOCOL.GAME.ID;
using PACKET_ID = PROTOCOL.GAME.ID.ePACKET_ID;

public class PVP_GeneralChange : UIForm
{
	/// <summary>
	/// With E_NONE, Update_UI only refills the slots and a click reads the button but takes no
	/// branch.
	/// </summary>
	public enum E_DlgType
	{
		E_NONE = 0,
		E_RANKING_BATTLE,
		E_FREE_BATTLE,
		E_GUILD_BATTLE,
	}

	public class GeneralCtrl
	{
		public GameObject ObjGeneralChange;
		
		/// <summary>
		/// One slot widget: the kind and level it shows, plus the button, toggle, level label and
		/// portrait under it.
		/// </summary>
		public class GeneralGrid
		{
			public int kind;
			public int level;
			
			public UIButtonEx BtnSelectGeneral;
			public UIToggle TogSelectGeneral;
			public UILabel LbLevel;
			public UISprite SprPot;
			
			public GeneralGrid( Transform targetObj )
			{
				UIForm.BindControl(targetObj.transform, ref SprPot,	"Sprite_pot");
				UIForm.BindControl(targetObj.transform, ref LbLevel, "Label_Lv");
				// The button and the toggle are both taken from the same "pvp_seletedGeneral"
				// child.
				UIForm.BindControl(targetObj.transform, ref BtnSelectGeneral, "pvp_seletedGeneral");
				UIForm.BindControl(targetObj.transform, ref TogSelectGeneral, "pvp_seletedGeneral");
			}
			
			public void SetEvent( EventDelegate.Callback eventFunc )
			{
				UIForm.BindEvent(BtnSelectGeneral, eventFunc);
			}
			
			public void SetData(int _kind, int _level)
			{
				kind = _kind;
				level = _level;
				
				// A kind of zero or less, such as the -1 used for empty slots, hides the slot;
				// kind and level are stored before this check either way.
				if(kind <= 0)
				{
					SetActive(false);
					return ;
				}
				
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, BaseTable.NrUnitInfoType.JustKind);
				// An unknown kind logs and hides the slot, but the kind stored above is kept.
				if( unitInfo == null )
				{
					NDebug.LogError("[PvP_FreeRoom] SetData Error - unitinfo : " + _kind + " is null" );
					SetActive(false);
					return ;
				}
				
				// The button data carries the kind so the click handler can read it back.
				this.BtnSelectGeneral.data = kind;
				this.LbLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(level);
				// The portrait sprite name is built from the unit code, so a code C gives
				// "Pot_C_attackMain".
				this.SprPot.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code);
				
				SetActive(true);
			}
			
			/// <summary>
			/// Marks this slot as the selected one; it is reached either for the stored kind or for
			/// the fallback first slot.
			/// </summary>
			public void SetStartUnit()
			{
				this.TogSelectGeneral.optionCanBeNone = true;
				this.TogSelectGeneral.value = true;
				this.TogSelectGeneral.optionCanBeNone = false;
			}
			
			public void SetActive(bool active)
			{
				// Only the button component is toggled, not its object, while the portrait and
				// level objects are shown or hidden.
				this.BtnSelectGeneral.enabled = active;
				this.SprPot.gameObject.SetActive(active);
				this.LbLevel.gameObject.SetActive(active);
			}
			
		}	// end GeneralGrid
		
		public UIButtonEx BtnChangeGeneraTable;
		public GameObject	ObjBlackBg;		// 장군변경창을 보이는 장소에 따라 2가지가 나뉘어짐

		public GeneralGrid[] generalChangeGrid;
		
		public GeneralCtrl( GameObject uiObject )
		{
			Transform generalChange_Transform = uiObject.transform;
			// The background is found by the name "Win" anywhere under the root, while the slots
			// sit under the direct child "General".
			ObjBlackBg = NkUtil.GetChild(generalChange_Transform, "Win").gameObject;

			Transform generalChangeWinTrans = NkUtil.GetChildNoRecursive(generalChange_Transform, "General");
			BindControl(generalChangeWinTrans, ref BtnChangeGeneraTable, "Btn_Change");
			
			// Six slots, where slot i binds the child "Slot{i+1}", so index 0 uses "Slot1".
			this.generalChangeGrid = new GeneralCtrl.GeneralGrid[6];
			for (int i = 0; i < this.generalChangeGrid.Length; ++i)
			{
				string genKey = string.Format("Slot{0}", i + 1);
				Transform targetObj = NkUtil.GetChild(generalChangeWinTrans, genKey);
				this.generalChangeGrid[i] = new GeneralCtrl.GeneralGrid( targetObj );
			}
		}
		
		
		public void Initialize()
		{
			InitGeneralChangeGridData();
		}
		
		public void Release()
		{
			
		}
		
		public void InitGeneralChangeGridEvent( EventDelegate.Callback eventFunc )
		{
			for (int i = 0; i < this.generalChangeGrid.Length; ++i)
			{
				generalChangeGrid[i].SetEvent(eventFunc);
			}
		}
		
		// 전체장군 중 동록되어 있는 장군 슬롯 채움
		public void InitGeneralChangeGridData()
		{
			// 변경을 원하는 장군의 Kind
			int kind = 0;
			bool isRegistSelectedGeneral = false;	//선택된 무장이 등록돼 있나
			
			// The kind remembered globally from an earlier choice; 0 or less means none.
			int selectedGeneralKind = GlobalFunc.Get_PVP_SelectGeneralKind();
			
			// UserGeneralTableSlot is read from index 1, so grid 0 shows table slot 1 and grid 5
			// shows table slot 6.
			for (int i = 0; i < generalChangeGrid.Length; ++i)
			{
				// 무장이 배치되어 있지 않으면 -1
				kind = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i+1];
				if( kind <= 0 || NrTSingleton<CTerritory>.Instance.IsExistUnit( kind ) == false )
				{
					generalChangeGrid[i].SetData( -1, -1 );
				}
				else
				{
					// 무장이면
					int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
	
					generalChangeGrid[i].SetData(kind, level);
					
					// If the stored kind sits in grid 2, grid 2's toggle is set and the fallback
					// below is skipped.
					if( selectedGeneralKind > 0 && kind == selectedGeneralKind )
					{
						generalChangeGrid[i].SetStartUnit();
						
						isRegistSelectedGeneral = true;
					}
				}
			}	// for end.
			
			// 배치되어 있는 장군 중 선택된 장군이 없으면 배치되어 있는 첫번째 장군을 선택되도록 함
			if( isRegistSelectedGeneral == false )
			{
				// The fallback picks the first filled grid, writes its kind back as the global
				// selection and toggles it; if every slot is empty, nothing is selected and the
				// stored kind is left as it was.
				for (int i = 0; i < generalChangeGrid.Length; ++i)
				{
					kind = generalChangeGrid[i].kind;
					if( kind <= 0 || NrTSingleton<CTerritory>.Instance.IsExistUnit( kind ) == false )
						continue;

					GlobalFunc.Set_PVP_SelectGeneralKind(kind);
					generalChangeGrid[i].SetStartUnit();
					break;
				}
			}	// if end.
		}
	}

	public PVP_GeneralChange()
	{
	}
	public static string UI_NAME = "pvp_GeneralChange";

	//	UI components
	GeneralCtrl generalCtrl;

	UIButtonEx Btn_Close;

	public CallBackClose callBackCloseEvent;

	/// <summary>
	/// Stays E_NONE until Set_DlgType is called, which should come before Open since Update_UI and
	/// clicks branch on it.
	/// </summary>
	E_DlgType e_DlgType		= E_DlgType.E_NONE;
	/// <summary>
	/// Stays -1 until SetUserSlot; a -1 cast to byte would be sent as 255.
	/// </summary>
	int userSlotNum			= -1;	// only used Free Room
	
	const int m_nlimit_Free_Count		= 3;
	const int m_nlimit_Rank_Count		= 6;

	public override void OpenInitialize ()
	{
		
	}

	public override void BindUIControls()
	{
		generalCtrl = new GeneralCtrl(this.UIObject);

		Transform UI_BGCap = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		BindControl(UI_BGCap, ref this.Btn_Close, "Sprite_blackbg");
	}

	public override void BindUIEvents ()
	{
		// Tapping the black background closes the dialog through the base Close.
		BindEvent( Btn_Close, base.Close );
		BindEvent(generalCtrl.BtnChangeGeneraTable, OnClickGeneralTableChange);
		generalCtrl.InitGeneralChangeGridEvent(OnClickChangeGeneralSelect);
	}

	public override void Init()
	{
		// Init fills the slots once, and Open refills them through Update_UI, so each opening
		// reflects the user's current table.
		generalCtrl.Initialize();
	}
	
	public override void Open ()
	{
		base.Open();
		// 여기서 타입에 따라 UI update
		Update_UI();
	}

	public void Update_UI()
	{
		// 전체 장군 테이블에서 슬롯에 배치되어 있는 무장들만 채움
		InitGeneralChangeGridData();
		
		if(e_DlgType == E_DlgType.E_FREE_BATTLE)
		{
			generalCtrl.ObjBlackBg.SetActive(true);
		}
		else if(e_DlgType == E_DlgType.E_RANKING_BATTLE)
		{
			generalCtrl.ObjBlackBg.SetActive(false);
			
			// 서버에 등록된 유저정보에서 선택된 무장을 표시하고 Open.
			int kind = GlobalFunc.Get_PVP_SelectGeneralKind();
			// Re-applying the stored kind also refreshes the ranking start dialog if it is open.
			GeneralSelect_RankingBattle( kind );
		}
		else if(e_DlgType == E_DlgType.E_GUILD_BATTLE)
		{
			generalCtrl.ObjBlackBg.SetActive(false);
		}
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	public override void CloseProcess()
	{
		// The callback runs once and is then cleared, so a later close calls it only if it is set
		// again.
		if( callBackCloseEvent != null )
		{
			callBackCloseEvent();
			callBackCloseEvent = null;
		}
	}

	// 장군 테이블 열기
	public void OnClickGeneralTableChange()
	{
		UIFormManager.Instance.OpenUIForm<GeneralListDlg>(string.Empty, TsLoadRequest.LoadType.None,"UI Root (2D)");
	}
	
	// 장군 선택 저장
	public void OnClickChangeGeneralSelect()
	{
		GameObject obj = UIButton.current.gameObject;
		
		UIButtonEx targetButton = obj.GetComponent<UIButtonEx>();
		// Data is only set for filled slots, so a slot that never held a general returns here
		// before the cast.
		if(targetButton.data == null)
			return;
		
		int selectKind = (int)targetButton.data;
		if( e_DlgType == E_DlgType.E_FREE_BATTLE )		// 정규전 : 선택된 장군 패킷 Send
		{
			GeneralSelect_FreeBattle( selectKind );
		}else if( e_DlgType == E_DlgType.E_RANKING_BATTLE )	// 서버에서 받은 유저정보에 포함되어 내려옴
		{
			GeneralSelect_RankingBattle( selectKind );
		}else if( e_DlgType == E_DlgType.E_GUILD_BATTLE )		// 길드전 : 선택된 장군 패킷 Send
		{
			GeneralSelect_GuildBattle( selectKind );
		}
	}

	// 초기에 장군정보 테이블에 있는 장군 목록들을 load해서 gird에 넣기.
	public void InitGeneralChangeGridData()
	{
		generalCtrl.InitGeneralChangeGridData();
	}
	
	public void Set_DlgType( E_DlgType a_eType )
	{
		this.e_DlgType = a_eType;
	}
	
	public void SetUserSlot(int slot)
	{
		this.userSlotNum = slot;
	}
	
	// 장군 전체 수 : 장군 목록의 UI Count.
	public int Get_All_GeneralCount()
	{
		return NrTSingleton<CUser>.Instance.GetUserGeneralTableCount();
	}
	
	// 정규전 장군 선택
	public void GeneralSelect_FreeBattle( int selectKind )
	{
		// 요청 packet send
		Send_FreeBattle_GeneralSelect( selectKind, this.userSlotNum );

		// Dlg Close
		this.Close();
	}
	
	// 랭킹전 장군 선택
	public void GeneralSelect_RankingBattle( int selectKind )
	{
		// kind 저장
		GlobalFunc.Set_PVP_SelectGeneralKind(selectKind);
			
		// 열려있는 RankingStart Dlg에 선택된 무장 표시
		PVP_RankingStartDlgNew findUIForm = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>(string.Empty);
		// Only a visible ranking dialog is updated; the kind is stored globally either way.
		if(findUIForm != null && findUIForm.Visible)
		{
			findUIForm.Set_GeneralKind( selectKind );
		}
		
		// 랭킹전일 때는 창을 닫지 않는다.
	}
	
	// 길드전 장군 선택
	public void GeneralSelect_GuildBattle( int selectKind )
	{
		// 요청 packet send
		Send_GuildBattle_GeneralSelect( selectKind );
		
		// Dlg Close
		this.Close();
	}
	
	
	// 장군선택
	void Send_FreeBattle_GeneralSelect( int selectKind, int slot )
	{
		// The global kind is stored before sending, so it changes whether or not the server
		// accepts the request.
		GlobalFunc.Set_PVP_SelectGeneralKind(selectKind);

		// 요청 packet send
		PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_REQ req = new PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_REQ();
		req.i32RoomChangeType = 1;		// 장군 + 진형 변경
		// userSlotNum comes from SetUserSlot and must be set for free battles.
		req.bySlotPos = (byte)slot;
		req.i32SelectIndex = selectKind;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PACKET_ID.GS_PVP_TYPE_CHANGE_REQ, req);
	}

	void Send_GuildBattle_GeneralSelect( int selectKind )
	{
		long guildId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// Without a guild (an id of 0 or less), a system message is shown and neither the kind nor
		// a request is sent.
		if(guildId <= 0)
		{
			GlobalFunc.SetSystemMessageTextKey("system", 484);
			return ;
		}	

		GlobalFunc.Set_PVP_SelectGeneralKind(selectKind);

		// 요청 packet send
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_USERJOIN_REQ peReq = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_USERJOIN_REQ();
		peReq.byCancel = 0;
		peReq.i64GuildID = guildId;
		peReq.i64UID     = NrTSingleton<CUser>.Instance.UID;
		peReq.i32SelectGeneral = selectKind;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_REQ, peReq);
	}
}
