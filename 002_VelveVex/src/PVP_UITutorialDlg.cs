/*
 * Shows tutorial text in the Default panel with an optional Next button. SetControlDefault
 * captures the fade curve from the label's existing TweenAlpha. SetLabel replaces the text and
 * replays a fade-in only when the message differs from the previous one.
 */
using System;
using UnityEngine;

public class PVP_UITutorialDlg : UIForm
{
	private GameObject m_GameObj_Default;

	private UILabel m_Label_Default;

	private UIButtonEx m_Btn_DefaultNext;

	private AnimationCurve m_AniCurve_Default;

	/// <summary>
	/// Starts empty, so the first non-empty message always fades in.
	/// </summary>
	private string m_strPrevMsg = string.Empty;

	private Vector3 m_vecBtnOriginCenter;

	private Vector3 m_vecBtnOriginSize;

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public override void BindUIControls()
	{
		this.SetControlDefault();
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.m_Btn_DefaultNext, new EventDelegate.Callback(this.OnClick_Next));
	}

	private void SetControlDefault()
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Default");
		this.m_GameObj_Default = childNoRecursive.gameObject;
		UIForm.BindControl<UILabel>(childNoRecursive, ref this.m_Label_Default, "Label");
		// If the label has no TweenAlpha, the curve stays null and later fades use a null curve.
		TweenAlpha component = this.m_Label_Default.GetComponent<TweenAlpha>();
		if (null != component)
		{
			this.m_AniCurve_Default = component.animationCurve;
		}
		UIForm.BindControl<UIButtonEx>(childNoRecursive, ref this.m_Btn_DefaultNext, "Btn_Next");
	}

	/// <summary>
	/// The Next button is visible only when skipping is allowed. The fade runs once from 0 to 0.8
	/// alpha over 0.5 seconds.
	/// </summary>
	public void SetLabel(string a_strMsg, bool a_bIsEnableSkip)
	{
		this.m_GameObj_Default.SetActive(true);
		this.m_Btn_DefaultNext.gameObject.SetActive(a_bIsEnableSkip);
		this.m_Label_Default.text = a_strMsg;
		if (!this.m_strPrevMsg.Equals(a_strMsg))
		{
			this.SetTweenAlpha(this.m_Label_Default.gameObject, this.m_AniCurve_Default, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}
		this.m_strPrevMsg = a_strMsg;
	}

	/// <summary>
	/// Enlarges the Next button's collider to 3000 by 2000, offset by -700 and -500, so taps well
	/// outside the visible button still reach it.
	/// </summary>
	public void Set_Btn_FullSize()
	{
		BoxCollider component = this.m_Btn_DefaultNext.GetComponent<BoxCollider>();
		if (component != null)
		{
			component.center = new Vector3(-700f, -500f, 0f);
			component.size = new Vector3(3000f, 2000f, 1f);
		}
	}

	/// <summary>
	/// Fixes the dialog panel's depth at 80.
	/// </summary>
	public void Set_Depth_First()
	{
		UIPanel component = this.UIObject.GetComponent<UIPanel>();
		component.depth = 80;
	}

	/// <summary>
	/// Destroys any existing TweenAlpha at once and adds a fresh one, so no previous settings or
	/// finished callbacks carry over. The tween ignores the time scale, and the optional callback
	/// is removed after it runs once.
	/// </summary>
	private void SetTweenAlpha(GameObject go, AnimationCurve animationCurve, float from, float to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
	{
		TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();
		if (null != tweenAlpha)
		{
			UnityEngine.Object.DestroyImmediate(tweenAlpha);
		}
		tweenAlpha = go.AddComponent<TweenAlpha>();
		if (null != tweenAlpha)
		{
			tweenAlpha.animationCurve = animationCurve;
			tweenAlpha.from = from;
			tweenAlpha.to = to;
			tweenAlpha.style = style;
			tweenAlpha.duration = duration;
			tweenAlpha.ignoreTimeScale = true;
			if (eventDelegate != null)
			{
				EventDelegate.Add(tweenAlpha.onFinished, eventDelegate, true);
			}
			tweenAlpha.enabled = true;
		}
	}

	public void OnClick_Next()
	{
	}
}
