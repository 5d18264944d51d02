/*
 * Waits, after a server connection, for the repatch check. SendMessageFun_None sends no request
 * and just returns true. On success, a relogin enters the game at once; otherwise PreLoading is
 * queued.
 */
using UnityEngine;
using ValtaNix;
using DEFINE;

// 리패치가 필요한지 확인 하는 상태
public class PatchWaiting : LoginActiveState
{
    public PatchWaiting()
    {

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
        // Returns true with no state queued, so the flow stays here until a success is reported.
        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // A relogin skips PreLoading and enters the game directly.
        if (NrTSingleton<LoginStageWorker>.Instance.GetRelogin())
        {
		    NrTSingleton<LoginStageWorker>.Instance.EnterGame();
        }
        else
        {
            OwnerEnqueue(new PreLoading());
        }
        return false;
    }
}
