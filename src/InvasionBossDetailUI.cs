/*
 * Shows the detail panel for one selected invasion boss and turns the player's button presses into
 * start-battle or drop requests. Show stores the boss record and calls Refresh. Refresh fills the
 * left side (3D model, name, HP bar, help count or needed item) and the right side (invite or drop
 * button, friend counts). It also shows the top bar and asks the rank panel to send its request.
 * Update reads currBossinfo every frame, so the panel should only be made active through Show. The
 * server's reply to the start request is handled in S2C_InvasionStar, which is registered in
 * Start.
 */
using System;
using UnityEngine;

public class InvasionBossDetailUI : MonoBehaviour
{
	 /// <summary>
	 /// Assigned in Awake; the slot rows open this panel through it, and the invite popup reads
	 /// currBossinfo through it.
	 /// </summary>
	 public static InvasionBossDetailUI instance;
	
	 [Header("left")]
	 public UILabel name;
	 public UILabel bossUser;
	 public UILabel remainTime;
	 public UIProgressBar hp;
	 public UILabel item;
	 public GameObject postion;
	
	 [Header("right")]
	 public GameObject inviteBtn;
	 public GameObject dropBtn;

	 public UILabel friendCount;
	 public UILabel noFriendCount;
	
   private GameObject monster;
	            //选中的boss信息
	 public InvasionBossInfo currBossinfo;
	
	 public GameObject ToolTip;
	 public UILabel ToolTipTitle;
	 public UILabel ToolTipText;

	 void Awake(){
		 instance = this;
	 }
	
	 void Start () {
		 // Starts hidden until Show is called; both reply handlers are registered once, here.
		 gameObject.SetActive(false);
		 PacketManager.Instance.AddPacket(PacketType.invasionboss_start,new EventHandler(S2C_InvasionStar));
		 PacketManager.Instance.AddPacket(PacketType.invasionboss_end,new EventHandler(S2C_InvasionEnd));
	 }
	
	 public void Show(InvasionBossInfo currBossinfo)
	 {
			gameObject.SetActive(true);
			this.currBossinfo = currBossinfo;
			Refresh();
	 }
	
	 /// <summary>
	 /// Rebuilds both halves from currBossinfo; InitLeft also destroys and recreates the 3D model
	 /// on every call.
	 /// </summary>
	 public void Refresh()
	 {
			InitLeft();
			InitRight();     //刷新UI
			TopInfoUI.Instance.Show();
			InvasionRank.instance.SendRank();

	 }
	
	 private void InitRight(){
		 // The boss counts as the player's own when its owner id matches the local user's id;
		 // owners get the invite button, others get the drop button.
		 if(currBossinfo.boss_userid == UserInfo.Instance.UserInfoData.kakaoid){   //是自己的boss,显示邀请
				inviteBtn.SetActive(true);
				dropBtn.SetActive(false);
		 }else{
			  inviteBtn.SetActive(false);
			  dropBtn.SetActive(true);
		 }
		 // Each count is paired with its configured maximum from the global table.
		 friendCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainUI_FriedNumber"),currBossinfo.firendCount,GlobalTable.GetNote("InvasionBoss_MaxFriend"));
		 noFriendCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainUI_OnlineNumbe"),currBossinfo.noFirendCount,GlobalTable.GetNote("InvasionBoss_MaxOnlineP"));
	 }
	
	 private void InitLeft(){
      // Resolves the boss table row first, then the monster row through its BossID, because the
      // monster row supplies the model code, name and max HP.
      InvasionBossTableData data = InvasionBossTable.GetProperty(currBossinfo.bossid);
			 MonsterTableData monsterData = MonsterTable.GetProperty(data.BossID);
       CreateModel(monsterData.DataCode);
			 name.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Boss"),monsterData.Name,data.Level);
			 bossUser.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Owen"),currBossinfo.disCover);
			 // HP fraction for the bar, e.g. 250 remaining of 1000 gives 0.25; the float cast
			 // makes this a float division.
			 hp.value = currBossinfo.bossHP / (float)monsterData.HP;
       if(currBossinfo.boss_userid != UserInfo.Instance.UserInfoData.kakaoid){   //不是自己的boss，显示帮助次数
				    // For another player's boss, shows the help count against a fixed maximum of
				    // 1.
				    item.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainUI_HelpTime"),currBossinfo.count,1);
			 }else{        //是自己的boss，显示需要道具
				  ItemTableData itemData = ItemTable.GetProperty(data.NeedItemID);
					ItemInfo info = ItemInven.Instance.GetItem(data.NeedItemID);
					// A missing inventory entry counts as zero held.
					int count = (info == null) ? 0 : info.stack_count;
					// Needed and held are joined into one string, e.g. needing 1 while holding 3
					// gives "1/3".
					item.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Item"),itemData.Name,data.NeedItemNum+"/"+count);
			 }
	 }
	
	 void Update()
	 {
       // This class never decreases remainingTime, so the label changes only if currBossinfo is
       // updated from elsewhere.
       remainTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_BossTime"),GameUtil.GetTimeString(currBossinfo.remainingTime));
	 }
	
	 public void Hide()
	 {
			gameObject.SetActive(false);
	 }
	
	 public void OnClickInviteBtn()
	 {
      InvasionInviteFriend.instance.Show();
	 }
	
	 public void OnClickReward()
	 {
       InvasionReward.instance.Show();
	 }
	
	
	 /// <summary>
	 /// An empty code does nothing and keeps the old model. Otherwise the old model is destroyed
	 /// first, so a prefab that then fails to load leaves no model at all.
	 /// </summary>
	 public void CreateModel(string hero)
	 {
		if (!string.IsNullOrEmpty(hero)) 
		{
			if (monster != null)
			{
				DestroyImmediate( monster );
			}		
			
            string prefabPath = ResourceManager.CharacterPath() + hero;
            GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);

            if (prefab == null)
			{
				NativeDebug.LogError( "modele is null" + hero );
				return;
				
			}
			monster = (GameObject)Instantiate( prefab);
			Transform shadowTransform = monster.transform.FindChild("shadow");
			// The shadow child is hidden for display in the panel.
			if ( shadowTransform != null ) shadowTransform.renderer.enabled = false;
			UICharacter uiCharacter = monster.AddComponent<UICharacter>();
			uiCharacter.SetParticleScale(120f);
            // Passing false keeps the prefab's local transform, so the model is placed relative to
            // the anchor object.
            monster.transform.SetParent(postion.transform, false);
			// Moves the model onto the NGUI layer so the UI camera draws it.
			NGUITools.SetLayer(monster,LayerMask.NameToLayer("NGUI"));
                                          
			NavMeshAgent navMeshAgent = monster.GetComponent<NavMeshAgent>();
			// The model is only displayed here, so any navigation agent on the prefab is removed.
			if (navMeshAgent != null) DestroyImmediate(navMeshAgent);
        }

	 }
	
	 public void OnClickEnterBoss()      //进入boss
	 {
		  // For another player's boss, entry is allowed only when count is exactly 0, and any
		  // other count shows the help-time error. The player's own bosses skip this check.
		  if(currBossinfo.boss_userid != UserInfo.Instance.UserInfoData.kakaoid && currBossinfo.count != 0){    //不是自己的且剩余次数不为0不能打
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_FriendUI_HlepTimeError"));
				return;
			}
           InvasionBossTableData bossData = InvasionBossTable.GetProperty(currBossinfo.bossid);
		   ItemInfo info = ItemInven.Instance.GetItem(bossData.NeedItemID);
		   int count = (info == null) ? 0 : info.stack_count;
			// The item check runs client-side before sending; the server can still reject with
			// result 1.
			if(count < bossData.NeedItemNum){             //检查道具
			   MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainMsgBox_NoItem"));
			   return;
			}
			C2S_InvasionBossStartBattle send = new C2S_InvasionBossStartBattle();      //开始挑战boss
			send.bossid = currBossinfo.bossid;
			send.seq = currBossinfo.seq;
			send.boss_userid = currBossinfo.boss_userid;
			CPacket packet = new CPacket();
			packet.AddBsonPacket (send, PacketType.invasionboss_start);
			// Waits for the reply, which S2C_InvasionStar handles.
			ClientSocket.Instance.SendPacketWaitRequest (packet);
	 }
	
	 public void OnClickDropBoss()       //删除boss
	 {
		   C2S_InvasionAcceptOrRefuse send = new C2S_InvasionAcceptOrRefuse();
			 // Dropping reuses the friend-boss accept/refuse packet; seq and the boss owner
			 // identify the boss.
			 send.type = 2;
			 send.seq = currBossinfo.seq;
			 send.boss_userid = currBossinfo.boss_userid;
			 CPacket packet = new CPacket();
		   packet.AddBsonPacket (send, PacketType.invasionboss_friendboss);  //接收或者拒绝好友的boss
			 ClientSocket.Instance.SendPacketWaitRequest (packet);	
	 }
	
	
	 //-------------------------通信包-------------------------------------------------------------------------
    private void S2C_InvasionStar(CPacket packet)     //返回开始
    {
			S2C_InvasionBossStartBattle data = packet.GetBsonPacket<S2C_InvasionBossStartBattle> ();
			// Result 0 starts the battle and hides this panel and the top bar. Results 1 to 3 show
			// a message; for 2 and 3, closing the box calls the top bar's OnBackButtonClick. Any
			// other value is ignored.
			if(data.result == 0){          //成功
				 WorldBossBattleManager.Instance.StartInvasionBossAdventure();
				 gameObject.SetActive(false);
				 TopInfoUI.Instance.Hide();
			}else if (data.result == 1){     //没有道具
				  MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainMsgBox_NoItem"));
			}else if (data.result == 2){     //boss死亡
				  MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainMsgBox_BossDied"),TopInfoUI.Instance.gameObject,"OnBackButtonClick");
			}else if(data.result == 3){    //时间过期
				  MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainMsgBox_TimeOut"),TopInfoUI.Instance.gameObject,"OnBackButtonClick");
			}
    }

    private void S2C_InvasionEnd(CPacket packet)      //返回战斗结束
    {
			S2C_InvasionBossBattleEnd data = packet.GetBsonPacket<S2C_InvasionBossBattleEnd> ();
    }
	
	 public void PressItem(InvasionRewardItem item){     //长按物品显示tips
		  if(ToolTip != null){
				ToolTip.SetActive(true);
				// Places the tooltip at the pointer, raised 0.2 world units, using the camera NGUI
				// reports for the current press.
				ToolTip.transform.position = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0,0.2f,0);
				ItemTableData data = ItemTable.GetProperty(item._itemId);
				ToolTipTitle.text = data.Name;
				ToolTipText.text = data.ToolTip;
			}
	 }
	
	 public void ReleaseItem(){        //长按物品松开
		 if(ToolTip != null){
			   // Only hides the tooltip; its texts keep the last item until the next press.
			   ToolTip.SetActive(false);
			}
	 }


}
