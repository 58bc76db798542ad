/*
 * Holds the starting setup for a tutorial, read from one table row. It contains hero IDs for a
 * main team and for hero slots, tutorial material and gold counts, and a monster table code. The
 * numbered hero properties write into fixed arrays whose sizes come from the two constants, so
 * ReadInfo fills those arrays through the properties.
 */
using UnityEngine;

public class TutorialSettingTableData : TableInfo
	{
	/// <summary>
	/// Array lengths for the two hero lists. A numbered property whose index reaches these lengths
	/// throws IndexOutOfRangeException.
	/// </summary>
	const int kMaxMainTeamHero = 3;
	const int kMaxTBHeroSlot = 4;
	
	public int ID;

	/// <summary>
	/// MainTeamHero_1 to MainTeamHero_3 read and write indexes 0 to 2.
	/// </summary>
	public int[] MainTeamHero = new int[kMaxMainTeamHero];
	public int MainTeamHero_1
	{
		get { return MainTeamHero[0]; }
		set { MainTeamHero[0] = value; }
	}
	public int MainTeamHero_2
	{
		get { return MainTeamHero[1]; }
		set { MainTeamHero[1] = value; }
	}
	public int MainTeamHero_3
	{
		get { return MainTeamHero[2]; }
		set { MainTeamHero[2] = value; }
	}
	
	/// <summary>
	/// TB_HeroSlot_1 to TB_HeroSlot_4 read and write indexes 0 to 3.
	/// </summary>
	public int[] TBHeroSlot = new int[kMaxTBHeroSlot];
	public int TB_HeroSlot_1
	{
		get { return TBHeroSlot[0]; }
		set { TBHeroSlot[0] = value; }
	}
	public int TB_HeroSlot_2
	{
		get { return TBHeroSlot[1]; }
		set { TBHeroSlot[1] = value; }
	}
	public int TB_HeroSlot_3
	{
		get { return TBHeroSlot[2]; }
		set { TBHeroSlot[2] = value; }
	}
	public int TB_HeroSlot_4
	{
		get { return TBHeroSlot[3]; }
		set { TBHeroSlot[3] = value; }
	}
	
	public int Tu_AttributeStone_Count;	// 튜토리얼용 속성석 개수
	public int Tu_MetalFragment_Count;	// 튜토리얼용 철조각 개수
	public int Tu_Ore_Count;			// 튜토리얼용 원석 개수
	public int Tu_Leather_Count;			// 튜토리얼용 가죽 개수
	public int Tu_MysticalWater_Count;	// 튜토리얼용 신비한물 개수
	public int Tu_Gold_Count;			// 튜토리얼용 골드 개수
	
	public int QuestMonstTableCode;	// 튜토리얼 퀘스트용 몬스터 테이블상 코드
	
	/// <summary>
	/// Each hero column goes through its numbered property, so column MainTeamHero_2 lands in
	/// MainTeamHero[1] and TB_HeroSlot_4 lands in TBHeroSlot[3].
	/// </summary>
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		MainTeamHero_1 = table.GetInt (index, "MainTeamHero_1");
		MainTeamHero_2 = table.GetInt (index, "MainTeamHero_2");
		MainTeamHero_3 = table.GetInt (index, "MainTeamHero_3");
		
		TB_HeroSlot_1 = table.GetInt (index, "TB_HeroSlot_1");
		TB_HeroSlot_2 = table.GetInt (index, "TB_HeroSlot_2");
		TB_HeroSlot_3 = table.GetInt (index, "TB_HeroSlot_3");
		TB_HeroSlot_4 = table.GetInt (index, "TB_HeroSlot_4");
		
		Tu_AttributeStone_Count = table.GetInt (index, "Tu_AttributeStone_Count");
		Tu_MetalFragment_Count = table.GetInt (index, "Tu_MetalFragment_Count");
		Tu_Ore_Count = table.GetInt (index, "Tu_Ore_Count");
		Tu_Leather_Count = table.GetInt (index, "Tu_Leather_Count");
		Tu_MysticalWater_Count = table.GetInt (index, "Tu_MysticalWater_Count");
		Tu_Gold_Count = table.GetInt (index, "Tu_Gold_Count");
		
		QuestMonstTableCode = table.GetInt (index, "QuestMonstTableCode");
	}

}
