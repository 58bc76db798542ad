/*
 * Empty Unity component with an empty public constructor and no state.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour {
	public ShopManager()
	{ 
	}
}
