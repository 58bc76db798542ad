/*
 * An empty request to check arena entry, and a reply with a result code and the level limit.
 */
using UnityEngine;


public class C2S_CheckArenaJoin
{
}

public class S2C_CheckArenaJoin
{
    public int result;
    public int limitLevel;
}
