/*
 * Builds a small friend submenu. Its buttons are found by child name under the form's UI object,
 * and their clicks go to handler methods on the scene objects UIEventCommon and UIEventFriend.
 * SetControl must run before SetData, because SetData writes into the button fields that
 * SetControl binds.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class FriendSubMenuDlg : UIForm
{
	UIButtonEx		_buttonClose;
	UIButtonEx		_buttonMoveFriend;
	UIButtonEx 		_buttonDeleteFriend;
	UIButtonEx		_buttonPlayReplay;

	/////////////////////////////////////////////////////////////////////////////////
	// interface
	public override void BindUIControls()
	{
	}
	
	public override void BindUIEvents()
	{
	}
	
	public override void Init()
	{
	}
	
	public override void SetControl()
	{
		// The close button is looked up under the direct child named Win, while the other three
		// buttons are looked up from the form root.
		Transform parentWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(parentWin, ref _buttonClose, "CloseButton");
		BindControl(UIObject.transform, ref _buttonMoveFriend, "Button_MoveFriend");
		BindControl(UIObject.transform, ref _buttonDeleteFriend, "Button_DeleteFriend");
		BindControl(UIObject.transform, ref _buttonPlayReplay, "Button_PlayReplay");

		// GameObject.Find returns null when no active object has this name, so both event objects
		// must exist in the scene before SetControl runs.
		GameObject UIEventCommon = GameObject.Find("UIEventCommon");
		MonoBehaviour monoBehaviourUIEventCommon = UIEventCommon.GetComponent<MonoBehaviour>();
		_buttonClose.onClick.Add(new EventDelegate(monoBehaviourUIEventCommon, "OnClickClose"));
		
		GameObject UIEventFriend = GameObject.Find("UIEventFriend");
		MonoBehaviour monoBehaviourUIEventFriend = UIEventFriend.GetComponent<MonoBehaviour>();
		_buttonMoveFriend.onClick.Add(new EventDelegate(monoBehaviourUIEventFriend, "OnClickMoveFriend"));
		_buttonDeleteFriend.onClick.Add(new EventDelegate(monoBehaviourUIEventFriend, "OnClickDeleteFriend"));
		_buttonPlayReplay.onClick.Add(new EventDelegate(monoBehaviourUIEventFriend, "OnClickMoveFriend"));
	}
	
	public override void Update()
	{
	}
	
	public override void Open()
	{
		base.Open();
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	public override void Hide()
	{
		base.Hide();
	}
	
	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Attaches the same payload object to the move and delete buttons, so both carry whatever was
	/// passed in.
	/// </summary>
	public void SetData( object data )
	{
		_buttonMoveFriend.data = data;
		_buttonDeleteFriend.data = data;
	}
}
