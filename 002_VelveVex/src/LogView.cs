/*
 * Collects every message passed to Unity's log callback into one static string and shows it in an
 * on-screen scroll area behind a toggle. LogStart finds or creates a single object named
 * "@LogViewer" that carries this component. Its Start registers HandleLog, which appends each
 * message plus a newline, and OnGUI draws the text only while the toggle is on.
 */
using UnityEngine;

public class LogView : MonoBehaviour
{
    private static string myLog;
    private bool isLogView;
    public static LogView Singleton;
    private static GameObject parentgob;
    private static string _strViewer = "@LogViewer";
    static public void LogStart()
    {
        NDebug.LogWarning( "DevComment2013/12/26/LogView/LogStart/ " );

        // Looking the object up by name first keeps repeated calls from adding a second viewer.
        GameObject go = GameObject.Find( _strViewer );
        if( null == go )
        {
            go = new GameObject( _strViewer );
            go.AddComponent<LogView>();
        }
    }

    private string output = string.Empty;
    private string strFilter = string.Empty;
    /// <summary>
    /// Sized once from the screen when the component is created: on a 1280x720 screen the area is
    /// 1230 wide and 470 tall, starting 200 pixels down.
    /// </summary>
    private Rect ScrollViewArea = new Rect( 10, 200, Screen.width - 50, Screen.height - 50 - 200 );
    private Vector2 _scrollVector = Vector2.zero;
    GUIStyle _scrollguiStyle;
    void OnEnable()
    {
    }

    void Awake()
    {
    }

    void Start()
    {
        DontDestroyOnLoad( this );
        Application.RegisterLogCallback( new Application.LogCallback( HandleLog ) );

        _scrollguiStyle = new GUIStyle();
        _scrollguiStyle.fontSize = 30;
        _scrollguiStyle.normal.textColor = Color.white;
    }
    void OnDisable()
    {
        // Clearing the callback on disable stops HandleLog from running while the component is
        // off.
        Application.RegisterLogCallback( null );
    }

    void HandleLog( string logString, string stackTrace, LogType type )
    {
        output = logString;
        myLog = string.Format( "{0}{1}{2}", myLog, output, "\n" );
    }

    void OnGUI()
    {
        isLogView = GUI.Toggle( new Rect( 0, 0, 30, 30 ), isLogView, string.Empty );
        if( false == isLogView )
            return;
        strFilter = GUI.TextField( new Rect( 0, 30, 30, 30 ), strFilter, (int)200 );
        if( GUI.Button( new Rect( 0, 40, 100, 40 ), "Load" ) )
        {
            Debug.LogWarning( "UpdateNotify Call" );
        }
        GUILayout.BeginArea( ScrollViewArea );
        _scrollVector = GUILayout.BeginScrollView( _scrollVector, _scrollguiStyle );
        // Assigning the TextArea result back keeps any on-screen edits in the log.
        myLog = GUILayout.TextArea( myLog, _scrollguiStyle );
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }
}
