/*
 * Periodically sends a keep-alive notification to the game server while enabled, and also offers a
 * separate one-shot keep-alive request.
 */
using UnityEngine;

public class KeepAliveSender : NrTSingleton<KeepAliveSender>
{
    bool activity;
    /// <summary>
    /// PublicMethod.GetTick value at the last notification; 0 forces a send on the next eligible
    /// Update.
    /// </summary>
    long last_send_keepalive;

    KeepAliveSender()
    { }

    public bool Initialize()
    {
        return true;
    }

    public void SetActivity(bool _acitivty)
    {
        activity = _acitivty;

        if (activity)
        {
            // Zeroing the timestamp makes the first Update after activation send right away, once
            // the current tick exceeds the 20000 interval.
            last_send_keepalive = 0;
        }
    }

    public void Update()
    {
        if (!activity)
            return;
        // Paused while a server move is in progress, and in any scene ordered at or before LOGIN.
        if (GlobalFunc.isMovingServer)
            return;

        if (Teldetec.Framework.Stage.Scene.CurScene <= Teldetec.Framework.Stage.Scene.Type.LOGIN)
            return;

        long tick = PublicMethod.GetTick();

        if (tick - last_send_keepalive <= 20000) // 20초
            return;

        send_keepalive();

        // The tick is read again after sending, so the interval counts from the end of the send.
        last_send_keepalive = PublicMethod.GetTick();
    }

    void send_keepalive()
    {
        PROTOCOL.GAME.GS_KEEP_ALIVE_NFY sendPacket = new PROTOCOL.GAME.GS_KEEP_ALIVE_NFY();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_NFY, sendPacket);
    }

    /// <summary>
    /// Independent of the activity flag and the timer; it sends only when the connection reports
    /// itself connected.
    /// </summary>
    public void SendKeepAliveReq()
    {
        if (PROTOCOL.SendPacket.GetInstance().isConnected)
        {
            PROTOCOL.GAME.GS_KEEP_ALIVE_REQ sendPacket = new PROTOCOL.GAME.GS_KEEP_ALIVE_REQ();
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_REQ, sendPacket);
        }
    }
}
