/*
 * Keeps the client's guild trial state in a singleton that registers two packet handlers in Start.
 * It stores the trial list and the last start reply, and tracks CurTrialID, the trial currently
 * shown or entered. Send_C2S_Guild_Trial_Info asks for the list, and its reply fills
 * Guild_Trial_Info, which the lookup members then read. A start reply either launches the
 * adventure and records its id, or shows a message for the failure code. PrevAdvPlayShow and
 * NextAdvPlayShow step CurTrialID through QuestTableData rows and reopen the trial view.
 */
using UnityEngine;

public class GuildTrialInfo : MonoBehaviour {
    public static GuildTrialInfo Instance
    {
        get { return m_Instance; }
    }
    /// <summary>
    /// Only the first instance becomes Instance, yet every instance that starts still registers its
    /// own handlers.
    /// </summary>
    void Start() {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        PacketManager.Instance.AddPacket(PacketType.Guild_Trial_Info, S2C_Guild_Trial_Info);
        PacketManager.Instance.AddPacket(PacketType.Guild_Trial_Start, Recv_S2C_Guild_Trial_Start);
    }

    public S2C_Guild_Trial_Info Guild_Trial_Info;
    public S2C_Guild_Trial_Start Guild_Trial_Start;
    static GuildTrialInfo m_Instance;

    /// <summary>
    /// Stays -1 until a trial start succeeds and Recv_S2C_Guild_Trial_Start copies advIdx into it;
    /// the Prev/Next methods then move it by one.
    /// </summary>
    public int CurTrialID = -1;

    /// <summary>
    /// Takes the TrailID of the last entry, so the result depends on the server's order; returns 0
    /// for an empty list. Guild_Trial_Info must already have been received.
    /// </summary>
    public int LastTrialIdx
    {
        get
        {
            if (Guild_Trial_Info.TrialInfos.Length == 0)
                return 0;
            return Guild_Trial_Info.TrialInfos[Guild_Trial_Info.TrialInfos.Length - 1].TrailID;
        }
    }

    /// <summary>
    /// Linear search by TrailID that returns the first match's Times, or 0 when the id is absent,
    /// so a missing trial looks the same as one with zero times.
    /// </summary>
    public int GetTimesById(int id )
    {
        for (int i = 0 ; i < Guild_Trial_Info.TrialInfos.Length ; i++)
        {
            if(id == Guild_Trial_Info.TrialInfos[i].TrailID)
            {
                return Guild_Trial_Info.TrialInfos[i].Times;
            }
        }
        return 0;
    }
    /// <summary>
    /// Same search as GetTimesById, but returns the entry itself, or null when no entry has that
    /// id.
    /// </summary>
    public GuildTrialInfos GetInfoByID(int id)
    {
        for (int i = 0; i < Guild_Trial_Info.TrialInfos.Length; i++)
        {
            if (id == Guild_Trial_Info.TrialInfos[i].TrailID)
            {
                return Guild_Trial_Info.TrialInfos[i];
            }
        }
        return null;
    }

    public void Send_C2S_Guild_Trial_Info()
    {
        CPacket packet = new CPacket();
        C2S_Guild_Trial_Info protocol = new C2S_Guild_Trial_Info();
        packet.AddBsonPacket(protocol, PacketType.Guild_Trial_Info);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    /// <summary>
    /// Stores the list first, then opens GuildTrialUI only when AdvQuestUI is not active in the
    /// hierarchy; otherwise it only logs.
    /// </summary>
    void S2C_Guild_Trial_Info(CPacket packet)
    {
        Guild_Trial_Info = packet.GetBsonPacket<S2C_Guild_Trial_Info>();
        if (AdvQuestUI.Instance != null && AdvQuestUI.Instance.gameObject.activeInHierarchy)
        {
            NativeDebug.LogError("battle ");
        }
        else
        {
            GuildTrialUI.Instance.Show();
        }
    }

    /// <summary>
    /// Hides ConnectUI whatever the result. Code 0 starts the adventure and updates CurTrialID only
    /// when QuestManager and HeroUIStateAdv both exist. Codes 2, 3 and 5 show localized messages,
    /// and any other code is shown raw.
    /// </summary>
    void Recv_S2C_Guild_Trial_Start(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        Guild_Trial_Start = packet.GetBsonPacket<S2C_Guild_Trial_Start>();
        switch ( Guild_Trial_Start.advStartResult )
        {
            case 0: // Guild_Trial_Info.advStartResult.success
                if(QuestManager.Instance != null && HeroUIStateAdv.Instance != null)
                {
                    CurTrialID = Guild_Trial_Start.advIdx;
                    QuestManager.Instance.StartAdventure(Guild_Trial_Start.advIdx, true);
                    QuestLobbyUI.Instance.Hide();
                    HeroUIStateGuildTrial.Instance.HideAfterPacket();
                }
                break;

            case 2: // Guild_Trial_Info.advStartResult.not_find_adv
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainNoTime"));
                break;

            case 3: // Guild_Trial_Info.advStartResult.not_enough_item
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ItemNotEnough"));
                break;

            case 5: // Guild_Trial_Info.advStartResult.not_open
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("QuestNotOpen"));
                break;
            default:

                MessageBoxUI.Instance.PushMessageBox("error code :" + Guild_Trial_Start.advStartResult);
                break;
        }
    }
    /// <summary>
    /// Steps back one id and undoes the step when QuestTableData has no row for it. For example,
    /// from 5 with no row 4 it stays at 5. The view is reopened either way.
    /// </summary>
    public void PrevAdvPlayShow()
    {
        CurTrialID = CurTrialID - 1;
        if(Table<QuestTableData>.GetProperty(CurTrialID) == null)
        {
            CurTrialID = CurTrialID + 1;
        }

        HeroUIStateGuildTrial.Instance.SetTrialID(CurTrialID);
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kGuildTrail);
    }
    /// <summary>
    /// Steps forward one id. With no row, the step is undone and the current trial reopened. If the
    /// row's GuildLevelLimit exceeds the guild Level from SociatyInfo.GuildInfo, the step is also
    /// undone and the lock message shows that limit.
    /// </summary>
    public void NextAdvPlayShow()
    {
        CurTrialID = CurTrialID + 1;
        QuestTableData data = Table<QuestTableData>.GetProperty(CurTrialID);
        if (data == null)
        {
            CurTrialID = CurTrialID - 1;
        }
        else if (data.GuildLevelLimit > SociatyInfo.Instance.GuildInfo.Guild.Level)
        {
            CurTrialID = CurTrialID - 1;
            HeroUIStateGuildTrial.Instance.SetTrialID(CurTrialID);
            HeroUIManager.Instance.Show(HeroUIConst.ContentType.kGuildTrail);
            MessageBoxUI.Instance.PushMessageBox(string.Format( InGameMessageTable.GetPropertyFromLanguage("GuildTrainLock"),data.GuildLevelLimit));
            return;
        }

        HeroUIStateGuildTrial.Instance.SetTrialID(CurTrialID);
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kGuildTrail);
    }
}
public class GuildTrialInfos
{
    public int TrailID;
    public int Times;
}

public class C2S_Guild_Trial_Info
{
    public C2S_Guild_Trial_Info() { }
}
public class S2C_Guild_Trial_Info
{
    public GuildTrialInfos[] TrialInfos;
    public S2C_Guild_Trial_Info() { }
}

public class C2S_Guild_Trial_Start
{
    public int advIdx = 0;    // AdvTable.id
    public int[] portion_uids;       // 0. 상성보호, 1. 최적화, 2 강화
    public bool is_auto_skill;         // 자동스킬
    public C2S_Guild_Trial_Start() { }
}
public class S2C_Guild_Trial_Start
{
    public int advStartResult;
    public int advIdx;
    public S2C_Guild_Trial_Start() { }
}

public class C2S_Guild_Trial_Clear
{
    public bool is_clear;
    public int getExp;
    public int getGold;
    public int killMonster;
    public int killBoss;
    public int teamNumber;
    public int baseExp;
    public int baseGold;
    public int tutorial_step; //<<0143:트레이닝하우스에서 첫번째 미궁에 입장한 경우(진행중인 것이 있어도 강제종료하고 시작). 0144:트레이닝하우스에서 두번째 미궁에 입장한 경우(진행중인 것이 있어도 강제종료하고 시작). 0145:미궁 튜토리얼 진행완료로 간주
    public int nDeadHeroCount;
    public int totalSecond;
}
public class S2C_Guild_Trial_Clear
{
    public int advClearResult;
    public int getExp;
    public int getGold;
    public int vip_bonus_gold;
    public int vip_bonus_exp;
    public int starRating;
    public RewardItems[] reward_items;
    public S2C_Guild_Trial_Clear() { }
}
