/*
 * Holds label references for an evolution info panel. Nothing here sets them.
 */
using UnityEngine;

public class HeroEvolutionInfoUI : MonoBehaviour
{
    public UILabel title;
    public UILabel evolutionLevel;
    public UILabel atk;
    public UILabel def;
    public UILabel str;
}
