/*
 * Two empty message bodies whose packet type alone carries the request.
 */
using UnityEngine;


public class C2S_AdvEnd
{
}

public class C2S_AdvSecondGetItem
{
}
