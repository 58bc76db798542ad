using UnityEngine;

/// <summary>
/// One friend or recommended player in the invasion boss invite list; the toggle marks who is
/// invited.
/// </summary>
public class InvasionFriendSlot : MonoBehaviour
{
	public UIToggle invateToggle;
	public UILabel _label_NickName;
	public UILabel _label_Power;
	public UISprite _sprite_Hero;

	public FriendInfo info;

	public void Init(FriendInfo friend)
	{
		info = friend;
		invateToggle.value = false;
		_label_NickName.text = friend.nickname;
		_label_Power.text = string.Format("{0}{1}", InGameMessageTable.GetPropertyFromLanguage("FightRatio"), friend.power);

		HeroTableData hero = HeroTable.GetProperty(friend.rep_chr_table_id);
		_sprite_Hero.spriteName = hero == null ? string.Empty : hero.IconID;
	}
}
