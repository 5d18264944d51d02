/*
 * Every auth call passes through one instance. A public request method fills a field-only body
 * class and hands it to the base Request with its id from ePACKET_ID. Each reply comes back
 * through OnPacket, which turns the reply id into the matching SU_* type and calls one method on
 * the handler. Failures come back through OnFailure. Start creates the instance and Release clears
 * it; in between, Instance returns it, and before a successful Start or after Release it is null.
 * For that instance's life, the handler given to Start receives every reply and failure.
 */
using ValtaNix.AuthServer.PROTOCOL;

namespace ValtaNix.AuthServer
{
    /// <summary>
    /// The client of the auth server. Start makes the one instance, which posts its requests to
    /// {urlRoot}/{serverType} (urlRoot is the address the auth list gave) and hands each SU_* reply
    /// to the AuthServerHandler it was started with. With no server at that address, each request
    /// ends in the handler's Occur_PacketError.
    /// </summary>
    public class Connector : NServerConnector
    {
        /// <summary>
        /// Packet ids of the auth protocol: requests from 1, replies from 101.
        /// </summary>
        public enum ePACKET_ID
        {
            /// <summary>
            /// WEBVIEW_CHECK_GET_REQ and AUTH_END_REQ carry no body, so their methods pass null to
            /// Request instead of a request object.
            /// </summary>
            WEBVIEW_CHECK_GET_REQ = 1,
            AUTO_LOGIN_REQ = 2,
            MANUAL_LOGIN_REQ = 3,
            SERVERINFO_REQ = 4,
            PUSHTOKEN_SET_REQ = 5,
            OTP_AUTH_SET_REQ = 6,
            MEMBER_LOGININFO_CHANGE_REQ = 7,
            NATION_SET_REQ = 8,
            AUTH_END_REQ = 9,

            /// <summary>
            /// Reply ids do not pair off with request ids. There is one LOGIN_ACK for OnLogin, and
            /// OTP_REGION_SCHOOL_SET_ACK has no request of its own. NATION_SET_REQ and AUTH_END_REQ
            /// have no reply id, so OnPacket has no case for them.
            /// </summary>
            BOARD_PGLIST_ACK = 101,
            LOGIN_ACK = 102,
            SERVERINFO_ACK = 103,
            PUSHTOKEN_SET_ACK = 104,
            OTP_AUTH_SET_ACK = 105,
            OTP_REGION_SCHOOL_SET_ACK = 106,
            MEMBER_LOGININFO_CHANGE_ACK = 107,
        }

        /// <summary>
        /// The request bodies below hold fields only and have no logic. Each public request method
        /// creates a new one for every call, so no body is reused between requests.
        /// </summary>
        public class AUTO_LOGIN_REQ
        {
            public string authKey;
            public long userSN;
            public int version;
            public string header;
            public string simulatorData;
            public string nation;
        }

        public class MANUAL_LOGIN_REQ
        {
            public string loginID;
            public string password;
            public int loginTryType;
            public int platformType;
            public string deviceID;
            public int version;
            public string header;
            public string simulatorData;
            public string nation;
        }

        /// <summary>
        /// ServerInfo uses this body because that request needs only the user serial number.
        /// </summary>
        public class USER_REQ
        {
            public long userSN;
        }

        public class PUSHTOKEN_SET_REQ
        {
            public long userSN;
            public string deviceID;
            public string pushToken;
        }

        public class OTP_AUTH_SET_REQ
        {
            public string targetID;
            public long userSN;
            public int loginType;
            public string worldID;
            public OTP_EXTRATYPE extraType;
        }

        public class MEMBER_LOGININFO_CHANGE_REQ
        {
            public long userSN;
            public string loginID;
            public string password;
            public int platformType;
        }

        public class NATION_SET_REQ
        {
            public long userSN;
            public string nation;
        }

        /// <summary>
        /// Start assigns this field and Release clears it. No other code sets it, so at most one
        /// connector exists at a time.
        /// </summary>
        private static Connector s_kInstance = null;

        public static Connector Instance
        {
            get { return s_kInstance; }
        }

        /// <summary>
        /// The handler is set once in the constructor and never replaced. OnPacket and OnFailure
        /// call it without a null check, so Start must be given a non-null handler.
        /// </summary>
        private AuthServerHandler m_kHandler;

        private Connector(string serverName, string serverType, string urlRoot, AuthServerHandler handler)
            : base(serverName, serverType, urlRoot)
        {
            m_kHandler = handler;
        }

        /// <summary>
        /// Replaces any running instance with one that talks to urlRoot. localRoot and the three
        /// switches are the library's options for a local cache and its own transports; this
        /// connector has no use for them. False, after the handler's Occur_SettingError, when
        /// urlRoot is not an http address.
        /// </summary>
        public static bool Start(string serverName, string serverType, AuthServerHandler handler, string localRoot,
            string urlRoot, bool bOption1, bool bOption2, bool bOption3)
        {
            string message;
            // The address is checked before Release. With a rejected address, the running instance
            // and its handler stay in place and Instance still returns them.
            if (!CheckUrl(urlRoot, out message))
            {
                // In this case the new handler is told of the error, even though the old instance
                // keeps running.
                handler.Occur_SettingError(message);
                return false;
            }
            // The old instance is closed first, so it stops before its replacement starts.
            // Otherwise two connectors could run at once with different handlers.
            Release();
            s_kInstance = new Connector(serverName, serverType, urlRoot, handler);
            return true;
        }

        public static void Release()
        {
            if (s_kInstance != null)
            {
                // Close runs before the field is cleared, so the instance is shut down while it
                // can still be reached. After this call Instance returns null.
                s_kInstance.Close();
                s_kInstance = null;
            }
        }

        public void WebViewCheckGet()
        {
            Request((int)ePACKET_ID.WEBVIEW_CHECK_GET_REQ, null);
        }

        /// <summary>
        /// These arguments go into the body field by field. The packet id is what separates this
        /// request from Manual_Login.
        /// </summary>
        public void Auto_Login(string authKey, long userSN, int version, string header, string simulatorData, string nation)
        {
            AUTO_LOGIN_REQ kReq = new AUTO_LOGIN_REQ();
            kReq.authKey = authKey;
            kReq.userSN = userSN;
            kReq.version = version;
            kReq.header = header;
            kReq.simulatorData = simulatorData;
            kReq.nation = nation;
            Request((int)ePACKET_ID.AUTO_LOGIN_REQ, kReq);
        }

        /// <summary>
        /// Manual_Login carries the login id, password and device id, where Auto_Login carries an
        /// auth key and user serial. Both send version, header, simulatorData and nation the same
        /// way.
        /// </summary>
        public void Manual_Login(string loginID, string password, int loginTryType, int platformType, string deviceID,
            int version, string header, string simulatorData, string nation)
        {
            MANUAL_LOGIN_REQ kReq = new MANUAL_LOGIN_REQ();
            kReq.loginID = loginID;
            kReq.password = password;
            kReq.loginTryType = loginTryType;
            kReq.platformType = platformType;
            kReq.deviceID = deviceID;
            kReq.version = version;
            kReq.header = header;
            kReq.simulatorData = simulatorData;
            kReq.nation = nation;
            Request((int)ePACKET_ID.MANUAL_LOGIN_REQ, kReq);
        }

        public void ServerInfo(long userSN)
        {
            USER_REQ kReq = new USER_REQ();
            kReq.userSN = userSN;
            Request((int)ePACKET_ID.SERVERINFO_REQ, kReq);
        }

        public void PushTokenSet(long userSN, string deviceID, string pushToken)
        {
            PUSHTOKEN_SET_REQ kReq = new PUSHTOKEN_SET_REQ();
            kReq.userSN = userSN;
            kReq.deviceID = deviceID;
            kReq.pushToken = pushToken;
            Request((int)ePACKET_ID.PUSHTOKEN_SET_REQ, kReq);
        }

        public void OTP_AuthKey(string targetID, long userSN, int loginType, string worldID, OTP_EXTRATYPE extraType)
        {
            OTP_AUTH_SET_REQ kReq = new OTP_AUTH_SET_REQ();
            kReq.targetID = targetID;
            kReq.userSN = userSN;
            kReq.loginType = loginType;
            kReq.worldID = worldID;
            kReq.extraType = extraType;
            Request((int)ePACKET_ID.OTP_AUTH_SET_REQ, kReq);
        }

        public void Member_LoginInfo_Change(long userSN, string loginID, string password, int platformType)
        {
            MEMBER_LOGININFO_CHANGE_REQ kReq = new MEMBER_LOGININFO_CHANGE_REQ();
            kReq.userSN = userSN;
            kReq.loginID = loginID;
            kReq.password = password;
            kReq.platformType = platformType;
            Request((int)ePACKET_ID.MEMBER_LOGININFO_CHANGE_REQ, kReq);
        }

        public void NationSet(long userSN, string nation)
        {
            NATION_SET_REQ kReq = new NATION_SET_REQ();
            kReq.userSN = userSN;
            kReq.nation = nation;
            Request((int)ePACKET_ID.NATION_SET_REQ, kReq);
        }

        /// <summary>
        /// Tells the server the client is done with the auth session.
        /// </summary>
        public void AuthEnd()
        {
            Request((int)ePACKET_ID.AUTH_END_REQ, null);
        }

        /// <summary>
        /// Returns true only when the id is one of the seven replies and GetPacket produces an
        /// object for it. After that, the handler has been called exactly once. An unlisted id or a
        /// null packet returns false and the handler is not called.
        /// </summary>
        protected override bool OnPacket(int packetID, global::PROTOCOL.NkDeserializePacket packet)
        {
            switch ((ePACKET_ID)packetID)
            {
                case ePACKET_ID.BOARD_PGLIST_ACK:
                    {
                        SU_Board_PGList_ACK kAck = packet.GetPacket<SU_Board_PGList_ACK>();
                        // GetPacket yields null here, the reply is dropped without a handler call
                        // and the false return reports it.
                        if (kAck == null) return false;
                        m_kHandler.OnWebViewCheckGet(kAck);
                        return true;
                    }
                // This one id serves both login requests. The handler's OnLogin cannot tell from
                // the id whether the login was automatic or manual.
                case ePACKET_ID.LOGIN_ACK:
                    {
                        SU_LOGIN_ACK kAck = packet.GetPacket<SU_LOGIN_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnLogin(kAck);
                        return true;
                    }
                case ePACKET_ID.SERVERINFO_ACK:
                    {
                        SU_SERVERINFO_ACK kAck = packet.GetPacket<SU_SERVERINFO_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnServerInfo(kAck);
                        return true;
                    }
                case ePACKET_ID.PUSHTOKEN_SET_ACK:
                    {
                        SU_PushToken_Set_ACK kAck = packet.GetPacket<SU_PushToken_Set_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnPushTokenSet(kAck);
                        return true;
                    }
                case ePACKET_ID.OTP_AUTH_SET_ACK:
                    {
                        SU_OTP_Auth_Set_ACK kAck = packet.GetPacket<SU_OTP_Auth_Set_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnOTP_AuthKey(kAck);
                        return true;
                    }
                case ePACKET_ID.OTP_REGION_SCHOOL_SET_ACK:
                    {
                        SU_OTP_Region_School_Set_ACK kAck = packet.GetPacket<SU_OTP_Region_School_Set_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnOTP_RegionSchool(kAck);
                        return true;
                    }
                // This is the only handler method with a default body. A handler that does not
                // override it still has the result logged.
                case ePACKET_ID.MEMBER_LOGININFO_CHANGE_ACK:
                    {
                        SU_Member_Login_info_Change_ACK kAck = packet.GetPacket<SU_Member_Login_info_Change_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnMember_LoginInfo_Change(kAck);
                        return true;
                    }
            }
            // Unlisted ids end here, including request ids that come back as replies.
            return false;
        }

        /// <summary>
        /// The message is logged as a warning before the handler is called. The handler receives
        /// only the failure type, not the message.
        /// </summary>
        protected override void OnFailure(eFailure failure, string message)
        {
            UnityEngine.Debug.LogWarning(message);
            // The cast goes by numeric value. eFailure and PACKETERRORTYPE must therefore list the
            // same members in the same order. Adding, removing or reordering a member in either
            // enum would hand the handler the wrong failure type.
            m_kHandler.Occur_PacketError((PACKETERRORTYPE)failure);
        }
    }
}
