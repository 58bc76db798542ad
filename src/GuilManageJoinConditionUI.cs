/*
 * Edits a guild's join conditions: visibility, auto-accept, a minimum account level, a town-battle
 * grade and a quest stage. Show copies the current values from SociatyInfo into private fields and
 * labels. The arrow and toggle handlers change only those fields and the sprites. The confirm
 * button sends all five fields in one packet, and the reply handler registered in Start writes
 * them back into SociatyInfo only when the server returns result 0, so edits stay local until
 * then.
 */
using UnityEngine;
using System;

public class GuilManageJoinConditionUI : GuildManageUIBase
{
    public UILabel[] StaticLabels;
    public UILabel LevelLimitLabel;
    public UILabel TownBattleLimitLabel;
    public UILabel QuestLimitLabel;
    public GameObject LeftLevelBtn;
    public GameObject RightLevelBtn;
    public GameObject LeftQuestBtn;
    public GameObject RightQuestBtn;
    public GameObject LeftTownBattleBtn;
    public GameObject RightTownBattleBtn;
    public GameObject VisibleSprite;
    public GameObject NoVisibleSprite;
    public GameObject SpriteAuto;
    public GameObject SpriteNoAuto;

    /// <summary>
    /// Working copies of the guild settings, loaded by InitData and edited by the click handlers.
    /// The reply handler stores whatever these hold when the reply arrives, not values echoed back
    /// by the server.
    /// </summary>
    private bool b_IsVisible;
    private bool b_IsAuto;
    private int m_LevelLimit;
    private int m_TownBattleLimit;
    private int m_QuestLimit;
	// Use this for initialization
    void Start()
    {
        Localization();

        Hide();
        m_State = GuildManageEnum.ManageJoinCondition;

        // Registers the response handler for the same packet type that Send_Guild_Join_Condition
        // uses.
        PacketManager.Instance.AddPacket(PacketType.Guild_Set_Join_Permission, new EventHandler(Recv_Guild_Join_Condition));
    }

    //本地化
    private void Localization()
    {
        // Key i fills StaticLabels[i], so this order must match the inspector order of the labels.
        // StaticLabels needs at least eleven entries or the loop throws.
        string[] StaticLanTexts =
        {
           "GuildJoinCondition2",
           "GuildWhetherOpen",
           "GuildOpen",
           "GuildNotOpen",
           "AccountLevel",
           "GuildPlunderLevel",
           "StaticLabel_QuestMode",
           "_staticButtonLabel_Ok",
           "GuildSetupAutoIn",
           "GuildSetupAutoIn_Open",
           "GuildSetupAutoIn_Close",
        };

        for (int i = 0;i<StaticLanTexts.Length;++i)
        {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(StaticLanTexts[i]);
        }
    }
	
    public void InitData()
    {
        // With no guild data loaded, the fields keep their previous values and the labels are not
        // refreshed.
        if(SociatyInfo.Instance.GuildInfo == null)
        {
            return;
        }

        // IsVisible is stored as an int and only 1 counts as visible here. The reply handler
        // writes back 1 or 2.
        ChangeToggleSprite(SociatyInfo.Instance.GuildInfo.Guild.IsVisible == 1);
        ChangeAutoSprite(SociatyInfo.Instance.GuildInfo.Guild.IsAutoAccept);

        m_LevelLimit = SociatyInfo.Instance.GuildInfo.Guild.GradeLimit;
        m_TownBattleLimit = SociatyInfo.Instance.GuildInfo.Guild.TownBattleGradeLimit;
        m_QuestLimit = SociatyInfo.Instance.GuildInfo.Guild.QuestLimit;

        // Only the town-battle update also toggles its arrow buttons; the level and quest arrows
        // always stay visible.
        UpdateLevelLimit(m_LevelLimit);
        UpdateQuestLimit(m_QuestLimit);
        UpdateTownBattleLimit(m_TownBattleLimit);

    }

    public void OnVisibleBtnClick()
    {
        ChangeToggleSprite(true);
    }

    public void OnNoVisibleBtnClick()
    {
        ChangeToggleSprite(false);
    }

    public void OnAutoAcceptBtnClick()
    {
        ChangeAutoSprite(true);
    }

    public void OnNoAutoAcceptBtnClick()
    {
        ChangeAutoSprite(false);
    }

    /// <summary>
    /// Keeps the flag and the two mutually exclusive sprites in step. The flag, not the sprites, is
    /// what gets sent.
    /// </summary>
    private void ChangeToggleSprite(bool isvisible)
    {
        b_IsVisible = isvisible;

        VisibleSprite.SetActive(isvisible);
        NoVisibleSprite.SetActive(!isvisible);
    }

    private void ChangeAutoSprite(bool isauto)
    {
        b_IsAuto = isauto;

        SpriteAuto.SetActive(isauto);
        SpriteNoAuto.SetActive(!isauto);
    }

    private void UpdateLevelLimit(int limit)
    {
        LevelLimitLabel.text =string.Format("Lv.{0}",limit);
    }

    private void UpdateQuestLimit(int limit)
    {
        // Shows the Name of the quest row whose ID equals limit.
        QuestLimitLabel.text = Table<QuestTableData>.GetProperty(limit).Name;
    }

    private void UpdateTownBattleLimit(int limit)
    {
        // Hides the left arrow at the first grade ID and the right arrow at the last, so the
        // town-battle value stops at the table ends. For example, with IDs 1 to 5 and limit 1,
        // only the right arrow shows.
        LeftTownBattleBtn.SetActive(Table<PvPGradeTableData>.DataList[0].ID != limit);
        RightTownBattleBtn.SetActive(Table<PvPGradeTableData>.DataList[Table<PvPGradeTableData>.Count - 1].ID != limit);

        PvPGradeTableData PvPgrade = Table<PvPGradeTableData>.GetProperty(limit);
        // If no grade row matches, the label keeps its previous text.
        if(PvPgrade != null)
        {
            TownBattleLimitLabel.text = PvPgrade.Name3;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        // The state is set again on every Show, not only in Start.
        m_State = GuildManageEnum.ManageJoinCondition;
        base.Show();

        TopInfoUI.Instance._label_TopInfoTitle.text = InGameMessageTable.GetPropertyFromLanguage("GuildJoinCondition");

        InitData();
    }

    /// <summary>
    /// Steps the level down, wrapping from below 0 to MaxHeroLevel. For example, with MaxHeroLevel
    /// 60, pressing at 0 gives 60.
    /// </summary>
    public void OnLeftLevelLimitBtnClick()
    {
        m_LevelLimit--;
        if(m_LevelLimit < 0)
        {
            m_LevelLimit = Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note;

        }

        UpdateLevelLimit(m_LevelLimit);
    }
    
    public void OnRightLevelLimitBtnClick()
    {
        m_LevelLimit++;
        // Wraps past MaxHeroLevel back to 0, so the level cycles through 0 to MaxHeroLevel.
        if (m_LevelLimit > Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note)
        {
            m_LevelLimit = 0;
            
        }

        UpdateLevelLimit(m_LevelLimit);
    }

    public void OnLeftTownBattleLimitBtnClick()
    {
        // There is no wrap here; the bound comes from UpdateTownBattleLimit hiding the arrow at
        // either end of the grade table.
        m_TownBattleLimit--;

        UpdateTownBattleLimit(m_TownBattleLimit);
    }

    public void OnRightTownBattleLimitBtnClick()
    {
        m_TownBattleLimit++;

        UpdateTownBattleLimit(m_TownBattleLimit);
    }

    public void OnLeftQuestLimitBtnClick()
    {
        m_QuestLimit--;
        // Wraps from below the first quest ID to 10080, and the right button wraps above 10080
        // back to the first ID. Each step moves by one, so every value in that range is passed to
        // UpdateQuestLimit.
        if(m_QuestLimit < Table<QuestTableData>.DataList[0].ID)
        {
            m_QuestLimit = 10080;
        }

        UpdateQuestLimit(m_QuestLimit);
    }

    public void OnRightQuestLimitBtnClick()
    {
        m_QuestLimit++;
        if (m_QuestLimit > 10080)
        {
            m_QuestLimit = Table<QuestTableData>.DataList[0].ID;
        }

        UpdateQuestLimit(m_QuestLimit);
    }

    public void OnConfirmBtnClick()
    {
        Send_Guild_Join_Condition();
        NativeDebug.LogError("发送确认按钮");
    }

    #region 公会加入条件
    /// <summary>
    /// 请求公会加入条件
    /// </summary>
    private void Send_Guild_Join_Condition()
    {
        // All five working values go out together, so changing one setting resends the others as
        // they stand.
        CPacket packet = new CPacket();
        C2S_Guild_Join_Condition info = new C2S_Guild_Join_Condition();
        info.isVisible = b_IsVisible;
        info.limitLevel = m_LevelLimit;
        info.limitQuestLevel = m_QuestLimit;
        info.limitTownBattleLevel = m_TownBattleLimit;
        info.isAuto = b_IsAuto;

        packet.AddBsonPacket(info, PacketType.Guild_Set_Join_Permission);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// 接收公会加入条件
    /// </summary>
    /// <param name="packet"></param>
    private void Recv_Guild_Join_Condition(CPacket packet)
    {
        S2C_Guild_Join_Condition info = packet.GetBsonPacket<S2C_Guild_Join_Condition>();

        if(info == null)
        {
            NativeDebug.LogError("join condition is null");
            return;
        }

        // Result 0 commits the working fields to SociatyInfo and shows a success box. Result 1
        // only logs, leaving SociatyInfo unchanged while the panel keeps the edited values. Any
        // other result does nothing.
        switch(info.result)
        {
            case 0:
                // true is stored as 1 and false as 2, the encoding that InitData reads back with
                // == 1.
                SociatyInfo.Instance.GuildInfo.Guild.IsVisible = b_IsVisible == true ? 1 : 2;
                SociatyInfo.Instance.GuildInfo.Guild.GradeLimit = m_LevelLimit;
                SociatyInfo.Instance.GuildInfo.Guild.QuestLimit = m_QuestLimit;
                SociatyInfo.Instance.GuildInfo.Guild.TownBattleGradeLimit = m_TownBattleLimit;
                SociatyInfo.Instance.GuildInfo.Guild.IsAutoAccept = b_IsAuto;
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MakeSuccess"));
                break;
            case 1:
                NativeDebug.LogError("you don't have right;");
                break;
        }
    }
    #endregion
}
