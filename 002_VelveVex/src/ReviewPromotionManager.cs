/*
 * Shows the review promotion popup once per login session when either configured quest is complete
 * and the user's REVIEW_POPUP action flag is not set. Setting IsLoginComplete to true starts a
 * timer. Update then checks every 10 seconds until the popup has been handled or IsGetReward is
 * true. CheckReview opens the dialog, sets the action flag on the server and stops further checks
 * until a logout resets the state.
 */
using UnityEngine;
using System;

/// <summary>
/// <para> 리뷰 프로모션 매니저 </para>
/// </summary>
public class ReviewPromotionManager : NrTSingleton<ReviewPromotionManager>
{
    private bool _isLoginComplete = false;
    private bool _isCheckReviewPromotion = false;
    private bool _isGetReward = false;

    private System.DateTime _lastUpdated = System.DateTime.MinValue;

    private ReviewPromotionManager()
    { }

    #region Properties

    /// <summary>
    /// 로그인 완료 여부
    /// </summary>
    public bool IsLoginComplete
    {
        set
        {
            // Stamps the start time whenever the property is set while not logged in, so the first
            // check comes 10 seconds after login.
            if (!_isLoginComplete)
                _lastUpdated = System.DateTime.Now;
            _isLoginComplete = value;

            // Logging out re-enables the check for the next login.
            if (!value)
                _isCheckReviewPromotion = false;
        }
        get
        {
            return _isLoginComplete;
        }
    }

    /// <summary>
    /// 보상을 획득했는지 여부
    /// </summary>
    public bool IsGetReward
    {
        set
        {
            _isGetReward = value;
        }
        get
        {
            return _isGetReward;
        }
    }
    #endregion

    /// <summary>
    /// 초기화
    /// </summary>
    /// <returns></returns>
    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// Update 문
    /// </summary>
    public void Update()
    {
        if (!_isLoginComplete)
            return;

        if (_isGetReward)
            return;

        if (_isCheckReviewPromotion)
            return;

        // Both times are converted to milliseconds: with the last check at 0 ms, a call at 9,999
        // ms returns and one at 10,000 ms checks.
        long nowTick = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        long lastUpdateTick = _lastUpdated.Ticks / System.TimeSpan.TicksPerMillisecond;

        if (nowTick < (lastUpdateTick + 10000)) // 10초
            return;

        CheckReview();
        // The timer restarts after every check, including checks where the conditions were not
        // met.
        _lastUpdated = System.DateTime.Now;
    }

    /// <summary>
    /// 리뷰 프로모션 가능한 콘텐츠인지 체크
    /// </summary>
    /// <returns></returns>
    private bool IsReviewPromotion()
    {
        bool isComplete = false;

        // Either the siege or the PvP quest named by the siege constant table qualifies; a missing
        // constant row counts as not complete.
        BaseTable.NrSiegeConstant executeQuest = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("REVIEW_POPUPCONDITION_SIEGE");
        if (executeQuest != null)
            isComplete = NrTSingleton<QuestManager>.Instance.IsComplete(executeQuest.PARAM_STRING);

        if (!isComplete)
        {
            executeQuest = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("REVIEW_POPUPCONDITION_PVP");
            if (executeQuest != null)
                isComplete = NrTSingleton<QuestManager>.Instance.IsComplete(executeQuest.PARAM_STRING);
        }

        if (!isComplete)
            return false;

        // 보상 획득 여부 체크
        if (NrTSingleton<CUser>.Instance.GetActionFlag((byte)PROTOCOL.GAME.Action.eUSER_ACTION_FLAG.REVIEW_POPUP) == true)
            return false;

        return true;
    }

    /// <summary>
    /// 리뷰 프로모션 팝업 체크
    /// </summary>
    private void CheckReview()
    {
        if (!IsReviewPromotion()) // 지령/PVP 상시 완료
            return;
        string strContent = ValtaNix.NTextManager.Instance.GetText("Interface",  "2043", string.Empty);
        SpecialPanelReviewDlg dlg = UIFormManager.Instance.GetUIForm<SpecialPanelReviewDlg>("SpecialPanel_Review", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SetContents(strContent, 0);
            dlg.Open();
        }

        // 보냄
        _isCheckReviewPromotion = true;

        // The check flag is raised and the REVIEW_POPUP flag request sent even when the dialog
        // could not be obtained, so the popup is not retried this session.
        PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ request = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
        request.actionFlag = (byte)PROTOCOL.GAME.Action.eUSER_ACTION_FLAG.REVIEW_POPUP;
        request.type = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, request);
    }
}
