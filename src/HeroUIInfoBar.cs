// unity include //
using UnityEngine;

public class HeroUIInfoBar : MonoBehaviour {
	
	// I hope just only one Instance
	public static HeroUIInfoBar Instance;
	
	// (parent) manager
	public HeroUIManager	_manager;				// [Main Manager] Inspector on

	// Left, right-up sub manager
	public HeroUIUP			_uiUP;					// [left] Level up and grade up!, Inspector on

	// Awake this class
	void Awake()
	{
		// A second copy destroys its whole GameObject and keeps the first Instance.
		if (Instance != null) { Destroy(this.gameObject); return; }
		Instance = this;
	}

	// Use this for initialization
	void Start () { }
	
	// Update is called once per frame
	void Update () { }
	
	// Click Event
	private void OnClick(GameObject obj)
	{
		// From the team screen the bar closes the menu; from mix or level-up it goes back to hero
		// info. Other states do nothing.
		switch(_manager.GetState()) 
		{
		case HeroUIConst.StateType.kStateTeam:
			_manager.Hide();
			break;
		case HeroUIConst.StateType.kStateMix:
		case HeroUIConst.StateType.kStateUP:	
			_manager.SwitchState( HeroUIConst.StateType.kStateInfo );
			break;
		}
	}
}
