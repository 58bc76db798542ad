using UnityEngine;

/// <summary>
/// 타운의 어디에 오브젝트를 놓을수 있는가
/// </summary>
public class TownPlace : MonoBehaviour {

	/// <summary>
	/// 오브젝트의 순서
	/// </summary>
	public int _placeIndex;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}
}
