// Stand-in for the game's TCP server (login and game server in one): it speaks the client's
// framing (int32 frame length, int32 sequence, flagged payload length, the BSON body passed
// through the project's Encryptor, flag byte, lower-case packet name; see CPacket), echoes each
// request's sequence number, and answers the login chain from a small in-memory account store.
// Any other request gets a reply of the same name with result 0, so its handler runs; "ping", the
// keep-alive, gets none (the client has no handler for it).
// Run alone: dotnet run --project stubs/GameServer -- --port N
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

public class GameServer
{
	public class Account
	{
		public string id;
		public string nickname = string.Empty;
		public int gold = 1000;
		public int gem = 50;
		public int level = 1;
		public long creattime;
		// The attendance the login reports: this month's login count, and whether this login gave
		// that day's reward.
		public int month = DateTime.Now.Month;
		public int loginCount = 1;
		public bool dailyReward;
		// The heroes the account holds: the hero table's knight and archer, at level 1 with their skill
		// at level 1, in no party.
		public object[] heroes =
		{
			new { uid = 901, hero_table_id = 1001, level = 1, skill_list = new Dictionary<int, int> { { 1101, 1 } } },
			new { uid = 902, hero_table_id = 1002, level = 1, skill_list = new Dictionary<int, int> { { 1102, 1 } } }
		};
		// The activities the account takes part in: the four online-time rewards of the activity
		// table, none reached yet.
		public Activityinfo[] activities =
		{
			new Activityinfo(181001, 0, 0), new Activityinfo(181002, 0, 0), new Activityinfo(181003, 0, 0), new Activityinfo(181004, 0, 0)
		};
		// The guardians of the account's town: a new town holds the guardian table's grade 1
		// guardian (the stone guardian) at level 1.
		public object[] guardians = { new { table_id = 1001, level = 1, is_upgrade = false, upgrade_end_seconds = 0 } };
		// The guild the account is in (none at first) and the player's job in it (1 president, 4
		// member).
		public GuildMessage guild;
		public int guildJob;
		// The quests the account has cleared: none at first.
		public QuestInfo[] quests = new QuestInfo[0];
	}

	// The event popups the server runs: each one's id (EventPopupTable) and the place it opens at
	// (popup_open_type: 1 the town lobby, 6 the shop).
	static readonly int[][] EventPopups = { new[] { 1, 1 }, new[] { 2, 6 } };

	TcpListener _listener;
	readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
	readonly Dictionary<string, string> _platformAccounts = new Dictionary<string, string>();
	public Action<string> Log = Console.WriteLine;
	// A caller's own answer to a request (name, body); null leaves the answer to this server.
	public Func<string, JObject, object> Reply;
	// Every request received, in order (name, body).
	public readonly List<KeyValuePair<string, JObject>> Received = new List<KeyValuePair<string, JObject>>();
	// The connection that sent the latest request: a push goes there, as the game's server sends
	// on the session (main or battle socket) that the client is playing on.
	NetworkStream _latest;

	public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

	public static void Main(string[] args)
	{
		int port = 0;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port")
			{
				port = int.Parse(args[i + 1]);
			}
		}
		GameServer server = new GameServer();
		server.Start(port);
		Console.WriteLine("game server stand-in listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Listens on 127.0.0.1 (port 0 picks a free one) and serves each connection on its own thread.
	/// </summary>
	public void Start(int port)
	{
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		Thread accept = new Thread(AcceptLoop);
		accept.IsBackground = true;
		accept.Start();
	}

	public void Stop()
	{
		_listener.Stop();
	}

	public Account FindAccount(string id)
	{
		lock (_accounts)
		{
			Account account;
			_accounts.TryGetValue(id, out account);
			return account;
		}
	}

	void AcceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient client = _listener.AcceptTcpClient();
				Thread serve = new Thread(() => Serve(client));
				serve.IsBackground = true;
				serve.Start();
			}
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		catch (InvalidOperationException)
		{
			// Stopped between two accepts.
		}
	}

	void Serve(TcpClient client)
	{
		Account account = null;
		try
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				IPEndPoint local = (IPEndPoint)client.Client.LocalEndPoint;
				byte[] head = new byte[4];
				while (ReadFull(stream, head, 4))
				{
					int size = BitConverter.ToInt32(head, 0);
					if (size < 12 || size >= 655350)
					{
						return;
					}
					byte[] frame = new byte[size];
					Array.Copy(head, frame, 4);
					if (!ReadFull(stream, frame, size - 4, 4))
					{
						return;
					}
					CPacket request = new CPacket();
					request.SetBuffer(frame, 0, size);
					// The name runs from after the payload and its flag byte to the end of the frame.
					int nameStart = 12 + (int)(BitConverter.ToUInt32(frame, 8) & 0x7FFFFFFF);
					string name = System.Text.Encoding.ASCII.GetString(frame, nameStart, size - nameStart);
					JObject body = ReadBody(request.GetBytes());
					Log("server <- " + name + " seq " + request._sequenceNumber + " " + body.ToString(Formatting.None));
					lock (Received)
					{
						Received.Add(new KeyValuePair<string, JObject>(name, body));
						_latest = stream;
					}

					if (name == "ping")
					{
						// A keep-alive: the client has no handler for a reply to it.
						continue;
					}
					string replyName = name;
					object reply = Reply != null ? Reply(name, body) : null;
					if (reply == null)
					{
						reply = Answer(name, body, local, ref account, ref replyName);
					}
					if (reply == null)
					{
						// A request the server answers to another player only.
						continue;
					}
					Send(stream, replyName, reply, request._sequenceNumber);
				}
			}
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	/// <summary>
	/// The reply to one request, in the shape of the client's S2C class for it. Where that class
	/// reads the client's engine or table state when built or set (S2C_Login, S2C_UserInfo, HeroInfo,
	/// S2C_Town_Info), an anonymous object of its shape is sent instead.
	/// </summary>
	object Answer(string name, JObject req, IPEndPoint local, ref Account account, ref string replyName)
	{
		switch (name)
		{
			case "cdninfo":
				return new S2C_CDNInfo { version = (string)req["version"], address = string.Empty };
			case "countplayers":
				replyName = "countplayersreturn";
				return new S2C_ServerInfo
				{
					count = 1,
					name = new string[] { "Local" },
					states = new int[] { 4 },
					ipaddress = new string[] { local.Address.ToString() },
					ports = new int[] { local.Port },
					serverIDs = new int[] { 1 },
					Areas = new string[] { "Local" }
				};
			case "preloginbyplatform":
				{
					string platformId = (string)req["strPlatformAccId"];
					if (string.IsNullOrEmpty(platformId))
					{
						platformId = (string)req["strImei"];
					}
					if (string.IsNullOrEmpty(platformId))
					{
						return new { result = 2, strAccountId = string.Empty };
					}
					return new { result = 0, strAccountId = AccountFor(platformId).id };
				}
			case "preloginbyimei":
				{
					Account known = FindAccount((string)req["strAccountId"]);
					return new { result = known != null ? 0 : 2, strAccountId = known != null ? known.id : string.Empty };
				}
			case "login":
				account = FindAccount((string)req["uid"]);
				if (account == null)
				{
					return new { result = 2 };
				}
				return new
				{
					result = (int)(account.nickname.Length > 0 ? LoginResult.kLoginSuccess : LoginResult.kEmptyNickname),
					vip = 0,
					rmb = 0,
					reward = account.dailyReward,
					dailyReward = new { month = account.month, login_count = account.loginCount },
					version = (int)req["version"],
					eventPopupIds = new int[0],
					guildID = account.guild != null ? account.guild.UID : "-1",
					userID = account.id,
					strAccountId = account.id,
					language = (int)req["language"],
					ui_push = false
				};
			case "user_nickname":
				if (account == null)
				{
					return new S2C_MakeNickname { result = (int)MakeNicknameResult.kInvalidNickname };
				}
				if (account.nickname.Length > 0)
				{
					return new S2C_MakeNickname { result = (int)MakeNicknameResult.kAlreadyMakeNickname };
				}
				account.nickname = (string)req["nickname"];
				return new S2C_MakeNickname { result = (int)MakeNicknameResult.kNicknameMakeSuccess, nickname = account.nickname, creattime = account.creattime };
			case "user_info":
				if (account == null)
				{
					return new { result = 2 };
				}
				return new
				{
					nickname = account.nickname,
					kakaoid = account.id,
					gold = account.gold,
					gem = account.gem,
					gem_gift = account.gem,
					gem_cash = 0,
					vip = 0,
					adv_play_point = 10,
					adv_clear_index = 0,
					// No town PvE stage cleared: the stages count from 50001.
					townBattleIndex = 50000,
					accountInfo = new { level = account.level, exp = 0, prevLevelExp = 0, nextLevelExp = 100, heroInvenCount = 50, ItemInvenCount = 50, creattime = account.creattime },
					areaBossShard = new object[0],
					questInfos = account.quests,
					attackPoint = 0,
					defencePoint = 0,
					hp = 0
				};
			case "hero_inven":
				return new { hero_inven_count = 50, hero = account != null ? account.heroes : new object[0], party = new int[][] { new int[5], new int[5], new int[5] }, hero_master_ids = new int[0] };
			case "item_inven":
				return new S2C_Item_Inven { item_inven_count = 50, item = new ItemInfo[0] };
			case "achieve_list":
				{
					// A logged-in account is on the first mission, with no progress.
					long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					AchieveInfo[] infos = account != null ? new AchieveInfo[] { new AchieveInfo { id = 1, count = 0, update_time = now } } : new AchieveInfo[0];
					return new S2C_Achieve_List { infos = infos, update_time = now };
				}
			case "shop_buygem":
				// The gem balance after a purchase: nothing is ever paid here.
				return new S2C_ShopUI_Purchase { result = 0, rmb = 0, vip = 0 };
			case "chat_channel":
				{
					string channel = (string)req["channel"];
					return new S2C_Chat_Channel { result = ChattingUI.ResultType.kSuccess, channel = string.IsNullOrEmpty(channel) || channel == "-1" ? "1" : channel };
				}
			case "town_info":
				return new
				{
					PlunderOccupy = 0,
					plunder_time = 0,
					target_uid = string.Empty,
					occupy = false,
					nickname = string.Empty,
					Fightingcapacity = 0,
					town_table_id = 1,
					town_objects = new object[0],
					protective_time_seconds = 0,
					id = 1
				};
			case "guild_create":
				// The new guild at level 1 (GuildLevelTable: 20 members), with the player as its
				// president.
				if (account == null)
				{
					return new S2C_Create_Guild { result = 2 };
				}
				account.guild = new GuildMessage { UID = "guild" + account.id, Name = (string)req["guildName"], IsAutoAccept = (bool)req["isAuto"], Level = 1, GuidePeopleNum = 1, MaxCounts = 20 };
				account.guildJob = 1;
				return new S2C_Create_Guild { result = 0, guildUID = account.guild.UID };
			case "guild_invitestate":
				if (account != null && (bool)req["isAccept"])
				{
					// The inviting guild takes the player as a member; no other guild is kept here, so
					// it is known by its id alone.
					account.guild = new GuildMessage { UID = (string)req["guildUID"], Name = string.Empty, Level = 1, GuidePeopleNum = 1, MaxCounts = 20 };
					account.guildJob = 4;
				}
				return new S2C_Guild_InviteState { result = 0 };
			case "guild_exit_normal":
			case "guild_set_dissolve":
				if (account != null)
				{
					account.guild = null;
				}
				return new { result = 0 };
			case "guild_info":
				// The account's guild with the player as its one member; result 1 without a guild.
				if (account == null || account.guild == null)
				{
					return new S2C_Guild_Info { result = 1 };
				}
				return new S2C_Guild_Info
				{
					Guild = account.guild,
					GuildMembers = new GuildMemberMessage[]
					{
						// The player's class is the account's first hero, the knight.
						new GuildMemberMessage { UserID = account.id, Name = account.nickname, TableID = 1001, Level = account.level, GuideJob = account.guildJob, IsOnLine = true }
					}
				};
			case "guild_quest_invite_response":
				// The invited player's answer goes to the inviter, as a push.
				return null;
			case "draw_list":
				// No draw pool is open.
				return new S2C_DrawList { info = new DrawInfo[0] };
			case "activity_info":
				return new S2C_Activity_Info { info = account != null ? account.activities : new Activityinfo[0] };
			case "event_list":
				// No event is running.
				return new S2C_Event_List { event_list = new ActiveEventInfo[0], boost_rate = new BoostRate[0] };
			case "event_popup":
				// The popups that open at the place asked for.
				return new S2C_Event_Popup { popup_ids = Array.ConvertAll(Array.FindAll(EventPopups, p => p[1] == (int)req["popup_open_type"]), p => p[0]) };
			case "guardian_list":
				// The guardians of the town asked for (uid): the account's own; another player's town
				// has none.
				return new { uid = (string)req["uid"], guardian_list = account != null && (string)req["uid"] == account.id ? account.guardians : new object[0] };
			default:
				return new { result = 0 };
		}
	}

	/// <summary>
	/// Sends a packet unasked (sequence 0, or the sequence of a request it answers), in the client's
	/// framing, on the connection that sent the latest request, as the game's server pushes; false
	/// when no client is connected.
	/// </summary>
	public bool Push(string name, object body, int sequence = 0)
	{
		NetworkStream stream;
		lock (Received)
		{
			stream = _latest;
		}
		if (stream == null)
		{
			return false;
		}
		try
		{
			Send(stream, name, body, sequence);
			return true;
		}
		catch (IOException)
		{
			return false;
		}
		catch (ObjectDisposedException)
		{
			return false;
		}
	}

	void Send(NetworkStream stream, string name, object body, int sequence)
	{
		CPacket packet = new CPacket();
		packet.AddBytes(name, WriteBody(body));
		packet.SetSequenceNumber(sequence);
		lock (stream)
		{
			stream.Write(packet.GetBuffer(), 0, packet.Size);
		}
		Log("server -> " + name + " seq " + sequence);
	}

	/// <summary>
	/// The account of a platform's (or the account server's) user id, made on first use.
	/// </summary>
	public Account AccountFor(string platformId)
	{
		lock (_accounts)
		{
			string id;
			if (_platformAccounts.TryGetValue(platformId, out id))
			{
				return _accounts[id];
			}
			Account account = new Account();
			account.id = (1000001 + _accounts.Count).ToString();
			account.creattime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			_accounts.Add(account.id, account);
			_platformAccounts.Add(platformId, account.id);
			return account;
		}
	}

	static bool ReadFull(Stream stream, byte[] buffer, int count, int offset = 0)
	{
		int read = 0;
		while (read < count)
		{
			int n = stream.Read(buffer, offset + read, count - read);
			if (n <= 0)
			{
				return false;
			}
			read += n;
		}
		return true;
	}

	static JObject ReadBody(byte[] bson)
	{
		if (bson == null || bson.Length == 0)
		{
			return new JObject();
		}
		using (BsonReader reader = new BsonReader(new MemoryStream(bson)))
		{
			return JObject.Load(reader);
		}
	}

	static byte[] WriteBody(object body)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (BsonWriter writer = new BsonWriter(stream))
			{
				new JsonSerializer().Serialize(writer, body);
			}
			return stream.ToArray();
		}
	}
}
