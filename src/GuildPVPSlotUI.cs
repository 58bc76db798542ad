/*
 * Displays one guild battle entry. SetSlot copies a GuildPVPSlotInfo into the labels and sprites,
 * picks a rank badge, and shows either the attack-state label with a one-second countdown or the
 * rest-state label. ResetSlot clears the fields and stops the countdown, and SetSlot(null) goes
 * there. The countdown writes each decremented value back into the slot info it holds, so
 * RefreshSlot and other readers of that info see the reduced time. The select-target button asks
 * for confirmation through a message box, which calls Send_Guild_PVP_SelectTarget on this object
 * by name.
 */
using UnityEngine;

public class GuildPVPSlotUI : MonoBehaviour {

	public UILabel	StaticLabelAttackState;
	public UILabel 	StaticLabelRestState;
	
	public UILabel 	LabelGuildName;
	public UILabel 	LabelDefendNum;
	public UILabel 	LabelGuildLevel;
	public UILabel	LabelCountTime;
	public UILabel	LabelStarNum;
	public UILabel	LabelGuildRank;	

	public UILabel	LabelAllPoint;
	public UILabel	LabelAttackPoint;
	public UILabel	LabelDefendPoint;
	
	public UISprite HeroSprite;
	public UISprite RankSprite;
	
	public GameObject ObjSelectTarget;
	public GameObject ObjFightTarget;	
	public GameObject ObjPvpPoint;
	
	/// <summary>
	/// Info last passed to SetSlot, or null after ResetSlot; CountDownTime changes its LastTime.
	/// </summary>
	private GuildPVPSlotInfo		m_SlotInfo;
	/// <summary>
	/// Seconds remaining, seeded from LastTime in SetSlot and lowered by one on each CountDownTime
	/// tick.
	/// </summary>
	private int 					m_CountTime;
	
	private const string FIRST_SPRITENAME = "Window_icon_the first";
	private const string SECOND_SPRITENAME = "Window_icon_second";
	private const string THIRD_SPRITENAME = "Window_icon_third";
	private const string COMMON_SPRITENAME = "bptton_VIP_3";
	
	public GuildPVPSlotInfo SlotInfo{
		get{ return m_SlotInfo; }
	}
	
	private void Start(){
		// Each static text joins the shared state prefix with its own state word.
		StaticLabelAttackState.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattle_State")+InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error9");
		StaticLabelRestState.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattle_State")+ InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Truce");
	}
	
	//显示
	public void Show(){
		gameObject.SetActive(true);
	}
	
	//设置格子
	public void SetSlot(GuildPVPSlotInfo temp){
		m_SlotInfo = temp;
		if(temp == null){
			ResetSlot();
			return;
		}
		
		LabelGuildName.text = temp.GuildName;
		LabelDefendNum.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("GuildBattle_DefensiveForce"),temp.DefendNum );
		LabelGuildLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_GuildLev"),temp.Level);
		
		// If the hero id has no table entry, the star text and icon keep their earlier values, but
		// the sprite is still shown.
		var heroTableInfo = HeroTable.GetProperty(temp.HeroTableID);
		if(heroTableInfo != null){
			LabelStarNum.text = heroTableInfo.Grade.ToString();
			HeroSprite.spriteName = heroTableInfo.IconID;
		}
		HeroSprite.gameObject.SetActive(true);
		
		SetRank(temp.PVPRank);
		
		// Must be set before SetState, because SetState starts the repeating countdown with no
		// delay.
		m_CountTime = temp.LastTime;
		SetState(temp.GuildState);
		
		
		// The select button is hidden for the player's own guild or when the member Job is above
		// 2, which matches the rejection in OnSelectTargetBtn. With an empty GuildID its
		// visibility is left as it was.
		if (ObjSelectTarget!=null && !string.IsNullOrEmpty(m_SlotInfo.GuildID)) {
			if (m_SlotInfo.GuildID.Equals(ClientSocket.Instance._loginResult.guildID)||GuildUIWithJoin.Instance.OwnMember.Job>2) {
				ObjSelectTarget.SetActive(false);
			}
			else {
				ObjSelectTarget.SetActive(true);
			}
		}

		if(ObjFightTarget != null){
			ObjFightTarget.SetActive(true);
		}
		
		if(ObjPvpPoint != null)
		{
			ObjPvpPoint.gameObject.SetActive(true);
		}
		
		SetPvpPointLabel(temp.PvpScore,temp.AttackScore,temp.DefendScore);
	}
	
	public void SetPvpPointLabel(int allpoint,int attack,int defend)
	{
		// All three labels must be assigned, or none of them is updated.
		if(LabelAllPoint != null && LabelAttackPoint != null && LabelDefendPoint != null )
		{
			LabelAllPoint.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("GuildBattle_ScoreAll"),allpoint);
			LabelAttackPoint.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("GuildBattle_ScoreAttack"),attack);
			LabelDefendPoint.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("GuildBattle_ScoreDefense"),defend);
		}
	}

	//刷新格子
	public void RefreshSlot(){
		// Re-applies the stored info, so a LastTime written by the countdown is picked up. If the
		// info is null, this resets the slot.
		SetSlot(m_SlotInfo);
	}

	//重置格子
	public void ResetSlot(){
		// Cancelled first so that no pending tick runs after the info is cleared, since
		// CountDownTime reads m_SlotInfo.
		CancelInvoke("CountDownTime");
		m_SlotInfo = null;
		
		LabelGuildName.text = string.Empty;
		LabelDefendNum.text = string.Empty;
		LabelGuildLevel.text = string.Empty;
		LabelStarNum.text = string.Empty;
		LabelGuildRank.text = string.Empty;
		HeroSprite.gameObject.SetActive(false);
		StaticLabelRestState.gameObject.SetActive(false);
		StaticLabelAttackState.gameObject.SetActive(false);
		LabelCountTime.gameObject.SetActive(false);
		RankSprite.gameObject.SetActive(false);
		
		if(ObjPvpPoint != null)
		{
			ObjPvpPoint.gameObject.SetActive(false);
		}
		
		m_CountTime = 0;
		if(ObjFightTarget != null){
			ObjFightTarget.SetActive(false);
		}
	}
	
	//倒数
	private void SetState(int state){
		// Stops any earlier countdown so repeated SetSlot calls never stack invocations. States
		// other than 0 and 1 leave label visibility unchanged.
		CancelInvoke("CountDownTime");
		
		if(state == 0){
			StaticLabelAttackState.gameObject.SetActive(true);
			StaticLabelRestState.gameObject.SetActive(false);
			LabelCountTime.gameObject.SetActive(true);
			// The first tick runs at once, so the label shows LastTime minus one right away.
			InvokeRepeating("CountDownTime", 0,1f);
		}
		else if(state == 1){
			LabelCountTime.gameObject.SetActive(false);
			StaticLabelAttackState.gameObject.SetActive(false);
			StaticLabelRestState.gameObject.SetActive(true);
		}
	}
	
	//设置排名等级
	#region 设置等级
	private void SetRank(int ranklevel){
		// Ranks 1 to 3 get a dedicated badge with the number hidden. Any other value, including 0,
		// shows the number over the common badge.
		RankSprite.gameObject.SetActive(true);
		LabelGuildRank.gameObject.SetActive(false);
		if(ranklevel == 1){
			RankSprite.spriteName = FIRST_SPRITENAME;
		}
		else if(ranklevel == 2){
			RankSprite.spriteName = SECOND_SPRITENAME;
		}
		else if(ranklevel == 3){
			RankSprite.spriteName = THIRD_SPRITENAME;
		}
		else{
			LabelGuildRank.gameObject.SetActive(true);
			LabelGuildRank.text = ranklevel.ToString();
			RankSprite.spriteName = COMMON_SPRITENAME;
		}
	}
	#endregion
	
	#region 倒数
	/// <summary>
	/// Field reused to hold the last formatted time string.
	/// </summary>
	string timeSpan = string.Empty;
	private string QuestShowTime(int totalSec)
	{
		// Above one hour the result is hh:mm:ss. For example, 3725 gives h=1, m=(3725-3600)/60=2
		// and s=125%60=5, so the result is 01:02:05. Exactly 3600 takes the other branch and shows
		// 60:00.
		if(totalSec > 3600){
			int h = totalSec/3600;
			int m = (totalSec-3600*h)/60;
			int s = (totalSec-3600*h)%60;
			
			timeSpan = h.ToString().PadLeft(2,'0')+ ":" +  m.ToString().PadLeft(2,'0') + ":" +s.ToString().PadLeft(2,'0');
		}
		else{
			// Minutes and seconds only; for example, 125 gives 02:05.
			int m = totalSec/60;
			int s = (totalSec-60*m)%60;
			timeSpan = m.ToString().PadLeft(2,'0') + ":" +s.ToString().PadLeft(2,'0');
		}
		return timeSpan;
	}
	
	private void CountDownTime(){
		// Writes the new value back into the info so that refreshes and the check in
		// OnSelectTargetBtn see the time left.
		m_CountTime -- ;
		m_SlotInfo.LastTime = m_CountTime;
		LabelCountTime.text = QuestShowTime(m_CountTime);
		
		// On expiry SetState re-runs with the current GuildState, and the CancelInvoke after it
		// also cancels any countdown that call restarted, so ticking always ends here. If the
		// panel's attack slot shows the same guild, that slot is cleared.
		if(m_CountTime <= 0){
			LabelCountTime.gameObject.SetActive(false);
			SetState(m_SlotInfo.GuildState);
			if(GuildPVPUI.Instance.AttackSlot.SlotInfo != null && GuildPVPUI.Instance.AttackSlot.SlotInfo.GuildID.Equals(SlotInfo.GuildID))
			{
				GuildPVPUI.Instance.SetAttackSlot(null);
			}
			CancelInvoke("CountDownTime");
		}
	}
	#endregion
	
	//当点击挑战按钮
	public void OnClickFightBtn(){
		
		// A player outside any guild only gets an error message.
		if(!SociatyInfo.Instance.IsInGuild)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
		}
		else
		{
			// An already chosen target is kept; this slot becomes the target only when none is
			// set. The selection panel then opens and this panel hides.
			if( GuildPVPInfo.Instance.CurSelectTargetSlot == null){
				GuildPVPInfo.Instance.CurSelectTargetSlot = SlotInfo;
			}
			NativeDebug.LogError("click this fight btn");
			GuildPVPSelectUI.Instance.Show();
			GuildPVPUI.Instance.Hide();
		}
	}
	
	//发包设置交战目标
	public void Send_Guild_PVP_SelectTarget(){
		// Sends this slot's GuildID as the target and records the slot as the current target right
		// after the send call.
		CPacket send 					= new CPacket();
		C2S_Guild_PVP_SelectTarget data = new C2S_Guild_PVP_SelectTarget();
		data.TargetGuildID 				= m_SlotInfo.GuildID;
		send.AddBsonPacket( data, PacketType.Guild_PVP_SelectTarget );
		ClientSocket.Instance.SendPacketWaitRequest(send);
		GuildPVPInfo.Instance.CurSelectTargetSlot 		= m_SlotInfo;
	}
	
	public void OnSelectTargetBtn(){
		// Members with Job up to 2 may choose a target only once this slot's countdown has run
		// out. The confirmation box calls Send_Guild_PVP_SelectTarget on this gameObject by name,
		// so renaming that method breaks the button.
		if(GuildUIWithJoin.Instance.OwnMember.Job <= 2){
			if(m_SlotInfo.LastTime > 0){
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error3"));
			}
			else{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin9"),gameObject,"Send_Guild_PVP_SelectTarget",null);	
			}
		}
		else{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_RestWar"));
		}
	}
}
