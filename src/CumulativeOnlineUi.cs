/*
 * Shows the cumulative-online-time panel as a single scene instance. Show asks ActivityInfo for
 * activity data; Recv_Activity_Info then activates the panel, keeps only CumulativeOnline entries,
 * fills one tab per entry, and passes the reply to activityUICumOnline to refresh rewards. The
 * accumulated online seconds come from the fourth kept entry and feed a per-second coroutine that
 * updates DesTime, while tabs and the description label compare that counter with each activity's
 * ConditionValue1 threshold. Tab clicks reuse the last reply stored in temp.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CumulativeOnlineUi : MonoBehaviour {

	public static CumulativeOnlineUi Instance;

	//按钮相关
	public bool isClickCumulativeOnline;

	public ActivityCumulativeOnlineui activityUICumOnline;
	//活动有关信息
	public Activityinfo CumOnlineInfo;
	//当前的Tab序号
	private int CurIndex = 0;
	//活动个数
	private int index = 0;
	/// <summary>
	/// Online seconds counted up by PlayTimeCountDown and compared with ConditionValue1 for label
	/// colors and completion text.
	/// </summary>
	private int time;
	/// <summary>
	/// Last activity reply, kept so tab clicks can refresh rewards without a new request.
	/// </summary>
	private S2C_Activity_Info temp;
	//界面的窗口标题、说明
	public UILabel[] tabsLbl;
	public UIToggle[] tabsToggle;
	public GameObject[] tabNewsign;
	public GameObject tabObj;
	public UILabel nameLabel;
	public UILabel desLabel;
	
	public UILabel DesTime;
	public UILabel Desinfo;
    public UILabel infomation;
	public List<Activityinfo> _CumOnline_Info = new List<Activityinfo>();
	#region  基本方法
	void Start () {
		gameObject.SetActive(false);
		isClickCumulativeOnline = false;
		Desinfo.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A second instance destroys its own GameObject and returns before touching Instance, so the
	/// first stays registered.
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
        infomation.text = InGameMessageTable.GetPropertyFromLanguage("OnlineRewardTips");

	}
	
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show()
	{
		isClickCumulativeOnline = true;
		
		ActivityInfo.Instance.Send_Activity_Info(true);
		TopInfoUI.Instance.Hide();
	}
	public void Hide()
	{
		this.gameObject.SetActive(false);	
        TopInfoUI.Instance.Show();
	}

	/// <summary>
	/// Closing clears the click flag, shows the banner, re-runs the lobby first-pay check, then
	/// Hide gives the top bar back.
	/// </summary>
	public void onClickCloseBtn()
	{
		isClickCumulativeOnline =  false;
		BannerUI.Instance.Show();
        TownLobbyUI.Instance.CheckFirstPay();
		Hide();
	}

	//发活动信息请求
	public void Send_Activity_Info_Slot()
	{
		CPacket sendtoserver = new CPacket();         
		C2S_Activity_Info_Slot ActivitySlotrequest = new C2S_Activity_Info_Slot();
		ActivitySlotrequest.type = 18;
		sendtoserver.AddBsonPacket(ActivitySlotrequest, PacketType.Activity_Info_Slot);
		ClientSocket.Instance.SendPacketWaitRequest(sendtoserver);
	}
	/// <summary>
	/// A success reply must hold at least one slot, since Slots[0] is read; the slots go to
	/// activityUICumOnline before InitSenderActivity runs on them. Any non-zero result is only
	/// logged.
	/// </summary>
	public void Recv_S2C_Activity_Info_Slot(CPacket packet)
	{
		S2C_Activity_Info_Slot s2c_info = packet.GetBsonPacket<S2C_Activity_Info_Slot>();
		if(s2c_info.result == 0)
		{
			 ActivityUIConst.ActivityType activityType = Table<ActivityRewardTableData>.GetProperty(s2c_info.Slots[0].ID).ActivityType;
			activityUICumOnline.m_InfoSlots = s2c_info.Slots;
			activityUICumOnline.InitSenderActivity();
			DateTime beginTime = GameUtil.IntToDateTime(s2c_info.Slots[0].BeginTime);
			DateTime endTime = GameUtil.IntToDateTime(s2c_info.Slots[0].EndTime);
		}
		else
		{
			NativeDebug.LogError(" activity info slot error code :" + s2c_info.result);
		}
	}	 
	//发活动信息请求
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
		_CumOnline_Info.Clear();
		// Only CumulativeOnline entries get a tab; index counts them so the nth kept entry fills
		// the nth tab label, new-sign marker and list position. The tab arrays need a position for
		// each kept entry.
		for (int i = 0; i < temp.info.Length; i++)
		{
			if(Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).ActivityType == ActivityUIConst.ActivityType.CumulativeOnline)
			{
				_CumOnline_Info.Add(temp.info[i]);
				AddActivityWindows(temp.info[i]);
				// ConditionValue1 is compared with the seconds counter, so dividing by 60 shows
				// whole minutes; integer division truncates, e.g. 5430 gives 90.
				tabsLbl[index].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitedMistionTime"),
				                                    Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).ConditionValue1/60);
				// The new-sign marker is lit only for entries in state 1.
				tabNewsign[index].SetActive(temp.info[i].state == 1);


				index += 1;
			}



		}
		// While CumOnlineInfo is null the tab at CurIndex is selected again and only the reward
		// slot at the same position stays visible, so RewardList order must match tab order.
		if (CumOnlineInfo == null)
		{
			AddActivityWindows(_CumOnline_Info[CurIndex]);
			tabsToggle[CurIndex].value= true;
			nameLabel.text=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).Name;
			tabObj.SetActive(true);
			desLabel.gameObject.SetActive(true);
			
			desLabel.text = string.Format(Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).
			                              ActivityDescription,Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).ConditionValue1/60);
			
			if (activityUICumOnline.RewardList.Count>0)
			{
				for ( int i = 0; i < activityUICumOnline.RewardList.Count; ++ i)
				{
					activityUICumOnline.RewardList[i].gameObject.SetActive( i == CurIndex);
				}
			}
		}
		activityUICumOnline.RefreshReward(temp);
		TownLobbyUI.Instance.UpdatePointLabel ();
		// Needs at least four kept entries; the fourth entry's param seeds the counter.
		time = _CumOnline_Info[3].param;
		int now = (int)GameUtil.GetServerTimeToSeconds();
		int _time = time;
		
		// Both calls use the method name as a string because Unity's StopCoroutine(string) only
		// stops coroutines started by name; stopping first keeps a repeated reply from running two
		// countdowns.
		StopCoroutine("PlayTimeCountDown");
		StartCoroutine("PlayTimeCountDown",_time);
		// Green when the counter has reached the current tab's threshold, red otherwise.
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).ConditionValue1)
		{
			desLabel.GetComponent<UILabel>().color = Color.green;
		}
		   else
		{
			desLabel.GetComponent<UILabel>().color = Color.red;
		}

	}

	//刷新活动窗口
	public void AddActivityWindows(Activityinfo activity)
	{
		// An activity with no table row is skipped; otherwise a reward slot is added only once per
		// activity id, while its info is set on every call.
		ActivityRewardTableData tableData = Table<ActivityRewardTableData>.GetProperty(activity.activity_id);
		if (tableData == null)
		{
			return;
		}
		if (activityUICumOnline.IsExistActivity(activity.activity_id) == false)
		{
			//列表中添加新的活动
			activityUICumOnline.AddRewardSlot(tableData.ActivityDescription, activity.activity_id, activity.state);
		}
		//设置活动信息
		activityUICumOnline.SetActivityInfo(tableData.Name, tableData.ActivityDescription, tableData.ActivityNotice, 
		                                    activity.activity_id, activity.state, tableData.ServeSend);
	}

    
	
	#endregion

	#region  侧边栏Toggle响应
	/// <summary>
	/// Runs for each toggle change; the value check reloads only when this tab turns on, but the
	/// completion text below is set either way. A tab counts as done when the counter reaches its
	/// threshold or its state is non-zero, which shows Desinfo and hides the running DesTime.
	/// </summary>
	public void OnClickTab1 ()
	{
		if(tabsToggle[0].value)
		{
			OnClickTab (0);
		}
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[0].activity_id).ConditionValue1 ||
		                              _CumOnline_Info[0].state !=0	)
			{
				Desinfo.gameObject.SetActive(true);
				Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
				DesTime.gameObject.SetActive(false);
			}
		else
			{
				Desinfo.gameObject.SetActive(false);
				Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
				DesTime.gameObject.SetActive(true);
			}
	}
	public void OnClickTab2 ()
	{
		if(tabsToggle[1].value)
		{
			OnClickTab (1);
		}
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[1].activity_id).ConditionValue1 ||
		                              _CumOnline_Info[1].state !=0	)
		{
			Desinfo.gameObject.SetActive(true);
			Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
			DesTime.gameObject.SetActive(false);
		}
		else
		{
			Desinfo.gameObject.SetActive(false);
			Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
			DesTime.gameObject.SetActive(true);
		}
	}
	public void OnClickTab3 ()
	{
		if(tabsToggle[2].value)
		{
			OnClickTab (2);
		}
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[2].activity_id).ConditionValue1 ||
		                              _CumOnline_Info[2].state !=0	 )
		{
			Desinfo.gameObject.SetActive(true);
			Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
			DesTime.gameObject.SetActive(false);
		}
		else
		{
			Desinfo.gameObject.SetActive(false);
			Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
			DesTime.gameObject.SetActive(true);
		}
	}
	public void OnClickTab4 ()
	{
		if(tabsToggle[3].value)
		{
			OnClickTab (3);
		}
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1 ||
		                              _CumOnline_Info[3].state !=0	)
		{
			Desinfo.gameObject.SetActive(true);
			Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
			DesTime.gameObject.SetActive(false);
		}
		else
		{
			Desinfo.gameObject.SetActive(false);
			Desinfo.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
			DesTime.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Sets the current tab, rebuilds its window, recolors and reformats the description, refreshes
	/// rewards from the stored reply and shows only the reward slot at the same position.
	/// </summary>
	private void OnClickTab(int tabIndex)
	{
		CurIndex = tabIndex;
		AddActivityWindows(_CumOnline_Info[CurIndex]);
		nameLabel.text=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).Name;
		desLabel.gameObject.SetActive(true);
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).ConditionValue1)
		{
			desLabel.GetComponent<UILabel>().color = Color.green;
		}
		else
		{
			desLabel.GetComponent<UILabel>().color = Color.red;
		}
		
		desLabel.text = string.Format(Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).
		                              ActivityDescription,Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[CurIndex].activity_id).
		                              ConditionValue1/60);
		activityUICumOnline.RefreshReward(temp);
		if (activityUICumOnline.RewardList.Count>0)
		{
			for ( int i = 0; i < activityUICumOnline.RewardList.Count; ++ i)
			{
				activityUICumOnline.RewardList[i].gameObject.SetActive( i == CurIndex);
			}
		}
	}

	#endregion
    public void UpdataTime(int seconds)
    {
        DesTime.text = GameUtil.GetTimeString(seconds);
    }

	/// <summary>
	/// Counts up from canTime once per second, always against the fourth entry's threshold. E.g.
	/// canTime 3500 and threshold 3600: after 100 seconds the counter hits 3600, the loop ends and
	/// DesTime is hidden.
	/// </summary>
	private IEnumerator PlayTimeCountDown(int canTime)
	{
        
		time = canTime;

		UpdataTime(time);
		while ((time<=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1))
		{
			time +=1;
			yield return new WaitForSeconds(1);
			UpdataTime(time);
			// Reaching the threshold inside the loop leaves it, so the hide below runs.
			if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1)
				{
					break;
				}
		}
		if(time>=Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1)
		{
			DesTime.gameObject.SetActive(false);
		}
		yield break;
	}

}
