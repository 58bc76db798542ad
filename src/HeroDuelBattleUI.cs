/*
 * Runs the hero duel battle screen. Show starts a hero duel battle, builds both teams and fills
 * the two top panels. Hide clears the heroes, stops coroutines, resets the time scale and loads
 * the town. Each side fights one hero at a time: playerIndex and enemyIndex hold the sort index of
 * the hero currently out, and changePlayerSlot or changeEnemySlot brings out the next one or sends
 * the end request with false when none is left. A countdown coroutine writes the remaining fight
 * time to a label each second, and a toggle doubles the global time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class HeroDuelBattleUI : MonoBehaviour {

    #region inspector variuables
    public HeroDuelUserInfo player_UserInfo;
    public HeroDuelUserInfo enemy_UserInfo;

    public HeroDuelTopInfo playerTopinfo;
    public HeroDuelTopInfo enemyTopinfo;

    public UILabel countDownLabel;

    /// <summary>
    /// Seconds left in the fight; PlayTimeCountDown sets it to the start value and lowers it by one
    /// each loop.
    /// </summary>
    public int expireTime;
    public bool isEnd;

    // SpeedUp
    public bool _isSpeedUP = false;
    public GameObject _speedUpButton;
    public GameObject _speedUpButtonEffect;
    public Animation _speedUpButtonAnimation;
    #endregion

    /// <summary>
    /// Sort index of the hero each side has out, where 1 is the first; Show resets both to 1 before
    /// the slots are built.
    /// </summary>
    int playerIndex = 1;
    int enemyIndex = 1;

    private void Awake()
    {
        // Gives this screen's UIStretch the same UI camera as the manager's UIStretch, so both
        // stretch against one camera.
        gameObject.GetComponent<UIStretch>().uiCamera = HeroDuelUIManager.Instance.GetComponent<UIStretch>().uiCamera;
        // 배속 버튼 [인게임 배속 UI] Super Party Play
        _speedUpButtonAnimation.Play("off");
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

    }

    #region Battle Start & End Control
    public void Show() {
        TopInfoUI.Instance.Hide();

        // BattleStart
        BattleManager.Instance.StartBattle(BattleTypeEnum.kHeroDuel);
        gameObject.SetActive(true);
        // Applies _isSpeedUP to the time scale and the button look, replacing the 1 that Hide left
        // in Time.timeScale.
        SetSpeedUpTimeScale();

        // Both indices are reset before SetPlayerSlots and SetEnemySlots, which pass them to the
        // top panels to choose the hero shown in the main slot.
        playerIndex = 1;
        enemyIndex = 1;

        SetPlayerSlots();
        SetEnemySlots();

        isEnd = false;
        PvpTeamManager.Instance.HeroDuelStart();
    }

    public void Hide() {
        TopInfoUI.Instance.Show();

        if (ChattingUI.Instance != null) {
            ChattingUI.Instance.HideSimpleChat();
        }

        if (PlayerManager.Instance != null && PlayerManager.Instance._bBattleStart) {
            // BattleEnd(타임 아웃 종료 일때만 범위 밖으로 날아가지 않고 전투가 종료됨)
            PlayerManager.Instance._bBattleStart = false;
        }

        PlayerManager.Instance.ClearHero(); //플레이어 리셋       
        CharacterManager.Instance.SetAllStop(); //캐릭터 리셋

        // Stops the countdown coroutine so it no longer writes to the label once the screen is
        // gone.
        StopAllCoroutines();
        // The speed toggle is kept for the next duel, which sets it again in Show.
        Time.timeScale = 1f;
        TownInfo.Instance.LoadTownWithHeroDuelPlay();

        gameObject.SetActive(false);
    }
    #endregion

    #region Character, Slot SetUp
    /// <summary>
    /// Any running countdown is stopped by name first, so two never tick together; the fight length
    /// comes from the HeroDuelFightingTime global table entry.
    /// </summary>
    public void SetCountDown() {
        StopCoroutine("PlayTimeCountDown");
        StartCoroutine("PlayTimeCountDown", Table<GlobalTableData>.GetProperty("HeroDuelFightingTime").Note);
    }

    public void SetPlayerSlots() {
        PlayerManager.Instance.CreatHeroDuelPlayerParty();
        playerTopinfo.setUp(player_UserInfo, playerIndex);

    }

    public void SetEnemySlots() {
        CreateEnemyCharacters();
        enemyTopinfo.setUp(enemy_UserInfo, enemyIndex);

    }

    /// <summary>
    /// Builds the enemy team from enemy_UserInfo, with one HeroCharacter per entry in heros stored
    /// at the same index in heroCharacter, so later code pairs heros[i] with heroCharacter[i].
    /// Returns at once when there is no enemy info.
    /// </summary>
    public void CreateEnemyCharacters() {
        if (enemy_UserInfo == null)
            return;

        HeroDuelUserInfo player = enemy_UserInfo;

        int charLength = player.heros.Length;

        player.heroCharacter = new HeroCharacter[charLength];
        HeroTableData[] heroTable = new HeroTableData[charLength];

        // Every hero's table row is loaded first, because each hero's fetter rates are worked out
        // against the whole team.
        for (int i = 0; i < heroTable.Length; i++) {
            heroTable[i] = HeroTable.GetProperty(player.heros[i].hero_table_id);
        }

        GameObject startPos = null;
        // All enemy heroes spawn at the local position of the object named
        // PvpTeamStartPosEnemmy_1, turned -90 degrees about Y.
        startPos = GameObject.Find(string.Format("{0}_{1}", "PvpTeamStartPosEnemmy", 1));

        for (int i = 0; i < charLength; i++) {
            int heroId = player.heros[i].hero_table_id;

            string prefabPath = ResourceManager.CharacterPath();
            HeroTableData heroTableData = HeroTable.GetProperty(heroId);

            if (heroTableData != null) {
                string sample = prefabPath + heroTableData.DataCode;

                GameObject heroFrefab = ResourceManager.Instance.RetrieveObject<GameObject>(sample);

                if (heroFrefab != null) {
                    heroFrefab = (GameObject)GameObject.Instantiate(heroFrefab, startPos.gameObject.transform.localPosition, Quaternion.Euler(0, -90, 0));

                    // Attack, defence and hp come from the owner's values, the same for every
                    // hero, as do the three guild levels below.
                    player.heroCharacter[i] = heroFrefab.AddComponent<HeroCharacter>();
                    player.heroCharacter[i]._isEnemy = false;
                    player.heroCharacter[i].attackPoint = player.attackPoint;
                    player.heroCharacter[i].defencePoint = player.defencePoint;
                    player.heroCharacter[i].hpPoint = player.hp;

                    player.heroCharacter[i].GuildHpLevel = player.GuildHpLevel;
                    player.heroCharacter[i].GuildDefenceLevel = player.GuildDefenceLevel;
                    player.heroCharacter[i].GuildAttackLevel = player.GuildAttackLevel;

                    // The three fetter rates are written to both the character and the hero entry,
                    // in the order attack, defence, hp.
                    int[] fetter = HeroInven.Instance.GetOtherHeroFetterRate(heroTableData, heroTable);
                    player.heroCharacter[i].FetterAtkRate = player.heros[i].FetterAtkRate = fetter[0];
                    player.heroCharacter[i].FetterDefRate = player.heros[i].FetterDefRate = fetter[1];
                    player.heroCharacter[i].FetterHpRate = player.heros[i].FetterHpRate = fetter[2];

                    // 0 stands for no attribute item when the hero has no attributeInfo.
                    int attirbuteItemId = 0;
                    if (player.heros[i].attributeInfo != null)
                        attirbuteItemId = player.heros[i].attributeInfo.item_table_id;

                    player.heroCharacter[i].SetHeroData(heroTableData, player.heros[i].level, player.heros[i].enchant, 0, player.heros[i].weaponInfo
                                                             , player.heros[i].armorInfo, player.heros[i].accessoryInfo, null, null, null, null, null, null
                                                             , attirbuteItemId, player.heros[i].skill_list, player.heros[i].attributeInfo, player.heros[i].SpecializeData);

                    player.heroCharacter[i]._pvpUID = 1;
                    player.heroCharacter[i].CharacterNickname(player.nick_name);

                    // PvpArenaPlay 시에 auto 세팅
                    player.heroCharacter[i]._bAuto = true;
                    player.heroCharacter[i].SetAutoSkill(true);

                    CharacterManager.Instance.AddCharacter(player.heroCharacter[i]);

                    // Only the hero with sort index 1 can start visible, and only when its hp is
                    // above 0. Every other hero starts hidden in both branches and is shown later
                    // by changeEnemySlot.
                    if (player.heros[i].sortIndex == 1) { //본캐는 대기 상태로 시작
                        if ((int)player.heroCharacter[i]._hp <= 0)
                        {
                            player.heroCharacter[i].ChangeState(CharacterStateType.eHide);
                            player.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
                        }
                        else
                        {
                            player.heroCharacter[i].SetDefaultState(CharacterStateType.eIdle);
                        }                       
                    }
                    else {
                        if ((int)player.heroCharacter[i]._hp <= 0)
                        {
                            player.heroCharacter[i].ChangeState(CharacterStateType.eHide);
                            player.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
                        }
                        else
                        {
                            player.heroCharacter[i].ChangeState(CharacterStateType.eHide);
                            player.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
                        }
                    }
                }
                else {
                    // When the prefab or the table row is missing, only an error is logged and
                    // heroCharacter[i] stays null.
                    NativeDebug.LogError("Character Prefab Not Found Path : " + sample);
                }
            }
            else {
                NativeDebug.LogError("pvp HeroCharacter Data Not Found : " + heroId);
            }
        }
    }
    #endregion

    /// <summary>
    /// While playerIndex is below the hero count, it is raised by one, the top panel swaps that
    /// hero into its main slot, and the hero whose sortIndex matches is shown with its target
    /// cleared. With 3 heroes, calls at index 1 and 2 move to 2 and 3, and the call at 3 sends the
    /// end request with false.
    /// </summary>
    public void changePlayerSlot() {
        if (playerIndex < player_UserInfo.heros.Length) {
            playerIndex++;
            playerTopinfo.ChangeHeroSlot(player_UserInfo, playerIndex);

            // The loop runs over heroCharacter but reads heros at the same index, so both arrays
            // need the same order and heros at least that length.
            for (int i = 0; i < player_UserInfo.heroCharacter.Length; i++) {
                if (player_UserInfo.heros[i].sortIndex == playerIndex)
                {
                    player_UserInfo.heroCharacter[i].ChangeState(CharacterStateType.eShow);
                    player_UserInfo.heroCharacter[i]._target = null;
                    return;
                }                    
            }

        }
        else {
            HeroDuelUIManager.Instance.Send_HeroDuelEnd(false);
        }
    }

    /// <summary>
    /// Same steps as changePlayerSlot for the enemy side; running out of enemy heroes also sends
    /// the end request with false.
    /// </summary>
    public void changeEnemySlot() {
        if (enemyIndex < enemy_UserInfo.heros.Length) {
            enemyIndex++;
            enemyTopinfo.ChangeHeroSlot(enemy_UserInfo, enemyIndex);

            for (int i = 0; i < enemy_UserInfo.heroCharacter.Length; i++) {
                if (enemy_UserInfo.heros[i].sortIndex == enemyIndex)
                {
                    enemy_UserInfo.heroCharacter[i].ChangeState(CharacterStateType.eShow);
                    enemy_UserInfo.heroCharacter[i]._target = null;
                    return;
                }
                    
            }
        }
        else {
            HeroDuelUIManager.Instance.Send_HeroDuelEnd(false);
        }
    }
    
    #region Button Action Function
    public void OnClickChattingBtn() {
        if (ChattingUI.Instance != null) {
            ChattingUI.Instance.Show();
        }
    }

    /// <summary>
    /// 히어로 듀얼 메시지 팝업 뜨고 종료
    /// </summary>
    public void OnClickExitBtn() {
        // The message is formatted with the HeroDuelOutPoints note, and the box is given this
        // object and the method name ExitBattle.
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuelOutPointsMsg"), Table<GlobalTableData>.GetProperty("HeroDuelOutPoints").Note), gameObject, "ExitBattle");
    }

    /// <summary>
    /// 히어로 듀얼 종료
    /// </summary>
    public void ExitBattle() {
        // Sends the end request with true, unlike the false sent when a side runs out of heroes.
        HeroDuelUIManager.Instance.Send_HeroDuelEnd(true);
    }

    #region TimerFunctions
    /// <summary>
    /// Shows the start value, then each loop lowers it, shows it and waits one second. A start of
    /// 180 therefore shows 180 and 179 at once and reaches 0 after 179 waits; one more wait ends
    /// the coroutine. WaitForSeconds follows Time.timeScale, so with speed up on, the count runs
    /// twice as fast in real time.
    /// </summary>
    IEnumerator PlayTimeCountDown(int endTime) {
        expireTime = endTime;
        UpdatePlayTime(expireTime);

        while (expireTime > 0) {
            expireTime--;
            UpdatePlayTime(expireTime);
            yield return new WaitForSeconds(1f);
        }
    }

    public void UpdatePlayTime(int count) {
        // Minutes are count / 60 and seconds are count % 60 padded to two digits, so 125 gives 2
        // and 05.
        countDownLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime"), count / 60, (count % 60).ToString("D2"));
    }
    #endregion
    #endregion

    #region On Click GO
    // 배속 단추 누르면 실행
    // number 표시 안하기로 해서 Toggle로 변경
    public void OnToggleSpeedUp() {
        // Flips the toggle and applies it at once.
        _isSpeedUP = !_isSpeedUP;
        SetSpeedUpTimeScale();
    }

    private void SetSpeedUpTimeScale() {
        // The effect object is shown only while speed up is on, and the button animation plays on
        // or off to match.
        _speedUpButtonEffect.gameObject.SetActive(_isSpeedUP);

        // timeScale is global, so it stays at 2 until it is toggled off or the screen is hidden.
        Time.timeScale = _isSpeedUP ? 2f : 1f;

        if (_isSpeedUP)
            _speedUpButtonAnimation.Play("on");
        else
            _speedUpButtonAnimation.Play("off");
    }
    #endregion
}
