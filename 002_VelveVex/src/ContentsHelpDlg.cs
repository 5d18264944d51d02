/*
 * Shows paged help for game content. OpenInitialize fills a scroll grid with every help entry,
 * using a template row that carries a CGF_ContentsHelpDlg component, and centers on the current
 * entry. SetInfo with a kind looks up that entry, returns to page 1, shows it and opens the form.
 * SetInfo with an entry shows the current page in a text-only or text-and-image layout. The page
 * buttons step through pages and wrap at both ends.
 */
using UnityEngine;
using ValtaNix;

public class ContentsHelpDlg : UIForm 
{
	public static string FORM_NAME = "Help";

	/// <summary>
	/// SetInfo casts a value to int and uses it as the TableContentsHelpInfo key.
	/// </summary>
	public enum eContentsKind
	{
		CK_NONE = 0,
		CK_PVP_STORY,
		CK_PVP_FREE_BATTLE,
		CK_PVP_RANK_BATTLE,
		CK_PVP_BATTLE,
		CK_SIEGE_TRAINING,
		CK_SIEGE_CONQUEST,
		CK_SIEGE_PLUNDER,
		CK_GROW,
		CK_GUILD_INFO,
		CK_SIEGE_GRADE,
		CK_PVP_GRADE,
		CK_MAX,
	}
	/// <summary>
	/// Compared with a page's TYPE; any other value leaves both layouts as they were.
	/// </summary>
	public enum ePageType
	{
		PT_NONE = 0,
		PT_ONLYTEXT,
		PT_WITHIAMAGE,
		PT_MAX,
	}
	ScrollGrid.CustomGrid				m_Grid;

	Transform							m_Trans_MainContents = null;

	UIButtonEx							m_Btn_Close;
	UIButtonEx							m_Btn_NextPage;
	UIButtonEx							m_Btn_PrePage;
	UILabel								m_Label_Page;
	/// <summary>
	/// Page numbers are 1-based: m_iCurPage runs from 1 to m_iMaxPage.
	/// </summary>
	int									m_iMaxPage		= 0;
	int									m_iCurPage;

	Transform							m_Trans_OnlyText;
	UILabel								m_Label_OnlyText;

	Transform							m_Trans_WithImage;
	UILabel								m_Label_WithImage;
	UISprite							m_Sprite_WithImage;

	/// <summary>
	/// Entry whose pages are shown; compared by IDX to detect a change of entry.
	/// </summary>
	NrContentsHelpInfo					m_CurPageInfo		= null;
	eContentsKind						m_eCurContentsKind = eContentsKind.CK_NONE;
	/// <summary>
	/// Grid index centered in OpenInitialize; stays 0 until SetInfo finds an entry.
	/// </summary>
	int									m_iCurContentsIdx = 0;

	public override void BindUIControls()
	{
		base.BindUIControls();

		m_Btn_Close					= UIObject.transform.Find("Win/CloseButton").GetComponent<UIButtonEx>();
		m_Grid						= UIObject.transform.Find("HelpListDragPanel/HelpListBtnGrid").GetComponent<ScrollGrid.CustomGrid>();
		m_Trans_MainContents = UIObject.transform.Find("HelpListDragPanel/HelpListBtnGrid/CheckBox_HelpListBtn");
		// The template row gets the component before the grid copies it in OpenInitialize, then
		// the template is hidden.
		m_Trans_MainContents.gameObject.AddComponent<CGF_ContentsHelpDlg>();
		m_Btn_NextPage = UIObject.transform.Find("Contents/Page/Button_NextPage").GetComponent<UIButtonEx>();
		m_Btn_PrePage = UIObject.transform.Find("Contents/Page/Button_PreviousPage").GetComponent<UIButtonEx>();
		m_Label_Page = UIObject.transform.Find("Contents/Page/Label_Page").GetComponent<UILabel>();
		m_Trans_OnlyText = UIObject.transform.Find("Contents/_OnlyText");
		m_Label_OnlyText = UIObject.transform.Find("Contents/_OnlyText/Label_Contents").GetComponent<UILabel>();
		m_Trans_WithImage = UIObject.transform.Find("Contents/_WithImage");
		m_Label_WithImage = UIObject.transform.Find("Contents/_WithImage/Label_Contents").GetComponent<UILabel>();
		m_Sprite_WithImage = UIObject.transform.Find("Contents/_WithImage/Sprite_Image").GetComponent<UISprite>();
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		UIForm.BindEvent(m_Btn_Close, Close);
		UIForm.BindEvent(m_Btn_NextPage, OnClickNextPage);
		UIForm.BindEvent(m_Btn_PrePage, OnClickPrePage);
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();

		// Entries are copied into an object list because the grid's Init takes List<object>.
		System.Collections.Generic.List<NrContentsHelpInfo>	tempInfo = NrTSingleton<TableContentsHelpInfo>.Instance.GetList();
		System.Collections.Generic.List<object> ListObj = new System.Collections.Generic.List<object>();
		
		for (int i = 0; i < tempInfo.Count; i++)
		{
			ListObj.Add(tempInfo[i]);
		}
		
		m_Grid.Init(ListObj, m_Trans_MainContents.gameObject);
		m_Trans_MainContents.gameObject.SetActive(false);
		m_Grid.CenterOnTarget(m_iCurContentsIdx);
	}

	/// <summary>
	/// Closing deletes the form instead of only hiding it.
	/// </summary>
	public override void Close()
	{
		base.Delete ();
	}

	public void SetMaxPage(int iMaxPage)
	{
		m_iMaxPage		= iMaxPage;
		m_iCurPage		= 1;
	}

	/// <summary>
	/// If the kind has no entry, only the kind is stored and the form still opens with whatever
	/// content it showed before.
	/// </summary>
	public void SetInfo(eContentsKind eKind)
	{
		m_eCurContentsKind = eKind;
		NrContentsHelpInfo		tempInfo = NrTSingleton<TableContentsHelpInfo>.Instance.Get((int)eKind);

		if (null != tempInfo)
		{
			m_iCurContentsIdx = tempInfo.IDX;
			// Page is reset before the entry is shown, so reopening the same entry starts at page
			// 1.
			m_iCurPage = 1;
			SetInfo (tempInfo);
		}

		Open ();
	}

	public void SetInfo(NrContentsHelpInfo Info)
	{
		// Max page is reloaded only when the entry changes. It comes from the table row keyed by
		// the entry's KIND, so page moves within one entry keep their count.
		if (null == m_CurPageInfo || m_CurPageInfo.IDX != Info.IDX)
		{
			m_CurPageInfo = Info;
			SetMaxPage (NrTSingleton<TableContentsHelpInfo>.Instance.Get (m_CurPageInfo.KIND).MAX_PAGE);
		}

		m_Label_Page.text		= string.Format("{0} / {1}", m_iCurPage, m_iMaxPage);

		NrContentsHelpInfo.tPageInfo		tempPageInfo;
		tempPageInfo				= new NrContentsHelpInfo.tPageInfo();
		// Converts the 1-based page to an array index: page 1 reads PAGE_INFO[0].
		tempPageInfo				= Info.PAGE_INFO[m_iCurPage-1];

		switch ((ePageType)tempPageInfo.TYPE)
		{
		case ePageType.PT_ONLYTEXT:
			m_Trans_OnlyText.gameObject.SetActive(true);
			m_Trans_WithImage.gameObject.SetActive(false);
			m_Label_OnlyText.text		= NTextManager.Instance.GetText(tempPageInfo.EXPLAIN_TYPE, tempPageInfo.EXPLAIN_IDX);
			break;
		case ePageType.PT_WITHIAMAGE:
			m_Trans_OnlyText.gameObject.SetActive(false);
			m_Trans_WithImage.gameObject.SetActive(true);
			m_Label_WithImage.text		= NTextManager.Instance.GetText(tempPageInfo.EXPLAIN_TYPE, tempPageInfo.EXPLAIN_IDX);
			m_Sprite_WithImage.spriteName = tempPageInfo.IMAGE_SPRITE;
			// The page's image is taken from the page's own atlas, which the sprite is switched to.
			GameObject atlasObject = TsLoaderManager.Instance.Load_Object(string.Format("ArtResources/UI/{0}", tempPageInfo.IMAGE_ATLAS), TsLoadRequest.LoadType.None);
			if (null != atlasObject)
			{
				m_Sprite_WithImage.atlas = atlasObject.GetComponent<UIAtlas>();
			}
			break;
		}
	}

	void OnClickNextPage()
	{
		// Wraps forward: with 3 pages, next from page 3 goes to page 1.
		if (m_iCurPage + 1 > m_iMaxPage)
		{
			m_iCurPage	= 1;
		}
		else
		{
			m_iCurPage++;
		}

		SetInfo ((NrContentsHelpInfo)m_CurPageInfo);
		m_Label_Page.text		= string.Format("{0} / {1}", m_iCurPage, m_iMaxPage);

	}

	void OnClickPrePage()
	{
		// Wraps backward: previous from page 1 goes to the last page.
		if (m_iCurPage - 1 == 0)
		{
			m_iCurPage	= m_iMaxPage;
		}
		else
		{
			m_iCurPage--;
		}

		SetInfo ((NrContentsHelpInfo)m_CurPageInfo);
		m_Label_Page.text		= string.Format("{0} / {1}", m_iCurPage, m_iMaxPage);

	}

	public eContentsKind GetCurContentsKind()
	{
		return m_eCurContentsKind;
	}
}
