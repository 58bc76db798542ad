/*
 * Fills one reward card as a hero or an item and records its kind, id and grade in type, cardId
 * and grade. SetupHero shows the hero icon, hides the count, lights one star per hero grade and
 * uses the hero background. SetupItem shows the item icon with an "x" count, no stars and the item
 * background.
 */
using UnityEngine;

public class ResultCard : MonoBehaviour 
{
	public UILabel lbl_num;
	public UISprite sprite_icon;
	public UISprite _itemImage_Hero;
	public UITable starTable;
	public GameObject[] stars;
	public GameObject Position;
	public GameObject bg_hero;
	public GameObject bg_item;
	public UISprite kuang;

	public int grade;
	public ItemType type;
	public int cardId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetupHero(int id, int num)
	{
		type = ItemType.kHero;
		cardId = id;
		HeroTableData data = HeroTable.GetProperty(id);
		sprite_icon.atlas = LinkObjects.Instance.HeroAtlas;
		sprite_icon.spriteName = data.IconID;
		lbl_num.gameObject.SetActive(false);
		grade = data.Grade;
		// The hero icon goes in sprite_icon, so the overlay sprite is cleared; num is not used for
		// heroes.
		_itemImage_Hero.spriteName = string.Empty;
		for(int i = 0; i < stars.Length; i++)
		{
			// Grade 3 with five stars lights the first three.
			stars[i].SetActive(i < grade);
		}
		bg_hero.gameObject.SetActive(true);
		bg_item.gameObject.SetActive(false);
		starTable.repositionNow = true;
		kuang.spriteName = data.GetGradeSpriteName();

		// A grade-4 hero also opens the rating prompt when the table allows it.
		if(grade == 4 && EvaluateTable.CanShowEvaluate(EvaluateTable.AchievementIndex.ACHIEVEMENT_1004))
		{
			PlatformContext.Instance.Show9sPlayEvaluate(EvaluateTable.AchievementIndex.ACHIEVEMENT_1004);
		}
	}
	public void SetupItem(int id, int num)
	{
		type = ItemType.kItem;
		cardId = id;
		ItemTableData data = ItemTable.GetProperty(id);
		if(data.ItemType == ItemTypeEnum.kFragment||data.ItemType == ItemTypeEnum.kHeroFragment)
		{
			// For fragments, OptionPoint[0] is read as the hero id whose icon and grade frame are
			// shown.
			HeroTableData heroData = HeroTable.GetProperty(data.OptionPoint[0]);
			_itemImage_Hero.atlas = LinkObjects.Instance.HeroAtlas;
			_itemImage_Hero.spriteName = heroData.IconID;
			kuang.spriteName = heroData.GetGradeSpriteName();
		}
		else
		{
			_itemImage_Hero.atlas = LinkObjects.Instance.ItemAtlas;
			_itemImage_Hero.spriteName = "Weapon_Slot";
			kuang.spriteName = data.GetGradeSpriteName(true);
		}
		// AtlasType chooses between the plus item atlas and the plain one.
		sprite_icon.atlas = data.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		sprite_icon.spriteName = data.IconID;
		lbl_num.gameObject.SetActive(true);
		lbl_num.text = "x" + num;
		// Grade 0 turns every star off.
		grade = 0;
		for(int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < grade);
		}
		bg_hero.gameObject.SetActive(false);
		bg_item.gameObject.SetActive(true);
		starTable.repositionNow = true;
	}
}
