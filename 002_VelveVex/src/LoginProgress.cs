/*
 * Drives the login loading bar. Callers queue bars with StartProgressBar, each divided into
 * iMaxSplit equal splits, and report raw counts through SetProgressBar_Percentage. That method
 * accepts a report only for the running split and kind, and turns it into a fraction of the whole
 * bar. In PM_INPUT mode that fraction is drawn at once; in PM_AUTO mode it only retunes the speed
 * at which Update moves the bar. A full split makes EndProgressBar go to the next split or, after
 * the last, to the next queued bar. Status texts come from a per-kind table loaded in Awake, and
 * drawing goes to the dialog chosen by SetFirstLoading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValtaNix;
using System;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework;

public class LoginProgress : MonoBehaviourSingleTon<LoginProgress>
{
	#region ENUMERATION

    public enum GameDataSplitType
    {
		GST_NDT = 0,
		GST_HEADUP = 1,
        GST_CHARPACK = 2,
        GST_BUILDINGPACK = 3,
		GST_BUILDINGPARTPACK = 4,
        GST_SOUNDPACK = 5,
		GST_EFFECTPACK = 6,
		GST_OBJECT = 7,
		GST_CHECK_UID = 8,
        GST_MAX = 9,
    }

    /// <summary>
    /// PK_MAX is the number of kinds; SetProgressBarMent reads table rows 0 to PK_MAX-1, one per
    /// kind, by casting these values to int.
    /// </summary>
    public enum ProgressBarKind
    {
        PK_LOCAL,
        PK_PATCH,
        PK_GAMEDATA,
		PK_MAX,
    }

    /// <summary>
    /// PM_INPUT draws each reported value at once; PM_AUTO lets Update advance the bar by elapsed
    /// time at fSpeed, which each report retunes.
    /// </summary>
    public enum ProgressBar_Mode
    {
        PM_AUTO,
        PM_INPUT,
        PM_MAX,
    }

	#endregion

	/// <summary>
	/// State of one bar. Present_Bar holds the running one, and while its bIng is false every
	/// progress report is ignored.
	/// </summary>
	public struct BarInfo
	{
		public List<string>	MentList		 ;
		public float fPercentage			 ;
		public float fStartTime				 ;
		public ProgressBar_Mode	Bar_Mode	 ;

		public bool bIng					 ;
		public bool bSubLine				 ;

		public ProgressBarKind eType		 ;
		/// <summary>
		/// Number of equal splits the bar is divided into, each worth 1/iMaxSplit of the bar;
		/// ResetOffset lowers it by the splits already done.
		/// </summary>
		public int	iMaxSplit				 ;

		public float fOffset				 ;
		/// <summary>
		/// Split number at which CurSplit restarted from zero after ResetOffset; the caller's split
		/// numbers and the text indexes are CurSplit plus this value.
		/// </summary>
		public int iOffsetSplit			;

		public BarInfo( List<string> MentList, float fPercentage, float fStartTime, ProgressBar_Mode Bar_Mode, 
			ProgressBarKind eType, int iMaxSpit, bool bIng, bool bSubLine )
		{
			this.MentList		= MentList		;
			this.fPercentage	= fPercentage	;
			this.fStartTime		= fStartTime	;
			this.bIng			= bIng			;
			this.bSubLine		= bSubLine		;
			this.Bar_Mode		= Bar_Mode		;
			
			this.eType			= eType			;
			this.iMaxSplit		= iMaxSpit		;

			fOffset				= 0.0f			;
			iOffsetSplit		= 0				;
		}
	}

	#region GETTER_SETTER

	/// <summary>
	/// Index of the running split, counted from Present_Bar.iOffsetSplit rather than from the bar's
	/// first split.
	/// </summary>
	private int CurSplit
	{
		get { return m_iCurSplit; }
		set { m_iCurSplit = value; }
	}

	public bool IsRenderProgress
	{
		get { return m_bRenderProgress; }
		set { m_bRenderProgress = value; }
	}

	public bool IsSetActive
	{
		get { return m_bSetActive; }
		set { m_bSetActive = value; }
	}

	public ProgressBar_Mode Bar_Mode
	{
		get;
		set;
	}
	
	#endregion

	/// <summary>
	/// Seconds an auto bar takes from 0 to 1 at the default speed, so fSpeed starts at 1/4 = 0.25
	/// per second.
	/// </summary>
	private float fMaxTime = 4.0f;
	private float fSpeed  ;
	private float fElapseTime  ;
	/// <summary>
	/// Set by each accepted report and consumed by the next Update, so an auto bar advances once
	/// per report, not once per frame.
	/// </summary>
	private bool bSetPercentage  ;
    int m_iCurSplit = 0;
	/// <summary>
	/// Bar fraction already reached by finished splits; in input mode the running split's share is
	/// added on top of it.
	/// </summary>
	float fSavePercentage = 0.0f;
	/// <summary>
	/// Last raw count passed to SetProgressBar_Percentage; ResetOffset copies it to m_fOffsetCnt,
	/// which is then subtracted from later counts and maxima.
	/// </summary>
	float m_fCurrentCnt = 0.0f;
	float m_fOffsetCnt = 0.0f;
	bool m_bRenderProgress = false;
	bool m_bSetActive = false;

	/// <summary>
	/// Bars waiting to run; the running bar has already been dequeued into Present_Bar.
	/// </summary>
	private Queue<BarInfo> BarList = new Queue<BarInfo>();
	public BarInfo Present_Bar  ;

    Dictionary<ProgressBarKind, List<string>> ProgressBarMentList = new Dictionary<ProgressBarKind, List<string>>();

	private bool m_bIsFirstLoading = false;

	#region MONOBEHAVIOUR_METHOD
    private void Awake()
    {
        // Texts must be loaded and grouped before ResetOffset, which also checks free memory and
        // may show a message box.
        fSpeed = 1.0f / fMaxTime;
		string strFileName =  string.Format( "{0}ndt/text/loginprogressinfo", NrTSingleton<Language>.Instance.GetAPKLanguageFolder() );
		NrTSingleton<BaseTable.TableProgressMent>.Instance.LoadTXT( strFileName );
		SetProgressBarMent();
        ResetOffset();
	}

	public override void Release()
	{
		base.Release();
	}

	public void Update()
	{
		// Nothing happens unless a bar runs and a report arrived since the last frame.
		if( Present_Bar.bIng == false )
			return;

		if (bSetPercentage == false)
			return;

		bSetPercentage = false;

		if (Present_Bar.Bar_Mode == LoginProgress.ProgressBar_Mode.PM_AUTO)
		{
			AutoPercentage();
		}
	}
	#endregion

	public void SetProgressBarMent()
	{
        for (int i = 0; i < (int)ProgressBarKind.PK_MAX; ++i)
        {
            List<BaseTable.NrProgressMentInfo> BaseInfoList = 
                NrTSingleton<BaseTable.TableProgressMent>.Instance.Get((int)i);

            if (BaseInfoList == null)
                continue;

            // Rows keep table order within each kind, so a split number indexes its status text.
            for (int j = 0; j < BaseInfoList.Count; ++j)
                AddProgressBarMent((ProgressBarKind)i, BaseInfoList[j].ment);
        }
    }

    void AddProgressBarMent(ProgressBarKind eType, string Ment)
    {
        if (ProgressBarMentList.ContainsKey(eType) == true)
        {
            ProgressBarMentList[eType].Add(Ment);
        }
        else
        {
            List<string> MentList = new List<string>();
            MentList.Add(Ment);

            ProgressBarMentList.Add(eType, MentList);
        }
    }

    string GetProgressBarMent(ProgressBarKind eType, int iIdx)
    {
		// The shift by iOffsetSplit keeps the text matched to the caller's split number after
		// ResetOffset. An out-of-range index falls back to the kind's first text, and a kind with
		// no texts gives null.
		iIdx += Present_Bar.iOffsetSplit;

        if (ProgressBarMentList.ContainsKey(eType) == true)
        {
            if (ProgressBarMentList[eType].Count > iIdx)
                return ProgressBarMentList[eType][iIdx];
            else
                return ProgressBarMentList[eType][0];
        }

        return null;
    }

    List<string> GetProgressBarMetList(ProgressBarKind eType)
    {
        if (ProgressBarMentList.ContainsKey(eType) == true)
            return ProgressBarMentList[eType];

        return null;
    }

	#region OTHER_METHOD
	private void AutoPercentage()
	{ 
		if( Present_Bar.bIng == false ) 
				return ;

		// Adds elapsed seconds times fSpeed, for example 0.5 s at 0.25 gives +0.125, then restarts
		// the clock; the value is not clamped here.
		fElapseTime = Time.realtimeSinceStartup - Present_Bar.fStartTime;
		Present_Bar.fPercentage += fElapseTime * fSpeed;
		Present_Bar.fStartTime = Time.realtimeSinceStartup;
    }
    #endregion

    #region PUBLIC_METHOD
    /// <summary>
    /// Chooses the dialog every drawing method addresses: true for the first-loading dialog, false
    /// for the login dialog.
    /// </summary>
    public void SetFirstLoading(bool a_IsFirstLoad)
    {
        m_bIsFirstLoading = a_IsFirstLoad;
    }

	public void StartProgressBar( ProgressBarKind eType, int iMaxSpit, ProgressBar_Mode Bar_Mode, bool bSubLine = false )
	{
		// The bar's start time is taken when it is queued. If another bar is running, the new bar
		// waits until EndProgressBar finishes that bar's last split.
		BarInfo Info = new BarInfo(GetProgressBarMetList(eType), 0.0f, Time.realtimeSinceStartup, 
			Bar_Mode ,eType, iMaxSpit, false, bSubLine );

		BarList.Enqueue( Info );

		if( Present_Bar.bIng == false )
		{
			Present_Bar = BarList.Dequeue();
			Present_Bar.bIng = true;
			CurSplit = 0;
		}
	}

	public void EndProgressBar()
	{
		// Each split end clears the count offset, so the next split's raw counts are read from
		// zero.
		CurSplit++;
        SetOffset(0);

		m_fOffsetCnt = 0.0f;
		m_fCurrentCnt = 0.0f;

		if (CurSplit < Present_Bar.iMaxSplit)
		{
			// More splits remain, so the bar's value becomes the base for the next split; for
			// example, with 2 splits the first one ends at 0.5 and the base becomes 0.5.
			fSavePercentage = Present_Bar.fPercentage;
		}
		else
		{
			// The last split is done, so the bar stops and speed and base return to their defaults
			// for the next bar.
			Present_Bar.bIng = false;

			fSpeed = 1.0f / fMaxTime;
			fSavePercentage = 0.0f;

			if( BarList.Count > 0 )
			{
				Present_Bar = BarList.Dequeue();
				Present_Bar.bIng = true;
				CurSplit = 0;
				// IsSetActive makes the next report show the bar again, and ClearStatus resets the
				// dialog's status.
				IsSetActive = true;
				ClearStatus(); 
			}
		}
	}

    //오프셋을 재조정 해준다.
    public void ResetOffset()
    { 
        // Freezes the current value in fOffset and restarts counting from the last reported count,
        // moving finished splits out of iMaxSplit. For example, 5 splits with CurSplit 2 give
        // iOffsetSplit 2 and iMaxSplit 3, and the next report must name split 2.
        SetOffset(Present_Bar.fPercentage);

		m_fOffsetCnt = m_fCurrentCnt;

        Present_Bar.fPercentage = 0.0f; 
        Present_Bar.iOffsetSplit = CurSplit;
        Present_Bar.iMaxSplit -= CurSplit;
        CurSplit = 0;
		fSavePercentage = 0.0f; 

		IsSetActive = true;
		IsRenderProgress = true;

		float fFreeMemSize = NrTSingleton<NrUtilManager>.Instance.getNrUtil().GetFreeMemInfo();

		// Below 250, in GetFreeMemInfo's units, a system message box is shown; the method
		// continues either way.
		if( fFreeMemSize < 250.0f )
		{
			MessageBox.Type type = MessageBox.Type.MESSAGEBOX_TYPE2;

			string title_str = NTextManager.Instance.GetText("systemlogin", 25);
			string content_str = NTextManager.Instance.GetText("systemlogin", 49);
			NrTSingleton<MessageBox>.Instance.SetMessage(type, null, null, title_str, content_str, null, TsLoadRequest.LoadType.Resources);
		}

		Debug.Log( string.Format( "Memory : {0}", fFreeMemSize.ToString() ));
    }

    #region PROGRESS_BAR
	void SetOffset( float fOffSet )
	{
		Present_Bar.fOffset = fOffSet;
	}

	/// <summary>
	/// The dialog helpers below pick the first-loading or the login dialog by m_bIsFirstLoading,
	/// and do nothing when that dialog is not found.
	/// </summary>
	void SetSubProgressBar(bool bActive)
	{
		if (m_bIsFirstLoading)
		{
			LoadingNew_FirstDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>(string.Empty);
			if (CurrentDlg != null)
				CurrentDlg.SetConditionActive(LoadingNew_FirstDlg.ProgressBarType.PT_SUB, bActive);
		}
		else
		{
			LoginDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
			if (CurrentDlg != null)
				CurrentDlg.SetConditionActive(LoginDlg.ProgressBarType.PT_SUB, bActive);
		}
	}

	void SetActiveProgressBar(bool bActive)
	{
		if (m_bIsFirstLoading)
		{
			LoadingNew_FirstDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>(string.Empty);
			if (CurrentDlg != null)
				CurrentDlg.SetConditionActive(bActive);
		}
		else
		{
			LoginDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
			if (CurrentDlg != null)
				CurrentDlg.SetConditionActive(bActive);
		}
	}

	void ClearStatus()
	{
		if (m_bIsFirstLoading)
		{
			LoadingNew_FirstDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>(string.Empty);
			if (CurrentDlg != null)
				CurrentDlg.ClearStatus();
		}
		else
		{
			LoginDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
			if (CurrentDlg != null)
				CurrentDlg.ClearStatus();
		}
	}
    #endregion
	#endregion
	#region ACCESSOR
	/// <summary>
	/// Sets the progress bar_ percentage.
	/// </summary>
    public void SetProgressBar_Percentage(ProgressBarKind eType, int iSplit, float fPercentage, float fMax, string strMent = "" )
   	{ 
		// Reports are dropped unless a bar runs; a wrong split number or kind is logged and then
		// dropped.
		if( Present_Bar.bIng == false ) 
				return ;
		if( CurSplit + Present_Bar.iOffsetSplit != iSplit )
		{
			Debug.LogError( string.Format("Percentage : {0} Max : {1} iSplit : {2} CurSplit : {3} OffsetSpite : {4}",
			               fPercentage, fMax, iSplit, CurSplit, Present_Bar.iOffsetSplit) );
			return ;
		}

        if (Present_Bar.eType != eType)
        {
			Debug.LogError(string.Format("CurBarType : {0} InPutBarType : {1}", Present_Bar.eType, eType));
            return;
        }


		// The first report after a bar starts, or after ResetOffset, shows the bar and, if
		// bSubLine is set, the sub bar.
		if( IsSetActive == true )
		{
			SetActiveProgressBar(true);
			SetSubProgressBar(Present_Bar.bSubLine);
			IsSetActive = false;
		}

		bSetPercentage = true;

        string strText = string.Empty;

		m_fCurrentCnt = fPercentage;

		// Both count and maximum are measured from the count saved at the last ResetOffset.
		fPercentage = fPercentage - m_fOffsetCnt;
		fMax = fMax - m_fOffsetCnt;

       if (string.IsNullOrEmpty(strMent) == false)
			strText = string.Format("{0} ( {1} )", GetProgressBarMent( eType, CurSplit), strMent);
        else
            strText = GetProgressBarMent(eType, CurSplit);

        // For example, 2 splits and a count of 50 of 100 give a ratio of 0.5 and a split share of
        // 0.25; in input mode the bar shows 0.25 plus the base from finished splits.
        fPercentage = fPercentage / fMax;
		float fSplitPercentage = fPercentage / Present_Bar.iMaxSplit;
		if ( Present_Bar.Bar_Mode == LoginProgress.ProgressBar_Mode.PM_INPUT )
		{
			Present_Bar.fPercentage = fSplitPercentage + fSavePercentage;
			SetPercentage(strText);
		}
		else if ( Present_Bar.Bar_Mode == LoginProgress.ProgressBar_Mode.PM_AUTO )
		{
			// This works out to fSpeed = remain / (remain + delay) / fMaxTime. With the bar at 0.6
			// and a share of 0.2, delay and remain are both 0.4 (1.6 s each), so speed is 0.125,
			// half the default. A bar behind the report gets a negative delay and a higher speed.
			float fDelay = Present_Bar.fPercentage - fSplitPercentage;
			float fUnitPercentage = 1.0f / fMaxTime;
			float fRemainPercentage = 1.0f - Present_Bar.fPercentage;
			float fElapseTime = fRemainPercentage / fUnitPercentage ;
			float fDelayTime = fDelay / fUnitPercentage;
			fSpeed = fRemainPercentage / (fElapseTime + fDelayTime);
		}

		// The split ends once its share reaches 1/iMaxSplit, which happens when the count reaches
		// the maximum.
		if( fSplitPercentage >= ( 1.0f / Present_Bar.iMaxSplit) )
		{
			EndProgressBar();
		}
		
    }

	/// <summary>
	/// Sets the sub bar's value directly; it is independent of the split logic.
	/// </summary>
	public void SetSubProgressBar(float fPercentage)
	{
		if (m_bIsFirstLoading)
		{
			LoadingNew_FirstDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>(string.Empty);
			if (CurrentDlg != null)
				CurrentDlg.Set_Status_Value(LoadingNew_FirstDlg.ProgressBarType.PT_SUB, fPercentage);
		}
		else
		{
			LoginDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
			if (CurrentDlg != null)
				CurrentDlg.Set_Status_Value(LoginDlg.ProgressBarType.PT_SUB, fPercentage);
		}
	}

	/// <summary>
	/// Sets the percentage.
	/// </summary>
	/// <param name="strText">String text.</param>
    void SetPercentage(string strText)
    {
        // Clamps the value to 1 before drawing, and draws only while IsRenderProgress is set,
        // which ResetOffset does.
        if (Present_Bar.fPercentage >= 1.0f)
            Present_Bar.fPercentage = 1.0f;

		if( IsRenderProgress == true )
		{
			if (m_bIsFirstLoading)
			{
				LoadingNew_FirstDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>(string.Empty);
				if (CurrentDlg != null)
				{
					CurrentDlg.Set_Status_Value(LoadingNew_FirstDlg.ProgressBarType.PT_MAIN, Present_Bar.fPercentage);
					CurrentDlg.Set_Status_Text(strText, true);
				}
			}
			else
			{
				LoginDlg CurrentDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
				if (CurrentDlg != null)
				{
					CurrentDlg.Set_Status_Value(LoginDlg.ProgressBarType.PT_MAIN, Present_Bar.fPercentage);
					CurrentDlg.Set_Status_Text(strText, true);
				}
			}
		}
    }

	public bool GetFinishLoading()
	{
		// Counts only queued bars, because the running bar was already dequeued, so this returns
		// true while the last bar is still running.
		return (BarList.Count <= 0);
	}
    #endregion
}
