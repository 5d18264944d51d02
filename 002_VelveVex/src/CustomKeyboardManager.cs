/*
 * Wraps a Java-side keyboard object, reached through Unity's Android bridge, and gives C# scripts
 * access to its text, visibility, completion and cursor state. Awake stores the component in the
 * static _instance, then creates and initializes the Java object, so every other member depends on
 * Awake having run first. Each public member first checks the Java reference. When it is missing,
 * the member returns a neutral value (an empty string, false or 0) or does nothing, instead of
 * calling into Java.
 */
using UnityEngine;

public class CustomKeyboardManager : MonoBehaviour
{
	public static CustomKeyboardManager _instance ;

	public static string _keyboardObjectName = "@CustomKeyboardManager"; 

	private AndroidJavaObject _keyboardObject;

    private string androidKeyboardClassName = "com.teldetec.androidkeyboard.UnityKeyboard";

	/// <summary>
	/// Each get and set goes straight to the Java keyboard and nothing is cached in C#, so two
	/// reads while the user is typing can give different text.
	/// </summary>
	public string _Text
	{
		get
		{
			if( null == _keyboardObject )
				return string.Empty;

			return _keyboardObject.Call<string>("GetText") ;

		}

		set
		{
			if( null == _keyboardObject )
				return ;

			_keyboardObject.Call("SetText", value) ;
		}
	}

	void Awake ()
	{
		_instance = this ;

        _keyboardObject = new AndroidJavaObject(androidKeyboardClassName);
        
        if (_keyboardObject == null)
        {
            Debug.LogError("KeyboardObject is Null");
            return;
        }
        _keyboardObject.Call("Init");
	}


    /// <summary>
    /// Unity passes true when the app is paused, so the keyboard is hidden on pause and left alone
    /// on resume.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (!focus)
            return;

        _keyboardObject.Call("Hide");
    }

	public void Open(string text, int keyboardType, bool multiline, bool password, bool hideInput)
	{
		if( null == _keyboardObject )
			return ;

		//for android
		_keyboardObject.Call("Show", text, keyboardType, multiline, password, hideInput);
	}

	public void Hide(string message)
	{
		if( null == _keyboardObject )
			return ;

        Debug.Log("Hide : " + message);
		_keyboardObject.Call("Hide");
	}

	public bool WasCanceled()
	{
		if( null == _keyboardObject )
			return false ;

		return _keyboardObject.Call<bool>("WasCanceled");
	}

	public bool IsActive()
	{
		if( null == _keyboardObject )
			return false ;

		return _keyboardObject.Call<bool>("KeyboardIsActive");
	}

	public bool IsDone()
	{
		if( null == _keyboardObject )
			return false ;

		return _keyboardObject.Call<bool>("IsDone");
	}

    public bool KeyboardIsNULL()
    {
        if (null == _keyboardObject)
            return false;

        return _keyboardObject.Call<bool>("IsNull");

    }

    public void KeyboardSetNULL(string message)
    {
        if (null == _keyboardObject)
            return;

        Debug.Log("KeyboardSetNull : " + message);
        _keyboardObject.Call("SetNull");
    }

	public void SetCursorPosition( int cursorPos )
	{
		if( null == _keyboardObject )
			return ;

		_keyboardObject.Call("SetCursorPosition", cursorPos );
	}

	public int GetCursorStart()
	{
		if( null == _keyboardObject )
			return 0 ;

		return _keyboardObject.Call<int>("GetCursorStart");
	}

	public int GetCursorEnd()
	{
		if( null == _keyboardObject )
			return 0 ;

		return _keyboardObject.Call<int>("GetCursorEnd");
	}
}
