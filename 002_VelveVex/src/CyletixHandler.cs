/*
 * Receives callbacks from the agent and passes the results on to the login stage. A reward
 * acknowledgement is only logged. A token verification either stores the returned serial as login
 * credentials and marks the "NPAChecking" message as received, or marks it as failed. A packet
 * error shows the internet-state message box.
 */
using UnityEngine;

public class CyletixHandler : ValtaNix.CyletixAgent.CyletixAgentHandler
{
	public override void OnPlaylock_Reward_REQ( ValtaNix.CyletixAgent.PROTOCOL.CN_PLAYLOCK_REWARD_ACK packet )
	{
		Debug.Log( "OnPlaylock_Reward_REQ - " + packet.result );
		if( packet.result )
		{
			NDebug.LogWarning( "Success OnPlaylock_Reward_REQ questkey = " + packet.questKey );
		}
		else
		{
			NDebug.LogWarning( "Failed OnPlaylock_Reward_REQ questkey = " + packet.questKey );
		}
	}

	public override void OnNPA_Verify_Token_REQ( ValtaNix.CyletixAgent.PROTOCOL.CN_VERIFY_NPA_TOKEN_ACK packet )
	{
		if( packet.result )
		{
			// A zero serial is logged as an error, and the "NPAChecking" state is not updated on
			// either path.
			if( packet.npSN == 0L )
			{
				Debug.LogError( "OnNPA_Verify_Token_REQ - PACKET NPSN is ZERO" );
				return;
			}
			// The same serial, as a decimal string, is used for both the login ID and the
			// password.
			NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID( packet.npSN.ToString() );
			NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW( packet.npSN.ToString() );
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( "NPAChecking", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS );
		}
		else
		{
			Debug.Log( "Toy OnNPA_Verify_Token_REQ : Login Fail : " + packet.result );
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( "NPAChecking", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED );
		}
	}

	public override void Occur_PacketError( ValtaNix.CyletixAgent.PROTOCOL.PACKETERRORTYPE type )
	{
		NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox();
	}
}
