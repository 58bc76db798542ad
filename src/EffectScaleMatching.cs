/*
 * Component with no members; it only adds a Scripts/Effect/ScaleMatching menu entry.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Effect/ScaleMatching")]
public class EffectScaleMatching : MonoBehaviour {
}
