using System;
using UnityEngine;

public class BattleResultDlgManager : NrTSingleton<BattleResultDlgManager>
{
	/// <summary>
	/// Milliseconds to wait between the request and the dialog opening.
	/// </summary>
	private const int	DELAY_TIME = 1000;

	private bool		_isShowBattleResultDlg	= false;
	/// <summary>
	/// MaxValue means nothing is pending.
	/// </summary>
	private DateTime	_lastUpdated			= DateTime.MaxValue;

	private bool		_isTutorial				= false;

	private BattleResultDlgManager()
	{
	}


	//=========================================================================
	// public
	//=========================================================================

	// 주의: 매프레임마다 불림
	public void Update()
	{
		if(_isShowBattleResultDlg == false)
		{
			return;
		}

		long Current = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		long Last = _lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;

		//요청 후부터 1000ms는 지나야 한다.
		if(Current < Last + DELAY_TIME)
		{
			return;
		}
		// Dlg Open
		if( !_isTutorial )
		{
			UIFormManager.Instance.OpenUIForm<BattleResultDlg>( BattleResultDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)" );
		}
		else
		{
			UIFormManager.Instance.OpenUIForm<BattleResultTutoDlg>( BattleResultTutoDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)" );
		}
		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_WIN", AudioManager.ePlayType.FORCE );

		// Reset so the dialog opens only once per request.
		_lastUpdated = DateTime.MaxValue;
		_isShowBattleResultDlg  = false;
	}

	// 주의: 클라이언트와 서버와의 싱크 타이밍 문제가 있을 수 있으니
	//      직접 Dlg Open 하지 말고 이 함수로 Dlg Open 요청을 할 것
	public void ShowBattleResultDlg( bool isTutorial = false )
	{
		// Calling again before the dialog opens restarts the delay and replaces the tutorial flag.
		_lastUpdated = DateTime.Now;
		_isShowBattleResultDlg  = true;
		_isTutorial				= isTutorial;
	}
}
