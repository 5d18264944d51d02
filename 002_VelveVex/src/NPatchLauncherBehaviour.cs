/*
 * Hosts the patch launcher's callbacks on a Unity object and turns its progress into login-screen
 * UI. A PatchStart overload creates a fresh persistent object with this component and asks the
 * launcher core to start. Update then reads the stage each frame and calls the matching handler on
 * the main thread. OnCheckStart gates the download on Wi-Fi or a user confirmation,
 * OnProcessAtMainThread updates the progress bars whenever the progress count changes, and
 * OnFinish either shows the error or fills the bar and starts the game data load through
 * MonoPatch.instance.
 */
using UnityEngine;
using NPatch;
using NPatch.Launcher.Task;
using System;

public class NPatchLauncherBehaviour : LauncherHandler
{
    /// <summary>
    /// _wifi_notify makes the mobile-data prompt appear once; _wifi_confirmed is set by that
    /// prompt's confirm callback.
    /// </summary>
    private bool _wifi_notify = false;
    private bool _wifi_confirmed = false;
    /// <summary>
    /// Keeps the patch progress bar from being restarted, since OnCheckStart runs every frame while
    /// the stage is CHECK_START.
    /// </summary>
    private bool bStartProgressBar = false;

    public override void OnCheckStart()
    {
        Debug.Log( "OnCheckStart" );
        if( false == bStartProgressBar )
        {
            MonoBehaviourSingleTon<LoginProgress>.Instance.StartProgressBar( LoginProgress.ProgressBarKind.PK_PATCH, 1, LoginProgress.ProgressBar_Mode.PM_INPUT, true );
            bStartProgressBar = true;
        }

        // 개발버젼 or PC버젼은 와이파이 체크 패스함
        if( true == TsPlatform.IsEditor )
        {
            // In the editor the check succeeds without looking at the network.
            taskResult = TaskResult.SUCCESS;
            return;
        }

        // On Wi-Fi any open message boxes are closed and the check passes.
        if( NrTSingleton<NrUtilManager>.Instance.getNrUtil().IsWifiConnect() == true )
        {
            NrTSingleton<MessageBox>.Instance.CloseAllMessageBox();
            taskResult = TaskResult.SUCCESS;
            return;
        }
        else
        {
            if( _wifi_notify == false )
            {
                // "다운로드 할 용량이 있음." 표시

                // 확인창 
                string title            = ValtaNix.NTextManager.Instance.GetText( "Systemlogin", "25" );
                string desc             = ValtaNix.NTextManager.Instance.GetText( "Systemlogin", "26" );

                string descWithDownSize = string.Empty;

                // Converts bytes to megabytes: 52428800 bytes shows as 50.00 in the prompt's
                // "param" slot.
                float totalDownloadSize = Launcher.Instance._status.totalDownloadSize / 1024.0f / 1024.0f;
                string totalDownloadSizeString = string.Format( "{0:F2}", totalDownloadSize );

                NrTSingleton<CTextParser>.Instance.ReplaceParam( ref descWithDownSize, desc, "param", totalDownloadSizeString );

                var messageType = MessageBox.Type.MESSAGEBOX_TYPE2;
                NrTSingleton<MessageBox>.Instance.SetMessage( messageType
                    , on_wifi_confirm
                    , null
                    , title
                    , descWithDownSize );

                // The prompt's close button is hidden for this message type.
                NrTSingleton<MessageBox>.Instance.ActiveCloseButton(messageType, false);

                _wifi_notify = true;
            }

            // Until the user confirms, WAIT_MAIN is reported; the prompt is not shown again on
            // later calls.
            taskResult = _wifi_confirmed ? TaskResult.SUCCESS : TaskResult.WAIT_MAIN;
        }
    }

    void on_wifi_confirm(string userdata)
    {
        _wifi_confirmed = true;
    }

    public override void OnProcessAtMainThread( Status status )
    {
        // "파일 다운로드"
        if( Launcher.Instance._status.taskType == TASKTYPE.DOWNLOAD )
        {
            // Both sizes are shown in megabytes with two decimals. The main bar gets processed and
            // total in the same unit, and the sub bar is reset to zero.
            string sOn_Off = string.Format( "{0:F2} MB / {1:F2} MB", Launcher.Instance._status.totalDownloadProcessedSize / 1024f / 1024f, Launcher.Instance._status.totalDownloadSize / 1024f / 1024f );


            MonoBehaviourSingleTon<LoginProgress>.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_PATCH, 0, Launcher.Instance._status.totalDownloadProcessedSize / 1024f / 1024f, Launcher.Instance._status.totalDownloadSize / 1024f / 1024f, sOn_Off );
            MonoBehaviourSingleTon<LoginProgress>.Instance.SetSubProgressBar( 0 );
        }
        // "파일 설치"
        else if( Launcher.Instance._status.taskType == TASKTYPE.INSTALLPACK  )
        {
            // The megabyte conversions cancel out, so this is the plain processed fraction: 30 MB
            // of 120 MB gives 0.25.
            float fValue = ( Launcher.Instance._status.packInstallProcessedSize / 1024f / 1024f ) / ( Launcher.Instance._status.packInstallSize / 1024f / 1024f );
            MonoBehaviourSingleTon<LoginProgress>.Instance.SetSubProgressBar( fValue );
        }
    }

    public override void OnStartDownloadPack( string fileName, int order )
    {
        Debug.Log( "OnStartDownloadPack(다운로드 스타트) : " + fileName + " order : " + order );
    }

    public override void OnStartInstallPack( string fileName, int order )
    {
        Debug.Log( "OnStartInstallPack(설치 스타트) : " + fileName + " order : " + order );
    }

    public override void OnEndPrepack()
    {
        Debug.Log( "프리팩 데이터 파일 다운 완료" );
        // 데이터 파일을 완전히 다운 하고 나면 호출됨 끝나기 바로 직전?처럼 보이는데 조금 다름 여기서 ndt img lua파일 검사하고 끝남
        // 다운로드 받고 나면 이후 스텝으로 넘어가기 전에 1회 호출됨 
    }

    public override void OnFinish( ERRORLEVEL errorLevel, string errorString ) // 최종 종료시
    {
        // When GameHelperLoop is set nothing below runs, including the data load.
        if( true == GlobalFunc.GameHelperLoop )  // 헬퍼로 로딩하는 경우는 열지 않는다 
            return;
        
        Debug.Log( "OnFinish - " + errorLevel );

        // 치명적인 에러 발생했을경우는 표시한다.
        if( errorLevel > ERRORLEVEL.SUCCESS )
        {
            // The failure text goes to whichever dialog this login flow is using, which is
            // reopened if hidden.
            bool firstloading = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading();

            if( firstloading == true )
            {
                LoadingNew_FirstDlg dlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>( string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None );
                if( dlg.Visible == false )
                {
                    dlg.Open();
                }

                dlg.Set_Status_Text( string.Format( "Patch failed...! - {0}", errorString ), true );
            }
            else
            {
                LoginDlg dlg = UIFormManager.Instance.GetUIForm<LoginDlg>( LoginDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None );
                if( dlg.Visible == false )
                {
                    dlg.Open();
                }

                dlg.Set_Status_Text( string.Format( "Patch failed...! - {0}", errorString ), true );
            }
        }
        else
        {
            { // 로딩바 채우기
                // On success the bar is forced full, showing the total over the total.
                string sOnOff = string.Format( "{0:F2} MB / {1:F2} MB", Launcher.Instance._status.totalDownloadSize / 1024f / 1024f, Launcher.Instance._status.totalDownloadSize / 1024f / 1024f );
                // UI PATCH 마무리쪽 (기본데이터 파일 체크 )
                MonoBehaviourSingleTon<LoginProgress>.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_PATCH, 0, 1f, 1f, sOnOff );
                MonoBehaviourSingleTon<LoginProgress>.Instance.SetSubProgressBar( 1f );
            }

            // MonoPatch.instance must already exist; it is set in MonoPatch.Awake before the
            // launcher is started.
            MonoPatch.instance.ProcessNDTTxtLoad();

            // scan될때 다운로드파일이 0이면 다운로드X로 인식만 함 칼같이 구분을 이용.

            if( Launcher.Instance._status.totalDownloadSize > 0 )
            {
                // These analytics events fire only when something was actually downloaded.
                MAT_TeldeTec.MATEventCall("Content DL end");
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog( "최초 다운로드 완료" );
            }
        }
    }

    public static void PatchStart(
        string local_root,
        string url_root,
        string title,
        bool _isCallPrepackEndFuncOnlyFirstPatch
        )
    {
        // The shorter overloads pass false for notiOnlyDownloadSize and an empty string for
        // apkVersion.
        PatchStart( local_root, url_root, title, false, _isCallPrepackEndFuncOnlyFirstPatch );
    }

    public static void PatchStart(
        string local_root,
        string url_root,
        string title,
        bool notiOnlyDownloadSize,
        bool _isCallPrepackEndFuncOnlyFirstPatch
        )
    {
        PatchStart(local_root, url_root, title, notiOnlyDownloadSize, _isCallPrepackEndFuncOnlyFirstPatch, string.Empty);
    }

    public static void PatchStart(
        string local_root,
        string url_root,
        string title,
        bool notiOnlyDownloadSize,
        bool _isCallPrepackEndFuncOnlyFirstPatch,
        string apkVersion
        )
    {
        // Each call builds a new host object through CreateInstance.
        CreateInstance();

        WWWBehaviour.CreateInstance();

        // isRunning is cleared first and then set to whatever the core's PatchStart returns; the
        // core receives this behaviour as its handler.
        _launcherBehaviour.isRunning = false;
        _launcherBehaviour.isFinish = false;
        _launcherBehaviour.isRunning = _launcherBehaviour.LanucherCore.PatchStart( local_root,
                                                                                   url_root,
                                                                                   _launcherBehaviour,
                                                                                   title,
                                                                                   notiOnlyDownloadSize, 
                                                                                   _isCallPrepackEndFuncOnlyFirstPatch,
                                                                                   false,
                                                                                   apkVersion );
    }

    private static void CreateInstance()
    {
        NDebug.Log( "NPatchLauncherBehaviour" );
        _owner = new GameObject( "@NPatchLauncherBehaviour" );
        _launcherBehaviour = _owner.AddComponent<NPatchLauncherBehaviour>();
        _owner.SetActive( true );
        // DontDestroyOnLoad keeps the host alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad( _owner );
    }

    public void Update()
    {
        // CHECK_USER_CONFIRM and any stage not listed do nothing here.
        switch( stage )
        {
            case NPATCHSTAGE.CHECK_START:
                OnCheckStart();
                break;

            case NPATCHSTAGE.CHECK_USER_CONFIRM:
                break;

            case NPATCHSTAGE.UPDATE_DATA:
                OnEndPrepack();
                // Moving on to CHECK_USER_CONFIRM makes OnEndPrepack run once each time
                // UPDATE_DATA is reached.
                stage = NPATCHSTAGE.CHECK_USER_CONFIRM;
                break;

            case NPATCHSTAGE.FINISH:
                isFinish = true;
                OnFinish( errorLevel, errorString );
                // Both the core's stage and this one move to PATCH_COMPLETED, so OnFinish runs a
                // single time.
                LanucherCore.Stage = NPATCHSTAGE.PATCH_COMPLETED;
                stage = NPATCHSTAGE.PATCH_COMPLETED;
                break;
        }

        // Progress is pushed to the UI only when nowCount has changed since the last frame.
        if( nowCount != preCount )
        {
            OnProcessAtMainThread( status );
            preCount = nowCount;
        }
    }

    void OnApplicationQuit()
    {
        // Quitting aborts the launcher's worker thread and sends "cancel" to the launcher's
        // notifier.
        _launcherBehaviour.LanucherCore.thread.Abort();
        Launcher._npatchNoti.Call( "cancel" );
    }
}
