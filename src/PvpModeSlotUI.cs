using UnityEngine;

public class PvpModeSlotUI : MonoBehaviour
{
	/// <summary>
	/// This is the key for ascending sort in CustomTable.
	/// </summary>
	public int openLevel;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
