// Stands in for the game server's side of one game connection (the login's encrypt key, login or relogin, patch and user data with the player's quests; keep-alive and ping replies).
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

namespace StandIn
{
	/// <summary>
	/// Stands in for the game server's side of one game connection: the encrypt key it sends on
	/// connect, then the session's ciphers both ways (the game's requests deciphered as read, the
	/// answers enciphered as sent). The login answers: GS_LOGIN_ACK and GS_PATCH_START_NFY to
	/// GS_LOGIN_REQ, then at GS_PATCH_END_REQ what the lobby reads (territory info with the
	/// player's resources, the player's quests, the billing list, the tutorial status); keep-alive and ping replies.
	/// Serve answers these in a loop; a test instead reads with Expect and answers with Send.
	/// </summary>
	public sealed class GameConnection : IDisposable
	{
		private readonly TcpClient m_kClient;
		private readonly LoginServer m_kServer;
		// Deciphers what the game sends (its send keys, unchained); enciphers what it receives
		// (its receive keys, chained over the session).
		private readonly NkPacketCipher m_kRecv = new NkPacketCipher();
		private readonly NkPacketCipher m_kSend = new NkPacketCipher();
		private long m_i64UserSN;

		/// <summary>Called while Expect waits for the game's data (a test runs frames); null sleeps.</summary>
		public Action Idle;

		/// <summary>How many waits Expect makes before it gives up.</summary>
		public int MaxWaits = 300;

		/// <summary>
		/// The quests the player has done ("ppp.gg.kkk"), which the login's quest list reports: by
		/// default the tutorial's last, 1.1.5, the one that opens PvP.
		/// </summary>
		public string[] CompletedQuests = { "001.01.005" };

		/// <summary>server is null for a game connected straight to a listener, with no auth.</summary>
		public GameConnection(TcpClient client, LoginServer server)
		{
			m_kClient = client;
			m_kServer = server;
		}

		/// <summary>GS_ENCRYPTKEY_NFY with this session's keys; from then on both ways are ciphered.</summary>
		public void SendEncryptKey()
		{
			GS_ENCRYPTKEY_NFY kNfy = new GS_ENCRYPTKEY_NFY();
			Random kRandom = new Random();
			kNfy.ui8Key1_send = (byte)kRandom.Next(1, 256);
			kNfy.ui8Key2_send = (byte)kRandom.Next(1, 256);
			kNfy.ui8Key1_recv = (byte)kRandom.Next(1, 256);
			kNfy.ui8Key2_recv = (byte)kRandom.Next(1, 256);
			kNfy.serverTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Send(NkPacketFormat.MakePacket((int)ePACKET_ID.GS_ENCRYPTKEY_NFY, kNfy));
			m_kRecv.SetKey(kNfy.ui8Key1_send, kNfy.ui8Key2_send, false);
			m_kSend.SetKey(kNfy.ui8Key1_recv, kNfy.ui8Key2_recv, true);
		}

		/// <summary>How many bytes the game has sent that nothing has read.</summary>
		public int Unread
		{
			get { return m_kClient.Available; }
		}

		/// <summary>
		/// The game's next request, its id and deciphered body, calling Idle while none is there;
		/// false after MaxWaits waits. A cipher given deciphers instead of the session's.
		/// </summary>
		public bool Read(out ePACKET_ID id, out NkDeserializePacket body, NkPacketCipher cipher = null)
		{
			for (int wait = 0; m_kClient.Available < NkPacketFormat.HEADER_SIZE; ++wait)
			{
				if (wait >= MaxWaits || !m_kClient.Connected)
				{
					id = 0;
					body = null;
					return false;
				}
				if (Idle != null)
					Idle();
				else
					Thread.Sleep(10);
			}
			NetworkStream stream = m_kClient.GetStream();
			byte[] head = new byte[NkPacketFormat.HEADER_SIZE];
			stream.ReadExactly(head, 0, head.Length);
			int size, packetID;
			if (!NkPacketFormat.ReadHeader(head, 0, out size, out packetID))
				throw new InvalidDataException("not a packet header");
			byte[] data = new byte[size - head.Length];
			stream.ReadExactly(data, 0, data.Length);
			(cipher ?? m_kRecv).Apply(data, 0, data.Length);
			id = (ePACKET_ID)packetID;
			body = new NkDeserializePacket(data, 0);
			return true;
		}

		/// <summary>
		/// The body of the game's next request of that id; the requests before it are passed over.
		/// </summary>
		public NkDeserializePacket Expect(ePACKET_ID expected, NkPacketCipher cipher = null)
		{
			ePACKET_ID id;
			NkDeserializePacket body;
			while (Read(out id, out body, cipher))
			{
				if (id == expected)
					return body;
			}
			throw new TimeoutException(expected + " was not sent");
		}

		/// <summary>Sends whole packets (header and body), enciphering each body with the session's key.</summary>
		public void Send(params byte[][] packets)
		{
			foreach (byte[] packet in packets)
			{
				byte[] data = (byte[])packet.Clone();
				m_kSend.Apply(data, NkPacketFormat.HEADER_SIZE, data.Length - NkPacketFormat.HEADER_SIZE);
				m_kClient.GetStream().Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// The answers to the game's login: success with the player's account when the auth key is
		/// the one the auth login gave (with the master level and user status the account is given:
		/// a new player's is 100 until the nickname), then the patch start with a new key. A login
		/// with the key the player's session logged in with is a relogin: its success and the end of
		/// its data sync.
		/// </summary>
		public byte[][] LoginAnswers(GS_LOGIN_REQ kReq, int iMasterLevel = 0, short iUserStatus = 0)
		{
			GS_LOGIN_ACK kAck = new GS_LOGIN_ACK();
			string strID = TKString.NEWString(kReq.ID);
			string strKey = TKString.NEWString(kReq.Authkey);
			if (m_kServer != null && m_kServer.CheckSessionKey(kReq.UserSN, strKey))
			{
				m_i64UserSN = kReq.UserSN;
				return new byte[][]
				{
					NkPacketFormat.MakePacket((int)ePACKET_ID.GS_RELOGIN_ACK, new GS_RELOGIN_ACK { Result = eLOGIN_RESULT.SUCCESS }),
					NkPacketFormat.MakePacket((int)ePACKET_ID.GS_RELOGIN_DATA_SYNC_END_NFY, new GS_RELOGIN_DATA_SYNC_END_NFY()),
				};
			}
			if (m_kServer != null && !m_kServer.CheckAuthKey(kReq.UserSN, strKey))
			{
				kAck.Result = (int)GS_LOGIN_ACK.eRESULT.E_AUTO_LOGIN_TICKET_EXPIRE;
				return new byte[][] { NkPacketFormat.MakePacket((int)ePACKET_ID.GS_LOGIN_ACK, kAck) };
			}
			m_i64UserSN = kReq.UserSN;
			kAck.UserID = kReq.UserSN;
			kAck.Level = 1;
			kAck.MasterLevel = iMasterLevel;
			kAck.UserStatus = iUserStatus;
			TKString.StringChar(strID, ref kAck.NickName);
			GS_PATCH_START_NFY kPatch = new GS_PATCH_START_NFY();
			TKString.StringChar(m_kServer != null ? m_kServer.NewAuthKey(kReq.UserSN) : "key", ref kPatch.Authkey);
			if (m_kServer != null)
				m_kServer.StartSession(kReq.UserSN, strKey);
			return new byte[][]
			{
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_LOGIN_ACK, kAck),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PATCH_START_NFY, kPatch),
			};
		}

		/// <summary>
		/// What the game server sends once the patch has ended: the territory with the player's
		/// resources and its auto-making plan (none), its object list (the palace, level 1, at
		/// (30, 30)), the player's quest list (QuestInfo), the player's action flags (the territory is
		/// had: flag 72), the billing list (no goods) and the tutorial status (done, or a new
		/// player's 0).
		/// </summary>
		public byte[][] UserData(int iTutorialStatus = 1)
		{
			GS_TERRITORYINFO_NFY kTerritory = new GS_TERRITORYINFO_NFY();
			kTerritory.MapUniq = 1;
			kTerritory.Rice = 1000;
			kTerritory.Tree = 1000;
			kTerritory.Stone = 1000;
			kTerritory.Iron = 1000;
			GS_USER_ACTION_FLAG_NFY kFlags = new GS_USER_ACTION_FLAG_NFY();
			kFlags.bFlag[72] = true;
			return new byte[][]
			{
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_TERRITORYINFO_NFY, kTerritory),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_NFY, new GS_AUTO_MAKE_UNIT_INFO_NFY()),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { BuildCnt = 1 },
					new PROTOCOL.COMMON.BUILD_INFO { i32BuildKind = 15, i64IDX = 100, i16Cell_X = 30, i16Cell_Y = 30, i32Level = 1 }),
				QuestInfo(),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_USER_ACTION_FLAG_NFY, kFlags),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_BILLING_INFO_NFY, new GS_BILLING_INFO_NFY()),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_TUTORIAL_STATUS_GET_ACK, new GS_TUTORIAL_STATUS_GET_ACK { value = iTutorialStatus }),
			};
		}

		/// <summary>The player's quest list: each of CompletedQuests, done.</summary>
		public byte[] QuestInfo()
		{
			object[] kQuests = Array.ConvertAll(CompletedQuests, strCode =>
			{
				string[] kParts = strCode.Split('.');
				return (object)new PROTOCOL.COMMON.QUEST_INFO { QuestPackageKind = byte.Parse(kParts[0]), QuestGroupKind = byte.Parse(kParts[1]), QuestKind = short.Parse(kParts[2]), ui8IsComplete = 1 };
			});
			return NkPacketFormat.MakePacket((int)ePACKET_ID.GS_QUEST_INFO_NFY, new GS_QUEST_INFO_NFY { Cnt = kQuests.Length }, kQuests);
		}

		/// <summary>Answers the game's requests until the connection closes.</summary>
		public void Serve()
		{
			MaxWaits = int.MaxValue;
			try
			{
				ePACKET_ID id;
				NkDeserializePacket body;
				while (Read(out id, out body))
				{
					Console.WriteLine("Server stand-in: game {0}", id);
					switch (id)
					{
						case ePACKET_ID.GS_LOGIN_REQ:
							Send(LoginAnswers(body.GetPacket<GS_LOGIN_REQ>()));
							break;
						case ePACKET_ID.GS_PATCH_END_REQ:
							Send(UserData());
							break;
						case ePACKET_ID.GS_KEEP_ALIVE_REQ:
							Send(NkPacketFormat.MakePacket((int)ePACKET_ID.GS_KEEP_ALIVE_ACK, new GS_KEEP_ALIVE_ACK()));
							break;
						case ePACKET_ID.GS_PING_REQ:
							GS_PING_ACK kPing = new GS_PING_ACK();
							kPing.param = body.GetPacket<GS_PING_REQ>().param;
							Send(NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PING_ACK, kPing));
							break;
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Server stand-in: game connection ended ({0})", e.Message);
			}
			Dispose();
		}

		public void Dispose()
		{
			m_kClient.Dispose();
		}
	}
}
