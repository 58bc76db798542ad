using UnityEngine;
using System.Collections.Generic;

public partial class InitChapter : MonoBehaviour {
	
	/// <atlas about icons>
	public UIAtlas iconItems;
	/// <summary>
	/// Chosen per item by ItemTable AtlasType: true uses this atlas, false uses iconItems.
	/// </summary>
	public UIAtlas iconItems_2; //if atlasType is true,use this,false use iconItems
	public UIAtlas heroAtlas;
	public UIAtlas heroItems;
	
	/// <UILabels about to show message>
	public UILabel ChapterDekaron;
	public UILabel ChapterDekaronName;
	public UILabel ChapterDekaronDecripts;
	public UILabel starLable;
	//temporary variable,means copy sprite counts.
	public int num;
	//this is for the height between two clone sprites.
	public int spreteWidth;
	//we need copy the sprite,
	public GameObject spretePanel;//copy from spretePanel,parent is spretePanel.parent
	//we need copy the itmeicon from iconParent.
	public GameObject iconParent;//copy from iconParent,parent is cloned spretePanel.
	//some public variables
	public Dictionary<int,int> iconDic;
	/// <summary>
	/// itemDic maps item or hero ID to count for one reward set; it is rebuilt per slot and cleared
	/// after use.
	/// </summary>
	public Dictionary<int,int> itemDic;
	
	public List<GameObject> achievebuts = new List<GameObject>();
	/// <UIPrefabs about>
	public GameObject ChapterUIPrefab;//is used to clone these UIs,include UIPrefab and IconPrefab.
	public GameObject ChapterIconPrefab;
	//private variables about....
	public static List<GameObject> iconArry = new List<GameObject>();
	private ChapterDekaronTableData chapterDekaronTableData;
	private ChapterDekaronRewardTableData chapterDekaronRewardTableData;
	private GameObject Icon;
	
	private	List<int> dicIconKeys;


	private string receiveLableText;
	private string completeLableText;
	private string notReachLableText;
	
	private List<int> keys;
	/// <summary>
	/// Step of the last claim request, kept so the success reply can look up which reward set was
	/// granted.
	/// </summary>
	private int currentRatioReward;
	
	
	void Start () {
		
	}
	
	/// <summary>
	/// Registers both reply handlers once per instance when it wakes.
	/// </summary>
	void Awake()
	{
		PacketManager.Instance.AddPacket(PacketType.adv_clear_getreward,new EventHandler(adv_clear_getreward));
		PacketManager.Instance.AddPacket(PacketType.adv_clear_rewardrecord,new EventHandler(adv_clear_rewardrecord));
		
		
		
	}
	

	/// <summary>
	/// Reply to a claim: on any result the claim record is requested again so the buttons reflect
	/// the server state.
	/// </summary>
	void adv_clear_getreward(CPacket packet)
	{
		S2C_AdvClearGetReward myPacket = packet.GetBsonPacket<S2C_AdvClearGetReward>();
		if(myPacket.result == 0)
		{
			//send message to get record, if clear stage!
			Send_adv_clear_rewardrecord();
			
			//sned the UserInfo to update the texture and gold.
			UserInfo.Instance.SendUserInfo(false);
			
			//set the chapter rewards ratio of the obtained things!
			this.SetChapterRewardRatio();
			
		}else
		{
			Send_adv_clear_rewardrecord();
			
		}
		
		
	}
	void adv_clear_rewardrecord(CPacket packet)
	{
		S2C_AdvClearRewardRecord myPacket = packet.GetBsonPacket<S2C_AdvClearRewardRecord>();
		//clear courrect the Colider and textures.
		QuestLobbyUI.Instance.SetAchieveSign(false);
		if(myPacket.result == 0)
		{
			// When slots exist, each button index i matches the i-th star threshold in iconDic
			// order and rewards[i].
			if(iconArry.Count>0)
			{
				//refrech the UI
				for(int i=0;i<iconDic.Count;i++)
				{
					// A non-zero rewards entry means claimed: disabled with the completed text;
					// otherwise enabled only when stars reach the threshold.
					if(myPacket.rewards[i] != 0)
					{
						//已经领取
						achievebuts[i].GetComponent<BoxCollider>().enabled = false;
						achievebuts[i].GetComponent<UIButton>().enabled = false;
						achievebuts[i].GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
						achievebuts[i].transform.FindChild("AchieveFont").GetComponent<UILabel>().text = completeLableText;
					}else 
					if(myPacket.stars >= dicIconKeys[i])
					{
						//可以领取
						achievebuts[i].GetComponent<BoxCollider>().enabled = true;
						achievebuts[i].GetComponent<UIButton>().enabled = true;
						achievebuts[i].GetComponent<UIButton>().SetState(UIButtonColor.State.Normal,true);
						achievebuts[i].transform.FindChild("AchieveFont").GetComponent<UILabel>().text = receiveLableText;
						QuestLobbyUI.Instance.SetAchieveSign(true);
					}else
					{
						//无法领取
						achievebuts[i].GetComponent<BoxCollider>().enabled = false;
						achievebuts[i].GetComponent<UIButton>().enabled = false;
						achievebuts[i].GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
						achievebuts[i].transform.FindChild("AchieveFont").GetComponent<UILabel>().text = notReachLableText;
					}
					
					
				}
				
				SetStarCondition(myPacket);
			}else{
				//检查默认按钮
				for(int i=0;i<myPacket.rewards.Length;i++)
				{
					int starTmp = (i+1)*10;
					if(myPacket.stars>=starTmp && myPacket.rewards[i] == 0)
					{
						QuestLobbyUI.Instance.SetAchieveSign(true);
					}
				}
				
			}
			
		}
		
	}
	//送，得到领取章节奖励情况	
	public void Send_adv_clear_rewardrecord()
	{
		C2S_AdvClearRewardRecord myPacket = new C2S_AdvClearRewardRecord();
		myPacket.stageId = CalculateStageValue();
		
		CPacket packet = new CPacket();
		packet.AddBsonPacket(myPacket,PacketType.adv_clear_rewardrecord);
		
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	//领取章节奖励
	//int step 是指所领的，step的下标是 0，1，2，3，4，不是按钮的相应名字，也是注意room# 是还要-1
	public void Send_adv_clear_getreward(int step)
	{
		C2S_AdvClearGetReward myPacket = new C2S_AdvClearGetReward();
		myPacket.stageId = CalculateStageValue();
		myPacket.step = step;
		currentRatioReward = step;
			
		CPacket myCPacket = new CPacket();
		myCPacket.AddBsonPacket(myPacket,PacketType.adv_clear_getreward);
		
		ClientSocket.Instance.SendPacketWaitRequest(myCPacket);
		
		
	}
	

	
	
	//Init the ChapterUi.
	public void InitChapterUi(){
		/// <call the ChapterDekaron UI.This is not the ChapterUIPrefab,but is the chapterWin>
		chapterDekaronTableData = GetChapterDekaronTableData();
		
		
		ChapterDekaron.text = InGameMessageTable.GetPropertyFromLanguage("ChapterDekaron");
		receiveLableText = InGameMessageTable.GetPropertyFromLanguage("ChapterDekaron_Receive");
		completeLableText = InGameMessageTable.GetPropertyFromLanguage("ChapterDekaron_Complete");
		notReachLableText = InGameMessageTable.GetPropertyFromLanguage("ChapterDekaron_NotReached");
		ChapterDekaronName.text = chapterDekaronTableData.Name;
		ChapterDekaronDecripts.text = chapterDekaronTableData.Explan;
		starLable.text = QuestLobbyUI.Instance.CulcateTitalStar().ToString();
		///<copy five sprtes to the spretePanel and iconParents to the spretes. >
		CopySprite();
		Send_adv_clear_rewardrecord();
	
		
	}
	
	//clone the sprites.
	public void CopySprite(){

		achievebuts.Clear();

		//clone the number of iconDic
		dicIconKeys = new List<int>(iconDic.Keys);
		for(int i=0;i<dicIconKeys.Count;i++){
			GameObject go = Instantiate(ChapterUIPrefab,spretePanel.transform.position,spretePanel.transform.rotation)as GameObject;
			//alter the position of sprite.
			go.transform.parent = spretePanel.transform.parent ;
			go.transform.localScale = Vector3.one;
			//alter the name of obj..(not necessarily)
			GameObject achievebut = go.transform.FindChild("AchieveBut").gameObject;
			achievebut.name = (i+1).ToString();//this is for the sign of 5 butons.
			achievebuts.Add(achievebut);
			go.name = string.Format("slot{0}",i+1);
			Vector3 slotPosition = new Vector3(
				spretePanel.transform.localPosition.x,
				spretePanel.transform.localPosition.y - spreteWidth*i,
				spretePanel.transform.localPosition.z);
			go.transform.localPosition = slotPosition;
			//Icons..
			CopyIcon(go.transform,iconDic[dicIconKeys[i]],i);
			iconArry.Add(go);
		}
	}
	
	
	//SetStar_Condition
	private void SetStarCondition(S2C_AdvClearRewardRecord _s2C_AdvClearRewardRecord)
	{
		string _textBefore = InGameMessageTable.GetPropertyFromLanguage("ChapterDekaronTips1");
		for(int i=0;i<iconArry.Count;i++)
		{
			// Looks up TotalStar under the button named by its index; FindChild returns null when
			// absent, and the .gameObject call comes before the null check.
			GameObject starLabel = iconArry[i].transform.FindChild(achievebuts[i].name+"/TotalStar").gameObject;
			if(starLabel != null)
			{
				starLabel.GetComponent<UILabel>().text = 
				string.Format(_textBefore,_s2C_AdvClearRewardRecord.stars,dicIconKeys[i]);				
			}
		}
		
	}
	
	//resource an Icon.
	private GameObject ReourceIcon(){
		// Builds the icon prefab once and reuses it afterwards.
		if( Icon == null){ 
			Icon =Instantiate(ChapterIconPrefab)as GameObject;
			Icon.transform.parent = spretePanel.transform.parent;	
			Icon.transform.localScale = Vector3.one;
			Icon.name = "Icon";
		}
		return Icon;
	}
	
	//Clear all icons
	public void ClearIcons(){
		for(int i=0;i<iconArry.Count;i++){
			Destroy(iconArry[i]);
		}
		iconArry.Clear();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	
	
	
	
	
	
	
	
	//copy sprites end.
	
	//add  variables into _parent....
	//	_value: int = iconDic[dicIconKeys[i]];
	//for example : i =1 -->iconDic[1->2]=102
	private void CopyIcon(Transform _parent,int _value,int y){
		// _value is the RewardSet ID for the slot; each item or hero becomes an icon 135 units to
		// the right of the previous one.
		chapterDekaronRewardTableData = ChapterDekaronRewardTable.GetPropertyFromChapterID(_value);
		InitItemDic(chapterDekaronRewardTableData);
		keys = new List<int>(itemDic.Keys); 
			for(int i=0;i<itemDic.Count;i++){
				GameObject go = Instantiate(ChapterIconPrefab,iconParent.transform.position,iconParent.transform.rotation) as GameObject;
				go.transform.parent = _parent;
				go.transform.localScale = Vector3.one;
				go.name = iconParent.name;
				// IDs found in ItemTable are items; any other ID is read from HeroTable.
				if(ItemTable.GetProperty(keys[i])!=null){
					//real item or hero fragment...
					if( ItemTable.GetProperty(keys[i]).AtlasType == false){
						go.transform.FindChild("IconTexture").GetComponent<UISprite>().atlas = iconItems;
						//here to set Atlas of Icon.			
					}
					else{
						go.transform.FindChild("IconTexture").GetComponent<UISprite>().atlas = iconItems_2;
					}
					// A hero fragment gets a copy of its icon sprite on top showing the hero named
					// by OptionPoint[0].
					if(ItemTable.GetProperty(keys[i]).OptionType[0] == OptionTypeEnum.kHERO_FRAGMENT) {
						GameObject heroIcon = go.transform.FindChild("IconTexture").gameObject;
						int hero_table_id = ItemTable.GetProperty(keys[i]).OptionPoint[0];
						GameObject heroChildren = Instantiate(heroIcon,heroIcon.transform.position,heroIcon.transform.rotation)as GameObject;
						heroChildren.transform.parent = go.transform;
						heroChildren.transform.localScale = Vector3.one;
						heroChildren.GetComponent<UISprite>().atlas = heroItems;
						heroChildren.GetComponent<UISprite>().spriteName = HeroTable.GetProperty(hero_table_id).IconID;
					}
					
					go.transform.FindChild("IconName").GetComponent<UILabel>().text = 
						ItemTable.GetProperty(keys[i]).name;

					go.transform.FindChild("IconTexture").GetComponent<UISprite>().spriteName=
						ItemTable.GetProperty(keys[i]).IconID;
					go.transform.FindChild("count").GetComponent<UILabel>().text = "x"+itemDic[keys[i]];
					//set the messageds that we need. the name and description....
					go.GetComponent<ChapterItemDescripts>().SetMessages(ItemTable.GetProperty(keys[i]).name,ItemTable.GetProperty(keys[i]).ToolTip);
				}else {
					//Hero...
					go.transform.FindChild("IconTexture").GetComponent<UISprite>().atlas = heroAtlas;
					go.transform.FindChild("IconName").GetComponent<UILabel>().text =
						HeroTable.GetProperty(keys[i]).name;
					go.transform.FindChild("IconTexture").GetComponent<UISprite>().spriteName =
						HeroTable.GetProperty(keys[i]).IconID;
					go.transform.FindChild("count").GetComponent<UILabel>().text = "x"+itemDic[keys[i]];
					//set the messageds that we need. the name and description....
					go.GetComponent<ChapterItemDescripts>().SetMessages(HeroTable.GetProperty(keys[i]).name,HeroTable.GetProperty(keys[i]).ToolTip);
					
				}
				//alters the position of sprite.(if position is "0",alters nothing expect y,y is alters by take args...
				Vector3 iconPosition = new Vector3( go.transform.localPosition.x + 135*i,
					go.transform.localPosition.y - y*spreteWidth,go.transform.localPosition.z);
				go.transform.localPosition = iconPosition;
		}
		itemDic.Clear();
	}
	
	
	//get data .For example, stageId=10103
	private ChapterDekaronTableData GetChapterDekaronTableData()
	{
		int stageValue =  CalculateStageValue();
		ChapterDekaronTableData dekaronData = ChapterDekaronTable.GetPropertyFromChapterID(stageValue);
		InitIconDic(dekaronData);
		return dekaronData;
	}
	
	/// <summary>
	/// Stage key = type*10000 + stage index + 1, e.g. Elite (2) with index 2 gives 20003.
	/// </summary>
	public int CalculateStageValue(){
		int type;
		type = SwitchStageLevel(QuestManager.Instance.questType);
		return type*10000+( QuestStagePanel.Instance._stageIdx+1);
	}
	//Initial all inportances...1!!!
	//initilize iconDic,first int is star_condintion as a key,second int is rewardSet as a key:
	private void InitIconDic(ChapterDekaronTableData _chapterDekaronTableData01)
	{
		iconDic = new Dictionary<int, int>();
		if(_chapterDekaronTableData01.Star_Condition1 != 0)
		{
			iconDic.Add(_chapterDekaronTableData01.Star_Condition1,
				_chapterDekaronTableData01.RewardSet1);
		}
		if(_chapterDekaronTableData01.Star_Condition2 != 0)
		{
			iconDic.Add(_chapterDekaronTableData01.Star_Condition2,
				_chapterDekaronTableData01.RewardSet2);
		}
		if(_chapterDekaronTableData01.Star_Condition3 != 0)
		{
			iconDic.Add(_chapterDekaronTableData01.Star_Condition3,
				_chapterDekaronTableData01.RewardSet3);
		}
		if(_chapterDekaronTableData01.Star_Condition4 != 0)
		{
			iconDic.Add(_chapterDekaronTableData01.Star_Condition4,
				_chapterDekaronTableData01.RewardSet4);
		}
		if(_chapterDekaronTableData01.Star_Condition5 != 0)
		{
			iconDic.Add(_chapterDekaronTableData01.Star_Condition5,
				_chapterDekaronTableData01.RewardSet5);
		}
	}
	//Initial all inportances...2!!!
	//initialize addDic,first int is itemID as a key,second int is itemCount as a value:
	private void InitItemDic(ChapterDekaronRewardTableData _chapterDekaronRewardTableData01)
	{
		itemDic = new Dictionary<int, int>();
		//items ,if = 0,do nothing
		if(_chapterDekaronRewardTableData01.ItemID_1 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.ItemID_1,_chapterDekaronRewardTableData01.ItemCount_1);
		}
		if(_chapterDekaronRewardTableData01.ItemID_2 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.ItemID_2,_chapterDekaronRewardTableData01.ItemCount_2);
		}
		if(_chapterDekaronRewardTableData01.ItemID_3 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.ItemID_3,_chapterDekaronRewardTableData01.ItemCount_3);
		}
		if(_chapterDekaronRewardTableData01.ItemID_4 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.ItemID_4,_chapterDekaronRewardTableData01.ItemCount_4);
		}
		if(_chapterDekaronRewardTableData01.ItemID_5 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.ItemID_5,_chapterDekaronRewardTableData01.ItemCount_5);
		}
		//heros,if = 0, do nothing.
		if(_chapterDekaronRewardTableData01.HeroID_1 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.HeroID_1,_chapterDekaronRewardTableData01.HeroCount1);
		}
		if(_chapterDekaronRewardTableData01.HeroID_2 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.HeroID_2,_chapterDekaronRewardTableData01.HeroCount2);
		}
		if(_chapterDekaronRewardTableData01.HeroID_3 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.HeroID_3,_chapterDekaronRewardTableData01.HeroCount3);
		}
		if(_chapterDekaronRewardTableData01.HeroID_4 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.HeroID_4,_chapterDekaronRewardTableData01.HeroCount4);
		}
		if(_chapterDekaronRewardTableData01.HeroID_5 != 0)
		{
			itemDic.Add(_chapterDekaronRewardTableData01.HeroID_5,_chapterDekaronRewardTableData01.HeroCount5);
		}
		
	}
	//这里算是->趋势化...适合带人类的思考模式.
	//这里要注意，转换输入端前后端的 隐形联系
	private int SwitchStageLevel(QuestType type)
	{
		switch(type){
		case QuestType.Common:
			return 1;//1-9
		case QuestType.Elite:
			return 2;//31-35
		}
		return 1;
	}
	
	/// <summary>
	/// Collects the names and counts of the reward set just claimed and plays them on screen.
	/// </summary>
	private void SetChapterRewardRatio()
	{
		//容器：道具名字，道具数量
		List<string> itemName = new List<string>();	
		List<int> itemValue = new List<int>();	
		//通过stage找道具
		//读目标表ChapterDekaronReward
		//选择目标项 currestRatioReward
		List<int> iconValueDic = new List<int>(iconDic.Values);
		// iconDic values are read in insertion order, which matches the slot order built in
		// CopySprite.
		int targetReward = iconValueDic[currentRatioReward-1];
		ChapterDekaronRewardTableData dekaronRewardData = ChapterDekaronRewardTable.GetPropertyFromChapterID(targetReward);
		//读目标项，把他们添加到容器中去。
		InitItemDic(dekaronRewardData);
		keys = new List<int>(itemDic.Keys); 
		for(int i=0;i<keys.Count;i++){
			if(ItemTable.GetProperty(keys[i])!=null){
					itemName.Add( ItemTable.GetProperty(keys[i]).name );
					itemValue.Add( itemDic[keys[i]] );
				}else {
					itemName.Add( HeroTable.GetProperty(keys[i]).name );
					itemValue.Add(itemDic[keys[i]]);
				}
			NativeDebug.LogError(keys[i]+"+"+itemDic[keys[i]]);
		}
		FightRatioItems.Instance.StartPlayItemsDes(itemName,itemValue);
		
	}
	
	
}
