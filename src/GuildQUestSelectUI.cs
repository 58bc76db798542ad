/*
 * Drives a paged, horizontally scrolling row of guild boss slots. Awake reads the required quest
 * count and registers the boss-update packet handler. Show refreshes the PVP flag and calls
 * updateMonsters. updateMonsters pads the shared boss array up to the required count and builds
 * the slots on the first call; later calls only refresh slot scores. The next and previous buttons
 * start a coroutine that tweens the row by one slot spacing and moves firstMonsterIndex once the
 * tween ends. Server replies write exp and boss ID into the current boss and refresh its slot.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GuildQuestSelectUI : MonoBehaviour {

	/// <summary>
	/// Slots visible per page. Paging forward is allowed while firstMonsterIndex + 3 &lt;
	/// allChallengeNum, so with 5 bosses the row can advance from index 0 and 1 but not from 2.
	/// </summary>
	private const int onePageMonsterNum = 3;

	public static GuildQuestSelectUI Instance;

	public UILabel[] StaticsLabels;

	public UIButton _botton_NextMonsters;
	public UIButton _button_BefourMonsters;

	public GameObject _Object_ChallengeMonsters;
	public GameObject _Object_ChallengePanel;

	public UIDraggableCamera dragCamera;

	public GuildBossFeedUI FeedBossUI;

	/// <summary>
	/// Slots in creation order. A slot's list index equals its boss array index and QuestIdx, and
	/// UpdateBossInfo looks slots up by CurQuestIdx on that basis.
	/// </summary>
	private List<GuildQuestSelectSlotUI> _disableObj = new List<GuildQuestSelectSlotUI>();

	private int firstMonsterIndex = 0;
	private float distanceBetweenMonsters = 0;
	private bool IsMoveForward = false;
	private bool IsMonsterMoveing = false;
	private int allChallengeNum = 0;

	private bool b_IsShowPvpReady = false;
	public bool IsShowPVPReady{
		get{
			return b_IsShowPvpReady;
		}
	}

	private int m_QuestCount;

	void Awake(){
		// Only the first instance becomes Instance and starts hidden. Any later instance still
		// reads the count, localizes and registers the packet handler.
		if(Instance == null){
			Instance = this;
			Hide();
		}
		// The Note field of this row sets how many boss slots are required.
		m_QuestCount = Table<GlobalTableData>.GetProperty("GuildTranscriptNum").Note;
		Localization();
		PacketManager.Instance.AddPacket(PacketType.Guild_Quest_Update_Boss, Recv_Guild_Quest_Update_Boss);
	}

	private void Localization(){

		string[] keyArr = new string[4]{
			"GuildTranscript_TopTips1",
			"GuildTranscript_TopTips2", 
			"GuildTranscript_TopTips3",
			"GuildTranscript_TopTips4"};
		// StaticsLabels needs at least four entries, one per key.
		for (int i = 0; i < keyArr.Length; i++) {
			StaticsLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(keyArr[i]);
		}
	}

	public void Show(){
		if(GuildPVPInfo.Instance != null){
			b_IsShowPvpReady = GuildPVPInfo.Instance.IsShowPVPReady;
		}
		if(b_IsShowPvpReady){
			Send_Guild_PVP_DefendHeroInfo();
		}

		gameObject.SetActive(true);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildQuestSelect);
		GuildUIWithJoin.Instance.HideJoinObj();
		updateMonsters();
		AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
	}

	public GuildQuestSelectSlotUI GetQuestSlotByQuestType( int type ) {
		return _disableObj.Find(rsh=>rsh.Data.Type==type);
	}
	
	public void Hide(){
		gameObject.SetActive(false);
	}

	void OnDisable(){
		// A page move cut short by deactivation is completed at once so paging keeps working.
		if(IsMonsterMoveing){
			TweenPosition curTween = _Object_ChallengeMonsters.GetComponent<TweenPosition>();
			if(curTween != null){
				curTween.Sample(1f, true);
				curTween.enabled = false;
			}
			if(IsMoveForward){
				firstMonsterIndex++;
			}else{
				firstMonsterIndex--;
			}
			IsMonsterMoveing = false;
		}
	}

	/// <summary>
	/// 拥有怪物需求：初始化部分、增加怪物后
	/// </summary>
	public void updateMonsters() {
		// This is the server-sent count. InitBossData may replace the array and raise it to
		// m_QuestCount.
		allChallengeNum = GuildQuestBattleInfo.Instance.Guild_Quest_Info.BossInfos.Length;

		if( allChallengeNum < m_QuestCount)
		{
			InitBossData();
		}

		// Slots are created only while the list is empty. Once they exist, each call only
		// refreshes their scores.
		if (_disableObj.Count == 0)
			AddMonsters ();
		else
		{
			for (int i=0; i<_disableObj.Count; i++) {
				_disableObj[i].updateCurChallengeIntegral();
			}
		}
		FeedBossUI.Hide();
	}

	public void OnClickNextMonster(){
		if ((firstMonsterIndex + onePageMonsterNum < allChallengeNum) && !IsMonsterMoveing) {
			IsMoveForward = true;
			StopCoroutine("MoveChallengeMonsters");
			StartCoroutine("MoveChallengeMonsters");
		}
	}

	public void OnClickBefourMonster(){
		if(firstMonsterIndex > 0 && !IsMonsterMoveing){
			IsMoveForward = false;
			StopCoroutine("MoveChallengeMonsters");
			StartCoroutine("MoveChallengeMonsters");
		}
	}

	IEnumerator MoveChallengeMonsters(){
		IsMonsterMoveing = true;
		if(IsMoveForward){
			// The slot about to scroll into view is shown before the move starts. Moving forward
			// shows index first+3, and moving back shows first-1.
			_disableObj[firstMonsterIndex + onePageMonsterNum].Show();
		}else{
			_disableObj[firstMonsterIndex - 1].Show();
		}
		// Over 0.5 seconds the row moves one spacing in this object's local space. Forward
		// subtracts 344 from x, so the row slides left.
		TweenPosition curObjectChallengeTween = UITweener.Begin<TweenPosition>(_Object_ChallengeMonsters,0.5f);
		curObjectChallengeTween.from = transform.InverseTransformPoint(_Object_ChallengeMonsters.transform.position);
		Vector3 positionTweenTo = transform.InverseTransformPoint( _Object_ChallengeMonsters.transform.position);
		if (IsMoveForward) {
			positionTweenTo.x  -= distanceBetweenMonsters;
		}else
		{
			positionTweenTo.x += distanceBetweenMonsters;
		}
		curObjectChallengeTween.to = positionTweenTo;
		// The loop polls until the tween disables itself. firstMonsterIndex changes only after
		// that, and IsMonsterMoveing blocks further clicks until then.
		while(curObjectChallengeTween.enabled){
			yield return new WaitForSeconds(0.01f);
		}
		if(IsMoveForward)
		{
			firstMonsterIndex++;
		}else{
			firstMonsterIndex--;
		}
		IsMonsterMoveing = false;
	}

	private void InitBossData()
	{
		// Server entries are kept and the rest are padded. For example, with 5 required and 3
		// received, indices 3 and 4 get Exp 0 and the first table row's BossID plus 30000 and
		// 40000.
		GuildBossInfo[] BossInfos = new GuildBossInfo[m_QuestCount];
		for( int index = 0; index < m_QuestCount; index ++ )
		{	
			if( index < allChallengeNum )
				BossInfos[index] = GuildQuestBattleInfo.Instance.Guild_Quest_Info.BossInfos[index];
			else
			{
				BossInfos[index] = new GuildBossInfo();
				BossInfos[index].Exp = 0;
				BossInfos[index].BossID = Table<TranScriptTableData>.DataList[0].BossID + index * 10000;
			}
			
		}
		GuildQuestBattleInfo.Instance.Guild_Quest_Info.BossInfos = BossInfos;
		allChallengeNum = m_QuestCount;
	}

	/// <summary>
	/// 拥有怪物需求：第一次初始信息及怪物数量小于需求怪物数
	/// </summary>
	private void AddMonsters(){
		// The same spacing lays out the slots and sets each page tween's distance.
		distanceBetweenMonsters = 344f;
		GameObject curChallengeMonsterobj;
		GuildQuestSelectSlotUI curChallengeMonsterSlot = null;
		TranScriptTableData curChallengeData = null;
		for(int i = 0; i < allChallengeNum; i++){
			curChallengeData = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.Guild_Quest_Info.BossInfos[i].BossID);
			curChallengeMonsterobj = NGUITools.AddChild(_Object_ChallengeMonsters,_Object_ChallengePanel);
			curChallengeMonsterSlot = curChallengeMonsterobj.GetComponent<GuildQuestSelectSlotUI>();
			curChallengeMonsterSlot.UpdateInfo(curChallengeData.Name
			                     ,curChallengeData.BossIcon
			                     ,i,dragCamera);
			curChallengeMonsterSlot.QuestIdx = i;
			curChallengeMonsterSlot.QuestID = curChallengeData.ID;
			Vector3 curPos;
			// The slots are laid out at x = -60, 284, 628, and so on, each one 344 right of the
			// previous.
			if(i == 0){
				curPos = new Vector3(-60
				                     ,0,0);
			}else{
				curPos = _disableObj[i-1].transform.localPosition;
				curPos.x += distanceBetweenMonsters;
			}
			curChallengeMonsterobj.transform.localPosition = curPos;
			_disableObj.Add(curChallengeMonsterSlot);
			// Only the first page of three slots starts visible. Later slots are shown as paging
			// reaches them.
			if( i < 3 )
				curChallengeMonsterSlot.Show();
		}
	}

	//公会挑战主动请求更新防守英雄信息
	public void Send_Guild_PVP_DefendHeroInfo(){
		CPacket packet = new CPacket();
		var packetData = new C2S_Guild_PVP_DefendHeroInfo();
		
		packet.AddBsonPacket(packetData,PacketType.Guild_PVP_DefendHeroInfo);
		ClientSocket.Instance.SendPacket(packet);
		NativeDebug.LogError("send get defend hero info");
	}



	private void Recv_Guild_Quest_Update_Boss(CPacket packet)
	{
		S2C_Guild_Quest_Update_Boss info = packet.GetBsonPacket< S2C_Guild_Quest_Update_Boss >();
		// A result of 0 means success, and only then is food decremented and the boss updated. The
		// result is logged in every case.
		if ( info.result == 0 )
		{
			FeedBossUI.DecreaseFoodAfterRecv();
			UpdateBossInfo(info.TableID, info.Exp );
		}
		NativeDebug.LogError("feed result : " + info.result);
	}

	private void UpdateBossInfo( int tableid, int exp )
	{
		TranScriptTableData tbl = Table<TranScriptTableData>.GetProperty(tableid);
		// The reply is applied to the boss at CurQuestIdx, and its BossID is replaced with the one
		// from the table row.
		GuildQuestBattleInfo.Instance.GetCurBossInfo.Exp = exp;
		GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID = tbl.BossID;
		_disableObj[GuildQuestBattleInfo.Instance.CurQuestIdx].UpdateDataInfo( tableid );
		_disableObj[GuildQuestBattleInfo.Instance.CurQuestIdx].updateCurChallengeIntegral();
		// The next slot's score is also refreshed, guarded so the last slot doesn't index past the
		// list.
		if( GuildQuestBattleInfo.Instance.CurQuestIdx < _disableObj.Count - 1 )
			_disableObj[GuildQuestBattleInfo.Instance.CurQuestIdx+1].updateCurChallengeIntegral();
	}
	



}
