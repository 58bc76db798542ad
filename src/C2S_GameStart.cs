/*
 * Message bodies for starting an adventure stage, choosing a helper friend and receiving clear
 * rewards. AdvFriendInfo describes a helper hero. Each of its three specialization-level setters
 * stores the level in _specializeLevel and then looks up the matching SpecializationTable row into
 * SpecializeData at the same index. Index 0 is attack (table kind 1), 1 is defense (kind 2) and 2
 * is hp (kind 3).
 */
using System.Collections.Generic;
using UnityEngine;


public class C2S_AdvStart
{
    public int advIdx;
    public int[] portion_uids;
    public bool is_auto_skill;
    public string use_frined_uid;
}

public class AdvFriendInfo
{
        public string                       uid;
		public string                       nickname;
		public int                          hero_table_id;
		public int                          hero_level;
		public int                          hero_enchant;
		public int                          break_level;
		public Dictionary<int, int>         skill_list;
		public bool		is_recommand;
		public int		last_use_seconds;
        
        public ItemInfo                     weapon_info;
        public ItemInfo                     armor_info;
        public ItemInfo                     accessory_info;
        public ItemInfo                     attribute_info;

        public ItemInfo                     shieldInfo;
        public ItemInfo                     helmetInfo;
        public ItemInfo                     shoesInfo;
        public ItemInfo                     necklaceInfo;
        public ItemInfo                     ringInfo;
        public ItemInfo                     braceletInfo;

        public int                          attackPoint;
        public int                          defencePoint;
        public int                          hp;
        
        /// <summary>
        /// Stored as SecureInt; the int properties below rely on its implicit conversions to and
        /// from int.
        /// </summary>
        private SecureInt[] _specializeLevel = new SecureInt[3];
        public SecureInt[] specializeLevel { get { return _specializeLevel; } }

        public int attackLevel
        {
            get
            {
                return _specializeLevel[0];
            }
            set
            {
                // Clamps any value below 1 to level 1, so setting 0 or -3 stores 1;
                // SpecializeData[0] is then refreshed from the table for the stored level.
                if (value <= 0)
                    _specializeLevel[0] = 1;
                else
                    _specializeLevel[0] = value;

                SpecializeData[0] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[0], 1);
            }
        }

        public int defenseLevel
        {
            get
            {
                return _specializeLevel[1];
            }
            set
            {
                // Same rule as attackLevel: values below 1 become 1, and SpecializeData[1] follows
                // the stored level.
                if (value <= 0)
                    _specializeLevel[1] = 1;
                else
                    _specializeLevel[1] = value;

                SpecializeData[1] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[1], 2);
            }
        }

        public int hpLevel
        {
            get
            {
                return _specializeLevel[2];
            }
            set
            {
                // Same rule again for hp: values below 1 become 1, and SpecializeData[2] follows
                // the stored level.
                if (value <= 0)
                    _specializeLevel[2] = 1;
                else
                    _specializeLevel[2] = value;

                SpecializeData[2] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[2], 3);
            }
        }

        /// <summary>
        /// The level setters fill it; an entry stays null until its level has been assigned.
        /// </summary>
        public SpecializationTableData[] SpecializeData = new SpecializationTableData[3];
}

public class C2S_AdvFriendList
{
    public bool IsTutorial;
}

public class S2C_AdvFriendList
{
		public AdvFriendInfo[]      friends;
}

public class S2C_AdvClear
{
	public int	advClearResult;
	public int	getExp;
	public int	getGold;
    public int vip_bonus_gold;
    public int vip_bonus_exp;
    public int event_bonus_gold;
    public bool first_clear;
    public int eventGartherItemCount;
    public int starRating;
    /// <summary>
    /// Each entry pairs an item type string with an id, a count and a uid.
    /// </summary>
    public RewardItems[] reward_items;
}

public class RewardItems
{
    public string itemType;
    public int itemID;
    public int itemCount;
    public int uid;
    
}

public class C2S_Adv_UseFriend
{
    public string uid;
}

public class C2S_GameState {
    public bool isPause;
}

public class S2C_AdvSecondGetItem
{
    public int result;
}

public class S2C_AdvStart
{
	public int advStartResult;
	public int advIdx;
    public int shardDropCount;
}
