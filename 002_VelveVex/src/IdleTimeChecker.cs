using UnityEngine;

public class IdleTimeChecker : NrTSingleton<IdleTimeChecker>
{
	// 로컬/서버 통신이 없는 경우 체크하는 클래스

	const int IDLE_ALERT_TIME = 300;
	bool m_activity;
	long m_beginIdle;

	private IdleTimeChecker()
	{
		m_activity = false;
		m_beginIdle = 0;
	}
	/// <summary>
	/// 사용자 조작 상태 지정
	/// </summary>
	/// <param name="activity"></param>
	public void Activity(bool activity) { m_activity = activity; m_beginIdle = activity ? PublicMethod.GetServerCurTime() : 0; }
	/// <summary>
	/// 사용자 조작 리셋
	/// </summary>
	public void Reset() { m_beginIdle = PublicMethod.GetServerCurTime(); }

	// 매 프레임 호출
	public void Update()
	{
		if (!m_activity) return;

		// IDLE_ALERT_TIME is added directly to the server time, so it is in the same unit that
		// GetServerCurTime returns.
		if (m_beginIdle + IDLE_ALERT_TIME < PublicMethod.GetServerCurTime())
		{
			NetworkNotifyDlg net = UIFormManager.Instance.FindUIForm<NetworkNotifyDlg>("NetworkNotify_New");
			// Opens the notice only when it is missing or hidden, so it is not reopened on every
			// frame while the player stays idle.
			if (net == null || !net.Visible)
				UIFormManager.Instance.OpenUIForm<NetworkNotifyDlg>("NetworkNotify_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}
	}
}
