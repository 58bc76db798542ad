using UnityEngine;
using UnityEngine.UI;

using Proud;

public class C2S_AdvEnd
{
}

public class C2S_AdvSecondGetItem
{
}
