/*
 * An empty request to check town battle entry, and a reply with a result code and the level limit.
 */
using UnityEngine;


public class C2S_CheckTownBattleJoin
{
}

public class S2C_CheckTownBattleJoin
{
    public int result;
    public int limitLevel;
}
