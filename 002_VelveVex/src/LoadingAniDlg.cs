/*
 * Drives a loading overlay with two layouts, one under the "Center" child and one under "Bottom",
 * each with a spinner sprite, a percentage label and a loading-text label, plus a background
 * sprite. BindUIControls must run first so the child lookups are filled. SetMode then shows one
 * layout and points lb_cur_percentage and lb_cur_strLoading at that layout's labels, so
 * ShowPercentage, SetPercentage and SetLoadingMsg act on whichever layout was chosen last.
 */
using UnityEngine;

public class LoadingAniDlg : UIForm
{
	public enum eMode
	{
		CENTER,
		BOTTOM,
		RECONNECT,		
		BOTTOM_LOADING,		
	}

	private UISprite sprbagckbg; //배경

	private UISprite spr_center_loading; //로딩 이미지
	private UILabel lb_center_percentage; //로딩퍼센트
	private UILabel lb_center_reconnect; //재연결

	private UISprite spr_bottom_loading; //로딩 이미지
	private UILabel lb_bottom_percentage; //로딩퍼센트
	private Transform trans_center;
	private Transform trans_bottom;

	private eMode cur_mode = eMode.CENTER;
	/// <summary>
	/// Percentage label of the layout last picked by SetMode; stays null until a mode other than
	/// RECONNECT has been set, which the null checks below rely on.
	/// </summary>
	private UILabel lb_cur_percentage;
	private UILabel lb_cur_strLoading;	
	private UILabel lb_center_strloading;
	private UILabel lb_bottom_strloading;

	public override void BindUIControls()
	{
		BindControl (UIObject.transform, ref sprbagckbg, "Sprite_BlackBg");

		trans_center = NkUtil.GetChildNoRecursive (UIObject.transform, "Center");
		BindControl (trans_center, ref spr_center_loading, "Sprite_Loading");
		BindControl (trans_center, ref lb_center_percentage, "Label_Loading_Number");
		BindControl (trans_center, ref lb_center_reconnect, "Label_Reconnect");
		BindControl (trans_center, ref lb_center_strloading, "Label_Loading");

		trans_bottom = NkUtil.GetChildNoRecursive (UIObject.transform, "Bottom");
		BindControl (trans_bottom, ref spr_bottom_loading, "Sprite_Loading");
		BindControl (trans_bottom, ref lb_bottom_percentage, "Label_Loading_Number");
		BindControl (trans_bottom, ref lb_bottom_strloading, "Label_Loading");
	}

	public override void Open ()
	{
		base.Open ();

		// Opening always resets to the centered layout with the percentage hidden and the
		// background shown.
		SetMode (eMode.CENTER);
		ShowPercentage (false);		
		ShowBackground (true);
	}

	public void SetMode(eMode _mode)
	{
		cur_mode = _mode;

		switch (cur_mode)
		{
		case eMode.BOTTOM:
			trans_bottom.gameObject.SetActive (true);
			trans_center.gameObject.SetActive (false);
			sprbagckbg.gameObject.SetActive (false);

			lb_cur_percentage = lb_bottom_percentage;
			lb_cur_strLoading = lb_bottom_strloading;
			break;
		// Reconnect leaves the center layout's visibility and the current label pointers as the
		// previous mode set them; it only shows the background and hides the bottom layout plus
		// the center's reconnect and loading-text labels.
		case eMode.RECONNECT :
			lb_center_reconnect.gameObject.SetActive (false);
			sprbagckbg.gameObject.SetActive (true);
			trans_bottom.gameObject.SetActive (false);

			lb_center_strloading.gameObject.SetActive (false);
			break;
		case eMode.BOTTOM_LOADING :
			trans_bottom.gameObject.SetActive (true);
			trans_center.gameObject.SetActive (false);
			sprbagckbg.gameObject.SetActive (false);

			lb_cur_percentage = lb_bottom_percentage;
			lb_cur_strLoading = lb_bottom_strloading;
			// Hides the bottom percentage label that the pointer was just switched to.
			ShowPercentage(false);
			break;
		// Reached by CENTER.
		default:
			trans_bottom.gameObject.SetActive (false);
			trans_center.gameObject.SetActive (true);
			sprbagckbg.gameObject.SetActive (true);

			lb_cur_percentage = lb_center_percentage;
			lb_cur_strLoading = lb_center_strloading;
			break;
		}
	}

	public void ShowPercentage(bool show)
	{
		if(null == lb_cur_percentage) return;

		lb_cur_percentage.gameObject.SetActive(show);
	}

	public void ShowBackground(bool show)
	{
		sprbagckbg.gameObject.SetActive(show);
	}

	public override void Update()
	{
	}

	public void SetPercentage(float percentage)
	{
		if(null == lb_cur_percentage) return;

		// The cast truncates toward zero, so 99.9 is shown as "99%".
		int _percent = (int)percentage;
		lb_cur_percentage.text = string.Format ("{0}%", _percent);
	}

	/// <summary>
	/// Swaps the current layout's percentage label for its loading-text label.
	/// </summary>
	public void SetLoadingMsg()
	{
		if (null == lb_cur_strLoading)	return;

		lb_cur_percentage.transform.gameObject.SetActive (false);
		lb_cur_strLoading.transform.gameObject.SetActive (true);
	}
}
