/*
 * One skill row in the skill upgrade window. HeroSkillUpgradeUI.UpdateUI calls SetSkillData, which
 * stores the base skill ID, the current-grade data and the hero level. It then fills the icon,
 * name, tooltip and grade, and disables upgrading once no next skill exists. A click checks the
 * active hero's level against GradeLevelLimit and the friendship points against UseHeart_1, then
 * opens a confirm box. That box is given SendSkillUpgrade by name, which passes the base ID to
 * HeroSkillUpgradeUI.
 */
using UnityEngine;

public class HeroSkillUpgradeSlotUI : MonoBehaviour
{
    private const int kMaxSkillGrade = 2; 

    public UILabel _staticLabel_Upgrade1;
    public UILabel _staticLabel_Upgrade2;
    public UILabel _staticLabel_Upgrade;
    public UILabel _label_SkillName;
    public UILabel _label_SkillTooltip;
    public UISprite _sprite_SkillIcon;

    public UILabel _label_Up1Text;
    public UILabel _label_Up1NeedHeart;
    public UISprite _sprite_Up1check;
    public UILabel _label_Up2Text;
    public UILabel _label_Up2NeedHeart;
    public UISprite _sprite_Up2check;
    public UIButton _button_Upgrade;
    public UISprite _sprite_MaxGrade;

    public UILabel _staticLable_MaxGrade;
    public UILabel SkillLevelLabel;
    
    public GameObject[] _fx_Grade;

    private int _baseSkillID;
    private SkillTableData _data;
    private int _heroLevel = -1;
    public GameObject CenterObj;
    public UIButton SkillUpgradeBtn;

    void Start()
    {
        _staticLable_MaxGrade.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_MaxGrade");
    }

    
    public void SetSkillData(int baseSkillID, SkillTableData data, int level)
    {
        _baseSkillID = baseSkillID;
        _data = data;
        _heroLevel = level;

        _sprite_SkillIcon.spriteName = _data.IconNO;

        // The grade suffix is shown only for a hero level above 0. Name "X" with Grade 2 becomes
        // "X  Lv.2".
        if (level > 0)
        {
            _label_SkillName.text = _data.Name + "  Lv." + data.Grade;
        }
        else
        {
            _label_SkillName.text = _data.Name;
        }

        _label_SkillTooltip.text = _data.ToolTip;

        SkillLevelLabel.text = "+" + _data.Grade.ToString();
        // UpSkillID_1 of 0 means there is no next grade. The button is then disabled and the label
        // shows the max-level message instead.
        SkillUpgradeBtn.isEnabled = SkillLevelTable.GetProperty(_data.ID).UpSkillID_1 == 0 ? false : true;
        _staticLabel_Upgrade.text = SkillLevelTable.GetProperty(_data.ID).UpSkillID_1 == 0 ? InGameMessageTable.GetPropertyFromLanguage("HeroSkillUPGrade_LevelMax") : InGameMessageTable.GetPropertyFromLanguage("StaticLabel_SkillUpgrade") ;
    }

    public void OnUpgradeButtonClick()
    {
        // The shared effect moves to this row's center before any check, so a later success plays
        // it over this row.
        HeroSkillUpgradeUI.Instance.SkillUpgradeEffect.transform.position = CenterObj.transform.position;

        // The limit is compared with HeroInven's active hero, not with the stored _heroLevel.
        if (SkillLevelTable.GetProperty(_data.ID).GradeLevelLimit > HeroInven.Instance.ActiveHero.level)
        {
            MessageBoxUI.Instance.PushMessageBox(
                string.Format(InGameMessageTable.GetPropertyFromLanguage("SkillUpgrade_limit"), SkillLevelTable.GetProperty(_data.ID).GradeLevelLimit)); return;
        }
        if (UserInfo.Instance.UserInfoData.friendship_point < _data.UseHeart_1)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroSkillLevelUp_NotEnoughHeart"), _data.UseHeart_1.ToString("#,##0")));
            return;
        }
        else if (SkillLevelTable.GetProperty(_data.ID).GradeLevelLimit <= HeroInven.Instance.ActiveHero.level)
        {
            // The box receives this object, the method name SendSkillUpgrade and the OK label,
            // which ties confirmation to this row.
            MessageBoxUI.Instance.PushMessageBox(
            string.Format(InGameMessageTable.GetPropertyFromLanguage("SkillUpgradeNeedHeart"),
            _data.UseHeart_1.ToString("#,##0")),
            gameObject,
            "SendSkillUpgrade",
            InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
        }
    }

    public void SendSkillUpgrade()
    {
        // The base skill ID is sent, not the current grade's _data.ID.
        HeroSkillUpgradeUI.Instance.Send_C2S_Hero_Skill_Upgrade(_baseSkillID);
    }
}
