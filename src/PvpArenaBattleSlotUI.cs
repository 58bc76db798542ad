/*
 * Shows one player's hero in the PVP arena battle list: hp bar, death marker, respawn countdown,
 * kill and death counts, rank and awakening level. A click sets the local player's target to this
 * slot's hero, and Update then keeps the selection frame and death marker in step with that
 * target. When a hero dies, StartWaitForFuhuo runs a one-second countdown coroutine. After it, the
 * owner's team is respawned through PvpArenaEnemyReset or PlayerManager, and SetSlot rebinds the
 * slot to that team's first hero, using PvpArenaBattleUI's otherUserList and enemySlotIdx at the
 * same idx.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpArenaBattleSlotUI : MonoBehaviour
{
    public UISprite HpSprite;
    public UISprite _DeathSprite;
    public UILabel _TimeLabel;
    public UISprite _selectedBG;
    public UISprite _heroIcon;
    public UISprite BuffSprite;
    public UILabel StarLabel;
    public UILabel NickNameLabel;
    public bool IsShow;
    public GameObject ObjAwakeLevel;
    public UILabel LabelAwakeLevel;

    /// <summary>
    /// Current and maximum hp; the bar fill is m_hp / m_MaxHp.
    /// </summary>
    float m_hp = 0;
    float m_MaxHp;
    int m_PvpPlayerUID;
    int m_PvpHeroUID;
    Character m_CharObj;

    /// <summary>
    /// Backing flag for IsTarget and for the boss-mark effect it owns on the slot's character.
    /// </summary>
    bool b_IsTarget;
    GameObject _targetEffect;

    /// <summary>
    /// Seconds left in the respawn countdown, shared by StartWaitForFuhuo and WaitForDeadTime.
    /// </summary>
    int _deadCount;

    /// <summary>
    /// True while a countdown runs, so that repeated calls to StartWaitForFuhuo do not start a
    /// second coroutine.
    /// </summary>
    public bool isIndead = false;

    public UILabel lbl_kill;
    public UILabel lbl_death;

    public UISprite sprite_Rank;
    public UILabel lbl_Rank;
  
    public GameObject PlayerEdge;

    public int killCount;
    public int deadCount;

    public int pvp_uid
    {
        get { return m_PvpPlayerUID; }
    }

    /// <summary>
    /// Setting true attaches the mark effect only if none exists and a character is bound; setting
    /// false destroys it.
    /// </summary>
    public bool IsTarget
    {
        get { return b_IsTarget; }
        set
        {
            b_IsTarget = value;

            if (value == false)
            {
                if (_targetEffect != null)
                    UnityEngine.Object.Destroy(_targetEffect);
            }
            else
            {
                if (_targetEffect == null && m_CharObj != null)
                {
                    _targetEffect = m_CharObj.CharacterAddEffect(EffectID.kBoss_mark, true);
                }
            }
        }
    }
    /// <summary>
    /// The bar starts full on binding. The button is disabled on the local user's own slot, which
    /// shows PlayerEdge instead, so a player cannot target their own hero.
    /// </summary>
    public void SetSlot(HeroCharacter charobj, int playeruid, string name)
    {
        NickNameLabel.text = name;
        m_PvpHeroUID = charobj.PvpArenaUID;
        m_PvpPlayerUID = playeruid;
        m_MaxHp = (float)charobj._hp;
        m_hp = m_MaxHp;
        m_CharObj = charobj;
        SetHeroIcon(charobj.Data.IconID);
        if (m_CharObj == null)
            NativeDebug.LogError("battle slot ui with character is error");

        this.SetDamage(m_MaxHp);

        StarLabel.text = charobj.Data.Grade.ToString();

        BuffSprite.gameObject.SetActive(false);
        if (charobj.IsDead == false)
            _TimeLabel.gameObject.SetActive(false);

        GetComponent<UIButton>().enabled = (playeruid != PvpArenaManager.Instance._pvpArenaReady.user_uid);
     
        if (playeruid == PvpArenaManager.Instance._pvpArenaReady.user_uid)
        {
			PlayerEdge.SetActive(true);
        }
		else
		{
			PlayerEdge.SetActive(false);
		}

        if (charobj._heroInfo != null)
            SetAwakeLevel(charobj._heroInfo.AwakeLevel);
    }

    /// <summary>
    /// Each label is the number followed by a localized suffix.
    /// </summary>
    public void SetKillAndDeath(int kill, int death)
    {
        this.killCount = kill;
        this.deadCount = death;

        lbl_kill.text = kill + InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_KillCount");
        lbl_death.text = death + InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_DeathCount");
    }

    /// <summary>
    /// A level of zero or below hides the badge; slots without a badge object ignore the call.
    /// </summary>
    public void SetAwakeLevel(int level)
    {
        if (ObjAwakeLevel == null) return;

        if (level > 0)
        {
            ObjAwakeLevel.SetActive(true);
            LabelAwakeLevel.text = level.ToString();
        }
        else
            ObjAwakeLevel.SetActive(false);
    }

    public void Show()
    {
        IsShow = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        ResetUI();

        gameObject.SetActive(false);
        IsShow = false;
    }

    /// <summary>
    /// m_hp keeps the raw value, while the local clamp only decides the death marker. With a max of
    /// 1000 and hp 250, the bar fill is 0.25. A zero max logs and leaves the bar as it was.
    /// </summary>
    public void SetDamage(float hp)
    {
        m_hp = hp;
        if (hp < 0)
        {
            hp = 0;
            _DeathSprite.gameObject.SetActive(true);
        }

        if (m_MaxHp == 0)
        {
            NativeDebug.LogError("max hp  is zero");
            return;
        }

        if (HpSprite != null)
            HpSprite.fillAmount = m_hp / m_MaxHp;


    }

    /// <summary>
    /// Called from Hide. It writes b_IsTarget directly rather than through IsTarget, so any mark
    /// effect is not destroyed here, and it refills the bar.
    /// </summary>
    void ResetUI()
    {
        _DeathSprite.gameObject.SetActive(false);
        StopCoroutine("WaitForDeadTime");
        isIndead = false;

        b_IsTarget = false;
        m_CharObj = null;

        if (HpSprite != null) HpSprite.fillAmount = 1;
    }

    /// <summary>
    /// Clicks on a dead hero are ignored; from the next frame, Update takes over the selection
    /// frame.
    /// </summary>
    public void OnClickThisSlot()
    {
        if (m_CharObj != null && m_CharObj.IsDead)
            return;

        PlayerManager.Instance.GetPlayCharacter()._target = m_CharObj;
        _selectedBG.gameObject.SetActive(true);

    }

    void Update()
    {
        // Acts only while this slot's hero is the player's target, the slot has a player uid and
        // the arena has started. A dead target loses its selection and mark; a living one regains
        // the frame and loses the death marker.
        if (m_CharObj != null && PlayerManager.Instance.GetPlayCharacter()._target == m_CharObj)
        {
            if (m_PvpPlayerUID > 0 && PvpArenaManager.Instance._isPvpArenaStart && m_CharObj != null)
            {
                if (m_CharObj.IsDead)
                {
                    _DeathSprite.gameObject.SetActive(true);
                    if (_selectedBG.gameObject.activeSelf)
                    {
                        IsTarget = false;
                        _selectedBG.gameObject.SetActive(false);
                        if (_targetEffect != null)
                            UnityEngine.Object.Destroy(_targetEffect);
                    }
                }
                else
                {
                    if (_DeathSprite.gameObject.activeSelf)
                    {
                        _DeathSprite.gameObject.SetActive(false);
                    }
                    if (_selectedBG.gameObject.activeSelf == false)
                    {
                        _selectedBG.gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {

            // Any slot that is not the current target drops its selection frame.
            if (_selectedBG.gameObject.activeSelf)
            {
                _selectedBG.gameObject.SetActive(false);
            }
            if (IsShow && m_CharObj != null && m_CharObj.IsDead)
            {
            }
        }
    }

    public void SetHeroIcon(string iconName)
    {
        _heroIcon.spriteName = iconName;
    }

    public void StartWaitForFuhuo(int idx, bool isPlayer = false)
    {
        if (this.isIndead == false)
        {
            // The countdown length comes from the Note of the ArenaDeath_RefreshTime global row.
            _deadCount = Table<GlobalTableData>.GetProperty("ArenaDeath_RefreshTime").Note;

            StartCoroutine(WaitForDeadTime(idx, isPlayer));

            this.isIndead = true;
        }

    }

    /// <summary>
    /// With a length of 5, the label shows 5, 4, 3, 2 and 1 a second apart, and the loop ends at 0.
    /// A length of 0 skips the loop and respawns at once, while a negative length skips both the
    /// loop and the respawn. The player's own countdown also drives the dead overlay on
    /// PvpArenaBattleUI.
    /// </summary>
    IEnumerator WaitForDeadTime(int idx, bool isPlayer = false)
    {
        while (_deadCount > 0)
        {
            _TimeLabel.gameObject.SetActive(true);
            _TimeLabel.text = string.Format("{0}", _deadCount);

            if (isPlayer)
            {
                PvpArenaBattleUI.Instance.deadBg.gameObject.SetActive(true);
                PvpArenaBattleUI.Instance.deadLabel.text = string.Format("{0}", _deadCount);
            }

            _deadCount--;
            yield return new WaitForSeconds(1.0f);
        }

        if (_deadCount == 0)
        {

            // The team's current hero is hidden and enemySlotIdx is reset to 0 before the respawn,
            // so the rebinding below picks hero 0.
            if (isPlayer == false)
            {
                PvpArenaBattleUI.Instance.otherUserList[idx].heroCharacter[PvpArenaBattleUI.Instance.enemySlotIdx[idx]].gameObject.SetActive(false);

                PvpArenaBattleUI.Instance.enemySlotIdx[idx] = 0;

                this.PvpArenaEnemyReset(PvpArenaBattleUI.Instance.otherUserList[idx].StartPosIndex, idx);
            }
            else
            {
                PvpArenaBattleUI.Instance.otherUserList[idx].heroCharacter[PvpArenaBattleUI.Instance.enemySlotIdx[idx]].gameObject.SetActive(false);

                PvpArenaBattleUI.Instance.enemySlotIdx[idx] = 0;

                PlayerManager.Instance.PvpArenaPlayerReset(PvpArenaBattleUI.Instance.otherUserList[idx].StartPosIndex, idx);
                PvpArenaBattleUI.Instance.deadBg.gameObject.SetActive(false);
            }

            _DeathSprite.gameObject.SetActive(false);
            _TimeLabel.gameObject.SetActive(false);

			this.SetSlot (PvpArenaBattleUI.Instance.otherUserList [idx].heroCharacter [PvpArenaBattleUI.Instance.enemySlotIdx [idx]],PvpArenaBattleUI.Instance.otherUserList [idx].user_uid,PvpArenaBattleUI.Instance.otherUserList [idx].nick_name);

			this.SetKillAndDeath (PvpArenaBattleUI.Instance.otherUserList [idx].killCount, PvpArenaBattleUI.Instance.otherUserList [idx].deadCount);

            this.isIndead = false;
        }
    }

    /// <summary>
    /// Takes every hero of the given user out of CharacterManager, then re-adds each at the start
    /// zone with full hp and no buffs, target or cooldowns. Hero 0 is shown and the rest are
    /// hidden.
    /// </summary>
    public void PvpArenaEnemyReset(int startZoneIndex, int otherIdx = -1)
    {
        GameObject zoneObj = PvpArenaPositionInfo.Instance.StartPosition[startZoneIndex];

        for (int i = 0; i < PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter.Length; i++)
        {
            if (PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[i] != null)
                CharacterManager.Instance.RemoveCharacter(PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[i]);
               
        }


        PvpArenaBattleUI.Instance.enemySlotIdx[otherIdx] = 0;
     
        for (int j = 0; j < PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter.Length; j++)
        {
            PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].NavAgentEnable(true);//다시 소환할때 켜준다.
         
			// This check must come before IsDead is cleared below, or dead heroes would get no new
			// hp bar.
			if(PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].IsDead)
			{
				PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].CreateHpBar(); //hp바가 꺼저있을때만 생성해준다.
			}

			PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].RemoveAllBuff();
            PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].MoveSet(zoneObj.transform.localPosition);
            CharacterManager.Instance.AddCharacter(PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j]);

            if (j == 0)
            {
                PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].ChangeState(CharacterStateType.eShow);
            }
            else
            {
                PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].ChangeState(CharacterStateType.eHide);
            }
		

			PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].IsDead = false;//사사망해서 리스폰됐을때 상태값바꿔주기
            PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j]._hp = PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j]._maxHp;
            PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j]._target = null;

            PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[j].ClearSkillCoolTime();
        }

        if (otherIdx != -1)
        {
            for (int i = 0; i < PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter.Length; i++)
            {
            }
        }
    }

    //rank 순으로 홀더에 정렬됐을 때 순위를 넣는 부분
    public void SetRank(int rank)
    {
        // Ranks 1 to 3 use medal sprites; any other rank, such as 4, shows its number in the
        // label.
        switch(rank)
        {
            case 1:
                this.lbl_Rank.gameObject.SetActive(false);
                this.sprite_Rank.gameObject.SetActive(true);
                this.sprite_Rank.spriteName = "Window_icon_the first";
                break;
            case 2:
                this.lbl_Rank.gameObject.SetActive(false);
                this.sprite_Rank.gameObject.SetActive(true);
                this.sprite_Rank.spriteName = "Window_icon_second";
                break;
            case 3:
                this.lbl_Rank.gameObject.SetActive(false);
                this.sprite_Rank.gameObject.SetActive(true);
                this.sprite_Rank.spriteName = "Window_icon_third";
                break;
            default:
                this.lbl_Rank.gameObject.SetActive(true);
                this.sprite_Rank.gameObject.SetActive(false);
                this.lbl_Rank.text = rank + "";
                break;
        }
    }
}
