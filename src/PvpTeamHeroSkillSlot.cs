/*
 * Shows a skill icon and polls the assigned SkillCoolTime every frame. The cooldown overlay, with
 * its fill amount, is shown while _waitCoolTime is above zero and hidden otherwise. Nothing
 * happens until SetSkillSlot supplies a cooldown.
 */
using UnityEngine;

public class PvpTeamHeroSkillSlot : MonoBehaviour {

	public UISprite _skillIconSprite;
	public UISprite _coolTimeSprite;

	SkillCoolTime _skillCoolTime;

	void Update()
	{
		if (_skillCoolTime == null)
			return;

		if (_skillCoolTime._waitCoolTime > 0f)
		{
			if (_coolTimeSprite.gameObject.activeSelf == false)
				_coolTimeSprite.gameObject.SetActive(true);

			_coolTimeSprite.fillAmount = _skillCoolTime._fillAmount;	
		}
		else
		{
			if (_coolTimeSprite.gameObject.activeSelf == true)
				_coolTimeSprite.gameObject.SetActive(false);
		}
	}

	public void SetSkillSlot(SkillCoolTime skillCoolTime, string skillIconSpriteName) 
	{
		_skillIconSprite.spriteName = skillIconSpriteName;

		_skillCoolTime = skillCoolTime;
	}
}
