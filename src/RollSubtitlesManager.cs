/*
 * Lazily created plain-class singleton that holds a first-in first-out queue of announcement
 * strings plus two timestamps for pacing them. GetTitles dequeues the next string and records it
 * in LastTitles. IsNextTitle and IsNextRollTime compare real time since startup against a stored
 * time plus an interval from the global table. A stored time of zero means ready. Callers are
 * expected to set lastTime and lastQueueTime themselves after showing something.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RollSubtitlesManager
{
	private static RollSubtitlesManager _instance;

	private Queue _rollQueue;
	public Dictionary<int, int> SequenceList;

	//아래 시간 동안은 같은 제목을 띄우지 않는다.
	private float _lastTime = 0;

	private float _lastQueueTime = 0;

	public int RollMaxNumber = 3;
	public int SeqNoticeMaxCount = 3;

	public static RollSubtitlesManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new RollSubtitlesManager();
			
			return _instance;
		}
	}

	public void EnqueueTitles(string title)
	{
		if(_rollQueue == null)
			_rollQueue = new Queue();

		_rollQueue.Enqueue(title);
	}

	public string GetTitles()
	{
		if(_rollQueue != null)
		{
			// An empty queue sets LastTitles to null.
			if(_rollQueue.Count > 0)
				LastTitles = _rollQueue.Dequeue().ToString();
			else
				LastTitles = null;

			return LastTitles;
		}

		// Before the first enqueue the queue doesn't exist; this returns null and leaves
		// LastTitles unchanged.
		return null;

	}

	public int QueueCount
	{
		get
		{
			if(_rollQueue != null)
				return _rollQueue.Count;
			return 0;
		}
	}


	public string LastTitles { get; set; }

	//현재 실제 순환중인 받은 타이틀이 몇개인지.
	public float lastRealRollTime { get; set;}
	public int lastRealRollNumber { get; set;}

	public float lastTime
	{
		get
		{
			return _lastTime;
		}
		set
		{
			_lastTime = value;
		}
	}

	public bool IsNextTitle
	{
		get
		{
			if(lastTime == 0) return true;

			// With lastTime 100 and an interval of 5, this becomes true once real time passes 105.
			return Time.realtimeSinceStartup > (lastTime + Table<GlobalTableData>.GetProperty("AnnouncementTip_IntervalTime").Note);
		}
	}

	public float lastQueueTime
	{
		get
		{
			return _lastQueueTime;
		}
		set
		{
			_lastQueueTime = value;
		}
	}

	//Queue Timer
	public bool IsNextRollTime
	{
		get
		{
			if(_lastQueueTime == 0) return true;
			
			return Time.realtimeSinceStartup > (_lastQueueTime + Table<GlobalTableData>.GetProperty("AnnouncementTip_StepTime").Note);
		}
	}

}
