/*
 * Draws a boss HP bar with a percentage label and a trailing fill that drains toward the real
 * value. The bar stays hidden until the owner set by SetCharacter has taken damage. Update then
 * writes the HP ratio to the main fill and lowers the trailing fill by up to deltaTime per frame.
 */
using UnityEngine;
using System;

public class BossHpBar : MonoBehaviour {

    public GameObject bossHpBarUIObj;
    public UISprite _filledSprite_BossHp = null;
    public UISprite _filledSprite_AniBossHp = null;
    private Character _owner = null;
    public UILabel _label_HP = null;

    private float lastFillAmount = 0.0f;
        
    // Use this for initialization    
    void Start()
    {
        bossHpBarUIObj.SetActive(false);
        _filledSprite_AniBossHp.fillAmount = 1.0f;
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
        if (_owner != null)
        {
            if (!bossHpBarUIObj.activeSelf)
            {
                // The first time HP is below max, the bar appears and the label baseline is reset
                // to 0.
                if (_owner._hp < _owner._maxHp)
                {
                    bossHpBarUIObj.SetActive(true);
                    lastFillAmount = 0.0f;
                }
            }
            else
            {
                // HP over max HP gives the fill ratio. For example, 450 of 1000 gives 0.45.
                float val = (float)_owner._hp / (float)_owner._maxHp;
                _filledSprite_BossHp.fillAmount = val;

                float aniVal = _filledSprite_AniBossHp.fillAmount;
                if (val < aniVal)
                {
                    // The trailing fill drops by one full bar per second of frame time and stops
                    // at the real value. If HP rises above it, the trailing fill stays where it
                    // is.
                    aniVal -= Time.deltaTime;
                    if (aniVal < val)
                    {
                        aniVal = val;
                    }
                    _filledSprite_AniBossHp.fillAmount = aniVal;
                }
                if (val != lastFillAmount)
                {	
	                // The percentage is truncated, so 0.456 shows as 45%.
	                _label_HP.text = String.Format("{0}%", (int)(val * 100));
                }
            }
        }
    }

    public void SetZero()
    {
        _label_HP.text = String.Format("0%");
    }
}
