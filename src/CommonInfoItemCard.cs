using UnityEngine;

public class CommonInfoItemCard : MonoBehaviour
{
	public GameObject	_itemView;			// 뷰 오브젝트
	public UISprite		_imgItem;			// 이미지
	public UILabel		_lblItemName;		// 아이템 이름
	public UISprite[]	_spriteGrades;		// 아이템 등급 스타
	public UITable		_tableGrade;		// 아이템 등급 스타 테이블

	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		if(_itemView != null && !_itemView.activeSelf)
		{
			_itemView.SetActive(true);
		}
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		if(_itemView != null && _itemView.activeSelf)
		{
			_itemView.SetActive(false);
		}	
	}

	/// <summary>
	/// Setup the specified itemData.
	/// </summary>
	/// <param name="itemData">Item data.</param>
	public void Setup(ItemTableData itemData)
	{
		if(itemData != null)
		{
			// 아이템 아이콘 설정
			if(_imgItem != null && !string.IsNullOrEmpty(itemData.IconID))
			{
				// AtlasType picks which of the two item atlases holds IconID.
				_imgItem.atlas = (itemData.AtlasType)? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
				_imgItem.spriteName = itemData.IconID;
			}

			// 아이템 이름 설정
			if(_lblItemName != null && !string.IsNullOrEmpty(itemData.Name))
			{
				_lblItemName.text = itemData.Name;
			}

			// 아이템 등급 설정
			for(int i = 0; i < _spriteGrades.Length ; i++)
			{
				if(_spriteGrades[i] != null)
				{
					if(i < itemData.Grade)
					{
						_spriteGrades[i].gameObject.SetActive(true);
					}
					else
					{
						_spriteGrades[i].gameObject.SetActive(false);
					}
				}
			}

			// The table must re-lay out after star visibility changes so the shown stars close up
			// without gaps.
			_tableGrade.repositionNow = true;
		}
	}
}
