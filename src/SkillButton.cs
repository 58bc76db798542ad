/*
 * Mirrors a SkillCoolTime on a skill button. Each frame Update copies its fill and remaining
 * seconds onto the overlay, shows or hides the overlay, and disables the button for good once the
 * bound hero dies. SetSkillButton binds the icon, cooldown object, level text and hero, links
 * itself back into the SkillCoolTime and re-enables the button. SetSkilBuutonDisable turns it off,
 * and the "on", "play" and "playNormal" animations are played when an Animation is present.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour 
{
	public UISprite 		_skillIcon;
	public UISprite			_coolTimeSprite;
	public UILabel 			_coolTimeLabel;
	public UILabel			SkillLevelLabel;
	public UISprite			_disableSprite;
	private SkillCoolTime 	_skillCoolTime;
	public UIButton			_button;
	/// <summary>
	/// Once true, Update stops; SetSkillButton is the only place that clears it.
	/// </summary>
	private bool			_isDisable;
	public UISprite			_skillGrade_1;
	public UISprite			_skillGrade_2;
	
	HeroCharacter m_Hero = null;

	// Use this for initialization
	void Start () {
		_coolTimeLabel.gameObject.SetActive(false);
		_coolTimeSprite.fillAmount = 0;

		if(_skillGrade_1 != null)
			_skillGrade_1.gameObject.SetActive(false);

		if(_skillGrade_2 != null)
			_skillGrade_2.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_isDisable)
			return;

		if (_skillCoolTime == null) {
			return;
		}
		
		if (_skillCoolTime._waitCoolTime > 0) 
		{
			_coolTimeSprite.fillAmount = _skillCoolTime._fillAmount;
		
      		// Remaining time is rounded up for display: 2.3 s shows 3 and 0.4 s shows 1, so 0
      		// never shows while waiting.
      		_coolTimeLabel.text = ((int)_skillCoolTime._waitCoolTime + 1).ToString();

			// Active state is checked first so SetActive is not called every frame.
			if (!_coolTimeLabel.gameObject.activeSelf) {
				_coolTimeLabel.gameObject.SetActive(true);
			}
		
			if (!_coolTimeSprite.gameObject.activeSelf) {
				_coolTimeSprite.gameObject.SetActive(true);
			}
		} 
		else 
		{
			if (_coolTimeLabel.gameObject.activeSelf) {
				_coolTimeLabel.gameObject.SetActive(false);
			}
		
			if (	_coolTimeSprite.gameObject.activeSelf) {
				_coolTimeSprite.gameObject.SetActive(false);
			}
		}

		// On the hero's death the button is put in its disabled state and its collider switched
		// off so it takes no clicks.
		if (m_Hero != null && m_Hero.IsDead && !_isDisable)
		{
			_isDisable = true;
			
			if(_button != null)
 			_button.SetState(UIButtonColor.State.Disabled, true);
			
			collider.enabled = false;
		}
	}

	public void EnableAni()
	{
		_coolTimeLabel.gameObject.SetActive(false);

		Animation anim = gameObject.GetComponent<Animation>();
		if(anim != null)
			anim.Play("on");
	}
	
	void OnEnable()
	{
		Animation anim = gameObject.GetComponent<Animation>();
		if(anim != null)
			anim.Play("on");
	}

	public void SetSkillButton(string spriteName, SkillCoolTime skillCoolTime, int grade, HeroCharacter cha)
	{
		if(_button != null)
		{
			_button.normalSprite 	= spriteName;
			_button.pressedSprite 	= spriteName;
			_button.disabledSprite 	= spriteName;
			_button.hoverSprite		= spriteName;
		}

		_skillIcon.spriteName = spriteName;
		_skillCoolTime = skillCoolTime;
		// Links the button back into the cooldown object.
		_skillCoolTime.SetSkillButton(this);
		_coolTimeLabel.gameObject.SetActive(false);

		if (_disableSprite != null) {
			_disableSprite.gameObject.SetActive(false);
		}

		_isDisable = false;
		
		if (SkillLevelLabel != null) {
			SkillLevelLabel.gameObject.SetActive(true);
			// Grade is shown with a plus sign, e.g. 3 gives "+3".
			SkillLevelLabel.text = "+"+grade.ToString();
		}
		
		m_Hero = cha;

		if(_button != null)
			_button.SetState(UIButtonColor.State.Normal, true);
		
		// Re-enables the collider that hero death switched off.
		collider.enabled = true;
	}

	public void SetSkilBuutonDisable()
	{
		_isDisable = true;

		if (_disableSprite != null) {
			_disableSprite.gameObject.SetActive(true);
		}

		if (_skillGrade_1 != null)
			_skillGrade_1.gameObject.SetActive(false);
		
		if (_skillGrade_2 != null)
			_skillGrade_2.gameObject.SetActive(false);
		
		if (_coolTimeSprite != null) {
			_coolTimeSprite.gameObject.SetActive(false);
		}
		
		if (_coolTimeLabel != null) {
			_coolTimeLabel.gameObject.SetActive(false);
		}
	}
	
	public void PlayClick()
	{	
		Animation anim = gameObject.GetComponent<Animation>();
		if(anim != null)
			anim.Play("play");
	}

	public void PlayClickNormal()
	{
		Animation anim = gameObject.GetComponent<Animation>();
		if(anim != null)
			anim.Play("playNormal");
	}

	public void ResetCoolTime()
	{
		if(_skillCoolTime != null)
		{	
			// Zeroing the wait makes the next Update hide the overlay and label.
			_skillCoolTime._waitCoolTime = 0;
		}
	}
}
