/*
 * Gives a town object empty mouse-down and Awake handlers.
 */
using UnityEngine;

public class TownCharacterClick : MonoBehaviour {

	void OnMouseDown () {
	}

	void Awake () {
	
	}
}
