// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
using SimpleJSON;

namespace NPA
{
	/// <summary>
	/// Common base of the SDK's listener interfaces.
	/// </summary>
	public interface INPListenerType
	{
	}

	/// <summary>
	/// Receives the answer of every request made with this listener.
	/// </summary>
	public interface INPListener : INPListenerType
	{
		void OnResult(NPResult npResult);
	}

	public interface INPRecvNotificationListener : INPListenerType
	{
		void OnRecvNotification(JSONNode recvNotification);
	}

	public interface INPGCMListener : INPListenerType
	{
		void OnGCMResult(int errorCode);
	}

	public interface INPBannerListener : INPListenerType
	{
		void OnBannerClick(string landInfo);

		void OnBannerFailed(NPResult npResult);

		void OnBannerDismiss();
	}

	public interface INPEndingBannerListener : INPListenerType
	{
		void OnEndingBannerClick(string landInfo);

		void OnEndingBannerFailed(NPResult npResult);

		void OnEndingBannerDismiss();

		void OnEndingBannerExit();
	}

	public interface INPOnCloseListener : INPListenerType
	{
		void OnClose(NPCloseResult closeResult);
	}

	public interface INPPlateListener : INPListenerType
	{
		void OnActionPerformedResult(NPResult npResult);
	}
}
