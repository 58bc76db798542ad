using UnityEngine;

public class HeroUIBegin : MonoBehaviour 
{
	/// <summary>
	/// Set in the Inspector; this component holds only the reference and does nothing else.
	/// </summary>
	public HeroUIStateBegin		_state;
	
	// Use this for initialization
	void Start () 
	{
	
	}
}
