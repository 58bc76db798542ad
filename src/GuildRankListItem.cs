/*
 * Fills one guild ranking row with the guild's name, its belief total and a localized caption,
 * then shows either a placement sprite for the top three or the rank number as text.
 */
using UnityEngine;

public class GuildRankListItem : MonoBehaviour {
    public UILabel StaticLbl_Belief;
    public UILabel Lbl_GuildName;
    public UILabel Lbl_Belief;
    public UILabel Lbl_GuildRank;
    public UISprite Sprite_GuildRank;

    public void Setup(string strGuildName, int belief, int rank)
    {
        Lbl_GuildName.text = strGuildName;
        Lbl_Belief.text = belief.ToString();
        StaticLbl_Belief.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_RankUI_AllFaith");

        // Ranks of zero or below also enter this branch and get the third-place sprite from the
        // final else.
        if (rank <= 3)
        {
            // Each branch sets both objects, so a reused row never shows the sprite and the number
            // together.
            Lbl_GuildRank.gameObject.SetActive(false);
            Sprite_GuildRank.gameObject.SetActive(true);

            if(rank == 1)
                Sprite_GuildRank.spriteName = "Window_icon_the first";
            else if (rank == 2)
                Sprite_GuildRank.spriteName = "Window_icon_second";
            else
                Sprite_GuildRank.spriteName = "Window_icon_third";
        }
        else
        {
            Sprite_GuildRank.gameObject.SetActive(false);
            Lbl_GuildRank.gameObject.SetActive(true);

            Lbl_GuildRank.text = rank.ToString();
        }
    }
}
