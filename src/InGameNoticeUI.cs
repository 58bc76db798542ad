/*
 * Shows server GM notices as scrolling subtitles and mirrors them into the announcement list.
 * Packets add messages to the shared RollSubtitlesManager queue. LateUpdate then calls
 * showRollingSubtitles every half second, and that method takes the next title whenever the
 * TweenPosition on the label is idle. The tween's enabled flag tells whether a title is still
 * scrolling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InGameNoticeUI : MonoBehaviour
{
	public GameObject _noticeObj;
	public UILabel _noticeLabel;
	
	private float _hideTime;
	private 	S2C_InGameNotice ingameNotice;
	//----------------------------------------------------------------
	public GameObject _rollSubtitles;
    public UILabel _rollLabels;
    
    private TweenPosition _rollPosition;
	
	void Awake()
	{
		_noticeObj.SetActive(false);
		
		ingameNotice = new S2C_InGameNotice();
		
		// Resets the shared manager's roll state each time this UI wakes.
		RollSubtitlesManager.Instance.SequenceList = new Dictionary<int, int>();
		RollSubtitlesManager.Instance.lastRealRollTime = -1000.0f;
		RollSubtitlesManager.Instance.lastRealRollNumber = 0;
		
		// The scroll tween sits on the label, and its enabled state is checked throughout.
		_rollPosition = _rollLabels.GetComponent<TweenPosition>();
	}

	// Use this for initialization
	void Start () 
	{
		// Registered in Start and removed in OnDestroy, so only a live instance handles notice
		// packets.
		PacketManager.Instance.AddPacket(PacketType.InGameNotice, Recv_S2C_InGameNotice);
	}	
	
	void OnDestroy()
	{
		if (PacketManager.Instance != null)
		{
			PacketManager.Instance.RemovePacket(PacketType.InGameNotice);
		}
	}
	
	private void Recv_S2C_InGameNotice(CPacket packet)
	{
		ingameNotice = packet.GetBsonPacket<S2C_InGameNotice>();
		if( ingameNotice == null)
		{
			return;
		}
		
		if( RollSubtitlesManager.Instance.IsNextRollTime == false)
		{
			return;
		}
		
		
		string msg = null;
		bool first = true;
		for( int i = 0; i < ingameNotice.msgNotice.Length; ++i)
		{
			if( i == 0)
			{
				// The whole packet is dropped if titles are still queued; the check runs only
				// before the first message.
				if( RollSubtitlesManager.Instance.QueueCount > 0)
					return;
			}
			msg = ingameNotice.msgNotice[i].msg;
			
			if( string.IsNullOrEmpty(msg) == false)
			{
				RollSubtitlesManager.Instance.EnqueueTitles(msg);
				// Playback starts only when the last entry is non-empty.
				if( i == ingameNotice.msgNotice.Length - 1)
					showRollingSubtitles();
				
				//gm 자막 追加
				if(first)
				{
					//新規 GM 告知が来たら既存 GM 告知のコンテ内容を消去する。
					AnnouncementUI.Instance.ClearGmAnnouncement();
					first = false;
				}
				AnnouncementUI.Instance.AddGmAnnouncement(msg);
			}
		}
	}
	
	void LateUpdate()
	{
		if( _noticeObj.gameObject.activeSelf == true)
		{
			if( Time.realtimeSinceStartup >= _hideTime)
			{
				_noticeObj.SetActive( false);					
			}
		}
			
		// Polls twice a second so the next title starts soon after the previous scroll ends.
		if((Time.realtimeSinceStartup - lastTime >= 0.5f))
		{
			lastTime = Time.realtimeSinceStartup;
			showRollingSubtitles();
		}
	}
	
	public void CloseButtonClick()
	{
		_noticeObj.gameObject.SetActive( false);
	}
	float lastTime;
	int realRollNumber;

	private void showRollingSubtitles()
	{
		if( RollSubtitlesManager.Instance.IsNextTitle == false)
		{
			if( _rollPosition.enabled == false)
                _rollSubtitles.SetActive( false);
			return;
		}
		
		// A hidden bar is shown first; if it was already visible with nothing queued, it hides
		// once the tween stops.
		if( _rollSubtitles.activeSelf == false)
			_rollSubtitles.SetActive( true);
		else if( RollSubtitlesManager.Instance.QueueCount == 0)
		{
			if( _rollPosition.enabled == false)
                _rollSubtitles.SetActive( false);
			return;
		}
		
		string title = null;
		// A new title is dequeued only while the tween is idle; otherwise the current one is shown
		// again.
		if(  _rollPosition.enabled == false && RollSubtitlesManager.Instance.QueueCount > 0)
		{
			title = RollSubtitlesManager.Instance.GetTitles();
			_rollPosition.ResetToBeginning();
			_rollPosition.PlayForward();
			RollSubtitlesManager.Instance.lastTime = Time.realtimeSinceStartup;
			if( RollSubtitlesManager.Instance.QueueCount == 0)
				RollSubtitlesManager.Instance.lastQueueTime = Time.realtimeSinceStartup;
		}
		else
			title = RollSubtitlesManager.Instance.LastTitles;
		
		
		_rollLabels.text = title;
		
		// Text with square brackets is drawn white, and anything else green.
		if( title != null && title.Contains("[") && title.Contains("]"))
			_rollLabels.color = Color.white;
		else
			_rollLabels.color = Color.green;
		
		if( string.IsNullOrEmpty(title) == true)
		{
			_rollPosition.enabled = false;
            _rollSubtitles.SetActive( false);
			return;
		}
		
		if( _rollPosition.enabled == false)
            _rollSubtitles.SetActive( false);
	}
}
