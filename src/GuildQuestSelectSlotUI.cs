/*
 * Draws one boss panel on the guild quest select screen and handles its buttons.
 * updateCurChallengeIntegral reads the boss state for m_QuestIdx from GuildQuestBattleInfo and the
 * table row for m_QuestID. From these it fills the defend-hero count, experience bar, level and
 * lock state. CheckChallengeLocked decides the lock from the guild level and whether the previous
 * boss has reached this row's unlock ID. Clicking the panel opens the ready screen, the feed
 * button opens the shared feed UI, and the defend button sends a defend-hero packet with an end
 * time read from the global table.
 */
using UnityEngine;

public class GuildQuestSelectSlotUI : MonoBehaviour
{
    #region UI Member
    public UILabel[] StaticLabels;
    public UILabel LabelLevel;
    public UILabel LabelName;
    public UILabel LabelDefendHeroNum;
    public UILabel LabelHeroExp;
    public UILabel LabelDefendAttackPlus;
    public UILabel LabelDefendDefendPlus;
    public UILabel LabelDefendHpPlus;

    public GameObject _Object_Lock;
    public UISprite _hero_icon;
    public GameObject _click_collider;

    public UISprite SpriteExp;
    public UISprite SpriteDefendHero;
    public UIButton BtnFeed;
    public UIButton BtnDefend;
    #endregion

    /// <summary>
    /// m_QuestIdx picks boss state and defend counts by position; m_QuestID is the TranScriptTable
    /// key, and CheckChallengeLocked may replace it.
    /// </summary>
    private int m_QuestIdx;
    private int m_QuestID;
    /// <summary>
    /// Stored as a float so the fill ratio below divides without integer truncation.
    /// </summary>
    private float m_MaxDefendHero;
    private GuildBossInfo m_BossInfo;
    private TranScriptTableData m_Data;

    public TranScriptTableData Data
    {
        get { return m_Data; }
    }

    private void Awake()
    {
        m_MaxDefendHero = Table<GlobalTableData>.GetProperty("GuildBattle_MaxDef").Note;
    }

    private void Start()
    {
        Localization();
    }

    private void Localization()
    {
        
        string[] msg = new string[]
        {
            "AddBossExp",
            "GuildBattleTips_DefenseTips2",
            "GuildTranscriptFeed",
            "GuildBattleTips_DefenseTips1",
            "GuildTranscript_BattleTips1",
            "GuildTranscript_BattleTips2",
            "GuildTranscript_BattleTips3",
            "GuildTranscript_BattleTips4"
        };

        for (int i = 0; i < msg.Length; ++i)
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(msg[i]);

        // The attack, defence and HP bonus labels start at 0% until SetDefendHeroPlus fills them.
        ClearDefendHeroPlus();
    }

    public int QuestIdx
    {
        get { return m_QuestIdx; }
        set { m_QuestIdx = value; }
    }

    public int QuestID
    {
        get { return m_QuestID; }
        set { m_QuestID = value; }
    }

    public void UpdateDataInfo(int questid)
    {
        m_QuestID = questid;
        // Also passes the ID to the shared feed UI when it exists, keeping that UI on the same
        // quest.
        if (GuildQuestSelectUI.Instance.FeedBossUI != null)
        {
            GuildQuestSelectUI.Instance.FeedBossUI.SetQuestID(m_QuestID);
        }
    }

    public void UpdateInfo(string name, string icon, int index, UIDraggableCamera camera)
    {
        LabelName.text = name.ToString();
        _hero_icon.spriteName = icon;
        gameObject.name = "QuestPanel" + index.ToString();
        _click_collider.GetComponent<UIDragCamera>().draggableCamera = camera;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        updateCurChallengeIntegral();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Besides returning the lock state, this writes the level label and resyncs QuestID with the
    /// boss currently held for this type, so each call has side effects.
    /// </summary>
    private bool CheckChallengeLocked()
    {
        TranScriptTableData currData = Table<TranScriptTableData>.GetProperty(QuestID);

        // The last decimal digit of Type is used as a 1-based boss position: a Type of 12 gives 2,
        // which reads BossInfos[1].
        int currType = (currData.Type % 10);

        int curBossPassID = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.Guild_Quest_Info.BossInfos[currType - 1].BossID).ID;
        LabelLevel.text = string.Format("Lv.{0}", currData.Level);

        // currData still holds the row for the old QuestID, so the checks below use it even after
        // QuestID changes.
        if (QuestID != curBossPassID)
        {
            QuestID = curBossPassID;
        }
        // A guild level below the row's limit locks the panel regardless of the previous boss.
        if (currData.GuildLevelLimit > SociatyInfo.Instance.GuildInfo.Guild.Level)
        {
            return true;
        }

        // The first boss type has no predecessor, so it is open once the level check passes.
        if (currType == 1)
        {
            return false;
        }
        else
        {
            int beforeBossID = GuildQuestBattleInfo.Instance.Guild_Quest_Info.BossInfos[currType - 2].BossID;

            // Otherwise the panel opens when the previous boss's current row ID equals this row's
            // unlock ID, or when the unlock ID is 0.
            if (currData.UnlockTranScriptID == TranScriptTable.GetPropertyFromBossID(beforeBossID).ID
                || currData.UnlockTranScriptID == 0)
                return false;
            else
                return true;
        }
    }

    public void OnClickCharacter()
    {
        // Unlocked: store the chosen boss index, open the ready screen and hide the select screen.
        // Locked: show the row's tooltip.
        if (CheckChallengeLocked() == false)
        {
            GuildQuestBattleInfo.Instance.CurQuestIdx = m_QuestIdx;
            HeroUIManager.Instance.Show(HeroUIConst.ContentType.kGuildQuestReady);
            GuildQuestSelectUI.Instance.Hide();
        }
        else
        {
            // Reads QuestID after CheckChallengeLocked may have updated it.
            MessageBoxUI.Instance.PushMessageBox(Table<TranScriptTableData>.GetProperty(QuestID).ToolTip);
        }
    }


    public void updateCurChallengeIntegral()
    {
        m_BossInfo = GuildQuestBattleInfo.Instance.GetBossInfoByIdx(m_QuestIdx);
        m_Data = Table<TranScriptTableData>.GetProperty(m_QuestID);

        // Defend-hero numbers are shown only during PVP readiness; otherwise the count reads 0 out
        // of the maximum.
        if (GuildQuestSelectUI.Instance.IsShowPVPReady)
        {
            
            if (GuildPVPInfo.Instance.Guild_PVP_DefendHeroInfo != null)
            {
                LabelDefendHeroNum.text
                    = string.Format("{0}/{1}", GuildPVPInfo.Instance.Guild_PVP_DefendHeroInfo.DefendHeroCounts[m_QuestIdx], m_MaxDefendHero);


                // Example: 3 defenders with a maximum of 10 fill 0.3 of the bar.
                SpriteDefendHero.fillAmount = GuildPVPInfo.Instance.Guild_PVP_DefendHeroInfo.DefendHeroCounts[m_QuestIdx] / m_MaxDefendHero;
            }

            SetDefendHeroPlus();
        }
        else
        {
            LabelDefendHeroNum.text = string.Format("{0}/{1}", 0, m_MaxDefendHero);
            SpriteDefendHero.fillAmount = 0;
        }

        int exp = m_BossInfo.Exp;


        // Level 30 is treated as the cap: feeding is disabled and the label reads MAX, while the
        // bar below still divides by LevelUpEXP.
        if (m_Data.Level == 30)
        {
            BtnFeed.SetState(UIButtonColor.State.Disabled, true);
            BtnFeed.collider.enabled = false;
            LabelHeroExp.text = string.Format("MAX");
        }
        else
        {
            LabelHeroExp.text = string.Format("{0}/{1}", exp, m_Data.LevelUpEXP);
            
        }
        // The float cast makes 150 of 300 give 0.5 rather than 0.
        SpriteExp.fillAmount = exp / (float)m_Data.LevelUpEXP;
        


        if (CheckChallengeLocked() == false)
        {
            _Object_Lock.gameObject.SetActive(false);

            
            // Feed is re-enabled only below level 30, so the cap's disabled state above is kept.
            if (m_Data.Level != 30)
            {
                BtnFeed.collider.enabled = true;
                BtnFeed.SetState(UIButtonColor.State.Normal, true);
            }
                

            BtnDefend.collider.enabled = true;
            BtnDefend.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            _Object_Lock.gameObject.SetActive(true);

            BtnFeed.SetState(UIButtonColor.State.Disabled, true);
            BtnFeed.collider.enabled = false;

            BtnDefend.SetState(UIButtonColor.State.Disabled, true);
            BtnDefend.collider.enabled = false;
        }

        // Rewritten from m_Data after CheckChallengeLocked has set it from its own row.
        LabelLevel.text = string.Format("Lv.{0}", m_Data.Level);
    }

    private void AddDefendHero()
    {
        Send_Guild_PVP_Set_DefendHero();
    }

    public void OnClickDefendHeroBtn()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        if (GuildQuestSelectUI.Instance.IsShowPVPReady)
        {
            // The confirmation names AddDefendHero as a string, so it must match the private
            // method.
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Defense"), gameObject, "AddDefendHero");
        }
        else
        {
            // Outside readiness, the message shows the ready time divided by 60; for example, 1800
            // gives 30.
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error5"), Table<GlobalTableData>.GetProperty("GuildBattle_ReadyTime").Note / 60));
        }
        
    }

    private void Send_Guild_PVP_Set_DefendHero()
    {

        // Nothing is sent when no hero is placed.
        if (HeroInven.Instance.GetPlaceMentHeroCount <= 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_DefenseError2"));
            return;
        }

        // The table string is split on '|' and its second part is parsed as the end time; fewer
        // than two parts or an unparseable date makes this throw.
        string[] battleTimeParts = Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").StringNote.Split('|');
        System.DateTime end_time = System.DateTime.Parse(battleTimeParts[1]);
        
        C2S_Guild_PVP_Set_DefendHero packetData = new C2S_Guild_PVP_Set_DefendHero();
        CPacket packet = new CPacket();

        // Sent as a Windows file time, which counts 100-nanosecond ticks in UTC.
        packetData.end_time = end_time.ToFileTime();
        packetData.BossType = Table<TranScriptTableData>.GetProperty(QuestID).Type;
        packet.AddBsonPacket(packetData, PacketType.Guild_PVP_Set_DefendHero);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void OnClickFeedBoss()
    {
        NativeDebug.LogError("feed boss");
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        // The current quest index is set before the feed UI opens so that the UI works on this
        // boss.
        GuildQuestBattleInfo.Instance.CurQuestIdx = m_QuestIdx;
        GuildQuestSelectUI.Instance.FeedBossUI.SetQuestID(m_QuestID);
        GuildQuestSelectUI.Instance.FeedBossUI.Show();
        
    }

    /// <summary>
    /// Each label shows a bonus percentage from GuildQuestBattleInfo rounded up, so 12.1 shows 13%.
    /// m_Data and m_BossInfo must already be set by updateCurChallengeIntegral.
    /// </summary>
    public void SetDefendHeroPlus()
    {
        LabelDefendAttackPlus.text = string.Format("{0}%", Mathf.CeilToInt(GuildQuestBattleInfo.Instance.GetBossAtkPlus(m_Data.Atk, m_BossInfo.AttackPlus)));
        LabelDefendDefendPlus.text = string.Format("{0}%", Mathf.CeilToInt(GuildQuestBattleInfo.Instance.GetBossDefPlus(m_Data.Def, m_BossInfo.DefendPlus)));
        LabelDefendHpPlus.text = string.Format("{0}%", Mathf.CeilToInt(GuildQuestBattleInfo.Instance.GetBossHPPlus(m_Data.HP, m_BossInfo.HpPlus)));
    }

    private void ClearDefendHeroPlus()
    {
        LabelDefendAttackPlus.text = "0%";
        LabelDefendDefendPlus.text = "0%";
        LabelDefendHpPlus.text = "0%";
    }
}
