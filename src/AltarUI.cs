/*
 * Shows the detail popup for one altar and starts attack or occupy requests from it. Show fills
 * the labels from the altar's table row and server data. It picks the Attack or Occupy button by
 * whether a guild holds the altar, then restarts CountDown for that altar's cooldown. Cooldown
 * deadlines live in _cool, indexed by altar Id minus the first table row's ID, and are compared
 * against timeNow, a whole-second clock. StartAttack and Expel set a new deadline and send the war
 * start request, while StartOccupy sends the occupy request without a cooldown.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

public class AltarUI : MonoBehaviour
{
    public static AltarUI Instance;
    public UILabel StaticLabel_Product;
    public UILabel StaticLabel_Occupy;
    public UILabel StaticLabel_Guild;
    public UILabel StaticLabel_Attack;
    public UILabel StaticLabel_BtnOccupy;
    public UILabel StaticLabel_AttackInner;
    public UILabel Label_AltarName;
    public UILabel Label_Product;
    public UILabel Label_Occupy;
    public UILabel Label_Guild;
    public UILabel Lbl_CoolTime;
    public UIButton Btn_Attack;
    public UIButton Btn_Occupy;

    //是否占领 0为攻击1为占领
    public int Is_Occupy;
    /// <summary>
    /// The altar from the latest Show call; every handler below reads this one.
    /// </summary>
    private Altar_Info _info;

    public Altar_Info Info
    {
        get { return _info; }
        set { _info = value; }
    }

    #region 计时器

    /// <summary>
    /// Whole seconds since startup, reset in Start and Show and then advanced by one on each
    /// CountDown tick. The _cool array below holds absolute deadlines on this clock, one per altar,
    /// so altar Ids must lie within 100 of the first table row's ID.
    /// </summary>
    private int timeNow;
    //记录祭坛的冷却时间
    int[] _cool = new int[100];
    #endregion
    void Awake()

    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        StaticLabel_Guild.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_TheGuild");
        StaticLabel_Occupy.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_Occupy");
        StaticLabel_Product.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_AltarInfor");
        StaticLabel_Attack.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_Attack"); 
        StaticLabel_AttackInner.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_Attack");
        StaticLabel_BtnOccupy.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_Attack");
        // The popup starts hidden; only Show makes it visible.
        Hide();
        timeNow = (int)Time.realtimeSinceStartup;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {

    }

    /// <summary>
    /// 显示祭坛的状态,数据加载完成后会发送请求并显示
    /// </summary>
    /// <param name="info"></param>
    public void Show(Altar_Info info)
    {
        WarInfoUI.Instance.StartAllCount();
        gameObject.SetActive(true);
        _info = info;
        Label_AltarName.text = Table<GuildAltarBattleTableData>.GetProperty(info.Id).Name;
        // The format gets the reward count and the row's Time divided by 60, so a Time of 1800
        // appears as 30.
        Label_Product.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_AltarInforTime"),
            Table<GuildAltarBattleTableData>.GetProperty(info.Id).BaseRewardNum,
            Table<GuildAltarBattleTableData>.GetProperty(info.Id).Time / 60);
        if (!string.IsNullOrEmpty(info.occupatUserName))
        {
            Label_Occupy.text = info.occupatUserName;
        }
        else
        {
            Label_Occupy.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");
        }
        if (!string.IsNullOrEmpty(info.occupatGuildName))
        {
            Label_Guild.text = info.occupatGuildName;
        }
        else
        {
            Label_Guild.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");
        }
        //计时开始
        timeNow = (int)Time.realtimeSinceStartup;

        // Attacking is disabled when the player, or the player's guild, already holds this altar.
        if (_info.occupantUserId == UserInfo.Instance.UserInfoData.kakaoid || _info.occupatGuildId == SociatyInfo.Instance.GuildInfo.Guild.UID)
        {
            Btn_Attack.isEnabled = false;
        }
        else
        {
            Btn_Attack.isEnabled = true;
        }
        // A missing guild id, or "-1", marks a free altar, so the Occupy button replaces Attack.
        if (string.IsNullOrEmpty(_info.occupatGuildId) || _info.occupatGuildId.Equals("-1"))
        {
            Btn_Attack.gameObject.SetActive(false);
            Btn_Occupy.gameObject.SetActive(true);
        }
        else
        {
            Btn_Attack.gameObject.SetActive(true);
            Btn_Occupy.gameObject.SetActive(false);
        }

        // Started by name so it can be stopped by name. Any earlier CountDown run is stopped
        // here, so only one runs when the view is reopened.
        StopCoroutine("CountDown");
        StartCoroutine("CountDown", info.Id);
    }

        /// <summary>
        /// 冷却时间计时器
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IEnumerator CountDown(int id)
    {
        // There are three states. On the player's own altar Attack stays off, an expired deadline
        // turns it on, and a pending deadline shows the cooldown label instead.
        if (_info.occupantUserId == UserInfo.Instance.UserInfoData.kakaoid)
        {
            Lbl_CoolTime.gameObject.SetActive(false);
            StaticLabel_Attack.gameObject.SetActive(true);
            Btn_Attack.isEnabled = false;
        }
        else if (_cool[id - Table<GuildAltarBattleTableData>.DataList[0].ID] - timeNow <= 0)
        {
            Lbl_CoolTime.gameObject.SetActive(false);
            StaticLabel_Attack.gameObject.SetActive(true);
            Btn_Attack.isEnabled = true;
        }
        else
        {
            Lbl_CoolTime.gameObject.SetActive(true);
            StaticLabel_Attack.gameObject.SetActive(false);
            Btn_Attack.isEnabled = false;
        }
        // Each tick shows the remaining seconds and then advances timeNow. Example: deadline 1000
        // and timeNow 940 show 60, then 59, and so on. After the tick that shows 1, timeNow
        // reaches 1000, Attack is enabled and the loop ends.
        while (_cool[id - Table<GuildAltarBattleTableData>.DataList[0].ID] - timeNow > 0)
        {
            Lbl_CoolTime.text = GameUtil.GetTimeString(_cool[id - Table<GuildAltarBattleTableData>.DataList[0].ID] - timeNow);
            timeNow++;
            if (_cool[id - Table<GuildAltarBattleTableData>.DataList[0].ID] - timeNow <= 0)
            {
                Lbl_CoolTime.gameObject.SetActive(false);
                Btn_Attack.isEnabled = true;
                StaticLabel_Attack.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(1);
        }
    }



    

    /// <summary>
    /// 攻击 并判断是否已经被抢占
    /// </summary>
    public void OnClickAttack()
    {
        // The checks run in order: a valid PvP team, not the player's own altar, and not an altar
        // of the player's guild. Each failure shows a message and stops.
        if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage ("_valueHeroGuildWar_CheckMember") , gameObject, "Hide");
            return;
        }
        if (_info.occupantUserId == UserInfo.Instance.UserInfoData.kakaoid)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_AttackUI_Error1"), gameObject, "Hide");
            return;
        }

        if (_info.occupatGuildId == SociatyInfo.Instance.GuildInfo.Guild.UID)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_AttackUI_Error2"), gameObject, "Hide");
            return;
        }

        // If the player already holds any altar, a two-choice dialog with StartAttack and Expel as
        // its callbacks replaces the direct attack.
        foreach (Altar_Info info in GuildWar.Instance.WarList.altars_list)
        {
            if (info.occupantUserId == UserInfo.Instance.UserInfoData.kakaoid)
            {
                MessageBoxUI.Instance.PushGuildNewWarMsg(StartAttack, Expel, InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackUI_ZL"), InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackUI_QZ"), InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackUI_Again"));
                return;
            }
        }
        gameObject.SetActive(false);
        StartAttack();
    }

    void Expel()
    {
        // Marks this request as the expel path; StartAttack sets 0 for the same request.
        Is_Occupy = 1;
        // A deadline at or after timeNow blocks the request with a cooldown message.
        if (_cool[_info.Id - Table<GuildAltarBattleTableData>.DataList[0].ID] - timeNow >= 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_AttackUI_AttackCD"), gameObject, "Hide");
            return;
        }
        // The new deadline is the cooldown note added to timeNow, so a note of 300 at timeNow 1200
        // gives 1500. It is stored before the request is sent.
        _cool[_info.Id - Table<GuildAltarBattleTableData>.DataList[0].ID] = GlobalTable.GetNote("NewGuildBattle_cooldown") + timeNow;
        PvpTeamManager.Instance.Sen_C2S_War_Start(_info.Id);
    }

    void StartAttack()
    {
        // Unlike Expel, this closes the popup first, so a cooldown message appears with the popup
        // already hidden.
        gameObject.SetActive(false);
        Is_Occupy = 0;
        if (_cool[_info.Id - Table<GuildAltarBattleTableData>.DataList[0].ID] - timeNow >= 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_AttackUI_AttackCD"), gameObject, "Hide");
            return;
        }
        _cool[_info.Id - Table<GuildAltarBattleTableData>.DataList[0].ID] = GlobalTable.GetNote("NewGuildBattle_cooldown") + timeNow;
        PvpTeamManager.Instance.Sen_C2S_War_Start(_info.Id);
    }

    public void OnClickOccupy()
    {
        // A team that fails validation closes the popup before the message is shown.
        if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam))
        {
            Hide();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroGuildWar_CheckMember"), gameObject, "Hide");
            return;
        }
        foreach (Altar_Info info in GuildWar.Instance.WarList.altars_list)
        {
            if (info.occupantUserId == UserInfo.Instance.UserInfoData.kakaoid)
            {
                // StartOccupy and Hide are passed to the dialog by name together with this
                // gameObject, so renaming either method breaks the confirm or cancel choice.
                MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackUI_Empty"), gameObject, "StartOccupy",
                    InGameMessageTable.GetPropertyFromLanguage("GuessConfirm"), gameObject, "Hide", InGameMessageTable.GetPropertyFromLanguage("GuessCancel"));
                return;
            }
        }
        gameObject.SetActive(false);
        StartOccupy();
    }

    void StartOccupy()
    {
        // Occupying sets no cooldown; the altar Id goes straight to WarInfoUI's occupy request.
        WarInfoUI.Instance.Send_C2S_War_Occupy(_info.Id);
    }

    void FixedUpdate()
    {

    }
}
