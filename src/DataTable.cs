/*
 * Loads the game's XML data tables from resources and deserializes each one by type name. Callers
 * ignore the returned object: for the Table<T> subclasses shown, deserializing calls the array
 * setter, which replaces the static row list. LoadTableFromPC does this in one frame, then has
 * DataTables load. The LoadTable coroutine spreads the same files over frames, then adds a series
 * of component tables and updates progress counters. Both loaders read from the language folder
 * held in the static path. Both set IsLoaded only at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

    public class DataTable : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; InitializeTable(string, string) reads it to find
        /// the assembly, so that overload throws while it is null.
        /// </summary>
        public static DataTable Instance = null;
        static bool isLoaded = false;

        /// <summary>
        /// Shared folder prefix. Both loaders set it to the language folder, and
        /// GetQuestMonsterTablePath later overwrites it with the quest monster folder.
        /// </summary>
        public static string path;

        public static bool externalresource = false;

		/// <summary>
		/// Progress counters for the coroutine: tableCount rises once per XML file and once per
		/// component step, and tableTotalCount is set when LoadTable starts.
		/// </summary>
		public int tableCount;
		public int tableTotalCount;

        /// <summary>
        /// Each entry serves as both the file name under the language folder and the type name
        /// given to the deserializer, so it must match a class name. List order is load order (73
        /// entries).
        /// </summary>
        static string[] datatables = new string[]               
        { 
              "HeroBreakTable",
              "InGameMessageTable",
              "InGameSystemMessage",
              "EffectInfoTable",
              "AttributeTable",
              "LevelTable", 
              "OptionTable", 
              "SummonTable", 
              "QuestTable",
              "ChallengeIntegralTable",
              "QuestListTable",

              "HeroCollectionTable", 
              "TownTable", 
              "TownModeTable", 
              "TownObjectTable", 
              "ItemUpTable",

              "DailyRewardTable",
              "GlobalTable",
              "StoreTable",
              "TutorialTable",
              "MakeItemTable",

              "HeroEvolutionTable",
              "ShardTable",
              "AccountLevelTable",
              "PlunderListTable",
              "PvPRankRewardTable",

              "PvPGradeTable",
              "GuardianTable",
              "CountryTable",
              "AdventureRewardtable",
              "LoadingTable",

              "VipTable",
              "HelpTable",
              "EventPopupTable",
              "GuardianLevelTable",
              "CastleLevelTable",

              "IntegralRewardTable",
              "ExpUpGradeTable",
              "EquipExpUpGradeTable",
              "AdventurePlunderBotTable",
              "AdventurePlunderTable",

              "ActivityRewardTable", 
              "GiftBagRewardTable",
              "OutputPromoteTable",
              "GuildLevelTable",
              "GuildMessageTable",

              "GuildAuthorityTable", 
              "GuildGoodTable", 
              "GuildContributeTable", 
              "GuildBuffTable",
              "IntegralStoreTable",   

              "SpecializationTable",
              "TranScriptTable",
              "WorldBossTable",
              "HeroAwakenTable",
              "StarArrayTable",

              "FriendInvitationTable",
              "MoveStoreTable",
              "TranscriptBossTable",
              "ChapterDekaronTable",
              "ChapterDekaronRewardTable",

              "LimitTimeActivityTable",
              "HeroInheritTable",
              "DragonGuessSizeTable",
              "DragonReplyTable",
              "DragonBuyTimesTable",

              "ResourceTable",
              "GuildAltarBattleTable",
              "AttributeDungeonTable",
              "QuestRewardShowTable",
              "EvaluateTable",

              "HeroPagodaTable",
              "GhostTrainShopTable"
		};

        /// <summary>
        /// DontDestroyOnLoad keeps this object, together with the table components the coroutine
        /// adds to it, across scene loads.
        /// </summary>
        void Awake() { Instance = this; DontDestroyOnLoad(gameObject); }
        void OnDestroy() { Instance = null; }

        static public bool IsLoaded { get { return isLoaded; } set { isLoaded = value; } }

        /// <summary>
        /// Looks the type up in the assembly holding DataTable's runtime type. An unknown name
        /// yields a null type, and the XmlSerializer constructor then throws.
        /// </summary>
        static public object InitializeTable(string data, string typename)
        {
            object xmlobj;
            Assembly assm = Instance.GetType().Assembly;
            Type type = assm.GetType (typename);
            XmlSerializer serializer = new XmlSerializer(type);
            StringReader reader = new StringReader(data);
            // The XML root element must match the type's XmlRoot name; an AttributeTable file, for
            // example, needs an AttributeTable root.
            xmlobj = serializer.Deserialize(reader);
            reader.Close();
            return xmlobj;
        }

        static public object InitializeTable<T>(string data)
        {
            object xmlobj;            
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringReader reader = new StringReader(data);
            xmlobj = serializer.Deserialize(reader);
            reader.Close();
            return xmlobj;
        }

        static public object InitializeTable<T>(Stream stream)
        {
            object xmlobj;
            StreamReader reader = new StreamReader(stream);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            xmlobj = serializer.Deserialize(reader);
            reader.Close();
            return xmlobj;
        }

        /// <summary>
        /// Type.GetType with a plain name searches only the calling assembly and mscorlib, unlike
        /// the string overload above, which searches Instance's assembly.
        /// </summary>
        static public object InitializeTable(Stream stream, string type)
        {
            object xmlobj;
            StreamReader reader = new StreamReader(stream);

            XmlSerializer serializer = new XmlSerializer(Type.GetType(type));
            xmlobj = serializer.Deserialize(reader);
            reader.Close();
            return xmlobj;
        }

        /// <summary>
        /// Serializes xmlobj as T into the project's Resources/XML folder, replacing any existing
        /// file; filename LevelTable gives &lt;dataPath&gt;//Resources/XML/LevelTable.xml.
        /// </summary>
        static public void Save<T>(string filename,  object xmlobj)
        {
            string path = Application.dataPath + "//Resources/XML/" + filename +".xml";
            // path already begins with the absolute Application.dataPath, so Path.Combine returns
            // it unchanged.
            TextWriter writer = new StreamWriter(Path.Combine(Application.dataPath, path));

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(writer, xmlobj);
            writer.Close();
        }

        /// <summary>
        /// Clears the flag before the synchronous load, so it turns true again only if every table
        /// loads.
        /// </summary>
        static public void ReloadTable()
        {
            isLoaded = false;
            LoadTableFromPC();
        }

        private static string GetResourceFolder()
        {
            return LanguageManager.GetXmlPath();
        }

        /// <summary>
        /// Overwrites the shared path field as a side effect, so path no longer holds the language
        /// folder afterwards.
        /// </summary>
        private static string GetQuestMonsterTablePath()
        {
            path = "Resources/XML/QuestMonsterTable/";
            return path;
        }

        /// <summary>
        /// Synchronous load within one frame: every listed file in order, then DataTables.
        /// </summary>
        static public void LoadTableFromPC()
        {
            externalresource = false;
			path = GetResourceFolder();
			foreach (var resname in datatables)
            {
				Debug.Log ("!!!!!!!!!!!!!!!!!!!!!!!!!!! Script loading " + resname);
				string filename = path + resname;
                // The asset must exist: a null result makes the next line throw, which ends the
                // load with IsLoaded still false.
                TextAsset data = ResourceManager.Instance.RetrieveObject<TextAsset>(filename);
 	            InitializeTable(data.ToString(), resname);
            }

			// A DataTables component is created on a new GameObject when none exists, and its
			// LoadTable runs in either case.
			if( DataTables.Instance == null)
            {
                GameObject go = new GameObject();
                DataTables tables = go.AddComponent<DataTables>();
                tables.LoadTable();
            }
            else
            {
                DataTables.Instance.LoadTable();
            }
            IsLoaded = true;
        }

        public void LoadTableFromPCIenumerator()
        {
            // Cleared first, as ReloadTable does, so callers polling IsLoaded wait for this load.
            IsLoaded = false;
            // StopCoroutine with a string only stops coroutines started with that same string.
            // Because the coroutine is also started by name, a second call stops a load that is
            // still running before starting a fresh one.
            StopCoroutine("LoadTable");
            StartCoroutine("LoadTable");
        }

		/// <summary>
		/// Runs the same file loop as LoadTableFromPC across many frames. It then adds each listed
		/// component table that has no Instance to this GameObject and yields a frame after most
		/// steps, so the progress counters advance between frames.
		/// </summary>
		IEnumerator LoadTable()
		{
			tableCount = 0;
			// With 73 file names this gives 73 + 20 = 93.
			tableTotalCount = datatables.Length + 20;
			// WaitForSeconds counts scaled time, so this wait never ends while Time.timeScale is
			// 0.
			yield return new WaitForSeconds (0.1f);

			externalresource = false;
			path = GetResourceFolder();

			string[] table = datatables;

			// Unlike LoadTableFromPC, this only creates DataTables when it is missing and never
			// calls its LoadTable.
			if( DataTables.Instance == null)
			{
				GameObject go = new GameObject();
				DataTables tables = go.AddComponent<DataTables>();
			}

			foreach (var resname in table)
			{
				string filename = path + resname;
				TextAsset data = ResourceManager.Instance.RetrieveObject<TextAsset>(filename);
	            InitializeTable(data.ToString(), resname);
				++tableCount;
				// One file per frame.
				yield return new WaitForEndOfFrame();
			}

            // Each component is added only when its static Instance is null, so a second run adds
            // no duplicate copy of a table that is already set.
            if (ItemTable.Instance == null)
            {
                ItemTable itemtable = gameObject.AddComponent<ItemTable>();
            }
            ++tableCount;
			yield return new WaitForEndOfFrame();
		
			if (HeroTable.Instance == null)
			{
				HeroTable herotable = gameObject.AddComponent<HeroTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();
		
			if (MonsterTable.Instance == null)
			{
				MonsterTable monstertable = gameObject.AddComponent<MonsterTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();
		
			if (ChallengeMonsterTable.Instance == null)
			{
				ChallengeMonsterTable challengeMonstertable = gameObject.AddComponent<ChallengeMonsterTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();
		
			if (SkillTable.Instance == null)
			{
				SkillTable skilltable = gameObject.AddComponent<SkillTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();

			if (SkillLevelTable.Instance == null)
			{
				SkillLevelTable skillleveltable = gameObject.AddComponent<SkillLevelTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();
		
			if (AchievementTable.Instance == null)
			{
				AchievementTable achievementtable = gameObject.AddComponent<AchievementTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();
		
			if (ChatFilterTable.Instance == null)
			{
				ChatFilterTable chatfiltertable = gameObject.AddComponent<ChatFilterTable>();
			}
			++tableCount;
			yield return new WaitForEndOfFrame();

            if (DialogueTable.Instance == null)
            {
                DialogueTable dialoguetable = gameObject.AddComponent<DialogueTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (TutorialScenarioTable.Instance == null)
            {
                TutorialScenarioTable tutorialscenariotable = gameObject.AddComponent<TutorialScenarioTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (TutorialSettingTable.Instance == null)
            {
                TutorialSettingTable tutorialsettingtable = gameObject.AddComponent<TutorialSettingTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (RequestMessageTable.Instance == null)
            {
                RequestMessageTable reqMsgTable = gameObject.AddComponent<RequestMessageTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (TipStringTable.Instance == null)
            {
                TipStringTable tipStringTable = gameObject.AddComponent<TipStringTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (FailedTipTable.Instance == null)
            {
                FailedTipTable failedTipTable = gameObject.AddComponent<FailedTipTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (SlangFilter1Table.Instance == null)
            {
                SlangFilter1Table slang1Table = gameObject.AddComponent<SlangFilter1Table>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (SlangFilter2Table.Instance == null)
            {
                SlangFilter2Table slang2Table = gameObject.AddComponent<SlangFilter2Table>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (AdvScenarioTable.Instance == null)
            {
                AdvScenarioTable advSceTable = gameObject.AddComponent<AdvScenarioTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (EquipUpAttributeTable.Instance == null)
            {
                EquipUpAttributeTable equpUpAttributeTable = gameObject.AddComponent<EquipUpAttributeTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if (GiveName.Instance == null)
            {
                GiveName giveName = gameObject.AddComponent<GiveName>();
            }
            // No yield follows this step, so GiveName and FetterTable are added in the same frame.
            ++tableCount;

            if(FetterTable.Instance == null)
            {
                FetterTable fetterTable = gameObject.AddComponent<FetterTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

            if(InvasionBossTable.Instance == null)
            {
                InvasionBossTable invasionBossTable = gameObject.AddComponent<InvasionBossTable>();
            }
            ++tableCount;
            yield return new WaitForEndOfFrame();

			// Set only after every step has run; an exception in any step ends the coroutine and
			// leaves the flag false.
			IsLoaded = true;
		}

		public bool IsLoadingCompleate()
		{
			return isLoaded;
		}
		
		/// <summary>
		/// Loads one quest's monster data from Resources/XML/QuestMonsterTable/Q_&lt;id&gt;,
		/// outside the language folder; id 12 reads Q_12. Returns false without deserializing when
		/// the asset is missing.
		/// </summary>
		static public bool LoadQuestMonsterTable(int id)
        {
            string filename = GetQuestMonsterTablePath() + "Q_" + id;
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! Script loading " + filename);
            TextAsset data = ResourceManager.Instance.RetrieveObject<TextAsset>(filename);
            // Unity's Object bool conversion is false for a null or missing asset.
            if (data) 
            {
                InitializeTable(data.ToString(), "QuestMonsterTable");
                return true;
            }

			return false;
        }

        /// <summary>
        /// The grade is appended to 4100 as text, from the language folder: grade 3 reads
        /// TrainTable_41003, grade 12 reads TrainTable_410012.
        /// </summary>
        static public bool LoadMagicTrialQuestTable(int grade)
        {
            string filename = GetResourceFolder() + "TrainTable_4100" + grade;
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! Script loading " + filename);
            TextAsset data = ResourceManager.Instance.RetrieveObject<TextAsset>(filename);
            if (data)
            {
                InitializeTable(data.ToString(), "MagicTrialTable");
                return true;
            }

            return false;
        }
    }
