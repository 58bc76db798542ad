using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class TableTests
{
	/// <summary>
	/// A text table as DataTable adds it: its sheet comes from the chosen language's folder, cells
	/// are found by column name in any order and case, CRLF lines leave no carriage return, an
	/// escaped \n turns into a line break and an empty number into 0; a row that can't be read
	/// ends the read without failing the load, and the rows before it stay.
	/// </summary>
	[Fact]
	public void TextTableReadsItsSheetByColumnName()
	{
		using (GameSession session = new GameSession(false))
		using (Folder folder = new Folder())
		{
			folder.Add("DataTable/Game/Korean/TipStringTable.txt",
				"text\tId\r\nFirst line\\nsecond\t7\r\nNo number\t\r\nBad\tx\r\nUnread\t9\r\n");
			PlayerPrefs.SetInt("HKLanguage", (int)LanguageEnum.kKorean);
			TipStringTable table = DataTable.Instance.gameObject.AddComponent<TipStringTable>();

			Assert.Equal(4, table.Length);
			Assert.Equal("First line\nsecond", TipStringTable.GetProperty(7).Text);
			Assert.Equal("No number", table.Table[1].Text);
			Assert.Equal(0, table.Table[1].ID);
		}
	}

	/// <summary>
	/// XML tables through XmlSerializer into Table&lt;T&gt;: with no language chosen the device's
	/// is taken (and kept) for the language folder; a quest's monster table replaces the one before
	/// it, and a quest without one leaves it and says so.
	/// </summary>
	[Fact]
	public void XmlTableLoadsByLanguageAndStage()
	{
		using (GameSession session = new GameSession(false))
		using (Folder folder = new Folder())
		{
			folder.Add("XML/Japanese/TrainTable_41003.xml",
				"<MagicTrialTable><MagicTrials><MagicTrial ID=\"1\" Name=\"Hall\" RoomID=\"30\" RoomLevel=\"2\" /></MagicTrials></MagicTrialTable>");
			folder.Add("XML/QuestMonsterTable/Q_7.xml", Monsters("<QuestMonster ID=\"1\" Name=\"Slime\" MonsterTableDataCode=\"101\" /><QuestMonster ID=\"2\" Name=\"Bat\" MonsterTableDataCode=\"102\" />"));
			folder.Add("XML/QuestMonsterTable/Q_8.xml", Monsters("<QuestMonster ID=\"1\" Name=\"Golem\" MonsterTableDataCode=\"201\" />"));
			PlayerPrefs.DeleteKey("HKLanguage");
			CultureInfo.CurrentUICulture = new CultureInfo("ja");

			Assert.True(DataTable.LoadMagicTrialQuestTable(3));
			Assert.Equal("Hall", MagicTrialTable.GetPropertyFromRoomId(30).Name);
			Assert.Equal((int)LanguageEnum.kJapanese, PlayerPrefs.GetInt("HKLanguage"));

			Assert.True(DataTable.LoadQuestMonsterTable(7));
			Assert.Equal("Bat", Table<QuestMonsterTableData>.GetProperty(2).Name);
			Assert.True(DataTable.LoadQuestMonsterTable(8));
			Assert.False(DataTable.LoadQuestMonsterTable(9));
			Assert.Equal(new string[] { "Golem" }, Array.ConvertAll(Table<QuestMonsterTableData>.DataList, m => m.Name));
			Assert.Equal(201, Table<QuestMonsterTableData>.GetProperty("Golem").MonsterTableDataCode);
			Assert.Null(Table<QuestMonsterTableData>.GetProperty("golem"));
		}
	}

	/// <summary>
	/// Assets are kept under the lower-cased key, misses too: a file that turns up later is found
	/// only once the key is released.
	/// </summary>
	[Fact]
	public void RetrieveObjectKeepsEachKeyLowerCasedMissesToo()
	{
		using (GameSession session = new GameSession(false))
		using (Folder folder = new Folder())
		{
			ResourceManager resources = ResourceManager.Instance;
			Assert.Null(resources.RetrieveObject<TextAsset>("Resources/XML/Later"));
			folder.Add("XML/Later.xml", "<Later />");
			Assert.Null(resources.RetrieveObject<TextAsset>("resources/xml/LATER"));
			resources.ReleaseObject<TextAsset>("Resources/Xml/Later");
			TextAsset later = resources.RetrieveObject<TextAsset>("Resources/XML/Later");
			Assert.Equal("<Later />", later.text);
		}
	}

	/// <summary>
	/// A load of the tables says it is done only once it is, even after an earlier load: the login
	/// waits on it before the server list, and the nickname screen then reads GiveName.
	/// </summary>
	[Fact]
	public void TablesSayLoadedOnlyOnceThisLoadIsDone()
	{
		using (GameSession session = new GameSession(false))
		{
			// As a load before this one left it (a restart, or an earlier run in this process).
			DataTable.IsLoaded = true;
			DataTable.Instance.LoadTableFromPCIenumerator();
			Assert.False(DataTable.IsLoaded);
			Assert.True(session.RunUntil(() => DataTable.IsLoaded));
			Assert.NotEqual(string.Empty, NameHelper.GetRandomName(true));
		}
	}

	static string Monsters(string rows)
	{
		return "<QuestMonsterTable><QuestMonsters>" + rows + "</QuestMonsters></QuestMonsterTable>";
	}

	/// <summary>
	/// The engine's Resources folder, for one test, in a temp folder of the test's own files.
	/// </summary>
	sealed class Folder : IDisposable
	{
		readonly string _saved = Engine.ResourcesPath;
		readonly string _dir = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N"));

		public Folder()
		{
			Directory.CreateDirectory(_dir);
			Engine.ResourcesPath = _dir;
		}

		public void Add(string path, string text)
		{
			string file = Path.Combine(_dir, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
		}

		public void Dispose()
		{
			Engine.ResourcesPath = _saved;
			Directory.Delete(_dir, true);
		}
	}
}
