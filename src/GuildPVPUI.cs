/*
 * Drives the guild battle panel: a target slot, the player's own slot, and a scrolling rank list
 * recycled through five GuildPVPSlotUI rows in a UIWrapContent. Rank data arrives in pages of up
 * to 50 through GuildPVPInfo.Instance.PVPSlotInfos. When scrolling passes the end or the start of
 * the loaded page, the row callback requests the next or previous page. It then disables
 * scrolling, polls each frame until IsRecvRank becomes true, and recomputes the wrap index range.
 * m_StartPos holds the absolute rank of the page's first entry and maps wrap indices onto the
 * page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildPVPUI : MonoBehaviour {

	public UILabel StaticLabelNoSelect;
	public GuildPVPSlotUI OurSlot;
	public GuildPVPSlotUI AttackSlot;
	/// <summary>
	/// Five pooled rows are expected; AddMemberItem and the row callback index it up to 4.
	/// </summary>
	public GuildPVPSlotUI[] MemberArray;		//Detail UI	
	
	public UIScrollView MemberScrollView;
	public UIWrapContent WrapContent;
	
	private const int 					c_MaxGuildPVPSlotItem = 5;
	
	private static GuildPVPUI		 	m_Instance;
	private int							m_StartPos;
	/// <summary>
	/// m_StartPos to m_EndPos is the inclusive rank range last requested, 50 wide, for example 50
	/// to 99.
	/// </summary>
	private int 						m_EndPos = 49;
	/// <summary>
	/// Set after the first AddMemberItem, so that the clip offset captured then is the one
	/// ResetView restores.
	/// </summary>
	private bool						b_IsFristShow = false;
	public bool							IsRecvRank = false;
	private bool						b_IsRunIn = false;
	
	private Vector2						m_InitOffSet = Vector2.zero;
	
	public static GuildPVPUI Instance{
		get{ return m_Instance; }
	}
	
	private void Awake(){
		// Only the first instance becomes the singleton, but later copies still initialise
		// themselves.
		if(m_Instance == null){
			m_Instance = this;	
		}
		
		StaticLabelNoSelect.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattle_NoEnemyTips");
		AttackSlot.ResetSlot();
		// Each recycled row that the wrap content repositions is filled through UpdateGuildItem.
		WrapContent.onInitializeItem = UpdateGuildItem;
	
		Hide();
	}
	
	public void RefreshUI(){
		for(int i = 0; i < MemberArray.Length; i++){
			MemberArray[i].RefreshSlot();
		}
	}
	
	private void ResetView(){
		
		// Disabled while the scroll position is reset, then re-enabled after the child positions
		// are laid out again.
		WrapContent.enabled = false;
		if(MemberScrollView.panel != null){
			MemberScrollView.panel.clipOffset = m_InitOffSet;
		}
		MemberScrollView.transform.localPosition = new Vector3(MemberScrollView.transform.localPosition.x,0,0);
		MemberScrollView.restrictWithinPanel = true;
		
		WrapContent.ResetChildPositions();
		WrapContent.enabled = true;
	}

	#region 添加排名列表
	private void AddMemberItem(GuildPVPSlotInfo[] infos){
		int slotIndex = 0;
		if(infos != null)
		{
			if(infos.Length == 0){
				MemberScrollView.gameObject.SetActive(false);
				return ;
			}
			
			MemberScrollView.gameObject.SetActive(true);
			WrapContent.enabled = true;
			// Fills at most five rows directly; the wrap callback fills later rows as they scroll
			// in.
			for(; slotIndex < c_MaxGuildPVPSlotItem && slotIndex < infos.Length; slotIndex++){
				MemberArray[slotIndex].SetSlot(infos[slotIndex]);
				MemberArray[slotIndex].gameObject.SetActive(true);
			}
			
			// Five or fewer entries fit without recycling.
			if(infos.Length <= 5)
			{
				WrapContent.enabled = false;
			}
			
			// Wrap indices grow more negative down the list. A full page of 50 allows one index
			// past its last entry, -50, and reaching it triggers the next-page request. A partial
			// page of 30 stops at -29.
			if(infos.Length == 50)
			{
				WrapContent.minIndex = -infos.Length;
			}
			else
			{
				WrapContent.minIndex = -(infos.Length - 1);
			}
		}
		else
		{
			WrapContent.enabled = false;
		}
		
		// Hides the unused rows, which covers null data and pages with fewer than five entries.
		for(;slotIndex < c_MaxGuildPVPSlotItem;slotIndex++){
			MemberArray[slotIndex].gameObject.SetActive(false);
		}
		
		if(!b_IsFristShow)
		{
			b_IsFristShow = true;
			// Clip offset of the first layout, restored by every ResetView.
			m_InitOffSet = MemberScrollView.panel.clipOffset;
		}
	}
	#endregion
	
	#region 更新方法
	public void UpdateGuildItem(GameObject temp,int index,int realindex)
	{
		// Runs as a coroutine because loading another page must wait across frames.
		StartCoroutine(UpdateInviteGuildItem(temp,index,realindex));
	}	
	
	public IEnumerator UpdateInviteGuildItem(GameObject temp, int index,int realindex)
	{
		// Wrap realindex is 0 or negative going down, so its absolute value is the absolute rank
		// position.
		realindex = Mathf.Abs(realindex);
		
		if(GuildPVPInfo.Instance.PVPSlotInfos == null)
		{
			NativeDebug.LogError("the Guild_Pvp_Room_Info is error");
			yield break;
		}
		
		// Records whether the forward-page branch ran in this call, so the backward branch below
		// does not also fire.
		b_IsRunIn = false;
		
		// Scrolled past the last entry of a full page, so the following 50 are requested. For
		// example, start 0 and realindex 50 moves to ranks 50 to 99.
		if(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length == 50 && realindex > m_StartPos + GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length - 1 )
		{
			NativeDebug.LogError("end  and index :" + realindex);
			m_StartPos = m_StartPos + 50;
			m_EndPos = m_StartPos +49;
			
			IsRecvRank = false;
			GuildPVPInfo.Instance.Send_Guild_PVP_Rank(m_StartPos,m_EndPos);
			MemberScrollView.enabled = false;
			WrapContent.enabled = false;
			// Polls once per frame until the page arrives, with scrolling disabled in the
			// meantime.
			while(!IsRecvRank)
			{
				yield return new WaitForEndOfFrame();
			}	
			MemberScrollView.enabled = true;
			WrapContent.enabled = true;
			
			if(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length == 50)
			{
				// For start 50 and a full page, min is -100 and max is -50. For a partial page of
				// 20, min is -69 and max is -49. Either way maxIndex is then clamped to at most 0.
				WrapContent.minIndex = -(m_StartPos + GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length);
				WrapContent.maxIndex = WrapContent.minIndex + 50;
			}
			else{
				WrapContent.minIndex = -(m_StartPos + GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length - 1);
				WrapContent.maxIndex = WrapContent.minIndex + GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length;
				if(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length <= 5 )
				{
					WrapContent.maxIndex += 5 - GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length;
				}
			}	
			
			if(WrapContent.maxIndex >= 0)
			{
				WrapContent.maxIndex = 0; 
			}
			b_IsRunIn = true;
		}
		
		// At the top row of a page past the first, the previous 50 are requested, with the start
		// clamped at 0. For example, start 50 and realindex 50 moves to ranks 0 to 49.
		if(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length <= 50 && realindex == -WrapContent.maxIndex && !b_IsRunIn && realindex > 0)
		{
			NativeDebug.LogError("begin  and index :" + realindex);
			m_StartPos = m_StartPos - 50;
			if(m_StartPos < 0)
			{
				m_StartPos = 0;
			}
			m_EndPos = m_StartPos + 49;
			
			IsRecvRank = false;
			GuildPVPInfo.Instance.Send_Guild_PVP_Rank(m_StartPos,m_EndPos);
			MemberScrollView.enabled = false;
			WrapContent.enabled = false;
			while(!IsRecvRank)
			{
				yield return new WaitForEndOfFrame();
			}
			
			MemberScrollView.enabled = true;
			WrapContent.enabled = true;
			
			if(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length == 50)
			{
				WrapContent.minIndex = -(m_StartPos + GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length);
			}
			else
			{
				WrapContent.minIndex = -(m_StartPos + GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots.Length - 1);
			}
			// The backward page keeps a 50-wide index window, clamped so that maxIndex never
			// exceeds 0.
			WrapContent.maxIndex = WrapContent.minIndex + 50;
			if(WrapContent.maxIndex >= 0)
			{
				WrapContent.maxIndex = 0; 
			}
		}
		
		// Maps the absolute rank onto the loaded page; for example, realindex 57 with start 50
		// uses entry 7. An index outside the page throws, and the row is hidden instead.
		if(temp != null && index < 5)
		{
		
			try{
				MemberArray[index].SetSlot(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots[realindex - m_StartPos]);
				MemberArray[index].gameObject.SetActive(true);
			}catch
			{
				MemberArray[index].gameObject.SetActive(false);
				NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
			}
			
		}
		
		
	}
	#endregion
	
	//显示
	public void Show(){
		
		gameObject.SetActive(true);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildPVPInfo);
		
		// Without loaded data, the panel opens with its previous contents.
		if(GuildPVPInfo.Instance.PVPSlotInfos != null)
		{	
			AddMemberItem(GuildPVPInfo.Instance.PVPSlotInfos.GuildPVPSlots);
			SetAttackSlot(GuildPVPInfo.Instance.PVPSlotInfos.TargetSlotInfo);
			SetOwnSlot(GuildPVPInfo.Instance.PVPSlotInfos.OwnSlotInfo);
		}
	}
	
	//关闭
	public void Hide(){
		// Stops spring motion and restores the initial scroll before deactivating, so the next
		// Show starts from the top.
		MemberScrollView.DisableSpring();
		ResetView();
		gameObject.SetActive(false);
		MemberScrollView.gameObject.SetActive(false);
		
	}
	
	//设置攻击格子
	public void SetAttackSlot(GuildPVPSlotInfo slotInfo){
		
		AttackSlot.SetSlot(slotInfo);
		if(slotInfo != null)
		{
			// A target starts GuildPVPInfo's own countdown from the same LastTime and hides the
			// no-target text; null shows that text instead.
			GuildPVPInfo.Instance.GuildPVPStartCountLastTime(slotInfo.LastTime);
			StaticLabelNoSelect.gameObject.SetActive(false);
			AttackSlot.HeroSprite.transform.gameObject.SetActive(true);
		}
		else
		{
			AttackSlot.HeroSprite.transform.gameObject.SetActive(false);
			StaticLabelNoSelect.gameObject.SetActive(true);
		}
		NativeDebug.LogError("设置攻击 slot");
	}
	
	//设置参战格子
	public void SetOwnSlot(GuildPVPSlotInfo slotInfo){
		
		OurSlot.SetSlot(slotInfo);
		NativeDebug.LogError("设置自己的 slot");
	}
}
