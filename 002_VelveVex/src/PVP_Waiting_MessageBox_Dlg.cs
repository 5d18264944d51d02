/*
 * Shows a waiting message box whose text counts seconds while it waits. SetMessge stores the base
 * text, and SetUpdateTime sets a starting offset in seconds. SetUpdate(true) records Time.time and
 * switches to E_TIMESTART. From then on, Update rewrites the contents about once per 1000 GetTick
 * units as the base text, a new line, a system text string and the whole seconds. Example: with
 * offset 30 and a start at Time.time 100, at Time.time 105 the label ends with "35초". Close
 * returns the state to E_NONE, which stops the counting.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using System.Text;
using System.Security.Cryptography;
using ValtaNix;

public class PVP_Waiting_MessageBox_Dlg : UIForm
{
    public enum E_UpdateType
    {
        E_NONE,
        E_TIMESTART,
        E_END,
    }

    private UIButtonEx		Btn_Yes;
    private UIButtonEx		Btn_Close;

    private UILabel         Label_Title;
    private UILabel         Label_Contents;

	/// <summary>
	/// Last GetTick value at which the label was redrawn. It starts at 0, so the first Update after
	/// SetUpdate redraws as soon as GetTick reaches 1000.
	/// </summary>
	long	m_tickCount;

	/// <summary>
	/// Time.time when counting started. It is subtracted from GetTime to get the displayed seconds.
	/// </summary>
	float	m_fTime	;
	float	m_setTime;

	public E_UpdateType m_eUpdatetype;
	System.Text.StringBuilder	m_strBuilder = new System.Text.StringBuilder();
	/// <summary>
	/// Base message kept apart from the label, so each redraw rebuilds the text from it instead of
	/// appending to the previous count.
	/// </summary>
	string						m_strContens = string.Empty;

   //------------------------------------------------------------------------
    public override void Open()
	{
		base.Open();
	}

    //------------------------------------------------------------------------
	public override void Close()
	{
		m_eUpdatetype = E_UpdateType.E_NONE;

		base.Close();
	}

	//------------------------------------------------------------------------
	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref Btn_Yes	, "Button_Yes"	  );
		// Both the Yes button and the close button are hidden at bind time, and no events are
		// bound. The box offers no way for the player to dismiss it.
		Btn_Yes.transform.gameObject.SetActive(false);

		BindControl<UILabel>(UIObject.transform, ref Label_Contents	, "Label_Contents"	  );
		
		Transform Trans_Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		BindControl<UILabel>(UIObject.transform, ref Label_Title , "Label_Title"     );
		BindControl<UIButtonEx>(Trans_Win, ref Btn_Close  , "CloseButton"   );
		Btn_Close.transform.gameObject.SetActive(false);

	}

	//------------------------------------------------------------------------
	public override void BindUIEvents()
	{

	}

	//------------------------------------------------------------------------
	public void SetUpdate(bool a_bIsUpdate)
	{
		// A false argument returns at once and leaves any running count going.
		if(false == a_bIsUpdate)
			return;

		m_eUpdatetype = E_UpdateType.E_TIMESTART;

		m_fTime		= Time.time;
	}

	//------------------------------------------------------------------------
	public override void Update()
	{
		if(m_eUpdatetype != E_UpdateType.E_TIMESTART)
			return;
        
		// Skips frames until 1000 GetTick units have passed since the last redraw, which limits
		// label updates to that rate.
		if( m_tickCount + 1000 > PublicMethod.GetTick())
			return;

		m_tickCount = PublicMethod.GetTick();

		Action_StartTime();
	}


    //------------------------------------------------------------------------
	public virtual void SetMessge(string title, string contents)
	{
		Label_Title.text    = title;
		Label_Contents.text = contents;
		m_strContens = contents;
	}


	//------------------------------------------------------------------------
	public void SetUpdateTime(int a_nTime)
	{
		// Stored as a float offset that GetTime adds to Time.time, so the count starts at this
		// value instead of 0.
		m_setTime = a_nTime;
	}

	//------------------------------------------------------------------------
	private void Action_StartTime()
	{
		// Setting Length to 0 reuses the same StringBuilder for each redraw.
		m_strBuilder.Length = 0;

		float fTime = GetTime() - m_fTime;
        string sTime = NTextManager.Instance.GetText("system", 455);
        // The elapsed seconds are cast to int, which truncates. For example, 4.9 shows as 4.
        m_strBuilder.AppendFormat("{0}\n{1} {2}초", m_strContens, sTime, (int)fTime);
		Label_Contents.text = m_strBuilder.ToString();
    }
    
	//------------------------------------------------------------------------
	public float GetTime()
	{
		// The result is Time.time shifted by the offset. Action_StartTime subtracts m_fTime from
		// it to get the seconds shown.
		return m_setTime + Time.time;
	}
}
