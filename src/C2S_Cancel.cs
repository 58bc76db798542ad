/*
 * Message bodies for an adventure stage: cancel, the clear report, paid card picks, and the sweep
 * request with its reset. The client fills the C2S_ types and reads the S2C_ replies;
 * WipeOutReward alone is marked Serializable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class C2S_AdvCancel
{
}

public class C2S_AdvClear
{
	public bool	is_clear;
	public int	getExp;
	public int	getGold;
	public int	killMonster;
	public int	killBoss;
	public int	teamNumber;
	public int	baseExp;
	public int	baseGold;
    public int shardDropCount;
    public int tutorial_step;
    public int nDeadHeroCount;

    /// <summary>
    /// Per-monster kill counts sent alongside the totals in killMonster and killBoss.
    /// </summary>
    public Dictionary<int, int> killMonsterDic;

    public int totalSecond;

    public bool bTutorialQuest;
}

public class C2S_AdvPickCardCost
{
    public int cost;
    public int[] index;
}

public class C2S_ResetWipeOut
{
    public int questID;
}
public class S2C_ResetWipeOut
{
    public int result;
    public int wipeOutTimes;
    public int resetTimes;
    public int gem;
}

public class C2S_WipeOut
{
    public int questID;
    public int teamNumber;
    /// <summary>
    /// Defaults to one sweep when the sender leaves it unset.
    /// </summary>
    public int wipeOutTimes = 1;
}

public class S2C_WipeOut
{
    public int wipeOutTicketCount;
    public int advPlayPoint;
    public int result;
    public int getExp;
    public int getGold;
    /// <summary>
    /// Each entry names an item type as a string together with an id and a count.
    /// </summary>
    public WipeOutReward[] wipeOutReward;
    public int shardDropCount;
    // 소탕 2, 3번
    public int addAccountExp;
    public int vip_bonus_gold;
    public int vip_bonus_exp;
}

[Serializable]
public class WipeOutReward
{
    public string itemType;
    public int itemID;
    public int itemCount;
}

public class S2C_AdvPickCardCost
{
    public int result;
}
