/*
 * Component with no logic that holds an inspector-assigned array of MakeItemSlotUI components.
 */
using UnityEngine;

public class MakeItemSlotLine : MonoBehaviour {
	public MakeItemSlotUI[] _makeItemSlot;
}
