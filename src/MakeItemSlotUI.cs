/*
 * Draws one craftable-item slot from a make-table row and a grade value, and handles its clicks.
 * SetMakeItemSlot stores both values, then sets the produced item's icon, stars, lock overlay and
 * texts. It also shows one material requirement against the town's stored amount. The stored grade
 * is compared with the row's MakeLevel twice: when drawing, to pick the lock overlay, and on
 * click, to tell the make dialog whether the item is unlocked. OnMakeItemSlotClick, CanbeMake and
 * OnClickSkillIcon read _data, so SetMakeItemSlot must run before any of them.
 */
using UnityEngine;
using System;

public class MakeItemSlotUI : MonoBehaviour
{
	public UISprite[] _starIcons;
	public UIButton _button;
	MakeItemTableData _data = null;

	public UISprite _imgItem;	
	public UISprite _imgBackElement;
	public UIDragCamera _dragCamera;

	public GameObject _disableImg;

	/// <summary>
	/// Grade passed to SetMakeItemSlot; an item counts as unlocked when its MakeLevel is at or
	/// below this value.
	/// </summary>
	int _grade;
	public UILabel _label_ItemName;
	public UILabel _staticLabel_BaseAbility;
	public UILabel _label_BaseAbility;

	public UILabel _staticLabel_AdditionAbility;
	public UILabel _label_AdditionAbility;
	
	public UILabel _staticLabel_CanBeMake;
	public GameObject _canBeMakeObj;

	/// <summary>
	/// Fills the fixed caption labels once with localized text; the data-driven labels are set
	/// later in SetMakeItemSlot.
	/// </summary>
	void Awake()
	{
		_staticLabel_CanBeMake.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_CanBeMake");
		_staticLabel_BaseAbility.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_BaseAbility");
		_staticLabel_AdditionAbility.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdditionAbility");
	}

	public UISprite _skillIcon;

	public UILabel _itemNeedCount;

	public UILabel _textTypeTitle;
	public UILabel _textType;

	public GameObject Typeobj;

	ItemInfo item;

	/// <summary>
	/// The title label is set for weapons, armor and accessories and left as it was for buffs and
	/// other types. The type text picks one of three keys: EquipType 0, EquipType 1, or any other
	/// value. The whole type block is hidden only for buffs.
	/// </summary>
	public void UpdataPopuptext(ItemTableData ItemDataType)
	{
			switch (ItemDataType.ItemType)
			{
				case ItemTypeEnum.kWeapon:
					_textTypeTitle.text = InGameMessageTable.GetPropertyFromLanguage("Type");
					break;
				case ItemTypeEnum.kBuff:
					break;
				case ItemTypeEnum.kArmor:
					_textTypeTitle.text = InGameMessageTable.GetPropertyFromLanguage("Type");
					break;
				case ItemTypeEnum.kAccessory:
					_textTypeTitle.text = InGameMessageTable.GetPropertyFromLanguage("Type");
					break;
			}
			

			if (ItemDataType.EquipType == 0)
			{
				_textType.text = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_0");
			}
			else if (ItemDataType.EquipType == 1)
			{
				_textType.text = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_1");
			}
			else
			{
				_textType.text = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_2");
			}

			if (ItemDataType.ItemType == ItemTypeEnum.kBuff)
			{
				Typeobj.SetActive(false);
			}
			else
			{
				Typeobj.SetActive(true);
			}
	}

	public void SetDraggableCamera(UIDraggableCamera cam)
	{
		_dragCamera.draggableCamera = cam; 
	}

	public void OnMakeItemSlotClick()
	{
		// Unlock test matching the one in SetMakeItemSlot: MakeLevel 3 with grade 3 opens the
		// dialog with true, while grade 2 opens it with false.
		if (_data.MakeLevel <= _grade)
		{
			MakeItemDlgUI.Instance.Show(_data, true);
		} 
		else
		{
			MakeItemDlgUI.Instance.Show(_data, false);
		}
	}

	/// <summary>
	/// Returns false at the first of the five town materials whose save_point is below the row's
	/// required count, and true only when all five are met.
	/// </summary>
	public bool CanbeMake()
	{
		//광산 벌목 
		if(TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point < _data.TreeCount)return false;
		if(TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point < _data.MineralCount)return false;
		if(TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point < _data.SkinCount)return false;
		if(TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point < _data.MagicCount)return false;
		if(TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point < _data.PieceCount)return false;
		
		return true;
	}

	public void SetMakeItemSlot(MakeItemTableData data, int grade)
	{
		_data = data;
		_grade = grade;
	
		ItemTableData item = ItemTable.GetProperty(_data.MakeItemID);

		if(item!=null)
		{
			// AtlasType selects which of the two item atlases holds this item's sprite.
			_imgItem.atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
			_button.normalSprite = item.IconID;
						
			// Attribute items show a back element sprite and use a fixed 85 by 85 icon. Other
			// items hide the back element but still copy its size onto the icon.
			if(item.ItemType == ItemTypeEnum.kAttribute)
			{
				_imgBackElement.gameObject.SetActive(true);
				_imgBackElement.spriteName = item.IconBackID;

				_imgItem.width = 85;
				_imgItem.height = 85;
			}
			else
			{
				_imgBackElement.gameObject.SetActive(false);
				_imgItem.width = _imgBackElement.width;
				_imgItem.height = _imgBackElement.height;
			}

			// Lights as many stars as the item grade, capped by the array length: grade 3 with
			// five star icons shows indices 0 to 2 and hides 3 and 4.
			for(int i=0;i<_starIcons.Length;i++)
			{
				if(i < item.Grade)
					_starIcons[i].gameObject.SetActive(true);
				else
					_starIcons[i].gameObject.SetActive(false);
			}

			// The can-make marker is only evaluated for unlocked rows; locked rows show the
			// disable image and never the marker.
			if(_data.MakeLevel <= _grade)
			{
				_disableImg.SetActive(false);
				_canBeMakeObj.SetActive(CanbeMake());
			}
			else
			{
				_disableImg.SetActive(true);
				_canBeMakeObj.SetActive(false);
			}

			_label_ItemName.text = _data.Name;
			_label_BaseAbility.text = _data.Text_1;
			_label_AdditionAbility.text = _data.Text_2;

			//need item
			int need_item_count;
			int static_count;
			int itemID;

			// Only the first nonzero material, checked in the order tree, mineral, skin, magic,
			// piece, is displayed, even if the row needs several.
			ItemTableData need_item = GetNeedItemData(data, out static_count, out need_item_count, out itemID);

			if(need_item == null)
			{
				_skillIcon.gameObject.SetActive(false);
			}
			else
			{
				_skillIcon.gameObject.SetActive(true);

				string text = string.Empty;
				// The chosen format receives the stored amount, then the required amount: 40
				// stored against 50 needed uses the materialLess text.
				if(static_count < need_item_count)
					text = InGameMessageTable.GetPropertyFromLanguage ("materialLess");
				else
					text = InGameMessageTable.GetPropertyFromLanguage ("materialEnough");

				_itemNeedCount.text = string.Format(text, static_count, need_item_count);

				_skillIcon.spriteName = "icon_" + need_item.IconID;
			}

			UpdataPopuptext(item);
		}
		else
		{
			// The produced item is missing from the item table: the row and item IDs are logged,
			// and the slot's visuals are left unchanged.
			NativeDebug.LogError(string.Format("아이템 생산 테이블에 생산 아이템을 찾을 수 없습니다. MakeItemTableID = [{0}] ItemTableID = [{1}]",_data.ID,_data.MakeItemID));
		}
	}

	/// <summary>
	/// Returns the item data for the first nonzero material count and fills the out values with the
	/// town's stored amount, the required count and the item ID. If every count is zero, the lookup
	/// runs with ID 0 and the caller hides the skill icon only if that lookup returns null.
	/// </summary>
	ItemTableData GetNeedItemData(MakeItemTableData data, out int static_count, out int count, out int itemID)
	{
		count = 0; itemID = 0; static_count = 0;
		ItemTableData item = null;

		if(data.TreeCount != 0)
		{
			itemID = GlobalTable.GetNote("TreeID");
			count = data.TreeCount;
			static_count = TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point;
		}
		else if(data.MineralCount != 0)
		{
			itemID = GlobalTable.GetNote("MineralID");
			count = data.MineralCount;
			static_count = TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point;
		}
		else if(data.SkinCount != 0)
		{
			itemID = GlobalTable.GetNote("SkinID");
			count = data.SkinCount;
			static_count = TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point;
		}
		else if(data.MagicCount != 0)
		{
			itemID = GlobalTable.GetNote("MagicID");
			count = data.MagicCount;
			static_count = TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point;
		}
		else if(data.PieceCount != 0)
		{
			itemID = GlobalTable.GetNote("PieceID");
			count = data.PieceCount;
			static_count = TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point;
		}
		
		item = ItemTable.GetProperty(itemID);
		return item;
	}

	/// <summary>
	/// Copies the icon's current tint onto the back element, and does nothing if either sprite
	/// reference is missing.
	/// </summary>
	public void ChangeBackElementColor()
	{
		if(_imgItem != null && _imgBackElement != null)
		{
			_imgBackElement.color = _imgItem.color;
		}
	}

	/// <summary>
	/// Matches a camera by its exact object name; it is used to pick the camera the tooltip is
	/// drawn on.
	/// </summary>
	static Predicate<Camera> ari = (cam) => cam.name == "UI Camera1" ;
	
	/// <summary>
	/// Shows the tooltip for the produced item's skill at a fixed position. Nothing appears if the
	/// skill row or the named camera is not found.
	/// </summary>
	public void OnClickSkillIcon()
	{
		ItemTableData item = ItemTable.GetProperty(_data.MakeItemID);

		SkillTableData skill = SkillTable.GetProperty(item.SkillID);
		if(skill!=null)
		{
			Camera cam = Array.Find(Camera.allCameras, ari);
			if(cam != null)
			{
				CommonUI.Instance.ToolTip(skill.Name, skill.ToolTip, cam.name, new Vector3(575,170,0));
			}
		}
	}
}
