/*
 * Drives one player row of the arena battle ranking. A caller fills it through SetInfo, and each
 * frame Update polls the bound Buff for the buff icon's remaining time and the matching arena
 * character for the death marker. Target selection is shared with the other rows in
 * PvpArenaBattleUI's rank list. Clicking a row marks it alone as selected, and a second click on
 * the marked row makes that character the player's target. The IsTarget setter attaches or removes
 * the mark effect on the character, and score gains show as a label that fades in and out.
 */
using UnityEngine;
using System.Collections;

public class PvpArenaPlayerSlot : MonoBehaviour {
    public UISprite _heroIcon;

    public UILabel _label_NickName;

    public UILabel _label_Rank;

    public UILabel _label_KillCount;

    public UILabel _label_Score;

    public UILabel _label_Plus_Score;

    public UISprite _firstIcon;

    public UISprite _buffIcon;

    public UISprite _packetIcon;

    public UISprite _DeathSprite;

    public UILabel _label_Grade;

    public GameObject _selectedBG;

    public UILabel _label_Distance;

    public bool _isInSight = false;

    public float _buffLifeTime = 0;

    public Buff _buffScript = null;

    public int _userUID = 0;

    private GameObject _targetEffect = null;
    private bool _isTarget = false;
    public bool IsTarget
    {
        // Setting false destroys any held mark effect. Setting true adds the boss-mark effect to
        // the character with _userUID, but only when no effect is held yet and that character
        // exists, so repeated true assignments do not stack effects.
        set { _isTarget = value; if (!value) { if (_targetEffect != null) { Destroy(_targetEffect); } } else { if (_targetEffect == null) { Character pvpCharacter = CharacterManager.Instance.GetPvpCharacter(_userUID); if (pvpCharacter != null) { _targetEffect = pvpCharacter.CharacterAddEffect(EffectID.kBoss_mark, true); } } } }
        get { return _isTarget; }
    }
    void Awake()
    {
        // Every row starts unselected; the highlight is turned on later by SetInfo, SetSelectBG or
        // a click.
        _selectedBG.gameObject.SetActive(false);
    }
    void Start()
    {
        SetScoreLabel(0);
        if (_label_Plus_Score != null) { _label_Plus_Score.alpha = 0.0f; }
    }

    void Update()
    {
        if (_buffIcon != null && _buffScript != null)
        {
            // The remaining time is read from the Buff every frame. At 0.1 or less the icon hides
            // and the Buff reference is dropped, which stops this polling until SetBuffCharacter
            // binds another Buff.
            _buffLifeTime = getBuffLifeTime(_buffScript);
            if (_buffLifeTime <= 0.1f) { _buffIcon.gameObject.SetActive(false); _buffScript = null; }
        }

        // The death marker only follows the character while the arena is running and the row has a
        // positive uid with an existing character object; otherwise it keeps its last state.
        if (_userUID > 0 && PvpArenaManager.Instance._isPvpArenaStart && CharacterManager.Instance.GetPvpCharacter(_userUID) != null)
        {
            if (CharacterManager.Instance.GetPvpCharacter(_userUID).IsDead)
            {
                _DeathSprite.gameObject.SetActive(true);
                // A dead target loses its row highlight and mark effect, so a dead character does
                // not stay selected.
                if (IsTarget && _selectedBG.gameObject.activeSelf)
                { IsTarget = false; _selectedBG.gameObject.SetActive(false); if (_targetEffect != null) { Destroy(_targetEffect); } }
            }
            else
            {
                _DeathSprite.gameObject.SetActive(false);
            }
        }
    }

    public void SetInfo(PAUserHeroInfo info, int rank, bool isPlayer, int userUID, bool ignoreCheck)
    {
        // The buff icon is hidden only when the row is reused for a different user, so refreshing
        // the same user keeps a running buff visible. The uid stored comes from info, not from the
        // userUID argument.
        if (_userUID != info.user_uid) { _buffIcon.gameObject.SetActive(false); }
        SetUserUID(info.user_uid);
        _heroIcon.atlas = LinkObjects.Instance.HeroAtlas;

        SomeoneInfo herodata = null;

        // If several heroes match play_hero_index, the last one wins; if none match, the icon and
        // grade keep their previous values.
        for (int i = 0; i < info.hero.Length; i++)
        {
            if (info.hero[i].uid == info.play_hero_index) { herodata = info.hero[i]; }
        }

        if (herodata != null)
        {
            HeroTableData tableData = HeroTable.GetProperty(herodata.hero_table_id);

            if (tableData != null) { SetHeroIcon(tableData.IconID); SetHeroGrade(tableData.Grade); }
        }

        SetNicknameLabel(info.nick_name);
        SetRankLabel(rank);
        SetKillCountLabel(info.killCount);
        SetScoreLabel(info.battleScore);

        // The local player's row is tinted orange (1, 0.4, 0), and every other row is white.
        if (isPlayer)
        {
            _label_NickName.color = new Color(1f, 0.4f, 0f, 1f);
            _label_Rank.color = new Color(1f, 0.4f, 0f, 1f);
            _label_KillCount.color = new Color(1f, 0.4f, 0f, 1f);
        }
        else
        {
            _label_NickName.color = new Color(1f, 1f, 1f, 1f);
            _label_Rank.color = new Color(1f, 1f, 1f, 1f);
            _label_KillCount.color = new Color(1f, 1f, 1f, 1f);
        }

        // targetID stays -1 when there is no playing character or it has no target.
        int targetID = -1;
        if (PlayerManager.Instance.GetPlayCharacter())
        { Character tar = PlayerManager.Instance.GetPlayCharacter()._target; if (tar != null) { targetID = tar._pvpUID; } }

        // With ignoreCheck set, the current target flag and highlight are left untouched.
        if (!ignoreCheck)
        {
            if (targetID == info.user_uid) { IsTarget = true; } else { IsTarget = false; }
            _selectedBG.gameObject.SetActive(IsTarget);
        }
    }

    /// <summary>
    /// Lighter refresh that takes the uid from the argument and sets no rank or score; it always
    /// clears the highlight and the buff icon.
    /// </summary>
    public void SetInfo(PAUserHeroInfo info, bool isPlayer, int userUID)
    {
        SetUserUID(userUID);
        _heroIcon.atlas = LinkObjects.Instance.HeroAtlas;

        SomeoneInfo herodata = null;

        for (int i = 0; i < info.hero.Length; i++)
        {
            if (info.hero[i].uid == info.play_hero_index) { herodata = info.hero[i]; }
        }

        if (herodata != null)
        {
            HeroTableData tableData = HeroTable.GetProperty(herodata.hero_table_id);

            if (tableData != null) { SetHeroIcon(tableData.IconID); SetHeroGrade(tableData.Grade); }
        }

        SetNicknameLabel(info.nick_name);
        SetKillCountLabel(info.killCount);

        if (isPlayer)
        {
            _label_NickName.color = new Color(1f, 0.4f, 0f, 1f);
            _label_Rank.color = new Color(1f, 0.4f, 0f, 1f);
            _label_KillCount.color = new Color(1f, 0.4f, 0f, 1f);
        }
        else
        {
            _label_NickName.color = new Color(1f, 1f, 1f, 1f);
            _label_Rank.color = new Color(1f, 1f, 1f, 1f);
            _label_KillCount.color = new Color(1f, 1f, 1f, 1f);
        }

        _selectedBG.gameObject.SetActive(false);
        _buffIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the target flag and the highlight in step; clearing also removes the mark effect.
    /// </summary>
    public void SetSelectBG(bool isTarget)
    {
        IsTarget = isTarget;
        _selectedBG.gameObject.SetActive(isTarget);
        if (!isTarget && _targetEffect != null)
        { Destroy(_targetEffect); }
    }

    public void SetUserUID(int userUID)
    {
        _userUID = userUID;
    }

    public void SetPlayer(bool isPlayer)
    {
    }

    public void SetHeroGrade(int grade)
    {
        if (_label_Grade != null)
        {
            // For example, grade 3 shows as "x3".
            _label_Grade.text = string.Format("x{0}", grade);
        }
    }
    public void SetHeroIcon(string iconName)
    {
        _heroIcon.spriteName = iconName;
    }

    public void SetNicknameLabel(string nickName)
    {
        _label_NickName.text = nickName;
    }

    public void SetRankLabel(int rank)
    {
        // rank is zero-based and the localized format receives rank + 1, so rank 2 shows as 3.
        // Rank 0 hides the label and shows the first-place icon instead.
        _label_Rank.text = string.Format("{0}위", rank + 1);
        _label_Rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaResultRank"), rank + 1);

        _label_Rank.gameObject.SetActive(rank != 0);

        SetVisibleFirstIcon(rank == 0);
    }

    public void SetKillCountLabel(int killCount)
    {
        _label_KillCount.text = string.Format("{0}Kill", killCount);
    }

    public void SetScoreLabel(int score)
    {
        _label_Score.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"), score);
    }

    public void SetVisibleFirstIcon(bool visible)
    {
        _firstIcon.gameObject.SetActive(visible);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnPlayerSlotClick()
    {
        // Clicks on the player's own row are ignored.
        if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter()._pvpUID == _userUID){ return; }

        // A row whose character is missing or dead cannot be selected and loses its target flag.
        if (CharacterManager.Instance.GetPvpCharacter(_userUID) == null || CharacterManager.Instance.GetPvpCharacter(_userUID).IsDead) { IsTarget = false; return; }

        // Second click on an already marked row: that character becomes the playing character's
        // actual target.
        if (IsTarget && _userUID != PlayerManager.Instance.GetPlayCharacter()._pvpUID)
        {
            if (CharacterManager.Instance.GetPvpCharacter(_userUID) != null && !CharacterManager.Instance.GetPvpCharacter(_userUID).IsDead)
            {
                PlayerManager.Instance.GetPlayCharacter()._target = CharacterManager.Instance.GetPvpCharacter(_userUID);
            }
        }
        else
        {
            // First click: rows with this uid are marked and all others in the battle rank list
            // are cleared, so the next click on this row confirms the target.
            for (int i = 0; i < PvpArenaBattleUI.Instance._arenaBattleRankList.Length; i++)
            {
                if (PvpArenaBattleUI.Instance._arenaBattleRankList[i]._userUID == _userUID)
                {
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget = true;
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.SetActive(true);
                }
                else
                {
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget = false;
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.SetActive(false);
                }
            }
        }
    }

    public void SetDistance(float distance)
    {
        // The distance text only updates while its label is active.
        if (_label_Distance.gameObject.activeSelf)
        {
            _label_Distance.text = distance.ToString();
        }
    }

    public void SetBuffIconName(string BuffIconName)
    {
        // A null name leaves the icon as it is.
        if (BuffIconName != null) { _buffIcon.spriteName = BuffIconName; _buffIcon.gameObject.SetActive(true); }
    }

    public void SetBuffCharacter(Character buffChar)
    {
        // Binding a Buff starts the lifetime polling in Update.
        _buffScript = buffChar.GetComponent<Buff>();
    }
    public float getBuffLifeTime(Buff buff)
    {
        // A missing Buff counts as zero remaining time.
        if (buff != null)
        {
            return buff._lifeTime;

        }
        else { Debug.Log("buff no data!!"); return 0; }
    }

    public void SetPlusScore(int state)
    {
        int addscore = 0;
        // state is cast to PABattleScoreState. Kill and assist amounts get a leading plus, and the
        // death amount is shown as the table gives it. Any other state keeps the old text but
        // still replays the fade.
        switch ((PABattleScoreState)state)
        {
            case PABattleScoreState.KILL:
                addscore = Table<GlobalTableData>.GetProperty("PvpArenaGetScoreKill").Note;
                _label_Plus_Score.text = string.Format("+" + addscore.ToString());
                break;
            case PABattleScoreState.ASSIST:
                addscore = Table<GlobalTableData>.GetProperty("PvpArenaGetScoreAssist").Note;
                _label_Plus_Score.text = string.Format("+" + addscore.ToString());
                break;
            case PABattleScoreState.DIE:
                addscore = Table<GlobalTableData>.GetProperty("PvpArenaGetScoreDeath").Note;
                _label_Plus_Score.text = addscore.ToString();
                break;
        }

        // Stopping the coroutine by name first restarts the fade when gains arrive in quick
        // succession.
        StopCoroutine("CoAniPlusScore");
        StartCoroutine("CoAniPlusScore");
    }

    IEnumerator CoAniPlusScore()
    {
        // Fades in over 0.5 s, holds until 1 s after the start, then fades out over 0.5 s.
        TweenAlpha.Begin(_label_Plus_Score.gameObject, 0.5f, 1f);

        yield return new WaitForSeconds(1f);

        TweenAlpha.Begin(_label_Plus_Score.gameObject, 0.5f, 0f);
    }

    public void BuffIconOff()
    {
        if (_buffIcon != null) { _buffIcon.gameObject.SetActive(false); }
    }
}
