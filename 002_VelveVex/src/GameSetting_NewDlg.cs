using UnityEngine;

/// <summary>
/// Game settings window. Its switches show and change the GameSetting values: sound effects,
/// music, battle invites, each push kind and the graphics quality. Sound and invites are kept on
/// the device as it closes, and the push flags go to the server then when one changed; another
/// quality is kept and its packs reloaded through QualitySettingStage. It also shows the player's
/// introduction, which the server's introduction set answer refreshes through UpdateIntroduction.
/// </summary>
public class GameSetting_NewDlg : UIForm
{
	public static string FORM_NAME = "GameSetting_New";

	private UIButtonEx m_Btn_Close;
	private UILabel m_Label_Introduction;

	private UIToggle m_Toggle_SFX;
	private UIToggle m_Toggle_Sound;
	private UIToggle m_Toggle_Invite;
	// Indexed by GameSetting.ePushType and QualityManager.eQualityType, named after them
	// ("Checkbox_PUSH_BATTLE", "Checkbox_QT_LOW").
	private UIToggle[] m_Toggle_Push = new UIToggle[(int)GameSetting.ePushType.PUSH_MAX];
	private UIToggle[] m_Toggle_Quality = new UIToggle[(int)QualityManager.eQualityType.QT_MAX];

	public override void BindUIControls()
	{
		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButtonEx>(win, ref m_Btn_Close, "CloseButton");
		BindControl<UILabel>(win, ref m_Label_Introduction, "Label_Introduction");

		BindControl<UIToggle>(win, ref m_Toggle_SFX, "Checkbox_SFX");
		BindControl<UIToggle>(win, ref m_Toggle_Sound, "Checkbox_Sound");
		BindControl<UIToggle>(win, ref m_Toggle_Invite, "Checkbox_Invite");
		for (int i = 0; i < m_Toggle_Push.Length; ++i)
			BindControl<UIToggle>(win, ref m_Toggle_Push[i], "Checkbox_" + (GameSetting.ePushType)i);
		for (int i = 0; i < m_Toggle_Quality.Length; ++i)
			BindControl<UIToggle>(win, ref m_Toggle_Quality[i], "Checkbox_" + (QualityManager.eQualityType)i);
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Btn_Close, new EventDelegate.Callback(Close));
		BindEvent(m_Toggle_SFX, OnToggle_SFX);
		BindEvent(m_Toggle_Sound, OnToggle_Sound);
		BindEvent(m_Toggle_Invite, OnToggle_Invite);
		for (int i = 0; i < m_Toggle_Quality.Length; ++i)
			BindEvent(m_Toggle_Quality[i], OnToggle_Quality);
	}

	public override void Open()
	{
		base.Open();
		UpdateIntroduction();

		// The switches show the settings as they are; setting them runs their handlers, which
		// find nothing to change.
		GameSetting setting = NrTSingleton<GameSetting>.Instance;
		m_Toggle_SFX.value = setting.get_sfx();
		m_Toggle_Sound.value = setting.get_music();
		m_Toggle_Invite.value = setting.get_invite();
		for (int i = 0; i < m_Toggle_Push.Length; ++i)
			m_Toggle_Push[i].value = setting.get_push((GameSetting.ePushType)i);
		for (int i = 0; i < m_Toggle_Quality.Length; ++i)
			m_Toggle_Quality[i].value = (i == setting.get_quality());
	}

	public override void Close()
	{
		base.Close();

		GameSetting setting = NrTSingleton<GameSetting>.Instance;
		setting.save_music_sfx();
		setting.save_InviteSetting();

		// The server keeps the push flags, so they are sent only when a switch changed one.
		bool[] push = new bool[m_Toggle_Push.Length];
		bool bChanged = false;
		for (int i = 0; i < push.Length; ++i)
		{
			push[i] = m_Toggle_Push[i].value;
			bChanged |= (push[i] != setting.get_push((GameSetting.ePushType)i));
		}
		if (bChanged)
			setting.save_push(push);
	}

	public void UpdateIntroduction()
	{
		if (m_Label_Introduction != null)
			m_Label_Introduction.text = NrTSingleton<CUser>.Instance.Introduction;
	}

	private void OnToggle_SFX()
	{
		NrTSingleton<GameSetting>.Instance.set_sfx(UIToggle.current.value);
	}

	private void OnToggle_Sound()
	{
		NrTSingleton<GameSetting>.Instance.set_music(UIToggle.current.value);
	}

	private void OnToggle_Invite()
	{
		NrTSingleton<GameSetting>.Instance.set_invite(UIToggle.current.value);
	}

	/// <summary>
	/// Another quality closes the window and moves to QualitySettingStage, which loads that
	/// quality's packs, keeps the choice and returns to the scene it came from.
	/// </summary>
	private void OnToggle_Quality()
	{
		if (!UIToggle.current.value)
			return;

		int quality = System.Array.IndexOf(m_Toggle_Quality, UIToggle.current);
		if (quality == NrTSingleton<GameSetting>.Instance.get_quality())
			return;

		NrTSingleton<GameSetting>.Instance.set_quality((QualityManager.eQualityType)quality);
		Close();
		MonoBehaviourSingleTon<QualityManager>.Instance.ChagneQualityType((QualityManager.eQualityType)quality);
	}
}
