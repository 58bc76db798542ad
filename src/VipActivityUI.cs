/*
 * Shows the two VIP activity rewards for one grade, a gift bag that costs gems and a sign reward,
 * and sends claims for them to the server. Setup stores the grade. SetupVipBag and SetupVipSign
 * then each sort their info list by activity_id, pick the entry for the grade, and fill reward
 * slots from that entry's ActivityRewardTableData. Slot objects are reused between calls: missing
 * ones are created from itemPrefeb and extra ones are hidden. Both click handlers first check bag
 * space and then send an Activity_GetReward packet.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipActivityUI : MonoBehaviour {
	public UILabel vipBag_lbl_title;
	public UITable vipBag_slot;
	public UILabel vipBag_lbl_btn;
	public UIButton vipBag_btn;
	public UILabel vipBag_PriceLabel;

	public UILabel vipSign_lbl_title;
	public UITable vipSign_slot;
	public UILabel vipSign_lbl_btn;
	public UIButton vipSign_btn;

	public GameObject itemPrefeb;


	/// <summary>
	/// These lists are filled from outside this class. Setup skips a section whose list is empty.
	/// </summary>
	public List<Activityinfo> vipBagInfos = new List<Activityinfo>();
	public List<Activityinfo> vipSignInfos = new List<Activityinfo>();
	/// <summary>
	/// Pools of reward slots. They only grow, and their unused entries are hidden.
	/// </summary>
	public List<ActivityUIItem> VipBagList = new List<ActivityUIItem>();
	public List<ActivityUIItem> VipSignList = new List<ActivityUIItem>();

	public Activityinfo curVipBagInfo;
	public Activityinfo curVipSignInfo;
	private int curGrade;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Setup(int grade)
	{
		curGrade = grade;
		if (vipBagInfos.Count > 0) 
		{
			SetupVipBag();
		}
		if (vipSignInfos.Count > 0) 
		{
			SetupVipSign();
		}
	}

	public void SetupVipBag()
	{
		Sort (vipBagInfos);
		// Grades 0 and 1 both pick the first entry, and grade 3 picks index 2. A grade above the
		// list size leaves curVipBagInfo as the last call set it.
		if (curGrade == 0) 
		{
			curVipBagInfo = vipBagInfos[0];
		}
		else
		{
			for (int i = 0; i < vipBagInfos.Count; i++) 
			{
				if(i == curGrade - 1)
				{
					curVipBagInfo = vipBagInfos[i];
				}
			}
		}
		SetVipBagRewards ();
	}
	public void SetupVipSign()
	{
		// Picks an entry the same way as SetupVipBag, but from vipSignInfos.
		Sort (vipSignInfos);
		if (curGrade == 0) 
		{
			curVipSignInfo = vipSignInfos[0];
		}
		else
		{
			for (int i = 0; i < vipSignInfos.Count; i++) 
			{
				if(i == curGrade - 1)
				{
					curVipSignInfo = vipSignInfos[i];
				}
			}
		}
		SetVipSignRewards ();
	}


	/// <summary>
	/// Walks heroes and then items as one combined index. For example, with 2 heroes and 3 items, i
	/// = 0 to 1 reads HeroLists and i = 2 to 4 reads ItemLists[0] to [2]. An ID of zero is skipped
	/// and takes no slot, so rewardCount counts only real rewards.
	/// </summary>
	private void  SetVipSignRewards()
	{
		// Without a prefab nothing is refreshed, not even the title or the button.
		if (itemPrefeb == null)
			return;
		ActivityRewardTableData ardata = Table<ActivityRewardTableData>.GetProperty (curVipSignInfo.activity_id);
		int rewardCount = 0;
		for (int i = 0; i < ardata.HeroLists.Length + ardata.ItemLists.Length; i++) 
		{
			if(i < ardata.HeroLists.Length)
			{
				if(ardata.HeroLists[i] != 0)
				{
					// True when rewardCount reaches VipSignList.Count, so a new slot is needed.
					if(rewardCount > VipSignList.Count - 1)
					{
						ActivityUIItem heroSlot = NGUITools.AddChild(vipSign_slot.gameObject, itemPrefeb).GetComponent<ActivityUIItem>();
						heroSlot.SetItem(ardata.HeroLists[i],string.Empty,true);
						VipSignList.Add(heroSlot);
					}
					else
					{
						VipSignList[rewardCount].SetItem(ardata.HeroLists[i],string.Empty,true);
					}
					rewardCount++;
				}			
			}
			else
			{
				
				// Turns the combined index into a position in ItemLists; ItemCounts is read at the
				// same position.
				int index = i - ardata.HeroLists.Length;
				if(ardata.ItemLists[index] != 0)
				{
					if(rewardCount > VipSignList.Count - 1)
					{
						ActivityUIItem itemSlot = NGUITools.AddChild(vipSign_slot.gameObject, itemPrefeb).GetComponent<ActivityUIItem>();
						// Items show their count as text. Heroes get an empty string and the true
						// flag.
						itemSlot.SetItem(ardata.ItemLists[index],ardata.ItemCounts[index].ToString(), false);
						VipSignList.Add(itemSlot);
					}
					else
					{
						VipSignList[rewardCount].SetItem(ardata.ItemLists[index],ardata.ItemCounts[index].ToString(), false);
					}
					rewardCount++;
				}
			}
		}
		// Slots from rewardCount onward are deactivated rather than destroyed, so a grade with
		// more rewards can reuse them later.
		for (int i = 0; i < VipSignList.Count; i++) 
		{
			VipSignList[i].gameObject.SetActive(i < rewardCount);
		}

		if (vipSign_lbl_title != null) 
		{
			vipSign_lbl_title.text = ardata.ActivityNotice;
		}

		// State 0 shows the not-yet-claimable text and disables the button, 1 allows the claim,
		// and 2 shows it as already claimed. Any other value leaves the button as it was.
		if(curVipSignInfo.state == 0)
		{
			vipSign_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage("Activity_NotReceiving");
			vipSign_btn.isEnabled = false;
		}
		else if(curVipSignInfo.state == 1)
		{
			vipSign_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage("Activity_Received");
			vipSign_btn.isEnabled = true;
		}
		else if(curVipSignInfo.state == 2)
		{
			vipSign_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage("Activity_HaveReceived");
			vipSign_btn.isEnabled = false;
		}
		
		// Repositions the table after slots are switched on or off so the visible ones line up.
		vipSign_slot.Reposition();


	}
	/// <summary>
	/// Fills the bag slots the same way as SetVipSignRewards. It also sets the price label from
	/// ActivityDescription and uses buy wording on the button.
	/// </summary>
	private void  SetVipBagRewards()
	{
		if (itemPrefeb == null)
			return;
		ActivityRewardTableData ardata = Table<ActivityRewardTableData>.GetProperty (curVipBagInfo.activity_id);

		int rewardCount = 0;
		for (int i = 0; i < ardata.HeroLists.Length + ardata.ItemLists.Length; i++) 
		{
			if(i < ardata.HeroLists.Length)
			{
				if(ardata.HeroLists[i] != 0)
				{
					if(rewardCount > VipBagList.Count - 1)
					{
						ActivityUIItem heroSlot = NGUITools.AddChild(vipBag_slot.gameObject, itemPrefeb).GetComponent<ActivityUIItem>();
						heroSlot.SetItem(ardata.HeroLists[i],string.Empty,true);
						VipBagList.Add(heroSlot);
					}
					else
					{
						VipBagList[rewardCount].SetItem(ardata.HeroLists[i],string.Empty,true);
					}
					rewardCount++;
				}			
			}
			else
			{
				
				int index = i - ardata.HeroLists.Length;
				if(ardata.ItemLists[index] != 0)
				{
					if(rewardCount > VipBagList.Count - 1)
					{
						ActivityUIItem itemSlot = NGUITools.AddChild(vipBag_slot.gameObject, itemPrefeb).GetComponent<ActivityUIItem>();
						itemSlot.SetItem(ardata.ItemLists[index],ardata.ItemCounts[index].ToString(), false);
						VipBagList.Add(itemSlot);
					}
					else
					{
						VipBagList[rewardCount].SetItem(ardata.ItemLists[index],ardata.ItemCounts[index].ToString(), false);
					}
					rewardCount++;
				}
			}
		}
		for (int i = 0; i < VipBagList.Count; i++) 
		{
			VipBagList[i].gameObject.SetActive(i < rewardCount);
		}

		if (vipBag_lbl_title != null) 
		{
			vipBag_lbl_title.text = ardata.ActivityNotice;
		}

		vipBag_PriceLabel.text = ardata.ActivityDescription;

		if(curVipBagInfo.state == 0)
		{
			vipBag_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage("Activity_NotReceiving");
			vipBag_btn.isEnabled = false;
		}
		else if(curVipBagInfo.state == 1)
		{
			vipBag_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage("VipShowGiftBag_CanBuy");
			vipBag_btn.isEnabled = true;
		}
		else if(curVipBagInfo.state == 2)
		{
			vipBag_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage("VipShowGiftBag_BuyDown");
			vipBag_btn.isEnabled = false;
		}

		vipBag_slot.Reposition();
	}
	/// <summary>
	/// Needs room in the bag first. When the player's gems are below ConditionValue2, a message box
	/// is shown with this object, the name BuyDiamond and an Ok label. Otherwise the claim is sent
	/// and user info is refreshed. The bag button is not disabled here.
	/// </summary>
	public void VipBagRewardClick()
	{
		if (!QuestManager.Instance.EnoughItemCntInBag (1, 1)) 
		{
			MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage ("ActivityReward_InventoryMaxTip"));
			return;
		}
		ActivityRewardTableData ardata = Table<ActivityRewardTableData>.GetProperty (curVipBagInfo.activity_id);
		if (ardata != null) 
		{
			if(UserInfo.Instance.UserInfoData.gem < ardata.ConditionValue2)
			{
				MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject, "BuyDiamond", InGameSystemMessage.GetPropertyFromLanguage("Ok"));
			}
			else
			{
				ActivityInfo.Instance.getRewardId = curVipBagInfo.activity_id;
				Send_Buy_Reward(curVipBagInfo.activity_id);
				UserInfo.Instance.SendUserInfo(false);
			}
		}
	}

	/// <summary>
	/// A full bag shows a message and stops the claim; otherwise the claim is sent and the button
	/// is disabled right away.
	/// </summary>
	public void VipSignRewardClick()
	{
		if (!QuestManager.Instance.EnoughItemCntInBag (1, 1)) 
		{
			MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage ("ActivityReward_InventoryMaxTip"));
			return;
		}
		// The reward ID is stored on ActivityInfo before the packet is sent.
		ActivityInfo.Instance.getRewardId = curVipSignInfo.activity_id;
		Send_Get_Reward (curVipSignInfo.activity_id);
		vipSign_lbl_btn.text = InGameMessageTable.GetPropertyFromLanguage ("Activity_HaveReceived");
		vipSign_btn.isEnabled = false;
	}

	/// <summary>
	/// Marks VipUI as expecting a reward, then sends the activity ID as a BSON Activity_GetReward
	/// packet through SendPacketWaitRequest.
	/// </summary>
	private void Send_Get_Reward(int id)
	{
		VipUI.Instance.isReward = true;
		C2S_Activity_Get_Reward c2sDate = new C2S_Activity_Get_Reward();
		c2sDate.activityID = id;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(c2sDate, PacketType.Activity_GetReward);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	/// <summary>
	/// Builds and sends the same packet type as Send_Get_Reward.
	/// </summary>
	private void Send_Buy_Reward(int id)
	{
		VipUI.Instance.isReward = true;
		C2S_Activity_Get_Reward c2sDate = new C2S_Activity_Get_Reward();
		c2sDate.activityID = id;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(c2sDate, PacketType.Activity_GetReward);

		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	/// <summary>
	/// Sorts the list in place by ascending activity_id, swapping whenever a later entry is
	/// smaller; equal IDs are never swapped. For example, [30, 10, 20] becomes [10, 30, 20] at i =
	/// 0 and then [10, 20, 30] at i = 1.
	/// </summary>
	private void Sort(List<Activityinfo> infos)
	{
		Activityinfo temp = null;
		for (int i = 0; i < infos.Count; i++) 
		{
			for (int j = i; j < infos.Count; j++) 
			{
				if(infos[i].activity_id > infos[j].activity_id)
				{
					temp = infos[j];
					infos[j] = infos[i];
					infos[i] = temp;
				}
			}
		}
	}

}
