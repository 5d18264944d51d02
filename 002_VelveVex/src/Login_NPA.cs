/*
 * NPA login step that InputWaiting queues for Ap_NPA. It sends nothing itself and immediately
 * queues a manual LoginProcess, which reads the ID and password already stored in
 * LoginStageWorker. Failure returns to InputWaiting with Ap_None.
 */
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer.PROTOCOL;

// 계정 연동 진행
public class Login_NPA : LoginActiveState
{
    public Login_NPA()
    {
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    /// <summary>
    /// Passes straight on to a manual LoginProcess, the same path as Login_Teldetec.
    /// </summary>
    public override bool SendMessageFun_None()
    {
        if(false == base.SendMessageFun_None())
        {
            return false;
        }

        OwnerEnqueue(new LoginProcess(false));
        return false;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // Nothing is queued on success; the next state is already queued from SendMessageFun_None.
        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        // Resets the flow to manual input with Ap_None.
        OwnerEnqueue(new InputWaiting(eAuthPlatformType.Ap_None));
        return false;
    }
}
