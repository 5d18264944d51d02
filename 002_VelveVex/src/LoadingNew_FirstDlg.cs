/*
 * Fills the first loading screen with a mode label and icon, a title, a tip text, a timed
 * subtitle, a loading image with an overlay, and two progress rows. SetControl binds everything by
 * child name and starts from a blank state with the subtitle, mode icons and image hidden.
 * Progress goes through Set_Status_Value, which stores one shared rate and writes it into the
 * chosen bar. Set_Status_Text formats that same rate as a percentage after the status text on the
 * label in the main row, so the value should be set before the text for the percentage to be
 * current. ProgressBarType values double as indexes into the Condition and Bar_Progress arrays,
 * with PT_MAX as their length.
 */
using UnityEngine;
using System.Text;

public class LoadingNew_FirstDlg : UIForm
{
	public static string UI_NAME = "Loadingnew_First3";

	UILabel label_Mode;
	UILabel label_Title;
	UILabel label_LoadingText;
	UILabel label_SubTitle;
	public enum ProgressBarType
	{
		PT_MAIN = 0,
		PT_SUB,
		PT_MAX,
	}
	UISprite	sprite_Pvp;
	UISprite	sprite_Siege;
	UISprite	sprite_Overlay;
	UITexture	texture_LoadingImage;

	string status_text = string.Empty;
	UIPanel panel_blackbg;

	Transform	Trans_Condition;
	/// <summary>
	/// Indexed by ProgressBarType: slot 0 is the main row (Condition_1) and slot 1 the sub row
	/// (Condition_2).
	/// </summary>
	UnityEngine.GameObject[] Condition = new UnityEngine.GameObject[(int)ProgressBarType.PT_MAX];
	UIProgressBar[] Bar_Progress = new UIProgressBar[(int)ProgressBarType.PT_MAX];
	UILabel Label_Progress;

	/// <summary>
	/// Last value passed to Set_Status_Value, shared by both bars and the status text. The text
	/// multiplies it by 100, so 0..1 maps to 0..100%.
	/// </summary>
	float 		progress_rate = 0f; 

	public override void SetControl()
    {
        BindControl(transform, ref label_Mode, "Label_Mode");
        BindControl(transform, ref label_Title, "Label_Title");
        BindControl(transform, ref label_SubTitle, "Label_Subtitle");
        BindControl(transform, ref label_LoadingText, "Label_LoadingText");
        BindControl(transform, ref sprite_Pvp, "Sprite_PVP");
        BindControl(transform, ref sprite_Siege, "Sprite_Siege");
        BindControl(transform, ref sprite_Overlay, "Loading_Overlay");
        BindControl(transform, ref texture_LoadingImage, "Sprite_LoadingImage");
		
		label_Mode.text = string.Empty;
		label_Title.text = string.Empty;
		label_LoadingText.text = string.Empty;
		label_SubTitle.text = string.Empty;
		label_SubTitle.fontSize = 30;

		label_SubTitle.gameObject.SetActive(false);
		sprite_Pvp.gameObject.SetActive(false);
		sprite_Siege.gameObject.SetActive(false);
		sprite_Overlay.gameObject.SetActive(true);
		texture_LoadingImage.gameObject.SetActive(false);


		Trans_Condition = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_Condition");
		Condition[(int)ProgressBarType.PT_MAIN] = NkUtil.GetChildNoRecursive (Trans_Condition, "Condition_1").gameObject;
		Condition[(int)ProgressBarType.PT_SUB] = NkUtil.GetChildNoRecursive (Trans_Condition, "Condition_2").gameObject;

		// Only the main row has a status label, so Update_Status_Text always writes there
		// whichever bar changed.
		BindControl(Condition[(int)ProgressBarType.PT_MAIN].transform, ref Label_Progress, "Label");
		BindControl(Condition[(int)ProgressBarType.PT_MAIN].transform, ref Bar_Progress[(int)ProgressBarType.PT_MAIN], "Sprite_1_bar");
		BindControl(Condition[(int)ProgressBarType.PT_SUB].transform, ref Bar_Progress[(int)ProgressBarType.PT_SUB], "Sprite_2_bar");
	}

    public override void Init()
    {
    }

    public void SetGameHelpTitle(string text)
    {
		label_Title.text = text;
		// Sends OnEnable to the label's components again after the text change, the same as the
		// other text setters below.
		label_Title.SendMessage("OnEnable");
	}

	public void SetGameHelpComment(string text)
	{
		label_LoadingText.text = text;
		label_LoadingText.SendMessage("OnEnable");
	}

	public void SetGameHelpViewText(string text)
	{
		label_SubTitle.text = text;
		label_SubTitle.gameObject.SetActive(true);
		label_SubTitle.SendMessage("OnEnable");
		// Each call schedules DisableGameHelpViewText to clear and hide the subtitle 8 seconds
		// later.
		Invoke("DisableGameHelpViewText", 8f);
	}
	
	private void DisableGameHelpViewText()
	{
		label_SubTitle.text = string.Empty;
		label_SubTitle.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 0 clears the label and hides both icons, 1 shows the siege sprite and 2 the PvP sprite, each
	/// with its label text from the "systemlogin" group. Any other value changes nothing.
	/// </summary>
	public void SetGameHelpMode(int modeType)
	{
		if(modeType == 0)
		{
			label_Mode.text = string.Empty;
			sprite_Pvp.gameObject.SetActive(false);
			sprite_Siege.gameObject.SetActive(false);
		}
		else if(modeType == 1)
		{
			label_Mode.text = ValtaNix.NTextManager.Instance.GetText("systemlogin", 50);//"공성";
			sprite_Pvp.gameObject.SetActive(false);
			sprite_Siege.gameObject.SetActive(true);
		}
		else if(modeType == 2)
		{
			label_Mode.text = ValtaNix.NTextManager.Instance.GetText("systemlogin", 51);//"야전";
			sprite_Pvp.gameObject.SetActive(true);
			sprite_Siege.gameObject.SetActive(false);
		}
	}
	
	public void SetGameHelpLoadingImage(bool show)
	{
		if(show)
		{
			texture_LoadingImage.gameObject.SetActive(true);
			sprite_Overlay.gameObject.SetActive(true);
		}
		else
		{
			texture_LoadingImage.gameObject.SetActive(false);
			sprite_Overlay.gameObject.SetActive (false);
		}
	}

	public void Set_Status_Text(string text, bool bUsePercent = true)
	{
		status_text = text;
		Update_Status_Text (bUsePercent);
	}

	public void Set_Status_Value(ProgressBarType eProgressBarType, float value)
	{
		// A value equal to the stored rate returns without writing any bar, even when a different
		// bar type is passed.
		if (progress_rate == value)
						return;
		
		progress_rate = value;

		Update_Status_Value(eProgressBarType);
	}

	private void Update_Status_Value(ProgressBarType eProgressType)
	{
		Bar_Progress [(int)eProgressType].value = progress_rate;
	}

	/// <summary>
	/// Toggles only the bars, while SetConditionActive toggles the whole rows including the status
	/// label.
	/// </summary>
	public void SetActiveProgressBar(bool bActive)
	{
		for(int i=0; i<(int)ProgressBarType.PT_MAX; ++i)
		{
			Bar_Progress[i].gameObject.SetActive(bActive);
		}
	}

	StringBuilder m_sbStatus = new StringBuilder();
	private void Update_Status_Text(bool bUsePercent)
	{
		// The cast truncates: a rate of 0.456 gives 45, so text "Loading" becomes "Loading 45%".
		int percent = (int)(progress_rate * 100f);

		m_sbStatus.Length = 0;

		string res = string.Empty;
		if(bUsePercent)
		{

			res = m_sbStatus.AppendFormat("{0} {1}%", status_text, percent).ToString();
		}
		else
		{
			res = m_sbStatus.Append(status_text).ToString();
		}

		Label_Progress.text = res;
	}
	

	public void SetConditionActive(bool bActive)
	{
		for(int i=0; i<(int)ProgressBarType.PT_MAX; ++i)
		{
			Condition[i].SetActive(bActive);
		}
	}

	public void SetConditionActive(ProgressBarType eProgressBarType, bool bActive)
	{
		Condition[(int)eProgressBarType].SetActive(bActive);
	}

	/// <summary>
	/// Zeroes only the bars' displayed values; the stored progress_rate and the status label keep
	/// their values.
	/// </summary>
	public void ClearStatus(){

		for(int i=0; i<(int)ProgressBarType.PT_MAX; ++i)
		{
			Bar_Progress[i].value = 0f;
		}
	}
}
