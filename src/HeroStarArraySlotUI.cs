/*
 * Fills one main-view slot from a StarArrayTableData row: its name, its tip, its level, the tip of
 * the row with the next ID and, for the four total categories, its StarNextTip formatted with the
 * manager's current total.
 */
using UnityEngine;

public class HeroStarArraySlotUI : MonoBehaviour
{
	private const int kMaxSkillGrade = 2;
	public UILabel _staticLabel_Upgrade2;
	public UILabel _staticLabel_Upgrade;

	public UILabel _label_SkillName;

	public UISprite _sprite_SkillIcon;

    public UILabel _label_Up1Text;

    public UILabel _label_Up2Text;
	
	/// <summary>
	/// 升级按钮.
	/// </summary>
	public UIButton _button_Upgrade;
	
	private StarArrayTableData _data;
    public UILabel _label_Level;
    public GameObject CenterObj;
    private string desc;

	private void Start()
        {      
        }

    /// <summary>
    /// 设定数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(int specializeType, StarArrayTableData data)
	{
		if (data != null)
		{
			_data = data;
            _staticLabel_Upgrade.text = InGameMessageTable.GetPropertyFromLanguage("StarLevel");
			_label_SkillName.text = _data.StarName;
			_label_Up2Text.text = _data.StarTip;
            _label_Level.text = "+" + _data.StarLevel.ToString();     
			StarArrayTableData next = Table<StarArrayTableData>.GetProperty( data.ID + 1 );
			_label_Up1Text.text = next==null?string.Empty:next.StarTip;

            // StarSum has only four entries, so only indexes below 4 are formatted.
            if (specializeType < 4 )
			{
                _staticLabel_Upgrade2.text = (null == _data) ? string.Empty : string.Format(_data.StarNextTip, HeroStarArrayManager.Instance.StarSum[specializeType] );
			}
		}
	}
	
	public void OnUpgradeButtonClick()
	{    
		SendSkillUpgrade(); 
	}
	
	public void SendSkillUpgrade()
	{

	}
}
