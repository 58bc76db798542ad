/*
 * Shows the first-recharge panel, with cumulative-recharge tabs as its other mode. Show asks
 * ActivityInfo for activity data and Recv_Activity_Info activates the panel and scans the reply:
 * the first FirstRecharge entry ends the scan and is shown alone with tabs hidden, while
 * LongCumulativeRecharge entries met before it each get a tab. With tabs, the description compares
 * the login result's rmb with each tab's ConditionValue1 threshold, and only the reward slot at
 * the selected tab's position stays visible. The reply is kept in temp so tab clicks can refresh
 * rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FirstRechargeUI : MonoBehaviour {

	public static FirstRechargeUI Instance;

	//按钮相关
	public bool isClickFirstRecharge;
	
	public ActivityUIFirstRecharge activityUIFirstRecharge;
	//活动有关信息
	public Activityinfo firstRechargeInfo;
	//当前的Tab序号
	private int CurIndex = 0;
	//活动个数
	private int index = 0;
	private S2C_Activity_Info temp;
	//界面的窗口标题、说明
	public UILabel[] tabsLbl;
	public UIToggle[] tabsToggle;
	public GameObject[] tabNewsign;
	public GameObject tabObj;
	public UILabel nameLabel;
	public UILabel desLabel;
	
	public List<Activityinfo> LongCumulativeRechargeInfo = new List<Activityinfo>();
		

	#region  基本方法
	void Start () {
		gameObject.SetActive(false);
		isClickFirstRecharge = false;

	}
	
	/// <summary>
	/// A later instance destroys itself and leaves the first one registered.
	/// </summary>
	void Awake() 
	{
		if(Instance) 
		{
			Destroy(gameObject);
			return;
		}
		CurIndex=0;
		Instance = this;
		
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Sends the request through ActivityInfo and hides the top bar; the panel itself is activated
	/// only in Recv_Activity_Info.
	/// </summary>
	public void Show()
	{	
		isClickFirstRecharge = true;
		ActivityInfo.Instance.Send_Activity_Info(true );
		TopInfoUI.Instance.Hide();
	}
	public void Hide()
	{
		this.gameObject.SetActive(false);
		TopInfoUI.Instance.Show();
	}

	/// <summary>
	/// Clears the click flag, shows the banner, re-runs the lobby first-pay check, then hides the
	/// panel and restores the top bar.
	/// </summary>
	public void onClickCloseBtn()
	{
		isClickFirstRecharge =  false;
		BannerUI.Instance.Show();
        TownLobbyUI.Instance.CheckFirstPay();
		Hide();
	}
	
	//发首充信息请求
	public void Send_Activity_Info_Slot()
	{
		CPacket sendtoserver = new CPacket();         
		C2S_Activity_Info_Slot ActivitySlotrequest = new C2S_Activity_Info_Slot();
		ActivitySlotrequest.type = 0;
		sendtoserver.AddBsonPacket(ActivitySlotrequest, PacketType.Activity_Info_Slot);
		ClientSocket.Instance.SendPacketWaitRequest(sendtoserver);
	}
	/// <summary>
	/// Slots[0] is read on success, so such a reply needs at least one slot; the slots are handed
	/// to activityUIFirstRecharge before InitSenderActivity. A non-zero result is only logged.
	/// </summary>
	public void Recv_S2C_Activity_Info_Slot(CPacket packet)
	{
		Debug.Log ("进来了吗？");
		S2C_Activity_Info_Slot s2c_info = packet.GetBsonPacket<S2C_Activity_Info_Slot>();
		if(s2c_info.result == 0)
		{
			 ActivityUIConst.ActivityType activityType = Table<ActivityRewardTableData>.GetProperty(s2c_info.Slots[0].ID).ActivityType;
			activityUIFirstRecharge.m_InfoSlots = s2c_info.Slots;
			activityUIFirstRecharge.InitSenderActivity();
			DateTime beginTime = GameUtil.IntToDateTime(s2c_info.Slots[0].BeginTime);
			DateTime endTime = GameUtil.IntToDateTime(s2c_info.Slots[0].EndTime);
		}
		else
		{
			NativeDebug.LogError(" activity info slot error code :" + s2c_info.result);
		}
	}	 
	//发首充信息请求
	public void Send_Activity_Info()
	{
		C2S_Activity_Info ActivityRequest = new C2S_Activity_Info();
		CPacket sendtoserver = new CPacket();
		sendtoserver.AddBsonPacket(ActivityRequest, PacketType.Activity_Info);
		ClientSocket.Instance.SendPacketWaitRequest(sendtoserver);
	}

	public void Recv_Activity_Info(CPacket packet)
	{
		temp = packet.GetBsonPacket<S2C_Activity_Info>();
		this.gameObject.SetActive(true);
		index = 0;
		LongCumulativeRechargeInfo.Clear();
		firstRechargeInfo = null;
		// The scan stops at the first FirstRecharge entry, so entries after it are not read;
		// cumulative entries before it have still filled tabs.
		for (int i = 0; i < temp.info.Length; i++)
		{
			if(Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).ActivityType == ActivityUIConst.ActivityType.FirstRecharge)
			{
				firstRechargeInfo = temp.info[i];
				AddActivityWindows(temp.info[i]);
				nameLabel.text=Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).Name;
				tabObj.SetActive(false);
				desLabel.gameObject.SetActive(false);
				break;
			}
			else if(Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).ActivityType == ActivityUIConst.ActivityType.LongCumulativeRecharge)
			{
				LongCumulativeRechargeInfo.Add(temp.info[i]);
				AddActivityWindows(temp.info[i]);
				// The tab label is the raw ConditionValue1 threshold, with no unit conversion.
				tabsLbl[index].text=string.Format("{0}", Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).ConditionValue1);
				tabNewsign[index].SetActive(temp.info[i].state == 1);

				index+=1;
			}

	
		}
		// firstRechargeInfo is reset at the start of this method, so only a reply that holds a
		// first-recharge entry skips this tab setup. Without one, the list must have
		// an entry at CurIndex.
		if (firstRechargeInfo == null)
		{
			AddActivityWindows(LongCumulativeRechargeInfo[CurIndex]);
			tabsToggle[CurIndex].value= true;
			nameLabel.text=Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).Name;
			tabObj.SetActive(true);
			desLabel.gameObject.SetActive(true);
			// E.g. rmb 500 against a threshold of 300 gives green; rmb 200 would give red.
			if(ClientSocket.Instance._loginResult.rmb>=Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).ConditionValue1)
				{
					desLabel.GetComponent<UILabel>().color = Color.green;
				}
			else
				{
					desLabel.GetComponent<UILabel>().color = Color.red;
				}

			// The description's format string receives rmb as argument 0 and the threshold as
			// argument 1.
			desLabel.text = string.Format(Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).
			                                    ActivityDescription,ClientSocket.Instance._loginResult.rmb,
			                                    Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).ConditionValue1);

			// Only the slot whose position equals CurIndex stays visible, so RewardList order must
			// match the tab order.
			if (activityUIFirstRecharge.RewardList.Count>0)
			{
				for ( int i = 0; i < activityUIFirstRecharge.RewardList.Count; ++ i)
				{
					activityUIFirstRecharge.RewardList[i].gameObject.SetActive( i == CurIndex);
				}
			}
		}
		activityUIFirstRecharge.RefreshReward(temp);	
		
	}

	//刷新活动窗口
	public void AddActivityWindows(Activityinfo activity)
	{
		// An entry with no table row is skipped; a reward slot is created once per activity id,
		// while its info is set again on every call.
		ActivityRewardTableData tableData = Table<ActivityRewardTableData>.GetProperty(activity.activity_id);
		if (tableData == null)
		{
			return;
		}
		if (activityUIFirstRecharge.IsExistActivity(activity.activity_id) == false)
		{
			//列表中添加新的活动
			activityUIFirstRecharge.AddRewardSlot(tableData.ActivityDescription, activity.activity_id, activity.state);
		}
		//设置活动信息
		activityUIFirstRecharge.SetActivityInfo(tableData.Name, tableData.ActivityDescription, tableData.ActivityNotice, 
		                                    activity.activity_id, activity.state, tableData.ServeSend);
	}
	#endregion

	#region  侧边栏Toggle响应
	/// <summary>
	/// The value check keeps a toggle being turned off from reloading its tab.
	/// </summary>
	public void OnClickTab1 ()
	{
		if(tabsToggle[0].value)
		{
			OnClickTab (0);
		}
	}
	public void OnClickTab2 ()
	{
		if(tabsToggle[1].value)
		{
			OnClickTab (1);
		}
	}
	public void OnClickTab3 ()
	{
		if(tabsToggle[2].value)
		{
			OnClickTab (2);
		}
	}
	public void OnClickTab4 ()
	{
		if(tabsToggle[3].value)
		{
			OnClickTab (3);
		}
	}
	/// <summary>
	/// Sets the current tab and redoes what the tab branch of Recv_Activity_Info does, reading the
	/// list at num, so num must be below its count.
	/// </summary>
	private void OnClickTab(int num)
	{
		CurIndex = num;
		AddActivityWindows(LongCumulativeRechargeInfo[CurIndex]);
		nameLabel.text=Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).Name;
		desLabel.gameObject.SetActive(true);
		if(ClientSocket.Instance._loginResult.rmb>=Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).ConditionValue1)
		{
			desLabel.GetComponent<UILabel>().color = Color.green;
		}
		else
		{
			desLabel.GetComponent<UILabel>().color = Color.red;
		}
		
		desLabel.text =string.Format(Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).
		                             ActivityDescription,ClientSocket.Instance._loginResult.rmb,
		                             Table<ActivityRewardTableData>.GetProperty(LongCumulativeRechargeInfo[CurIndex].activity_id).ConditionValue1);
		activityUIFirstRecharge.RefreshReward(temp);
		if (activityUIFirstRecharge.RewardList.Count>0)
		{
			for ( int i = 0; i < activityUIFirstRecharge.RewardList.Count; ++ i)
			{
				activityUIFirstRecharge.RewardList[i].gameObject.SetActive( i == CurIndex);
			}
		}
	}
	#endregion
}
