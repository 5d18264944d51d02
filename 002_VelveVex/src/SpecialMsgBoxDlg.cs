/*
 * Displays a table-driven special message box whose layout, texts, portrait and depth come from
 * the TableSpecialMsgBox row for a message kind. Before calling Open, callers set the inserted
 * string with Set_StrData, the optional callbacks and their data with Set_Delegate, and, for
 * mineral messages, a time offset with Set_UpdateTime. Open then stores the kind and fills the UI.
 * The nested SpecialMsgBox_UI holds the bound controls and switches which contents group and
 * button group is visible. For E_MINERAL_ACQUIRE, Update rewrites the second contents label with
 * an elapsed-time value; Close unloads the portrait atlas loaded during Open.
 */
using ValtaNix;
using System;
using UnityEngine;

public partial class SpecialMsgBoxDlg : UIForm
{
	/// <summary>
	/// Groups the controls bound in BindUIControls. Its methods cast their int arguments to the two
	/// enums, so values 0 to 2 select a group and any other value matches no case.
	/// </summary>
	private class SpecialMsgBox_UI
	{
		public enum E_ContentsType
		{
			E_Contents0,
			E_Contents1,
			E_Contents2
		}

		public enum E_ButtonType
		{
			E_No_Button,
			E_One_Button,
			E_Two_Button
		}

		public UISprite Sprite_Image;

		public Transform Trans_Contents0;

		public UILabel Label_Content0;

		public Transform Trans_Contents1;

		public UILabel Label_Content1;

		public Transform Trans_Contents2;

		public UILabel Label_Content2_1;

		public UILabel Label_Content2_2;

		public Transform Trans_ZeroButton;

		public Transform Trans_OneButton;

		public Transform Trans_TwoButton;

		public UIButtonEx Btn_Yes;

		public UIButtonEx Btn_No;

		public UIButtonEx Btn_Confirm;

		public UILabel Label_Yes;

		public UILabel Label_No;

		public UILabel Label_Confirm;

		/// <summary>
		/// Only the E_Contents2 group has a second label, and Set_Label_Contents2 fills it
		/// separately.
		/// </summary>
		public void Set_Label_Contents(int a_nContentsType, string a_strContents)
		{
			switch ((E_ContentsType)a_nContentsType)
			{
			case E_ContentsType.E_Contents0:
				Label_Content0.text = a_strContents;
				break;
			case E_ContentsType.E_Contents1:
				Label_Content1.text = a_strContents;
				break;
			case E_ContentsType.E_Contents2:
				Label_Content2_1.text = a_strContents;
				break;
			}
		}

		public void Set_Label_Contents2(string a_strContents)
		{
			Label_Content2_2.text = a_strContents;
		}

		/// <summary>
		/// All three button groups are hidden first, so exactly one shows for values 0 to 2 and
		/// none for any other value. Show_ContentsType follows the same pattern.
		/// </summary>
		public void Show_ButtonType(int a_nType)
		{
			Trans_ZeroButton.gameObject.SetActive(false);
			Trans_OneButton.gameObject.SetActive(false);
			Trans_TwoButton.gameObject.SetActive(false);
			switch ((E_ButtonType)a_nType)
			{
			case E_ButtonType.E_No_Button:
				Trans_ZeroButton.gameObject.SetActive(true);
				break;
			case E_ButtonType.E_One_Button:
				Trans_OneButton.gameObject.SetActive(true);
				break;
			case E_ButtonType.E_Two_Button:
				Trans_TwoButton.gameObject.SetActive(true);
				break;
			}
		}

		public void Show_ContentsType(int a_nContentsType)
		{
			Trans_Contents0.gameObject.SetActive(false);
			Trans_Contents1.gameObject.SetActive(false);
			Trans_Contents2.gameObject.SetActive(false);
			switch ((E_ContentsType)a_nContentsType)
			{
			case E_ContentsType.E_Contents0:
				Trans_Contents0.gameObject.SetActive(true);
				break;
			case E_ContentsType.E_Contents1:
				Trans_Contents1.gameObject.SetActive(true);
				break;
			case E_ContentsType.E_Contents2:
				Trans_Contents2.gameObject.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Tick of the last refresh in Update, compared against PublicMethod.GetTick with a gap of
	/// 1000.
	/// </summary>
	private long m_tickCount;

	/// <summary>
	/// Value inserted into the main contents text. Only Set_UIInfo reads it, so it must be set
	/// before Open.
	/// </summary>
	private string m_StrData = string.Empty;

	private string m_strDelegateData = string.Empty;

	private float m_DelayTime;

	private float m_StartTime;

	/// <summary>
	/// Resource path of the loaded portrait atlas; empty means there is nothing to unload.
	/// </summary>
	private string m_BundlePath = string.Empty;

	private SpecialMsgBox_UI uiinfo;

	private UIPanel Panel_UIObject;

	private GameDef.E_SPECIAL_MSG_TYPE m_eType;

	private BaseTable.NrSpecialMsgBoxInfo m_ndt_data;

	private ButtnEventDelegate m_Del_Yes;

	private ButtnEventDelegate m_Del_No;

	/// <summary>
	/// Set_Type must run before Set_UIInfo, because the label formatting and the mineral and
	/// imperial-times branches read m_eType.
	/// </summary>
	public void Open(int msg_kind)
	{
		base.Open();
		Set_Type(msg_kind);
		Set_UIInfo(msg_kind);
	}

	public override void Close()
	{
		base.Close();
		UnloadBundle();
		// Clearing the path after unloading keeps a repeated Close from unloading the same bundle
		// again.
		m_BundlePath = string.Empty;
	}

	public void Close(int msg_kind)
	{
		// Closes only if the box currently holds the given kind, so one caller's close does not
		// dismiss a different message.
		if (m_eType == (GameDef.E_SPECIAL_MSG_TYPE)msg_kind)
		{
			Close();
		}
	}

	private void UnloadBundle()
	{
		if (!string.IsNullOrEmpty(m_BundlePath))
		{
			// Unloads by the lower-cased file name of the stored path; for example,
			// ArtResources/UI/SomeAtlas becomes someatlas.
			TsLoaderManager.Instance.Unload(System.IO.Path.GetFileName(m_BundlePath).ToLower());
		}
	}

	public override void BindUIControls()
	{
		Panel_UIObject = UIObject.GetComponent<UIPanel>();
		SpecialMsgBox_UI specialMsgBox_UI = new SpecialMsgBox_UI();
		specialMsgBox_UI.Trans_ZeroButton = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type0");
		specialMsgBox_UI.Trans_OneButton = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type1");
		// Btn_Confirm and Btn_Yes are both named Button_Yes but sit under different parents, and
		// both are bound to OnClickYes. The no-button group has no button bound.
		BindControl<UIButtonEx>(specialMsgBox_UI.Trans_OneButton, ref specialMsgBox_UI.Btn_Confirm, "Button_Yes");
		BindControl<UILabel>(specialMsgBox_UI.Btn_Confirm.transform, ref specialMsgBox_UI.Label_Confirm, "Label");
		specialMsgBox_UI.Trans_TwoButton = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
		BindControl<UIButtonEx>(specialMsgBox_UI.Trans_TwoButton, ref specialMsgBox_UI.Btn_Yes, "Button_Yes");
		BindControl<UILabel>(specialMsgBox_UI.Btn_Yes.transform, ref specialMsgBox_UI.Label_Yes, "Label");
		BindControl<UIButtonEx>(specialMsgBox_UI.Trans_TwoButton, ref specialMsgBox_UI.Btn_No, "Button_No");
		BindControl<UILabel>(specialMsgBox_UI.Btn_No.transform, ref specialMsgBox_UI.Label_No, "Label");
		BindControl<UISprite>(UIObject.transform, ref specialMsgBox_UI.Sprite_Image, "Sprite_Port");
		specialMsgBox_UI.Trans_Contents0 = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type0");
		BindControl<UILabel>(specialMsgBox_UI.Trans_Contents0, ref specialMsgBox_UI.Label_Content0, "Label_Contents");
		specialMsgBox_UI.Trans_Contents1 = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type1");
		BindControl<UILabel>(specialMsgBox_UI.Trans_Contents1, ref specialMsgBox_UI.Label_Content1, "Label_Contents");
		specialMsgBox_UI.Trans_Contents2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type2");
		BindControl<UILabel>(specialMsgBox_UI.Trans_Contents2, ref specialMsgBox_UI.Label_Content2_1, "Label_Contents");
		BindControl<UILabel>(specialMsgBox_UI.Trans_Contents2, ref specialMsgBox_UI.Label_Content2_2, "Label_Contents2");
		uiinfo = specialMsgBox_UI;
	}

	public override void BindUIEvents()
	{
		BindEvent(uiinfo.Btn_Yes, OnClickYes);
		BindEvent(uiinfo.Btn_Confirm, OnClickYes);
		BindEvent(uiinfo.Btn_No, OnClickNo);
	}

	public void OnClickYes()
	{
		// The box closes before the callback runs. Close does not clear the delegate or its data,
		// so the callback still receives m_strDelegateData.
		Close();
		if (m_Del_Yes != null)
		{
			m_Del_Yes(m_strDelegateData);
		}
	}

	public void OnClickNo()
	{
		Close();
		if (m_Del_No != null)
		{
			m_Del_No(m_strDelegateData);
		}
	}

	public override void Update()
	{
		if (m_eType != GameDef.E_SPECIAL_MSG_TYPE.E_MINERAL_ACQUIRE)
		{
			return;
		}
		// Refreshes at most once per 1000 ticks, with the value capped at 60. With m_DelayTime 50,
		// it shows 57 seven seconds after opening and 60 fifteen seconds after.
		if (m_tickCount + 1000 <= PublicMethod.GetTick())
		{
			m_tickCount = PublicMethod.GetTick();
			float num = _Get_DelayTime();
			if (num > 60f)
			{
				num = 60f;
			}
			_Set_Label_Contents2(m_ndt_data.text_type_contents2, m_ndt_data.text_key_contents2, num);
		}
	}

	public void Set_Delegate(ButtnEventDelegate a_DelYes, ButtnEventDelegate a_DelNo)
	{
		Set_Delegate(a_DelYes, a_DelNo, string.Empty);
	}

	public void Set_Delegate(ButtnEventDelegate a_DelYes, ButtnEventDelegate a_DelNo, string a_strData)
	{
		m_Del_Yes = a_DelYes;
		m_Del_No = a_DelNo;
		_Set_String_Data(a_strData);
	}

	public void Set_Type(int msg_kind)
	{
		m_eType = (GameDef.E_SPECIAL_MSG_TYPE)msg_kind;
	}

	public void Set_UpdateTime(int a_nTime)
	{
		m_DelayTime = a_nTime;
	}

	public void Set_StrData(string a_strData)
	{
		m_StrData = a_strData;
	}

	public void Set_UIInfo(int msg_kind)
	{
		if (uiinfo == null)
		{
			return;
		}
		m_ndt_data = NrTSingleton<BaseTable.TableSpecialMsgBox>.Instance.Get(msg_kind);
		// If the row is missing, the box stays open with whatever content it showed before.
		if (m_ndt_data == null)
		{
			NDebug.LogError("NrSpecialMsgBoxInfo ndt is null");
			return;
		}
		_Set_Depth(m_ndt_data.ui_depth);
		uiinfo.Show_ContentsType(m_ndt_data.content_type);
		uiinfo.Show_ButtonType(m_ndt_data.button_type);
		_Set_Label_Contents(m_ndt_data.content_type, m_ndt_data.text_type_contents1, m_ndt_data.text_key_contents1, m_StrData);
		// Records the open time so that _Get_DelayTime counts from here; the first value shown is
		// m_DelayTime plus almost no elapsed time.
		if (m_eType == GameDef.E_SPECIAL_MSG_TYPE.E_MINERAL_ACQUIRE)
		{
			m_StartTime = Time.time;
			_Set_Label_Contents2(m_ndt_data.text_type_contents1, m_ndt_data.text_key_contents1, _Get_DelayTime());
		}
		else if (m_eType == GameDef.E_SPECIAL_MSG_TYPE.E_IMPERIALTIMES_COMPLETION)
		{
			_Set_Label_Contents2(m_ndt_data.text_type_contents2, m_ndt_data.text_key_contents2);
		}
		_Set_Sprite_Pot(m_ndt_data.atlas_name, m_ndt_data.image_name);
		// Button texts are set only for the one-button and two-button layouts; type 0 shows its
		// group without changing any text.
		if (m_ndt_data.button_type == 1)
		{
			uiinfo.Label_Confirm.text = NTextManager.Instance.GetText(m_ndt_data.text_type_button1, m_ndt_data.text_key_button1);
		}
		else if (m_ndt_data.button_type == 2)
		{
			uiinfo.Label_Yes.text = NTextManager.Instance.GetText(m_ndt_data.text_type_button1, m_ndt_data.text_key_button1);
			uiinfo.Label_No.text = NTextManager.Instance.GetText(m_ndt_data.text_type_button2, m_ndt_data.text_key_button2);
		}
	}

	private void _Set_Sprite_Pot(string a_strAtlasPath, string a_strImageName)
	{
		string text = string.Format("ArtResources/UI/{0}", a_strAtlasPath);
		// The path is stored only after a successful load, so a failed load leaves nothing for
		// UnloadBundle to unload. It is stored even if the object has no UIAtlas.
		GameObject gameObject = TsLoaderManager.Instance.Load_Resouce(text, TsLoadRequest.LoadType.None) as GameObject;
		if (null == gameObject)
		{
			NDebug.LogError("atlas obj is null");
			return;
		}
		m_BundlePath = text;
		UIAtlas component = gameObject.GetComponent<UIAtlas>();
		if (null != component)
		{
			uiinfo.Sprite_Image.atlas = null;
			uiinfo.Sprite_Image.atlas = component;
			uiinfo.Sprite_Image.spriteName = a_strImageName;
		}
	}

	private void _Set_String_Data(string a_strData)
	{
		m_strDelegateData = a_strData;
	}

	private void _Set_Depth(int a_nDepth)
	{
		Panel_UIObject.depth = a_nDepth;
	}

	private void _Set_Label_Contents(int a_nContentsType, string a_strTextType, int a_nTextKey, string a_strData)
	{
		// Each listed message type replaces its own placeholder (username, guildname or param)
		// with a_strData. The athletics and event-code types show the text as is, and any type not
		// listed leaves the label empty.
		string text = NTextManager.Instance.GetText(a_strTextType, a_nTextKey);
		string empty = string.Empty;
		switch (m_eType)
		{
		case GameDef.E_SPECIAL_MSG_TYPE.E_MINERAL_ACQUIRE:
		case GameDef.E_SPECIAL_MSG_TYPE.E_ARCADE_STAMINA_EMPTY:
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, text, "username", a_strData);
			break;
		case GameDef.E_SPECIAL_MSG_TYPE.E_ATHLETICS_MIN_CONTINUE_WIN:
		case GameDef.E_SPECIAL_MSG_TYPE.E_ATHLETICS_VICTORY_CONTINUE_WIN:
		case GameDef.E_SPECIAL_MSG_TYPE.E_EVENT_CODE_10:
			empty = text;
			break;
		case GameDef.E_SPECIAL_MSG_TYPE.E_IMPERIALTIMES_COMPLETION:
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, text, "guildname", a_strData);
			break;
		case GameDef.E_SPECIAL_MSG_TYPE.E_REQUEST_JOIN_PART:
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, text, "param", a_strData);
			break;
		case GameDef.E_SPECIAL_MSG_TYPE.E_BOSS_CHESTSUM_COOLTIME:
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, text, "param", a_strData);
			break;
		case GameDef.E_SPECIAL_MSG_TYPE.E_GUILDMISSION_COOLTIME:
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, text, "param", a_strData);
			break;
		}
		uiinfo.Set_Label_Contents(a_nContentsType, empty);
	}

	private void _Set_Label_Contents2(string a_strTextType, int a_nTextKey)
	{
		_Set_Label_Contents2(a_strTextType, a_nTextKey, 0f);
	}

	private void _Set_Label_Contents2(string a_strTextType, int a_nTextKey, float value)
	{
		string text = NTextManager.Instance.GetText(a_strTextType, a_nTextKey);
		string empty = string.Empty;
		// Positive values are truncated to an int before replacing param, so 57.8 shows 57. Zero
		// or negative values show the raw text, which is how the two-argument overload displays
		// text without a number.
		if (value > 0f)
		{
			int num = (int)value;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, text, "param", num);
		}
		else
		{
			empty = text;
		}
		uiinfo.Set_Label_Contents2(empty);
	}

	/// <summary>
	/// Returns seconds: the configured offset plus the Unity time elapsed since m_StartTime. For
	/// example, 30 + (112.5 - 100) = 42.5.
	/// </summary>
	public float _Get_DelayTime()
	{
		return m_DelayTime + Time.time - m_StartTime;
	}
}
