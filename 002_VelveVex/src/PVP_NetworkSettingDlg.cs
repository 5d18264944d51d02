/*
 * Lets players see the PvP room's latency setting, and lets only the room chief change it. Open
 * compares the room's chief UID with the current user's UID to pick the view, loads the current
 * type from the ping manager into m_eLatencyType and checks the matching toggle. The latency
 * buttons only overwrite m_eLatencyType. Only Yes closes the dialog and sends the choice to the
 * server. The close button sends nothing, and the next Open reloads the type from the ping
 * manager.
 */
using UnityEngine;
using PROTOCOL.GAME;

public class PVP_NetworkSettingDlg : UIForm
{
	/// <summary>
	/// The packet carries these numeric values: E_LOW is 1, E_MIDDLE 2 and E_HIGH 3. E_NONE (0)
	/// checks no toggle.
	/// </summary>
	public enum E_LATENCY_DLGTYPE
	{
		E_NONE	= 0,
		E_LOW,
		E_MIDDLE,
		E_HIGH,
	}

	private UIButton Btn_Close;
	private UIButton Btn_Yes;
	
	private UIButton Btn_LowLatency;
	private UIButton Btn_MiddleLatency;
	private UIButton Btn_HighLatency;
	
	private UIToggle Toggle_LowLatency;
	private UIToggle Toggle_MiddleLatency;
	private UIToggle Toggle_HighLatency;

	private Transform Trans_OtherMemger;

	/// <summary>
	/// Holds the selection between Open and Yes. Each Open overwrites it, so the E_LOW default
	/// matters only before the first Open.
	/// </summary>
	private E_LATENCY_DLGTYPE m_eLatencyType = E_LATENCY_DLGTYPE.E_LOW;

	//---------------------------------------------------------------------------------------------------
	public override void BindUIControls()
	{
		BindControl( UIObject.transform, ref Btn_Yes, "Button_Yes" );
		BindControl( UIObject.transform, ref Btn_Close, "CloseButton" );
		// Each latency checkbox object is bound twice: as a button for clicks and as a toggle for
		// the checked mark. The middle option uses the object named Checkbox_Highlatency, and the
		// high option uses Checkbox_Extrahighlatency.
		BindControl( UIObject.transform, ref Btn_LowLatency, "Checkbox_Lowlatency" );
		BindControl( UIObject.transform, ref Btn_MiddleLatency, "Checkbox_Highlatency" );
		BindControl( UIObject.transform, ref Btn_HighLatency, "Checkbox_Extrahighlatency" );
		BindControl( UIObject.transform, ref Toggle_LowLatency, "Checkbox_Lowlatency");
		BindControl( UIObject.transform, ref Toggle_MiddleLatency, "Checkbox_Highlatency");
		BindControl( UIObject.transform, ref Toggle_HighLatency, "Checkbox_Extrahighlatency" );
		Trans_OtherMemger = NkUtil.GetChildNoRecursive( this.UIObject.transform, "OtherMember" );
	}

	//---------------------------------------------------------------------------------------------------
	public override void BindUIEvents()
	{
		BindEvent( Btn_Close, Close);
		BindEvent( Btn_Yes, OnClickYes);
		BindEvent( Btn_LowLatency, OnClick_Low);
		BindEvent( Btn_MiddleLatency, OnClick_Middle);
		BindEvent( Btn_HighLatency, OnClick_High);
	}

	//---------------------------------------------------------------------------------------------------
	public override void Open()
	{
		base.Open();

		// Only the chief sees Yes and enabled options. Other members get the OtherMember panel
		// instead.
		bool show = NrTSingleton<CPvproom>.Instance.ChiefUid == NrTSingleton<CUser>.Instance.UID ? true : false;
		Show_UI( show );		
		// The ping manager's value is cast straight to the enum, so both must use the same
		// numbering.
		SetLatencyType( (E_LATENCY_DLGTYPE)NrTSingleton<PVP_PingManager>.Instance.Get_LatencyType()  );
		Update_ToggleType();
	}

	//---------------------------------------------------------------------------------------------------
	public void Show_UI( bool IsChief )
	{
		Btn_Yes.gameObject.SetActive( IsChief );
		Trans_OtherMemger.gameObject.SetActive( !IsChief );
		
		Btn_LowLatency.isEnabled = IsChief;
		Btn_MiddleLatency.isEnabled = IsChief;
		Btn_HighLatency.isEnabled = IsChief;
	}

	//---------------------------------------------------------------------------------------------------
	public void Update_ToggleType()
	{
		switch( m_eLatencyType )
		{
		case E_LATENCY_DLGTYPE.E_LOW: 
			// Only the matching toggle is set true. The other toggles are not cleared here.
			Toggle_LowLatency.value = true;	
			break;
		case E_LATENCY_DLGTYPE.E_MIDDLE: 
			Toggle_MiddleLatency.value = true;	
			break;
		case E_LATENCY_DLGTYPE.E_HIGH: 
			Toggle_HighLatency.value = true;	
			break;
		}
	}

	//---------------------------------------------------------------------------------------------------
	public void OnClickYes()
	{
		// Closes first, then sends the type that was picked while the dialog was open.
		Close();
		Send_GS_PVP_SYNCFRAME_CHANGE_REQ();
	}

	//---------------------------------------------------------------------------------------------------
	void Send_GS_PVP_SYNCFRAME_CHANGE_REQ()
	{
		GS_PVP_SYNCFRAME_CHANGE_REQ kPacket = new GS_PVP_SYNCFRAME_CHANGE_REQ();
		// For example, picking the middle option sends byType 2.
		kPacket.byType = (byte)m_eLatencyType;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_SYNCFRAME_CHANGE_REQ, kPacket );
	}

	//---------------------------------------------------------------------------------------------------
	public void OnClick_Low()
	{
		// Option clicks only record the choice. Nothing is sent until Yes.
		SetLatencyType( E_LATENCY_DLGTYPE.E_LOW );
	}

	//---------------------------------------------------------------------------------------------------
	public void OnClick_Middle()
	{	
		SetLatencyType( E_LATENCY_DLGTYPE.E_MIDDLE );
	}

	//---------------------------------------------------------------------------------------------------
	public void OnClick_High()
	{		
		SetLatencyType( E_LATENCY_DLGTYPE.E_HIGH );
	}

	//---------------------------------------------------------------------------------------------------
	public void SetLatencyType( E_LATENCY_DLGTYPE a_eType )	{ m_eLatencyType = a_eType;	}	
	//---------------------------------------------------------------------------------------------------

	
}
