/*
 * Shows one invite notice for a limited time. Init sets the title, keeps the invite and reads the
 * display time from the global table, and then Update counts down and destroys the notice at zero.
 * Accepting sends an accept packet for the invite's boss before the notice is removed; the other
 * button only removes it.
 */
using UnityEngine;

public class InvasionInviteNoticeSlot : MonoBehaviour {

    public UILabel title;
    private float interval;
    private S2C_InvasionInvite info;

    public void Init(string title, S2C_InvasionInvite info)
    {
        this.title.text = title;
        this.info = info;
        // Init must run before the first Update: interval starts at 0, so Update would destroy the
        // object at once.
        this.interval = GlobalTable.GetNote("InvasionBoss_InvitePushDisplay");
    }

    void Update()
    {
        interval -= Time.deltaTime;

        if (interval <= 0) Destroy(gameObject);
    }

    public void OnClickAccpet()
    {
        C2S_InvasionAcceptOrRefuse data = new C2S_InvasionAcceptOrRefuse();
        // Type 1 is the accept value that the reply handler in InvasionInviteNotice checks.
        data.type = 1;
        data.boss_userid = info.boss_userid;
        data.seq = info.seq;

        CPacket packet = new CPacket();
        packet.AddBsonPacket<C2S_InvasionAcceptOrRefuse>(data, PacketType.invasionboss_friendboss);
        ClientSocket.Instance.SendPacketWaitRequest(packet);

        Destroy(gameObject);
    }

    public void OnClickRefresh()
    {
        Destroy(gameObject);
    }
}
