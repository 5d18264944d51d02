/*
 * A help popup for a cash-shop entry. Initialize fetches a TableHelpInfoCash row by kind, and Open
 * fills the portrait, title, description, two help images with captions, and a tip from that row.
 * Every sprite comes from one atlas, loaded by the row's atlas name under
 * artresources/ui/help_info. Initialize has to run before Open, because OpenSetting reads the
 * stored row.
 */
using UnityEngine;

public class HelpInfoCashDlg : UIForm
{
	NrHelpInfoCash m_NrHelpInfo;
	int m_iKind;

	UISprite m_Sprite_Port;
	UILabel	m_Label_Port_Explain;
	UILabel m_Label_Port_Name;
	UILabel m_Label_Port_Name_Bg;

	UILabel m_Label_CashPackage;
	UILabel m_Label_CashPackage2;
	UILabel m_Label_CashPackage3;

	UILabel m_Label_Tip;

	const int HELP_INFO_CNT = 2;
	/// <summary>
	/// Pairs the image and caption of one help panel. HELP_INFO_CNT of these are bound in order
	/// from the panels Help1 and Help2.
	/// </summary>
	struct tHelpInfo
	{
		public UISprite	Sprite_Main;
		public UILabel	Label_Explain;
	};
	tHelpInfo[] m_HelpInfo = new tHelpInfo[HELP_INFO_CNT];

	UIButton m_ButtonClose;	

	public HelpInfoCashDlg() : base()
	{
	}

	public override void BindUIControls()
	{
		base.BindUIControls();

		Transform goHelp = UIObject.transform.FindChild("Help");
		Transform goHelpImage;

		// For i = 0 the names are Help1, Label_help1, Sprite_imageMiddleBg1 and helpimage1. The
		// caption is found directly under Help, and the image under the background inside HelpN.
		for( int i = 0; i < HELP_INFO_CNT; ++i )
		{
			goHelpImage = goHelp.FindChild( string.Format("Help{0}", i+1 ));
			BindControl( goHelp, ref m_HelpInfo[i].Label_Explain, string.Format("Label_help{0}", i+1 ) );
		
			goHelpImage = goHelpImage.FindChild( string.Format( "Sprite_imageMiddleBg{0}", i+1 ) );
			BindControl( goHelpImage, ref m_HelpInfo[i].Sprite_Main, string.Format("helpimage{0}", i+1 ) );
		}
		
		Transform goTip = goHelp.FindChild("Tip");
		Transform goTipImage = goTip.FindChild("Sprite_tipBg");
		BindControl(goTipImage, ref m_Label_Tip, "Label_tip");

		BindControl( UIObject.transform, ref m_ButtonClose, "Button_OK");

		Transform tfPort = UIObject.transform.FindChild("Port");
		BindControl( tfPort, ref m_Sprite_Port, "Sprite_Port" );
		BindControl( tfPort, ref m_Label_Port_Explain, "Label_new" );
		BindControl( tfPort, ref m_Label_Port_Name, "Label_Unitname" );
		// The background name label and the two cash-package line labels are looked up under their
		// front labels rather than under Port.
		BindControl( m_Label_Port_Name.transform, ref m_Label_Port_Name_Bg, "Label_Unitname2" );

		BindControl( tfPort, ref m_Label_CashPackage, "Label_CashPackage" );
		BindControl( m_Label_CashPackage.transform, ref m_Label_CashPackage2, "Label_CashPackage2" );
		BindControl( m_Label_CashPackage.transform, ref m_Label_CashPackage3, "Label_CashPackage3" );
		
		// This dialog shows the title through the cash-package labels and hides the unit-name
		// label.
		m_Label_Port_Name.gameObject.SetActive( false );
		m_Label_CashPackage.gameObject.SetActive( true );
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent( m_ButtonClose, Close );
	}

	public void Initialize(int iKind)
	{
		m_NrHelpInfo = NrTSingleton<TableHelpInfoCash>.Instance.Get(iKind);
	}

	public override void Open()
	{
		base.Open();

		OpenSetting();
	}

	void OpenSetting()
	{
		// The atlas path is built from the row's atlas name, and the portrait and both help images
		// all use this one atlas.
		string atlasname = string.Format("artresources/ui/help_info/{0}", m_NrHelpInfo.AtlasName );

		string strText = string.Empty;

		// 서브아틀라스 로딩
		GameObject atlas;
		atlas = TsLoaderManager.Instance.Load_Object( atlasname );

		// 초상화
		m_Sprite_Port.atlas = atlas.GetComponent< UIAtlas >();
		m_Sprite_Port.spriteName = m_NrHelpInfo.SpritePort;

		// 이름(획득,사용,가치)
		string strName = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.LangIdTitle );
		m_Label_Port_Name.text = strName;
		m_Label_Port_Name_Bg.text = strName;
		m_Label_CashPackage.text = strName;

		//캐쉬패키지에서 두줄로출력
		string[] splitStrName = strName.Replace( "{\r\n}", "," ).Split(',');
		if (splitStrName.Length == 2)
		{
			m_Label_CashPackage2.text = splitStrName[0];
			m_Label_CashPackage3.text = splitStrName[1];
		}
		if (splitStrName.Length == 1)
		{
			m_Label_CashPackage2.text = splitStrName[0];
			m_Label_CashPackage3.text = string.Empty;
		}
        
		// 설명(획득,사용,가치)
		strText = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.LangIdExplain );
		m_Label_Port_Explain.text = strText;

		// 정보1
		m_HelpInfo[0].Sprite_Main.atlas = atlas.GetComponent< UIAtlas >();
		m_HelpInfo[0].Sprite_Main.spriteName = m_NrHelpInfo.SpriteHelpImage1;
		strText = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.LangIdHelp1 );
		// Captions and the tip use the Interface text category with ids from the row.
		m_HelpInfo[0].Label_Explain.text = strText;

		// 정보2
		m_HelpInfo[1].Sprite_Main.atlas = atlas.GetComponent< UIAtlas >();
		m_HelpInfo[1].Sprite_Main.spriteName = m_NrHelpInfo.SpriteHelpImage2;
		strText = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.LangIdHelp2 );
		m_HelpInfo[1].Label_Explain.text = strText;

		// 마지막 팁
		strText = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.LangIdTip );
		m_Label_Tip.text = strText;

		// 오픈 사운드.
		AudioManager.Instance.PlayUI(UIObject, "UI_SFX_SOLDIER_ACQUIRE", AudioManager.ePlayType.NONE);
	}
}
