/*
 * One specialization row for attack, defense or life. SetData picks three message keys by type.
 * When data is present, it stores the data and type, then fills the icon, the name with level, the
 * current bonus and a preview of the next level read from table row ID+1. The upgrade button sends
 * no request itself; it hands the type and data to HeroSpecializeUI.ShowSpecializeDetail.
 */
using UnityEngine;

/// <summary>
///특화 슬롯 
/// </summary>
public class HeroSpecializeSlotUI : MonoBehaviour
{
    private const int kMaxSkillGrade = 2;

    public UILabel _staticLabel_Upgrade2;
    public UILabel _staticLabel_Upgrade;
    public UILabel _label_SkillName;
    public UISprite _sprite_SkillIcon;

   public UILabel _label_Up1Text;
  public UILabel _label_Up2Text;
    public UIButton _button_Upgrade;

    public UILabel SkillLevelLabel;

    public GameObject[] _fx_Grade;

    private SpecializationTableData _data;
    private int _specializeType;
    public GameObject CenterObj;

    private string title;

    private string info;
    private string desc;
    
    void Start()
    {
        _staticLabel_Upgrade.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_Button");
    }

    /// <summary>
    ///  특화 슬롯 설정
    /// </summary>
    /// <param name="specializeType">0 : 공격력, 1 : 방어력, 2 : 생명력</param>
    /// <param name="data">특화 테이블 데이터</param>
    public void SetData(int specializeType, SpecializationTableData data)
    {
        // Types other than 0, 1 and 2 match no case and keep the keys from the previous call.
        switch (specializeType)
        {
            case 0:
                title = "Specialization_Attack";
                info = "Specialization_AttackIncrease";
                desc = "Specialization_AttackIncreaseNext";
                break;

            case 1:
                title = "Specialization_Defense";
                info = "Specialization_ DefenseIncrease";
                desc = "Specialization_ DefenseIncreaseNext";
                break;

            case 2:
                title = "Specialization_LifeValue";
                info = "Specialization_LifeValueIncrease";
                desc = "Specialization_LifeValueIncreaseNext";
                break;
                
        }

        // With null data the row keeps its earlier text, _data and _specializeType.
        if (data != null)
        {

            _data = data;
            _specializeType = specializeType;
            _sprite_SkillIcon.spriteName = _data.IconNO;
            _label_SkillName.text = InGameMessageTable.GetPropertyFromLanguage(title)+"  Lv." + data.SpeGrade;
            SkillLevelLabel.text = "+"+_data.SpeGrade.ToString();
            // The next level is taken to be row ID+1. ID 1005 previews row 1006, and a missing row
            // empties the preview.
            SpecializationTableData nextData = Table<SpecializationTableData>.GetProperty(data.ID + 1);
            // The preview template receives the next level's AttAmount1 and the current row's
            // UseItemN.
            _label_Up1Text.text = nextData == null ? string.Empty : 
              string.Format(InGameMessageTable.GetPropertyFromLanguage(desc), nextData.AttAmount1, _data.UseItemN);
            _label_Up2Text.text = string.Format(InGameMessageTable.GetPropertyFromLanguage(info), _data.AttAmount1);
            _staticLabel_Upgrade2.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NextTips");
        }
        
    }

    public void OnUpgradeButtonClick()
    {
        SendSkillUpgrade();
    }

    public void SendSkillUpgrade()
    {
        // The stored type and data open the detail view, which does the actual upgrade step.
        HeroSpecializeUI.Instance.ShowSpecializeDetail(_specializeType, _data);

    }
}
