/*
 * Makes a rune icon follow the pointer. While visible, each Update turns the lobby camera
 * controller's input point into a world position through the NGUI camera for this layer and moves
 * the Sprite_port node there. It passes the same position to the selected-general and PVP
 * unit-select dialogs when they are visible. Init must run before Update, since it finds that
 * camera.
 */
using UnityEngine;

using ValtaNix;

public class RuneDrag : UIForm
{
	public static string UI_NAME = "RunesDrag";

	Transform		Trans_Root;

	UISprite		Sprite_Rune;
	UISprite		Sprite_Rune_ATB;
	UILabel			Label_Roma_Grade;
	LobbyCameraController	CameraController;
	Camera			NGuiCam;
	/// <summary>
	/// Last computed world position; it outlives Close and is what Close passes on.
	/// </summary>
	Vector3			DragPos;

	public override void BindUIControls()
	{
		// Trans_Root and Sprite_Rune bind the same Sprite_port node, so Set_Position moves the
		// rune sprite itself.
		Trans_Root = NkUtil.GetChildNoRecursive( UIObject.transform, "Sprite_port" );
		BindControl<UISprite>( UIObject.transform, ref Sprite_Rune, "Sprite_port" );
		BindControl<UISprite>( UIObject.transform, ref Sprite_Rune_ATB, "Sprite_ATB" );
		BindControl<UILabel>( UIObject.transform, ref Label_Roma_Grade, "Label_Text" );
		CameraController = GlobalFunc.Get_LobbyCameraController();
		if(CameraController == null) NDebug.LogError("CameraController is null");
	}

	public override void Init()
	{
		base.Init();

		NGuiCam = NGUITools.FindCameraForLayer( gameObject.layer );
	}

	public override void Close()
	{
		base.Close();

		// Sent once more after hiding, so the dialogs get the last position computed while the
		// icon was visible.
		SetDragPos_GeneralInfo();
		SetDragPos_UnitInfo();
	}

	public void SetDragPos_GeneralInfo()
	{
		SelectedGeneralInfoDlg dlg = UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>( SelectedGeneralInfoDlg.UI_NAME);
		
		if(dlg != null && dlg.Visible)
		{
			dlg.Set_DragPos(DragPos);
		}
	}

	public void SetDragPos_UnitInfo()
	{
		PVP_MyUnitSelectDlg dlg = UIFormManager.Instance.FindUIForm<PVP_MyUnitSelectDlg>(PVP_MyUnitSelectDlg.UI_NAME);
		
		if(dlg != null && dlg.Visible)
		{
			dlg.Set_DragPos(DragPos);
		}
	}


	public override void Update()
	{
		if( !Visible )
			return;
		
		Vector3 pos = CameraController.GetInputPoint();
		// The input point is treated as screen coordinates and mapped into the NGUI camera's world
		// space, the space Set_Position writes in.
		DragPos= NGuiCam.ScreenToWorldPoint( pos );

		Set_Position( DragPos );
		SetDragPos_GeneralInfo();
		SetDragPos_UnitInfo();
	}
		
	public void Set_SpriteName( string a_strSprite_Name, string strSprite_ATB_Name, string strLabel_Roma_grade )
	{		
		Sprite_Rune.spriteName = a_strSprite_Name;		
		Sprite_Rune_ATB.spriteName = strSprite_ATB_Name;
		Label_Roma_Grade.text = strLabel_Roma_grade;
	}
		
	public void Set_Position( Vector3 Pos )
	{
		Trans_Root.transform.position = Pos;
	}

	public void Set_LocalPosition( Vector3 Pos )
	{
		Trans_Root.transform.localPosition = Pos;
	}
}
