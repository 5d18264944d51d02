/*
 * Shows a message dialog whose single button, bound from the child named "Button", just closes it.
 */
using UnityEngine;

public class NotMatch_FirstPlaceUserDlg : UIForm 
{
    public static string FORM_NAME = "NotMatch_FirstPlaceUser";
    private UIButtonEx btn_ok;

	public override void BindUIControls () 
    {
        BindControl<UIButtonEx>(UIObject.transform , ref btn_ok , "Button" , 0);
	}
	
	public override void BindUIEvents()
    {
        BindEvent(btn_ok, new EventDelegate.Callback(OnClick_Close));    
    }

    private void OnClick_Close()
    {
        Close();    
    }
}
