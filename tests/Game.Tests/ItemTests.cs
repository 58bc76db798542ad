using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static HeroTests;

/// <summary>
/// Area D4: items and equipment, on the hero screens' equipment state (HeroTests builds the
/// screens as the UI scene holds them).
/// </summary>
public class ItemTests
{
	// The equipment screen of this hero, from its details' Equip button, on the weapon tab.
	static void OpenEquipment(GameSession s, int heroUid)
	{
		OpenHeroes(s);
		ShowHero(s, heroUid);
		int asked = s.Server.Received.Count(r => r.Key == "item_inven");
		HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Equip"));
		s.Request("item_inven", asked);
		Assert.True(s.RunUntil(() => HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateInfo));
		s.Frames(2);
		HeroUIEquipList.Instance._toggles[HeroUIEquipList.WeaponList].value = true;
	}

	// The card of this item on the list's page.
	static HeroItemCard Card(int itemUid)
	{
		return HeroUIEquipList.Instance.SlotList.First(card => card.gameObject.activeSelf && card.ItemInfo != null && card.ItemInfo.uid == itemUid);
	}

	/// <summary>
	/// D4.1: a sword tapped in the bag and equipped is worn by the hero once the server agrees;
	/// taken off from the hero, it is back in the bag.
	/// </summary>
	[Fact]
	public void EquipPutsTheSwordOnTheHeroAndUnequipTakesItOff()
	{
		using (GameSession s = new GameSession())
		{
			int since = s.Exceptions.Count;
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Item(501, 5001));
			s.Server.Reply = Also(Also(s.Server.Reply, "item_equip_hero", body => new S2C_Item_Equip_Hero { uid = (int)body["uid"], item_uid = (int)body["item_uid"] }),
				"item_unequip_hero", body => new S2C_Item_UnEquip_Hero { uid = (int)body["uid"], item_uid = (int)body["item_uid"] });
			OpenEquipment(s, 11);
			Card(501).OnClickItem();
			CommonUI.Instance._stages[3].GetComponent<HeroUIEquipListPopup>().OnClickEquip();
			JObject equip = s.Request("item_equip_hero");
			Assert.Equal(11, (int)equip["uid"]);
			Assert.Equal(501, (int)equip["item_uid"]);
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(11).weapon_id == 501));
			Assert.Equal(11, ItemInven.Instance.GetItemInfo(501).equipCharacter);

			HeroUIEquipInfo.Instance.OnUnEquip(501);
			Assert.Equal(501, (int)s.Request("item_unequip_hero")["item_uid"]);
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(501).equipCharacter == 0));
			Assert.Empty(Thrown(s, since));
		}
	}
}
