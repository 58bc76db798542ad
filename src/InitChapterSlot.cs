using UnityEngine;

/// <summary>
/// Empty per-slot component with no behaviour of its own.
/// </summary>
public class InitChapterSlot : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
