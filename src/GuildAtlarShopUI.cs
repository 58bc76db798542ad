/*
 * Shows the guild altar shop. Awake registers the purchase and shop-info handlers and hides the
 * panel. Opening the shop tab sends a shop-info request. Its reply builds one slot per goods-table
 * row the first time, writes each listed item's buy count onto the slot with the same ItemID, and
 * shows the panel. A purchase reply updates CurShopUISlot and asks the server for fresh user info
 * and inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildAtlarShopUI : MonoBehaviour {
    public UILabel[] StaticLabels;
    public GameObject SlotPrefab;
    public UITable SlotParent;
    public UIDraggableCamera DragCamera;
    /// <summary>
    /// Created lazily in CreateSlot and filled only once, because UpdateShopSlot calls Init only
    /// while the list is empty.
    /// </summary>
    private List<GuildShopUISlot> m_SlotList;
    public GuildShopUISlot CurShopUISlot;
    private S2C_Guild_ShopInfo m_ShopInfo;

    public UIViewport viewport;
    private void Awake() {
        PacketManager.Instance.AddPacket(PacketType.Guild_Atlar_Purchase, new EventHandler(Recv_Guild_Purchase));
        PacketManager.Instance.AddPacket(PacketType.Guild_Atlar_ShopInfo, new EventHandler(Recv_Guild_Shop_Info));
        Hide();
    }
    private void Localization() {
        // The key array is empty, so the loop never runs and StaticLabels stays untouched.
        string[] LocalArray = new string[] {  };
        for (int i = 0; i < LocalArray.Length; i++) {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(LocalArray[i]);
        }
    }
    private void Init() {
        // Borrows the source camera from the donate panel's viewport when none is assigned.
        if (viewport.sourceCamera == null) {
            viewport.sourceCamera = GuildAtlarUIManager.Instance.AtlarDonateUI.viewport.sourceCamera;
        }
        CreateSlot();
    }
    private void CreateSlot() {
        if (m_SlotList == null) {
            m_SlotList = new List<GuildShopUISlot>();
        }
        // One slot per goods-table row, in table order, each set up from its row.
        for (int i = 0; i < Table<GuildGoodTableData>.DataList.Length; i++) {
            GuildShopUISlot tempslot = NGUITools.AddChild(SlotParent.gameObject, SlotPrefab).GetComponent<GuildShopUISlot>();
            m_SlotList.Add(tempslot);
            tempslot.InitSlot(Table<GuildGoodTableData>.DataList[i]);
        }
        SlotParent.Reposition();
    }
    public void Show() {
        gameObject.SetActive(true);
        // Returns the drag camera to the origin so the list starts from its first position on
        // every Show.
        DragCamera.transform.localPosition = Vector3.zero;
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
    public void Send_Guild_Purchase(int id) {
        CPacket req = new CPacket();
        C2S_Guild_Purchase info = new C2S_Guild_Purchase();
        info.id = id;
        req.AddBsonPacket(info, PacketType.Guild_Atlar_Purchase);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }
    /// <summary>
    /// On success CurShopUISlot is decremented, so it must point at the slot that sent the
    /// purchase. Results 1 and 2 are only logged, and 3 shows a cannot-buy message.
    /// </summary>
    public void Recv_Guild_Purchase(CPacket packet) {
        S2C_Guild_Purchase info = packet.GetBsonPacket<S2C_Guild_Purchase>();
        switch (info.result) {
            case 0:
                FightRatioUI.Instance.SetPurchaseSuccess("success");
                CurShopUISlot.DecreaseBuyTime();
                TopInfoUI.Instance.UpdateAppointLabel();
                UserInfo.Instance.SendUserInfo(false);
                ItemInven.Instance.Send_C2S_Item_Inven(true);
                break;
            case 1:
                NativeDebug.LogError("1");
                break;

            case 2:
                NativeDebug.LogError("2");
                break;
            case 3:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildGoodCanNotBuy"));
                break;
            default:
                break;
        }
    }
    public void Send_Guild_Shop_Info() {
        CPacket req = new CPacket();
        C2S_Guild_ShopInfo info = new C2S_Guild_ShopInfo();
        req.AddBsonPacket(info, PacketType.Guild_Atlar_ShopInfo);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }
    private void Recv_Guild_Shop_Info(CPacket packet) {
        m_ShopInfo = packet.GetBsonPacket<S2C_Guild_ShopInfo>();
        if (m_ShopInfo != null) {
            UpdateShopSlot();
        }
        // The panel is shown even when the reply could not be read.
        Show();
    }
    private void UpdateShopSlot() {
        // Slots are built on the first reply. Init reads the donate panel's viewport through
        // GuildAtlarUIManager.
        if (m_SlotList == null || m_SlotList.Count == 0) {
            Init();
        }
        for (int i = 0; i < m_ShopInfo.shopitems.Length; i++) {
            // Each item the server lists is matched to a slot by ItemID, so every listed id needs
            // a slot built from the goods table.
            m_SlotList.Find(rsh => rsh.ItemID == m_ShopInfo.shopitems[i].id).SetTimesLabel(m_ShopInfo.shopitems[i].buy_count);
        }
    }
}
