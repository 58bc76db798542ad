/*
 * Runs the world-boss screen. Awake registers a handler for each server reply, and the reply to
 * SendWorldBossInfo stores the boss state in bossInfo and calls Show. Show builds the rank slots
 * once, loads the boss model, starts one-second countdowns on bossInfo and requests the first rank
 * page. The ranking is paged in blocks of kMaxRankSlot: LateUpdate watches how far the list camera
 * has been dragged, and _isWaitList blocks a second request until the reply arrives. Entering
 * battle, clearing the cooldown and claiming rewards each send a request whose reply handler
 * updates this UI.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
public class WorldBossUI : MonoBehaviour
{
    public static WorldBossUI Instance;
    /// <summary>
    /// Matched by position to the localization keys in Start, so the order of this array must
    /// follow that key list.
    /// </summary>
    public UILabel[] _staticLabels;
    public UILabel _label_monster_name;
    public UILabel _label_monster_level;
    public UILabel _label_killer;
    public UILabel _label_left_time;
    public UISprite _label_blood_percent;
    public UILabel _label_left_blood;
    public UILabel _label_cd_time;
    public UILabel _label_cd_time_text;
    public UILabel _label_cd_cost;
    public UILabel _label_ready_time;
    public UILabel _label_open_time;
    public UIDraggableCamera _fightRankDraggableCamera;
    public UIGrid _rankGrid;
    private List<FightRankSlotUI> _rankSlotList = new List<FightRankSlotUI>();
    /// <summary>
    /// Rank number of the first row on the page shown, counted from 1; it is taken from the first
    /// entry of each non-empty reply.
    /// </summary>
    private int _currentStartRankIndex = 1;
    private int _currentRankSize = 50;
    /// <summary>
    /// This is both the number of slot objects created and the page size used when requesting
    /// ranks.
    /// </summary>
    public readonly int kMaxRankSlot = 50;
    public readonly int kSlotHeight = 110;
    /// <summary>
    /// Serves as the template cloned for every list slot and as the player's own rank row.
    /// </summary>
    public FightRankSlotUI _rankMySlotUI;

    /// <summary>
    /// The player's entry on the current page, found by nickname; it is null when the player is not
    /// on that page.
    /// </summary>
    private Rank_Info _myRankInfo;
    private int myRank = 0;
    private int myPoint = 0;
    private int myGrade = 0;
    private int myLevel = 0;
    /// <summary>
    /// Damage value from the last rank reply, shown as the player's total in their own row.
    /// </summary>
    private int serverFight = 0;

    /// <summary>
    /// Set while a rank page request is pending, so LateUpdate sends no second request; the rank
    /// reply clears it.
    /// </summary>
    private bool _isWaitList = false;
    /// <summary>
    /// Makes the slot objects get created on the first Show only.
    /// </summary>
    private bool _bFirst = true;


    public UIToggle[] awardToggle;
    public GameObject RankObj;
    public GameObject monsterContainer;
    public UIButton startBtn;
    public UIButton coolTimeBtn;
    private GameObject monster;

    public S2C_WorldBoss_Info bossInfo;

    private int bossLeftHp;
    private string bossKiller;

    public GameObject fxObj;
    public UIButton getRewardBtn;
    public UILabel static_label_Enter;
    public UILabel static_label_Current_Blood;

    public UISprite spriteMonsterAtt;
    public UISprite spriteKey;
    void Awake()
    {
        Instance = this;
        // Every reply type this screen reacts to is routed here, before Hide deactivates the
        // object.
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_Info, new EventHandler(RceiveBossInfo));
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_Start, new EventHandler(RceiveStart));
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_CoolTime, new EventHandler(RceiveCoolTime));
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_Rank, new EventHandler(RceiveWorldBossRank));
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_End, new EventHandler(RceiveEnd));
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_Update, new EventHandler(RceiveBossUpdate));
        PacketManager.Instance.AddPacket(PacketType.WorldBoss_GetReward, new EventHandler(RceiveWorldBossReward));
        Hide();
    }
    void Start()
    {
        string[] strLans = new string[]
        {
          "KillPeople",
          "OpenTime",
          "SurplusTime",
          "DeliverCold",
          "ColdTime",
          "DamageRank",
          "RewardDetails",
          "DamageReward",
          "KillReward2",
          "KillAllReward",
          "KillReward",
          "OpenTime",
          "_lblAchieveSlotReward",
        };
        // A slot with a null label is logged by index instead of being localized.
        for (int i = 0; i < _staticLabels.Length; i++)
        {
            if (_staticLabels[i] != null && strLans[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(strLans[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        static_label_Enter.text = InGameMessageTable.GetPropertyFromLanguage("_staticLable_boss_enter");
        static_label_Current_Blood.text = InGameMessageTable.GetPropertyFromLanguage("_staticLable_boss_current_hp");
    }
    public void Show()
    {
        // Show reads bossInfo, so it needs an info reply first; RceiveBossInfo is the path that
        // provides one.
        gameObject.SetActive(true);
        TopInfoUI.Instance.Show();
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kWorldBoss);
        gameObject.SetActive(true);
        if (_bFirst)
        {
            for (int i = 0; i < kMaxRankSlot; i++)
            {
                // Each slot starts hidden and only becomes active once a rank page fills it.
                var newRank = NGUITools.AddChild(_rankGrid.gameObject, _rankMySlotUI.gameObject);
                if (newRank)
                {
                    var fightRATESlot = newRank.GetComponent<FightRankSlotUI>();
                    if (fightRATESlot)
                    {
                        fightRATESlot.SetDraggableCamera(_fightRankDraggableCamera);
                        _rankSlotList.Add(fightRATESlot);
                        fightRATESlot.gameObject.SetActive(false);
                    }
                }
            }
            _bFirst = false;
        }

        FightRankUI.Instance._state = FightRankUI.FIGHTRANKSTATE.HERO;

        // Every Show starts the list at rank 1 with a full page expected.
        _currentStartRankIndex = 1;
        _currentRankSize = kMaxRankSlot;

        _label_cd_time.text = InGameMessageTable.GetPropertyFromLanguage("WorldBoss_Ticket");
        _label_cd_time_text.text = String.Format("{0}", bossInfo.canbattlenum);

        var wipeOutKeyItem = ItemTable.GetProperty(3024);
        spriteKey.atlas = LinkObjects.Instance.ItemAtlas;
        spriteKey.spriteName = wipeOutKeyItem.IconID;

        // The coroutine is started by name and requests ranks 1 to kMaxRankSlot after a 0.2 second
        // delay.
        StartCoroutine("WaitSendTime");

        showMonster();
        // Each Start call cancels its own repeating tick first, so calling Show again does not
        // double the countdown speed.
        StartLeftTime();
        StartCoolTime();
        StartCdTime();
        AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
    }
    private void showMonster()
    {
        if (monster != null)
        {
            // Each refresh builds a new model, so the old one is destroyed first to avoid two
            // bosses under the container.
            Destroy(monster);
        }
        // The monster table is reloaded for the current quest before the boss ID is looked up in
        // it.
        MonsterTable.Instance.ReadFile("MonsterTable_" + WorldBossManager.Instance.CurQuestId);
        MonsterTableData monsterData = MonsterTable.GetProperty(WorldBossManager.Instance.BossID);
        var code = ResourceManager.CharacterPath() + monsterData.DataCode;
        var monsterPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(code);
        monster = (GameObject)Instantiate(monsterPrefab);
        monster.transform.parent = monsterContainer.transform;
        monster.transform.localPosition = Vector3.zero;
        monster.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        monsterContainer.transform.localScale = new Vector3(200, 180, 180);
        // This one model gets a smaller container scale and is raised 2 units; all others use the
        // 200/180/180 container scale.
        if (monsterData.DataCode == "B06Dragon")
        {
            monsterContainer.transform.localScale = new Vector3(60, 60, 60);
            monster.transform.localPosition = new Vector3(0,2,0);
        }

        if (monster != null && gameObject.activeSelf)
        {
            // GetComponentInChildren returns the monster's own Transform here, and iterating a
            // Transform visits direct children only, so only those children move to the NGUI
            // layer, and only while this UI is active.
            Transform trans = monster.GetComponentInChildren<Transform>();
            foreach (Transform tran in trans)
            {
                if (tran != null)
                {
                    tran.gameObject.layer = LayerMask.NameToLayer("NGUI");
                }
            }
        }

        PlayAnimation(monsterData.DataCode, "idle", monster.GetComponent<Animation>());

        _label_killer.text = string.IsNullOrEmpty(bossKiller) ? InGameMessageTable.GetPropertyFromLanguage("NoBodyKillWorldBoss") : bossKiller;
        _label_monster_name.text = monsterData.Name;
        _label_monster_level.text = "Lv." + WorldBossManager.Instance.CurBossTable.Level.ToString();

        // Fill and percent come from the stored remaining HP over the table HP: 3500 of 10000
        // gives a fill of 0.35 and the text "35%". The percent is truncated, so 0.999 shows as
        // "99%".
        float per = bossLeftHp / (float)WorldBossManager.Instance.WorldBossMonsterTable.HP;

        _label_blood_percent.fillAmount = per;
        _label_left_blood.text = ((int)(per * 100)).ToString() + "%";

        _label_cd_cost.text = WorldBossManager.Instance.CoolTimeDiamond.ToString();
        _label_ready_time.text = GameUtil.GetTimeString(bossInfo.cdTime);
        _label_open_time.text = InGameMessageTable.GetPropertyFromLanguage("WorldBossOpenTime");

        // The claim button follows the flag from the last info reply; the reward reply turns it
        // off.
        getRewardBtn.isEnabled = bossInfo.getReward;

        //怪物属性icon
        AttributeTableData att = Table<AttributeTableData>.GetProperty(monsterData.AttributeID);
        // The boss's attribute icon is looked up from the monster's AttributeID.
        spriteMonsterAtt.spriteName = att.IconID;
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 说明世界boss信息
    /// </summary>
    public void SendWorldBossInfo()
    {
        CPacket cPacket = new CPacket();
        C2S_WorldBoss_Info pWorldBossInfo = new C2S_WorldBoss_Info();
        // The reply arrives in RceiveBossInfo, which opens the screen.
        pWorldBossInfo.uid = ClientSocket.Instance._loginResult.userID;
        cPacket.AddBsonPacket(pWorldBossInfo, PacketType.WorldBoss_Info);
        ClientSocket.Instance.SendPacketWaitRequest(cPacket);
    }
    /// <summary>
    /// 接受世界Boss的信息
    /// </summary>
    void RceiveBossInfo(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        bossInfo = packet.GetBsonPacket<S2C_WorldBoss_Info>();

        // BossID is read back by showMonster, and leftHp and killer are copied into the fields
        // that it displays.
        WorldBossManager.Instance.BossLevel = bossInfo.level;
        WorldBossManager.Instance.BossID = bossInfo.BossID;
        bossLeftHp = bossInfo.leftHp;
        bossKiller = bossInfo.killer;
        NativeDebug.LogError(bossInfo.canbattlenum);
        Show();
    }

    void RceiveBossUpdate(CPacket packet)
    {
        S2C_WorldBossUpdate pInfo = packet.GetBsonPacket<S2C_WorldBossUpdate>();
        // A live update changes only HP and killer, but showMonster rebuilds the whole model and
        // all of its labels.
        bossLeftHp = pInfo.leftHp;
        bossKiller = pInfo.kill_nickname;
        showMonster();
    }
    void RceiveEnd(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        S2C_WorldBossEnd pData = packet.GetBsonPacket<S2C_WorldBossEnd>();
        // Replies reporting no HP left are ignored, so the battle character's HP is only
        // overwritten with a positive value.
        if (pData.leftHp <= 0) return;
        if (WorldBossBattleManager.Instance.WorldBossCharacter != null)
        {
            WorldBossBattleManager.Instance.WorldBossCharacter._hp = pData.leftHp;
        }
    }
    void RceiveInvasionBossEnd(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        S2C_InvasionBossBattleEnd pData = packet.GetBsonPacket<S2C_InvasionBossBattleEnd>();
    }
    public void OnClickEnterWorldBoss()
    {
        // This check reads the HP from the last info reply (bossInfo.leftHp) rather than
        // bossLeftHp.
        if (bossInfo.leftHp <= 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("WorldBossTip2"));
            return;
        }

        // The player's adv_play_point count must reach the global WorldBossNeedKeyNum value before
        // a start request is sent.
        int wipeOutKeyNeedNum = GlobalTable.GetNote("WorldBossNeedKeyNum");
        int wipeOutKeyCurrentNum = UserInfo.Instance.UserInfoData.adv_play_point;
        if (wipeOutKeyCurrentNum < wipeOutKeyNeedNum)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("WipeOutKeyNotEnough"));
            return;
        }
        {
             
            NativeDebug.LogError(bossInfo.isBossTime);
            CPacket cPacket = new CPacket();
            C2S_WorldBossStart nStart = new C2S_WorldBossStart();
            cPacket.AddBsonPacket(nStart, PacketType.WorldBoss_Start);
            ClientSocket.Instance.SendPacketWaitRequest(cPacket);
        }
    }
    void RceiveStart(CPacket packet)
    {
        S2C_WorldBossStart pPack = packet.GetBsonPacket<S2C_WorldBossStart>();
        // Result 0 leaves this screen and starts the battle, and 98 shows a tip message. Any other
        // result changes nothing on screen.
        switch (pPack.result)
        {
            case 0:
                Hide();
                TopInfoUI.Instance.Hide();
                WorldBossBattleManager.Instance.StartAdventure();
                AccountUI.Instance.SetAdvBeforeLevel();
                break;
            case 98:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("WorldBossTip1"));
                break;
        }
    }

    public void OnClickCoolTime()
    {
        // The message box receives this object and the method name clickCoolTime as its callback;
        // the text includes the diamond cost.
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("WorldCleanTime"), WorldBossManager.Instance.CoolTimeDiamond), gameObject, "clickCoolTime", InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK"));
    }

    void clickCoolTime()
    {
        CPacket cPacket = new CPacket();
        C2S_WorldBossCoolTime nCoolTime = new C2S_WorldBossCoolTime();
        cPacket.AddBsonPacket(nCoolTime, PacketType.WorldBoss_CoolTime);
        ClientSocket.Instance.SendPacketWaitRequest(cPacket);
    }

    void RceiveCoolTime(CPacket packet)
    {
        S2C_WorldBossCoolTime pInfo = packet.GetBsonPacket<S2C_WorldBossCoolTime>();
        if (pInfo.result == 0)
        {
            // On success the cooldown is zeroed locally and user info is refreshed from the
            // server.
            bossInfo.coolTime = 0;
            UserInfo.Instance.SendUserInfo(false);
        }
        // The timer is restarted whatever the result. With coolTime at 0, its first tick takes it
        // to -1, disables the button, clamps it back to 0 and stops.
        StartCoolTime();
    }
    /// <summary>
    /// 开始boss时间倒计时
    /// </summary>
    void StartLeftTime()
    {
        CancelInvoke("showLeftTime");
        // InvokeRepeating with no delay ticks at once, so the value drops by one straight away.
        // From 3 the ticks show 2, 1 and 0, then the timer cancels itself.
        InvokeRepeating("showLeftTime", 0, 1);
    }
    void showLeftTime()
    {
        bossInfo.leftTime--;
        // The shown time never goes below zero even if the stored value already has.
        _label_left_time.text = GameUtil.GetTimeString(bossInfo.leftTime > 0 ? bossInfo.leftTime : 0);
        if (bossInfo.leftTime <= 0)
        {
            bossInfo.leftTime = 0;
            CancelInvoke("showLeftTime");
        }
    }

    public void StartCoolTime()
    {
        CancelInvoke("showCoolTime");
        InvokeRepeating("showCoolTime", 0, 1);
    }
    void showCoolTime()
    {
        bossInfo.coolTime--;
        // The clear-cooldown button is usable only while some cooldown remains.
        coolTimeBtn.isEnabled = bossInfo.coolTime > 0;
        if (bossInfo.coolTime <= 0)
        {
            bossInfo.coolTime = 0;
            CancelInvoke("showCoolTime");
        }
    }
    ///<summary>
    /// 开始准备时间倒计时
    /// </summary>
    public void StartCdTime()
    {
        CancelInvoke("showCdTime");
        InvokeRepeating("showCdTime", 0, 1);
    }
    void showCdTime()
    {
        bossInfo.cdTime--;
        // Same pattern as showLeftTime, driving the ready-time label from bossInfo.cdTime.
        _label_ready_time.text = GameUtil.GetTimeString(bossInfo.cdTime > 0 ? bossInfo.cdTime : 0);
        if (bossInfo.cdTime <= 0)
        {
            bossInfo.cdTime = 0;
            CancelInvoke("showCdTime");
        }
    }

    /// <summary>
    /// 取消战斗去
    /// </summary>
    public void LeaveWorldBossInfo()
    {
        CPacket cPacket = new CPacket();
        C2S_WorldBossLeave nBossLeave = new C2S_WorldBossLeave();
        cPacket.AddBsonPacket(nBossLeave, PacketType.WorldBoss_Leave);
        // Unlike the other requests, this one is sent without waiting for a reply.
        ClientSocket.Instance.SendPacket(cPacket);
    }

    System.Collections.IEnumerator WaitSendTime()
    {
        yield return new WaitForSeconds(0.2f);
        //send
        SendWorldBossRank(1, kMaxRankSlot);
    }
    public void SendWorldBossRank(int startIdx, int endIndex)
    {
        CPacket cPacket = new CPacket();
        C2S_WorldBossRankList pData = new C2S_WorldBossRankList();
        // Both bounds are rank numbers, and the request covers the range from start to end.
        pData.start_rank = startIdx;
        pData.end_rank = endIndex;
        cPacket.AddBsonPacket(pData, PacketType.WorldBoss_Rank);
        ClientSocket.Instance.SendPacketWaitRequest(cPacket);
    }
    void RceiveWorldBossRank(CPacket packet)
    {
        S2C_WorldBossRankList pData = packet.GetBsonPacket<S2C_WorldBossRankList>();
        // The flag is cleared before the null check, so paging can continue even after an empty
        // reply.
        _isWaitList = false;
        if (pData != null)
        {
            myRank = pData.cur_rank;
            serverFight = pData.damage;

            GetRankListRecv(pData.world_boss_rank_list);
            SetMyRank();
        }
    }

    void LateUpdate()
    {
        if (!_isWaitList)
        {
            // Dragging past -6700 asks for the next block. With the page starting at 1 and 50
            // slots, that is ranks 51 to 100.
            if (_fightRankDraggableCamera.gameObject.transform.localPosition.y < -6700)
            {
                _isWaitList = true;
                SendWorldBossRank(_currentStartRankIndex + kMaxRankSlot,
                    _currentStartRankIndex + (kMaxRankSlot * 2) - 1);
            }
            else if (_fightRankDraggableCamera.gameObject.transform.localPosition.y > 110)
            {
                // Dragging above 110 asks for the previous block. A page starting at 51 requests 1
                // to 50; a page starting at 1 gives -49 to 0, which fails the check, so nothing is
                // sent.
                int _startIdx = _currentStartRankIndex - kMaxRankSlot;
                int _endIdx = _startIdx + (kMaxRankSlot - 1);
                if (_endIdx > 0 && _startIdx > 0)
                {
                    if (_startIdx < 1)
                        _startIdx = 1;
                    _isWaitList = true;
                    SendWorldBossRank(_startIdx, _endIdx);
                }
            }
        }
        if (monster && monster.activeSelf)
        {
            // The boss model turns by one degree each frame while it is shown.
            monster.transform.Rotate(Vector3.up * -1);
        }
    }
    public void GetRankListRecv(Rank_Info[] rankList)
    {
        if (rankList != null)
            if (rankList.Length > 0)
            {
                int _previousStartRankIndex = _currentStartRankIndex;
                // The new page start comes from the server's first entry, not from the range that
                // was requested.
                _currentStartRankIndex = rankList[0].rank;
                _currentRankSize = rankList.Length;
                _myRankInfo = null;
                // The loop runs over the slots, so entries beyond the slot count are ignored and
                // slots beyond the reply length are hidden.
                for (int i = 0; i < _rankSlotList.Count; i++)
                    // set all
                {
                    if (i >= _currentRankSize)
                    {
                        _rankSlotList[i].gameObject.SetActive(false);
                        continue;
                    }
                    _rankSlotList[i].SetPvpTeamRankSlot(rankList[i]);
                    _rankSlotList[i].gameObject.SetActive(true);
                    // The player's own row is found by matching nicknames.
                    if (rankList[i].nickname == UserInfo.Instance.UserInfoData.nickname)
                    {
                        _myRankInfo = rankList[i];
                        myPoint = _myRankInfo.point;
                        myGrade = _myRankInfo.grade;
                        myLevel = _myRankInfo.level;
                    }
                }
                _rankGrid.Reposition();
                if (_myRankInfo == null)
                {
                    // When the player is not on this page, these placeholder values are shown in
                    // their own row.
                    myPoint = 0;
                    myGrade = 1001;
                    myLevel = 1;
                }
                SetMyRank();
                // A page that moved forward, or stayed the same, is shown from its top. A page
                // that moved back is shown from its bottom, so the rows next to the old page stay
                // in view.
                if (_currentStartRankIndex >= _previousStartRankIndex)
                {
                    ResetTopCamera();
                }
                else
                {
                    ResetBottomCamera();
                }
            }
            else
            {
                // An empty page keeps the current page start. When it follows a scroll past the
                // last page, the shown page stays and the view moves back inside the threshold;
                // otherwise every slot is hidden.
                if (_fightRankDraggableCamera.gameObject.transform.localPosition.y < -6700)
                {
                    ResetBottomCamera();
                }
                else
                {
                    for (int i = 0; i < _rankSlotList.Count; i++)
                    {
                        if (_rankSlotList[i])
                        {
                            _rankSlotList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
    }
    public void SetMyRank()
    {
        rankPlacing();

        _rankMySlotUI._label_NickName.text = string.Format("{0}", UserInfo.Instance.UserInfoData.nickname);

        int myFight = 0;
        HeroInfo myHighestHeroInfo = null;
        // The loop sums the fight value of every filled slot in the selected party, up to
        // MaxTeamMember slots.
        for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; i++)
        {
            HeroInfo hero = null;
            int partyNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber;
            int heroUid = HeroInven.Instance.HeroInvenData.party[partyNumber][i];
            if (heroUid != 0 && HeroInven.Instance.InfoLists.ContainsKey(heroUid) && HeroInven.Instance.InfoLists[heroUid] != null)
            {
                hero = HeroInven.Instance.InfoLists[heroUid];
            }
            if (hero != null)
            {
                myFight += HeroUIDataManager.Instance.GetHeroFightRatio(hero);
            }

            // The hero shown in the player's row is the one in the party's first slot, and only
            // when that slot is filled.
            if (hero != null && i == 0)
            {
                myHighestHeroInfo = hero;
            }
        }

        HeroInfo myHighestHero = getMyHighestHero();
        // The award icon needs a non-zero rank and level; after a page without the player, level
        // is 1.
        if (myRank != 0 && myLevel != 0)
        {
            _rankMySlotUI.ShowAwardIcon(myRank, myLevel, myPoint);
        }

        if (myHighestHeroInfo != null)
        {
            _rankMySlotUI._image_accountLevel.gameObject.SetActive(false);
            _rankMySlotUI._hero_pic_obj.gameObject.SetActive(true);

            _rankMySlotUI._heroGrade.text = myHighestHeroInfo.tableData.Grade.ToString();
            _rankMySlotUI._heroIcon.spriteName = myHighestHeroInfo.tableData.IconID;

            // Passing rank 0 keeps the current myRank and writes the server damage into the points
            // label.
            RefreshMyRankInfo(0, serverFight);
        }
        else
        {
            _rankMySlotUI._image_accountLevel.gameObject.SetActive(true);
            _rankMySlotUI._hero_pic_obj.gameObject.SetActive(false);
        }
    }
    void rankPlacing()
    {
        // Ranks 1 to 3 get their medal sprites. Any other value, 0 included, shows the number
        // followed by a localized suffix.
        switch (myRank)
        {
            case 1:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(true);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                break;
            case 2:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(true);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                break;
            case 3:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(true);
                _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                break;
            default:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                _rankMySlotUI._label_Rank.gameObject.SetActive(true);
                _rankMySlotUI._label_Rank.text = string.Format("{0}{1}", myRank, InGameMessageTable.GetPropertyFromLanguage(@"StaticLabel_RankAt"));
                break;
        }
    }

    HeroInfo getMyHighestHero()
    {
        HeroInfo resultHero = null;
        int biggestHeroFightNum = 0;
        int tempHeroFight = 0;
        for (int i = 0; i < HeroInven.Instance.InfoLists.Count; i++)
        {
            HeroInfo hero = HeroInven.Instance.InfoLists.ElementAt(i).Value;

            tempHeroFight = HeroUIDataManager.Instance.GetHeroFightRatio(hero);
            // The comparison is strict, so on a tie the earlier hero is kept. Heroes with a value
            // of zero or less are never picked, and an empty inventory gives null.
            if (tempHeroFight > biggestHeroFightNum)
            {
                biggestHeroFightNum = tempHeroFight;
                resultHero = hero;
            }
        }
        return resultHero;
    }
    public void RefreshMyRankInfo(int rank, int point)
    {
        // A rank of zero or less leaves myRank as it is.
        if (rank > 0)
        {
            myRank = rank;
        }
        myPoint = point;
        rankPlacing();
        string strText = string.Empty;
        _rankMySlotUI._FightRatioSign.text = InGameMessageTable.GetPropertyFromLanguage(strText);
        // The damage caption is set only while this screen's object is active; otherwise the text
        // comes from the empty key.
        if(WorldBossUI.Instance.gameObject.activeSelf)
        {
            _rankMySlotUI._FightRatioSign.text = InGameMessageTable.GetPropertyFromLanguage("TotalDamage");
        }
            _rankMySlotUI._FightRatio.text = string.Format("{0}", point);
    }
    /// <summary>
    /// 回到顶位置
    /// </summary>
    void ResetTopCamera()
    {
        SpringPosition draggablePanelSpring = _fightRankDraggableCamera.GetComponent<SpringPosition>();
        if (draggablePanelSpring != null)
        {
            // The spring is disabled so it cannot pull the camera away from the position set next.
            draggablePanelSpring.enabled = false;
        }
        // The list moves to y = 0, which is below the 110 threshold, so this reset does not
        // trigger another page request.
        _fightRankDraggableCamera.gameObject.transform.localPosition = new Vector3(_fightRankDraggableCamera.gameObject.transform.localPosition.x,
                                                                                 0,
                                                                                 _fightRankDraggableCamera.gameObject.transform.localPosition.z);

    }

    /// <summary>
    /// 回到底部位置
    /// </summary>
    void ResetBottomCamera()
    {
        SpringPosition draggablePanelSpring = _fightRankDraggableCamera.GetComponent<SpringPosition>();
        if (draggablePanelSpring != null)
        {
            draggablePanelSpring.enabled = false;
        }
        // The list moves to y = -6600, which is above the -6700 threshold, so this reset does not
        // trigger another page request.
        _fightRankDraggableCamera.gameObject.transform.localPosition = new Vector3(_fightRankDraggableCamera.gameObject.transform.localPosition.x,
                                                                                 -6600.0f,
                                                                                 _fightRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    //切换奖励
    public void OnTabChanged()
    {
        RankShowOrNot(false);
        WorldBossRewardList.Instance.ShowAllAward();
    }
    /// <summary>
    /// 点击奖励界面
    /// </summary>
    public void OnClickAward(GameObject go)
    {
        // The tab is picked by the clicked object's name; names other than "0" and "1" are
        // ignored.
        switch (go.name)
        {
            case "0":
                RankShowOrNot(false);

                WorldBossRewardList.Instance.ShowAllAward();
                break;
            case "1":
                RankShowOrNot(false);
                WorldBossRewardList.Instance.ShowKillAward();
                break;
        }
    }
    public void OnClickGetReward()
    {
        CPacket cPacket = new CPacket();
        C2S_WorldBossGetReward pPacket = new C2S_WorldBossGetReward();
        cPacket.AddBsonPacket(pPacket,PacketType.WorldBoss_GetReward);
        ClientSocket.Instance.SendPacketWaitRequest(cPacket);
    }
    void RceiveWorldBossReward(CPacket packet)
    {
        S2C_WorldBossGetReward pPacket = packet.GetBsonPacket<S2C_WorldBossGetReward>();
        switch (pPacket.result)
        {
            case 0:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamRewardSuccess"));
                break;
            case 1:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
                break;
        }
        // The button is disabled after any reply, including results other than 0 and 1.
        getRewardBtn.isEnabled = false;

    }

    /// <summary>
    /// 是否隐藏排行榜
    /// </summary>
    public void RankShowOrNot(bool state)
    {
        RankObj.SetActive(state);
        fxObj.SetActive(state);
        if (monster)
        {
            monster.SetActive(state);
        }

        // When hiding, Play is also called on the monster's Animation.
        if (!state && monster != null)
        {
            monster.GetComponent<Animation>().Play();
        }
    }
    public bool PlayAnimation(string DataCode, string animationName, Animation _animation)
    {
        // Only the part before the first underscore is kept, so "B06Dragon_2" becomes "B06Dragon"
        // and the clip name "B06Dragon_idle".
        string[] atlas = DataCode.Split('_');
        if (atlas != null)
        {
            DataCode = atlas[0];
        }
        animationName = string.Format("{0}_{1}", DataCode, animationName);
        if (_animation != null)
        {
            _animation.Stop();
            if (_animation.IsPlaying(animationName) == false)
            {
                _animation.clip = _animation.GetClip(animationName);
                if (_animation.clip == null)
                {
                    // Codes containing B06 fall back to the shared "B06_idle" clip whatever name
                    // was requested, loaded from Arts/Character/Animation/B06/B06_idle.
                    if (DataCode.Contains("B06"))
                    {
                        DataCode = "B06";
                        animationName = "B06_idle";
                    }
                    var path = string.Format("Arts/Character/Animation/{0}/{1}", DataCode, animationName);

                    var anim = ResourceManager.Instance.RetrieveObject<AnimationClip>(path);
                    if (anim != null)
                    {
                        _animation.AddClip(anim, animationName);
                        _animation.clip = _animation.GetClip(animationName);
                    }
                }
                // The method returns true only when a clip has been found or loaded and Play was
                // called.
                if (_animation.clip != null)
                {
                    _animation.Play();
                    return true;
                }
            }
        }
        return false;
    }

}
