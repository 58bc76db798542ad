/*
 * Draws one hero card from a SomeoneInfo record and that hero's HeroTable row. UpdateCard stores
 * the record and fills the icon, level, enchant, name and attribute sprites. It then calls
 * SetHeroAwake and SetGradeStar, in that order. OnClickCard later uses the stored record's uid to
 * look the hero up again in SomeoneUI and open CommonInfoUI. A card must therefore be updated
 * before it is clicked.
 */
using UnityEngine;

public class SomeoneCard : MonoBehaviour {


    /// <summary>
    /// Set by UpdateCard whenever it is given a non-null info, even if the hero row is missing.
    /// OnClickCard reads its uid.
    /// </summary>
    private SomeoneInfo _someoneInfo = null;
    public SomeoneInfo Info { get { return _someoneInfo; } }

    public UIDragCamera _dragCamera = null;

    public UILabel _nameLabel;
    public UISprite _charImage;
    public UILabel _levelLabel = null;
    public UISprite _levelSprite = null;
    public UILabel _enchantLabel = null;
    public UISprite _enchantSprite = null;
 
    public UISprite _spriteMaster;
    public UISprite _spriteBackAttribute;
    public UISprite _spriteAttribute;
    public UILabel _lblGrade;
    public UISprite _backgroundImg;
    public UISprite _backPartyImg;
    /// <summary>
    /// Fallback sprite name for the attribute background, used when the hero's attribute has no
    /// item row.
    /// </summary>
    private string _strAttributeDefaultBackImg = string.Empty;
    public UISprite _spriteBackEvolution = null;
    public UISprite _spriteBackEvolution2 = null;

    public GameObject ObjAwakeLevel = null;
    public UILabel LabelAwakeLevel;
    public UISprite SpriteAwakeLevelBack;
    void Start()
    {
        // The drag camera is filled in only when none is set on the component and HeroTeamUI has
        // an instance; the camera comes from SomeoneUI's list.
        if (_dragCamera != null)
        {
            if (_dragCamera.draggableCamera == null)
            {
                if (HeroTeamUI.Instance != null)
                {
                    _dragCamera.draggableCamera = SomeoneUI.Instance._listUI._someoneHeroListCamera;  
                }
            }
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

	public void Hide()
	{
        this.gameObject.SetActive(false);
	}

    public void UpdateCard(SomeoneInfo info)
    {
		// A null info, or a hero id with no table row, leaves the card exactly as it was. It is
		// not hidden or cleared.
		if(info != null)
        {
			_someoneInfo = info;

			HeroTableData table = HeroTable.GetProperty(info.hero_table_id);

            if (table != null)
            {


                if (!this.gameObject.activeSelf)
                    Show();

                if (_charImage != null)
                {
                    _charImage.spriteName = table.IconID;
                }

                if (_levelLabel != null)
                {
                    _levelLabel.text = string.Format("LV {0}", info.level);
                }

                if (_enchantLabel != null && _enchantSprite != null)
                {
                    // For example, enchant 3 shows the sprite with "+3"; zero or a negative value
                    // hides the sprite and empties the label.
                    if (0 < info.enchant)
                    {
                        _enchantSprite.gameObject.SetActive(true);
                        _enchantLabel.text = string.Format("+{0}", info.enchant);
                    }
                    else
                    {
                        _enchantSprite.gameObject.SetActive(false);
                        _enchantLabel.text = string.Empty;
                    }
                }
                
                if (_nameLabel != null)
                {
                    _nameLabel.text = table.Name;
                }


                {
                    _spriteMaster.gameObject.SetActive(false);
                    
                }

                if (_spriteBackAttribute != null && _spriteAttribute != null)
                {
                    // On the first call the cached name is empty, so it becomes
                    // "attribute_grade01". After that it is non-empty, and once the global table
                    // is loaded, its "AttributeDefaultBackImg" entry replaces it.
                    if (string.IsNullOrEmpty(_strAttributeDefaultBackImg) == false && Table<GlobalTableData>.TableList != null)
                    {
                        GlobalTableData resultData = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");
                        if (resultData != null) _strAttributeDefaultBackImg = resultData.StringNote;
                    }
                    else
                    {
                        _strAttributeDefaultBackImg = "attribute_grade01";
                    }

                    if (info != null)
                    {
                        HeroTableData heroTableData = HeroTable.GetProperty(info.hero_table_id);
                        // The hero's AttributeType is used as an item id. That item's icons draw
                        // the attribute badge.
                        ItemTableData itemTableData = ItemTable.GetProperty(heroTableData.AttributeType);

                        if (itemTableData != null)
                        {
                            _spriteAttribute.gameObject.SetActive(true);
                            _spriteBackAttribute.spriteName = itemTableData.IconBackID;
                            // Items flagged AtlasType use the ItemAtlasPlus atlas; all others use
                            // ItemAtlas.
                            _spriteAttribute.atlas = (itemTableData.AtlasType == true) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                            _spriteAttribute.spriteName = itemTableData.IconID;
                        }
                        else
                        {
                            _spriteAttribute.gameObject.SetActive(false);
                            _spriteBackAttribute.spriteName = _strAttributeDefaultBackImg;
                        }
                    }
                    else
                    {
                        _spriteAttribute.gameObject.SetActive(false);
                        _spriteBackAttribute.spriteName = _strAttributeDefaultBackImg;
                    }
                }

                SetHeroAwake(_someoneInfo.AwakeLevel);
                SetGradeStar(table.Grade);
            }
        }
    }

    /// <summary>
    /// Level 1 or higher shows the badge, with a frame from HeroAwakenTable and the level as text,
    /// and moves the grade label's parent to x -28. Level 0 fades the back sprite to 0.01 alpha,
    /// hides the badge and puts the parent at x -10. Without an awake object the method returns
    /// before either position is set.
    /// </summary>
    public void SetHeroAwake(int level)
    {
        if( ObjAwakeLevel == null)
        {
            return;
        }
        if (level > 0 && ObjAwakeLevel != null)
        {
            ObjAwakeLevel.SetActive(true);

            SpriteAwakeLevelBack.alpha = 1f;
            SpriteAwakeLevelBack.spriteName = HeroAwakenTable.GetPropertyFromAwakeLevel(level).GradeFrameID;
            LabelAwakeLevel.text = level.ToString();

            _lblGrade.transform.parent.localPosition = new Vector3(-28, -76.2f, 0);
        }
        else
        {
            SpriteAwakeLevelBack.alpha = 0.01f;
            ObjAwakeLevel.SetActive(false);
            _lblGrade.transform.parent.localPosition = new Vector3(-10, -76.2f, 0);
        }
    }
    /// <summary>
    /// For example, grade 5 shows "5"; zero or a negative grade shows "0".
    /// </summary>
    private void SetGradeStar(int grade)
    {
        if (_lblGrade != null)
        {
            if (0 < grade)
            {
                _lblGrade.text = grade.ToString();
            }
            else
            {
                _lblGrade.text = "0";
            }
        }
    }

    public void OnClickCard()
    {
        if (SomeoneUI.Instance != null)
        {
            // The hero is fetched again from SomeoneUI by uid, so the popup uses SomeoneUI's
            // current data rather than the copy this card holds.
            SomeoneInfo someoneInfo = SomeoneUI.Instance.GetProperty(_someoneInfo.uid);
            HeroTableData tableInfo = HeroTable.GetProperty(someoneInfo.hero_table_id);

            // The level, enchant and awake level are placed in a chat-receive message object,
            // which is the form CommonInfoUI.Show takes for this detail.
            S2C_Chat_Recv _curEquipInfo = new S2C_Chat_Recv();
            _curEquipInfo.heroLevel = someoneInfo.level;
            _curEquipInfo.enchant = someoneInfo.enchant;
            _curEquipInfo.awakeLevel = someoneInfo.AwakeLevel;
            CommonInfoUI.Instance.Show(CommonInfoUI.StageTypeEnum.kCharInfo, CommonInfoUI.CharTypeEnum.kHero, tableInfo, _curEquipInfo, true, someoneInfo);
        }

        
    }
    /// <summary>
    /// Shows the party background while the hero is a team member and hides it otherwise. A card
    /// with no party sprite ignores the call.
    /// </summary>
    public void SetTeamMember(bool isMember)
    {
        if (_backPartyImg != null)
        {
            if (isMember)
            {
                _backPartyImg.gameObject.SetActive(true);
            }
            else
            {
                _backPartyImg.gameObject.SetActive(false);
            }
        }
    }
}
