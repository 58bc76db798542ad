/*
 * Bodies for the active event list: shown events with their remaining seconds, boost windows given
 * as hour strings, and integer-keyed rate tables for enchant and crafting bonuses.
 */
using System.Collections.Generic;
using UnityEngine;


public class C2S_Event_List
{
}

public class BoostRate
{
    public int table_id;
    public string start_hour;
    public string end_hour;
}

public class ActiveEventInfo
{
    public int id;
    public string title;
    public string sub_title;
    public int end_time_seconds;
}

public class S2C_Event_List
{
    public ActiveEventInfo[] event_list;
    public BoostRate[] boost_rate;
    public Dictionary<int, int> item_enchant_up_rate;
    public Dictionary<int, int> hero_enchant_up_rate;
    public Dictionary<int, int> make_item_up_rate;
    public Dictionary<int, int> makeItemsRate;
}
