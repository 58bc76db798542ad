/*
 * Skill upgrade window for one hero. Awake stores Instance and deactivates the object. Show stores
 * the hero, sets the titles and calls UpdateUI, which fills one slot per skill and shows the
 * friendship points. Slot rows call Send_C2S_Hero_Skill_Upgrade. On success, the reply writes the
 * new grade into both this hero object and HeroInven's copy, refreshes the slots and user info,
 * shows the effect for 1.5 seconds and updates the fight ratio. A gem-checked skill reset request
 * is also built here.
 */
using UnityEngine;


public class HeroSkillUpgradeUI : MonoBehaviour
{
    public static HeroSkillUpgradeUI Instance;

    public UILabel LabelReset;
    public UILabel _label_NameTitle;
    public UILabel _label_Name;
    public UILabel _staticLabel_Tip1;
    public UILabel _staticLabel_Tip2;

   
    private HeroInfo _heroInfo;

    public UILabel _label_HeartCount;

    public HeroSkillUpgradeSlotUI[] _skillSlotUI;

    public GameObject SkillUpgradeEffect;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        // Because the object is deactivated here, Start waits until the first activation by Show.
        // The labels and the upgrade reply handler are set up only from then on.
        gameObject.SetActive(false);
    }

    void Start()
    {
        _staticLabel_Tip1.text = InGameMessageTable.GetPropertyFromLanguage("HeroSkillUpgradeUI.Tip1");
        _staticLabel_Tip2.text = InGameMessageTable.GetPropertyFromLanguage("HeroSkillUpgradeUI.Tip2");
        LabelReset.text = InGameMessageTable.GetPropertyFromLanguage("Skill_Reset");
        PacketManager.Instance.AddPacket(PacketType.Hero_Skill_Upgrade, Recv_S2C_Hero_Skill_Upgrade);
    }

    public void Show(HeroInfo heroInfo)
    {
        _heroInfo = heroInfo;

        gameObject.SetActive(true);
        _label_NameTitle.text = heroInfo.tableData.Title;
        _label_Name.text = heroInfo.tableData.Name;
        UpdateUI();
    }

    public void UpdateUI()
    {
        for (int i = 0; i < _skillSlotUI.Length; ++i)
        {
            // Slots beyond SkillCount are hidden. With SkillCount 3 and four slots, the fourth is
            // hidden.
            if (i < _heroInfo.tableData.SkillCount)
            {
                // Each slot gets the table data for the hero's current grade of that base skill.
                SkillTableData data = _heroInfo.GetSkillDataFromGrade(_heroInfo.tableData.SkillID[i],_heroInfo.GetSkillGrade( _heroInfo.tableData.SkillID[i]));

                _skillSlotUI[i].gameObject.SetActive(true);
                _skillSlotUI[i].SetSkillData(_heroInfo.tableData.SkillID[i], data, _heroInfo.level);
            }
            else
            {
                _skillSlotUI[i].gameObject.SetActive(false);
            }
        }

        _label_HeartCount.text = UserInfo.Instance.UserInfoData.friendship_point.ToString("#,##0");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClockButtonClick()
    {
        this.Hide();
    }

    public void BuyGem()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.BuyGem();
        }
    }
    #region Hero_Skill_Reset

    public void Send_Hero_Skill_Reset()
    {
        CPacket send_packet = new CPacket();

        C2S_Hero_Skill_Reset c2s_packet = new C2S_Hero_Skill_Reset();
        // The reset targets HeroInven's active hero, not the hero passed to Show.
        c2s_packet.hero_uid = HeroInven.Instance.ActiveHero.uid;

        send_packet.AddBsonPacket(c2s_packet, PacketType.Hero_Skill_Reset);

        ClientSocket.Instance.SendPacketWaitRequest(send_packet);
    }

    private void OnClickSkillResetConfirm()
    {
        // The gem count is compared with the global SkillResetNeedJewel value. When gems fall
        // short, the message box offers BuyGem by name.
        if (UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("SkillResetNeedJewel").Note)
        {
            Send_Hero_Skill_Reset();
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject, "BuyGem", InGameMessageTable.GetPropertyFromLanguage("SkillResetBuyGemOk"));
        }
    }
    

    public void OnClickSkillResetBtn()
    {
        HeroUIInfo.Instance.OnClickSkillReset();
    }

    #endregion

    #region Hero_Skill_Upgrade

    public void Send_C2S_Hero_Skill_Upgrade(int baseSkillID)
    {
        // The fight ratio is captured before the request, while the skill grades are still the old
        // ones.
        FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(_heroInfo);

        CPacket send_packet = new CPacket();

        C2S_Hero_Skill_Upgrade c2s_packet = new C2S_Hero_Skill_Upgrade();
        c2s_packet.hero_uid = _heroInfo.uid;
        c2s_packet.skill_table_id = baseSkillID;

        send_packet.AddBsonPacket(c2s_packet, PacketType.Hero_Skill_Upgrade);

        ClientSocket.Instance.SendPacketWaitRequest(send_packet);
    }

    private void Recv_S2C_Hero_Skill_Upgrade(CPacket packet)
    {
        S2C_Hero_Skill_Upgrade s2cPacket = packet.GetBsonPacket<S2C_Hero_Skill_Upgrade>();

        switch ((HeroSkillUpgradeResult)s2cPacket.result)
        {
            case HeroSkillUpgradeResult.kSuccess:
                // skill_list is keyed by the base skill table ID, and the new grade overwrites the
                // old one.
                _heroInfo.skill_list[s2cPacket.skill_table_id] = s2cPacket.skill_grade;

                // HeroInven's record for the same uid is updated as well when found, so both views
                // show the new grade.
                var heroInfo = HeroInven.Instance.GetHeroInfo(_heroInfo.uid);
                if (heroInfo != null)
                {
                    heroInfo.skill_list[s2cPacket.skill_table_id] = s2cPacket.skill_grade;
                }
                UpdateUI();
                UserInfo.Instance.SendUserInfo(false);
                ShowSkillUpgradeEffect();
                FightRatioUI.Instance.SetSkillUpFightRatio(s2cPacket.skill_table_id, heroInfo);
                break;

            case HeroSkillUpgradeResult.kNotEnoughHeart:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroSkillUpgradeResult.kNotEnoughHeart"));
                break;

            case HeroSkillUpgradeResult.kMaxGrade:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroSkillUpgradeResult.kMaxGrade"));
                break;

            default:
                // Unknown results show the raw code.
                MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code{0}", s2cPacket.result));
                break;
        }
    }

    private void ShowSkillUpgradeEffect()
    {
        SkillUpgradeEffect.SetActive(true);

        // disableEffect runs by name after 1.5 seconds. Each success schedules its own call.
        Invoke("disableEffect", 1.5f);
    }
    private void disableEffect()
    {
        SkillUpgradeEffect.SetActive(false);
    }

    #endregion
}
