/*
 * Fills one altar row's sprite, name, occupant and guild labels from an Altar_Info and its table
 * row, and passes the same info to AltarUI when attack is clicked.
 */
using UnityEngine;

public class AltarInfo : MonoBehaviour {

	public UILabel Label_AltarName;

	public UILabel Label_AltarPlayer;

	public UILabel Label_GuildName;


	Altar_Info _info;

	public UISprite Sprite_Altar;

	public void Setup(Altar_Info info)
	{
		_info = info;
		
		Sprite_Altar.spriteName = Table<GuildAltarBattleTableData>.GetProperty (info.Id).ResourseIcon;
		
		Label_AltarName.text = Table<GuildAltarBattleTableData>.GetProperty (info.Id).Name;
		
		Label_AltarPlayer.text = info.occupatUserName;
		
		// A null guild name shows the localized Lbl_Nothing text instead.
		if(info.occupatGuildName != null){
			Label_GuildName.text = info.occupatGuildName;
		}else{
			Label_GuildName.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");
		}
	}

	public void OnClickAttack()
	{
		AltarUI.Instance.Show (_info);
	}
}
