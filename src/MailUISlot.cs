/*
 * Fills one row of the mail list from a MailInfo and tracks its expiry. Setup looks up the
 * attached item or hero by table_type, picks the icon atlas and sprite, builds the description
 * from a localized format string chosen by msg_type, and starts the ExpireTime countdown unless
 * the mail is permanent. When the countdown reaches zero, SwitchState hides the fetch button; a
 * fetch click is passed to MailUI only while its panel is active. Setup returns false when the
 * mail cannot be shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailUISlot : MonoBehaviour
{
	public enum State
	{
		Unknown = 0,
		kNormal,
		kExpire
	}

	public TableInfo _itemData;				// 아이템 데이터
	public MailInfo _mailInfo;				// 메일정보
	public UISprite _itemImage;				// ICON IMG
	public UILabel _contextLabel;			// 설명 Label
	public UILabel _expireLabel;			// 기간 Label (만료시간)
	public UIDragCamera _dragCamera;		// Drag and Drop
	public UIButton _fetchButton;			// 아이템 받기 버튼
	public UIAtlas _heroIconAtlas;			// hero alias
	public UIAtlas _itemIconAtlas;			// item alias
	public UIAtlas _petIconAtlas;			// pet alias
	public UILabel _labelFetch;				// 우편받기 라벨
	public UILabel _txtExpire;				// 기간 라벨
	public UISprite _itemImageInner;		// ICON IMG

	public State _state;					// State

	private void Start()
	{
		_labelFetch.text = InGameMessageTable.GetPropertyFromLanguage("MailUI_Fetch_Text");
		_txtExpire.text = InGameMessageTable.GetPropertyFromLanguage("MailUISlot_Expire_Label");
	}

	public bool Setup(MailInfo mail, UIDraggableCamera camera)
	{
		// Stops a countdown left from an earlier Setup, so a reused slot never runs two timers on
		// one label.
		StopCoroutine("ExpireTime");

		bool isFilled = false;

		// A null mail or camera, or a table_id of 0 or below, returns false without changing the
		// slot.
		if (mail != null && camera != null && 0 < mail.table_id)
		{
			_mailInfo = mail;

			var type = (MailUI.TableType)_mailInfo.table_type;
			switch (type)
			{
          case MailUI.TableType.kItem:
				_itemData = ItemTable.GetProperty(_mailInfo.table_id);
				break;
          case MailUI.TableType.kHero:
				_itemData = HeroTable.GetProperty(_mailInfo.table_id);
				break;
          default:
				Debug.Log(string.Format("Not found table type : [{0}]", type.ToString()));
				// An unknown table type also deactivates the slot, unlike the other false returns.
				gameObject.SetActive(false);
				return false;
			}

			int AtlasType = 0;
			string IconId = string.Empty;
			string itemname = string.Empty;

			if (_itemData != null)
			{
				switch ((MailUI.TableType)_mailInfo.table_type)
				{
				case MailUI.TableType.kItem:
					if (_itemImage.atlas != _itemIconAtlas)
					{
						_itemImage.atlas = _itemIconAtlas;
					}
					// AtlasType 0 later selects ItemAtlasPlus and 1 selects ItemAtlas; 2 marks a
					// hero, which keeps the hero atlas set below.
					AtlasType = ((ItemTableData)_itemData).AtlasType == true ? 0 : 1;
					IconId = ((ItemTableData)_itemData).IconID;
					itemname = ((ItemTableData)_itemData).Name;
					ItemTableData itemData = (ItemTableData)_itemData;
					if (itemData.ItemType == ItemTypeEnum.kHeroFragment)
					{
						// A hero fragment also shows that hero's icon in the inner sprite, taking
						// the hero id from OptionPoint[0].
						var heroInfo = HeroTable.GetProperty(itemData.OptionPoint[0]);
						_itemImageInner.spriteName = heroInfo.IconID;
					}
					else
					{
						_itemImageInner.spriteName = string.Empty;
					}
					break;

				case MailUI.TableType.kHero:
					_itemImage.atlas = _heroIconAtlas;
					AtlasType = 2;
					IconId = ((HeroTableData)_itemData).IconID;
					itemname = ((HeroTableData)_itemData).Name;
					_itemImageInner.spriteName = string.Empty;
					break;
				}
			}

			// msg_type 90 shows only the icon and the sender name, with no format string.
			if (_mailInfo.msg_type == 90)
			{
				if (_itemImage != null && !string.IsNullOrEmpty(IconId))
				{
					if (AtlasType == 0 || AtlasType == 1)
					{
						_itemImage.atlas = AtlasType == 0 ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
					}

					_itemImage.spriteName = IconId;
				}
				
				if (_contextLabel != null)
				{
					if (!string.IsNullOrEmpty(_mailInfo.sender_name))
					{
						_contextLabel.text = string.Format("{0}", _mailInfo.sender_name);
					}
					else
					{
						_contextLabel.text = string.Empty;
					}
				}
			}
			else
			{
				// Context Label 적용
				string context = InGameMessageTable.GetPropertyFromLanguage("MailUISlot_Context_Label_" + _mailInfo.msg_type);
				
				if (!string.IsNullOrEmpty(IconId) && !string.IsNullOrEmpty(context))
				{
					if (AtlasType == 0 || AtlasType == 1)
					{
						_itemImage.atlas = AtlasType == 0 ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
					}

					_itemImage.spriteName = IconId;

					if(string.IsNullOrEmpty(_mailInfo.sender_name))
					{
						// An empty sender is replaced by the default user name and written back
						// into the MailInfo itself.
						_mailInfo.sender_name = InGameMessageTable.GetPropertyFromLanguage("Label_ChattingUISlot_UserName");
					}

					switch ((MailUI.ActionType)_mailInfo.action_type)
					{
					case MailUI.ActionType.kHero:						
						// Hero actions fill {0} with the sender, {1} the hero name, {2} the item
						// name and {3} the count.
						_contextLabel.text = string.Format(context, _mailInfo.sender_name, HeroTable.GetProperty(_mailInfo.action_id).name, itemname, _mailInfo.count);
						break;
					case MailUI.ActionType.kAchieve:
						if (0 < _mailInfo.action_id && AchieveStorage.Instance != null)
						{
							var achInfo = AchieveStorage.Instance.Util_GetAchieveInfo(_mailInfo.action_id);

							if (achInfo != null)
							{
								// With an achievement found, {0} is its title instead of the
								// sender.
								_contextLabel.text = string.Format(context, achInfo.Data.Title, itemname, _mailInfo.count);
							}
							else
							{
								_contextLabel.text = string.Format(context, _mailInfo.sender_name, itemname, _mailInfo.count);
							}
						}
						else
						{
							_contextLabel.text = string.Format(context, _mailInfo.sender_name, itemname, _mailInfo.count);
						}
						break;
					default:
						if (_mailInfo.msg_type == 45)
						{
							// Type 45 shifts the arguments: {0} is the default user name and {1}
							// the sender.
							_contextLabel.text = string.Format(context, InGameMessageTable.GetPropertyFromLanguage("Label_ChattingUISlot_UserName"), _mailInfo.sender_name, itemname, _mailInfo.count);
						}
						else
						{
							_contextLabel.text = string.Format(context, _mailInfo.sender_name, itemname, _mailInfo.count);
						}
						break;
					}
				}
				else
				{
					Debug.Log("Not found iconID, context");
					return false;
				}
			}

			// Expire Time
			if (_mailInfo.recv_time == -1)
			{
				_expireLabel.text = InGameMessageTable.GetPropertyFromLanguage("permanant");
			}
			else
			{
				StartCoroutine("ExpireTime");
			}

			_dragCamera.draggableCamera = camera;
			SwitchState(State.kNormal);

			isFilled = true;
		}

		return isFilled;
	}

	IEnumerator ExpireTime()
	{
		// Counts down a local copy, so _mailInfo.recv_time keeps its start value; 3 shows 3, 2 and
		// 1 seconds, then the expire text and the expired state.
		int expireSeconds = _mailInfo.recv_time;

		while (0 < expireSeconds)
		{
			_expireLabel.text = string.Format(GameUtil.GetTimeString(expireSeconds));
			yield return new WaitForSeconds(1.0f);
			--expireSeconds;
		}

		_expireLabel.text = InGameMessageTable.GetPropertyFromLanguage("expire");
		SwitchState(State.kExpire);

		yield return true;
	}

	public void SwitchState(State state)
	{
		switch (state)
		{
			case State.kNormal:
				// kNormal turns the fetch button back on; kExpire turns it off, so the slot offers
				// no fetch after expiry.
				if (_fetchButton.gameObject != null)
				{
					if (_fetchButton.gameObject.activeSelf == false)
					{
						_fetchButton.gameObject.SetActive(true);
					}
				}
				break;

			case State.kExpire:
				_fetchButton.gameObject.SetActive(false);
				break;
		}
	}

	public void OnClickFetchButton()
	{
		if (MailUI.Instance != null && MailUI.Instance.gameObject.activeSelf == true)
		{
			MailUI.Instance.OnClickSlotFetchButton(this);
		}
		else
		{
			Debug.Log("Not found MailUI Instance");
		}
	}
}
