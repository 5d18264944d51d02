/*
 * Keeps a single hidden GameObject that carries an NPAListener and lives across scene loads, and
 * sends the game's SDK requests to that listener. Init must be called first: before it, the
 * listener is null, and the guarded methods log an error and do nothing while the unguarded ones
 * use it directly. GetNPLoginType and Certification use the listener's login type to choose
 * between linking a guest account and offering a logout.
 */
using ValtaNix;
using NPA;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPASDKManager : NrTSingleton<NPASDKManager>
{
	/// <summary>
	/// Passed to the listener only when CreateNPAGameObject adds it. Changing it later does not
	/// reach an existing listener.
	/// </summary>
	private int BadgeCount;

	/// <summary>
	/// Scene object named _npaObjName. It is kept with DontDestroyOnLoad so the SDK callbacks
	/// survive scene changes.
	/// </summary>
	private GameObject _npaObj;

	private NPAListener _npaListener;

	private readonly string _npaObjName = string.Empty;

	/// <summary>
	/// The constructor is private, so the NrTSingleton base provides the single instance.
	/// </summary>
	private NPASDKManager()
	{
		this._npaObjName = "NPASDKManager";
	}

	/// <summary>
	/// Must run before the other methods use the listener.
	/// </summary>
	public void Init()
	{
		NDebug.Log("Toy SDK : CreateNPAGameObject", new object[0]);
		this.CreateNPAGameObject();
	}

	public void LogOut()
	{
		if (this._npaListener == null)
		{
			Debug.LogError("Toy SDK : ERROR, NPASDKManager.cs, LogOut(), _npaComponent is null");
			return;
		}
		this._npaListener.LogOut();
	}

	public void GetUserInfo()
	{
		if (this._npaListener == null)
		{
			Debug.LogError("Toy SDK : ERROR, NPASDKManager.cs, GetUserInfo(), _npaComponent is null");
			return;
		}
		this._npaListener.GetUserInfo();
	}

	/// <summary>
	/// Calls EnterToy on the listener when one exists. The enter-toy result then starts the login
	/// or user-info step in NPAListener.OnResult.
	/// </summary>
	public void EnterToy()
	{
		if (this._npaListener != null)
		{
			this._npaListener.EnterToy();
			NDebug.LogError("EnterToy Listener is Not NULL", new object[0]);
			return;
		}
		NDebug.LogError("EnterToy Listener is NULL", new object[0]);
	}

	public void ShowFAQ()
	{
		if (this._npaListener == null)
		{
			Debug.LogError("Toy SDK : ERROR, NPASDKManager.cs, ShowFAQ(), _npaComponent is null");
			return;
		}
		this._npaListener.ShowFAQ();
	}

	/// <summary>
	/// Does nothing and logs nothing when there is no listener, unlike the other guarded methods.
	/// </summary>
	public void GetCountryFromServer()
	{
		if (this._npaListener != null)
		{
			this._npaListener.GetCountryFromServer();
		}
	}

	public void SetCountry()
	{
		if (this._npaListener == null)
		{
			Debug.LogError("Toy SDK : ERROR, NPASDKManager.cs, SetCountry(), _npaComponent is null");
			return;
		}
		this._npaListener.SetCountry();
	}

	public void ShowNotice()
	{
		if (this._npaListener == null)
		{
			Debug.LogError("Toy SDK : ERROR, NPASDKManager.cs, ShowNotice(), _npaComponent is null");
			return;
		}
		this._npaListener.ShowNotice();
	}

	/// <summary>
	/// Starts the sequence with a user-info fetch. The listener must already exist.
	/// </summary>
	public void StartUp()
	{
		this._npaListener.StartUpSequence();
	}

	public void ShowPlate()
	{
		// The version, login ID, server name and character name are collected here and passed on
		// as the support-plate fields.
		Debug.Log(string.Format("Toy SDK : NORMAL, NPASDKManager.cs, ShowPlate() - ServerName : {0} NickName : {1}", MainFramework._mainFrameWork.serverName, NrTSingleton<CUser>.Instance.CharName));
		if (this._npaObj == null || this._npaListener == null)
		{
			Debug.LogError("Toy SDK : ERROR, NPASDKManager.cs, ShowPlate(), _npaObj or _npaComponent is Null");
			return;
		}
		this._npaListener.ShowPlate(NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion, NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID(), MainFramework._mainFrameWork.serverName, NrTSingleton<CUser>.Instance.CharName);
	}

	/// <summary>
	/// Guest accounts go to a normal login to link an account. Other accounts get a message box
	/// whose confirm button logs out to the server-change screen.
	/// </summary>
	public void Certification()
	{
		if (this.GetNPLoginType() == NPLoginType.NPLoginTypeGuest)
		{
			if (this._npaListener != null)
			{
				this._npaListener.Login();
			}
		}
		else
		{
			// The title and body come from the System text table. OnClickLogout is the callback
			// for the button.
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnClickLogout), null, NTextManager.Instance.GetText("System", "51", string.Empty), NTextManager.Instance.GetText("System", "52", string.Empty), null);
		}
	}

	private void OnClickLogout(string strData)
	{
		NrTSingleton<LoginStageWorker>.Instance.ServerChangeLogout();
	}

	public void resetBadgeCount(int count)
	{
		this.BadgeCount = count;
	}

	/// <summary>
	/// Always reports success and performs no work.
	/// </summary>
	public bool Initialize()
	{
		return true;
	}

	public NPLoginType GetNPLoginType()
	{
		// Falls back to Default when there is no listener, so Certification then shows the logout
		// box instead of a login.
		NPLoginType result = NPLoginType.NPLoginTypeDefault;
		if (this._npaListener != null)
		{
			result = this._npaListener.GetNPLoginType();
		}
		return result;
	}

	public void showAchievement()
	{
		this._npaListener.showAchievement();
	}

	public void setStepsAchievement(string Achievement_ID)
	{
		this._npaListener.setStepsAchievement(Achievement_ID);
	}

	public void unlockAchievementImmediate(string Achievement_ID)
	{
		this._npaListener.unlockAchievementImmediate(Achievement_ID);
	}

	public void incrementAchievementImmediate(string Achievement_ID, int iStep)
	{
		this._npaListener.incrementAchievementImmediate(Achievement_ID, iStep);
	}

	public void loadAchievementData()
	{
		this._npaListener.loadAchievementData();
	}

	public void showLeaderBoard(string Leaderboard_ID)
	{
		this._npaListener.showLeaderBoard(Leaderboard_ID);
	}

	public void showAllLeaderBoard()
	{
		this._npaListener.showAllLeaderBoard();
	}

	public void showAllLeaderBoard(string LEADERBOARD_ID, int iScore)
	{
		this._npaListener.showAllLeaderBoard(LEADERBOARD_ID, iScore);
	}

	public void loadCurrentPlayerLeaderboardScore(string LEADERBOARD_ID)
	{
		this._npaListener.loadCurrentPlayerLeaderboardScore(LEADERBOARD_ID);
	}

	public void FBLogEvent(string eventName)
	{
		this._npaListener.FBLogEvent(eventName);
	}

	public void FBLogEvent(string eventName, double valueToSum)
	{
		this._npaListener.FBLogEvent(eventName, valueToSum);
	}

	public void FBLogEvent(string eventName, Dictionary<string, string> param)
	{
		this._npaListener.FBLogEvent(eventName, param);
	}

	public void FBLogEvent(string eventName, double valueToSum, Dictionary<string, string> param)
	{
		this._npaListener.FBLogEvent(eventName, valueToSum, param);
	}

	private void CreateNPAGameObject()
	{
		// If an object with this name already exists, the method returns before AddComponent, so
		// it never adds a second listener.
		this._npaObj = GameObject.Find(this._npaObjName);
		if (this._npaObj != null)
		{
			return;
		}
		this._npaObj = new GameObject(this._npaObjName);
		UnityEngine.Object.DontDestroyOnLoad(this._npaObj);
		this._npaListener = this._npaObj.AddComponent<NPAListener>();
		// Uses Unity's implicit bool check on the component. The count is set before Start runs,
		// and Start hands it to the account.
		if (this._npaListener)
		{
			this._npaListener.ResetBadgeCount(this.BadgeCount);
		}
	}
}
