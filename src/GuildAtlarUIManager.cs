/*
 * Owns the guild altar window with its buff, donate and shop panels, and holds the altar info last
 * received from the server. Start claims the static Instance if none is set, registers the altar
 * info handler and hides the window. Each tab handler first checks guild membership, then shows
 * its panel and hides the others. The donate tab also requests altar info when none is held. Buff
 * helpers read the buff table by id, or by slot in AtlarInfo.BuffID, and give 0 when the id is 0
 * or the info is missing.
 */
using UnityEngine;

public class GuildAtlarUIManager : MonoBehaviour {
    public UILabel[] StaticLabels;
    private S2C_Guild_Atlar_Info m_AtlarInfo;
    public UIToggle[] Toggles;
    public GuildAtlarBuffUI AtlarBuffUI;
    public GuildAtlarLevelUI AtlarDonateUI;
    public GuildAtlarShopUI AtlarShopUI;
    /// <summary>
    /// Set in Start by the first manager only; a later instance leaves it unchanged.
    /// </summary>
    private static GuildAtlarUIManager m_Instance;
    public UIToggle DefaultToggle;
    public S2C_Guild_Atlar_Info AtlarInfo {
        get { 
            return m_AtlarInfo;
        }
    }
    public static GuildAtlarUIManager Instance {
        get {
            return m_Instance;
        }
    }
    /// <summary>
    /// get guild plus by buff id
    /// </summary>
    /// <param name="id">guild buff id</param>
    /// <returns></returns>
    public int GetGuildSkillPlusByID(int id) {
        // Id 0 stands for no buff and returns 0 without a table lookup.
        if (id == 0) { return 0; }
        return Table<GuildBuffTableData>.GetProperty(id).BuffPlus;
    }
    public int GetGuildSkillRateByID(int id) {
        if (id == 0) { return 0; }
        return Table<GuildBuffTableData>.GetProperty(id).BuffRate;
    }
    /// <summary>
    /// idx indexes AtlarInfo.BuffID. Unlike GetGuildSkillPlusByID, a 0 id in that slot still goes
    /// to the table.
    /// </summary>
    public int GetGuildSkillPlus(int idx) {
        if (Instance.AtlarInfo != null) {
            return Table<GuildBuffTableData>.GetProperty(Instance.AtlarInfo.BuffID[idx]).BuffPlus;
        }
        return 0;
    }
    public int GetGuildSkillRate(int idx) {
        if (Instance.AtlarInfo != null) {
            return Table<GuildBuffTableData>.GetProperty(Instance.AtlarInfo.BuffID[idx]).BuffRate;
        }
        return 0;
    }
    /// <summary>
    /// Instance is assigned only here, so scripts that read it before this Start runs see null.
    /// </summary>
    void Start () {
        if (m_Instance == null) {
            m_Instance = this;
        }
        Localization();
        PacketManager.Instance.AddPacket(PacketType.Guild_Atlar_Info, new EventHandler(Recv_Guild_Atlar_Info));
        Hide();
    }
    private void Localization() {
        string[] LocalArray = new string[] { "GuildContributeLevel", "GuildContributeBuff", "GuildContributeGood" };
        for (int i = 0; i < LocalArray.Length; i++) {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(LocalArray[i]);
        }
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
    public void Show() {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildAtlar);
        gameObject.SetActive(true);
        // Opening the window always lands on the donate tab.
        OnClickShowDonateTabClick();
    }
    public void OnClickShowBuffTabClick() {
        if (!SociatyInfo.Instance.IsInGuild) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        AtlarBuffUI.Show();
        AtlarDonateUI.Hide();
        AtlarShopUI.Hide();
    }
    public void OnClickShowDonateTabClick() {
        if (!SociatyInfo.Instance.IsInGuild) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        // The panel is shown at once while the request is pending. Its Init returns early at the
        // AtlarInfo check, and the buttons are only refreshed on a later Show.
        if (Instance.AtlarInfo == null) {
            SociatyInfo.Instance.Send_Guild_Atlar_Info();
        }
        AtlarDonateUI.Show();
        DefaultToggle.value = true;
        AtlarBuffUI.Hide();
        AtlarShopUI.Hide();
    }
    public void OnClickShowShopTabClick() {
        if (!SociatyInfo.Instance.IsInGuild) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        AtlarBuffUI.Hide();
        AtlarDonateUI.Hide();
        // The shop panel is not shown here; its shop-info reply handler calls Show.
        AtlarShopUI.Send_Guild_Shop_Info();
    }
    private void Recv_Guild_Atlar_Info(CPacket packet) {
        m_AtlarInfo = packet.GetBsonPacket<S2C_Guild_Atlar_Info>();
        // The reply opens the window only when the top bar is neither in the altar state nor in
        // the town lobby. Otherwise it just stores the info.
        if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kGuildAtlar && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby) {
            GuildUIWithJoin.Instance.HideJoinObj();
            Show();
        }
    }
}
