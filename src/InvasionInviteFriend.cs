/*
 * Friend-invite popup opened from the boss detail panel. Show requests the recommended-friend
 * list, and the reply fills a grid with both the friend list and the recommended list. SendInvite
 * collects ticked, visible rows, sends invites for the boss held by InvasionBossDetailUI, then
 * hides the popup. A reply with result 1 shows a cooldown message.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvasionInviteFriend : MonoBehaviour {

  public static InvasionInviteFriend instance;
	
	public UIGrid  grid;
	
	public GameObject slot;
	
	private List<InvasionFriendSlot> slots;
	
	private List<string> chooseID;
	
  public UIToggle AllUserToggle;

	private List<FriendInfo> FriendInfoList = new List<FriendInfo>();
	
	void Start () {
      PacketManager.Instance.AddPacket(PacketType.invasionboss_invite,new EventHandler(S2C_InviteFriend));
			// instance is assigned in Start, so it stays null until this object has started once.
			instance = this;
			slots = new List<InvasionFriendSlot>();
			chooseID = new List<string>();
			// The template slot is reused as row 0.
			slots.Add(slot.GetComponent<InvasionFriendSlot>());
			Hide();
	}
	

	void Update () {
	
	}
	
	public void SendInvite()               //发送邀请
	{
			GetUserid();                 //获取选中的人
			// With the all-users toggle on, a type 0 invite is sent; if rows are also ticked, a
			// type 1 invite follows, so both can go out.
			if(AllUserToggle.value)      //给所有人邀请
			{
			   C2S_InviteFriend(0);
			}
			
			if(chooseID.Count > 0){					
			   C2S_InviteFriend(1);      //自选邀请
			}
			Hide();
	}
	
	public void C2S_InviteFriend(int type){
			C2S_InvasionBossInvite send = new C2S_InvasionBossInvite();
			send.boss_userid = InvasionBossDetailUI.instance.currBossinfo.boss_userid;
			send.seq = InvasionBossDetailUI.instance.currBossinfo.seq;
			send.type = type;
			// Both invite types carry the same chosen-id list.
			send.user_uid = chooseID.ToArray();
			CPacket packet = new CPacket();
		  	packet.AddBsonPacket (send, PacketType.invasionboss_invite);
		  	// Sent without waiting for the reply, unlike the other requests here.
		  	ClientSocket.Instance.SendPacket (packet);
	}
	
	
	private void GetUserid()          //获取选中的人
	{
			chooseID.Clear();
			foreach(InvasionFriendSlot item in slots){
					// Only active rows count, so hidden leftover rows with stale ticks are
					// ignored.
					if(item.gameObject.activeSelf && item.invateToggle.value){
				       chooseID.Add(item.info.user_uid);
					}
			}		     
	}

	
	public void S2C_InviteFriend(CPacket packet)
	{
		S2C_InvasionBossFriendBoss data = packet.GetBsonPacket<S2C_InvasionBossFriendBoss> ();
		if(data.result == 1){
			   // The cooldown note is divided by 60 for display, e.g. 300 gives 5.
			   MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_inviteInterval"),GlobalTable.GetNote("InvasionBoss_FriendCoolDown")/60));
		}
	}
	
	public void Show()
	{
			gameObject.SetActive (true);
			UserInfo.Instance.RecommandFriendCallBack.AddRecvCallBack(FreshFriend,true);
			UserInfo.Instance.Send_C2S_RecommandFriendList ();
	}
	
	private void FreshFriend()
	{
		FriendInfoList.Clear ();
		// The friend list is not re-requested here; only the recommended list is refreshed by
		// Show.
		FriendInfoList.AddRange (UserInfo.Instance.FriendList.friend_list);
		// A user found in both lists gets two rows.
		FriendInfoList.AddRange (UserInfo.Instance.RecommandFriendList.find_friend_list);
		for(int i = 0;i < FriendInfoList.Count;i ++)
		{
			if(i > slots.Count - 1){
				GameObject slotObj = NGUITools.AddChild(grid.gameObject,slot);
				slots.Add(slotObj.GetComponent<InvasionFriendSlot>());
			}
			slots[i].gameObject.SetActive(true);
			slots[i].Init(FriendInfoList[i]);
		}
		
		for(int j = FriendInfoList.Count;j < slots.Count;j ++)
		{
			slots[j].gameObject.SetActive(false);
		}
		
		grid.Reposition();
	}
	
	public void Hide()
	{
			gameObject.SetActive (false);
	}
}
