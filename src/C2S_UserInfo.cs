/*
 * An empty data class, and a class whose m_nID property only wraps a private field.
 */
using UnityEngine;

public class C2S_UserInfo
{
    public C2S_UserInfo() { }
}

public class InvasionBossInfo_old
{
    private int _nID;

    public InvasionBossInfo_old() { }
    public int m_nID { get { return this._nID; } set { this._nID = value; } }
}
