using UnityEngine;

public class BeAttack : MonoBehaviour {
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Closes the message box and re-enables its collider that blocks input while the hit sprite
	/// shows.
	/// </summary>
	public void EndofAnimation()
	{
		MessageBoxUI.Instance.Hide ();
		MessageBoxUI.Instance.GetComponent<BoxCollider> ().enabled = true;
		MessageBoxUI.Instance.sprite_be_attack.SetActive (false);
	}
}
