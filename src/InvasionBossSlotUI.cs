/*
 * One row in the invasion boss list. Init fills it from a server boss record plus the boss and
 * monster tables. Its button either opens the detail panel or claims the reward for a dead boss.
 * Init cancels and restarts a once-per-second repeat that redraws the remaining time, so calling
 * Init again on a reused row does not stack timers.
 */
using System;
using UnityEngine;

public class InvasionBossSlotUI : MonoBehaviour
{
  public UILabel _label_NickName;
	public UILabel _label_HP;
	public UILabel _label_FinderName;
	public UILabel _label_RemainedTime;
	public UISprite _image_BossPic;
	public UILabel _label_ButtonFun;
	
	public  UIButton entButton;
	
	public UISprite hpSlice;
	public UILabel hpLabel;
	
	private InvasionBossTableData _InvasionBossTableData;
	
	private InvasionBossInfo  bossinfo;                 //侵袭boss协议
	
	public void Init(InvasionBossInfo boss_info)       //初始化侵袭boss信息
	{
		bossinfo = boss_info;
  	_label_FinderName.text = boss_info.disCover;              //boss发现者，协议里有
		_InvasionBossTableData = InvasionBossTable.GetProperty(boss_info.bossid);  //侵袭boss表
		// If either table row is missing, the name, picture and HP labels keep whatever an earlier
		// Init put there.
		if(_InvasionBossTableData != null)
		{
			MonsterTableData _MonsterTableData = MonsterTable.GetProperty(_InvasionBossTableData.BossID);   //怪物表
			if(_MonsterTableData != null){
				_label_NickName.text =  String.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_Boss"),_MonsterTableData.Name,_InvasionBossTableData.Level); //boss名字和等级
			  _image_BossPic.spriteName = _MonsterTableData.IconID;    //boss图片
				hpSlice.fillAmount = boss_info.bossHP / (float)_MonsterTableData.HP;   //剩余HP百分比
				// Integer percent; multiplying before dividing keeps precision, e.g. 333 of 1000
				// gives 33300/1000 = 33, shown as "33%".
				hpLabel.text = string.Format("{0}%",boss_info.bossHP*100/_MonsterTableData.HP);
				_label_HP.text = string.Format("HP:{0}/{1}",boss_info.bossHP,_MonsterTableData.HP);   //剩余HP
			}
		}
		// The button is disabled only when time has run out and the boss still has HP; a dead boss
		// stays clickable so its reward can be claimed after time ends.
		if(boss_info.remainingTime <= 0 && boss_info.bossHP >0) {
		   entButton.isEnabled = false;
		}else{
		   entButton.isEnabled = true;
		}
		if(boss_info.bossHP>0){
			 _label_ButtonFun.text = InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_ButtonIn");   //进入
		}else{
			 _label_ButtonFun.text = InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_ButtonReward"); //领取
		}
		_label_RemainedTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_BossTime"),GameUtil.GetTimeString(bossinfo.remainingTime));  //剩余时间
		CancelInvoke("RemainTime");
		InvokeRepeating("RemainTime",1,1);				
	}
	
	void RemainTime(){
		  // The stored record is not decremented here, so the text changes only if the record's
		  // value changes elsewhere.
		  _label_RemainedTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BossView_BossTime"),GameUtil.GetTimeString(bossinfo.remainingTime));
	}
	
	public void OnEnterBtnClick()     //当按钮按下
	{
		// HP 0 means the boss is dead and the press claims its reward; otherwise the detail panel
		// opens and the lobby and list are hidden.
		if(bossinfo.bossHP == 0)   //如果boss已经死亡是去领取
		{
		    Send_InvasionReward();
		}else{
       //显示侵袭详细界面   
			 InvasionBossDetailUI.instance.Show(bossinfo);
			 TownLobbyUI.Instance.Hide();
			 InvasionBossUI.Instance.Hide();
			 TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kInvasionBossDetailUI);
			 TopInfoUI.Instance.Show();
		}

	}
	
	
	private void Send_InvasionReward(){            //通知服务器领取
		C2S_InvasionBossGetReward send = new C2S_InvasionBossGetReward();
		send.boss_userid = bossinfo.boss_userid;
		send.seq = bossinfo.seq;
		CPacket packet = new CPacket();
		packet.AddBsonPacket (send, PacketType.invasionboss_reward);
		// InvasionBossUI.S2C_InvasionbossReward handles the reply and, on success, re-runs its
		// Show to rebuild the list.
		ClientSocket.Instance.SendPacketWaitRequest (packet);			
	}

}
