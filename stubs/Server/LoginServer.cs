// Stands in for the game's servers on 127.0.0.1: the auth list, URL info, replay files and the auth and error-collector connectors over HTTP, the game server over TCP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PROTOCOL;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;

namespace StandIn
{
	/// <summary>
	/// Stands in for the game's servers on 127.0.0.1, answering what the login asks and holding no
	/// game rules. Over HTTP (http://127.0.0.1:HttpPort/): the auth list (authlistinfo.txt) and the
	/// URL info (urlinfo.txt) under any path, the auth connector's requests (posted to .../Auth:
	/// web view check, manual and auto login, server info, push token, one-time key, auth end) and the error
	/// collector's reports (.../ErrorCollector), the replay files under /replay/ (ReplayFolder). Over TCP on GamePort: the game server, where each
	/// connection gets its encrypt key at once (GameConnection); with serve set, each connection is
	/// answered on its own thread, else it waits for NextConnection.
	/// </summary>
	public sealed class LoginServer : IDisposable
	{
		public const int DEFAULT_PORT = 8600;

		private readonly HttpListener m_kHttp = new HttpListener();
		private readonly TcpListener m_kGame;
		private readonly bool m_bServe;
		private readonly BlockingCollection<GameConnection> m_kAccepted = new BlockingCollection<GameConnection>();
		// Login ID -> user SN, user SN -> the auth key last handed out, and user SN -> the auth key
		// its game session logged in with (a relogin gives it again).
		private readonly Dictionary<string, long> m_kUsers = new Dictionary<string, long>();
		private readonly Dictionary<long, string> m_kAuthKeys = new Dictionary<long, string>();
		private readonly Dictionary<long, string> m_kSessionKeys = new Dictionary<long, string>();
		// User SN -> the push token his device registered.
		private readonly Dictionary<long, string> m_kPushTokens = new Dictionary<long, string>();
		private int m_iKeySerial = 0;

		public int HttpPort { get; private set; }
		public int GamePort { get; private set; }

		/// <summary>A port of 0 takes a free one.</summary>
		public LoginServer(int httpPort, int gamePort, bool serve)
		{
			HttpPort = httpPort != 0 ? httpPort : FreePort();
			m_kGame = new TcpListener(IPAddress.Loopback, gamePort);
			m_kGame.Start();
			GamePort = ((IPEndPoint)m_kGame.LocalEndpoint).Port;
			m_bServe = serve;
			m_kHttp.Prefixes.Add(Root + "/");
			m_kHttp.Start();
			new Thread(HttpLoop) { IsBackground = true, Name = "stand-in http" }.Start();
			new Thread(AcceptLoop) { IsBackground = true, Name = "stand-in game" }.Start();
		}

		/// <summary>The address the game's first remote root names.</summary>
		public string Root
		{
			get { return "http://127.0.0.1:" + HttpPort; }
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>
		/// The next game connection not served on its own thread, calling idle while none has come;
		/// null after maxWaits calls.
		/// </summary>
		public GameConnection NextConnection(Action idle, int maxWaits)
		{
			GameConnection kConnection;
			for (int i = 0; i < maxWaits; ++i)
			{
				if (m_kAccepted.TryTake(out kConnection))
					return kConnection;
				idle();
			}
			return m_kAccepted.TryTake(out kConnection) ? kConnection : null;
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = m_kGame.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				GameConnection kConnection = new GameConnection(client, this);
				kConnection.SendEncryptKey();
				if (m_bServe)
					new Thread(kConnection.Serve) { IsBackground = true, Name = "stand-in game connection" }.Start();
				else
					m_kAccepted.Add(kConnection);
			}
		}

		/// <summary>True when the auth key is the one the auth login last gave that user.</summary>
		public bool CheckAuthKey(long userSN, string authKey)
		{
			return Get(m_kAuthKeys, m_kAuthKeys, userSN) == authKey;
		}

		/// <summary>A new auth key for the user, which the next check expects; it ends the user's game session.</summary>
		public string NewAuthKey(long userSN)
		{
			lock (m_kAuthKeys)
			{
				string strKey = string.Format("key{0}x{1}", userSN, ++m_iKeySerial);
				m_kAuthKeys[userSN] = strKey;
				m_kSessionKeys.Remove(userSN);
				return strKey;
			}
		}

		/// <summary>The user's game session starts, logged in with that auth key.</summary>
		public void StartSession(long userSN, string authKey)
		{
			lock (m_kAuthKeys)
				m_kSessionKeys[userSN] = authKey;
		}

		/// <summary>True when the auth key is the one the user's game session logged in with: a relogin.</summary>
		public bool CheckSessionKey(long userSN, string authKey)
		{
			return Get(m_kSessionKeys, m_kAuthKeys, userSN) == authKey;
		}

		/// <summary>The push token the user's device registered last, null when none.</summary>
		public string PushToken(long userSN)
		{
			return Get(m_kPushTokens, m_kPushTokens, userSN);
		}

		/// <summary>The user's entry of the table, read under the lock; null when none.</summary>
		static string Get(Dictionary<long, string> kTable, object kLock, long userSN)
		{
			lock (kLock)
			{
				string strValue;
				return kTable.TryGetValue(userSN, out strValue) ? strValue : null;
			}
		}

		void HttpLoop()
		{
			while (m_kHttp.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_kHttp.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("Server stand-in: {0} {1}: {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, e.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] reply;
			if (path.EndsWith("/authlistinfo.txt"))
			{
				reply = Encoding.UTF8.GetBytes(AuthList());
			}
			else if (path.EndsWith("/urlinfo.txt"))
			{
				reply = Encoding.UTF8.GetBytes(string.Format("PortraitURL {0}/portrait/\nRePlayURL {0}/replay/\nWebURL {0}/web/\n", Root));
			}
			else if (path.StartsWith("/replay/") && File.Exists(Path.Combine(ReplayFolder, path.Substring("/replay/".Length))))
			{
				reply = File.ReadAllBytes(Path.Combine(ReplayFolder, path.Substring("/replay/".Length)));
			}
			else if (path.EndsWith("/Auth") && context.Request.HttpMethod == "POST")
			{
				reply = AuthRequest(ReadBody(context.Request));
			}
			else if (path.EndsWith("/ErrorCollector") && context.Request.HttpMethod == "POST")
			{
				byte[] body = ReadBody(context.Request);
				Console.WriteLine("Server stand-in: error report ({0} bytes)", body.Length);
				reply = new byte[0];
			}
			else
			{
				context.Response.StatusCode = 404;
				return;
			}
			context.Response.OutputStream.Write(reply, 0, reply.Length);
		}

		static byte[] ReadBody(HttpListenerRequest request)
		{
			using (MemoryStream kBody = new MemoryStream())
			{
				request.InputStream.CopyTo(kBody);
				return kBody.ToArray();
			}
		}

		/// <summary>Two auth servers, both this stand-in; the first is marked new.</summary>
		public string AuthList()
		{
			return string.Format("[header]\n1\t{0}/auth1\tnew\n2\t{0}/auth2\tlive\n", Root);
		}

		/// <summary>How many worlds the server info lists: two, so the game shows its server list.</summary>
		public const int WORLD_COUNT = 2;

		/// <summary>
		/// Where the replay address of the URL info (Root/replay/) is served from: the zipped
		/// replays as siege|pvp/{date}/{plunder id}.zip.
		/// </summary>
		public string ReplayFolder = "replay";

		/// <summary>
		/// The login's extra data: the replays recorded up to that "date_HHMM" cannot be played
		/// (none here).
		/// </summary>
		public string ReplayCutoff = "0_0";


		/// <summary>
		/// The server list: a game server a world, each this stand-in's (columns: server unique,
		/// world, ip, port, status, users, max users).
		/// </summary>
		public string ServerList()
		{
			StringBuilder kList = new StringBuilder("[List]\n");
			for (int world = 1; world <= WORLD_COUNT; ++world)
				kList.AppendFormat("{0}1\t{0}\t127.0.0.1\t{1}\tOPEN\t{2}\t4000\n", world, GamePort, world * 10);
			return kList.ToString();
		}

		/// <summary>
		/// The world list (columns: world, name, recommendation, state, -, open, -, -, users, max
		/// users, -, -, the player's character there).
		/// </summary>
		public string WorldList()
		{
			StringBuilder kList = new StringBuilder("[List]\n");
			for (int world = 1; world <= WORLD_COUNT; ++world)
				kList.AppendFormat("{0}\tWorld{0}\t{1}\tOPEN\t-\tY\t-\t-\t{2}\t4000\t-\t-\t-\n", world, world == 1 ? "New" : "Re", world * 10);
			return kList.ToString();
		}

		/// <summary>The replies to the packets of one auth connector request, as packets.</summary>
		byte[] AuthRequest(byte[] body)
		{
			MemoryStream kReply = new MemoryStream();
			int offset = 0;
			while (offset + NkPacketFormat.HEADER_SIZE <= body.Length)
			{
				int size, packetID;
				if (!NkPacketFormat.ReadHeader(body, offset, out size, out packetID) || size > body.Length - offset)
					break;
				byte[] packet = new byte[size - NkPacketFormat.HEADER_SIZE];
				Buffer.BlockCopy(body, offset + NkPacketFormat.HEADER_SIZE, packet, 0, packet.Length);
				offset += size;
				NkDeserializePacket kRequest = new NkDeserializePacket(packet, 0);
				KeyValuePair<Connector.ePACKET_ID, object> kAck = AuthAnswer((Connector.ePACKET_ID)packetID, kRequest);
				if (kAck.Value != null)
				{
					byte[] data = NkPacketFormat.MakePacket((int)kAck.Key, kAck.Value);
					kReply.Write(data, 0, data.Length);
				}
			}
			return kReply.ToArray();
		}

		KeyValuePair<Connector.ePACKET_ID, object> AuthAnswer(Connector.ePACKET_ID id, NkDeserializePacket kRequest)
		{
			Console.WriteLine("Server stand-in: auth {0}", id);
			switch (id)
			{
				case Connector.ePACKET_ID.WEBVIEW_CHECK_GET_REQ:
					return Ack(Connector.ePACKET_ID.BOARD_PGLIST_ACK, new SU_Board_PGList_ACK());
				case Connector.ePACKET_ID.MANUAL_LOGIN_REQ:
					{
						Connector.MANUAL_LOGIN_REQ kReq = kRequest.GetPacket<Connector.MANUAL_LOGIN_REQ>();
						SU_LOGIN_ACK kAck = new SU_LOGIN_ACK();
						kAck.authPlatformType = kReq.loginTryType;
						if (string.IsNullOrEmpty(kReq.loginID))
						{
							kAck.resultCode = -1;
							kAck.errorMessage = "no login ID";
							return Ack(Connector.ePACKET_ID.LOGIN_ACK, kAck);
						}
						lock (m_kUsers)
						{
							long userSN;
							if (!m_kUsers.TryGetValue(kReq.loginID, out userSN))
							{
								userSN = 1000 + m_kUsers.Count + 1;
								m_kUsers.Add(kReq.loginID, userSN);
							}
							kAck.userSN = userSN;
						}
						kAck.authkey = NewAuthKey(kAck.userSN);
						kAck.extraDataContext = ReplayCutoff;
						kAck.extraDataLength = ReplayCutoff.Length;
						return Ack(Connector.ePACKET_ID.LOGIN_ACK, kAck);
					}
				case Connector.ePACKET_ID.AUTO_LOGIN_REQ:
					{
						Connector.AUTO_LOGIN_REQ kReq = kRequest.GetPacket<Connector.AUTO_LOGIN_REQ>();
						SU_LOGIN_ACK kAck = new SU_LOGIN_ACK();
						if (CheckAuthKey(kReq.userSN, kReq.authKey))
						{
							kAck.userSN = kReq.userSN;
							kAck.authkey = NewAuthKey(kReq.userSN);
							kAck.extraDataContext = ReplayCutoff;
							kAck.extraDataLength = ReplayCutoff.Length;
						}
						else
						{
							kAck.resultCode = -1;
							kAck.errorMessage = "auth key expired";
						}
						return Ack(Connector.ePACKET_ID.LOGIN_ACK, kAck);
					}
				case Connector.ePACKET_ID.SERVERINFO_REQ:
					{
						SU_SERVERINFO_ACK kAck = new SU_SERVERINFO_ACK();
						kAck.serverListCount = WORLD_COUNT;
						kAck.serverList = ServerList();
						kAck.worldListCount = WORLD_COUNT;
						kAck.worldList = WorldList();
						return Ack(Connector.ePACKET_ID.SERVERINFO_ACK, kAck);
					}
				case Connector.ePACKET_ID.PUSHTOKEN_SET_REQ:
					{
						Connector.PUSHTOKEN_SET_REQ kReq = kRequest.GetPacket<Connector.PUSHTOKEN_SET_REQ>();
						lock (m_kPushTokens)
							m_kPushTokens[kReq.userSN] = kReq.pushToken;
						return Ack(Connector.ePACKET_ID.PUSHTOKEN_SET_ACK, new SU_PushToken_Set_ACK());
					}
				case Connector.ePACKET_ID.OTP_AUTH_SET_REQ:
					{
						// A web page's one-time key, new each request, for a user the auth login knows.
						Connector.OTP_AUTH_SET_REQ kReq = kRequest.GetPacket<Connector.OTP_AUTH_SET_REQ>();
						SU_OTP_Auth_Set_ACK kAck = new SU_OTP_Auth_Set_ACK();
						lock (m_kAuthKeys)
						{
							kAck.result = m_kAuthKeys.ContainsKey(kReq.userSN);
							if (kAck.result)
								kAck.OTPKey = string.Format("otp{0}x{1}", kReq.userSN, ++m_iKeySerial);
						}
						return Ack(Connector.ePACKET_ID.OTP_AUTH_SET_ACK, kAck);
					}
			}
			// Auth end, nation: nothing to answer.
			return default(KeyValuePair<Connector.ePACKET_ID, object>);
		}

		static KeyValuePair<Connector.ePACKET_ID, object> Ack(Connector.ePACKET_ID id, object packet)
		{
			return new KeyValuePair<Connector.ePACKET_ID, object>(id, packet);
		}

		public void Dispose()
		{
			m_kHttp.Close();
			m_kGame.Stop();
		}
	}
}
