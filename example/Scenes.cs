// The scenes' objects, built in code (the .unity scene files are not in the tree): the first scene
// with the persistent managers and the login screens, then what "UIScene", "LobbyBridge" and
// "town_main" hold as far as the login chain reaches. The public widget and object fields that
// the scripts use are set to plain GameObjects and NGUI widgets before each script's Awake, as the
// scene would have them; art is the engine stand-in's blank placeholder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;

public static class Scenes
{
	// The scenes of the build: the login's, and the battle scenes the shipped tables name. Those past
	// the login have no scene file here: Battle builds what they hold.
	public static readonly string[] Levels =
	{
		"Login", "UIScene", "LobbyBridge", "town_main",
		"Quest_Forest", "Quest_Attribute", "Challenge_Goblin", "WorldBoss_Lair", "Invasion_Camp", "Pvp_001", "Scuffle", "Trial_Maze",
		"TownBattle_Valley", "TownPve_Bandit", "Transcript_Angel", "GuildQuest_Lair",
	};

	/// <summary>
	/// Builds the first scene. The login config (ClientLogin, which the CDN would serve) is written
	/// to a local file that points the client at the server stand-in on 127.0.0.1:port.
	/// </summary>
	public static void Start(int port)
	{
		Engine.LevelNames.Clear();
		Engine.LevelNames.AddRange(Levels);
		Engine.LevelLoaded -= OnLevelLoaded;
		Engine.LevelLoaded += OnLevelLoaded;

		ClientLogin config = new ClientLogin();
		config.address = "127.0.0.1";
		config.port = port;
		config.version = PlatformContext.GetBuildVersion();
		config.downloadURL = "http://127.0.0.1";
		config.login_server = "127.0.0.1";
		Directory.CreateDirectory(Engine.PersistentDataPath);
		string configPath = Path.Combine(Engine.PersistentDataPath, "ipandport.xml");
		using (StreamWriter writer = new StreamWriter(configPath))
		{
			new XmlSerializer(typeof(ClientLogin)).Serialize(writer, config);
		}

		Add<ResourceManager>(null, "ResourceManager", r => r._buildVersion = int.Parse(config.version));
		Add<Main>(null, "Main", m => m.responePosition = "Portal_S_1");
		GameObject socket = Inactive(null, "ClientSocket");
		With<ClientSocket>(socket, c => c._ipAndPortTableURL = new Uri(configPath).AbsoluteUri);
		With<PacketManager>(socket);
		socket.SetActive(true);
		GameObject tables = Inactive(null, "DataTable");
		With<DataTable>(tables);
		With<DataTables>(tables);
		tables.SetActive(true);
		GameObject user = Inactive(null, "UserInfo");
		With<UserInfo>(user);
		With<HeroInven>(user);
		With<ItemInven>(user);
		With<AchieveStorage>(user);
		user.SetActive(true);
		Add<PlatformContext>(null, "PlatformContext");
		Add<PlatformHelper>(null, "PlatformHelper");

		UIRoot loading = Add<UIRoot>(null, "LoginLoadingRoot");
		Main.Instance.LoginLoadingObj = loading.gameObject;
		UIRoot login = Add<UIRoot>(null, "LoginRoot");
		UIRoot messages = Add<UIRoot>(null, "LoginMessageBoxRoot");
		Add<LoginLoadingUI>(loading.gameObject, "LoginLoadingUI", l =>
		{
			l._root = loading;
			l._loginNGUILayer = login;
			l._loginMssageBoxLayer = messages;
		});
		Add<MessageBoxUI>(messages.gameObject, "MessageBoxUI", AccountLevelUpBox);
		Add<ExitMessageBoxUI>(messages.gameObject, "ExitMessageBoxUI");
		Add<ConnectUI>(messages.gameObject, "ConnectUI");
		Add<ServerManagerUI>(login.gameObject, "ServerManagerUI", ServerList);
		Add<MakeNicknameUI>(login.gameObject, "MakeNicknameUI");
		Add<LoginMain>(login.gameObject, "LoginMain");

		GameObject host = new GameObject("Host");
		UnityEngine.Object.DontDestroyOnLoad(host);
		host.AddComponent<AndroidSdk>();
		host.AddComponent<PlayerPart>();
	}

	/// <summary>
	/// The server list's item prefabs: a list panel holding a table of choosable servers, and an
	/// area tab whose toggle shows its panel.
	/// </summary>
	static void ServerList(ServerManagerUI ui)
	{
		GameObject item = Prefab<ServerChooseItem>("ServerItem");
		item.AddComponent<UIToggle>();
		ServerChooseItem choose = item.GetComponent<ServerChooseItem>();
		choose.toggle = item.GetComponent<UIToggle>();
		GameObject list = Prefab<ServerList>("ServerList");
		list.GetComponent<ServerList>().itemServer = item;
		GameObject area = Prefab<Area>("Area");
		area.AddComponent<UIToggle>();
		area.AddComponent<UIToggledObjects>().activate.Add(null);
		ui.serverList = list;
		ui.Area = area;
		ui.recommServerList = Add<ServerList>(ui.gameObject, "Recommended", l => l.itemServer = item);
	}

	/// <summary>
	/// The message box's account level-up panel, hidden until a level-up opens it: the level-up
	/// popup with its labels, reward rows and view groups.
	/// </summary>
	static void AccountLevelUpBox(MessageBoxUI box)
	{
		box._accountLevelUpBox = Inactive(box.gameObject, "_accountLevelUpBox");
		With<AccountLevelUpUI>(box._accountLevelUpBox);
	}

	static void OnLevelLoaded(string level)
	{
		Debug.Log("scene " + level + " loaded");
		switch (level)
		{
			case "UIScene":
				UIRoot ngui = Add<UIRoot>(null, "UIRoot");
				UIRoot popup = Add<UIRoot>(null, "PopupRoot");
				UIRoot box = Add<UIRoot>(null, "MessageBoxRoot");
				Add<UIManager>(null, "UIManager", m =>
				{
					m._nguiLayerUIRoot = ngui;
					m._popupLayerUIRoot = popup;
					m._messageBoxLayerUIRoot = box;
				});
				Add<MessageBoxUI>(box.gameObject, "MessageBoxUI", AccountLevelUpBox);
				Add<ConnectUI>(box.gameObject, "ConnectUI");
				Add<LoadingUI>(box.gameObject, "LoadingUI");
				Add<TopInfoUI>(ngui.gameObject, "TopInfoUI");
				Add<TownLobbyUI>(ngui.gameObject, "TownLobbyUI", t =>
				{
					t._effLockOpen = Add<Animation>(t.gameObject, "_effLockOpen").gameObject;
					// The opening clouds sit in their own object, which the lobby destroys once they have played.
					GameObject clouds = new GameObject("FxCloud");
					clouds.transform.parent = t.transform;
					t.FxCloudAnimation = Add<Animation>(clouds, "FxCloudAnimation");
				});
				Add<LimitedTimeMissionUi>(ngui.gameObject, "LimitedTimeMissionUi");
				Add<AccountUI>(ngui.gameObject, "AccountUI");
				// The event popup with its five cases of buy buttons, of which its type turns one on.
				Add<BigSizeEventPopupUI>(popup.gameObject, "BigSizeEventPopupUI", p => p._btn_Case = Enumerable.Range(0, 5).Select(i => Inactive(p.gameObject, "Case" + i)).ToArray());
				Add<DailyRewardUI>(popup.gameObject, "DailyRewardUI");
				// The town battles' losses since the last logout, which the lobby shows a player of level 3 and up.
				Add<LootedHistoryUI>(popup.gameObject, "LootedHistoryUI");
				Add<ClickLockPanel>(box.gameObject, "ClickLockPanel");
				Add<TownInfo>(null, "TownInfo");
				Add<WorldBossBattleManager>(null, "WorldBossBattleManager");
				Add<PvpArenaManager>(ngui.gameObject, "PvpArenaManager");
				Add<ActivityInfo>(ngui.gameObject, "ActivityInfo");
				// What every activity reply reaches: the activity screen (its free-key page first, which
				// the screen hides as it starts), the online-time and first recharge popups, and the
				// lobby's online-time icon, which asks for the activities.
				ActivityUIGetKey key = Add<ActivityUIGetKey>(ngui.gameObject, "ActivityUIGetKey");
				Add<UILabel>(key.GetBtn.gameObject, "Label");
				Add<ActivityUIManager>(ngui.gameObject, "ActivityUIManager");
				Add<CumulativeOnlineUi>(popup.gameObject, "CumulativeOnlineUi");
				Add<FirstRechargeUI>(popup.gameObject, "FirstRechargeUI");
				Add<CumOnlineUi_Icon>(TownLobbyUI.Instance.gameObject, "CumOnlineUi_Icon");
				Add<BannerUI>(ngui.gameObject, "BannerUI");
				// The managers the lobby's screens and the battles read, under the kept UI root: the
				// heroes' figures (its stretch's camera is the hero list's), the hero screens' models
				// (two stages, their circles, and the three glow effects, art), the shared prefabs (the
				// boss's bar, the rank row, the buildings' icons), and the raid's manager, which starts
				// the raid from the lobby and sets up its scene.
				Add<HeroUIDataManager>(ngui.gameObject, "HeroUIDataManager", d => d.gameObject.AddComponent<UIStretch>());
				Add<HeroUIModelManager>(ngui.gameObject, "HeroUIModelManager", m =>
				{
					m._herosPos = new[] { Place(m.gameObject, "HeroPos0", Vector3.zero), Place(m.gameObject, "HeroPos1", Vector3.zero) };
					m._circleAreas = new[] { Place(m.gameObject, "CircleArea0", Vector3.zero), Place(m.gameObject, "CircleArea1", Vector3.zero) };
					m._effectPrefabs = new[] { "Blue", "Red", "Yellow" }.Select(c => Engine.CreatePrefab("Effect/HeroUIModel" + c)).ToArray();
				});
				Add<LinkObjects>(ngui.gameObject, "LinkObjects", l =>
				{
					l.BossHpBar = Prefab<BossHpBar>("BossHpBar");
					l.RankSlotUI = Prefab<RankSlotUI>("RankSlotUI");
					l.RankSlotUI.AddComponent<UIDragCamera>();
					l.TownObjectIcon_Coin = l.TownObjectIcon_Wood = l.TownObjectIcon_Mineral = l.TownObjectIcon_Leather = l.TownObjectIcon_Mana
						= l.TownObjectIcon_Iron = Prefab<TownObjectIcon>("TownObjectIcon");
				});
				Add<GuildQuestBattleManager>(ngui.gameObject, "GuildQuestBattleManager");
				// The guild's manager: its replies and the account's level-up report read it; a member
				// asks for the guild's info as it wakes.
				Add<SociatyInfo>(ngui.gameObject, "SociatyInfo");
				// The battle modes' managers that the lobby starts a battle through and that stay for
				// its load: the current battle's type, the town battles, the transcript boss; and the
				// building skill panel, hidden.
				Add<BattleManager>(ngui.gameObject, "BattleManager");
				Add<TownBattleManager>(ngui.gameObject, "TownBattleManager");
				Add<TranscriptBossBattleManager>(ngui.gameObject, "TranscriptBossBattleManager");
				Add<TownObjSkillManager>(ngui.gameObject, "TownObjSkillManager", m =>
					m._tabSprites = Enumerable.Range(0, 4).Select(i => Add<UISprite>(m.gameObject, "Tab" + i)).ToArray());
				// The battle managers that keep themselves across loads: the lobby starts the
				// challenges and trials through them and clears the characters before a battle loads.
				Add<CharacterManager>(null, "CharacterManager");
				Add<ChallengeBattleManager>(null, "ChallengeBattleManager");
				Add<TrialBattleManager>(null, "TrialBattleManager");
				// The stages' manager and the story's (its skip button's label), which keep themselves
				// too; the story hides itself until the bridge or a stage plays it.
				Add<QuestManager>(null, "QuestManager");
				Add<ScenarioTutorialManager>(null, "ScenarioTutorialManager", m =>
					Add<UILabel>((m._button_Skip = Add<UIButton>(m.gameObject, "SkipButton")).gameObject, "Label"));
				break;
			case "LobbyBridge":
				// The party's manager, which the tutorial's story, started by the bridge, clears as it
				// loads its first battle or ends.
				Add<PlayerManager>(null, "PlayerManager");
				Add<LobbyBridge>(null, "LobbyBridge");
				break;
			case "town_main":
				Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
				// The party's manager: the lobby clears it before the raid and the transcript boss
				// load, and the sweep makes its party there.
				Add<PlayerManager>(null, "PlayerManager");
				TownPlaces();
				break;
			default:
				Battle(level);
				break;
		}
	}

	/// <summary>
	/// What a battle scene holds before its load-complete runs: the main camera and the managers
	/// that the battle's set-up reads.
	/// </summary>
	static void Battle(string level)
	{
		Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
		switch (level)
		{
			case "Scuffle":
				// The arena: the player manager and the eight start zones the users are placed at.
				Add<PlayerManager>(null, "PlayerManager");
				Add<PvpArenaPositionInfo>(null, "PvpArenaPositionInfo", p =>
				{
					p.StartPosition = new GameObject[PvpArenaPositionInfo.All_Max];
					for (int i = 0; i < p.StartPosition.Length; i++)
					{
						p.StartPosition[i] = new GameObject("StartPosition_" + i);
						p.StartPosition[i].transform.parent = p.transform;
						p.StartPosition[i].transform.localPosition = new Vector3(i * 10, 0, 0);
					}
				});
				break;
			case "Pvp_001":
				// The duel ground (hero duel, ghost train): the player manager and the start
				// positions of the two sides, which the code finds by name.
				Add<PlayerManager>(null, "PlayerManager");
				for (int i = 1; i <= 5; i++)
				{
					new GameObject("PvpTeamStartPos_" + i);
				}
				for (int i = 1; i <= 3; i++)
				{
					new GameObject("PvpTeamStartPosEnemmy_" + i);
				}
				break;
			case "Quest_Forest":
			case "Quest_Attribute":
			case "Challenge_Goblin":
			case "WorldBoss_Lair":
			case "Invasion_Camp":
			case "Trial_Maze":
			case "GuildQuest_Lair":
			case "Transcript_Angel":
				Add<PlayerManager>(null, "PlayerManager");
				break;
			case "TownBattle_Valley":
			case "TownPve_Bandit":
				Add<PlayerManager>(null, "PlayerManager");
				TownPlaces();
				break;
		}
	}

	/// <summary>
	/// The places of a town scene (the lobby's and the town battles'): one a building (the castle's
	/// at TownPositionInfo.kCastlePositionIdx), one for each building's defenders beside it, and the
	/// guardians' spawn points, the last the rare guardians'.
	/// </summary>
	static void TownPlaces()
	{
		Add<TownPositionInfo>(null, "TownPositionInfo", p =>
		{
			p.TownObjectPositionObj = new GameObject[10];
			p.PetPositionObj = new GameObject[10];
			p.ResponsePositionObj = new GameObject[5];
			for (int i = 0; i < p.TownObjectPositionObj.Length; i++)
			{
				p.TownObjectPositionObj[i] = Place(p.gameObject, "Place" + i, new Vector3(i * 10, 0, 0));
				p.PetPositionObj[i] = Place(p.gameObject, "Pet" + i, new Vector3(i * 10, 0, 5));
			}
			for (int i = 0; i < p.ResponsePositionObj.Length; i++)
			{
				p.ResponsePositionObj[i] = Place(p.gameObject, "Response" + i, new Vector3(i * 10, 0, 20));
			}
		});
	}

	static GameObject Place(GameObject parent, string name, Vector3 position)
	{
		GameObject place = Inactive(parent, name);
		place.transform.position = position;
		place.SetActive(true);
		return place;
	}

	/// <summary>
	/// A new active object (under parent when given) holding T, whose empty widget fields and setup
	/// are filled before its Awake runs, as a scene's are.
	/// </summary>
	public static T Add<T>(GameObject parent, string name, Action<T> setup = null) where T : Component
	{
		GameObject go = Inactive(parent, name);
		T component = With(go, setup);
		go.SetActive(true);
		return component;
	}

	/// <summary>
	/// A new inactive object, to which With adds scripts before it is activated.
	/// </summary>
	public static GameObject Inactive(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	public static T With<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		T component = go.AddComponent<T>();
		if (setup != null)
		{
			setup(component);
		}
		Fill(component);
		return component;
	}

	static GameObject Prefab<T>(string name) where T : Component
	{
		GameObject prefab = Engine.CreatePrefab("Prefabs/" + name);
		Fill(prefab.AddComponent<T>());
		return prefab;
	}

	/// <summary>
	/// Sets the empty public fields as a scene's serialized ones are: a GameObject or an engine or
	/// NGUI widget to a new child object (holding that widget) named after the field, a string to
	/// empty text (a label's too), an array or list to an empty one. Atlases are art and stay unset.
	/// </summary>
	static void Fill(Component component)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			object value = field.GetValue(component);
			if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null)
			{
				continue;
			}
			if (type == typeof(string))
			{
				field.SetValue(component, string.Empty);
			}
			else if (type.IsArray)
			{
				field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			{
				field.SetValue(component, Activator.CreateInstance(type));
			}
			else if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform)
				&& type != typeof(UIAtlas) && (type.Assembly == typeof(GameObject).Assembly || type.Assembly == typeof(UIWidget).Assembly)))
			{
				GameObject child = new GameObject(field.Name);
				child.transform.parent = component.transform;
				Component added = type == typeof(GameObject) ? null : child.AddComponent(type);
				field.SetValue(component, added != null ? added : child);
			}
		}
	}
}
