/*
 * Message payload types for a client-server game protocol. C2S_ classes are requests the client
 * sends, and S2C_ classes are server replies or pushes, usually paired by the same suffix. They
 * cover arena and team PvP, resource-mine PvP, the shop and in-app purchases, a dragon shop,
 * viewing another player's heroes, and town battles. Most types are bags of public fields. A few
 * (pvpteamhero, SomeoneInfo, TownObjectInfo, S2C_Town_Info, S2C_Town_Battle_Start) put a field
 * behind a property whose setter also resolves table rows or derived values, so the cached data
 * follows whichever id or array was last assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class S2C_PAKillCountInfo
{
    public int user_uid;
    public int kill_count;
}

/// <summary>
/// One player's end-of-match row; S2C_PAEnd carries an array of these in end_userinfo_list.
/// </summary>
public class PAEndUserInfo
{
    public int user_uid;
    /// <summary>
    /// Starts as an empty string, so reading it before any assignment gives "" rather than null.
    /// </summary>
    public string nick_name = string.Empty;
    public int get_score;
    public int rank;
    public int kill_count;
    public int death_count;
    public int before_score;
    public int assist_count;
    public int get_battle_point;
    public int eventGartherItemCount;
}

public class S2C_PAEnd
{
    public int result;
    public PAEndUserInfo[] end_userinfo_list;
    public int total_rank_score;
}

public class C2S_PAOut
{
    public int user_uid;
}
public class S2C_PAOut
{
    public int result;
    public int user_uid;
}


/// <summary>
/// Shared row shape for the arena rank list, the arena group rank list and both team rank lists
/// below.
/// </summary>
public class Rank_Info
{
    public int rank;
    public string profile_url;
    public string nickname;
    public string user_id;
    public int point;
    public int level;
    public int country;
    public int grade; //내전에서는 티어 model id  
    public int power;
    public int leader_table_id;
    public bool online;
    public int VipLevel;
    public int AwakeLevel;
}

/// <summary>
/// Asks for one window of the ranking, bounded by start_rank and end_rank.
/// </summary>
public class C2S_PARankList
{
    public int start_rank;
    public int end_rank; //20명
}

public class S2C_PARankList
{
    public int result;
    public Rank_Info[] pvp_arena_rank_list;
}

public class C2S_PAGroupRankList
{
    public int start_rank;
    public int end_rank; //20명
}

public class S2C_PAGroupRankList
{
    public int result;
    public Rank_Info[] pvp_arena_group_rank_list;
}



/// <summary>
/// Has no fields, so the message type alone is the request.
/// </summary>
public class C2S_PvpArenaPreSeasonInfo
{
}
public class S2C_PvpArenaPreSeasonInfo
{
    public int result;
    public int pre_season_rank;
    public int pre_season_point;
    public int pre_season_group_rank;
    public int pre_season_grade;
    /// <summary>
    /// Rewards come split into a total-ranking array and a group-ranking array, each item a table
    /// id with a count.
    /// </summary>
    public PvpArenaPreRewardList pre_season_reward_items;
}

public class PvpArenaPreRewardList
{
    public PvpArenaPreRewardItem[] total;
    public PvpArenaPreRewardItem[] group;
}

public class PvpArenaPreRewardItem
{
    public int table_id;
    public int count;
}


public class C2S_GetPvpArenaPreSeasonReward
{
}
public class S2C_GetPvpArenaPreSeasonReward
{
    public int result;
    public int rewardResult;
}

// pvp battle

public class S2C_PvpArenaCreateBuff
{
    public int buffId;
}
public class C2S_PvpArenaGetBuff
{
    public int user_uid;
    public int user_herouid;
}
public class S2C_PvpArenaGetBuff
{
    public int buffId;
    public int user_uid;
    public int user_herouid;
}

/// <summary>
/// Same shape and codes as C2S_PvpTeamRewardList; the reply lists RewardListItem rows.
/// </summary>
public class C2S_PvpArenaRewardList
{
    public int rank_type;     //1=solo, 2=team
    public int rank_grade;   //None=0, Bronze, Silver, Gold, Diamond, Challenger
}

public class S2C_PvpArenaRewardList
{
    public int result;
    public RewardListItem[] reward_item;
}


/// <summary>
/// Scoreboard update holding one PAUserScoreData per user, matched by user_uid.
/// </summary>
public class S2C_PABattleScore
{
    public PAUserScoreData[] user_data;
}

public class PAUserScoreData
{
    public int user_uid;
    public int score;
    public int status;
}

public class S2C_Pvp_Arena_GetEventGatherItem
{
    public int eventGartherItemCount;
}
#region ---------------------- PVP 보상 관련 ----------------------
/// <summary>
/// The server message and the client request here carry the same two fields: a user uid plus one of
/// that user's hero uids.
/// </summary>
public class S2C_Pvp_Arena_Battle_ChangeIdle
{
    public int user_uid;
    public int user_herouid;
}

public class C2S_Pvp_Arena_Battle_ChangeIdle
{
    public int user_uid;
    public int user_herouid;
}

public class C2S_Pvp_Arena_Battle_Extend
{
    public int apply_useruid;
}

/// <summary>
/// is_ready and isBot also appear in S2C_Pvp_Arena_Battle_ApplyStart.
/// </summary>
public class S2C_Pvp_Arena_Battle_Extend
{
    public int result;
    public bool is_ready;
    public bool isBot;
}
#endregion

#region ---------------------- PVP 로비 소환관련 ----------------------
/// <summary>
/// Identifiers are strings in this request, while the reply returns apply_useruid as an int.
/// </summary>
public class C2S_Pvp_Arena_Battle_ApplyStart
{
    public string uid;
    public string apply_uid;
    public string target_uid; //내전. 게스트인 경우 보낸다.
    public bool isAuto;
}

public class S2C_Pvp_Arena_Battle_ApplyStart
{
    public int result; //실패=0, 성공=1
    public bool is_ready;
    public int apply_useruid;
    public bool isBot;
}

public class C2S_Pvp_Arena_Battle_CheckRoom
{
    public string uid;
    public int pvp_grade;
}

public class S2C_Pvp_Arena_Battle_CheckRoom
{
    /// <summary>
    /// Unlike the other result codes in this region, 2 is also possible here, for a player already
    /// in PvE.
    /// </summary>
    public int result; //실패=0, 성공=1, pVE중=2
    public int end_time_seconds; // 대기에서 배틀종료시간
    public int apply; // 참여인원
    public bool is_ready;
}

public class C2S_Pvp_Arena_Battle_CancelRoom
{
    public int user_id;
}

public class S2C_Pvp_Arena_Battle_CancelRoom
{
    public int result; //실패=0, 성공=1
}

public class C2S_Pvp_Arena_Battle_Someone
{
    public string user_name;    //호스트 이름
    public string target_name;  //게스트 이름
}

public class S2C_Pvp_Arena_Battle_Someone
{
    public int result; //실패=0, 성공=1
    public string target_uid; //내전. 게스트이면 받는다.
}

public class C2S_Pvp_Arena_Battle_Response
{
    public string apply_uid;
    public int response; //호스트의 응답. yes=1, no=0
}

/// <summary>
/// pvp_ip and pvp_port describe the host and are filled for the guest side, per the field comments.
/// </summary>
public class S2C_Pvp_Arena_Battle_Response
{
    public int result; //실패=0, 성공=1
    public string pvp_ip; //호스트 ip. 게스트면 보낸다.
    public int pvp_port; //호스트 port. 게스트면 보낸다.
    public string userid; //내전 게스트 userid
}

public class S2C_Pvp_Arena_Battle_Apply
{
    public string apply_nickname;
    public string apply_uid;
}
#endregion

#region ---------------------- PVP 소모품 사용 관련 ----------------------
public class C2S_Pvp_Arena_Battle_Use
{
    public int[] portion_uids;
}

public class S2C_Pvp_Arena_Battle_Use
{
    public int result; //실패=0, 성공=1
}

/// <summary>
/// time is a float here, while the server's S2C_Pvp_Arena_Battle_SummonHero carries time as an int.
/// </summary>
public class C2S_Pvp_Arena_Battle_SummonHero
{
    public int user_id;
    public int user_herouid;
    public int summonid;
    public float time;
    public int hp;
    public int summonuid;   // 소환수 고유넘버
}

public class S2C_Pvp_Arena_Battle_SummonHero
{
    public int result; //실패=0, 성공=1
    public int user_id;
    public int user_herouid;
    public int summonid;
    public int time;
    public int hp;
    public int summonuid;   // 소환수 고유넘버
}

public class C2S_Pvp_Arena_Battle_UseGemSummon
{
    public int hero_Id;
}

public class S2C_Pvp_Arena_Battle_UseGemSummon
{
    public int result; //실패=0, 성공=1
    public int hero_Id;
}
#endregion

#region ---------------------- PVP KILL 관련 ----------------------
/// <summary>
/// A kill is identified by two pairs: the victim's user uid and hero uid, and the attacker's user
/// uid and hero uid.
/// </summary>
public class S2C_Pvp_KillHero
{
    public int target_uid;
    public int target_herouid;
    public int attacker_uid;
    public int attacker_herouid;
}

public class C2S_SummonHeroDead
{
    public int summonherouid;
    public int user_id;
}
#endregion

#region -------------- PVP Enemy Bot Mark Ending ---------------
/// <summary>
/// The client reports the outcome of a match against a bot. The reply returns the new total rank
/// score plus the score and honor gained.
/// </summary>
public class C2S_Pvp_Arena_Battle_enemybot_end
{
    public bool bWin;
    public int kill_count;
    public int death_count;
}

public class S2C_Pvp_Arena_Battle_enemybot_end
{
    public int result;
    public int total_rank_score;
    public int get_score;
    public int get_honor;
}
#endregion

/// <summary>
/// Has no C2S_ or S2C_ prefix, so it is a client-side record holding the killer and victim names,
/// two counters and a flag.
/// </summary>
public class KillTip
{
    public string killName;
    public string deadName;
    public int killContinueCount;
    public int KillMuchCount;
    public bool isShutDown;
}

#region ---------------------- PVP 팀전 ----------------------

public class C2S_PvpTeamInfo
{
}

public class S2C_PvpTeamInfo
{
    public int result;
    /// <summary>
    /// Although marked nullable, it is a plain int, so it stays at its default of 0 whenever
    /// nothing sets it.
    /// </summary>
    public int cur_season_group;  //nullable
    public int cur_season_rank;
    public int cur_season_total_user_count;
    public int cur_season_point;
    public int cur_season_win_count;
    public int cur_season_play_count;
    public int team_power;   //전투력
    public int pvp_play_point;
    public int next_charge_pvp_play_point_seconds;
    public int cur_season_end_seconds;
    public int next_season_start_seconds;
    public int pre_season_reward;
    public int cur_season_group_rank;
    public int cur_season_lose_count;
    public int cur_season_group_total_user_count;
}

public class C2S_PvpTeamPreSeasonInfo
{
}

public class S2C_PvpTeamPreSeasonInfo
{
    public int result;
    public int pre_season_rank;
    public int pre_season_point;
    public int pre_season_group_rank;
    public int pre_season_grade;
    public PvpTeamPreRewardList pre_season_reward_items;
}

public class PvpTeamPreRewardList
{
    public PvpTeamPreRewardItem[] total;
    public PvpTeamPreRewardItem[] group;
}

public class PvpTeamPreRewardItem
{
    public int table_id;
    public int count;
}


public class C2S_GetPvpTeamPreSeasonReward
{
}

public class S2C_GetPvpTeamPreSeasonReward
{
    public int result;
}


/// <summary>
/// user_uid and enemy_uid are strings, and portion_uids lists consumable uids as ints, the same
/// shape as in C2S_Pvp_Arena_Battle_Use.
/// </summary>
public class C2S_PvpTeamStart
{
    public string user_uid;
    public int[] portion_uids;
    public string enemy_uid;
}


/// <summary>
/// One opponent hero's full build: stats, skills, ten equipment slots, break, awake and fetter
/// values, and three specialization levels. Each level is held in a SecureInt slot, and the table
/// row for its current level is kept beside it.
/// </summary>
public class pvpteamhero
{
    public int hero_table_id;
    public int hero_level;
    public int hero_enchant;
    public int hero_hpPoint;
    public int consumedHP;
    public int Index;
    public Dictionary<int, int> skill_list;

    public ItemInfo weapon_info;
    public ItemInfo armor_info;
    public ItemInfo accessory_info;
    public ItemInfo attribute_info;

    public ItemInfo shieldInfo;
    public ItemInfo helmetInfo;
    public ItemInfo shoesInfo;

    public ItemInfo necklaceInfo;
    public ItemInfo ringInfo;
    public ItemInfo braceletInfo;

    public int breakLevel;
    public int AwakeLevel;
    public int FetterAtkRate;
    public int FetterDefRate;
    public int FetterHpRate;

    /// <summary>
    /// Slot order is fixed: 0 is attack, 1 is defense and 2 is hp. The attackLevel, defenseLevel
    /// and hpLevel setters write these slots.
    /// </summary>
    private SecureInt[]
        _specializeLevel =
            new SecureInt[3]; // [0:damageup, 1:damagedown, 2:hpup]

    /// <summary>
    /// Parallel to _specializeLevel by index. A slot is filled only when the matching level setter
    /// runs, so it holds the table row for the level most recently set through that property.
    /// </summary>
    public SpecializationTableData[] SpecializeData = new SpecializationTableData[3];

    /// <summary>
    /// Returns the backing array itself. Writing an element through it changes the stored level
    /// without refreshing SpecializeData, so use the level properties to keep both arrays in step.
    /// </summary>
    public SecureInt[] specializeLevel
    {
        get { return _specializeLevel; }
    }

    /// <summary>
    /// The getter reads slot 0 as an int. The setter stores any value at or below zero as 0, so
    /// setting -3 stores 0 and setting 5 stores 5. It then re-reads the table row for the stored
    /// level.
    /// </summary>
    public int attackLevel
    {
        get { return _specializeLevel[0]; }

        set
        {
            if (value <= 0)
            {
                _specializeLevel[0] = 0;
            }
            else
            {
                _specializeLevel[0] = (SecureInt) value;
            }

            // The lookup uses the clamped stored level, not the raw value. The category argument
            // is the slot index plus one: 1 for attack, 2 for defense, 3 for hp.
            SpecializeData[0] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[0], 1);
        }
    }

    public int defenseLevel
    {
        get { return _specializeLevel[1]; }

        // Same clamp-then-lookup as attackLevel, on slot 1 with category 2.
        set
        {
            if (value <= 0)
            {
                _specializeLevel[1] = 0;
            }
            else
            {
                _specializeLevel[1] = (SecureInt) value;
            }

            SpecializeData[1] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[1], 2);
        }
    }

    public int hpLevel
    {
        get { return _specializeLevel[2]; }

        // Same clamp-then-lookup as attackLevel, on slot 2 with category 3.
        set
        {
            if (value <= 0)
            {
                _specializeLevel[2] = 0;
            }
            else
            {
                _specializeLevel[2] = value;
            }

            SpecializeData[2] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[2], 3);
        }
    }
}

/// <summary>
/// Has exactly the same fields as S2C_PvpResStart; only the message type tells a team start from a
/// resource-mine start.
/// </summary>
public class S2C_PvpTeamStart
{
    /// <summary>
    /// Starts as an empty string, so a reply without a nickname reads "" and not null.
    /// </summary>
    public string match_user_nickname = string.Empty;
    public int result; //정상/ 나한테 pve중/ 상대방 pve중/ 토큰이슈로 날라감
    public pvpteamhero[] match_user_hero; //변신, 소환, 버프 영웅 결과
    public int end_time_seconds; // 배틀종료시간
    public int match_user_account_level;
    public int match_user_rank;
    public int match_user_power;
    public int attackPoint;
    public int defencePoint;
    public int hp;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}

/// <summary>
/// The mineId chosen here is sent again in C2S_PvpResEnd, together with the win flag and per-hero
/// consumed HP.
/// </summary>
public class C2S_PvpResStart
{
    public int mineId;
}

public class S2C_PvpResStart
{
    public string match_user_nickname = string.Empty;
    public int result; //정상/ 나한테 pve중/ 상대방 pve중/ 토큰이슈로 날라감
    public pvpteamhero[] match_user_hero; //변신, 소환, 버프 영웅 결과
    public int end_time_seconds; // 배틀종료시간
    public int match_user_account_level;
    public int match_user_rank;
    public int match_user_power;
    public int attackPoint;
    public int defencePoint;
    public int hp;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}

/// <summary>
/// HP one hero spent in the fight, keyed by heroIndex, and sent in the heros array of
/// C2S_PvpResEnd.
/// </summary>
public class HeroConsumedHp
{
    public int consumedHP;
    public int heroIndex;
}

public class C2S_PvpResEnd
{
    /// <summary>
    /// The win flag is an int here, not a bool as in C2S_Pvp_Arena_Battle_enemybot_end.
    /// </summary>
    public int is_win;
    public int mineId;
    public HeroConsumedHp[] heros;
}

public class S2C_PvpResEnd
{
    public int result;
}

public class C2S_PvpTeamEnd
{
    public int is_win;
}

public class S2C_PvpTeamEnd
{
    public int result;
    public int current_point;
    public int eventGartherItemCount;
}

public class C2S_PvpTeamCancel
{
}

public class C2S_PvpTeamRankList
{
    public int start_rank;
    public int end_rank; //20명
}

/// <summary>
/// The team rank list and the team group rank list replies both name their array
/// pvp_team_rank_list.
/// </summary>
public class S2C_PvpTeamRankList
{
    public int result;
    public Rank_Info[] pvp_team_rank_list; //mmlist
}

public class C2S_PvpTeamGroupRankList
{
    public int start_rank;
    public int end_rank; //20명
}

public class S2C_PvpTeamGroupRankList
{
    public int result;
    public Rank_Info[] pvp_team_rank_list; //mmlist
}

/// <summary>
/// One reward bracket, covering ranks from min_ranking to max_ranking or a percentage. It holds up
/// to three reward id and count pairs. The "nullable" ids are plain ints, so an unused pair reads
/// 0.
/// </summary>
public class RewardListItem
{
    public int rank_check_type;
    public int min_ranking;
    public int max_ranking;
    public int ranking_percent; //nullable;
    public int reward_item_id_1; //nullable
    public int reward_item_count_1;
    public int reward_item_id_2; //nullable
    public int reward_item_count_2;
    public int reward_item_id_3; //nullable
    public int reward_item_count_3;
}

public class C2S_PvpTeamRewardList
{
    public int rank_type; //1=solo, 2=team
    public int rank_grade; //None=0, Bronze, Silver, Gold, Diamond, Challenger
}

public class S2C_PvpTeamRewardList
{
    public int result;
    public RewardListItem[] reward_item;
}

/// <summary>
/// One battle-log entry: the opponent's id and nickname, the rank before and after the fight, when
/// it happened and whether this side won.
/// </summary>
public class PVPLogInfo
{
    public string userid;
    public string nickname;
    public int rank_from;
    public int rank_to;
    public int attacked_time_seconds; //공격한 시간 TimeHelper.UtcNow().ToUnixTimestampSeconds()
    public bool is_winner; //이겼나?
}

public class C2S_PvpTeamBattleLog
{
    /// <summary>
    /// Per the comment, false asks for the full log rather than only fights where this player
    /// attacked.
    /// </summary>
    public bool is_attacker; //전체:false
}

public class S2C_PvpTeamBattleLog
{
    public PVPLogInfo[] log_list;
}

public class S2C_Pvp_BeAttack
{
    public string player;
}

#endregion

//데이터 공유

public class C2S_GetShardMonsterNormal
{
    public int areaIndex;
    public int useType;
}

/// <summary>
/// Unlike the boss reply, this one also carries a type value along with the hero id and count.
/// </summary>
public class S2C_GetShardMonsterNormal
{
    public int result;
    public int type;
    public int heroId;
    public int getCount;
}

public class C2S_GetShardMonsterBoss
{
    public int areaIndex;
    public int useType;
}

public class S2C_GetShardMonsterBoss
{
    public int result;
    public int heroId;
    public int getCount;
}


public class C2S_ShopUI
{
}

/// <summary>
/// Shop state: per-product purchase counts, cool-downs, first-time groups, an appear_group
/// int-to-int map, normal events and event-store rows.
/// </summary>
public class S2C_ShopUI
{
    public int count;
    public ShopOverrideData[] override_datas;
    public int[] first_time_group;
    public Dictionary<int, int> appear_group;
    public Normal_Event[] normal_event;
    public ShopCoolTimeData[] cooltime_datas;
    public EventStoreTableData[] event_store_datas;
}

public class C2S_ShopUI_Purchase
{
    public bool buy_again;
    public int id;
    public bool isVerify;
}

public class S2C_ShopUI_Purchase
{
    public int result;
    public int count;
    public ShopProduct[] buy_items;
    public int cool_time;
    public int event_type;
    public bool isVerify;
    public int vip;
    public int rmb;
}

/// <summary>
/// Adds no fields. The subclass exists so an event purchase travels as its own message type with
/// the same payload as a normal purchase.
/// </summary>
public class C2S_ShopUI_EventPurchase : C2S_ShopUI_Purchase
{
}

/// <summary>
/// Mirrors C2S_ShopUI_EventPurchase: the normal purchase reply under a distinct type.
/// </summary>
public class S2C_ShopUI_EventPurchase : S2C_ShopUI_Purchase
{
}


//class ShopProduct 는 가차(소환) 결과 정보에도 사용된다.
public class ShopProduct
{
    public int table_type; // 1:item_box
    public int table_id;
    public int count;
    public int quality; //	item_box용.  0=일반, 1=좋은(pickup), 2=최고(pickup)	
}

/// <summary>
/// Per-product purchase count, keyed by the product's table id.
/// </summary>
public class ShopOverrideData
{
    public int id; // key of table.
    public int buy_count;
}

public class ShopCoolTimeData
{
    public int id; // key of table.
    public int cool_time;
}

public class Normal_Event
{
    public int id;
    public int bonus_count; //nullable
    public int sale_count; //nullable
    public int sale_percent; //nullable
    public int continue_sale_count; //nullable
    public int start_date;
    public int end_date;
}

//서버 데이터 셋에서는 기존 TableData 를 상속해서 줘야 이벤트 상점 리스트 파싱이 가능하다.
public class EventStoreTableData : StoreTableData
{
    public int BuyLimitMax;
    public int BuyLimitCount;
    public int BuyLimitRate;
    public long UpdateTime;
}

public class C2S_ShopUI_Present
{
    public string to_user_uid;
    public int jewel_count;
}

public class S2C_ShopUI_Present
{
    public int result;
}


/// <summary>
/// Carries the store receipt and transaction id for verification, along with optional recipient and
/// account identifiers and a list of long item values.
/// </summary>
public class C2S_Inapp_Purchase
{
    public string productId; //상품id
    public string receipt;
    public string storeTableId;
    public string transactionId;
    public string to_user_uid;
    public string memberNo;
    public string gameNo;
    public List<long> itemInfoList;
    public string my_user_uid;
    public bool notify;
}

public class S2C_Inapp_Purchase
{
    public int result; //실패=0,성공=1
}


public class C2S_BuyGem
{
}


public class C2S_ShopAppleCheck
{
    public string receipt; // IOS Apple Store Receipt must be in base64 and Android product receipt.
    public string channel; // Loggic Channel Name i.e Google and Apple
    public string accountId; // For Android - Game Account Number for Query
    public int serverId; // Server Id for Query
}


public class C2S_Inventory_Extend
{
}

public class S2C_Inventory_Extend
{
    public int result;
}


//드레그
public class S2C_MagicDragonShop
{
    public int result;
    public MagicDragonShop[] items;
    public int refreshCnt; //비상현금 갱신 횟수
    public int resetTime; //매일 풀리는 시간
}

/// <summary>
/// uid is the table id, and id refers either to a shop entry or to an item, per the comments.
/// </summary>
public class MagicDragonShop
{
    public int uid; // table_id
    public int id; //magic_dragon_shop_id or item_id
    public int itemcount; //1일경우 일반 아이템같은 경우 몇개 줄지
    public int consumeId;
    public int consumeCnt;
    public int hasBuy; //0 이미 구매한것 1 미구매 -> 기존에 uid를 저장을 하는데 bool 사용시 깨져서 저장됨 그래서 int로 저장 하죠
}

public class C2S_MagicDragonShop
{
}

public class C2S_MagicTheAward
{
    public int count; // ui 버튼 클릭한 횟수
    public bool bUseGem; // 젬을 사용하였는지?
    public int uid; // 드레곤레어 식별용
}

public class S2C_MagicTheAward
{
    public int result;
}

public class C2S_MagicTheRefresh
{
}

public class S2C_MagicTheRefresh
{
    public int result;
}


public class C2S_Someone_Hero
{
    public string user_id;
}

/// <summary>
/// Another player's profile for viewing: hero list, party layout as a jagged int array, and guild
/// and stat totals. It also holds int flags for whether a friend request is possible and for
/// already.
/// </summary>
public class S2C_Someone_Hero
{
    public int result;
    public int friend_request_possible;
    public int attackPoint;
    public int defencePoint;
    public int hp;
    public SomeoneInfo[] heros;
    public int[][] party;
    public int already;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}

/// <summary>
/// Another player's hero as shown when viewing them. The uid is held in a SecureInt behind an int
/// property. The specialization levels follow the same slot layout as pvpteamhero.
/// </summary>
public class SomeoneInfo
{
    private SecureInt _uid = new SecureInt();

    public int hero_table_id;
    public int level;
    public int exp;
    public ItemInfo weaponInfo;
    public ItemInfo armorInfo;
    public ItemInfo shieldInfo;
    public ItemInfo helmetInfo;
    public ItemInfo shoesInfo;
    public ItemInfo accessoryInfo;
    public ItemInfo necklaceInfo;
    public ItemInfo ringInfo;
    public ItemInfo braceletInfo;
    public ItemInfo attributeInfo;
    public int enchant; //Evolution
    public Dictionary<int, int> skill_list;
    public int AwakeLevel;
    public int breakLevel;
    public int FetterAtkRate;
    public int FetterDefRate;
    public int FetterHpRate;

    public int sortIndex; //0~5
    public int power;

    private SecureInt[]
        _specializeLevel = new SecureInt[3]; // [0:damageup, 1:damagedown, 2:hpup]

    public SpecializationTableData[] SpecializeData = new SpecializationTableData[3];

    public int uid
    {
        get { return _uid; }

        set { _uid = value; }
    }

    /// <summary>
    /// Builds a skill id as baseSkillID * 1000 + (grade + 1) and looks it up. For example, base 12
    /// with grade 0 gives 12001, and grade 2 gives 12003.
    /// </summary>
    public SkillTableData GetSkillDataFromGrade(int baseSkillID, int grade)
    {
        grade += 1; // grade가 0부터 시작하기 때문에.. 스킬아이디 만들때 임시방편 1을 더해준것
        SkillTableData skillTableData = SkillTable.GetProperty(baseSkillID * 1000 + grade);
        return skillTableData;
    }

    public SecureInt[] specializeLevel
    {
        get { return _specializeLevel; }
    }

    /// <summary>
    /// Unlike pvpteamhero, these setters do not clamp, so a negative value is stored and looked up
    /// as it is.
    /// </summary>
    public int attackLevel
    {
        get { return _specializeLevel[0]; }

        set
        {
            // The table row is resolved from the stored value with category 1, which keeps
            // SpecializeData[0] in step with slot 0.
            _specializeLevel[0] = value;
            SpecializeData[0] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[0], 1);
        }
    }

    public int defenseLevel
    {
        get { return _specializeLevel[1]; }

        set
        {
            _specializeLevel[1] = value;
            SpecializeData[1] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[1], 2);
        }
    }

    public int hpLevel
    {
        get { return _specializeLevel[2]; }

        set
        {
            _specializeLevel[2] = value;
            SpecializeData[2] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[2], 3);
        }
    }
}

/// <summary>
/// A building or object placed in a town. Its table id is stored in a serialized private field, and
/// the property below resolves and caches the matching table row.
/// </summary>
public class TownObjectInfo
{
    [SerializeField]
    private int tableID;

    /// <summary>
    /// Set by the town_object_table_id setter. Assigning tableData directly does not change
    /// tableID, so the two can drift apart.
    /// </summary>
    public TownObjectTableData tableData;
    public int uid;
    public int town_place_index;

    public int town_object_table_id
    {
        get { return tableID; }

        // Every assignment re-reads the row from the table, so tableData follows the last id
        // assigned through this property.
        set
        {
            tableID = value;
            tableData = Table<TownObjectTableData>.GetProperty(tableID);
        }
    }

    public bool is_building;
    public int build_end_time_seconds;
    public int current_make_point;
    public int next_charge_time_seconds;
    public int save_point;
    public int skill_index;

    /// <summary>
    /// Returns true only for the eight object types listed: kGate2, kGate3, kGate4, kMine, kSkin,
    /// kTree, kMagic and kForge. It returns false when tableData is null or the type is anything
    /// else, such as kCastle.
    /// </summary>
    public bool IsSubGate()
    {
        if (tableData != null)
        {
            if (tableData.TownObjectType == TownObjectTypeEnum.kGate2 ||
                tableData.TownObjectType == TownObjectTypeEnum.kGate3 ||
                tableData.TownObjectType == TownObjectTypeEnum.kGate4 ||
                tableData.TownObjectType == TownObjectTypeEnum.kMine ||
                tableData.TownObjectType == TownObjectTypeEnum.kSkin ||
                tableData.TownObjectType == TownObjectTypeEnum.kTree ||
                tableData.TownObjectType == TownObjectTypeEnum.kMagic ||
                tableData.TownObjectType == TownObjectTypeEnum.kForge
                )
            {
                return true;
            }
        }

        return false;
    }
}

public class C2S_Town_Object_Update
{
}

/// <summary>
/// Parallel arrays: entry i of each array describes the same object, so all three must have the
/// same length and order.
/// </summary>
public class S2C_Town_Object_Update_BuildEndTime
{
    public int[] uid;
    public int[] build_end_time_seconds;
    public int[] town_object_table_id;
}

/// <summary>
/// uid[i] pairs with current_make_point[i], so the arrays must line up index by index.
/// </summary>
public class S2C_Town_Object_Update_MakePoint
{
    public int[] uid;
    public int[] current_make_point;
}

/// <summary>
/// uid[i] pairs with current_save_point[i], index by index, like the other update messages.
/// </summary>
public class S2C_Town_Object_Update_SavePoint
{
    public int[] uid;
    public int[] current_save_point;
}

public class C2S_Town_Object_SavePoint
{
    public int uid;
}

public class S2C_Town_Object_SavePoint
{
    public int uid;
    public int save_point;
}

public class C2S_Town_Info
{
}

//버프 로비용 추가.
public class S2C_Town_Info
{
    public int PlunderOccupy; // 노략보호시간 사용여부
    public int plunder_time; // 0이 되면 노략이 되고 C2S_Town_Pve_End를 호출하면된다.
    public string target_uid; // 본인일경우 ""
    public bool occupy; // 영지 주인?	
    public string nickname; // 성주 닉네임
    public int Fightingcapacity;

    [SerializeField]
    private int _town_table_id;

    public int town_table_id
    {
        get { return _town_table_id; }

        set
        {
            // The id is stored before the lookup, so tableData matches the id just assigned.
            _town_table_id = value;
            tableData = Table<TownTableData>.GetProperty(_town_table_id);
        }
    }

    public TownTableData tableData;

    public TownObjectInfo[] town_objects;
    public int protective_time_seconds;
}

public class C2S_Town_Object_Skill_Info
{
    public int uid;
    public int skill_index;
}

public class S2C_Town_Object_Skill_Info
{
    public int result;
}


public class C2S_Town_Battle_Info
{
}

public class S2C_Town_Battle_Info
{
    public int town_battle_play_point;
    public int town_battle_play_point_charge_time_seconds;
    public int score; //다음 2개는 스코어 계산공식이 변경되면서 공격/방어에 따른 승패는 나오지 않을 수 있습니다.
    public int grade_table_id;
    public int attack_win_count;
    public int attack_lose_count;
    public int defense_win_count;
    public int defense_lose_count;
    public int cur_rank_all;
    public int cur_rank_group;
    public int cur_total_user_count;
}

//영지전 LuaHistory
public class C2S_Town_Pve_Start
{
    public int[] portion_uids;
    public int QuestID; //퀘스트 테이블 ID
}

/// <summary>
/// Everything needed to build the town battle: the town and its objects, other players' heroes,
/// guardians, and stat and guild-level totals.
/// </summary>
public class S2C_Town_Pve_Start
{
    public int result;
    public int town_table_id;
    public int level;
    public TownObjectInfo[] town_objects;
    public Town_Battle_SomeoneHero_Info[] someone_hero_list;
    public GuardianInfo[] guardian_list;
    public int attackPoint;
    public int defencePoint;
    public int hp;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}

public class C2S_Town_Pve_End
{
    public int QuestID; //퀘스트 테이블 ID
    public int star; //이긴 경우 별 개수 1-3개
}

public class S2C_Town_Pve_End
{
    public int result;
}

public class C2S_Town_Battle_Start
{
}

/// <summary>
/// The opponent town for a battle. Assigning town_objects also derives castleLevel from the town's
/// castle.
/// </summary>
public class S2C_Town_Battle_Start
{
    public int town_battle_start_result; //근접한 사용자를 찾을 수 없습니다 등. 
    public string uid;
    public string nickname;
    public int town_table_id;
    public string owner;
    public bool bSlave;
    public int level;
    public int target_score;
    /// <summary>
    /// This field is public as well. Writing it directly skips the castle scan in the town_objects
    /// setter, so castleLevel is not updated.
    /// </summary>
    public TownObjectInfo[] _town_objects;
    public int defence_win_count;
    public int defence_lose_count;
    public int castleLevel;

    /// <summary>
    /// The setter needs a non-null array, and a resolved tableData on every object scanned before a
    /// castle. Otherwise the scan throws.
    /// </summary>
    public TownObjectInfo[] town_objects
    {
        get { return _town_objects; }
        set
        {
            _town_objects = value;
            // Stops at the first kCastle object. For objects [gate, castle grade 3, castle grade
            // 5], castleLevel becomes 3. With no castle present, castleLevel keeps its previous
            // value.
            for (int i = 0; i < _town_objects.Length; i++)
            {
                if (_town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kCastle)
                {
                    castleLevel = _town_objects[i].tableData.Grade;
                    break;
                }
            }
        }
    }
}


public class C2S_Town_Battle_EnemmyChange
{
    public string last_uid;
    public bool isGem; //주사위로 했나?
}

/// <summary>
/// Carries the same opponent fields as S2C_Town_Battle_Start, but its town_objects is a plain
/// field, so castleLevel is not derived here.
/// </summary>
public class S2C_Town_Battle_EnemmyChange
{
    public int result;
    public string uid;
    public string nickname;
    public string owner;
    public bool bSlave;
    public int town_table_id;
    public int target_score;
    public TownObjectInfo[] town_objects;
    public int defence_win_count;
    public int defence_lose_count;
    public int level;
}

public class C2S_Town_Battle_PlayStart
{
    public int history_uid;
    public int[] portion_uids;
    public bool is_auto_skill;
}

/// <summary>
/// An int-to-int map of event gather item counts.
/// </summary>
public class S2C_Town_Battle_PlayStart
{
    public int result;
    public Dictionary<int, int> eventGartherItemCountList;
}


public class Town_Daily_Battle_List_Info
{
    public string uid;
    public string nickname;
    public int isWin;
    public int castle_table_id;
}

public class C2S_Town_Daily_Battle_List
{
}

/// <summary>
/// The daily training list, plus flags for whether the two rewards were already taken and a VIP
/// ticket count.
/// </summary>
public class S2C_Town_Daily_Battle_List
{
    public Town_Daily_Battle_List_Info[] daily_list;
    public bool is_get_harf_reward;
    public bool is_get_all_clear_reward;
    public int vip_free_ticket;
}

public class C2S_Town_Daily_Battle_Get_Reward
{
    public int reward_type; // 1:절반보상,2:전승보상
}

public class S2C_Town_Daily_Battle_Get_Reward
{
    public int result;
}

public class C2S_Town_Daily_Battle_List_Reflesh
{
}

/// <summary>
/// Returns a fresh daily_list in the same shape as S2C_Town_Daily_Battle_List, without the reward
/// flags.
/// </summary>
public class S2C_Town_Daily_Battle_List_Reflesh
{
    public int result;
    public Town_Daily_Battle_List_Info[] daily_list;
}

public class C2S_Town_Daily_Battle_Start
{
    public string uid; // 전투훈련 리스트에서 선택한 유저의 uid
}

/// <summary>
/// The chosen user's town and defense record, the same fields used by the other town battle start
/// replies.
/// </summary>
public class S2C_Town_Daily_Battle_Start
{
    public int result;
    public string uid;
    public string nickname;
    public int level;
    public int town_table_id;
    public TownObjectInfo[] town_objects;
    public int defence_win_count;
    public int defence_lose_count;
}


/// <summary>
/// Sends the consumables to use and whether skills fire automatically. C2S_Town_Battle_PlayStart
/// uses the same fields plus a history uid.
/// </summary>
public class C2S_Town_Daily_Battle_PlayStart
{
    public int[] portion_uids;
    public bool is_auto_skill;
}
