/*
 * Keeps a mail count that other code sets, and on checkNewMail sends a GS_MAILBOX_COUNT_REQ
 * packet; that request does not change the count here.
 */
using UnityEngine;
using PROTOCOL;

public class MailDetector : NrTSingleton<MailDetector> 
{
	private int m_mailNum;

    private MailDetector() 
    {
	
	}

    //!	member function
    public bool Initialize() 
    {
		return true;
	}

    public void setMailNum(int mailNum)
    {
        m_mailNum = mailNum;
    }

    public int getMailNum()
    {
        return m_mailNum;
    }

    public void checkNewMail()
    {
		PROTOCOL.GAME.GS_MAILBOX_COUNT_REQ POSTREQ = new PROTOCOL.GAME.GS_MAILBOX_COUNT_REQ();
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_COUNT_REQ, POSTREQ );
    }
}
