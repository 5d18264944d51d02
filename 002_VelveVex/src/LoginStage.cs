/*
 * Runs the login scene. Preparation reserves the login scene type and loads language data.
 * Entering switches to that scene type and hands a coroutine to StartTaskSerial; after one frame,
 * the coroutine starts the login worker and enqueues its starting active state. Each post-prework
 * update ticks the worker, login progress, the state queue and the message box in that order.
 * Exiting deletes the login, first-loading and server-select dialogs if found, then calls the
 * worker's and movie player's exit handlers before StartLoginActiveInit.
 */
using System.Collections;
using InHouse.Framework.ActiveState;
using Teldetec.Framework.Stage;
using UnityEngine;



public class LoginStage : AStage
{
	public LoginStage()
	{}
	
	public override Teldetec.Framework.Stage.Scene.Type SceneType()
	{
		return Teldetec.Framework.Stage.Scene.Type.LOGIN;
	}
	
	public override void OnPrepareSceneChange()
	{
		Teldetec.Framework.Stage.Scene.ReservedSceneType(SceneType());
		NrTSingleton<Language>.Instance.LoadLanguage();
		Debug.Log("LoginStage OnPrepareSceneChange");
	}
	
	public override void OnEnter()
	{
		Teldetec.Framework.Stage.Scene.ChangeSceneType(SceneType());
        StartTaskSerial(StartLoginStage());
        NDebug.Log("LoginStage OnEnter");
	}

	IEnumerator StartLoginStage()
	{
		yield return null;

		NrTSingleton<LoginStageWorker>.Instance.Start();
        // The first active state is queued only after the worker has started.
        m_StateQueue.Enqueue( NrTSingleton<LoginStageWorker>.Instance.GetStartLoginActive() );
	}

	public override void OnExit()
	{
		LoginDlg LoginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>( LoginDlg.FORM_NAME );
		if( null != LoginDlg )
			LoginDlg.Delete();

		LoadingNew_FirstDlg nDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>( string.Empty );
		if( null != nDlg )
			nDlg.Delete();

		SelectServerDlg serverInfoDlg = UIFormManager.Instance.FindUIForm<SelectServerDlg>( "SelectServer_New" );
		if( null != serverInfoDlg )
			serverInfoDlg.Delete();

		NrTSingleton<LoginStageWorker>.Instance.OnExit();
		NrTSingleton<MoviePlayer>.Instance.OnExit();
		NrTSingleton<LoginStageWorker>.Instance.StartLoginActiveInit();

		NDebug.Log("LoginStage OnExit");
	}

	protected override void OnUpdateAfterStagePrework()
	{
		NrTSingleton<LoginStageWorker>.Instance.Update();

        MonoBehaviourSingleTon<LoginProgress>.Instance.Update();
        m_StateQueue.Update();

		NrTSingleton<MessageBox>.Instance.Update();
	}

	/// <summary>
	/// Holds the login active states that StartLoginStage seeds and each update advances.
	/// </summary>
	InHouse.Framework.ActiveState.ActiveStateQueue m_StateQueue = new InHouse.Framework.ActiveState.ActiveStateQueue();
}
