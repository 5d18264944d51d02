// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
// It answers as a device on which no account is signed in: every sign-in, user-info, log-out,
// server or game-service request answers the listener with ERROR_NOT_LOGINED; screens and
// analytics do nothing.
using System.Collections.Generic;
using SimpleJSON;

namespace NPA
{
	public class NPAccount
	{
		/// <summary>
		/// The errorCode of a request that needs a signed-in account (or the SDK's servers).
		/// </summary>
		public const int ERROR_NOT_LOGINED = -1;

		/// <summary>
		/// The errorCode of a request whose sign-in token the servers no longer know.
		/// </summary>
		public const int ERROR_AUTH_CRASH = -2;

		private static NPAccount s_Instance;

		private NPCountry m_Country = new NPCountry();

		private NPLocale m_Locale = new NPLocale();

		private int m_BadgeCount;

		public static NPAccount Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new NPAccount();
				}
				return s_Instance;
			}
		}

		private NPAccount()
		{
		}

		private static void Answer(INPListener listener, NPRequestTypeTag tag, int errorCode)
		{
			if (listener == null)
			{
				return;
			}
			string text = errorCode == 0 ? "" : "no account is signed in";
			listener.OnResult(new NPResult(tag, JSONNode.Parse("{\"errorCode\":" + errorCode + ",\"errorText\":\"" + text + "\"}")));
		}

		public bool isAuthCrashError(int errorCode)
		{
			return errorCode == ERROR_AUTH_CRASH;
		}

		public void Login(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeLogin, ERROR_NOT_LOGINED);
		}

		public void Login(NPLoginType loginType, INPListener listener)
		{
			NPRequestTypeTag tag = loginType == NPLoginType.NPLoginTypeGuest ? NPRequestTypeTag.NPRequestTypeLoginWithGuest
				: loginType == NPLoginType.NPLoginTypeGooglePlus ? NPRequestTypeTag.NPRequestTypeLoginWithGPlus
				: NPRequestTypeTag.NPRequestTypeLogin;
			Answer(listener, tag, ERROR_NOT_LOGINED);
		}

		public void RecoverUser(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeLogin, ERROR_NOT_LOGINED);
		}

		public void ResolveAlreadyLoginedUser(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeLogin, ERROR_NOT_LOGINED);
		}

		public void GetUserInfo(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeGetUserInfo, ERROR_NOT_LOGINED);
		}

		public void Logout(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeLogout, ERROR_NOT_LOGINED);
		}

		/// <summary>
		/// The SDK's entry screen (terms, choice of account) needs no account: it closes at once
		/// and answers success.
		/// </summary>
		public void EnterToy(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeEnterToy, 0);
		}

		public NPLoginType GetLoginType()
		{
			return NPLoginType.NPLoginTypeNotLogined;
		}

		public void GetCountryFromServer(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeGetCountry, ERROR_NOT_LOGINED);
		}

		public NPCountry getCountry()
		{
			return m_Country;
		}

		public void setCountry(NPCountry country)
		{
			m_Country = country;
		}

		public NPLocale getLocale()
		{
			return m_Locale;
		}

		public void setLocale(NPLocale locale)
		{
			m_Locale = locale;
		}

		public void ResetBadgeCount(int count)
		{
			m_BadgeCount = count;
		}

		public void pushInit(INPRecvNotificationListener listener, string senderId)
		{
		}

		public void ShowPlate(int plateType, NPCSInfo info)
		{
		}

		public void ShowFAQ()
		{
		}

		public void ShowNotice(INPListener listener)
		{
		}

		public void DismissEndingBanner()
		{
		}

		public void showAchievement(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeGameServiceScreen, ERROR_NOT_LOGINED);
		}

		public void setStepsAchievement(string achievementId, int steps)
		{
		}

		public void unlockAchievementImmediate(string achievementId, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.UnlockAchievementImmediate, ERROR_NOT_LOGINED);
		}

		public void incrementAchievement(string achievementId, int steps)
		{
		}

		public void loadAchievementData(bool forceReload, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.LoadAchievementData, ERROR_NOT_LOGINED);
		}

		public void showLeaderBoard(string leaderboardId, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeGameServiceScreen, ERROR_NOT_LOGINED);
		}

		public void showAllLeaderBoard(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.NPRequestTypeGameServiceScreen, ERROR_NOT_LOGINED);
		}

		public void submitScore(string leaderboardId, int score)
		{
		}

		public void loadCurrentPlayerLeaderboardScore(string leaderboardId, int span, int collection, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.LoadCurrentPlayerScore, ERROR_NOT_LOGINED);
		}

		public void FBActivateApp()
		{
		}

		public void FBLogEvent(string eventName)
		{
		}

		public void FBLogEvent(string eventName, double valueToSum)
		{
		}

		public void FBLogEvent(string eventName, Dictionary<string, string> param)
		{
		}

		public void FBLogEvent(string eventName, double valueToSum, Dictionary<string, string> param)
		{
		}
	}
}
