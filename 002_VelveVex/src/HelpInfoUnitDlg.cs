/*
 * Shows a help panel for one unit kind. Initialize looks up a table row by kind and unit type, and
 * Open then fills the port sprite, title and explanation using an atlas loaded by the name stored
 * in that row. BindUIControls must run first, since it finds every sprite and label under the
 * Help, Help_Market and Port children that OpenSetting writes to. The two help pictures, their
 * captions and the tip are filled only for kinds other than 48. That branch also turns on the Help
 * group and hides the market group; for kind 48 only the port part changes.
 */
using BaseTable;
using ValtaNix;
using System;
using UnityEngine;

public class HelpInfoUnitDlg : UIForm
{
    /// <summary>
    /// Count of picture-and-caption slots; the loop binds children named with suffixes 1 and 2,
    /// e.g. Help1 with Label_help1 and Help2 with Label_help2.
    /// </summary>
    private const int HELP_INFO_CNT = 2;

    /// <summary>
    /// Table row picked in Initialize; if the lookup returns null, OpenSetting returns at once and
    /// leaves the dialog as it was.
    /// </summary>
    private BaseTable.NrHelpInfo m_NrHelpInfo;
    /// <summary>
    /// Kind stored by SetKind; OpenSetting compares it with 48 to decide whether the help pictures
    /// and tip are filled.
    /// </summary>
    private int m_iKind;
    // 도감
    private HelpInfoUnitDlg.tHelpInfo[] m_HelpInfo = new HelpInfoUnitDlg.tHelpInfo[2];

	private Transform m_Trans_Help;
    #region 포트 정보.
    private UISprite m_Sprite_Port;
    private UILabel m_Label_Port_Explain;
    private UILabel m_Label_Port_Name;
    private UILabel m_Label_Port_Name_Bg;
    private UILabel m_Label_CashPackage;
    private UILabel m_Label_CashPackage2;
	#endregion // 포트 정보.

	private UILabel m_Label_Tip;

	private Transform m_Trans_Help_Market;
	private UILabel m_Label_Help_Market_Explain;

    private UIButton m_ButtonClose;

    public override void BindUIControls()
    {
        base.BindUIControls();

		this.m_Trans_Help = this.UIObject.transform.FindChild("Help");

		Transform l_Trans = null;
        //트랜스폼
        for (int i = 0; i < HELP_INFO_CNT; ++i)
        {
			// Caption labels are bound under Help itself, while each picture sprite is found two
			// levels down, under HelpN and then Sprite_imageMiddleBgN.
			l_Trans = this.m_Trans_Help.FindChild(string.Format("Help{0}",i+1));
            // 라벨
			UIForm.BindControl<UILabel>(this.m_Trans_Help, ref m_HelpInfo[i].Label_Explain, string.Format("Label_help{0}", i + 1),0);
			// 스프라이트
			l_Trans = l_Trans.FindChild(string.Format("Sprite_imageMiddleBg{0}",i+1));
			UIForm.BindControl<UISprite>(l_Trans, ref m_HelpInfo[i].Sprite_Main, string.Format("helpimage{0}",i+1),0);
        }

        Transform l_TransTip = m_Trans_Help.FindChild("Tip");
        Transform l_TransTip_Sprite = l_TransTip.FindChild("Sprite_tipBg");
        UIForm.BindControl<UILabel>(l_TransTip_Sprite, ref m_Label_Tip, "Label_tip",0);
		this.m_Trans_Help_Market = this.UIObject.transform.FindChild("Help_Market");

		// 시장 도감 텍스트.
		l_Trans = this.m_Trans_Help_Market.FindChild("Help1");
		UIForm.BindControl<UILabel>(l_Trans, ref this.m_Label_Help_Market_Explain, "Label_help1Text",0);


		// 확인.
		l_Trans = this.m_Trans_Help_Market.FindChild("Help2");

		UIForm.BindControl<UIButton>(this.UIObject.transform, ref m_ButtonClose, "Button_OK",0);

        // 포트
        {
            Transform l_Port = UIObject.transform.FindChild("Port");
            UIForm.BindControl<UISprite>(l_Port, ref m_Sprite_Port, "Sprite_Port");
            UIForm.BindControl<UILabel>(l_Port, ref m_Label_Port_Explain, "Label_new");
            UIForm.BindControl<UILabel>(l_Port, ref m_Label_Port_Name, "Label_Unitname");
            // The background name label is looked up under the name label, not under Port, and
            // later receives the same title text.
            UIForm.BindControl<UILabel>(m_Label_Port_Name.transform, ref m_Label_Port_Name_Bg, "Label_Unitname2");

            UIForm.BindControl<UILabel>(l_Port, ref m_Label_CashPackage, "Label_CashPackage");
            UIForm.BindControl<UILabel>(m_Label_CashPackage.transform, ref m_Label_CashPackage2, "Label_CashPackage2");
        }

        // On bind the unit name is shown and the cash package label is hidden; nothing later in
        // this class changes these two states.
        m_Label_Port_Name.gameObject.SetActive(true);
        m_Label_CashPackage.gameObject.SetActive(false);
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();

        // The OK button only closes the form.
        UIForm.BindEvent(m_ButtonClose, new EventDelegate.Callback(this.Close));
    }

    public void Initialize(int iKind, BaseTable.NrUnitInfoType eType)
    {
        // The lookup result is kept even when null, which makes OpenSetting skip filling.
        m_NrHelpInfo = NrTSingleton<BaseTable.TableHelpInfo>.Instance.Get(iKind, eType);

        SetKind(iKind);
    }

    public void SetKind(int iKind)
    {
        m_iKind = iKind;
    }

    public override void Open()
    {
        base.Open();
        // Content is refreshed on every Open, so Initialize must be called before Open for new
        // data to appear.
        OpenSetting();
    }

    private void OpenSetting()
    {
        if (m_NrHelpInfo == null)
            return;

        // Atlas path is built from the row, e.g. an atlas name abc gives
        // artresources/ui/help_info/abc; the same loaded atlas serves the port sprite and both
        // help pictures.
        string l_strAtlasName = String.Format("artresources/ui/help_info/{0}", m_NrHelpInfo.strAtlas_Name);
        string l_strText = string.Empty;

        GameObject l_ObjAtlas = TsLoaderManager.Instance.Load_Object(l_strAtlasName, TsLoadRequest.LoadType.None);
        // 포트
        {
            m_Sprite_Port.atlas = l_ObjAtlas.GetComponent<UIAtlas>();
            m_Sprite_Port.spriteName = m_NrHelpInfo.strSprite_Port;

            string l_strtext = NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Title);

            m_Label_Port_Name.text = l_strtext;
            m_Label_Port_Name_Bg.text = l_strtext;
            l_strText = NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Explain);
            m_Label_Port_Explain.text = l_strText;
        }

        if (m_iKind != 48)
        {
			// 사진 이미지
			m_HelpInfo[0].Sprite_Main.atlas = l_ObjAtlas.GetComponent<UIAtlas>();
			m_HelpInfo[0].Sprite_Main.spriteName = m_NrHelpInfo.strSprite_HelpImage1;

			// 사진 설명
			l_strText = NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Help1);
			m_HelpInfo[0].Label_Explain.text = l_strText;

			// 사진 이미지.
			m_HelpInfo[1].Sprite_Main.atlas = l_ObjAtlas.GetComponent<UIAtlas>();
			m_HelpInfo[1].Sprite_Main.spriteName = m_NrHelpInfo.strSprite_HelpImage2;

			// 사진 설명.
			l_strText = NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Help2);
			m_HelpInfo[1].Label_Explain.text = l_strText;


			// 팁 설명
			l_strText = NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Tip);
			m_Label_Tip.text = l_strText;

			// 사운드
            AudioManager.Instance.PlayUI(UIObject, "UI_SFX_SOLDIER_ACQUIRE", AudioManager.ePlayType.NONE);

			this.m_Trans_Help.gameObject.SetActive(true);
			this.m_Trans_Help_Market.gameObject.SetActive(false);
		}
    }

    #region help_info
    /// <summary>
    /// Pair of controls for one help slot; because BindControl receives the field of the array
    /// element by ref, it writes into the stored struct itself.
    /// </summary>
    private struct tHelpInfo
    {
        public UISprite Sprite_Main;
        public UILabel Label_Explain;
    }
    #endregion//help_info
}
