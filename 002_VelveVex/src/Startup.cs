/*
 * Sets the app up when the scene starts. Awake fixes resource load types, auto-login, the saved
 * quality level, orientation, resolution, frame and quality settings, and initializes a set of
 * managers. Start then finds or builds the scene objects that outlive scene loads and reserves a
 * move to LoginStage. QualityInitialize saves a hardware-based quality level only when none is
 * stored. The public helpers read startup options from PlayerPrefs and find this component on the
 * @Startup object.
 */
using UnityEngine;
using System;


public class Startup : MonoBehaviour {
    private readonly string MAIN_GO_NAME = "@MainFrameWork";
    private readonly string UI_ROOT_NAME = "UI Root (2D)";
    private readonly string UIEVENT_NAME = "UIEvent";

    public bool AutoLogin = true;

    public string LOAD_LOCAL_PATH       = string.Empty;

    [HideInInspector]
        public string key_LocalPath = "LOAD_LOCAL_PATH";
    [HideInInspector]
        public string key_AutoLogin = "AutoLogin";

    /// <summary>
    /// Runs first in Awake, so the loader root and the synchronous asset bundle mode for objects,
    /// sounds and scenes are set before the managers later in Awake are initialized.
    /// </summary>
    void ResLoadTypeSettings()
    {

        TsLoader.localRoot = Application.persistentDataPath;
        TsLoaderManager.Instance.ObjectLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
        TsLoaderManager.Instance.SoundLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
        TsLoaderManager.Instance.SceneLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
    }
    void Awake()
    {
        ResLoadTypeSettings();

        NrTSingleton<AndroidNavigationBarManager>.Instance.DisableNavUI();

        // When GlobalFunc.IsDev() is true auto-login is turned off, otherwise on; the public
        // AutoLogin field plays no part here.
        if (GlobalFunc.IsDev())
        {
            NrTSingleton<LoginStageWorker>.Instance.SetAutoLogin(false);
        }
        else
        {    //릴리즈
            NrTSingleton<LoginStageWorker>.Instance.SetAutoLogin(true);
        }


        QualityInitialize();

        string shaderPath; // Shader 초기화
        shaderPath = Application.persistentDataPath + "/shader";

        // Any shader folder under persistentDataPath is removed, with all its contents, on every
        // launch.
        if (System.IO.Directory.Exists(shaderPath))
        {
            System.IO.Directory.Delete(shaderPath, true);
        }

        // Locks the screen to the landscape side the device is held in; any other orientation,
        // such as portrait or face up, leaves Screen.orientation unchanged.
        DeviceOrientation deviceOrientation = UnityEngine.Input.deviceOrientation;

        if (deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        else if (deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }

        float MAX_WIDTH = 1280f;

        // Caps the width at 1280 and keeps the aspect ratio: a 1920x1080 screen gives ratio 0.5625
        // and becomes 1280x720 full screen, while screens 1280 wide or less are left alone.
        if (Screen.width > (int)MAX_WIDTH)
        {
            float ratio = (float)(Screen.height) / (float)(Screen.width);

            Screen.SetResolution((int)MAX_WIDTH, (int)(MAX_WIDTH * ratio), true);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        QualitySettings.SetQualityLevel(3);
        QualitySettings.antiAliasing = 0;
        QualitySettings.pixelLightCount = 0;
        QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
        QualitySettings.vSyncCount = 0;
        FrameLimitManager.Instance.SetDefaultFrame(30);
        FrameLimitManager.Instance.TakeOffFrame();
        MonoBehaviourSingleTon<QualityManager>.Instance.Initialize();

        ChatManager.Instance.Initialize();

        NrTSingleton<NrUtilManager>.Instance.Initialize();
        NrTSingleton<NrPushManager>.Instance.Initialize();

        MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Initialize();

        GmDebugDlg.InitData();
    }

    void Start()
    {
        // Reuses an existing @MainFramework object, otherwise creates one and attaches
        // MainFramework.
        GameObject mainObj = GameObject.Find(MAIN_GO_NAME);
        if (null == mainObj)
        {
            mainObj = new GameObject(MAIN_GO_NAME);

            mainObj.AddComponent<MainFramework>();
        }

        GameObject debugGO = GameObject.Find("@TsLogSystem");
        if (debugGO != null)
        {
            Destroy(debugGO);
        }

        // The UI root and UIEvent objects, and the keyboard and GarleDex objects created below,
        // are kept alive across scene loads.
        GameObject UIRootGo = GameObject.Find(UI_ROOT_NAME);
        if (UIRootGo != null)
        {
            DontDestroyOnLoad(UIRootGo);
        }

        GameObject UIEventGo = GameObject.Find(UIEVENT_NAME);
        DontDestroyOnLoad(UIEventGo);

        GameObject customKeyboardGameObject = new GameObject(CustomKeyboardManager._keyboardObjectName);

        if (customKeyboardGameObject != null)
        {
            customKeyboardGameObject.AddComponent<CustomKeyboardManager>();              
            DontDestroyOnLoad(customKeyboardGameObject);
        }

        GameObject garleDexGame = new GameObject(GarleDexManager._garleDexObjectName);

        if (garleDexGame != null)
        {
            garleDexGame.AddComponent<GarleDexManager>();
            DontDestroyOnLoad(garleDexGame);
        }
        
        MAT_TeldeTec.Init();

        Debug.Log("Set Gcm Sender");
        TapjoyUnity.Tapjoy.SetGcmSender("YOUR_GCM_SENDER_ID");

        GameMessage.Private.FacadeHandler.Init();

        //.. 이동 직전에 StageSystem에 reserve해둔다

        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new LoginStage());
    }

    void Update()
    {
    }

    /// <summary>
    /// A missing AutoLogin key counts as "False", and a stored value other than exactly "True" or
    /// "False" leaves AutoLogin as it was.
    /// </summary>
    public void SetStartupOptionFromLocal()
    {

        LOAD_LOCAL_PATH = PlayerPrefs.GetString(key_LocalPath, "D:\\Project\\Project_TT\\TT_Data\\dev");
        string autoLogin = PlayerPrefs.GetString(key_AutoLogin, "False");
        if (autoLogin.Equals("True"))
        {
            AutoLogin = true;
        }
        else if (autoLogin.Equals("False"))
        {

            AutoLogin = false;
        }

    }


    public static Startup GetStartup()
    {
        GameObject mainObj = GameObject.Find("@Startup");
        if (null == mainObj)
        {
            NDebug.Log("mianObj is null.");
            return null;
        }

        Startup mainComponent = mainObj.GetComponent<Startup>();
        if (null == mainComponent)
        {
            NDebug.Log("main framework is null.");
            return null;
        }

        return mainComponent;
    }
    float Clamp1(float value)
    {
        if (value < 0) return 0.0f;
        if (value > 1) return 1.0f;
        return value;
    }
    /// <summary>
    /// Acts only when the QualitySetting preference is absent or negative; a saved value of zero or
    /// more is left as it is.
    /// </summary>
    void QualityInitialize()
    {
        int QualityValue = PlayerPrefs.GetInt("QualitySetting", -1);

        if(QualityValue < 0)
        {
            //캐시파일이 없을 경우 자동설정
            float score = 0;
            int memSize = SystemInfo.systemMemorySize;
            int gfxMemSize = SystemInfo.graphicsMemorySize;
            int cpuCount = SystemInfo.processorCount;
            int maxTextureSize = SystemInfo.maxTextureSize;
            long resPixelCount = Screen.width * Screen.height;

            // Weights sum to 100: memory 30, graphics memory 20, cores 30, max texture 10, screen
            // pixels 10. Example: 4096 MB, 512 MB, 4 cores, 8192 texture and 1920x1080 give 30 +
            // 10 + 15 + 10 + 5.625 = 70.625, which is MID.
            score += 30.0f * Clamp1(memSize / 2600.0f);
            score += 20.0f * Clamp1(gfxMemSize / 1024.0f);
            score += 30.0f * Clamp1(cpuCount / 8.0f);
            score += 10.0f * Clamp1(maxTextureSize / 8192.0f);
            score += 10.0f * Clamp1(resPixelCount / (2560.0f * 1440.0f));

            // 90 or more is HIGH, 70 up to 90 is MID, anything lower is LOW.
            if (score >= 90.0f) QualityValue = (int)QUALITY.HIGH;
            else if (score >= 70.0f) QualityValue = (int)QUALITY.MID;
            else QualityValue = (int)QUALITY.LOW;

            PlayerPrefs.SetInt("QualitySetting", QualityValue);
        }
    }
}
