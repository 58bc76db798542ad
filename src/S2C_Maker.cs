/*
 * Data classes that ask for a hero or item by table id, enchant, and level or stack count. The
 * replies carry the resulting HeroInfo or ItemInfo.
 */
using UnityEngine;

public class C2S_Admin_Maker_Hero
{
    public int hero_table_id;
    public int enchant;
    public int level;
}

public class S2C_Admin_Maker_Hero
{
    public HeroInfo info;

    public S2C_Admin_Maker_Hero() {
    }
}

public class C2S_Admin_Maker_Item
{
    public int item_table_id;
    public int enchant;
    public int stack_count;
}

public class S2C_Admin_Maker_Item
{
    public ItemInfo info;

    public S2C_Admin_Maker_Item()
    {
    }
}
