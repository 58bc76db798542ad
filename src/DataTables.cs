/*
 * Hosts every data-table component on one object that survives scene loads. Awake registers the
 * static instance and adds PrologueTable at once. LoadTable adds the rest, each only when its
 * static Instance is still null, so calling it again adds no duplicates. AddComponent runs the new
 * table's Awake, which loads its sheet right away, so the tables load in the order listed here.
 */
using UnityEngine;

public class DataTables : MonoBehaviour {
	public static DataTables Instance;

	void Awake () {
		Instance = this;
        DontDestroyOnLoad(gameObject);

        // Added outside LoadTable, so this table loads as soon as the host awakes.
        PrologueTable prologue = gameObject.AddComponent<PrologueTable>();
	}

    /// <summary>
    /// For the tables shown, Awake sets Instance before loading, so a table whose sheet logged an
    /// error still counts as present and is not added again.
    /// </summary>
    public void LoadTable()
    {
		if (ItemTable.Instance == null)
		{
			ItemTable itemTable = gameObject.AddComponent<ItemTable> ();
		}

		if (HeroTable.Instance == null)
		{
			HeroTable heroTable = gameObject.AddComponent<HeroTable> ();
		}

		if (MonsterTable.Instance == null)
		{
			MonsterTable monsterTable = gameObject.AddComponent<MonsterTable> ();
		}

		if (SkillTable.Instance == null)
		{
			SkillTable skillTable = gameObject.AddComponent<SkillTable> ();
		}

		if (SkillLevelTable.Instance == null)
		{
			SkillLevelTable skillLevelTable = gameObject.AddComponent<SkillLevelTable> ();
		}

		if (AchievementTable.Instance == null)
		{
			AchievementTable achievementTable = gameObject.AddComponent<AchievementTable> ();
		}

		if (ChatFilterTable.Instance == null)
		{
			ChatFilterTable chatFilter = gameObject.AddComponent<ChatFilterTable> ();
		}

		if (DialogueTable.Instance == null)
		{
			DialogueTable dialogueTable = gameObject.AddComponent<DialogueTable> ();
		}

		if (TutorialScenarioTable.Instance == null)
		{
			TutorialScenarioTable continueTuto = gameObject.AddComponent<TutorialScenarioTable> ();
		}

		if (TutorialSettingTable.Instance == null)
		{
			TutorialSettingTable withoutTuto = gameObject.AddComponent<TutorialSettingTable> ();
		}

		if (RequestMessageTable.Instance == null)
		{
			RequestMessageTable message = gameObject.AddComponent<RequestMessageTable> ();
		}

		if (TipStringTable.Instance == null)
		{
			TipStringTable tipTable = gameObject.AddComponent<TipStringTable> ();
		}

		if (FailedTipTable.Instance == null)
		{
			FailedTipTable failedTipTable = gameObject.AddComponent<FailedTipTable> ();
		}

		if (SlangFilter1Table.Instance == null)
		{
			SlangFilter1Table slangFilter1 = gameObject.AddComponent<SlangFilter1Table> ();
		}

		if (SlangFilter2Table.Instance == null)
		{
			SlangFilter2Table slangFilter2 = gameObject.AddComponent<SlangFilter2Table> ();
		}

		if (AdvScenarioTable.Instance == null)
		{
			AdvScenarioTable advScenarioTable = gameObject.AddComponent<AdvScenarioTable> ();
		}

		if (EquipUpAttributeTable.Instance == null)
		{
			EquipUpAttributeTable equipUpAttri = gameObject.AddComponent<EquipUpAttributeTable> ();
		}

		if (GiveName.Instance == null)
		{
			GiveName giveName = gameObject.AddComponent<GiveName> ();
		}

		if (FetterTable.Instance == null)
		{
			FetterTable fetterTable = gameObject.AddComponent<FetterTable> ();
		}
    }

    /// <summary>
    /// Clears the static reference when the host object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;    
    }
}
