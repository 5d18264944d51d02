using UnityEngine;
using PROTOCOL;
using ValtaNix;

/// <summary>
/// Logs in again by itself when the game server connection drops. A login arms it
/// (SetActivity(true)) and leaves the user's uid and auth key (SetReloginData). While armed,
/// Update watches the connection: each time it is gone (a refused login closes it too) it waits
/// RECONNECT_DELAY seconds and connects to the same server again, up to MAX_RETRY times in all
/// until a relogin succeeds; the encrypt key that follows (OnReceivedEncryptKey) sends the login
/// with the kept auth key. The server's relogin result then ends it (success), tries again
/// (retry, up to MAX_RETRY times) or gives up and returns to the login stage (fail).
/// m_lPVP_DisConnectTickCount is the tick of the last PvP frame the server sent, 0 outside a PvP
/// battle.
/// </summary>
public class CAutoRelogin : NrTSingleton<CAutoRelogin>
{
	public class ReloginData
	{
		public long uid = 0;
		public string authkey = string.Empty;
	}

	public const float RECONNECT_DELAY = 2f;
	public const int MAX_RETRY = 3;

	public long m_lPVP_DisConnectTickCount = 0;

	private bool m_bActivity = false;
	private bool m_bReconnecting = false;
	private bool m_bWaitingEncryptKey = false;
	private float m_fReconnectTime = 0f;
	private int m_iRetryCount = 0;
	private ReloginData m_kReloginData = new ReloginData();

	private CAutoRelogin()
	{
	}

	public void SetActivity( bool bActivity )
	{
		m_bActivity = bActivity;
		m_bReconnecting = false;
		m_bWaitingEncryptKey = false;
		m_iRetryCount = 0;
	}

	public bool IsActivity()
	{
		return m_bActivity;
	}

	public void SetReloginData( ReloginData kData )
	{
		if ( kData == null )
			return;

		m_kReloginData = kData;
	}

	public bool IsWaitingEncryptKey()
	{
		return m_bWaitingEncryptKey;
	}

	public void Update()
	{
		if ( !m_bActivity || m_bWaitingEncryptKey )
			return;

		if ( !m_bReconnecting )
		{
			if ( BaseNet_Game.GetInstance().IsConnected )
				return;

			NDebug.Log( "CAutoRelogin : the connection is gone, relogin in {0}s", RECONNECT_DELAY );
			Retry();
			return;
		}

		if ( m_fReconnectTime > Time.realtimeSinceStartup )
			return;

		if ( LoginStageWorker.Instance.ConnectServer() )
		{
			m_bWaitingEncryptKey = true;
		}
		else
		{
			Retry();
		}
	}

	/// <summary>
	/// The new connection is keyed: log in again with the kept auth key.
	/// </summary>
	public void OnReceivedEncryptKey()
	{
		NDebug.Log( "CAutoRelogin : relogin uid {0}", m_kReloginData.uid );
		m_bWaitingEncryptKey = false;
		m_bReconnecting = false;
		LoginStageWorker.Instance.SetAuthKey( m_kReloginData.authkey );
		LoginStageWorker.Instance.send_login();
	}

	public void OnReloginSuccessed()
	{
		NDebug.Log( "CAutoRelogin : relogin succeeded" );
		m_bReconnecting = false;
		m_bWaitingEncryptKey = false;
		m_iRetryCount = 0;
	}

	public void OnReloginRetry()
	{
		NDebug.Log( "CAutoRelogin : relogin retry {0}", m_iRetryCount + 1 );
		BaseNet_Game.GetInstance().Quit();
		Retry();
	}

	public void OnReloginFailed()
	{
		NDebug.LogError( "CAutoRelogin : relogin failed" );
		SetActivity( false );
		BaseNet_Game.GetInstance().Quit();

		NrTSingleton<MessageBox>.Instance.SetMessage(
			MessageBox.Type.MESSAGEBOX_TYPE2,
			OnMoveLoginStage,
			null,
			NTextManager.Instance.GetText( "Systemlogin", "27" ),
			NTextManager.Instance.GetText( "Systemlogin", "44" ) );
	}

	private void Retry()
	{
		m_bWaitingEncryptKey = false;
		++m_iRetryCount;
		if ( m_iRetryCount > MAX_RETRY )
		{
			OnReloginFailed();
			return;
		}

		m_bReconnecting = true;
		m_fReconnectTime = Time.realtimeSinceStartup + RECONNECT_DELAY;
	}

	private void OnMoveLoginStage( string userdata )
	{
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( new LoginStage() );
	}
}
