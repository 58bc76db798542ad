/*
 * Shows one hero's experience result: name, icon, a fill bar and a "Lv.N (P%)" or "(MAX)" label.
 * Both Show overloads first add AdvQuestUI's VIPGetExp to the hero's shared HeroInfo, then compute
 * the fill as exp divided by the next level's LevelUpExp for the hero's grade. The HeroInfo
 * overload then calls Culcal, which carries overflow exp into new levels and writes the result
 * back into that HeroInfo. ImmediateExpUpdate jumps the display to the stored end values, and the
 * PlaySoundExp coroutine loops while the slot is active.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvQuestResultHeroSlot : MonoBehaviour
{
    public UISprite _sprite_HeroIcon;
    public UISprite _filledSprite_Exp;
    public UILabel _label_HeroName;
    public UILabel _label_HeroExp;


    public Animation _levelUpAnimation;
    public GameObject _levelUpEffectObj;

    private int _showlevel;
    private float _showExp;
    private int _endLevel;         // 끝난 경험치 수치에 레벨
    private float _endExp;          // 끝난 경험치 수치
    private HeroInfo _heroInfo;           // 현재 마지막 수치
    private bool isExpUp = false;     //경험치 올라가는 중

    
    public void Show(HeroCharacter hero)
    {
        // This changes the hero's own HeroInfo, so calling Show twice adds the bonus twice.
        hero._heroInfo.exp += AdvQuestUI.Instance.VIPGetExp; // 경험치 2배 상승
        gameObject.SetActive(true);
        _label_HeroName.text = hero.Data.Name;
        _sprite_HeroIcon.spriteName = hero.Data.IconID;

        //경험치로 설정할 초기화 과정
        _heroInfo = hero._heroInfo;
        _showlevel = (int)hero._saveLevel;
        LevelTableData levelupData = LevelTable.GetPropertyFromLevel(_showlevel + 1);
        // LevelUpExp is indexed by grade minus one; for example, exp 150 against 300 gives 0.5,
        // shown as "Lv.3 (50%)".
        _showExp = hero._heroInfo.exp / (float)levelupData.LevelUpExp[_heroInfo.tableData.Grade - 1];
        
        if (_heroInfo != null)
        {
            _endLevel = _heroInfo.level;
            _endExp = hero._heroInfo.exp / (float)hero._heroInfo._nextLevelData.LevelUpExp[hero.Data.Grade - 1];
            // Because && binds tighter than ||, this reads as (hero level equals account level and
            // exp is one below the threshold) or (level 10 with account level at most 10 and the
            // same exp).
            if (_heroInfo.level == UserInfo.Instance.UserInfoData.accountInfo.level &&
                _heroInfo.exp == _heroInfo._nextLevelData.LevelUpExp[_heroInfo.tableData.Grade - 1] - 1||
                (_heroInfo.level == 10 && UserInfo.Instance.UserInfoData.accountInfo.level <= 10 &&
                 _heroInfo.exp == _heroInfo._nextLevelData.LevelUpExp[hero._heroInfo.tableData.Grade - 1] - 1))
            {
                _label_HeroExp.text = string.Format( "Lv.{0} (MAX)", _showlevel );
            }
            else
            {
                _label_HeroExp.text = string.Format( "Lv.{0} ({1}%)", _showlevel, Math.Floor( _showExp * 100 ).ToString() );
            }
        }
        else if (!AdvQuestUI.Instance._saveExp.Equals("MAX"))
        {
            // _saveExp holds text such as "45.5%": everything from '%' on is removed, the label
            // shows 45, and the fill becomes 0.455.
            _showExp = float.Parse(AdvQuestUI.Instance._saveExp.Remove(AdvQuestUI.Instance._saveExp.IndexOf('%')));
            _label_HeroExp.text = string.Format( "Lv.{0} ({1}%)", AdvQuestUI.Instance._saveLevel, Math.Floor( _showExp ).ToString() );
            _showExp /= 100;
        }
        else
        {
            _showExp = 1f;
            _label_HeroExp.text = string.Format( "Lv.{0} (MAX)", AdvQuestUI.Instance._saveLevel );
        }
		
        _filledSprite_Exp.fillAmount = _showExp;

        
        _levelUpEffectObj.SetActive(false);
        StartCoroutine("PlaySoundExp");
    }

    public void Show (HeroInfo heroinfo)
    {
        //경험치로 설정할 초기화 과정
        heroinfo.exp += AdvQuestUI.Instance.VIPGetExp;  // 경험치 2배 상승
        gameObject.SetActive(true);
        _label_HeroName.text = heroinfo.tableData.Name;
        _sprite_HeroIcon.spriteName = heroinfo.tableData.IconID;
        _heroInfo = heroinfo;
        _showlevel = heroinfo.level;
		// Level 0 is displayed and looked up as level 1.
		if(_showlevel == 0){
			_showlevel = 1;
		}
        LevelTableData levelupData = LevelTable.GetPropertyFromLevel(_showlevel + 1);
        _showExp = heroinfo.exp / (float)levelupData.LevelUpExp[_heroInfo.tableData.Grade - 1];
       
        if (_heroInfo != null)
        {
            _endLevel = _heroInfo.level;
            _endExp = heroinfo.exp / (float)heroinfo._nextLevelData.LevelUpExp[heroinfo.tableData.Grade - 1];

            if (_heroInfo.level == UserInfo.Instance.UserInfoData.accountInfo.level &&
                _heroInfo.exp == _heroInfo._nextLevelData.LevelUpExp[_heroInfo.tableData.Grade - 1] - 1 ||
                (_heroInfo.level == 10 && UserInfo.Instance.UserInfoData.accountInfo.level <= 10 &&
                _heroInfo.exp == _heroInfo._nextLevelData.LevelUpExp[heroinfo.tableData.Grade - 1] - 1))
                _label_HeroExp.text = string.Format( "Lv.{0} (MAX)", _showlevel );
            else
            {
                _label_HeroExp.text = string.Format( "Lv.{0} ({1}%)", _showlevel, Math.Floor( _showExp * 100 ).ToString() );
                _filledSprite_Exp.fillAmount = _showExp;
            }
            
            // Culcal may raise _heroInfo.level, so the end values are recomputed below against the
            // new level's threshold, or set to 1 at the level cap.
            Culcal( _showExp, _showlevel );
            if (_heroInfo.level != _endLevel)
            {
                _endLevel = _heroInfo.level;
                if (_endLevel >= GlobalConst.kMaxCharacterLevel)
                    _endExp = 1f;
                else
                    _endExp = _heroInfo.exp / (float)LevelTable.GetPropertyFromLevel(_endLevel + 1).LevelUpExp[_heroInfo.tableData.Grade - 1];
            }
        }
        else if (!AdvQuestUI.Instance._saveExp.Equals("MAX"))
        {
            _showExp = float.Parse(AdvQuestUI.Instance._saveExp.Remove(AdvQuestUI.Instance._saveExp.IndexOf('%'))); 
            
            _label_HeroExp.text = string.Format( "Lv.{0} ({1}%)", AdvQuestUI.Instance._saveLevel, Math.Floor( _showExp ).ToString() );
            _showExp /= 100;
        }
        else
        {
            _showExp = 1f;
            _label_HeroExp.text = string.Format( "Lv.{0} (MAX)", AdvQuestUI.Instance._saveLevel );
        }


        _levelUpEffectObj.SetActive(false);
        StartCoroutine("PlaySoundExp");

    }

    /// <summary>
    /// Loops every 0.1 seconds until the coroutine stops, and plays the gauge sound only on ticks
    /// where isExpUp is true.
    /// </summary>
    IEnumerator PlaySoundExp()
    {
        while (true)
        {
            if (isExpUp)
            {
                SoundManager.Instance.PlaySound("UIFX_Gauge_UP");
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Level-up carry: when the ratio reaches 1, the next level's LevelUpExp is subtracted and the
    /// level goes up by one. For example, level 3 with exp 450 and a threshold of 300 leaves 150;
    /// against a level-5 threshold of 400 that is 0.375, shown as "Lv.4 (37%)". Below 1 nothing is
    /// changed.
    /// </summary>
    private void Culcal(float tempshowExp, int tempLevel)
    {
        // At or above the cap, the label shows the cap as MAX and the bar is full, whatever exp
        // remains.
        if (tempLevel >= GlobalConst.kMaxCharacterLevel)
        {
            _heroInfo.level = tempLevel;
            _label_HeroExp.text = string.Format("Lv.{0} (MAX)", GlobalConst.kMaxCharacterLevel);
            _filledSprite_Exp.fillAmount = 1;
            return;
        } 
        
        if (tempshowExp >= 1)
        {
            
            float levelUpExp = 0;
            float exp;
            LevelTableData levelupData = LevelTable.GetPropertyFromLevel(tempLevel + 1);
            levelUpExp = levelupData.LevelUpExp[_heroInfo.tableData.Grade - 1];
            exp = _heroInfo.exp - levelUpExp;
            
            tempLevel += 1;
            // Reaching the cap recurses straight into the capped branch above.
            if (tempLevel >= GlobalConst.kMaxCharacterLevel)
            {
                _heroInfo.exp = (int)exp;
                Culcal(exp, tempLevel);
                return;
            }


            levelupData = LevelTable.GetPropertyFromLevel(tempLevel + 1);
            levelUpExp = levelupData.LevelUpExp[_heroInfo.tableData.Grade - 1];
            float _culcalExp = exp / levelUpExp;
            _heroInfo.exp = (int)exp;

            // Leftover exp that still fills the next level recurses for another level-up.
            if (_culcalExp >= 1)
            {
                Culcal(exp, tempLevel);
            }
            else if (_culcalExp < 1)
            {
                _label_HeroExp.text = string.Format( "Lv.{0} ({1}%)", tempLevel, Math.Floor( _culcalExp * 100 ).ToString() );
                _filledSprite_Exp.fillAmount = _culcalExp;
                _heroInfo.level = tempLevel;
                _heroInfo.exp = (int)exp;
                return;
            }
        }
        
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Skips any gradual fill and shows the end level and ratio; the percentage is truncated by the
    /// int cast, so 0.379 shows as 37%.
    /// </summary>
    public void ImmediateExpUpdate()
    {
        _showlevel = _endLevel;
        _showExp = _endExp;

        _filledSprite_Exp.fillAmount = _showExp;

        if (_heroInfo.level == UserInfo.Instance.UserInfoData.accountInfo.level &&
            _heroInfo.exp == _heroInfo._nextLevelData.LevelUpExp[_heroInfo.tableData.Grade - 1] - 1 ||
            (_heroInfo.level == 10 && UserInfo.Instance.UserInfoData.accountInfo.level <= 10 &&
            _heroInfo.exp == _heroInfo._nextLevelData.LevelUpExp[_heroInfo.tableData.Grade - 1] - 1))
        {
            _label_HeroExp.text = string.Format("Lv.{0} (MAX)", _showlevel);
        }
        else
        {
            _label_HeroExp.text = string.Format("Lv.{0} ({1}%)", _showlevel, ((int)(_showExp * 100)).ToString());
        }
    }
}
