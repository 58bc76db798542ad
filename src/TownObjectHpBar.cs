/*
 * HP bar for the character set through SetCharacter. It appears once that character is below full
 * HP. The front fill snaps to the HP ratio while a trailing fill drains toward it at one unit per
 * second. The whole object hides when HP reaches zero.
 */
using UnityEngine;

public class TownObjectHpBar : MonoBehaviour
{
	public GameObject		bossHpBarUIObj;
	public UISprite _filledSprite_BossHp;
	public UISprite _filledSprite_AniBossHp;

	Character _owner = null;

	void Start()
	{
		bossHpBarUIObj.SetActive (false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		bossHpBarUIObj.gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetCharacter(Character owner)
	{
		_owner = owner;
	}
	
	void Update()
	{
		if (_owner != null) {
				if (bossHpBarUIObj.activeSelf == false) {
					if (_owner._hp < _owner._maxHp) {
						bossHpBarUIObj.SetActive (true);
					}
				} else {
					
					// When HP changes, the trailing bar restarts from the previous front value,
					// e.g. 0.8 to 0.6 drains from 0.8 to 0.6 over 0.2 s.
					float preFAmout = _filledSprite_BossHp.fillAmount;
					float FAmount = (float)_owner._hp / (float)_owner._maxHp;
					if (preFAmout != FAmount) {
						_filledSprite_BossHp.fillAmount = FAmount;
						
						_filledSprite_AniBossHp.fillAmount = preFAmout;
					}
					
					float aniFAamout = _filledSprite_AniBossHp.fillAmount;
					if (FAmount < aniFAamout) {
						aniFAamout -= Time.deltaTime;
						
						if (aniFAamout < FAmount) {
							aniFAamout = FAmount;
						}
						
						_filledSprite_AniBossHp.fillAmount = aniFAamout;
					}
					
					if(FAmount <= 0)
					{
						this.Hide();
					}
				}
		}
	}
}
