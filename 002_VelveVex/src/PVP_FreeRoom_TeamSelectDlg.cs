/*
 * Lets the user pick a team color for their slot in a free PvP room and sends the pick as a type
 * change request. Four child groups named "PVP_FreeRoom_TeamSelect1" to "PVP_FreeRoom_TeamSelect4"
 * each hold four color buttons, and BindUIEvents tags those buttons with data 1 to 4.
 * EnableFromUserIndex shows only the group matching the user's slot and stores that slot, so it
 * has to run before any click. Every color click sends change type 2 with the clicked button's
 * data and closes the dialog, while the background button only closes it.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using SendPacket = PROTOCOL.SendPacket;
using PACKET_ID = PROTOCOL.GAME.ID.ePACKET_ID;

public class PVP_FreeRoom_TeamSelectDlg : UIForm 
{
	/// <summary>
	/// Sets both the number of button groups and the upper bound for a valid slot index.
	/// </summary>
	const int nTeamBtnCnt = 4;

	UIGrid	Grid_TeamList;
	UIButtonEx Btn;
	/// <summary>
	/// Stays -1 until EnableFromUserIndex stores a slot; a -1 cast to byte is sent as 255.
	/// </summary>
	int UserSlotPos = -1;

	public class cTeam_Btns
	{	
		public Transform _trans;
		public UIButtonEx Btn_1Blue;
		public UIButtonEx Btn_2Black;
		public UIButtonEx Btn_3Red;
		public UIButtonEx Btn_4Purple;

		public cTeam_Btns()
		{
		}
	}
	
	cTeam_Btns[] Btn_Teams = new cTeam_Btns[4];

	public override void BindUIControls()
	{
		this.UIObject.SetActive( true );
		BindControl( this.UIObject.transform, ref Grid_TeamList, "Grid_TeamList" );
		// i starts at 1 so the child names begin at "PVP_FreeRoom_TeamSelect1", while the array
		// uses i-1.
		for( int i=1; i<=nTeamBtnCnt; ++i )
		{
			Btn_Teams[i-1] = new cTeam_Btns();
			string PVP_FreeRoom_TeamSelect_NAME = string.Format( "PVP_FreeRoom_TeamSelect{0}", i );
			Transform PVP_FreeRoom_TeamSelect = NkUtil.GetChildNoRecursive( this.UIObject.transform, PVP_FreeRoom_TeamSelect_NAME );
			// Every group starts hidden; EnableFromUserIndex later turns exactly one back on.
			PVP_FreeRoom_TeamSelect.gameObject.SetActive( false );

			if (null == PVP_FreeRoom_TeamSelect) continue;

			Btn_Teams[i-1]._trans = PVP_FreeRoom_TeamSelect;
			
			Transform Label_1Blue = NkUtil.GetChild( Btn_Teams[i-1]._trans, "Label_1Blue" );
			BindControl( Label_1Blue, ref Btn_Teams[i-1].Btn_1Blue, "Sprite_able" );
			Transform Label_2Green = NkUtil.GetChild( Btn_Teams[i-1]._trans, "Label_2Green" );
			BindControl( Label_2Green, ref Btn_Teams[i-1].Btn_2Black, "Sprite_able" );
			Transform Label_3Red = NkUtil.GetChild( Btn_Teams[i-1]._trans, "Label_3Red" );
			BindControl( Label_3Red, ref Btn_Teams[i-1].Btn_3Red, "Sprite_able" );
			Transform Label_4Purple = NkUtil.GetChild( Btn_Teams[i-1]._trans, "Label_4Purple" );
			BindControl( Label_4Purple, ref Btn_Teams[i-1].Btn_4Purple, "Sprite_able" );
		}

		BindControl( this.UIObject.transform, ref Btn, "Btn" );
	}

	public override void BindUIEvents()
	{

		for (int n = 0; n < nTeamBtnCnt; ++n)
		{
			BindEvent(Btn_Teams[n].Btn_1Blue , new EventDelegate.Callback(OnClickBlue));
			BindEvent(Btn_Teams[n].Btn_2Black, new EventDelegate.Callback(OnClickGreen));
			BindEvent(Btn_Teams[n].Btn_3Red  , new EventDelegate.Callback(OnClickRed));
			BindEvent(Btn_Teams[n].Btn_4Purple     , new EventDelegate.Callback(OnClickPurple));	
			BindEvent(Btn      , new EventDelegate.Callback(OnClickBackGround));

			// Every group gets the same 1 to 4 mapping, so the sent index depends only on the
			// color, not on which group is shown.
			Btn_Teams[n].Btn_1Blue.data  = 1;
			Btn_Teams[n].Btn_2Black.data = 2;
			Btn_Teams[n].Btn_3Red.data   = 3;
			Btn_Teams[n].Btn_4Purple.data    = 4;
		}

	}

	public override void Init()
	{

	}

	public void EnableFromUserIndex( int Index )
	{
		// An index of nTeamBtnCnt or more returns without changing visibility or the stored slot;
		// with a negative index no group matches, so all four are hidden and the negative slot is
		// stored.
		if( Index >= nTeamBtnCnt )
			return ;

		for( int i=0; i<nTeamBtnCnt; ++i )
		{
			if( i == Index )
			{
				Btn_Teams[i]._trans.gameObject.SetActive( true );
			}
			else
			{
				Btn_Teams[i]._trans.gameObject.SetActive( false );
			}
		}
		SetUserSlotPos( Index );
	}

	void SetUserSlotPos( int slotpos )
	{
		UserSlotPos = slotpos;
	}

	void SendPacket_TypeChange( int changetype, int selectindex )
	{
		PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_REQ req = new PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_REQ();
		req.i32RoomChangeType = changetype;
		req.bySlotPos = (byte)UserSlotPos;
		req.i32SelectIndex = selectindex;

		SendPacket.GetInstance().SendObject( PACKET_ID.GS_PVP_TYPE_CHANGE_REQ, req );
	}

	void OnClickBlue()
	{
		// Change type 2 pairs with the data set in BindUIEvents, so a Blue click sends 1 and a
		// Purple click sends 4.
		SendPacket_TypeChange( 2, (int)(UIButton.current as UIButtonEx).data);
		this.Close();
	}

	void OnClickGreen()
	{
		SendPacket_TypeChange( 2, (int)(UIButton.current as UIButtonEx).data );
		this.Close();
	}

	void OnClickRed()
	{
		SendPacket_TypeChange( 2, (int)(UIButton.current as UIButtonEx).data );
		this.Close();
	}

	void OnClickPurple()
	{
		SendPacket_TypeChange( 2, (int)(UIButton.current as UIButtonEx).data );
		this.Close();
	}

	void OnClickBackGround( )
	{
		// Closes without sending anything.
		this.Close();
	}
}
