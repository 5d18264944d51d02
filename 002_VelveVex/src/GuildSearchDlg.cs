/*
 * A dialog that takes a guild name and passes it to a callback supplied by the caller.
 * set_guild_search_delegate must be called before Search is clicked. Open clears the input each
 * time, and Search closes the dialog before calling the callback with the typed text.
 */
using UnityEngine;

public class GuildSearchDlg : UIForm 
{
	UIButton			btn_close;

	UIButton			btn_search;
	UIInput				input_guildName;

	GuildSearchDelegate m_guildSearchDelegate;

	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref input_guildName, "Input_SearchGuildName");
		BindControl(UIObject.transform, ref btn_search, "Button_Search");

		Transform winTransform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		BindControl(winTransform, ref btn_close, "CloseButton");
	}
	
	public override void BindUIEvents()
	{
		BindEvent(btn_close, OnClick_Close);
		BindEvent(btn_search, OnClick_Search);
	}

	public override void SetControl()
	{
	}

	public override void Open()
	{
		base.Open();
		input_guildName.value = string.Empty;
	}

	void OnClick_Close()
	{
		this.Close();
	}

	void OnClick_Search()
	{
		this.Close();
		m_guildSearchDelegate(input_guildName.value);
	}

	public void set_guild_search_delegate(GuildSearchDelegate _delegate)
	{
		m_guildSearchDelegate = _delegate;
	}
}
