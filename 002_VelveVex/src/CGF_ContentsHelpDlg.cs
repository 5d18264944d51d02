/*
 * One entry in the help-topic list. Its title comes from the text table, and its toggle starts
 * selected when its KIND matches the current kind of the open ContentsHelpDlg. Clicking the entry
 * hands its info to that dialog.
 */
using UnityEngine;

public class CGF_ContentsHelpDlg : CustomGridFunction
{
	UIButtonEx				m_Btn_Click;
	UILabel					m_Label_Title;
	UIToggle				m_Toggle;

	NrContentsHelpInfo		m_Info;
	
	protected override void BindControls()
	{	
		base.BindControls();
		
		m_Btn_Click				= gameObject.GetComponent<UIButtonEx>();	
		m_Toggle				= gameObject.GetComponent<UIToggle>();
		// Find returns null for a missing child, so the GetComponent call would then throw.
		m_Label_Title			= transform.Find("Label_HelpList").GetComponent<UILabel>();
	}
	
	protected override void BindEvents()
	{
		base.BindEvents();
		
		BindEvent(m_Btn_Click, OnClick);

	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		m_Info = (NrContentsHelpInfo)obj[1];
		
		m_Label_Title.text = ValtaNix.NTextManager.Instance.GetText( m_Info.TITLE_TYPE, m_Info.TITLE_LANG, string.Empty );
		

		ContentsHelpDlg dlg = UIFormManager.Instance.FindUIForm<ContentsHelpDlg>( ContentsHelpDlg.FORM_NAME );
		
		if( dlg != null && (int)dlg.GetCurContentsKind() == m_Info.KIND )
		{
			// startsActive only sets the initial state, and nothing here resets it to false for
			// rows that don't match.
			m_Toggle.startsActive = true;	// 최초한번...
		}
	}
	
	void OnClick()
	{
		ContentsHelpDlg dlg = UIFormManager.Instance.FindUIForm<ContentsHelpDlg>( ContentsHelpDlg.FORM_NAME );
		
		if( dlg != null )
		{
			dlg.SetInfo(m_Info);
		}

	}

}
