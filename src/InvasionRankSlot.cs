using UnityEngine;

/// <summary>
/// One row of the invasion boss damage ranking. The template row doubles as the player's own
/// row, marked by isSelf.
/// </summary>
public class InvasionRankSlot : MonoBehaviour
{
	public UILabel _label_Rank;
	public UILabel _label_NickName;
	public UILabel _label_Harm;
	public UISprite _sprite_Hero;
	public GameObject _objSelf;

	public void Init(Bossrank rank, bool isSelf)
	{
		_label_Rank.text = rank.rank.ToString();
		_label_NickName.text = rank.name;
		_label_Harm.text = rank.harm.ToString("#,##0");

		HeroTableData hero = HeroTable.GetProperty(rank.currheroid);
		_sprite_Hero.spriteName = hero == null ? string.Empty : hero.IconID;

		if (_objSelf != null)
		{
			_objSelf.SetActive(isSelf);
		}
	}
}
