using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equipment enchant screen (equip state kStateUp). The active item is enchanted by feeding it other
/// equipment: each material gives its EquipUpExp plus the ProvideExp of its own enchant level
/// (EquipExpUpGradeTable), and the exp raises the item level by level while it covers each level's
/// NeedExp, up to the item's MaxUpgrade. Item_Enchant sends the chosen materials.
/// </summary>
public class HeroUIEquipUp : HeroUIEquipBase
{
	private const int MATERIAL_MAX = 5;

	public static HeroUIEquipUp Instance;

	public HeroItemCardSmall _baseCard;
	public GameObject _materialCardPrefab;
	public GameObject[] _materialCardPositions;
	public UILabel _labelEnchant;
	public UILabel _labelExp;
	public UILabel _labelPrice;
	public UIButton _buttonEnchant;

	private HeroItemCardSmall[] _materialCards;
	private List<int> _materialUids = new List<int>();
	private bool _isFullSuccessRate = false;
	private int _price = 0;

	/// <summary>
	/// True when the chosen materials already raise the item to its highest enchant, so more
	/// material would only waste exp.
	/// </summary>
	public bool IsFullSuccessRate { get { return _isFullSuccessRate; } }

	private void Awake()
	{
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
	}

	private void Start()
	{
		PacketManager.Instance.AddPacket(PacketType.Item_Enchant, new EventHandler(Recv_S2C_Item_Enchant));
	}

	public override void Show()
	{
		if (HeroUIManager.Instance != null && HeroUIEquip.Instance != null && TopInfoUI.Instance != null)
		{
			base.Show();

			SwitchStage(1);
		}
	}

	public override void Hide()
	{
		if (this.IsActive)
		{
			base.Hide();

			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquip);
		}
	}

	/// <summary>
	/// Stage 1 starts with no material chosen.
	/// </summary>
	protected override void Initiate()
	{
		if (0 < base._stageNum && HeroUIEquip.Instance != null)
		{
			if (_materialCards == null)
			{
				_materialCards = new HeroItemCardSmall[_materialCardPositions.Length];
				for (int i = 0; i < _materialCardPositions.Length; i++)
				{
					_materialCards[i] = NGUITools.AddChild(_materialCardPositions[i], _materialCardPrefab).GetComponent<HeroItemCardSmall>();
				}
			}

			_materialUids.Clear();
			HeroUIEquip.Instance.ClearSubStates();

			if (HeroUIEquipList.Instance != null)
			{
				HeroUIEquipList.Instance.gameObject.SetActive(true);
				HeroUIEquipList.Instance.RefreshCard();
			}

			Refresh();
		}
	}

	public int GetBaseItemUid()
	{
		return (HeroUIEquip.Instance != null && HeroUIEquip.Instance.ActiveItem != null) ? HeroUIEquip.Instance.ActiveItem.uid : 0;
	}

	public bool IsMaterialItem(int uid)
	{
		return _materialUids.Contains(uid);
	}

	public void OnSelectMaterial(int uid)
	{
		if (0 < uid && uid != GetBaseItemUid() && !_materialUids.Contains(uid) && _materialUids.Count < Mathf.Min(MATERIAL_MAX, _materialCardPositions.Length))
		{
			_materialUids.Add(uid);
			Refresh();
			HeroUIEquipList.Instance.RefreshCard();
		}
	}

	/// <summary>
	/// Takes a chosen material back; false when the uid was not chosen.
	/// </summary>
	public bool OnUnSelectMaterial(int uid)
	{
		if (_materialUids.Remove(uid))
		{
			Refresh();
			HeroUIEquipList.Instance.RefreshCard();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Redraws the cards and works out the enchant the chosen materials reach, its gold cost and
	/// whether it is the item's highest.
	/// </summary>
	private void Refresh()
	{
		ItemInfo baseItem = (GetBaseItemUid() > 0) ? ItemInven.Instance.GetItemInfo(GetBaseItemUid()) : null;
		if (baseItem == null)
		{
			return;
		}

		_baseCard.UpdateCard(baseItem.uid, false);
		for (int i = 0; i < _materialCards.Length; i++)
		{
			if (i < _materialUids.Count)
			{
				_materialCards[i].UpdateCard(_materialUids[i], false);
			}
			else
			{
				_materialCards[i].ClearCard();
			}
		}

		int exp = baseItem.enchantPoint;
		for (int i = 0; i < _materialUids.Count; i++)
		{
			ItemInfo material = ItemInven.Instance.GetItemInfo(_materialUids[i]);
			if (material != null)
			{
				exp += material.tableData.EquipUpExp;
				EquipExpUpGradeTableData materialLevel = GetLevelData(material.enchant);
				if (materialLevel != null)
				{
					exp += materialLevel.ProvideExp;
				}
			}
		}

		int maxEnchant = baseItem.tableData.MaxUpgrade;
		int enchant = baseItem.enchant;
		_price = 0;
		while (enchant < maxEnchant)
		{
			EquipExpUpGradeTableData next = GetLevelData(enchant + 1);
			if (next == null || exp < next.NeedExp)
			{
				break;
			}
			exp -= next.NeedExp;
			_price += next.NeedGold;
			enchant++;
		}

		_isFullSuccessRate = maxEnchant <= enchant;

		EquipExpUpGradeTableData nextNeed = GetLevelData(enchant + 1);
		_labelEnchant.text = string.Format("+{0} > +{1}", baseItem.enchant, enchant);
		_labelExp.text = (nextNeed != null && enchant < maxEnchant) ? string.Format("{0}/{1}", exp, nextNeed.NeedExp) : "MAX";
		_labelPrice.text = _price.ToString("N0");
		_buttonEnchant.isEnabled = 0 < _materialUids.Count && baseItem.enchant < maxEnchant;
	}

	private static EquipExpUpGradeTableData GetLevelData(int level)
	{
		List<EquipExpUpGradeTableData> table = Table<EquipExpUpGradeTableData>.TableList;
		return (table != null) ? table.Find(rhs => rhs.Level == level) : null;
	}

	public void OnClickEnchant()
	{
		if (_materialUids.Count == 0)
		{
			return;
		}

		if (UserInfo.Instance.UserInfoData.gold < _price)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_NeedGold"));
			return;
		}

		Send_C2S_Item_Enchant();
	}

	public void Send_C2S_Item_Enchant()
	{
		OnUpdateStart();

		C2S_Item_Enchant bson = new C2S_Item_Enchant();
		bson.uidBase = GetBaseItemUid();
		bson.uidMaterial = _materialUids.ToArray();
		bson.IsUseGem = false;

		CPacket packet = new CPacket();
		packet.AddBsonPacket(bson, PacketType.Item_Enchant);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	/// <summary>
	/// On success the item takes the new enchant and exp, and the materials leave the inventory.
	/// </summary>
	public void Recv_S2C_Item_Enchant(CPacket packet)
	{
		if (packet == null)
		{
			return;
		}

		S2C_Item_Enchant result = packet.GetBsonPacket<S2C_Item_Enchant>();
		OnUpdateFinish();

		if (result != null && result.errorCode == 0)
		{
			ItemInfo baseItem = ItemInven.Instance.GetItemInfo(GetBaseItemUid());
			if (baseItem != null)
			{
				baseItem.enchant = result.enchant;
				baseItem.enchantPoint = result.enchantPoint;
			}

			for (int i = 0; i < _materialUids.Count; i++)
			{
				ItemInven.Instance.RemoveItem(_materialUids[i]);
			}
			_materialUids.Clear();

			// Gold was spent.
			UserInfo.Instance.SendUserInfo(false);
			SoundManager.Instance.PlaySound("UIFX_Adv_RewardGet");
			SwitchStage(1);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EnchantNotEnough"));
		}
	}

	public void OnClickClose()
	{
		HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateInfo);
	}
}
