/*
 * A help popup for a unit entry. Initialize fetches a TableHelpInfo row by kind and type and
 * records whether one exists; Open does nothing when none does. Otherwise OpenSetting loads the
 * row's atlas and fills the portrait, title, description and one help image. It also shows a skill
 * icon and name taken from the unit's table entry. Closing through OK restarts a lock effect on
 * the PVP main form if it is visible, and CloseProcess fires a one-shot close callback.
 */
using BaseTable;
using UnityEngine;

public class HelpInfoGeneralDlg : UIForm
{
	BaseTable.NrHelpInfo m_NrHelpInfo;
	int m_iKind;
	BaseTable.NrUnitInfoType m_eType;

	UISprite m_Sprite_Port;
	UILabel m_Label_Port_Explain;
	UILabel m_Label_Port_Name;
	UILabel m_Label_Port_Name_Bg;

	UISprite m_Sprite_Skill;
	UILabel m_Label_SkillName;

	const int HELP_INFO_CNT = 1;
	struct tHelpInfo
	{
		public UISprite Sprite_Main;
		public UILabel Label_Explain;
	};
	tHelpInfo[] m_HelpInfo = new tHelpInfo[HELP_INFO_CNT];

	UIButton m_ButtonClose;

	/// <summary>
	/// Set by callers and invoked once by CloseProcess, then cleared, so it has to be set again for
	/// each opening.
	/// </summary>
	public UIForm.CallBackClose callBackCloseEvent = null;

	bool m_bShow;

	public HelpInfoGeneralDlg() : base()
	{
	}

	public override void BindUIControls()
	{
		base.BindUIControls();

		Transform goHelp = UIObject.transform.FindChild("Help");
		Transform goHelpImage;

		// With HELP_INFO_CNT at 1, this binds one caption plus the skill icon and skill name under
		// Help1, and the main image under Sprite_FrameInner.
		for( int i = 0; i < HELP_INFO_CNT; ++i )
		{
			goHelpImage = goHelp.FindChild( string.Format("Help{0}", i+1 ));
			BindControl( goHelp, ref m_HelpInfo[i].Label_Explain, string.Format("Label_help{0}", i+1 ) );
		
			Transform goSkill = goHelpImage.FindChild( "Sprite_skillBg" );
			BindControl( goSkill, ref m_Sprite_Skill, "Sprite (skill_bac)");
			Transform goSkillName = goHelpImage.FindChild( "Sprite_skillNameBg" );
			BindControl( goSkillName, ref m_Label_SkillName, "Label_skillName" );

			goHelpImage = goHelp.FindChild( "Sprite_FrameInner" );
			BindControl( goHelpImage, ref m_HelpInfo[i].Sprite_Main, string.Format("helpimage{0}", i+1 ) );
		}

		BindControl( UIObject.transform, ref m_ButtonClose, "Button_OK");

		Transform tfPort = UIObject.transform.FindChild("Port");
		BindControl( tfPort, ref m_Sprite_Port, "Sprite_Port" );
		BindControl( tfPort, ref m_Label_Port_Explain, "Label_new" );
		BindControl( tfPort, ref m_Label_Port_Name, "Label_Generalname" );
		BindControl( m_Label_Port_Name.transform, ref m_Label_Port_Name_Bg, "Label_Generalname2" );
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent( m_ButtonClose, OnClick_Close );
	}

	public void Initialize(int iKind, BaseTable.NrUnitInfoType eType)
	{
		m_NrHelpInfo = NrTSingleton<TableHelpInfo>.Instance.Get(iKind, eType);
		// False when the table has no row for this kind and type; Open then returns without
		// showing anything.
		m_bShow = !(m_NrHelpInfo == null );

		SetKind( iKind );
		SetType( eType );
	}

	void SetKind( int iKind )
	{
		m_iKind = iKind;
	}

	void SetType( BaseTable.NrUnitInfoType eType )
	{
		m_eType = eType;
	}

	public override void Open()
	{
		if(m_bShow == false)
		{
			return;
		}
		base.Open();

		OpenSetting();
	}
	
	public void OnClick_Close()
	{
		// The lock effect is restarted only when the form named PVP_MainUI6 is found and is
		// visible.
		base.Close();

		PVP_MainUIDlg dlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
		if(dlg!= null && dlg.Visible == true)
		  dlg.LockEffect_Start();
	 }

    /// <summary>
    /// Clearing the callback right after invoking it keeps a later close from firing it a second
    /// time.
    /// </summary>
    public override void CloseProcess()
	{
	    if( callBackCloseEvent != null )
		{
	        callBackCloseEvent.Invoke();
			callBackCloseEvent = null;
		}
    }


	void OpenSetting()
	{
		string atlasname = string.Format("artresources/ui/help_info/{0}", m_NrHelpInfo.strAtlas_Name );

		// 서브아틀라스 로딩
		string strText = string.Empty;
		
		GameObject atlas;
		atlas = TsLoaderManager.Instance.Load_Object( atlasname );
		// If the atlas fails to load, the error is logged and nothing is filled, so the previous
		// contents stay and no sound plays.
		if( atlas == null )
		{
			NDebug.LogError("[HelpInfoGeneralDlg] 해당 아틀라스가 존재하지 않습니다. {0}", m_NrHelpInfo.strAtlas_Name );
			return;
		}

		// 초상화
		m_Sprite_Port.atlas = atlas.GetComponent< UIAtlas >();
		m_Sprite_Port.spriteName = m_NrHelpInfo.strSprite_Port;
		string strName = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.iLang_Id_Title );
		m_Label_Port_Name.text = strName;
		m_Label_Port_Name_Bg.text = strName;
		strText = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.iLang_Id_Explain );
		m_Label_Port_Explain.text = strText;

		// 정보1
		m_HelpInfo[0].Sprite_Main.atlas = atlas.GetComponent< UIAtlas >();
		m_HelpInfo[0].Sprite_Main.spriteName = m_NrHelpInfo.strSprite_HelpImage1;
		strText = ValtaNix.NTextManager.Instance.GetText( "Interface", m_NrHelpInfo.iLang_Id_Help1 );
		m_HelpInfo[0].Label_Explain.text = strText;
		
		// 스킬 아이콘/이름
		BaseTable.NrUnitInfo Value;

		BaseTable.NrMagicInfo SkillValue = null;
		// The unit entry is looked up with the same kind and type that were passed to Initialize.
		Value = NrTSingleton<TableUnitInfo>.Instance.Get(m_iKind, m_eType);

		// Only the Item and Max types choose a skill; for any other type SkillValue stays null and
		// the skill icon and name are left unset.
		if( m_eType == NrUnitInfoType.Item )
		{
			// The Item type looks up GeneralSkill2 as a general-battle skill, while Max looks up
			// GeneralSkill1 as a soldier skill.
			SkillValue = NrTSingleton<TableMagicInfo>.Instance.Get(Value.GeneralSkill2, GameDef.eBattleType.GENERAL);
		}
		else if( m_eType == NrUnitInfoType.Max )
		{
			SkillValue = NrTSingleton<TableMagicInfo>.Instance.Get(Value.GeneralSkill1, GameDef.eBattleType.SOLDIER);
		}

		if( SkillValue != null )
		{
			m_Sprite_Skill.spriteName = SkillValue.MAGIC_IMAGE;

			// The skill name comes from the skill's own text category and index, not from the
			// fixed Interface category.
			m_Label_SkillName.text = ValtaNix.NTextManager.Instance.GetText(SkillValue.NAME_LANG_TYPE, SkillValue.NAME_LANG_IDX);
		}

		// 마지막 사운드
		AudioManager.Instance.PlayUI(UIObject, "UI_SFX_GENERAL_ACQUIRE", AudioManager.ePlayType.NONE);
	}
}
