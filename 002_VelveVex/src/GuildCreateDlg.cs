/*
 * Form for creating a guild: shows the creation cost on the make button, checks the typed name,
 * and sends a guild-create request packet.
 */
using UnityEngine;
using PROTOCOL.GAME;

public class GuildCreateDlg : UIForm
{
	#region BIND_METHODS
	private UIInput input_guildName;
	private UIButton btn_make;
	private UIButton btn_close;
	private UILabel		m_LabelClose;

	public override void BindUIControls()
	{
		Transform winBT = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		BindControl<UIButton>(winBT, ref btn_close, "CloseButton");
		BindControl<UIButton>(UIObject.transform, ref btn_make, "Button_Make");
		BindControl<UILabel>(btn_make.transform, ref m_LabelClose, "Label");

		BindControl<UIInput>(UIObject.transform, ref input_guildName, "Input_GuildName");

		// 라벨을 셋팅
		string txt = ValtaNix.NTextManager.Instance.GetText("interface", "2785");
		string out_txt = "";

		BaseTable.NrSiegeConstant sc = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("GUILD_CREATE_COST");

		if (sc != null)
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref out_txt, txt, "param", sc.PARAM[0]);
		}

		m_LabelClose.text = out_txt;

	}

	public override void BindUIEvents()
	{
		BindEvent(btn_close, OnClick_Close);
		BindEvent(btn_make, OnClick_Guild);
	}

	#endregion //BIND_METHODS

	void OnClick_Close()
	{
		Close();
	}

	/// <summary>
	/// Checks run in order, each showing its own notify text and stopping: an empty name, more than
	/// 10 characters (string.Length counts UTF-16 units), then special characters. Only a name
	/// passing all three is sent; the form stays open and handles no reply here.
	/// </summary>
	void OnClick_Guild()
	{
		string guildName = input_guildName.value;

		if (guildName.Length == 0)
		{
			string msgText = ValtaNix.NTextManager.Instance.GetText("Notify", "176");
			GlobalFunc.SetSystemMessage(msgText);
			return;
		}

		if (guildName.Length > 10)
		{
			string msgText = ValtaNix.NTextManager.Instance.GetText("Notify", "177");
			GlobalFunc.SetSystemMessage(msgText);
			return;
		}

		if (GlobalFunc.IsFilterSpecialCharacters(guildName.ToString()))
		{
			string msgText = ValtaNix.NTextManager.Instance.GetText("Notify", "178");
			GlobalFunc.SetSystemMessage(msgText);
			return;
		}

		PROTOCOL.GAME.GS_NEWGUILD_CREATE_REQ pakcet = new PROTOCOL.GAME.GS_NEWGUILD_CREATE_REQ();

		TKString.StringChar(guildName, ref pakcet.strGuildName);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_CREATE_REQ, pakcet);

	}
}
