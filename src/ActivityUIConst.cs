/*
 * Shared names for the activity screens: three reward state names, the ActivityType values that
 * ActivityInfo compares against reward table rows, and the tab sprite names collected in
 * TabSpriteName. Changing a string here changes it for every reader of these constants.
 */
using UnityEngine;

public class ActivityUIConst
{
    /// <summary>
    /// Compared as strings, the leading a, b and c put CAN_GAIN first, NOT_GAIN second and GAINED
    /// last.
    /// </summary>
    public const string GAINED_REWARD_NAME = "cGainedReward";
    public const string CAN_GAIN_REWARD_NAME = "aGainReward";
    public const string NOT_GAIN_REWARD_NAME = "bNotGainReward";

    public enum ActivityType
    {
        /// <summary>
        /// None is -1, so FirstRecharge is 0 and each later member is one more, up to FirstAward at
        /// 19; inserting or removing a member shifts the value of every member after it.
        /// </summary>
        None = -1,
        FirstRecharge,         //首冲
        FreshMan,               //新手登入
        WeeklyCard,             //7日卡
        CumulativeRecharge,     //累充
        VipReward,              //Vip奖励领取
        GrowthFund,             //成长基金(新加)
        ActiveReward,           //活跃度奖励(新加)
        RechargeRebate,         //充值返利
        GetKey,                 //领取关卡
        LevelReward,            //等级奖励
        VipSignReward,          //Vip签到奖励
        FightLabel,              //战姬标签
        EveryDayRecharge,            //单日累充
        RechargeGift,               //充值好礼
        YearlyCard,                 //月卡
        VipBag,                      //VIP礼包
        ConsumeRecharge,            // 消费返利
        LongCumulativeRecharge,     // 长期累计限时充值
        CumulativeOnline,      // 累積上線獎勵
        FirstAward,
    }

    public const string FIRST_RECHARGE_SPRITE_NAME = "icon_menu";         //首冲
    public const string FRESH_MAN_SPRITE_NAME = "icon_menu_event";        //新手登入
    public const string WEEKLY_CARD_SPRITE_NAME = "window_icon_ticket";            //7日卡
    public const string YEARLY_CARD_SPRITE_NAME = "shop_score";             //月卡（年卡）

    public const string RECHARGE_REBATE_SPRITE_NAME = "icon_menu_coupon";     //充值返利
    public const string VIP_REWARD_SPRITE_NAME = "icon_hero";      //Vip奖励领取

    public const string GROWTH_FUND_SPRITE_NAME = "";        //成长基金
    public const string ACTIVE_REWARD_SPRITE_NAME = "";       //活跃度奖励

    /// <summary>
    /// CONSUME_RECHARGE_SPRITE_NAME uses this same sprite name.
    /// </summary>
    public const string CUMULATIVE_RECHARGE_SPRITE_NAME = "icon_saodang";       //累充
    public const string GET_KEY_SPRITE_NAME = "item_key_05";              //领取关卡
    public const string GRADE_SPRITE_NAME = "icon_crown_small";
    public const string VIP_SPRITE_NAME = "icon_menu_vip";
    public const string FIGHT_SPRITE_NAME = "icon_exp";
    public const string VIPBAG_SPRITE_NAME = "window_icon_giftbox";              //vip礼包
    public const string CONSUME_RECHARGE_SPRITE_NAME = "icon_saodang";       //消费返利
    public const string LONGCUMULATIVE_RECHARGE_SPRITE_NAME = "";     // 长期累计限时充值
    /// <summary>
    /// Holds 18 entries, indices 0 to 17, with the weekly card sprite at 2, 12 and 13 and
    /// icon_saodang at 7 and 16; since the entries are the constants above, editing a constant
    /// changes every entry that uses it.
    /// </summary>
    public static string[] TabSpriteName = new string[]
    {
        ActivityUIConst.FIRST_RECHARGE_SPRITE_NAME,       
        ActivityUIConst.FRESH_MAN_SPRITE_NAME,            
        ActivityUIConst.WEEKLY_CARD_SPRITE_NAME,                
        ActivityUIConst.RECHARGE_REBATE_SPRITE_NAME,      
        ActivityUIConst.VIP_REWARD_SPRITE_NAME,           
        ActivityUIConst.GROWTH_FUND_SPRITE_NAME,         
        ActivityUIConst.ACTIVE_REWARD_SPRITE_NAME,      
        ActivityUIConst.CUMULATIVE_RECHARGE_SPRITE_NAME,
        ActivityUIConst.GET_KEY_SPRITE_NAME,
        ActivityUIConst.GRADE_SPRITE_NAME,
        ActivityUIConst.VIP_SPRITE_NAME,
        ActivityUIConst.FIGHT_SPRITE_NAME,
        ActivityUIConst.WEEKLY_CARD_SPRITE_NAME,                
        ActivityUIConst.WEEKLY_CARD_SPRITE_NAME,                
        ActivityUIConst.YEARLY_CARD_SPRITE_NAME,                
        ActivityUIConst.VIPBAG_SPRITE_NAME,
        ActivityUIConst.CONSUME_RECHARGE_SPRITE_NAME,       //消费返利
        ActivityUIConst.LONGCUMULATIVE_RECHARGE_SPRITE_NAME,       //长期累计限时充值
    };
}
