/*
 * Guild-war information panel and the network handlers behind it. Awake registers reply handlers
 * for rank, info and occupy packets with PacketManager, and the Send_ methods build BSON requests
 * sent through ClientSocket. Rank replies go to WarRankListUI. Info replies are stored in warInfo
 * for the next Show. A successful occupy reply closes AltarUI and requests fresh altar and info
 * data. Show fills the labels from its arguments and the last warInfo, then starts coroutines: one
 * ticks the occupation timer every second while an altar name is set, and one counts down the
 * refresh cooldown and re-enables the button at zero.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class WarInfoUI : MonoBehaviour
{
    public static WarInfoUI Instance;
    public UILabel StaticLabel_Topic;
    public UILabel StaticLabel_Belief;
    public UILabel StaticLabel_AltarOccupied;
    public UILabel StaticLabel_BeliefProduct;
    public UILabel StaticLabel_OccupySeconds;
    public UILabel StaticLabel_Refresh;
    public UILabel StaticLabel_Detail;
    public UILabel Label_Belief;
    public UILabel Label_AltarOccupied;
    public UILabel Label_BeliefOccupied;
    public UILabel Label_OccupySeconds;
    public UIButton Btn_Refresh;
    public S2C_GUILD_NEWWAR_RANK warRank = new S2C_GUILD_NEWWAR_RANK();
    /// <summary>
    /// Replaced by each guild_newwar_info reply. Show reads its beliefs from whichever reply
    /// arrived last.
    /// </summary>
    public S2C_GuildWar_Info warInfo = new S2C_GuildWar_Info();
    S2C_GUILD_NEWWAR_ALTAR warOccupy = new S2C_GUILD_NEWWAR_ALTAR();
    S2C_GUILD_NEWWAR_DESERT warDesert = new S2C_GUILD_NEWWAR_DESERT();
    S2C_GuildNewWar_Start warStart = new S2C_GuildNewWar_Start();
    S2C_GuildNewWar_End warEnd = new S2C_GuildNewWar_End();
    /// <summary>
    /// occupySecond is the running occupation time that TimeCount advances. cooltime is the
    /// remaining refresh cooldown, set in OnClickRefresh and reduced by one each second in
    /// CountDown.
    /// </summary>
    int occupySecond, cooltime;
    string strAltar;  //当前玩家占领的Altar
    public int GuildBelief;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        // Registering in Awake means replies are handled even before the panel has ever been
        // shown. Every instance registers, even one that does not become Instance.
        PacketManager.Instance.AddPacket(PacketType.guild_newwar_rank, Recv_S2C_WarRankList);
        PacketManager.Instance.AddPacket(PacketType.guild_newwar_info, Recv_S2C_War_Info);
        PacketManager.Instance.AddPacket(PacketType.guild_newwar_occupy, Recv_S2C_War_Occupy);
        GuildBelief = 0;
    }

    // Use this for initialization
    void Start()
    {
        StaticLabel_Refresh.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_Refresh");
        StaticLabel_Detail.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_List2");
        StaticLabel_Topic.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_Title");
        StaticLabel_AltarOccupied.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_Information1");
        StaticLabel_BeliefProduct.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_Information2");
        StaticLabel_OccupySeconds.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_Information3");
        StaticLabel_Belief.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_RankUI_AllFaith");
    }

    public void StartAllCount()
    {
    }

    public void Show(string altarName, int occupySeconds, string product)
    {
        // Stops timers from an earlier Show so repeated calls do not run two copies that would
        // advance the counters twice per second.
        StopAllCoroutines();
        strAltar = altarName;
        occupySecond = occupySeconds;

        // A belief count of zero or less shows the localized "nothing" text instead of a number.
        if (warInfo.beliefs > 0)
            Label_Belief.text = warInfo.beliefs.ToString();
        else
            Label_Belief.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");

        if (!string.IsNullOrEmpty(altarName))
            Label_AltarOccupied.text = altarName;
        else
            Label_AltarOccupied.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");

        // A non-positive duration shows the literal "0" instead of a formatted time.
        if (occupySeconds > 0)
            Label_OccupySeconds.text = GameUtil.GetTimeString(occupySeconds);
        else
            Label_OccupySeconds.text = "0";

        if (!string.IsNullOrEmpty(product))
            Label_BeliefOccupied.text = product;
        else
            Label_BeliefOccupied.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");

        // A cooldown left over from an earlier refresh keeps the button disabled and resumes
        // counting from the remaining value.
        if (cooltime > 0)
        {
            Btn_Refresh.isEnabled = false;
            StartCoroutine(CountDown());
        }
        else
        {
            Btn_Refresh.isEnabled = true;
        }
        // Started every time. TimeCount ends at once when no altar name is held.
        StartCoroutine(TimeCount());
    }

    IEnumerator TimeCount()
    {
        // The counter increments before the first wait, so the label moves one second past the
        // value given to Show right away. For example, occupySeconds 60 displays 61 immediately,
        // then 62 a second later.
        while (!string.IsNullOrEmpty(strAltar))
        {
            occupySecond++;
            Label_OccupySeconds.text = GameUtil.GetTimeString(occupySecond);
            yield return new WaitForSeconds(1f);
        }
    }

    public void Setup(Altar_Info info)
    {
        // Writes the raw GainTime number without formatting and leaves occupySecond alone, so a
        // running TimeCount overwrites this text on its next tick.
        Label_OccupySeconds.text = info.GainTime.ToString();
    }

    public void Hide()
    {
        // Deactivating the object stops both coroutines. cooltime keeps its remaining value, which
        // the next Show resumes.
        gameObject.SetActive(false);
    }

    #region UI响应
    public void OnClickRequestRankList()
    {
        Send_C2S_WarRank();
    }

    public void OnClickDetail()
    {
        Send_C2S_WarRank();
    }

    public void OnClickRefresh()
    {
        // Loads the cooldown length and reopens GuildWar. Counting starts only when Show runs
        // again.
        cooltime = GlobalTable.GetNote("NewGuildBattle_Refresh");
        GuildWar.Instance.Show();
    }

    IEnumerator CountDown()
    {
        // The counter decrements before each wait, so the button returns about one second early.
        // For cooltime 3, the value goes 2 (wait), 1 (wait), then 0 enables the button, roughly
        // two seconds in.
        while (cooltime > 0)
        {
            cooltime--;
            if (cooltime <= 0)
            {
                Btn_Refresh.isEnabled = true;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    #endregion

    #region 协议讯息解包

    /// <summary>
    /// 请求发行公会问排名清单
    /// </summary>
    public void Send_C2S_WarRank()
    {
        CPacket req = new CPacket();//request
        C2S_GUILD_NEWWAR_RANK c2s = new C2S_GUILD_NEWWAR_RANK();
        req.AddBsonPacket(c2s, PacketType.guild_newwar_rank);
        // The reply comes back through Recv_S2C_WarRankList, registered in Awake.
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }

    void Recv_S2C_WarRankList(CPacket packet)
    {
        warRank = packet.GetBsonPacket<S2C_GUILD_NEWWAR_RANK>();
        // A null reply leaves the existing list alone. Otherwise WarRankListUI rebuilds its rows
        // and becomes visible.
        if (warRank != null)
        {
            WarRankListUI.Instance.CreateListItem(warRank.rank_list);
        }
    }

    /// <summary>
    /// 占领地位
    /// </summary>
    public void Send_C2S_War_Occupy(int altarID)
    {
        CPacket req = new CPacket();//request
        C2S_GUILD_NEWWAR_ALTAR c2s = new C2S_GUILD_NEWWAR_ALTAR();
        // The chosen altar id is passed to the server unchanged.
        c2s.altarId = altarID;
        req.AddBsonPacket(c2s, PacketType.guild_newwar_occupy);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }

    void Recv_S2C_War_Occupy(CPacket packet)
    {
        warOccupy = packet.GetBsonPacket<S2C_GUILD_NEWWAR_ALTAR>();
        // Result 0 closes the altar panel and requests the altar list and war info again, so the
        // next Show reads fresh beliefs. Result 1 shows a message whose button calls GuildWar's
        // Show. Any other value is only logged.
        if (warOccupy.result == 0)
        {
            AltarUI.Instance.Hide();
            GuildWar.Instance.Send_C2S_WarAltarList();
            Send_C2S_War_Info();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_AttackUI_Win"));
        }
        else if (warOccupy.result == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackUI_FreshError"),
                GuildWar.Instance.gameObject, "Show");
        }
        else
            NativeDebug.LogError("Occupy result :"+ warOccupy.result);
    }
    /// <summary>
    /// 废弃地位
    /// </summary>
    public void Send_C2S_War_Desert()
    {
        CPacket req = new CPacket();//request
        C2S_GUILD_NEWWAR_DESERT c2s = new C2S_GUILD_NEWWAR_DESERT();
        c2s.altarId = 10001;
        req.AddBsonPacket(c2s, PacketType.guild_newwar_desert);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }

    void Recv_S2C_War_Desert(CPacket packet)
    {
        warDesert = packet.GetBsonPacket<S2C_GUILD_NEWWAR_DESERT>();
        if (warDesert != null)
        {
            Debug.Log("warDesert" + warDesert.result);
        }
    }
    /// <summary>
    /// 公会会员进入公会战情况查询
    /// </summary>
    public void Send_C2S_War_Info()
    {
        CPacket req = new CPacket();//request
        C2S_GuildWar_Info c2s = new C2S_GuildWar_Info();
        req.AddBsonPacket(c2s, PacketType.guild_newwar_info);
        // The reply replaces warInfo in Recv_S2C_War_Info.
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }

    void Recv_S2C_War_Info(CPacket packet)
    {
        // Only stores the reply. Labels pick up the new beliefs on the next Show.
        warInfo = packet.GetBsonPacket<S2C_GuildWar_Info>();
    }
    #endregion
}
