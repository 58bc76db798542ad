/*
 * Fills one hero info panel from HeroTable: name, title, level, and one star sprite per grade
 * point. It then asks both UITables to lay out their children again. When the table has no entry
 * for the ID, or EmptyHeroSlot is called, the whole panel is hidden.
 */
using UnityEngine;

public class HeroBG_Slot : MonoBehaviour
{
    public UILabel _labelHeroName;
    public UISprite[] _starIcons;
    public UILabel _labelHeroLevel;

    // Element와 겹치는 문제가 있기에 호출로 해야한다
    public UITable _gradeRoot;
    public UITable _titleRoot;
    public UILabel _labelHeroTitle;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetHeroSlot(int heroID, int level)
    {
        HeroTableData heroData = HeroTable.GetProperty(heroID);
        if (heroData != null)
        {
            _labelHeroName.gameObject.SetActive(true);
            _labelHeroName.text = heroData.Name;
            _labelHeroTitle.text = heroData.Title;
            _labelHeroLevel.text = level.ToString();

            // Stars are shown up to the grade. With Grade 3 and five icons, the first three are
            // shown and the last two are hidden.
            for (int i = 0; i < _starIcons.Length; ++i)
            {
                if (i < heroData.Grade)
                    _starIcons[i].gameObject.SetActive(true);
                else
                    _starIcons[i].gameObject.SetActive(false);
            }

            // The panel is activated before the tables are flagged, so they are active when NGUI
            // repositions them.
            if (gameObject.activeSelf == false)
                this.Show();

            // repositionNow makes NGUI re-lay out each table on its next update, after the label
            // text has changed size.
            _gradeRoot.repositionNow = true;
            _titleRoot.repositionNow = true;
        }
        else
        {
            Hide();
        }
    }

    public void EmptyHeroSlot()
    {
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
