using ValtaNix.AuthServer.PROTOCOL;

namespace ValtaNix.AuthServer
{
    /// <summary>
    /// Receives what the auth Connector gets back: one method per reply, and the failures. Called
    /// from Connector.RecvUpdate, on the thread that pumps it.
    /// </summary>
    public abstract class AuthServerHandler
    {
        public abstract void OnWebViewCheckGet(SU_Board_PGList_ACK packet);
        public abstract void OnLogin(SU_LOGIN_ACK packet);
        public abstract void OnServerInfo(SU_SERVERINFO_ACK packet);
        public abstract void OnPushTokenSet(SU_PushToken_Set_ACK packet);
        public abstract void OnOTP_AuthKey(SU_OTP_Auth_Set_ACK packet);
        public abstract void OnOTP_RegionSchool(SU_OTP_Region_School_Set_ACK packet);

        public virtual void OnMember_LoginInfo_Change(SU_Member_Login_info_Change_ACK packet)
        {
            UnityEngine.Debug.Log("AuthServer Member_LoginInfo_Change result : " + packet.result);
        }

        /// <summary>
        /// A request got no usable reply.
        /// </summary>
        public abstract void Occur_PacketError(PACKETERRORTYPE type);

        /// <summary>
        /// The connector cannot start with the settings it was given.
        /// </summary>
        public abstract void Occur_SettingError(string msg);
    }
}
