/*
 * An empty request to check team battle entry, and a reply with a result code and the level limit.
 */
using UnityEngine;


public class C2S_CheckTeamBattleJoin
{
}

public class S2C_CheckTeamBattleJoin
{
    public int result;
    public int limitLevel;
}
