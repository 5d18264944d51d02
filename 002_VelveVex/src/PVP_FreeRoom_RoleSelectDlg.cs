/*
 * Shows up to four role choices for a free PvP room, as many as the room's user count allows, and
 * sends a slot change request for the one clicked. BindUIControls finds each label under "Grid"
 * and the button inside that label, and BindUIEvents points all four buttons at one click handler.
 * Set_Info must run before any click, since it stores the caller's slot and writes each button's
 * index into its data. A click closes the dialog and then sends change type 9 from the stored slot
 * to the clicked index.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL.GAME.ID;
using SendPacket = PROTOCOL.SendPacket;
using PACKET_ID = PROTOCOL.GAME.ID.ePACKET_ID;
using BaseTable;

public class PVP_FreeRoom_RoleSelectDlg : UIForm 
{
	/// <summary>
	/// Holds four parallel arrays where index n pairs a label with the button found under that
	/// label; the constructor sets every entry to null until binding fills them.
	/// </summary>
	public class Role_Btn_UI
	{	
		public Transform Trans_Root;
		public UIButtonEx[] Btn_Value = new UIButtonEx[4];
		public UILabel[] Label_Value = new UILabel[4];
		
		public Role_Btn_UI()
		{
			for(int i = 0; i < 4; ++i)
			{
				Btn_Value[i] = null;
				Label_Value[i] = null;
			}
		}
	}
	Role_Btn_UI m_Role_Btn_UI;
	
	/// <summary>
	/// Stays -1 until Set_Info runs, and it is cast to byte when sent, so Set_Info must come first.
	/// </summary>
	int UserSlotPos = -1;
	
	public override void BindUIControls()
	{
		this.m_Role_Btn_UI = new Role_Btn_UI();
		this.m_Role_Btn_UI.Trans_Root = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Grid" );
		
		BindControl(this.m_Role_Btn_UI.Trans_Root, ref this.m_Role_Btn_UI.Label_Value[0], "Label_1Blue");
		// The button is looked up under the label bound just before, so that label binding must
		// succeed first.
		BindControl(this.m_Role_Btn_UI.Label_Value[0].transform, ref this.m_Role_Btn_UI.Btn_Value[0], "Sprite_able");
		
		BindControl(this.m_Role_Btn_UI.Trans_Root, ref this.m_Role_Btn_UI.Label_Value[1], "Label_2Green");
		BindControl(this.m_Role_Btn_UI.Label_Value[1].transform, ref this.m_Role_Btn_UI.Btn_Value[1], "Sprite_able");
		
		BindControl(this.m_Role_Btn_UI.Trans_Root, ref this.m_Role_Btn_UI.Label_Value[2], "Label_3Red");
		BindControl(this.m_Role_Btn_UI.Label_Value[2].transform, ref this.m_Role_Btn_UI.Btn_Value[2], "Sprite_able");
		
		BindControl(this.m_Role_Btn_UI.Trans_Root, ref this.m_Role_Btn_UI.Label_Value[3], "Label_4Purple");
		BindControl(this.m_Role_Btn_UI.Label_Value[3].transform, ref this.m_Role_Btn_UI.Btn_Value[3], "Sprite_able");
	}

	public override void BindUIEvents()
	{
		for (int n = 0; n < 4; ++n)
		{
			BindEvent(m_Role_Btn_UI.Btn_Value[n], new EventDelegate.Callback(OnClickSelect));
		}
	}

	public void Set_Info( int a_nUserSlotPos, int a_nMaxRoomUserCnt )
	{
		// 자신의 슬롯 번호만 저장한다.
		UserSlotPos = a_nUserSlotPos;
		
		// With a_nMaxRoomUserCnt of 2, indices 0 and 1 are shown and 2 and 3 are hidden; a count
		// of 4 or more shows all four.
		for (int n = 0; n < 4; ++n)
		{
			// 시츄에이션별 슬롯개수만큼 표시한다.
			if ( n >= a_nMaxRoomUserCnt )
			{			
				this.m_Role_Btn_UI.Label_Value[n].gameObject.SetActive( false );
				continue;
			}
			else
			{
				this.m_Role_Btn_UI.Label_Value[n].gameObject.SetActive( true );
			}
			
			// The table row is fetched by the button index n itself; a missing row logs an error
			// and leaves that label's text and button data untouched.
			NrTableUsemapPlayerSetting res = NrTSingleton<TableUsemapPlayerSetting>.Instance.Get(n);
			if(res == null) 
			{
				NDebug.LogError("에러에러");
				continue;
			}
	
			this.m_Role_Btn_UI.Label_Value[n].text = NTextManager.Instance.GetText( "usemap", res.cpuName, string.Empty );
			// Storing n as data is what lets the one shared click handler tell which button was
			// pressed.
			this.m_Role_Btn_UI.Btn_Value[n].data = n;
		}
	}
	
	public void OnClickSelect()
	{
		this.Close();	// 일단 닫는다.
		
		// Reads the pressed button through UIButton.current and unboxes its data as int, which
		// relies on Set_Info having set it.
		SendPacket_TypeChange( 9, (int)(UIButton.current as UIButtonEx).data );
	}

	void SendPacket_TypeChange( int changetype, int TargetPos )
	{
		PROTOCOL.GAME.GS_PVP_FREEROOM_SLOT_CHANGE_REQ req = new PROTOCOL.GAME.GS_PVP_FREEROOM_SLOT_CHANGE_REQ();
		req.i32RoomChangeType = changetype;
		req.bySlotPos = (byte)UserSlotPos;
		req.byTargetSlotPos = (byte)TargetPos;

		SendPacket.GetInstance().SendObject( PACKET_ID.GS_PVP_FREEROOM_SLOT_CHANGE_REQ, req );
	}
}
