/*
 * Receives every callback from the NPAccount SDK and routes each result by its request tag. Login,
 * user-info and enter-toy results work as a loop through the shared m_bUserInfoCall flag. A failed
 * user-info fetch or an enter-toy result sets the flag and starts a login. A login success is
 * accepted only while the flag is set; it then clears the flag and fetches user info again. A
 * user-info success passes the account number and token to the game server and records the
 * membership type. The remaining public methods pass achievement, leaderboard, country, notice and
 * event-log calls straight to the account.
 */
using ValtaNix;
using NPA;
using PROTOCOL.GAME;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPAListener : MonoBehaviour, INPListenerType, INPListener, INPRecvNotificationListener, INPGCMListener, INPBannerListener, INPEndingBannerListener, INPOnCloseListener, INPPlateListener
{
	/// <summary>
	/// Badge count handed to the account in Start. NPASDKManager sets it through ResetBadgeCount
	/// right after AddComponent, which is before Start runs.
	/// </summary>
	private int BadgeCount;

	/// <summary>
	/// Set when a login is expected: after a failed user-info fetch and after an enter-toy result.
	/// A login success that arrives while this is false is turned into a logout.
	/// </summary>
	private bool m_bUserInfoCall;

	/// <summary>
	/// Taken from NPAccount.Instance in Start. Several methods fetch it themselves when they are
	/// called before Start has run.
	/// </summary>
	private NPAccount account;

	/// <summary>
	/// Membership type parsed from the user-info result. It keeps NotLogined until a user-info
	/// fetch succeeds.
	/// </summary>
	private NPLoginType m_eLoginType = NPLoginType.NPLoginTypeNotLogined;

	private void Start()
	{
		Debug.Log("Toy SDK : Get NPAccount() ");
		this.account = NPAccount.Instance;
		// Uses whatever BadgeCount was set between AddComponent and this first Start call.
		this.account.ResetBadgeCount(this.BadgeCount);
		this.account.FBActivateApp();
	}

	public void StartUpSequence()
	{
		this.GetUserInfo();
	}

	public void interLockSequence()
	{
		this.Login();
	}

	/// <summary>
	/// A single entry point for all SDK results. An errorCode of 0 means success in each branch.
	/// The full result JSON is turned into text once and used in the log lines.
	/// </summary>
	public void OnResult(NPResult npResult)
	{
		int integer = npResult.resultJson["errorCode"].AsInt;
		string text = npResult.resultJson.ToString();
		Debug.Log(string.Format("Toy SDK : RequestTag - {0}", npResult.requestTag));
		switch (npResult.requestTag)
		{
		case NPRequestTypeTag.NPRequestTypeLoginWithEmail:
		case NPRequestTypeTag.NPRequestTypeLoginWithNaverChannel:
		case NPRequestTypeTag.NPRequestTypeLoginWithKakao:
		case NPRequestTypeTag.NPRequestTypeLoginWithGPlus:
		case NPRequestTypeTag.NPRequestTypeLoginWithFB:
		case NPRequestTypeTag.NPRequestTypeLoginWithGuest:
		case NPRequestTypeTag.NPRequestTypeLoginWithNX:
		case NPRequestTypeTag.NPRequestTypeLogin:
			// A success with the flag set clears it, registers push notifications with this
			// listener, and asks again for user info. That fetch's own success path then sends the
			// verify-token request.
			if (integer == 0)
			{
				if (npResult.requestTag == NPRequestTypeTag.NPRequestTypeLoginWithGuest)
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("토이 약관 완료");
				}
				// A login that no flagged step asked for is treated as stale and sends the game
				// back to the login stage.
				if (!this.GetUserInfoCall())
				{
					NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
					return;
				}
				this.SetUserInfoCall(false);
				Debug.Log("Toy SDK : Login SUCCESS : " + text);
				this.account.pushInit(this, string.Empty);
				this.GetUserInfo();
				return;
			}
			else if (integer == 1301)
			{
				Debug.Log("Toy SDK : Login RecoverUser" + text);
				this.account.RecoverUser(this);
			}
			else if (integer == 1202)
			{
				Debug.Log("Toy SDK : Login ResolveAlreadyLoginedUser" + text);
				this.account.ResolveAlreadyLoginedUser(this);
			}
			else if (integer == 10011)
			{
				Debug.Log("Toy SDK : Login CODE_ALREADY_LOGIN" + text);
				NrTSingleton<LoginStageWorker>.Instance.ServerChangeLogout();
			}
			else
			{
				Debug.Log("Toy SDK : Login FAILED" + text);
			}
			// Every failed login, whatever the code, re-enables the server-change control on the
			// login dialog if that dialog is open.
			if (integer != 0)
			{
				LoginDlg loginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
				if (loginDlg != null)
				{
					loginDlg.SetActiveServerChangeControl(true);
				}
			}
			break;
		case NPRequestTypeTag.NPRequestTypeGetUserInfo:
			if (integer == 0)
			{
				Debug.Log("Toy SDK : GetUserInfo SUCCESS : " + text);
				// npsn is converted with Convert.ToInt64 before the verify request. A missing or
				// non-numeric value would throw here, before the flag is cleared.
				string npsn = (string)npResult.resultJson["result"]["npsn"];
				string npToken = (string)npResult.resultJson["result"]["npToken"];
				string s = (string)npResult.resultJson["result"]["npsnUserInfo"]["memType"];
				ValtaNix.CyletixAgent.Connector.Instance.NPA_Verify_Token_REQ(Convert.ToInt64(npsn), npToken);
				this.SetUserInfoCall(false);
				// Only the memType parse is guarded, so a bad value is logged and m_eLoginType
				// keeps its previous value.
				try
				{
					this.m_eLoginType = (NPLoginType)int.Parse(s);
					Debug.Log(string.Format("NPRequestTypeGetUserInfo NPMEMTYPE : {0}", s));
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Cohort((int)this.m_eLoginType, "이용 계정 종류");
				}
				catch (Exception message)
				{
					Debug.LogError(message);
				}
				return;
			}
			// Auth-crash errors and other failures take the same path. Both set the flag so the
			// guest login result that follows passes the check above.
			if (this.account.isAuthCrashError(integer))
			{
				Debug.Log("Toy SDK : GetUserInfo AUTH CRASH : " + text);
				this.SetUserInfoCall(true);
				this.LoginGuest();
				return;
			}
			Debug.Log("Toy SDK : GetUserInfo FAILED : " + text);
			this.SetUserInfoCall(true);
			this.LoginGuest();
			break;
		case NPRequestTypeTag.NPRequestTypeLogout:
		case NPRequestTypeTag.NPRequestTypeUnregisterSVC:
			if (integer == 0)
			{
				Debug.Log("Toy SDK : LogOut SUCCESS : " + text);
				return;
			}
			if (this.account.isAuthCrashError(integer))
			{
				Debug.Log("Toy SDK : LogOut AUTH CRASH : " + text);
				return;
			}
			Debug.Log("Toy SDK : LogOut FAILED : " + text);
			break;
		case NPRequestTypeTag.NPRequestTypeEnterToy:
			// The login type the login stage picked decides the next call: a guest login, a
			// default login, or otherwise just a user-info fetch.
			switch (NrTSingleton<LoginStageWorker>.Instance.GetSelectLoginType())
			{
			case NPLoginType.NPLoginTypeGuest:
				this.LoginGuest();
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Starting as a guest");
				break;
			case NPLoginType.NPLoginTypeDefault:
				this.Login();
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Accounts Linked");
				break;
			default:
				this.GetUserInfo();
				break;
			}
			// The pick is reset so a later enter-toy does not reuse it, and the flag is set so the
			// coming login success is accepted.
			NrTSingleton<LoginStageWorker>.Instance.SetSelectLoginType(NPLoginType.NPLoginTypeNotLogined);
			this.SetUserInfoCall(true);
			break;
		case NPRequestTypeTag.NPRequestTypeGetCountry:
			if (integer == 0)
			{
				// The country string is stored locally and sent to the auth server with the user
				// serial number. The login stage is then told whether the country reply arrived.
				string text2 = (string)npResult.resultJson["result"]["country"];
				Debug.Log("Toy SDK : Country : " + text2);
				NrTSingleton<LoginStageWorker>.Instance.SetNation(text2);
				ValtaNix.AuthServer.Connector.Instance.NationSet(Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), text2);
				NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("CountryFromServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
			}
			else
			{
				NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("CountryFromServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
			}
			break;
		case NPRequestTypeTag.NPRequestTypeAgreeTerms:
			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("토이 약관 완료");
			Debug.Log("Toy SDK : AgreeTerms");
			break;
		case NPRequestTypeTag.NPRequestTypeGameServiceScreen:
			NDebug.Log("Google Log : NPRequestTypeGameServiceScreen", new object[0]);
			break;
		case NPRequestTypeTag.IncrementAchievementImmediate:
			NDebug.Log("Google Log : IncrementAchievementImmediate", new object[0]);
			break;
		case NPRequestTypeTag.UnlockAchievementImmediate:
			NDebug.Log("Google Log : UnlockAchievementImmediate", new object[0]);
			break;
		case NPRequestTypeTag.LoadAchievementData:
			NDebug.Log("Google Log : LoadAchievementData", new object[0]);
			break;
		case NPRequestTypeTag.SubmitScoreImmediate:
			NDebug.Log("Google Log : SubmitScoreImmediate", new object[0]);
			break;
		case NPRequestTypeTag.LoadCurrentPlayerScore:
			NDebug.Log("Google Log : LoadCurrentPlayerScore", new object[0]);
			break;
		// Tags not listed here are ignored.
		default:
			return;
		}
	}

	public void Login()
	{
		Debug.Log("Toy SDK : Login Call");
		this.account.Login(this);
	}

	public void LoginGuest()
	{
		Debug.Log("Toy SDK : Guest Login Call");
		this.account.Login(NPLoginType.NPLoginTypeGuest, this);
	}

	public bool GetUserInfoCall()
	{
		return this.m_bUserInfoCall;
	}

	public void SetUserInfoCall(bool bCall)
	{
		this.m_bUserInfoCall = bCall;
		Debug.Log(string.Format("Toy SDK : SetUserInfoCall : {0}", bCall));
	}

	/// <summary>
	/// Fetches the account when needed, because StartUpSequence can be called before Start has set
	/// it.
	/// </summary>
	public void GetUserInfo()
	{
		Debug.Log("Toy SDK : GetUserInfo Call");
		if (this.account == null)
		{
			this.account = NPAccount.Instance;
		}
		this.account.GetUserInfo(this);
	}

	public void LogOut()
	{
		Debug.Log("Toy SDK : LogOut Call");
		this.account.Logout(this);
	}

	/// <summary>
	/// Sends the four values under the key strings exactly as written. The receiving side reads
	/// them by these names.
	/// </summary>
	public void ShowPlate(string gameVersion, string marketInfo, string ServerName, string CharacterName)
	{
		NPCSInfo nPCSInfo = new NPCSInfo();
		nPCSInfo["GameVersion"] = gameVersion;
		nPCSInfo["MArketInfo"] = marketInfo;
		nPCSInfo["ServerName"] = ServerName;
		nPCSInfo["ChracterName"] = CharacterName;
		this.account.ShowPlate(0, nPCSInfo);
	}

	public void ShowFAQ()
	{
		this.account.ShowFAQ();
	}

	public void EnterToy()
	{
		Debug.Log("Toy SDK : Enter Toy");
		this.account.EnterToy(this);
	}

	public NPLoginType GetNPLoginType()
	{
		return this.m_eLoginType;
	}

	public void showAchievement()
	{
		this.account.showAchievement(this);
	}

	public void setStepsAchievement(string Achievement_ID)
	{
		this.account.setStepsAchievement(Achievement_ID, 100);
	}

	public void unlockAchievementImmediate(string Achievement_ID)
	{
		this.account.unlockAchievementImmediate(Achievement_ID, this);
	}

	public void incrementAchievementImmediate(string Achievement_ID, int iStep)
	{
		this.account.incrementAchievement(Achievement_ID, iStep);
	}

	public void loadAchievementData()
	{
		this.account.loadAchievementData(true, this);
	}

	public void showLeaderBoard(string Leaderboard_ID)
	{
		this.account.showLeaderBoard(Leaderboard_ID, this);
	}

	public void showAllLeaderBoard()
	{
		this.account.showAllLeaderBoard(this);
	}

	public void showAllLeaderBoard(string LEADERBOARD_ID, int iScore)
	{
		this.account.submitScore(LEADERBOARD_ID, iScore);
	}

	public void loadCurrentPlayerLeaderboardScore(string LEADERBOARD_ID)
	{
		// Asks the account for the player's score on the given leaderboard. The two numeric
		// arguments are fixed here.
		this.account.loadCurrentPlayerLeaderboardScore(LEADERBOARD_ID, 2, 1, this);
		this.account.loadCurrentPlayerLeaderboardScore(LEADERBOARD_ID, 2, 1, this);
	}

	/// <summary>
	/// Asks for the server-side country, whose reply comes through OnResult. It then writes the
	/// account's current country and locale back to it.
	/// </summary>
	public void SetCountry()
	{
		if (this.account == null)
		{
			this.account = NPAccount.Instance;
		}
		NDebug.Log("ShowNotice SetCountry", new object[0]);
		this.GetCountryFromServer();
		NPCountry country = this.account.getCountry();
		this.account.setCountry(country);
		NPLocale locale = this.account.getLocale();
		this.account.setLocale(locale);
	}

	public void GetCountryFromServer()
	{
		if (this.account == null)
		{
			this.account = NPAccount.Instance;
		}
		this.account.GetCountryFromServer(this);
	}

	public void GetCountry()
	{
		if (this.account == null)
		{
			this.account = NPAccount.Instance;
		}
		this.account.GetCountryFromServer(this);
	}

	public void ShowNotice()
	{
		this.account.ShowNotice(this);
	}

	public void GetLoginType()
	{
		Debug.Log("Toy SDK : logintype = " + this.account.GetLoginType());
	}

	/// <summary>
	/// Only stores the count, so it has an effect only when called before Start.
	/// </summary>
	public void ResetBadgeCount(int count)
	{
		this.BadgeCount = count;
	}

	public void FBLogEvent(string eventName)
	{
		this.account.FBLogEvent(eventName);
	}

	public void FBLogEvent(string eventName, double valueToSum)
	{
		this.account.FBLogEvent(eventName, valueToSum);
	}

	public void FBLogEvent(string eventName, Dictionary<string, string> param)
	{
		this.account.FBLogEvent(eventName, param);
	}

	public void FBLogEvent(string eventName, double valueToSum, Dictionary<string, string> param)
	{
		this.account.FBLogEvent(eventName, valueToSum, param);
	}

	public void OnRecvNotification(JSONNode recvNotification)
	{
	}

	/// <summary>
	/// A click on the ending banner only closes it. Exit quits the application.
	/// </summary>
	public void OnEndingBannerClick(string landInfo)
	{
		this.account.DismissEndingBanner();
	}

	public void OnEndingBannerFailed(NPResult npResult)
	{
	}

	public void OnEndingBannerDismiss()
	{
	}

	public void OnEndingBannerExit()
	{
		Application.Quit();
	}

	public void OnBannerClick(string landInfo)
	{
		Debug.Log("Toy SDK : OnBannerClick = " + landInfo);
	}

	public void OnBannerFailed(NPResult npResult)
	{
		Debug.Log("Toy SDK : OnBannerFailed() : " + npResult.resultJson.ToString());
	}

	public void OnBannerDismiss()
	{
		Debug.Log("Toy SDK : OnBannerDismiss() :  OnBannerDismiss");
	}

	public void OnClose(NPCloseResult closeResult)
	{
		Debug.Log("Toy SDK : OnClose = " + closeResult.screenName);
	}

	public void OnActionPerformedResult(NPResult npResult)
	{
		Debug.Log("Toy SDK : OnActionPerformedResult() " + npResult.resultJson.ToString());
	}

	public void OnGCMResult(int errorCode)
	{
		Debug.Log("Toy SDK : OnGCMResult = " + errorCode);
	}
}
