/*
 * An empty request for the chat notice and a reply carrying the notice text.
 */
using UnityEngine;


public class C2S_Chat_Notice
{
}

public class S2C_Chat_Notice
{
    public string notice;
}
