/*
 * A small notice form with two text labels and a portrait backdrop sprite. BindUIControls must run
 * first to bind them. set_text fills the labels from the "Notify" text table, and the fade methods
 * tween the sprite's alpha.
 */
using ValtaNix;
using UnityEngine;

public class QuestWarningDlg : UIForm
{
	private UILabel lb_text;

	private UILabel lb_text2;

	private UISprite spr_selectPortrait;

	private UIWidget widget_selectPortrait;

	public override void BindUIControls()
	{
		UIForm.BindControl<UILabel>(base.UIObject.transform, ref this.lb_text, "Label_Text", 0);
		UIForm.BindControl<UILabel>(base.UIObject.transform, ref this.lb_text2, "Label_Text2", 0);
		UIForm.BindControl<UISprite>(base.UIObject.transform, ref this.spr_selectPortrait, "Sprite (Bac_SelectPortrait)", 0);
		this.widget_selectPortrait = this.spr_selectPortrait.GetComponent<UIWidget>();
	}

	/// <summary>
	/// An empty key leaves its label's text and visibility unchanged. Only inactive_text hides the
	/// labels again.
	/// </summary>
	public void set_text(string textkey1, string textkey2)
	{
		if (textkey1 != string.Empty)
		{
			this.lb_text.text = NTextManager.Instance.GetText("Notify", textkey1, string.Empty);
			this.lb_text.gameObject.SetActive(true);
		}
		if (textkey2 != string.Empty)
		{
			this.lb_text2.text = NTextManager.Instance.GetText("Notify", textkey2, string.Empty);
			this.lb_text2.gameObject.SetActive(true);
		}
	}

	public void inactive_text()
	{
		this.lb_text.gameObject.SetActive(false);
		this.lb_text2.gameObject.SetActive(false);
	}

	public Color selectPotrait_widget_color
	{
		set { this.widget_selectPortrait.color = value; }
	}

	public float selectPotrait_widget_alpha
	{
		set { this.spr_selectPortrait.alpha = value; }
	}

	/// <summary>
	/// Tweens from alpha 0 to screen_alpha over playtime seconds. from is set after Begin so the
	/// tween starts at 0 rather than the current alpha.
	/// </summary>
	public void fade_in(float playtime, float screen_alpha)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.spr_selectPortrait.gameObject, playtime, screen_alpha);
		tweenAlpha.from = 0f;
	}

	/// <summary>
	/// The same tween starting from alpha 1; for example, screen_alpha 0 fades the backdrop out
	/// fully.
	/// </summary>
	public void fade_out(float playtime, float screen_alpha)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.spr_selectPortrait.gameObject, playtime, screen_alpha);
		tweenAlpha.from = 1f;
	}
}
