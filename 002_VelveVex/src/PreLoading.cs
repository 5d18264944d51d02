/*
 * Runs the preload before entering the game and polls until it finishes. The constructor starts
 * the preload. SendMessageFun_None checks the PreLoadingSettings flags on each call and sets its
 * own send state to SMS_RECEIVE_SUCCESS once both are set. The success handler then enters the
 * game; a failure logs out to a fresh LoginStage.
 */
using UnityEngine;
using ValtaNix;
using DEFINE;

// 게임 접속 전 사전 로딩
public class PreLoading : LoginActiveState
{
    public PreLoading()
    {
        // The preload starts as soon as the state is created, before any SendMessageFun_None call.
        NrTSingleton<LoginStageWorker>.Instance.PreLoad_Start();
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    public override  bool SendMessageFun_None()
    {
        if (false == base.SendMessageFun_None())
        {
            return false;
        }

        // Done once the packs are in and the head-up pool is full.
        if (MonoBehaviourSingleTon<PreLoadingSettings>.Instance.AllPackComplete && MonoBehaviourSingleTon<PreLoadingSettings>.Instance.InitializeComplete)
        {
            // Reports success on its own behalf, because no server reply exists for this step.
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
        }
        // Returns true both while polling and after setting success.
        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        NrTSingleton<LoginStageWorker>.Instance.EnterGame();

        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        // A failed preload logs out to a fresh LoginStage.
        NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
        return false;
    }
}
