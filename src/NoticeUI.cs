using UnityEngine;

/// <summary>
/// Notice text panel; the first instance is kept as Instance.
/// </summary>
public class NoticeUI : MonoBehaviour {

	public static NoticeUI Instance		= null;

	public void SetNoticeText( string str )
	{
		// Does nothing until a label is assigned.
		if(_text)
		{
			_text.text	= str;
			Debug.Log("notice change : " + str);
		}
	}

	void Awake()
	{
		if( Instance )
		{
			return;
		}
		
		Instance			= this;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnCloseButton()
	{
	}

	public UILabel _text;
	public UIDraggableCamera _draggableCamera; 
}
