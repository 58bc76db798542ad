/*
 * Queues achievement-completion notices from the server and shows them in a fixed set of slot
 * objects, pausing between batches. Recv_S2C_Achieve_Notice adds each finished id and, if no wait
 * or display is running, starts a wait of _defaultDelayTime seconds. WaitSeconds then calls
 * ShowSlot, which fills each inactive slot and waits one more second if ids are left. _isDelay and
 * _isPlay stop the receive handler from starting a second wait; OnEnable clears the queue and both
 * flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchieveNoticeUI : MonoBehaviour
{
	public static AchieveNoticeUI Instance;

	public AchieveNoticeUISlot[] _achieveNoticeSlots;
	public int _defaultDelayTime;

	private bool _isDelay = false;
	private bool _isPlay = false;

	private List<int> _achieveNoticeList = new List<int>();

	void Awake() 
	{
		if(Instance)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
	}
		
	void OnEnable()
	{
		_isDelay = false;
		_isPlay = false;
		_achieveNoticeList.Clear();
	}

	
	void Start()
	{
		PacketManager.Instance.AddPacket (PacketType.Achieve_Notice, new EventHandler(Recv_S2C_Achieve_Notice));
	}

	public void Recv_S2C_Achieve_Notice(CPacket packet)
	{
		if(packet != null)
		{
			S2C_Achieve_Notice data = packet.GetBsonPacket<S2C_Achieve_Notice>();
			if(data != null && 0 < data.finish_uid)
			{
				_achieveNoticeList.Add(data.finish_uid);

				if(_isDelay == false && _isPlay == false)
					DelaySeconds(_defaultDelayTime);
			}
		}
	}

	private void ShowSlot()
	{
		_isPlay = true;

		if(_achieveNoticeList != null && 0 < _achieveNoticeList.Count)
		{
			var tempAchieveNoticeList = new List<int>(_achieveNoticeList);
			for(int i = 0; i < tempAchieveNoticeList.Count; i++)
			{
				for(int j = 0; j < _achieveNoticeSlots.Length; j++)
				{
					if(_achieveNoticeSlots[j] != null && _achieveNoticeSlots[j].gameObject.activeSelf ==  false)
					{
						_achieveNoticeSlots[j].Setup(tempAchieveNoticeList[i]);
						_achieveNoticeSlots[j].gameObject.SetActive(true);

						// Remove drops only the first matching id, so duplicate ids are each shown
						// once. An id with no free slot stays queued for the next pass.
						_achieveNoticeList.Remove(tempAchieveNoticeList[i]);
						break;
					}
				}
			}
			if(0 < _achieveNoticeList.Count)
			{
				DelaySeconds(1);
			}
		}

		_isPlay = false;
	}

	public void DelaySeconds(int waitSec)
	{
		if(0 < waitSec && gameObject.activeSelf == true)
		{
			_isDelay = true;
			// Stopping first means a newer delay replaces any wait that is still pending.
			StopCoroutine("WaitSeconds");
			StartCoroutine("WaitSeconds", waitSec);
		}
	}

	private IEnumerator WaitSeconds(int waitSec)
	{
		if(0 < waitSec)
			yield return new WaitForSeconds(waitSec);

		_isDelay = false;

		if(0 < _achieveNoticeList.Count)
			ShowSlot();
	}
}
