/*
 * A dialog for sending a guild-wide push message, with a daily limit. While visible, Update
 * refreshes the remaining-count label every frame, and Open clears the input and refreshes it
 * once. Sending checks for empty text and remaining quota and runs the text through the chat
 * filter. It then sends the push request and also posts the same text to guild chat.
 */
using UnityEngine;

public class GuildSendPushDlg : UIForm 
{
	UIButton			btn_send_push;
	UIButton			btn_close;
	
	CustomUIInput		input_message;

	UILabel				lb_remainedPushCount;

	public override void BindUIControls()
	{
		Transform winTransform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		BindControl(winTransform, ref btn_close, "CloseButton");

		BindControl(UIObject.transform, ref btn_send_push, "Guild_SendPush_Button_Yes");
		BindControl(UIObject.transform, ref input_message, "Input_Message");
		BindControl(UIObject.transform, ref lb_remainedPushCount, "Label_Count");
	}
	
	public override void BindUIEvents()
	{
		BindEvent(btn_close, OnClick_Close);
		BindEvent(btn_send_push, OnClick_SendPush);
	}

	void OnClick_Close()
	{
		this.Close();
	}

	void UpdateUI()
	{
		long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// With no guild (an ID of 0 or less), the count label is left as it was.
		if (guildID <= 0)
		{
			return;
		}

		string strFormat = ValtaNix.NTextManager.Instance.GetText("Interface", 1962);
		string strCount = string.Empty;
		// The remaining count is placed into the "param" slot of the label's text template.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strCount, strFormat, "param", GetRemainedPushCount());
		lb_remainedPushCount.text = strCount;
	}

	public override void Update()
	{
		if (this.Visible == false)
		{
			return;
		}

		UpdateUI();
	}

	public override void Open()
	{
		base.Open();
		input_message.value = string.Empty;
		UpdateUI();
	}
	
	void OnClick_SendPush()
	{
		if (input_message.value.Length <= 0)
		{
			string message = ValtaNix.NTextManager.Instance.GetText("Notify", "227");
			GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ALIGN_1, 0);
			return;
		}

		int remainedPushCount = GetRemainedPushCount();
		if (remainedPushCount <= 0)
		{
			string message = ValtaNix.NTextManager.Instance.GetText("Interface", "1963");
			GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ALIGN_1, 0);
			return;
		}

		string filteredMessage = input_message.value;
		// The field is overwritten with the filtered text, so the text on screen matches what gets
		// sent.
		input_message.value = ChatManager.Instance.FilteringCheck(filteredMessage);
		// A message with a blocked word comes back empty and is not sent.
		if (input_message.value.Length <= 0)
			return;

		PROTOCOL.GAME.GS_NEWGUILD_SEND_PUSH_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_SEND_PUSH_REQ();
		TKString.StringChar(input_message.value, ref req.szPushText);
		req.useCash = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_SEND_PUSH_REQ, req);
		
		ChatManager.Instance.SendChatMassage(input_message.value, ChatManager.eChatType.CT_GUILD);
	}

	int GetRemainedPushCount()
	{
		// The quota window starts at today's 06:00 reset. Before 06:00 the previous day's reset is
		// used: at 05:30 the window began at 06:00 yesterday, one day being 86,400 units here.
		long todayRecvTick = PublicMethod.mktime_server(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day,
			6, 0, 0);		//	06:00:00 Reset Time
		if (PublicMethod.GetServerCurTime() < todayRecvTick)
		{
			todayRecvTick -= (1 * 24 * 60 * 60);
		}

		long pushTime = NrTSingleton<NewGuildManager>.Instance.GetSendPushTime();
		int pushCount = NrTSingleton<NewGuildManager>.Instance.GetSendPushCount();

		int usedCount = 0;
		// The stored count applies only when the last push falls inside the current window. A push
		// at 07:00 today with a count of 3 leaves 7; a push before the window leaves the full 10.
		if (pushTime >= todayRecvTick)
		{
			usedCount = pushCount;
		}
		return 10 - usedCount;
	}

	/// <summary>
	/// Lets other code empty the message field without reopening the dialog.
	/// </summary>
	public void ClearInputMessage()
	{
		input_message.value = string.Empty;
	}
}
