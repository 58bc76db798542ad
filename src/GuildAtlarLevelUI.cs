/*
 * Runs the guild altar donation panel. Start fills the static text and each donation tier from the
 * contribute table, and registers handlers for the donate and key replies. Show calls Init, which
 * draws the guild level, experience, the player's contribution points and whether the donate and
 * sign buttons can be used. A donate click stores its tier in m_SelectType and opens a confirm
 * box. ConfirmFun then checks gold or gem before sending, and can cover missing gold with gems
 * through UpdateLevelWithGem. A success reply deducts the cost locally, locks donating, adds
 * contribution and experience, and redraws.
 */
using UnityEngine;

public class GuildAtlarLevelUI : MonoBehaviour {
    public UILabel[] StaticLabels;
    public UILabel GuildLevelLabel;
    public UILabel GuildExpLabel;
    public UILabel OwnAttributeLabel;
    public UILabel GuildAttributeLabel;
    public UILabel[] DonateTipsLabels;
    public UILabel[] ConsumeLabels;
    public UISprite[] ConsumeSprites;
    public UISprite[] ProductSprites;
    public UIButton[] DonateBtns;
    public UISprite GuildLevelSprite;
    /// <summary>
    /// The 1-based tier chosen by the last donate click; the contribute table is read at
    /// m_SelectType - 1. Hide resets it to 0.
    /// </summary>
    private int m_SelectType;
    private string m_GoldName;
    private string m_GemName;
    public UILabel SignTitle;
    public UILabel SignTip;
    public UILabel SignNum;
    public UILabel SignBtnlblGetkey;
    public UIButton SignBtnGetkey;

    public UIViewport viewport;
    /// <summary>
    /// Gem price of the missing gold, computed in ConfirmFun and later deducted in the reply
    /// handler when gems were used.
    /// </summary>
    private int m_ConsumeGem;
    /// <summary>
    /// True only when the last request paid with gems, so the success reply zeroes gold and
    /// subtracts m_ConsumeGem instead of the tier's gold cost.
    /// </summary>
    private bool b_IsConsumeGem;
    void Start () {
        Localization();
        PacketManager.Instance.AddPacket(PacketType.Guild_Update_Level, new EventHandler(Recv_Guild_Update_Level));
        PacketManager.Instance.AddPacket(PacketType.Guild_getkey,new EventHandler(Recv_GuildUI_Getkey));
	}	
    private void Localization() {
        // Keys map by position onto StaticLabels, so StaticLabels needs at least as many entries
        // as this array and must be ordered the same way.
        string[] LocalArray = new string[] { 
            "GuildContributeLevel", "GuildExperience", "PersonalContribution", "GuidlAlwaysContribution",
            "Donate_tips", "Primary_doate", "Intermediate_doate", "Senior_doate", "Ultimate_doate",
            "All","All","All","All","Guild_Contribute", "Guild_Contribute", "Guild_Contribute", "Guild_Contribute"
        };
        for (int i = 0; i < LocalArray.Length; i++) {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(LocalArray[i]);
        }
        for (int i = 0; i < DonateTipsLabels.Length; i++) {
            // Row i of the contribute table fills tier i, so ConsumeLabels, ConsumeSprites and
            // ProductSprites must be at least as long as DonateTipsLabels.
            GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[i];
            ConsumeLabels[i].text = tempData.UseItemNum.ToString();
            ConsumeSprites[i].spriteName = tempData.UseItemIcon;
            ProductSprites[i].spriteName = tempData.PictureIcon;
            // The tip's format string takes the guild experience as {0} and the contribution
            // produced as {1}.
            DonateTipsLabels[i].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeGetExp"), tempData.GuildLevelExp, tempData.GuildProdution);
        }
        // These names go into the confirm prompts: m_GoldName for tier 1, m_GemName for the other
        // tiers.
        m_GoldName = ItemTable.GetProperty(3001).Name;
        m_GemName = ItemTable.GetProperty(3002).Name;
        SignTitle.text = InGameMessageTable.GetPropertyFromLanguage("GuildSign_Title");
        SignTip.text = InGameMessageTable.GetPropertyFromLanguage("GuildSign_Tips");
    }
    private void Init() {
        GuildLevelLabel.text = string.Format("Lv.{0}", SociatyInfo.Instance.GuildInfo.Guild.Level);
        GuildLevelTableData levelData = GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level);
        // Without a level row, Init stops here and leaves experience, buttons and sign area as
        // they were.
        if (levelData == null) { return; }
        GuildExpLabel.text = string.Format("{0}/{1}", SociatyInfo.Instance.GuildInfo.Guild.Exp, levelData.LevelUpEXP);
        OwnAttributeLabel.text = GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint.ToString();
        GuildLevelSprite.spriteName = levelData.Icon;
        // Until the altar info reply has arrived, the donate buttons and the sign area keep their
        // previous state.
        if (GuildAtlarUIManager.Instance.AtlarInfo == null) { return; }

        for (int i = 0; i < DonateBtns.Length; i++) {
            // The same test applies to every button: DonateMatrix 0 disables all of them, any
            // other value enables all. The collider is switched together with the state so a
            // disabled button also ignores clicks.
            if (GuildAtlarUIManager.Instance.AtlarInfo.DonateMatrix == 0) {
                DonateBtns[i].SetState(UIButtonColor.State.Disabled, true);
                DonateBtns[i].collider.enabled = false;
            }
            else {
                DonateBtns[i].SetState(UIButtonColor.State.Normal, true);
                DonateBtns[i].collider.enabled = true;
            }
        }
        if (GuildAttributeLabel != null) {
            GuildAttributeLabel.text = SociatyInfo.Instance.GuildInfo.Guild.AppointCounts.ToString();
        }
        
        // This looks up the same row as levelData above, so it cannot be null here.
        SignNum.text = string.Format("{0}", GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level).KeyNum);
        // bCanSign alone decides whether the sign button can be pressed and which caption it
        // shows.
        if (SociatyInfo.Instance.bCanSign)
        {
            SignBtnlblGetkey.text = InGameMessageTable.GetPropertyFromLanguage("GuildSign_Receive");
            SignBtnGetkey.SetState(UIButtonColor.State.Normal, true);
            SignBtnGetkey.collider.enabled = true;
        }
        else
        {
            SignBtnlblGetkey.text = InGameMessageTable.GetPropertyFromLanguage("GuildSign_ReceiveDown");
            SignBtnGetkey.SetState(UIButtonColor.State.Disabled, true);
            SignBtnGetkey.collider.enabled = false;
        }
        
    }
    public void Show() {
        gameObject.SetActive(true);
        Init();
    }
    public void Hide() {
        gameObject.SetActive(false);
        m_SelectType = 0;
    }
    /// <summary>
    /// The confirm box is given this gameObject and the method name ConfirmFun, so confirming runs
    /// ConfirmFun with the m_SelectType set here.
    /// </summary>
    public void OnClickDonateBtn1Click() {
        m_SelectType = 1;
        GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[0];
        string message = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeSure"), tempData.UseItemNum, m_GoldName, tempData.Name, tempData.GuildLevelExp, tempData.GuildProdution);
        MessageBoxUI.Instance.PushMessageBox(message, gameObject, "ConfirmFun", null);
    }
    public void OnClickDonateBtn2Click() {
        m_SelectType = 2;
        GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[1];
        string message = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeSure"), tempData.UseItemNum, m_GemName, tempData.Name, tempData.GuildLevelExp, tempData.GuildProdution);
        MessageBoxUI.Instance.PushMessageBox(message, gameObject, "ConfirmFun", null);
    }
    public void OnClickDonateBtn3Click() {
        m_SelectType = 3;
        GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[2];
        string message = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeSure"), tempData.UseItemNum, m_GemName, tempData.Name, tempData.GuildLevelExp, tempData.GuildProdution);
        MessageBoxUI.Instance.PushMessageBox(message, gameObject, "ConfirmFun", null);
    }
    public void OnClickDonateBtn4Click() {
        m_SelectType = 4;
        GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[3];
        string message = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeSure"), tempData.UseItemNum, m_GemName, tempData.Name, tempData.GuildLevelExp, tempData.GuildProdution);
        MessageBoxUI.Instance.PushMessageBox(message, gameObject, "ConfirmFun", null);
    }
    public void BuyGold() {
        if (ShopUI.Instance != null) {
            ShopUI.Instance.OnClickTopGoldButton();
        }
    }
    public void BuyGem() {
        if (ShopUI.Instance != null) {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }
    /// <summary>
    /// Membership is checked again when the player confirms. For tier 1 a gold shortage is priced
    /// in gems: cost 5000, gold 2000, proportion note 50 gives 3000 * 50 / 10000 = 15 gems.
    /// CeilToInt rounds up any fraction, so a shortage of 3001 gives 16.
    /// </summary>
    private void ConfirmFun(){
        if (!SociatyInfo.Instance.IsInGuild) {
             MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        // Cleared so that a plain send is not taken as a gem payment when the reply arrives.
        b_IsConsumeGem = false;
        GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[m_SelectType - 1];
        if (m_SelectType == 1) {
            if (tempData.UseItemNum > UserInfo.Instance.UserInfoData.gold) {
                m_ConsumeGem = Mathf.CeilToInt((tempData.UseItemNum - UserInfo.Instance.UserInfoData.gold) * Table<GlobalTableData>.GetProperty("GoldDiamond_Proportion").Note / 10000.0f);
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GoldNotEnough_JewelConsumeTip"), m_ConsumeGem), gameObject, "UpdateLevelWithGem", null);
                return;
            }
        }
        else {
            // Every tier other than 1 costs gems, and a shortage offers the BuyGem route instead
            // of a conversion.
            if (tempData.UseItemNum > UserInfo.Instance.UserInfoData.gem) {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject, "BuyGem", null);
                return;
            }
        }
        Send_Guild_Update_Level(m_SelectType);
    }
    /// <summary>
    /// Runs after the player accepts the conversion offer. It checks the converted price against
    /// the gem balance, then sends the same request as Send_Guild_Update_Level but with isGem set.
    /// </summary>
    private void UpdateLevelWithGem() {
        if (m_ConsumeGem > UserInfo.Instance.UserInfoData.gem) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject, "BuyGem", null);
            return;
        }
        b_IsConsumeGem = true;
        CPacket req = new CPacket();
        C2S_Guild_Update_Level info = new C2S_Guild_Update_Level();
        info.type = m_SelectType;
        info.isGem = b_IsConsumeGem;
        req.AddBsonPacket(info, PacketType.Guild_Update_Level);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }
    /// <summary>
    /// Sends the donation without setting isGem, so the request keeps that field's default.
    /// </summary>
    public void Send_Guild_Update_Level(int type) {
        CPacket req = new CPacket();
        C2S_Guild_Update_Level info = new C2S_Guild_Update_Level();
        info.type = type;
        req.AddBsonPacket(info, PacketType.Guild_Update_Level);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }
    /// <summary>
    /// Only result 0 changes anything. Every other result is ignored, and the balances and buttons
    /// stay as they were.
    /// </summary>
    public void Recv_Guild_Update_Level(CPacket packet) {
        S2C_Guild_Update_Level info = packet.GetBsonPacket<S2C_Guild_Update_Level>();
        switch (info.result) {
            case 0:
                GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[m_SelectType - 1];
                if (m_SelectType == 1) {
                    if (b_IsConsumeGem) {
                        // A gem payment used up all the gold and covered the rest, so gold becomes
                        // 0. For example, 2000 gold spent plus 15 gems.
                        UserInfo.Instance.UserInfoData.gold = 0;
                        UserInfo.Instance.UserInfoData.gem -= m_ConsumeGem;
                    }
                    else {
                        UserInfo.Instance.UserInfoData.gold -= tempData.UseItemNum;
                    }
                    
                }
                else {
                    UserInfo.Instance.UserInfoData.gem -= tempData.UseItemNum;
                }
                TopInfoUI.Instance.UpdateTopInfo();
                // Clearing DonateMatrix makes the Init call inside UpdateInfo keep the buttons
                // disabled after one donation.
                for (int i = 0; i < DonateBtns.Length; i++) {
                    DonateBtns[i].SetState(UIButtonColor.State.Disabled, true);
                    DonateBtns[i].collider.enabled = false;
                    GuildAtlarUIManager.Instance.AtlarInfo.DonateMatrix = 0;
                }
                UpdateInfo();
                break;
            case 1:
                break;
            case 2:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The tier's production is added to the personal points, the personal total and the guild
    /// total. Experience is raised through CalculExp before Init redraws with the new level.
    /// </summary>
    private void UpdateInfo() {
        GuildContributeTableData tempData = Table<GuildContributeTableData>.DataList[m_SelectType - 1];
        GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint += tempData.GuildProdution;
        GuildUIWithJoin.Instance.OwnMember.Message.AppointSum += tempData.GuildProdution;
        SociatyInfo.Instance.GuildInfo.Guild.AppointCounts += tempData.GuildProdution;
        OwnAttributeLabel.text = GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint.ToString();
        CalculExp(SociatyInfo.Instance.GuildInfo.Guild.Exp + tempData.GuildLevelExp);
        GuildUIWithJoin.Instance.RefreshAllSlot();
        Init();
        TopInfoUI.Instance.UpdateAppointLabel();
    }
    /// <summary>
    /// getexp is the guild's total experience after the donation. Example: at level 3 needing 100,
    /// getexp 250 gives level 4 with 150. If level 4 needs 120, the recursive call gives level 5
    /// with 30, and it stops there if 30 is below level 5's threshold.
    /// </summary>
    private void CalculExp(int getexp) {
        GuildLevelTableData lleveldata = GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level);
        if (lleveldata != null && getexp >= lleveldata.LevelUpEXP && SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel()) {
            SociatyInfo.Instance.GuildInfo.Guild.Level++;
            getexp -= lleveldata.LevelUpEXP;
            SociatyInfo.Instance.GuildInfo.Guild.Exp = getexp;
            lleveldata = GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level);
        }
        else {
            SociatyInfo.Instance.GuildInfo.Guild.Exp = getexp;
        }
        // At the top level the experience only builds up, so there is no further level to check.
        if (lleveldata != null && getexp >= lleveldata.LevelUpEXP && SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel()) {
            CalculExp(getexp);
        }
    }
    public void OnClickSignUp() {
        Send_GuildUI_Getkey();  
    }
    /// <summary>
    /// The key request carries no data beyond its packet type.
    /// </summary>
    public void Send_GuildUI_Getkey()
    {
        CPacket req = new CPacket();
        C2S_Guild_Getkey Getkey = new C2S_Guild_Getkey();
        req.AddBsonPacket(Getkey, PacketType.Guild_getkey);
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }
    /// <summary>
    /// On result 0 the sign button is locked and bCanSign is cleared, so a later Init keeps it
    /// locked. A fight-ratio text is also pushed, built from item 3004's name and the current
    /// level's KeyNum. A null reply is only logged.
    /// </summary>
    public void Recv_GuildUI_Getkey(CPacket packet)
    {
        S2C_Guild_Getkey Getkey = packet.GetBsonPacket<S2C_Guild_Getkey>();
        if (Getkey != null)
        {
            if (Getkey.result == 0)
            {
                SociatyInfo.Instance.bCanSign = false;
                SignBtnlblGetkey.text = InGameMessageTable.GetPropertyFromLanguage("GuildSign_ReceiveDown");
                SignBtnGetkey.SetState(UIButtonColor.State.Disabled, true);
                SignBtnGetkey.collider.enabled = false;
                FightRatioUI.Instance.SetGuildSkillFightRatio(string.Format("{0} +{1}", ItemTable.GetProperty(3004).Name, GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level).KeyNum)); 

            }
        }
        else
        {
            NativeDebug.LogError("guild ui without join is errror;");
        }
    }
}
