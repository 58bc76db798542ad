/*
 * Main invasion boss list screen. Show requests inventory, the friend list and invasion info, and
 * fills the screen from callbacks as the replies arrive. The left side shows the defense item
 * count and the kill count. The right side is a grid of InvasionBossSlotUI rows that grows as
 * needed and hides extra rows. A once-per-second repeat counts the shared remaining time in
 * TownInfo down to zero, and a successful reward claim calls Show again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvasionBossUI : MonoBehaviour
{
  /// <summary>
  /// Only the first Awake sets Instance; a later copy leaves it unchanged.
  /// </summary>
  public static InvasionBossUI Instance;
	
	public UILabel _label_InvasionDefenseScroll;       //侵袭防御书数量
	public UILabel _label_Static_RemainedItem;         //静态文字防御书剩余
	public UILabel _label_Static_RemainedTime;         //静态文字防御时间
	public UILabel _label_Static_Score;                //静态文字战果
	public UILabel _label_EliteBoss;
	public UILabel _label_NormalBoss;
	public UILabel _label_RemainedTime;                //侵袭时间
	public UILabel _label_Static_RightBossInfo;        //右边上静态文字
	public UILabel _label_Static_RightTitle;           //右边下静态文字
	
	public UIGrid  _BossInfoGrid;                      //单排侵袭boss显示grid
	
	public InvasionBossSlotUI  _BossInfoSlot;          //单排侵袭boss显示slot
	
	private List<InvasionBossSlotUI> _BossInfoSlotList;
	
	void Awake()
	{
	  if(Instance == null)
	  	Instance = this;
    // Registered in Awake, before the object hides itself below, so the reward reply from a slot
    // is handled even while hidden.
    PacketManager.Instance.AddPacket(PacketType.invasionboss_reward,new EventHandler(S2C_InvasionbossReward));
			
		_label_Static_Score.text = InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Report");
		_label_Static_RightBossInfo.text = InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Title");
		_label_Static_RightTitle.text = InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Title2");
		_label_EliteBoss.gameObject.SetActive(false);
 		this.gameObject.SetActive(false);
		_BossInfoSlotList = new List<InvasionBossSlotUI>();
		// The template slot becomes row 0, so rows are reused instead of recreated.
		_BossInfoSlotList.Add(_BossInfoSlot);
	}

	void Start () 
	{
	  
	}

	public void Show()
	{
	    if(TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby)
	  		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
        TopInfoUI.Instance.Hide();
				// Uses the needed item of the first boss table row as the defense item; a missing
				// inventory entry shows 0.
				ItemInven.Instance.ItemCallBack.AddRecvCallBack(() =>
				{
					ItemInfo info = ItemInven.Instance.GetItem(InvasionBossTable.Instance.Table[0].NeedItemID);                          //防御卷轴物品ID
					ItemTableData data = ItemTable.GetProperty(InvasionBossTable.Instance.Table[0].NeedItemID);
					_label_InvasionDefenseScroll.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Item"),data.Name,info == null ? 0 : info.stack_count); //防御卷轴数量
				},true);
				ItemInven.Instance.Send_C2S_Item_Inven(true);                  //拿自己物品
				this.gameObject.SetActive(true);
				UserInfo.Instance.Send_C2S_FriendList();
				TownInfo.Instance.InvasionInfoCallBack.AddRecvCallBack(() => 
				{
					InitLeft();              //初始化左边信息
					InitRight();            //初始化右边信息
				},true);
				// InitLeft and InitRight run only when this invasion info reply fires the callback
				// registered above.
				TownInfo.Instance.Send_C2S_InvasionBossInfo(true);			
				// Cancelling first keeps repeated Show calls from stacking several countdowns.
				CancelInvoke("RemaindTime");
				InvokeRepeating("RemaindTime",1,1);

	}
	
   private void InitLeft(){
			_label_Static_RemainedItem.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips6");    //静态文字防御书剩余
			_label_Static_RemainedTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_BossTime"),String.Empty); //静态文字防御时间
		 	_label_NormalBoss.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_ReportN"),TownInfo.Instance._InvasionBossInfo.killAllCount); //击杀侵袭怪个数
	    
	 }
	
	public void Hide()
	{
	    this.gameObject.SetActive(false);
	}
	
	public void OnClickEnterBtn()
	{
	}
	
	public void InitRight()
	{
			InvasionBossInfo[] infoList  = TownInfo.Instance._InvasionBossInfo.bossinfo;
			for(int i = 0;i < infoList.Length;i++){
				// Rows are created only when the list outgrows them, e.g. 3 bosses with 1 row adds
				// 2; a later list of 1 hides rows 1 and 2.
				if(i > _BossInfoSlotList.Count - 1){                                        //如果不够添加
					GameObject slot = NGUITools.AddChild(_BossInfoGrid.gameObject,_BossInfoSlot.gameObject);
					_BossInfoSlotList.Add(slot.GetComponent<InvasionBossSlotUI>());
				}
				_BossInfoSlotList[i].gameObject.SetActive(true);
				_BossInfoSlotList[i].Init(infoList[i]);
			}
			for(int j = infoList.Length;j < _BossInfoSlotList.Count;j++){           //关闭不用的侵袭enter
				_BossInfoSlotList[j].gameObject.SetActive(false);
			}
			_BossInfoGrid.Reposition();
	}
	
	private void RemaindTime(){
		// Decrements the shared value directly, e.g. 2 becomes 1, then 0, and the repeat stops at
		// 0.
		TownInfo.Instance._InvasionBossInfo.remainTime -- ;
		if(TownInfo.Instance._InvasionBossInfo.remainTime <= 0){
			TownInfo.Instance._InvasionBossInfo.remainTime = 0;
			CancelInvoke("RemaindTime");
		}
		_label_RemainedTime.text =  GameUtil.GetTimeString(TownInfo.Instance._InvasionBossInfo.remainTime);
	}
	
	private void S2C_InvasionbossReward(CPacket packet)
  {
		S2C_InvasionBossGetReward data = packet.GetBsonPacket<S2C_InvasionBossGetReward> ();
	  if(data.result == 0)    //领取成功
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AllActivityButton_GetSucceed"));
			UserInfo.Instance.SendUserInfo(false);
			// Calling Show again re-requests all data so the claimed boss's row refreshes.
			Show();
		}
  }

	public void OnClickCloseBtn()
	{
		Hide();
		// Hides the list, refreshes the town's boss object, then returns the top bar to its lobby
		// state.
		TownObject.Instance.RefreshInvasionBoss();
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
	}
}
