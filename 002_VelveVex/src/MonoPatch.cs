/*
 * Drives startup patching and the first load of game data. Adding the component (OnPatch finds or
 * creates the "MonoPatch" object) runs Awake, which stores the static instance and calls
 * StartPatch. StartPatch checks whether this is the first patch and prepares the loading or login
 * dialog. Outside dev builds it hands the download to NPatchLauncherBehaviour, whose successful
 * finish calls back into ProcessNDTTxtLoad; in dev builds the data load starts directly. The data
 * load ends in Patch_Complete, which sets the static patch_completed flag.
 */
using UnityEngine;
using System.Collections;
using ValtaNix;
using System.IO;
using NPatch;

public class MonoPatch : MonoBehaviour
{
    public static bool b_UsePatch = true;
    public static bool patch_completed;
    public static bool preload_completed;
    public static MonoPatch instance;

    public static bool IS_RECONNECT; // 재접속

    void Awake()
    {
        // instance must be set before StartPatch, because the launcher's finish handler calls
        // MonoPatch.instance.ProcessNDTTxtLoad.
        instance = this;

        StartPatch();
    }

    void StartPatch()
    {
        string _httpPath = DEFINE.PatchDefine.GetRemoteRoot();
        string _localPath = DEFINE.PatchDefine.GetLocalRoot();

        NDebug.Log( " NPatch.Util.IsFirstPatch" );
        // This result chooses both the setup done in InitPatchUI and which dialog is opened below.
        bool bIsFirstPatch = NPatch.Util.IsFirstPatch( _localPath, _httpPath );

        InitPatchUI( bIsFirstPatch );

        NDebug.Log( "MonoPatch _httpPath : {0}", _httpPath );
        NDebug.Log( "MonoPatch _localPath : {0}", _localPath );

        bool bResult = true;
        if( false == GlobalFunc.IsDev() )
        {
            // Passes the product name from build settings as the launcher title and true for both
            // trailing flags.
            NPatchLauncherBehaviour.PatchStart( _localPath, _httpPath, NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().productName, true, true );

        }
        // 최초다운시
        if( true == bIsFirstPatch )
        {
            LoadingNew_FirstDlg dlg = UIFormManager.Instance.OpenUIForm<LoadingNew_FirstDlg>( "Loadingnew_First3" );
            dlg.SetConditionActive( LoadingNew_FirstDlg.ProgressBarType.PT_MAIN, true );
            dlg.Set_Status_Text( "Check patch info...", false );


        }
        // 최초 다운 이외
        else
        {
            LoginDlg dlg = UIFormManager.Instance.OpenUIForm<LoginDlg>( LoginDlg.FORM_NAME );
            dlg.SetConditionActive( LoginDlg.ProgressBarType.PT_MAIN, true );
            dlg.Set_Status_Text( "Check patch info...", false );
        }

        if( false == bResult )
        {
            NDebug.Log( "MonoPatch Eror!!! : {0}", _httpPath );

            NrTSingleton<MessageBox>.Instance.SetMessage(
                MessageBox.Type.MESSAGEBOX_TYPE3
                , null
                , null
                , "MonoPatch Error"
                , "Time Out" );
        }

        // Dev builds skip the launcher, so this is what starts the data load there.
        if( true == GlobalFunc.IsDev() )
        {
            ProcessNDTTxtLoad();
        }
    }

    void InitPatchUI( bool a_bIsFirstPatch )
    {
        LoginDlg dlg = UIFormManager.Instance.GetUIForm<LoginDlg>( LoginDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.Resources );
        dlg.Set_IsServerConnect( true );

        // On a first patch the login dialog is closed, the first-loading text tables are loaded
        // from the APK language folder, and the first-loading dialog is opened instead.
        if( true == a_bIsFirstPatch ) // 최초다운시에는 새로운 로딩창 띄움
        {
            dlg.Close();

            TableTextLoader.Load_LoadingFirstText();

            NrTSingleton<TableFirstLoadInfo>.Instance.LoadTXT( string.Format( "{0}ndt/text/firstloading", NrTSingleton<Language>.Instance.GetAPKLanguageFolder() ) );

            UIFormManager.Instance.OpenUIForm<LoadingNew_FirstDlg>( "Loadingnew_First3" );
            NrTSingleton<LoginStageWorker>.Instance.SetFirstLoadingDlg();
        }
    }

    public IEnumerator ProcessNDTTxtLoadASync()
    {
        NDebug.Log( "ProcessNDTTxtLoad" );

        // A reconnect skips the data load entirely and reports completion at once.
        if( true == IS_RECONNECT ) // 최초 다운 로드이후 접속하는거라면 patch_completed = true;
        {
            Patch_Complete();
            yield break;
        }

        MonoBehaviourSingleTon<LoginProgress>.Instance.StartProgressBar( LoginProgress.ProgressBarKind.PK_GAMEDATA, 7, LoginProgress.ProgressBar_Mode.PM_INPUT, false );
        float fTime = Time.realtimeSinceStartup;

        // Waits for the whole data load; the elapsed real time is then logged in seconds with
        // three decimals.
        yield return StartCoroutine( DataLoadLoop.Load() );

        fTime = Time.realtimeSinceStartup - fTime;
        NDebug.Log( string.Format( "NDT 로드 완료 = {0:F3}", fTime ) );

        Patch_Complete();
    }

    void NDTLoadIncrease( ref float fLoadCnt, float fMax )
    {
        // Counts one more step and reports the new count against fMax, e.g. 2 of 7 becomes 3 of 7.
        fLoadCnt++;
        MonoBehaviourSingleTon<LoginProgress>.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_GAMEDATA, 0, fLoadCnt, fMax, string.Empty );
    }

    public void ProcessNDTTxtLoad()
    {
        StartCoroutine( ProcessNDTTxtLoadASync() );
    }

    void RequestPredownloadFiles()
    {
        // Every queued load sits between BeginProgress and EndProgress. On Android and iOS only
        // entries tagged for that platform are queued; on other platforms every entry is.
        RPU.Service.BeginProgress();

        // 패치인포 기준으로 PreloadManager에 로드리퀘스트 큐 전송
        foreach( string uri in FinalPatchList.Instance.FilesList.Keys )
        {
            // 안드로이드
            if( TsPlatform.IsAndroid && FinalPatchList.Instance.FilesList[uri].ePlatform != Platform.Type.Android )
                continue;

            // 아이폰
            if( TsPlatform.IsIOS && FinalPatchList.Instance.FilesList[uri].ePlatform != Platform.Type.IOS )
                continue;

            RPU.Service.LoadAsyncManagedMode( uri, null, RPU.AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE );
        }

        RPU.Service.EndProgress();
    }

    static public void OnPatch( short _UserSSNID )
    {
        GameObject go = GameObject.Find( "MonoPatch" );
        if( null == go )
        {
            go = new GameObject( "MonoPatch" );
        }
        // Adding the component triggers Awake and so StartPatch; if the object already has one,
        // nothing new runs.
        if( null == go.transform.GetComponent<MonoPatch>() )
        {
            go.AddComponent<MonoPatch>();
        }
    }

    void Update()
    {
        
    }

    void OnGUI()
    {
        
    }

    /// <summary>
    /// 경량압축된 NDT의 경로를 잡아줌
    /// </summary>
    private IEnumerator NDTAssetLoad( string _str, RPU.WWWDownloadCallback _callback )
    {
        // NDTFC appends the platform postfix and ".assetbundle" to "/ndt/" plus the name.
        string url = NDTFC( "/ndt/" + _str );

        RPU.AsyncWait await = RPU.Service.LoadAsyncFromFile( url, _callback, RPU.AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE );

        // Polls once per frame until the file load reports done.
        while( false == await.isDone )
        {
            yield return null;
        }
        Debug.LogError( _str );
    }

    public void Patch_Complete()
    {
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( "PatchWaiting", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS );
        patch_completed = true;	//패치완료
    }

    static public string NDTFC( string NDTFullName )
    {
        string platform = TsPlatform.GetPlatformPostfix();
        string ret = NDTFullName + platform + ".assetbundle";
        Debug.Log( ret );
        return ret;
    }

    static public string GetStrToTxt( string NdtFilePath, string filepath ) // Txt -> GameData인데 꺼내지못하고 문자열로만
    {
        // Without a Startup object the read is skipped and an empty string is returned.
        Startup Startup = Startup.GetStartup();
        if( null == Startup )
        {
            Debug.LogWarning( string.Format( "DevComment2014/1/3/MonoPatch/Helper_TxtToGameData/ _startup == null" ) );
            return string.Empty;
        }

        // 실제로 쓰는건 txt이므로 확장자는 txt이다.
        string sPath = ( NdtFilePath + filepath + ".txt" );
        string Txtdate = string.Empty;
        // FileMode.Open throws if the file is missing; FileShare.ReadWrite lets the read go ahead
        // while another handle has the file open for writing.
        using( FileStream fs = new FileStream( sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
        {
            // Encoding.Default is used unless a byte order mark indicates another encoding.
            using( StreamReader sr = new StreamReader( fs, System.Text.Encoding.Default, true ) )
            {
                Txtdate = sr.ReadToEnd();
                sr.Close();
            }
        }
        return Txtdate;
    }
    static public bool Helper_TxtToGameData( string filepath, ref NDataReader _ndr )
    {
        bool bLoad = false;
        // Sets MD5 on the caller's reader before the path is resolved, since GetDataFilePath
        // receives that flag.
        _ndr.UseMD5 = true;
        // 실제로 쓰는건 txt이므로 확장자는 txt이다.
        string sPath = ( filepath + ".txt" );

        string loadDataFilePath = TsLoader.GetDataFilePath( sPath, _ndr.UseMD5 );

        // Returns true only if the reader's Load succeeds on the resolved path.
        if( _ndr.Load( loadDataFilePath ) )
        {

            bLoad = true;
        }
        return bLoad;
    }
}
