/*
 * Reply to starting a daily battle, with a result and event gather item counts keyed by integer.
 */
using System.Collections.Generic;

public class S2C_Town_Daily_Battle_PlayStart
{
    public int result;

    public Dictionary<int, int> eventGartherItemCountList;
}
