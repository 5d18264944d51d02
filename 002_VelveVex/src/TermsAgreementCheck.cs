/*
 * Checks the terms agreement before any credential check. If the terms are already accepted, it
 * queues AuthKeyValidCheck at once. Otherwise it shows the terms controls and waits, and a
 * reported success queues AuthKeyValidCheck.
 */
using UnityEngine;
using ValtaNix;

// 약관 동의 확인
public class TermsAgreementCheck : LoginActiveState
{
    public TermsAgreementCheck()
    {
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    public override bool SendMessageFun_None()
    {
        if (false == base.SendMessageFun_None()) { return false; }

        // When checkTermsAgreement returns false, the terms controls are shown if the dialog
        // exists, and the state keeps returning true while it waits.
        if (!NrTSingleton<LoginStageWorker>.Instance.checkTermsAgreement())
        {
            LoginDlg loginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>(LoginDlg.FORM_NAME, "UI Root (2D)");
            if (loginDlg != null) { loginDlg.active_terms_agreement_controls(true); }

            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
        }
        else
        {
            // Already agreed: the flow moves on without showing the terms.
            OwnerEnqueue(new AuthKeyValidCheck());
            return false;
        }

        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success()) { return false; }

        // Both paths lead to the same credential check.
        OwnerEnqueue(new AuthKeyValidCheck());
        return false;
    }
}
