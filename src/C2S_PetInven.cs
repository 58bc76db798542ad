/*
 * Holds an empty data class with only a parameterless constructor.
 */
using UnityEngine;

public class C2S_PetInven
{
    public C2S_PetInven() { }
}
