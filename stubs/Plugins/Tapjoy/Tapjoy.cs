// Stand-in for the Tapjoy Unity SDK (TapjoyUnity.Tapjoy: analytics events, user data, push).
// Nothing is sent: a device without the SDK's service records nothing.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static void SetGcmSender(string senderId)
		{
		}

		public static void SetUserID(string userId)
		{
		}

		public static void SetUserLevel(int level)
		{
		}

		public static void SetUserFriendCount(int friendCount)
		{
		}

		public static void SetUserCohortVariable(int variableIndex, string value)
		{
		}

		public static void TrackEvent(string category, string name, long value)
		{
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2)
		{
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
		}

		public static void TrackPurchase(string productName, string currencyCode, double productPrice, string campaignId)
		{
		}
	}
}
