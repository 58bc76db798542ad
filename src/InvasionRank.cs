/*
 * Shows the ranking for the boss that InvasionBossDetailUI has selected. SendRank asks the server
 * for it, using that boss's owner id and seq. The reply handler, registered in Awake, passes the
 * rank array to Refresh, which fills a reused list of slots. Awake also stores this object in the
 * static instance field.
 */
using UnityEngine;
using System.Collections.Generic;


public class InvasionRank : MonoBehaviour {

    public static InvasionRank instance;

    public InvasionRankSlot rankSlot;
    public UIGrid grid;
    private List<InvasionRankSlot> slots;

    void Awake()
    {
        instance = this;
        PacketManager.Instance.AddPacket(PacketType.invasionboss_rank, new EventHandler(S2C_Rank));

        slots = new List<InvasionRankSlot>();
    }

    public void SendRank()
    {
        C2S_InvasionBossRank data = new C2S_InvasionBossRank();
        data.boss_userid = InvasionBossDetailUI.instance.currBossinfo.boss_userid;
        data.seq = InvasionBossDetailUI.instance.currBossinfo.seq;

        CPacket packet = new CPacket();
        packet.AddBsonPacket<C2S_InvasionBossRank>(data, PacketType.invasionboss_rank);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void S2C_Rank(CPacket packet)
    {
        S2C_InvasionBossRank data = packet.GetBsonPacket<S2C_InvasionBossRank>();
        Refresh(data.bossrank);
    }

    /// <summary>
    /// Creates slots only when needed and reuses them. With 3 slots and 5 ranks, two clones are
    /// added; a later reply with 2 ranks hides slots 2 to 4 instead of destroying them.
    /// </summary>
    void Refresh(Bossrank[] ranks)
    {
        for (int i = 0; i < ranks.Length; i++)
        {
            // 例外 自己
            if(ranks[i].name == UserInfo.Instance.UserInfoData.nickname)
            {
                rankSlot.Init(ranks[i], true);
            }

            if (i > slots.Count - 1)
            {
                GameObject slot = NGUITools.AddChild(grid.gameObject, rankSlot.gameObject);
                slots.Add(slot.GetComponent<InvasionRankSlot>());
            }

            slots[i].gameObject.SetActive(true);
            slots[i].Init(ranks[i], false);
        }

        for (int i = ranks.Length; i < slots.Count; i++)
        {
            slots[i].gameObject.SetActive(false);
        }

        // Lays out the grid again after slots were shown or hidden.
        grid.Reposition();
    }
}
