/*
 * Login active state that asks the auth server for server information. On first loading,
 * construction opens the first-loading dialog and hides the controls of an active login dialog.
 * Otherwise it gets the login dialog and hides its controls. In both cases it then clears the
 * retry flag. Sending marks this state as waiting and passes the user serial number. A success
 * reply moves on to ConnectingServer under auto-login, or to SelectServer otherwise.
 */
using System;
using UnityEngine;

using GameMessage.Private;

public class ServerInfo : LoginActiveState
{
	public ServerInfo()
	{
		if( NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading() )
		{
			LoadingNew_FirstDlg nDlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>( "Loadingnew_First3",
																"UI Root (2D)", TsLoadRequest.LoadType.Resources );

			LoginDlg LoginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>( LoginDlg.FORM_NAME );
			if ( null != LoginDlg
				&& LoginDlg.gameObject.activeInHierarchy)
			{
				LoginDlg.active_login_controls(false);
			}

			if ( null != nDlg
				&& !nDlg.gameObject.activeInHierarchy )
			{
				nDlg.Open();
			}
		}
		else
		{
			LoginDlg loginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>( LoginDlg.FORM_NAME,
				"UI Root (2D)", TsLoadRequest.LoadType.Resources );
			loginDlg.active_login_controls(false);
		}

		NrTSingleton<LoginStageWorker>.Instance.SetRetryLoadWorldList( false );
	}

	public override bool Execute( InHouse.Framework.ActiveState.IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	public override bool SendMessageFun_None()
	{
		if ( false == base.SendMessageFun_None() )
			return false;

		NDebug.Log( "Instance.ServerInfo : ",DateTime.Now.ToString() );
		// While the retry flag is set, no request is sent and false is returned; the constructor
		// clears this flag.
		if ( true == NrTSingleton<LoginStageWorker>.Instance.GetRetryLoadWorldList() )
			return false;

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING );

		// Convert.ToInt64 turns the user serial number into a long; returning true reports that a
		// request was sent.
		ValtaNix.AuthServer.Connector.Instance.ServerInfo( Convert.ToInt64( NrTSingleton<LoginStageWorker>.Instance.GetUserSN() ) );

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if ( false == base.SendMessageFun_Receive_Success() )
			return false;

		if ( true == NrTSingleton<LoginStageWorker>.Instance.GetAutoLogin() )
			OwnerEnqueue( new ConnectingServer() );
		else
			OwnerEnqueue( new SelectServer() );
		return false;
	}

	public override bool SendMessageFun_Receive_Failed()
	{
		if ( false == base.SendMessageFun_Receive_Failed() )
			return false;

		// With a recent world ID above zero the flow goes straight to ConnectingServer; with zero
		// or less no next state is enqueued here.
		if ( NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() > 0 )
		{
			OwnerEnqueue( new ConnectingServer() );
		}
		else
		{
			Debug.Log( "TODO!!" );
		}

		return false;
	}
}
