/*
 * Holds an empty data class with only a parameterless constructor.
 */
using UnityEngine;

public class C2S_Item_Inven
{
    public C2S_Item_Inven() { }
}
