/*
 * Draws a character's floating HP bar above its top bone. It also spawns a number above the bar
 * each time HP changes. SetPlayer binds the owner and picks the attribute and gauge sprites. Every
 * frame, LateUpdate compares HP with _lastHP to spawn green, blue or red numbers and chooses
 * whether the bar is visible. It then moves the bar over the owner and drives the main and
 * trailing fills through SetProgress.
 */
using System;
using UnityEngine;

public class HpBarUI : MonoBehaviour
{
	public GameObject _progressBar = null;
	public UISprite _bg = null;
	public UISprite _filledSpriteHp = null;
	public UISprite _filledSpriteAniHp = null;
    public UILabel _label_NickName = null;
    public UISprite _sprite_AttributeIcon = null;
    public UISprite _sprite_AttributeBackIcon = null;

	private Character _owner = null;
    public GameObject _progressBarObj = null;

    /// <summary>
    /// -1 means no baseline yet. No number is spawned until the first positioned frame records HP.
    /// </summary>
    int _lastHP = -1;

	private Camera worldCam = null;
	private Camera guiCam = null;

	void Start()
	{
		_progressBar.SetActive(false);

		worldCam = Camera.main;
		guiCam = NGUITools.FindCameraForLayer(gameObject.layer);

		_progressBar.SetActive(false);

		// The bar shows at start only when the owner is already bound, active and not in the hide
		// state.
		if (_owner != null && _owner.gameObject.activeSelf)
		{
			if(_owner._currentState != null && _owner._currentState.StateType != CharacterStateType.eHide)
			{
				_progressBar.SetActive(true);
			}
		}
	}

    public void SetNickName(string nickName, int pvpUID = -1)
    {
        if (!string.IsNullOrEmpty(nickName))
        {
            _label_NickName.text = nickName;
            _label_NickName.gameObject.SetActive(true);

            // A pvpUID of -1 leaves the label color as it is. Otherwise the name is green when the
            // ID matches the arena's user_uid and red when it does not.
            if (pvpUID != -1)
            {
                if (pvpUID == PvpArenaManager.Instance._pvpArenaReady.user_uid)
                {
                    _label_NickName.color = new Color32(0, 255, 0, 255);
                }
                else
                {
                    _label_NickName.color = new Color32(255, 0, 0, 255);
                }
            }   
        }
        else
        {
            _label_NickName.text = nickName;
            _label_NickName.gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (_owner == null)
        {
            return;
        }

		// While the owner is inactive, the bar is hidden and nothing else is updated.
		if (!_owner.gameObject.activeSelf)
		{
                if (_progressBarObj.activeSelf) { _progressBarObj.SetActive(false); }
                return;
		}
        
		if (!_progressBar.activeSelf) { _progressBarObj.SetActive(true); }

        if ((int)_owner._hp != _lastHP)
        {
            GameObject fontObj = null;
            // A rise in HP uses the green font. A drop uses blue for enemies and red for everyone
            // else.
            if (_lastHP != -1)
            {
                if ((int)_owner._hp > _lastHP)
                {
                    fontObj = LinkObjects.Instance.DamageFont_Green;
                }
                else if (_owner._isEnemy)
                {
                    fontObj = LinkObjects.Instance.DamageFont_Blue;
                }
                else
                {
                    fontObj = LinkObjects.Instance.DamageFont_Red;
                }
            }
            
            if (fontObj != null)
            {
                // Spawns the absolute change. For example, 100 to 70 spawns 30, and 70 to 90 gives
                // -20, which flips to 20.
                int damage = _lastHP - (int)_owner._hp;
                if (damage < 0) damage *= -1;

                fontObj = NGUITools.AddChild(_progressBar.gameObject, fontObj);
                DamageFont df = fontObj.GetComponent<DamageFont>();
                if (df != null) df.SetDamage(damage);
            }
            if (_lastHP != -1) _lastHP = (int)_owner._hp;
        }

        if (!_owner.gameObject.activeSelf && _owner.IsDead && _lastHP != -1)
        {
            GameObject.Destroy(gameObject);
            _owner._barUI = null;
            return;
        }

        // Full-HP enemies outside PvP skip this block. For every other owner in adventure quests,
        // the bar shows while HP is above 0 and outside the boss-appear state, and hides at 0.
        // Other battle types always show it.
        if ((_owner._hp == _owner._maxHp && _owner._isEnemy && !_owner._pvpMode) == false)
		{
			if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
			{
				if (_owner._hp > 0)
				{

					if (QuestManager.Instance.GetQuestState() != QuestState.kBossAppear)
					{
						if (!_progressBarObj.activeSelf) _progressBarObj.SetActive(true);
					}
					else
					{
						if (_progressBarObj.activeSelf) _progressBarObj.SetActive(false);
					}
				}
				else
				{
					_progressBarObj.SetActive(false);
				}
			}
			else
			{
				if (!_progressBarObj.activeSelf) { _progressBarObj.SetActive(true); }
			}
		}

        // Without a top bone or both cameras, the bar is neither moved nor refilled, and _lastHP
        // is not updated.
        if (_owner._topBoneObj)
        {
            if (guiCam != null && worldCam != null)
            {
                Vector3 newPos = guiCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(_owner._topBoneObj.transform.position));
                newPos.z = 0.0f;
                _progressBar.transform.position = newPos;
                // After the world position is set, the local position shifts 50 units left and is
                // set to z -5.
                _progressBar.transform.localPosition = new Vector3(_progressBar.transform.localPosition.x - 50f, _progressBar.transform.localPosition.y, -5.0f);
                if (_owner._isEnemy)
                {
                    SetProgress((float)_owner._hp / _owner._maxHp);
                }
                else
                {
                    SetProgress((float)_owner._hp / _owner._maxHp);
                }
                // _lastHP is first set when the bar is positioned. After that, each HP change
                // also updates it where the number is spawned.
                _lastHP = (int)_owner._hp;
            }
        }

        // Keeps the bar's active state in step with the owner's when the two differ.
        if (_owner.gameObject.activeSelf != gameObject.activeSelf)
        {
            _progressBar.SetActive(_owner.gameObject.activeSelf);
        }
    }

    public void Show()
    {
		gameObject.SetActive(true);
        _progressBar.SetActive(true);
    }

    public void SetPlayer(Character charObj)
    {
        // The attribute back icon comes from the item whose AttributeID matches. Failing that it
        // comes from the "AttributeDefaultBackImg" global entry, and failing both it uses a fixed
        // sprite.
        _owner = charObj;

        if (_owner._attributeTableData != null)
        {
            if (_sprite_AttributeBackIcon != null)
            {
                ItemTableData itemTableData = Array.Find<ItemTableData>(ItemTable.Instance.Table, rsh => rsh.AttributeID == _owner._attributeTableData.ID);
                
                if (itemTableData != null)
                {
                    _sprite_AttributeBackIcon.spriteName = itemTableData.IconBackID;
                }
                else
                {
                    GlobalTableData globalTableData = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");
                    if (globalTableData != null)
                    {
                        _sprite_AttributeBackIcon.spriteName = globalTableData.StringNote;
                    }
                    else
                    {
                        _sprite_AttributeBackIcon.spriteName = "attribute_grade01";
                    }
                }
            }

            _sprite_AttributeIcon.spriteName = _owner._attributeTableData.IconID;
        }
        else
        {
            NativeDebug.LogError("Not Found AttributeID. attribute id : " + _owner._attributeID);
        }

        // Enemies use one gauge sprite for both fills, and everyone else uses another.
        if (_owner._isEnemy)
        {
            _filledSpriteHp.spriteName = "hpguage_pc";
            _filledSpriteAniHp.spriteName = "hpguage_pc";
        }
        else
        {
            _filledSpriteHp.spriteName = "expguage_pc";
            _filledSpriteAniHp.spriteName = "expguage_pc";
        }
    }

	/// <summary>
	/// The main fill jumps to val. The trailing fill drops by deltaTime and snaps to val if it
	/// would pass it, or jumps straight to val when HP rises. For example, val 0.5, trailing 0.8
	/// and deltaTime 0.02 give 0.78.
	/// </summary>
	public void SetProgress(float val)
	{
		_filledSpriteHp.fillAmount = val;

		float aniVal = _filledSpriteAniHp.fillAmount;
		if (aniVal > val)
		{
			aniVal -= Time.deltaTime;
			if (aniVal < _filledSpriteHp.fillAmount)
			{
				aniVal = val;
			}
			_filledSpriteAniHp.fillAmount = aniVal;
		}
		else
		{
			_filledSpriteAniHp.fillAmount = val;
		}
	}

	public void SetBuffText(string text)
	{
		// Buff text always uses the blue damage-font prefab, spawned as a child of the bar.
		GameObject fontObj = LinkObjects.Instance.DamageFont_Blue;
		if (fontObj != null)
		{
			fontObj = NGUITools.AddChild(_progressBar.gameObject, fontObj);
			DamageFont df = fontObj.GetComponent<DamageFont>();
			if (df != null)
			{
				df.SetBuffText(text);
			}
		}
	}

}
