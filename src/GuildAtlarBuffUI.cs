/*
 * Shows three guild altar buffs and lets the player donate guild coins to raise them, once or ten
 * times. Init reads each buff's table row from GuildAtlarUIManager.Instance.AtlarInfo into level,
 * experience and tip labels. Each donate handler records the buff (m_CurType, 1 to 3) and the
 * count (m_CurTime, 1 or 10), checks grade and coin limits, and opens a confirm box that calls
 * ConfirmClick by name. After a successful server reply, the member's coins and contribution are
 * updated. CalcluExp then advances the buff's ID and experience locally, and Init redraws the
 * panel.
 */
using UnityEngine;
using System;

public class GuildAtlarBuffUI : MonoBehaviour
{
    public UILabel[] StaticLabels;
    public UILabel[] BuffLevelLabels;
    public UILabel[] ConsumeLabels;
    public UILabel[] ExpLabels;
    public UILabel[] ImproveTipLabels;
    /// <summary>
    /// Fill bars for the three buffs, set to experience divided by UpExp, or to 1 when Max is
    /// shown.
    /// </summary>
    public UISprite[] ExpSprites;

    private S2C_Guild_Update_Buff m_UpdateBuffRecv;
    /// <summary>
    /// m_CurType is the 1-based buff index, so the array index is m_CurType - 1, and m_CurTime is
    /// the donation count. Both are set by the donate handlers and are read again by UpdateExp and
    /// CalcluExp when the server reply arrives. Init resets both to 0.
    /// </summary>
    private int m_CurType;
    private int m_CurTime;
    private string m_DonateTip;
    private string m_DonateTenTip;
    /// <summary>
    /// Per-buff flags that Init sets true when it shows Max. Nothing here sets them back to false.
    /// Send_Guild_Update_Buff reads them.
    /// </summary>
    private bool[] b_IsMax;
    /// <summary>
    /// Grade last shown for each buff. A value of 0 means nothing has been shown yet, which
    /// suppresses the fight-ratio popup on the first Init.
    /// </summary>
    private int[] Grades;
	// Use this for initialization
	void Start () {

        PacketManager.Instance.AddPacket(PacketType.Guild_Update_Buff, new EventHandler(Recv_Guild_Update_Buff));
        
        Localization();
        // Init repeats these null checks, so a Show that runs before Start does not fail on these
        // arrays.
        b_IsMax = new bool[3];
        Grades = new int[3];
	}

    //本地化
    private void Localization()
    {
        // Key i fills StaticLabels[i]: first the three single-donation buttons, then the three
        // ten-donation buttons, then the three buff names.
        string[] StaticLanTexts =
        {
            "Donate_one",
            "Donate_one",
            "Donate_one",
            "Donate_ten",
            "Donate_ten",
            "Donate_ten",
            "Attack_up",
            "Defense_up",
            "HealthPoint_up",
        };

        for (int i = 0;i< StaticLanTexts.Length;++i)
        {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(StaticLanTexts[i]);
        }

        // The single-donation confirm text takes the coin cost, the experience gained, and the
        // cost times the GuildContributeCoin percentage. For example, a cost of 100 at 50 percent
        // gives 100 * 50 * 0.01 = 50. UpdateExp credits the same amount using integer division.
        m_DonateTip = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeBuff2"),
            Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note,
            Table<GlobalTableData>.GetProperty("GuildContributeGetExp1").Note,
            Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note * Table<GlobalTableData>.GetProperty("GuildContributeCoin").Note * 0.01f);

        m_DonateTenTip= string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildContributeBuff2"),
            Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note,
            Table<GlobalTableData>.GetProperty("GuildContributeGetExp10").Note,
            Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note * Table<GlobalTableData>.GetProperty("GuildContributeCoin").Note * 0.01f);

        // Labels 0 to 2 show the single-donation cost and labels 3 to 5 the ten-donation cost, in
        // the same order as StaticLabels.
        ConsumeLabels[0].text = Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note.ToString();
        ConsumeLabels[1].text = ConsumeLabels[0].text;
        ConsumeLabels[2].text = ConsumeLabels[0].text;

        ConsumeLabels[3].text = Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note.ToString();
        ConsumeLabels[4].text = ConsumeLabels[3].text;
        ConsumeLabels[5].text = ConsumeLabels[3].text;
    }

    private void Init()
    {
        // Without altar data nothing is refreshed, and m_CurType and m_CurTime keep their values.
        if(GuildAtlarUIManager.Instance.AtlarInfo == null)
        {
            return;
        }

        if(b_IsMax == null)
        {
            b_IsMax = new bool[3];
        }

        if(Grades == null)
        {
            Grades = new int[3];
        }

        GuildBuffTableData buffinfo = null;
        // The three blocks below are identical apart from the buff index 0, 1 or 2.
        buffinfo = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[0]);
        if (buffinfo != null)
        {
            BuffLevelLabels[0].text = string.Format("Lv.{0}", buffinfo.Grade);

            // Shows the fight-ratio change only when the grade has risen since the last Init, and
            // never on the first Init while Grades[0] is 0. For example, a stored 3 against table
            // grade 4 triggers it, but a stored 0 does not.
            if(buffinfo.Grade > Grades[0] && Grades[0] > 0)
            {
                FightRatioUI.Instance.SetGuildSkillFightRatio(buffinfo.Tip);
            }

            Grades[0] = buffinfo.Grade;

            // Max is shown when the stored experience reaches UpExp and the guild is below its max
            // level. Otherwise the bar fills by experience over UpExp; for example, 30 of 120
            // gives 0.25. The float cast keeps that division from truncating to 0.
            if(GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[0] >= buffinfo.UpExp&&SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel())
            {
                ExpLabels[0].text = "Max";
                b_IsMax[0] = true;
                ExpSprites[0].fillAmount = 1.0f;
            }
            else
            {
                ExpLabels[0].text = string.Format("{0}/{1}",
                GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[0],
                buffinfo.UpExp);

                ExpSprites[0].fillAmount = GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[0] / (float)buffinfo.UpExp;
            }
            

            // The same Tip text is also what the fight-ratio popup above receives.
            ImproveTipLabels[0].text = buffinfo.Tip;
        }

        // Buff 1 goes through the same grade-rise, Max and fill steps as buff 0.
        buffinfo = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[1]);
        if (buffinfo != null)
        {
            BuffLevelLabels[1].text = string.Format("Lv.{0}", buffinfo.Grade);

            if (buffinfo.Grade > Grades[1] && Grades[1] > 0)
            {
                FightRatioUI.Instance.SetGuildSkillFightRatio(buffinfo.Tip);
            }

            Grades[1] = buffinfo.Grade;

            if (GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[1] >= buffinfo.UpExp && SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel())
            {
                ExpLabels[1].text = "Max";
                b_IsMax[1] = true;
                ExpSprites[1].fillAmount = 1f;
            }
            else
            {
                ExpLabels[1].text = string.Format("{0}/{1}",
                GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[1],
                buffinfo.UpExp);

                ExpSprites[1].fillAmount = GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[1] / (float)buffinfo.UpExp;
            }
            

            ImproveTipLabels[1].text = buffinfo.Tip;
        }

        // Buff 2 goes through the same steps, using index 2.
        buffinfo = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[2]);
        if (buffinfo != null)
        {
            BuffLevelLabels[2].text = string.Format("Lv.{0}", buffinfo.Grade);

            if (buffinfo.Grade > Grades[2] && Grades[2] > 0)
            {
                FightRatioUI.Instance.SetGuildSkillFightRatio(buffinfo.Tip);
            }

            Grades[2] = buffinfo.Grade;

            if (GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[2] >= buffinfo.UpExp && SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel())
            {
                ExpLabels[2].text = "Max";
                b_IsMax[2] = true;
                ExpSprites[2].fillAmount = 1f;
            }
            else
            {
                ExpLabels[2].text = string.Format("{0}/{1}",
                GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[2],
                buffinfo.UpExp);

                ExpSprites[2].fillAmount = GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[2] / (float)buffinfo.UpExp;
            }
            

            ImproveTipLabels[2].text = buffinfo.Tip;
        }
        // Clears the pending buff and count after every refresh, including the one UpdateExp runs
        // after a reply.
        m_CurType = 0;
        m_CurTime = 0;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Init();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by name from the confirm box opened by the donate handlers. It checks guild
    /// membership at confirm time rather than when the box was opened.
    /// </summary>
    private void ConfirmClick()
    {
        if(!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        Send_Guild_Update_Buff(m_CurTime, m_CurType);
    }

    public void OnDonateBtnClick1()
    {
        // The six donate handlers differ only in m_CurTime and m_CurType. Each blocks when the
        // guild is below its max level and the buff grade is at least ten times the guild level;
        // for example, guild level 3 caps the grade at 30. At max guild level this check is
        // skipped.
        m_CurTime = 1;
        m_CurType = 1;

        GuildBuffTableData info = null;
        info = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        if (info == null)
        {
            return;
        }
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && info.Grade >= SociatyInfo.Instance.GuildInfo.Guild.Level * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }

        // The cost is chosen by m_CurTime: 1 uses GuildContributeCoin1, and any other value uses
        // GuildContributeCoin10.
        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note : Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;
        if (GuildUIWithJoin.Instance.OwnMember.GuildCoinNum < conntriube)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
            return;
        }

        // Passing this GameObject and the method name lets the box call ConfirmClick when the
        // player confirms.
        MessageBoxUI.Instance.PushMessageBox(m_DonateTip, gameObject, "ConfirmClick");     
    }

    public void OnDonateTenBtnClick1()
    {
        // Same flow as above, with ten donations and the ten-donation tip text.
        m_CurTime = 10;
        m_CurType = 1;

        GuildBuffTableData info = null;
        info = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        if (info == null)
        {
            return;
        }
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && info.Grade >= SociatyInfo.Instance.GuildInfo.Guild.Level * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }

        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note : Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;
        if (GuildUIWithJoin.Instance.OwnMember.GuildCoinNum < conntriube)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
            return;
        }

        MessageBoxUI.Instance.PushMessageBox(m_DonateTenTip, gameObject, "ConfirmClick");
    }

    public void OnDonateBtnClick2()
    {
        m_CurTime = 1;
        m_CurType = 2;

        GuildBuffTableData info = null;
        info = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        if (info == null)
        {
            return;
        }
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && info.Grade >= SociatyInfo.Instance.GuildInfo.Guild.Level * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }
        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note : Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;
        if (GuildUIWithJoin.Instance.OwnMember.GuildCoinNum < conntriube)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
            return;
        }
        MessageBoxUI.Instance.PushMessageBox(m_DonateTip, gameObject, "ConfirmClick");
    }

    public void OnDonateTenBtnClick2()
    {
        m_CurTime = 10;
        m_CurType = 2;

        GuildBuffTableData info = null;
        info = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        if (info == null)
        {
            return;
        }
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && info.Grade >= SociatyInfo.Instance.GuildInfo.Guild.Level * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }

        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note : Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;
        if (GuildUIWithJoin.Instance.OwnMember.GuildCoinNum < conntriube)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
            return;
        }

        MessageBoxUI.Instance.PushMessageBox(m_DonateTenTip, gameObject, "ConfirmClick");
    }

    public void OnDonateBtnClick3()
    {
        m_CurTime = 1;
        m_CurType = 3;
        GuildBuffTableData info = null;
        info = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        if (info == null)
        {
            return;
        }
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && info.Grade >= SociatyInfo.Instance.GuildInfo.Guild.Level * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }
        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note : Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;
        if (GuildUIWithJoin.Instance.OwnMember.GuildCoinNum < conntriube)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
            return;
        }
        MessageBoxUI.Instance.PushMessageBox(m_DonateTip, gameObject, "ConfirmClick");
    }

    public void OnDonateTenBtnClick3()
    {
        m_CurTime = 10;
        m_CurType = 3;

        GuildBuffTableData info = null;
        info = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        if (info == null)
        {
            return;
        }
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && info.Grade >= SociatyInfo.Instance.GuildInfo.Guild.Level * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }
        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note : Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;
        if (GuildUIWithJoin.Instance.OwnMember.GuildCoinNum < conntriube)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
            return;
        }
        MessageBoxUI.Instance.PushMessageBox(m_DonateTenTip, gameObject, "ConfirmClick");
    }

    #region 公会祭坛升级
    /// <summary>
    /// 公会祭坛升级请求
    /// </summary>
    /// <param name="times"></param>
    /// <param name="type"></param>
    private void Send_Guild_Update_Buff(int times,int type)
    {
        // The buff is read from m_CurType, not from the type parameter; the two are equal when the
        // call comes from ConfirmClick.
        GuildBuffTableData buffinfo = Table<GuildBuffTableData>.GetProperty(GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        //防止时间差
        if (SociatyInfo.Instance.GuildInfo.Guild.Level != SociatyInfo.Instance.GuildMaxLevel() && buffinfo.Grade == SociatyInfo.Instance.GuildInfo.Guild.Level && b_IsMax[m_CurType - 1])
        {
            // Reached when the guild is below max level, the buff grade equals the guild level,
            // and Init has marked this buff Max. No packet is sent in that case.
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBuffMax"));
            return;
        }

        CPacket packet = new CPacket();
        C2S_Guild_Update_Buff info = new C2S_Guild_Update_Buff();
        // times and type carry the donation count and the 1-based buff index set by the donate
        // handler.
        info.times = times;
        info.type = type;
        packet.AddBsonPacket(info, PacketType.Guild_Update_Buff);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// 公会祭坛升级回应
    /// </summary>
    /// <param name="packet"></param>
    private void Recv_Guild_Update_Buff(CPacket packet)
    {
        m_UpdateBuffRecv = packet.GetBsonPacket<S2C_Guild_Update_Buff>();
        // Result 0 applies the donation locally, result 1 reports too few coins, and result 2 or
        // any other value changes nothing.
        switch (m_UpdateBuffRecv.result)
        {
            case 0:
                // The local update runs only while the guild level is at most GuildMaxLevel.
                if (SociatyInfo.Instance.GuildInfo.Guild.Level <= SociatyInfo.Instance.GuildMaxLevel())
                {
                    UpdateExp();
                }                
                
                break;
            case 1:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildContributeCoinNot"));
                break;
            case 2:
                break;
        }
    }

    private void UpdateExp()
    {
        //计算得到的经验=+本次捐献所得经验
        int getexp =  m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeGetExp1").Note : Table<GlobalTableData>.GetProperty("GuildContributeGetExp10").Note;

        // New total experience for the buff. For example, a stored 80 plus 50 gained gives 130,
        // before CalcluExp splits it across levels.
        int curexp = GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[m_CurType - 1] + getexp;

        //帮贡改变
        int conntriube = m_CurTime == 1 ? Table<GlobalTableData>.GetProperty("GuildContributeCoin1").Note:Table<GlobalTableData>.GetProperty("GuildContributeCoin10").Note;

        // The local coin balance drops by the same cost the donate handler checked, chosen by the
        // same m_CurTime test.
        GuildUIWithJoin.Instance.OwnMember.GuildCoinNum -= conntriube;

        // This uses integer division: a cost of 100 at 50 percent gives 50, but a cost of 1 at 50
        // percent gives 0.
        int appointSum = conntriube * Table<GlobalTableData>.GetProperty("GuildContributeCoin").Note/100;

        //任免
        GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint += appointSum;

        //贡献
        GuildUIWithJoin.Instance.OwnMember.Message.AppointSum += appointSum;

        //顶部导航刷新任免贡献
        TopInfoUI.Instance.UpdateGuildCoin();
        TopInfoUI.Instance.UpdateAppointLabel();        
        
        //更新成员显示界面
        GuildUIWithJoin.Instance.RefreshAllSlot();

        // Experience is applied before Init, so Init redraws the new ID and remainder and can show
        // the fight-ratio popup for a level gained.
        CalcluExp(curexp);

        Init();
    }

    /// <summary>
    /// 递归计算当前经验值是否需拆分进行升级操作
    /// </summary>
    /// <param name="getexp">总的经验值</param>
    private void CalcluExp(int getexp)
    {
        // While the total reaches UpExp, the buff ID steps to the next table row and the remainder
        // is stored. For example, with UpExp 100 then 120 and a total of 250, the first pass
        // leaves 150 at the next ID and the recursion leaves 30 at the ID after that.
        GuildBuffTableData info = Table<GuildBuffTableData>.GetProperty(
                    GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);

        //需要升级
        if (getexp >= info.UpExp)
        {
            // The next grade is found by ID + 1, so successive grades are read as consecutive
            // table IDs.
            GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]++;

            //本级经验值=获得的经验值-所需升级到达经验值
            getexp -= info.UpExp;
            GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[m_CurType - 1] = getexp;

            //升级
            info = Table<GuildBuffTableData>.GetProperty(
                   GuildAtlarUIManager.Instance.AtlarInfo.BuffID[m_CurType - 1]);
        }
        else
        {
            GuildAtlarUIManager.Instance.AtlarInfo.BuffExps[m_CurType - 1] = getexp;
        }

        //计算升级所剩余经验值是否还可至2级
        if (info != null && getexp >= info.UpExp)
        {
            CalcluExp(getexp);
        }
    }
    #endregion
}
