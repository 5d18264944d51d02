/*
 * Shows a timed slideshow of tip images with captions for the current BridgemodeManager dialog
 * type, taken from that type's TablePvpComingSoon entry. BindUIControls sizes four parallel arrays
 * by the entry's texture count and binds the controls. Init hides everything, then shows the text,
 * image and OK button, and fills the arrays with an atlas, sprite name and text key per slide.
 * Open shows the current slide and Update advances to the next every five seconds. Closing or
 * choosing GO saves BridgemodeManager's player prefs.
 */
using UnityEngine;

public class BridgemodeDlg : UIForm
{
	/// <summary>
	/// Seconds each image stays up before Update moves to the next one.
	/// </summary>
	private const float TEXTURE_TICK = 5.0f;

	private	UIButtonEx				m_ButtonOK;
	private UIButtonEx				m_BUttonGO;
	private	UIButtonEx				m_ButtinClose;

	private Transform				m_Trans_Contents;
	private UISprite				m_MainSprite;
	private UIAtlas[]				m_TempAtlas;
	private string[]				m_strSpriteName;

	private Transform				m_Trans_Text;
	private UILabel					m_MainText;
	private string[]				m_strTextType;
	private int[]					m_iTextKey;

	private int						m_iCurrentTextureCnt;
	private int						m_iMaxTextureCnt;
	private float					m_fTime;


	public override void BindUIControls()
	{
		// All four arrays share one length and one index, so entry i of each describes the same
		// slide.
		m_TempAtlas = new UIAtlas[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		m_strSpriteName = new string[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		m_strTextType = new string[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		m_iTextKey = new int[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];

		BindControl(UIObject.transform, ref m_ButtonOK, "Btn_OK");
		BindControl(UIObject.transform, ref m_BUttonGO, "Btn_Go");
		BindControl(UIObject.transform, ref m_ButtinClose, "Btn_Later");

		m_Trans_Contents = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents");
		BindControl(m_Trans_Contents, ref m_MainSprite, "Sprite_DescImage");

		m_Trans_Text = NkUtil.GetChildNoRecursive(UIObject.transform, "Text");
		BindControl(m_Trans_Text, ref m_MainText, "Dialogue_Label");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_ButtonOK, new EventDelegate.Callback(this.Close));
		BindEvent(m_BUttonGO, new EventDelegate.Callback(OnClickGO));
		BindEvent(m_ButtinClose, new EventDelegate.Callback(this.Close));

	}

	public override void Init()
	{
		// Resets the counters and hides every part first; ReflashTypeSetting then shows only the
		// text, the image and the OK button, leaving GO and Later hidden.
		ClearData();

		ReflashTypeSetting();

		NrPvpComingSoon		DataTable = NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType());

		GameObject	_TempGameObject = null;
		string		strPath	= string.Empty;

		m_iMaxTextureCnt = DataTable.m_iTextureMaxCnt;

		for(int cnt = 0; cnt < m_iMaxTextureCnt; cnt++)
		{
			strPath						= string.Format("artresources/ui/TIP/{0}", DataTable.m_tTextureInfo[cnt].strAtlasName);

			// One atlas prefab is loaded per slide from the TIP folder, so each slide can use its
			// own atlas.
			_TempGameObject				=  TsLoaderManager.Instance.Load_Object(strPath, TsLoadRequest.LoadType.None);

            m_strSpriteName[cnt]		= DataTable.m_tTextureInfo[cnt].strImageName;
			m_TempAtlas[cnt]			=  _TempGameObject.GetComponent<UIAtlas>();
			m_strTextType[cnt]			= DataTable.m_tTextureInfo[cnt].strType;

			m_iTextKey[cnt]				= DataTable.m_tTextureInfo[cnt].iIdx;
		}

	}
	
	public override void SetControl()
	{


	}

	public override void Update()
	{
		m_fTime		+= Time.deltaTime;

		if(m_fTime >= TEXTURE_TICK)
		{
			m_fTime = 0.0f;

			// The index wraps around: with 3 slides it runs 0, 1, 2, 0, and with a single slide it
			// stays at 0.
			if((m_iCurrentTextureCnt+1) >= m_iMaxTextureCnt)
				m_iCurrentTextureCnt = 0;
			else
				m_iCurrentTextureCnt++;
		

			m_MainSprite.atlas			= m_TempAtlas[m_iCurrentTextureCnt];
			m_MainSprite.spriteName		= m_strSpriteName[m_iCurrentTextureCnt];
			m_MainText.text				= ValtaNix.NTextManager.Instance.GetText(m_strTextType[m_iCurrentTextureCnt], m_iTextKey[m_iCurrentTextureCnt]);
		}

	}
	
	public override void Open()
	{
		base.Open();

		// Init leaves the index at 0, so the first slide shows when the dialog opens.
		m_MainSprite.atlas				= m_TempAtlas[m_iCurrentTextureCnt];
		m_MainSprite.spriteName			= m_strSpriteName[m_iCurrentTextureCnt];
		m_MainText.text					= ValtaNix.NTextManager.Instance.GetText(m_strTextType[m_iCurrentTextureCnt], m_iTextKey[m_iCurrentTextureCnt]);
	}
	
	public override void Close()
	{
		BridgemodeManager.Instance.SavePlayerPrefs();

		// Saves the prefs and then removes the form with base.Delete rather than base.Close.
		base.Delete();
	}
	
	public override void Hide()
	{
		base.Hide();
	}
	
	public override void Show()
	{
		base.Show();


	}

	void ClearData()
	{

		m_ButtonOK.gameObject.		SetActive(false);
		m_BUttonGO.gameObject.		SetActive(false);
		m_ButtinClose.gameObject.	SetActive(false);

		m_Trans_Contents.gameObject.SetActive(false);
		m_Trans_Text.gameObject.	SetActive(false);

		m_iCurrentTextureCnt		= 0;
		m_iMaxTextureCnt			= 0;
		m_fTime						= 0.0f;
	}

	void ReflashTypeSetting()
	{
		m_Trans_Text.gameObject.		SetActive(true);
		m_Trans_Contents.gameObject.	SetActive(true);
		m_ButtonOK.gameObject.			SetActive(true);
	}

	void OnClickGO()
	{
		BridgemodeManager.eDlgType		_DlgType = BridgemodeManager.Instance.GetDlgType();

		switch(_DlgType)
		{
			// Only the territory type moves to another stage; for other types GO only saves prefs,
			// and the dialog stays open.
			case BridgemodeManager.eDlgType.DT_TERRITROY_OPNE:
				{
					Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
				}
				
				break;
		}


		BridgemodeManager.Instance.SavePlayerPrefs();
	}

}
