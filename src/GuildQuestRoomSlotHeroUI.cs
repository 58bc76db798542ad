/*
 * Draws one seat of a guild quest room: a nickname plus the grade and icon of a hero looked up in
 * HeroTable by table ID. Both UpdateHero overloads do the same work from different inputs, and
 * ResetHero puts the seat back to its empty look.
 */
using UnityEngine;

public class GuildQuestRoomSlotHeroUI : MonoBehaviour
{
    #region UI member
    /// <summary>
    /// The label name.
    /// </summary>
    public UILabel LabelName;
    /// <summary>
    /// The label fight num.
    /// </summary>
    public UILabel LabelFightNum;
    /// <summary>
    /// The label star number.
    /// </summary>
    public UILabel LabelStarNum;
    /// <summary>
    /// The sprite hero.
    /// </summary>
    public UISprite SpriteHero;
    #endregion

    public void UpdateHero(int herotableid, string nickname)
    {
        LabelName.text = nickname;

        // An unknown table ID is only logged; the name is already set, but the grade and icon keep
        // whatever the seat showed before.
        HeroTableData heroData = HeroTable.GetProperty(herotableid);
        if (heroData != null)
        {
            LabelStarNum.text = heroData.Grade.ToString();
            SpriteHero.gameObject.SetActive(true);
            SpriteHero.spriteName = heroData.IconID;
        }
        else
        {
            NativeDebug.LogError("can not get the hero data");
        }
    }

    public void UpdateHero(GuildQuestRoomHeroInfo temp)
    {

        LabelName.text = temp.UserName;

        HeroTableData heroData = HeroTable.GetProperty(temp.HeroTableID);
        if (heroData != null)
        {
            LabelStarNum.text = heroData.Grade.ToString();
            SpriteHero.gameObject.SetActive(true);
            SpriteHero.spriteName = heroData.IconID;
        }
        else
        {
            NativeDebug.LogError("can not get the hero data");
        }
    }

    public void ResetHero()
    {
        LabelName.text = string.Empty;
        // An empty seat shows a grade of 0 and hides the icon.
        LabelStarNum.text = "0";
        SpriteHero.gameObject.SetActive(false);
    }
}
