/*
 * Singleton popup for the bonus item from the latest town battle end. Show reads the item ID and
 * count from TownBattleManager, labels the item with its count when the count is positive, sets
 * the icon, and activates the popup. The next button opens the battle result screen and hides this
 * one.
 */
using UnityEngine;

public class TownBattleBonusItemUI : MonoBehaviour
{
	public static TownBattleBonusItemUI Instance;

	public UILabel _staticLabel_Tip;
	public UISprite _itemIcon;
	public UILabel _itemName;

	void Awake()
	{
		// Instance is set before self-deactivation, so Show can be called on the hidden popup.
		Instance = this;
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		_staticLabel_Tip.text = InGameMessageTable.GetPropertyFromLanguage("TownBattleBonusItemUI.Tip");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Show()
	{
		//보상 아이템 세팅
		ItemTableData item = ItemTable.GetProperty(TownBattleManager.Instance._townBattleEnd.bonus_item_id);
		int count = TownBattleManager.Instance._townBattleEnd.bonus_item_count;

		if(count > 0)
		{
			// The count is formatted with thousands separators, so 12345 becomes 12,345. A count
			// of zero or less shows the name alone.
			_itemName.text = 
				string.Format( InGameMessageTable.GetPropertyFromLanguage ("TownBattleBonusItemUI.GetItemCount"), item.Name, count.ToString("#,##0"));
		}
		else
		{
			_itemName.text = item.Name;
		}

		_itemIcon.atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		_itemIcon.spriteName = item.IconID;

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void OnNextClick()
	{
		TownBattleResultUI.Instance.ShowTownBattleResult();
		Hide();
	}
}
