/*
 * Shows the detail of one server event. SetData finds the event by index in EventInfoManager, then
 * its row in the event table by the event's code, and fills in the image, title and explanation
 * text. Any control that was not found is skipped.
 */
using UnityEngine;

/// <summary>
/// Detail of one server event from the event list: its image, title and explanation from the
/// event table, found by the event's code.
/// </summary>
public class EventDetailDlg : UIForm
{
	private UIButtonEx m_Btn_Close;
	private UISprite m_Sprite_Contents;
	private UILabel m_Label_Title;
	private UILabel m_Label_Info;

	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_Close, "CloseButton");
		BindControl<UISprite>(UIObject.transform, ref m_Sprite_Contents, "Sprite_Contents");
		BindControl<UILabel>(UIObject.transform, ref m_Label_Title, "Label_Title");
		BindControl<UILabel>(UIObject.transform, ref m_Label_Info, "Label_Info");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Btn_Close, new EventDelegate.Callback(Close));
	}

	public void SetData(long eventIdx)
	{
		// When the event is not in the list, or has no table row, nothing is changed, so the
		// window keeps what it showed before.
		PROTOCOL.COMMON.EVENT_INFO eventInfo = NrTSingleton<EventInfoManager>.Instance.Get(eventIdx);
		if (eventInfo == null)
			return;

		NrEventInfo info = NrTSingleton<TableEventInfo>.Instance.Get(TKString.NEWString(eventInfo.EventCode));
		if (info == null)
			return;

		if (m_Sprite_Contents != null)
			m_Sprite_Contents.spriteName = info.EventImage;
		if (m_Label_Title != null)
			m_Label_Title.text = ValtaNix.NTextManager.Instance.GetText(info.TitleLangType, info.TitleLangIdx, string.Empty);
		if (m_Label_Info != null)
			m_Label_Info.text = ValtaNix.NTextManager.Instance.GetText(info.ExplainLangType, info.ExplainLangIdx, string.Empty);
	}
}
