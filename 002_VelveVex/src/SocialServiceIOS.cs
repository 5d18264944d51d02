/*
 * Reports achievements and leaderboard scores on iOS through Unity's Social API, which is backed
 * by GameCenter. Auth requests authentication, and GameCenterAuthHandler then updates
 * LoginStageWorker's login and message state for either outcome. Achievement and leaderboard
 * requests look up rows by kind in the tables, use each row's strGoogleKey as the service id, and
 * add the new amount to what the service already holds. Reporting and UI calls first check
 * Social.localUser.authenticated through IsUserAuthenticated, so they do nothing until Auth has
 * succeeded. Report results come back to handlers that only log.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

using BaseTable;



// Unity 기능을 이용하는 클래스
//-----------------------------------------------

// 소셜 서비스 - iOS (GameCenter 사용)
//-------------------------------------------
public class SocialServiceIOS : SocialServiceBase
{
    /// <summary>
    /// Pairs an achievement's required amount, taken from the table row's i32Param, with a flag
    /// that is set once the loaded achievement list has matched this id and sent its progress.
    /// </summary>
    private struct IosAchievementInfo
    {
        public int param;
        public bool isProgressed;

        public IosAchievementInfo(int _param, bool _isProgressed)
        {
            param = _param;
            isProgressed = _isProgressed;
        }
    }


    public SocialServiceIOS()
        : base()
    {
    }

    // 인증
    //-----------------------------------------------
    public override void Auth()
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, GameCenterAuthHandler(). Auth()");

        // The result arrives later in GameCenterAuthHandler, which takes the success or failure
        // path.
        Social.localUser.Authenticate(GameCenterAuthHandler);

        // This runs right after the authentication request, whatever its later outcome.
        Debug.Log("MAT_TeldeTec.MATEventCall - IOS");
        MAT_TeldeTec.MATEventCall("Login");
    }


    // 로그아웃
    //-----------------------------------------------
    public override void SignOut()
    {
    }


    // 업적 셋팅 ( 업적종류, 파라미터 )
    //------------------------------------------------------
    public override void AchievementSetting(TableAchievement.eAchievementKind eKind, int i32Param)
    {
        Debug.Log("NORMAL, SocialServceIOS.cs, AchievementSetting()");

        // 유저가 로그인 되어있지 않은 상태 => return;
        if (!NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn()) return;

        // The enum value is used as an int to select the table rows of that achievement kind.
        int _eKind = (int)eKind;
        List<BaseTable.NrAchievement> AList =
            NrTSingleton<TableAchievement>.Instance.GetList(_eKind);

        // Every row of the kind receives the same raw progress amount, and each row turns it into
        // a percentage of its own requirement.
        AchievementReportProgress(AList, i32Param);
    }

    private void AchievementReportProgress(List<BaseTable.NrAchievement> achievementList, int progress)
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, AchievementReportProgress(). achievementId Count : " + achievementList.Count + ", progress : " + progress);
        if (IsUserAuthenticated() == false) return;

        // Loads the player's achievement progress from the service, and the three steps below run
        // inside its callback.
        Social.LoadAchievements(achievements =>
            {
                var checkAchieveInfo = new Dictionary<string, IosAchievementInfo>();

                //1. 달성요구치, 이벤트 진행여부 플래그 저장
                for (int i = -1; ++i < achievementList.Count; )
                {
                    // Each strGoogleKey must be unique within the list, because Dictionary.Add
                    // throws on a duplicate key.
                    checkAchieveInfo.Add(achievementList[i].strGoogleKey, new IosAchievementInfo(achievementList[i].i32Param,false));
                }

                //2. 달성률 계산 & 퍼센티지 전송
                for (int i = -1; ++i < achievements.Length; )
                {
                    if (checkAchieveInfo.ContainsKey(achievements[i].id))
                    {
                        double currentPercent = achievements[i].percentCompleted;
                        // The amount becomes a percentage of the row's requirement and is added to
                        // the stored percentage. For example, with a requirement of 50, progress
                        // of 10 and a current 30%, this gives 20 and then 50. No clamp is applied,
                        // so 90 plus 20 sends 110.
                        double progressPercent = ((double)progress / checkAchieveInfo[achievements[i].id].param) * 100;
                        double resultPercent = currentPercent + progressPercent;
                  
                        //이벤트 진행여부 true
                        var newInfo = new IosAchievementInfo(checkAchieveInfo[achievements[i].id].param, true);
                    
                        //확인완료 했으니까 전송 여부 true로 바꿔서 저장
                        checkAchieveInfo[achievements[i].id] = newInfo;

                        // The int cast truncates, so 33.33 is sent as 33.
                        Social.ReportProgress(achievements[i].id, (int)resultPercent, AchievementReportHandler);

                    }
                }

                //3. 업적 강제 달성
                foreach (var checkList in checkAchieveInfo)
                {
                    // Ids that no loaded achievement matched have no stored progress, so only this
                    // call's share is sent. For example, 10 of 50 sends 20.
                    if (checkList.Value.isProgressed == false)  
                    {                      
                        double progressPercent = ((double)progress / checkList.Value.param) * 100;
                     
                        Social.ReportProgress(checkList.Key, (int)progressPercent, AchievementReportHandler);
                    
                    }

                }
            });
    }



    // 리더보드 셋팅 ( 리더보드종류, 점수 )
    //------------------------------------------------------
    public override void LeaderboardSetting(TableLeaderboard.eLeaderboardKind eKind, int i32Score)
    {
        Debug.Log("NORMAL, SocialServceIOS.cs, LeaderboardSetting()");

        int _eKind = (int)eKind;
        List<BaseTable.NrLeaderboard> AList =
            NrTSingleton<TableLeaderboard>.Instance.GetList(_eKind);

        // Every leaderboard row of the kind gets the same score.
        for (int i = -1; ++i < AList.Count; )
        {
            LeaderboardReportScore(AList[i].strGoogleKey, i32Score);
        }
    }


    //------------------------------------------------------
    public override void AchievementReportProgress(string achievementId, int progress)
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, AchievementReportProgress(). achievementId : " + achievementId + ", progress : " + progress);

        if (IsUserAuthenticated() == false) return;
        // Unlike the list path, progress goes straight through as the percentage, with no
        // conversion against a table requirement.
        Social.ReportProgress(achievementId, progress, AchievementReportHandler);
    }


    // 업적 목록 UI Show
    //------------------------------------------------------
    public override void ShowAchievments()
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, ShowAchievements()");

        if (IsUserAuthenticated() == false) return;
        Social.ShowAchievementsUI();
    }


    // 해당 리더보드에 점수 리포트 보냄
    //------------------------------------------------------
    public override void LeaderboardReportScore(string leaderboardid, int score)
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, LeaderboardReportScore(). leaderboardid : " + leaderboardid + ", score : " + score);

        if (IsUserAuthenticated() == false) return;
        bool alreadyScored = false;

        // Loads the board's scores and, for each entry with a matching leaderboard id, reports the
        // stored value plus the new score, so the board accumulates totals instead of keeping the
        // best single score.
        Social.LoadScores(leaderboardid, scores =>
        {
            for (int i = -1; ++i < scores.Length; )
            {
                if (scores[i].leaderboardID.Equals(leaderboardid))
                {
                    // The score value is a long and is narrowed to int here. For example, 1200
                    // plus 300 reports 1500.
                    int prev_score = (int)scores[i].value;
                    int report_score = prev_score + score;
                    Social.ReportScore(report_score, leaderboardid, LeaderboardReportHandler);
                    alreadyScored = true;
                }
            }            
        });

        if (!alreadyScored)
        {
            Social.ReportScore(score, leaderboardid, LeaderboardReportHandler);
        }
    }

    // 리더보드 UI Show
    //------------------------------------------------------
    public override void ShowLeaderboards()
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, ShowLeaderboards()");

        if (IsUserAuthenticated() == false) return;
        Social.ShowLeaderboardUI();
    }

    // 업적 리포트 핸들러
    //------------------------------------------------------
    private void AchievementReportHandler(bool success)
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, AchievementReportHandler(). Success : " + success);
    }

    // 리더보드 리포트 핸들러
    //------------------------------------------------------
    private void LeaderboardReportHandler(bool success)
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, LeaderboardReportHandler(). Success : " + success);
    }

    // 게임센터 인증 핸들러
    //------------------------------------------------------
    private void GameCenterAuthHandler(bool authSuccess)
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, GameCenterAuthHandler(). AuthHandler : " + authSuccess);

        // Both paths end by turning the loading spinner off, so a pending login screen is released
        // either way.
        if (authSuccess) GameCenterAuthSuccessProcess();
        else GameCenterAuthFailedProcess();
    }

    // 게임센터 인증 성공 처리
    //------------------------------------------------------
    private void GameCenterAuthSuccessProcess()
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, GameCenterAuthSuccessProcess()");

        // 로그인 ID와 PW를 게임센터 ID로.
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(Social.localUser.id);
        // The GameCenter id is used as both the login ID and the password for the later login
        // step.
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(Social.localUser.id);

        Debug.Log("NORMAL, SocialServiceIOS.cs, Social.localUser.id : " + Social.localUser.id);
        Debug.Log("NORMAL, SocialServiceIOS.cs, Social.localUser.userName : " + Social.localUser.userName);

        // 처리를 한다. SignedIn을..
        NrTSingleton<SocialServiceManager>.Instance.CustomSignedIn();

        // 메세지 스테이트도..
        string key = NrTSingleton<LoginStageWorker>.Instance.GetMessageKeyByTtyType();
        // The message key depends on the current tty type, so this success state lands on the
        // entry the login stage is waiting on.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(key, LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);

        // 스핀로딩 off
        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
    }


    // 게임센터 인증 실패 처리
    //------------------------------------------------------
    private void GameCenterAuthFailedProcess()
    {
        Debug.Log("NORMAL, SocialServiceIOS.cs, GameCenterAuthFailedProcess()");

        // 안정성을 확보하기 위해서 낑기는 부분에 ID와 PW를 지워준다.
        NrTSingleton<SocialServiceManager>.Instance.SignOut();

        // 메세지 스테이트도.
        string key = NrTSingleton<LoginStageWorker>.Instance.GetMessageKeyByTtyType();
        // This marks the same key as on the success path, but as failed.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(key, LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);

        // 스핀로딩 off
        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);

        // 메세지 박스를 띄운다.
        string strTitle = ValtaNix.NTextManager.Instance.GetText("systemlogin", 47);
        // The title and message strings come from the "systemlogin" text group.
        string strMessage = ValtaNix.NTextManager.Instance.GetText("systemlogin", 48);

        // No callbacks are attached to either button, so the box only informs the user and
        // triggers no retry.
        NrTSingleton<MessageBox>.Instance.SetMessage(
            MessageBox.Type.MESSAGEBOX_TYPE2,
            (ButtnEventDelegate)null,
            (ButtnEventDelegate)null,
            strTitle,
            strMessage,
            null,
            TsLoadRequest.LoadType.Resources);
    }

    // 유저가 인증 되었는지?
    //------------------------------------------------------
    private bool IsUserAuthenticated()
    {
        // This logs the failure but still returns the flag, so callers simply skip their work.
        if( false == Social.localUser.authenticated )
        {
            Debug.Log("ERROR, SocialServiceIOS.cs, IsUserAuthenticated(). Localuser Not Auth");
        }
        return Social.localUser.authenticated;
    }
}
