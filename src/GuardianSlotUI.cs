using UnityEngine;

/// <summary>
/// One guardian on the castle screen: icon, grade stars, level and the upgrading mark. A click
/// opens the guardian's screen.
/// </summary>
public class GuardianSlotUI : MonoBehaviour
{
	public UISprite _sprite_Icon;
	public UISprite[] _sprite_Stars;
	public UILabel _label_Level;
	public GameObject _upgradeObj;

	GuardianInfo _info;

	/// <summary>
	/// A guardian without a table row hides the slot.
	/// </summary>
	public void SetInfo(GuardianInfo info)
	{
		_info = info;
		if (info == null || info._tableData == null)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		_sprite_Icon.spriteName = info._tableData.IconID;
		for (int i = 0; i < _sprite_Stars.Length; ++i)
		{
			_sprite_Stars[i].gameObject.SetActive(i < info._tableData.Grade);
		}
		_label_Level.text = string.Format("Lv{0}", info.level);
		_upgradeObj.SetActive(info.is_upgrade);
	}

	public void OnSlotClick()
	{
		if (_info != null && _info._tableData != null)
		{
			GuardianInfoUI.Instance.Show(_info);
		}
	}
}
