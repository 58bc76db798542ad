/*
 * Holds screen name constants, each with the same text as the constant's own name.
 */
using UnityEngine;
using System.Xml.Serialization;

public class UIConst
{
    public const string GameSaveSlotScreen = "GameSaveSlotScreen";
    public const string CharacterSelectScreen = "CharacterSelectScreen";
    public const string HeroSelectScreen = "HeroSelectScreen";
    public const string WorldmapScreen = "WorldmapScreen";
    public const string LoadingScreen = "LoadingScreen";
}
