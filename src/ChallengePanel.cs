/*
 * Shows one challenge entry: a level name, a hero icon, the current and best challenge scores, and
 * a lock overlay. The owner fills it through UpdateInfo and sets CurMonsterIndex, and that index
 * then drives every lookup into ChallengeDataInfo. Show refreshes the scores and the lock state
 * from server data each time the panel appears. A click either starts the challenge or explains
 * why it is locked. CheckChallengeLocked is shared by the refresh and the click, and both also
 * write the levelLimit field.
 */
using UnityEngine;

public class challengePanel : MonoBehaviour {
	
	public static challengePanel Instance;
	public UILabel _Label_MaxPoint;
	public UILabel _label_CurPoint;
	
	public GameObject _Object_Lock;
	
	
	public UISprite		_hero_icon;
	public UILabel		_current_level;
	public GameObject 	_click_collider;
	

	private GameObject _CurPanelMonster;
	private int		   _CurMonsterIndex;
	
	private int	levelLimit;
	private Camera dragCamera;
	
	void awake()
	{
		if(Instance == null)
		{	
			Instance = this; 
		
			_label_CurPoint.text = InGameMessageTable.GetPropertyFromLanguage("Cur_Challenge_Integral")+":0";
			_Label_MaxPoint.text = InGameMessageTable.GetPropertyFromLanguage("Max_Challenge_Integral")	+":1000";
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	//monster index internal variable
	public int CurMonsterIndex {
		get {return _CurMonsterIndex;}
		set {_CurMonsterIndex = value;}
	}
	
	
	//set UI to be shown
	public void UpdateInfo(string name,string icon,int index,UIDraggableCamera camera)
	{
		_current_level.text = name.ToString();
		_hero_icon.spriteName = icon;
		
		// The index only names the GameObject here; CurMonsterIndex is set separately.
		this.gameObject.name = "challengePanel"+index.ToString();
		// Pressing and dragging on the click collider moves the given draggable camera.
		_click_collider.GetComponent<UIDragCamera>().draggableCamera = camera;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		updateCurChallengeIntegral();
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	//When clicked,go into the battle!
	
	bool CheckChallengeLocked()
	{
		QuestTableData mylock = ChallengeDataInfo.Instance.getChallengeIDDataByIndex(CurMonsterIndex);
		S2C_ChallengeDataInfo serverInfo =  ChallengeDataInfo.Instance.ChallengeDataInfoInServer;
		// levelLimit is guarded against a null table row here, and a missing row counts as locked.
		levelLimit = (mylock == null)? 0:mylock.LevelLimit;
		
		if(serverInfo != null)
		{
			
			// The entry is locked when the account is under the level limit, the row is missing,
			// or the row ID is past the server's CurChallengeID; for example, row ID 5 with
			// CurChallengeID 4 stays locked.
			if((levelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)||
			(mylock == null || mylock.ID > serverInfo.CurChallengeID))
			{	
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			// Without server data, every challenge counts as locked.
			Debug.Log("not get data from servers!");
			return true;
		}
	}
	public void OnClickCharacter()
	{
		if(CheckChallengeLocked() == false)
		{
			if( ChallengeUI.Instance != null )
            {
				if(ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes <=0)
				{
					//send NotenoughChandleTimes
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughChallengeTime"));
				}else{
					//enter a game!
					Debug.Log("entry game success!");
					
					//初始化heroui
	                HeroUIManager.Instance.Show(HeroUIConst.ContentType.kChallengeReady);
	
					// The ID is read only after the lock check has passed, so the row exists here.
					ChallengeUI.Instance.CurChallengeID = ChallengeDataInfo.Instance.getChallengeIDDataByIndex(CurMonsterIndex).ID;
					ChallengeUI.Instance.Hide();
				}
            }
		}else{
			//send message to serverUI,must reach the level.
			QuestTableData mylock = ChallengeDataInfo.Instance.getChallengeIDDataByIndex(CurMonsterIndex);
			levelLimit = (mylock == null)? 0:mylock.LevelLimit;
			// Only the level cause gets its own message, with the limit filled in; otherwise the
			// lock came from a missing row, an unreached ID or absent server data.
			if(levelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
			{	
					MessageBoxUI.Instance.PushMessageBox( string.Format(InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"),levelLimit));
			}else {	
				MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("ChallengeFrontSuccess"));	
			}
		}
	}
	
	
	public void updateCurChallengeIntegral()
	{
		ChallengeServerDataStruct dataStruct = ChallengeDataInfo.Instance.getChallengeServerDataByIndex(_CurMonsterIndex);
		if(dataStruct != null)
		{
			_Label_MaxPoint.text = 
			string.Format(InGameMessageTable.GetPropertyFromLanguage("Max_Challenge_Integral"),
				ChallengeDataInfo.Instance.getChallengeServerDataByIndex(_CurMonsterIndex).MaxChallengeName,
				ChallengeDataInfo.Instance.getChallengeServerDataByIndex(_CurMonsterIndex).MaxChallengeIntegral
			);
			
			_label_CurPoint.text = 
			string.Format(InGameMessageTable.GetPropertyFromLanguage("Cur_Challenge_Integral"),
				ChallengeDataInfo.Instance.getChallengeServerDataByIndex(_CurMonsterIndex).CurChallengeIntegral
			);
		}
		
		
		// This runs even without score data, so the lock overlay is always set.
		if(CheckChallengeLocked() == false)
		{
			_Object_Lock.gameObject.SetActive(false);
		}		
		else
		{
			_Object_Lock.gameObject.SetActive(true);
		}
	}
}
