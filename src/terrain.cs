using UnityEngine;

/// <summary>
/// Shares its name with UnityEngine.Terrain.
/// </summary>
public class Terrain : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Unity calls this only if the object has a Collider and is clicked.
    /// </summary>
    void OnMouseDown()
    {
        Debug.Log("terrain MouseDown");
    }
}
