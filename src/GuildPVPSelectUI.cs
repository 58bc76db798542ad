/*
 * Lets the player pick one of five enemy boss slots on a guild PvP map, asks the server for that
 * boss's defence details, and shows them before the fight button hands off to hero selection. Show
 * requests both the slot-state map and the defence info for slot 1. The slot-state reply fills in
 * missing slots and redraws the five map markers. Each defence reply updates the labels and the
 * occupation state that gates OnFightBtnClick. Boss types are offsets from the type of the first
 * TranScriptTableData row, so slot n maps to that type plus n minus 1.
 */
using UnityEngine;

public class GuildPVPSelectUI : MonoBehaviour
{
    static private GuildPVPSelectUI m_Instance;

    static public GuildPVPSelectUI Instance
    {
        get
        {
            return m_Instance;
        }
    }
    public enum QueseState : int
    {
        kNoOccupy=0,
        kOccupying=1,
        kOccupied=2,
    }

    public UILabel LabelBossStar;
    public UILabel LabelDefendHeroNum;
    public UILabel LabelDefendHeroPlus;
    public UILabel LabelCurState;
    public UILabel LabelCurBossHp;
    public UILabel LabelAttackPlus;
    public UILabel LabelDefendPlus;
    public UILabel LabelHpPlus;
    public UILabel StaticFightBtnLabel;


    public S2C_Guild_PVP_EnemyDefendInfo SelectDefendInfo;

    public UISprite[] SpritesStates;
    public UISprite[] SpritesWin;
    public UISprite[] SpritesAttack;
    public UISprite SpriteBossHP;

    private S2C_Guild_PVP_TargetInfo Guild_PVP_TargetInfo;
    /// <summary>
    /// Slot picked by the last button press, 1 to 5. It is set before the request goes out and may
    /// be rolled back to m_ShownSelectType.
    /// </summary>
    private int m_SelectType = 0;
    /// <summary>
    /// Slot whose defence info is on screen. It changes only when a defence reply arrives, and it
    /// is the value a refused slot click returns to.
    /// </summary>
    private int m_ShownSelectType = 1;
    /// <summary>
    /// Gates the fight button. SetState sets it from the reply result, and results that SetState
    /// does not map leave it unchanged.
    /// </summary>
    private QueseState m_State=QueseState.kNoOccupy;

    public int CurSelectBossType
    {
        get
        {
            // For example, if the first row's type is 10 and slot 3 is selected, the boss type is
            // 10 - 1 + 3 = 12.
            return Table<TranScriptTableData>.DataList[0].Type - 1 + m_SelectType;
        }
    }



    void Start()
    {
        // Only the first instance becomes the singleton; later instances still run but cannot be
        // reached through Instance.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        Hide();
        StaticFightBtnLabel.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin8");
        // Handlers are registered once here rather than in Show, so every Show reuses the same two
        // reply handlers.
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_EnemyDefendInfo, new EventHandler(Recv_S2C_Guild_PVP_EnemyDefendInfo));
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_TargetInfo, new EventHandler(Recv_C2S_Guild_PVP_TargetInfo));
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildPVPSelect);
        m_SelectType = 1;
        // Slot 1 is the default. The defence request checks the slot against whatever target info
        // an earlier reply stored, and both requests go out together.
        Send_C2S_Guild_PVP_DefendInfo(true);
        Send_C2S_Guild_PVP_TargetInfo();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnMonsterType1BtnClick()
    {
        m_SelectType = 1;
        Send_C2S_Guild_PVP_DefendInfo();
    }

    public void OnMonsterType2BtnClick()
    {
        m_SelectType = 2;
        Send_C2S_Guild_PVP_DefendInfo();
    }

    public void OnMonsterType3BtnClick()
    {
        m_SelectType = 3;
        Send_C2S_Guild_PVP_DefendInfo();
    }

    public void OnMonsterType4BtnClick()
    {
        m_SelectType = 4;
        Send_C2S_Guild_PVP_DefendInfo();
    }

    public void OnMonsterType5BtnClick()
    {
        m_SelectType = 5;
        Send_C2S_Guild_PVP_DefendInfo();
    }

    public void Send_C2S_Guild_PVP_TargetInfo()
    {
        C2S_Guild_PVP_TargetInfo cs = new C2S_Guild_PVP_TargetInfo();
        CPacket send = new CPacket();
        // The target guild ID is read from the shared PvP slot info, so that info must be filled
        // before Show is called.
        cs.TargetGuildID = GuildPVPInfo.Instance.PVPSlotInfos.TargetSlotInfo.GuildID;
        send.AddBsonPacket(cs, PacketType.Guild_PVP_TargetInfo);
        ClientSocket.Instance.SendPacket(send);
    }

    private void Recv_C2S_Guild_PVP_TargetInfo(CPacket packet)
    {
        Guild_PVP_TargetInfo = packet.GetBsonPacket<S2C_Guild_PVP_TargetInfo>();
        // Result 0 means success. Any other code is shown raw in a message box, and the failed
        // reply still replaces the stored target info.
        if (Guild_PVP_TargetInfo.result == 0)
        {
            InitBossData();
            RefreshUI();
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox("Target Info Error Code:" + Guild_PVP_TargetInfo.result);

            NativeDebug.LogError("target info error :　" + Guild_PVP_TargetInfo.result);
        }
    }

    void InitBossData()
    {
        // A map that already holds five entries is used as is. Otherwise the missing slots are
        // added, so all five slot keys exist afterwards.
        if (Guild_PVP_TargetInfo.Infos != null && Guild_PVP_TargetInfo.Infos.Count == 5)
        {
            return;
        }

        if (Guild_PVP_TargetInfo.Infos == null)
        {
            Guild_PVP_TargetInfo.Infos = new System.Collections.Generic.Dictionary<int, int>();
        }

        int firstBossType = Table<TranScriptTableData>.DataList[0].Type;
        int stateTime = 0;
        for (int i = 0; i < 5; i++)
        {
            // Values sent by the server are kept. A missing first slot defaults to state 1 and any
            // other missing slot to state 0. For example, with first type 10 and a server map of
            // only {11: 2}, the map becomes {10: 1, 11: 2, 12: 0, 13: 0, 14: 0}.
            if (!Guild_PVP_TargetInfo.Infos.TryGetValue(firstBossType + i, out stateTime))
            {
                if (i == 0)
                {
                    Guild_PVP_TargetInfo.Infos.Add(firstBossType + i, 1);
                }
                else
                {
                    Guild_PVP_TargetInfo.Infos.Add(firstBossType + i, 0);
                }
            }
        }
    }

    public void RefreshUI()
    {
        int firstBossType = Table<TranScriptTableData>.DataList[0].Type;
        int stateTime=0;
        // The loop runs over Count rather than a fixed five. An absent key yields state 0, because
        // TryGetValue resets its out value. Count must not exceed the sprite array lengths, since
        // i indexes them directly.
        for (int i = 0; i < Guild_PVP_TargetInfo.Infos.Count; i++)
        {
            Guild_PVP_TargetInfo.Infos.TryGetValue(firstBossType + i, out stateTime);
            SetMapState(i, stateTime);
        }
    }

    void SetMapState(int key, int state)
    {
        // key is the 0-based slot index. State 0 shows the win and attack markers, 1 shows only
        // the attack marker, and 2 shows only the state marker. Any other value leaves the slot's
        // sprites as they were.
        switch (state)
        {
            case 0:
                SpritesWin[key].gameObject.SetActive(true);
                SpritesAttack[key].gameObject.SetActive(true);
                SpritesStates[key].gameObject.SetActive(false);
                break;
            case 1:
                SpritesWin[key].gameObject.SetActive(false);
                SpritesAttack[key].gameObject.SetActive(true);
                SpritesStates[key].gameObject.SetActive(false);
                break;
            case 2:
                SpritesWin[key].gameObject.SetActive(false);
                SpritesAttack[key].gameObject.SetActive(false);
                SpritesStates[key].gameObject.SetActive(true);
                break;
        }
    }

    public void Send_C2S_Guild_PVP_DefendInfo(bool isshowtrigger = false)
    {
        // Guild membership is checked first. A player no longer in a guild gets a message and no
        // request is sent.
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        // Until a target-info reply has been stored, the slot check is skipped and the request
        // always goes out.
        if (Guild_PVP_TargetInfo != null)
        {
            int firstBossType = Table<TranScriptTableData>.DataList[0].Type;

            int curbossType = firstBossType + m_SelectType-1;

            int stateTime = 0;

            if (Guild_PVP_TargetInfo.Infos.TryGetValue(curbossType, out stateTime))
            {
                // A slot in state 0 cannot be inspected, so the selection reverts to the displayed
                // slot and nothing is sent. For example, if slot 1 is showing and slot 4 is in
                // state 0, clicking slot 4 sets m_SelectType back to 1.
                if (stateTime == 0)
                {
                    m_SelectType = m_ShownSelectType;
                    return;
                }
            }
        }

        CPacket send = new CPacket();
        C2S_Guild_PVP_EnemyDefendInfo cs = new C2S_Guild_PVP_EnemyDefendInfo();
        cs.BossType = this.CurSelectBossType;
        send.AddBsonPacket(cs, PacketType.Guild_PVP_EnemyDefendInfo);
        // This request uses the waiting send, unlike the target-info request, which uses the plain
        // send.
        ClientSocket.Instance.SendPacketWaitRequest(send);
    }

    void Recv_S2C_Guild_PVP_EnemyDefendInfo(CPacket packet)
    {
        SelectDefendInfo = packet.GetBsonPacket<S2C_Guild_PVP_EnemyDefendInfo>();
        // The reply is taken to belong to the current selection, so the shown slot catches up to
        // m_SelectType here.
        m_ShownSelectType = m_SelectType;
        // For the first boss slot, the quest ID in the reply is overwritten with the first table
        // row's ID before anything is displayed.
        if (CurSelectBossType == Table<TranScriptTableData>.DataList[0].Type)
        {
            SelectDefendInfo.QuestID = Table<TranScriptTableData>.DataList[0].ID;
        }

        // Result 1 only shows an error, so the labels and m_State keep their previous values.
        if (SelectDefendInfo.result == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error7"));
        }
        else
        {
            RefreshInfo();
        }
        NativeDebug.LogError("DefendInfo result :  " + SelectDefendInfo.result);
    }

    public void OnFightBtnClick()
    {
        // The occupied state, the occupying state and result 3 each block the fight. Otherwise
        // hero selection opens and this panel hides.
        if (m_State == QueseState.kOccupied)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin7"));
            return;
        }
        if (m_State == QueseState.kOccupying)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_Attaking"));
            return;
        }
        if (SelectDefendInfo.result == 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_BeenAttacked"));
            return;
        }
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kGuildQuestPVP);
        Instance.Hide();
    }

    public void RefreshInfo()
    {
        // The star label is set first. If the table has no row for the quest ID, the method then
        // returns, and the bonus labels, HP bar and m_State stay as they were.
        if (SelectDefendInfo.QuestID == 0)
        {
            LabelBossStar.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattle_NoBoss");
        }
        else if (Table<TranScriptTableData>.GetProperty(SelectDefendInfo.QuestID) != null)
        {
            LabelBossStar.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin1"), Table<TranScriptTableData>.GetProperty(SelectDefendInfo.QuestID).Level);
        }
        TranScriptTableData tempData = Table<TranScriptTableData>.GetProperty(SelectDefendInfo.QuestID);
        if (tempData == null)
        {
            NativeDebug.LogError("transcripte data is null");
            return;
        }
        // Each bonus label shows the percentage returned by GuildQuestBattleInfo, rounded up by
        // CeilToInt; for example, 12.1 is shown as 13%.
        LabelAttackPlus.text = string.Format("{0}     {1}%", InGameMessageTable.GetPropertyFromLanguage("GuildTranscript_BattleTips2"),
            Mathf.CeilToInt(GuildQuestBattleInfo.Instance.GetBossAtkPlus(tempData.Atk, SelectDefendInfo.AttackPlus)));

        LabelDefendPlus.text =  string.Format("{0}     {1}%", InGameMessageTable.GetPropertyFromLanguage("GuildTranscript_BattleTips3"),
            Mathf.CeilToInt(GuildQuestBattleInfo.Instance.GetBossDefPlus(tempData.Def, SelectDefendInfo.DefendPlus)));

        LabelHpPlus.text = string.Format("{0}     {1}%", InGameMessageTable.GetPropertyFromLanguage("GuildTranscript_BattleTips4"),
            Mathf.CeilToInt(GuildQuestBattleInfo.Instance.GetBossHPPlus(tempData.HP, SelectDefendInfo.HpPlus)));

        // The bar fill is current HP over total HP; for example, 300 of 1200 gives 0.25. The float
        // cast stops integer division from truncating the fraction to 0.
        SpriteBossHP.fillAmount = SelectDefendInfo.CurHP / (float)SelectDefendInfo.AllHP;

        LabelCurBossHp.text = string.Format("{0}/{1}", SelectDefendInfo.CurHP, SelectDefendInfo.AllHP);

        SetState(SelectDefendInfo.result);
    }

    void SetState(int state)
    {
        // Result 3 only changes the label, so m_State keeps whatever an earlier reply set. Result
        // 1 and unlisted codes change nothing.
        switch (state)
        {
            case 0:
                LabelCurState.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin6");
                m_State = QueseState.kNoOccupy;
                break;
            case 2:
                LabelCurState.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_Attaking");
                m_State = QueseState.kOccupying;
                break;
            case 3:
                LabelCurState.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_BeenAttacked");
                break;
            case 4:
                m_State = QueseState.kOccupied;
                LabelCurState.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin7");
                break;
        }
    }
}
