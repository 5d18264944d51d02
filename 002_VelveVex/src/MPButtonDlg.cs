/*
 * Shows two labels with B, F and M counts for each side, visible only to accounts with MasterLevel
 * 100 or more. BindUIControls binds both labels by name into an array indexed by eUserType.
 */
using UnityEngine;

public class MPButtonDlg : UIForm
{
	public static string FORM_NAME = "MPButton";
	public enum eUserType
	{
		UT_ATTACKER,
		UT_DEFENSE,
		UI_MAX
	}

	UILabel[] m_UserInfoLabel = new UILabel[ (int)eUserType.UI_MAX ];

	public override void BindUIControls()
	{
		BindControl<UILabel>( UIObject.transform,
							ref m_UserInfoLabel[ (int)eUserType.UT_ATTACKER ],
							"Label_Attacker" );

		BindControl<UILabel>( UIObject.transform,
							ref m_UserInfoLabel[ (int)eUserType.UT_DEFENSE ],
							"Label_Defender" );
	}

	public void SetActiveUserInfo( bool bActive )
	{
		for( int i = 0; i < (int)eUserType.UI_MAX; ++i)
			m_UserInfoLabel[i].gameObject.SetActive(bActive);
	}

	public void SetUserInfo( eUserType eType, int i32B, int i32F, int i32M )
	{
		// Example: values 3, 1 and 0 give the text B : 3 F : 1 M : 0.
		m_UserInfoLabel[(int)eType].text = string.Format("B : {0} F : {1} M : {2}", i32B.ToString(), i32F.ToString(), i32M.ToString());
	}

	public override void Open ()
	{
		base.Open ();

		// GM, 개발자 계정은 활성화로 변경
		UIObject.SetActive( NrTSingleton<CUser>.Instance.MasterLevel >= 100 );
	}
};
