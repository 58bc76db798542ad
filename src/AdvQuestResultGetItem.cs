/*
 * Fills one reward slot on the result screen from a hero or item table row: icon atlas and sprite,
 * grade frame, an optional inner hero icon for fragments, and either a grade star or a count
 * label. SetShardData reuses the same slot to show a stage's boss stone and its count.
 */
using System;
using UnityEngine;

public class AdvQuestResultGetItem : MonoBehaviour
{
    public UILabel _label_Grade;
    public UISprite[] _stars;
    public UISprite _icon;
    public UISprite _innerIconSprite;

    public UISprite _edge;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// itemType "hero" reads HeroTable; any other value reads ItemTable with the same itemID.
    /// </summary>
    public void Show(string itemType, int itemID, int itemCount)
    {
        gameObject.SetActive(true);

        int grade = 0;
        if (itemType.Equals("hero"))
        {
            HeroTableData heroTableData = HeroTable.GetProperty(itemID);

            if (heroTableData != null)
            {
                _icon.atlas = LinkObjects.Instance.HeroAtlas;
                _icon.spriteName = heroTableData.IconID;

                grade = heroTableData.Grade;

                _edge.spriteName = heroTableData.GetGradeSpriteName();
            }

        }
        else
        {
            ItemTableData itemTableData = ItemTable.GetProperty(itemID);

            if (itemTableData != null)
            {
                _icon.atlas = LinkObjects.Instance.ItemAtlas;
                // AtlasType picks the alternate item atlas; it replaces the assignment on the line
                // above.
                _icon.atlas = itemTableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _icon.spriteName = itemTableData.IconID;

                grade = itemTableData.Grade;
            }

            if (itemTableData == null)
            {
                _innerIconSprite.spriteName = string.Empty;
            }
            else if (itemTableData.ItemType == ItemTypeEnum.kFragment || itemTableData.ItemType == ItemTypeEnum.kHeroFragment)
            {
                _innerIconSprite.atlas = LinkObjects.Instance.HeroAtlas;

                HeroTableData heroTableData = HeroTable.GetProperty(itemTableData.OptionPoint[0]);
                _innerIconSprite.spriteName = heroTableData.IconID;

				_innerIconSprite.width = _icon.width;
				_innerIconSprite.height = _icon.height;
				_innerIconSprite.gameObject.transform.localPosition = new Vector3(0f, -1.4f, 0f);
                _edge.spriteName = heroTableData.GetGradeSpriteName();
            }
            else
            {
                _innerIconSprite.spriteName = string.Empty;
                _edge.spriteName = itemTableData.GetGradeSpriteName(false);
            }
        }

        // Grade 0, or a missing table row, shows a count instead of stars; _stars must hold at
        // least four entries.
        if (grade == 0)
        {
            for (int i = 0; i < 4; i++) _stars[i].gameObject.SetActive(false);

            ItemTableData itemTableData = ItemTable.GetProperty(itemID);

            if( itemTableData != null ) {
                // Gold shows a bare count such as "1,500", and other items show "x1,500".
                if( itemTableData.ItemType == ItemTypeEnum.kGold ) {
                    _label_Grade.text = string.Format( "{0}", itemCount.ToString( "#,##0" ) );
                    _label_Grade.gameObject.SetActive( true );
                }
                else _label_Grade.text = string.Format( "x{0}", itemCount.ToString( "#,##0" ) );
            }
        }
        else
        {
            // A graded reward lights only the first star and writes the grade number beside it.
            _stars[0].gameObject.SetActive(true);
            _label_Grade.text = grade.ToString();
        }
    }

    public void SetShardData(int stageNum, int count)
    {
        // Stage numbers 8 and above are shifted down by 8, so stage 9 becomes 1 and shows
        // "boss_stone02".
        if (stageNum >= 8)
            stageNum = stageNum - 8;
        _icon.spriteName = "boss_stone0" + (stageNum + 1);
        _label_Grade.text = "x" + count;
    }
}
