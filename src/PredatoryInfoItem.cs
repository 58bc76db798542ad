/*
 * Shows one occupied resource point: six material counts, the occupier's nickname, VIP level and
 * occupy time. It also offers give-up and collect actions. Both actions send a packet carrying the
 * stored target_uid. Give-up first opens a confirmation box that is given this object and the
 * method name GiveUp, and GiveUp sends the cancel packet. Show must run first; until then both
 * actions return without sending.
 */
using UnityEngine;

public class PredatoryInfoItem : MonoBehaviour {

	public UILabel[] _materielCount;
	public UILabel Name;
	public UILabel time;
	public UILabel Vip;

	TownPredatoryInfo m_Info;

	public UILabel lbl_giveUp;
	public UILabel lbl_collect;

	void Start()
	{
		lbl_giveUp.text = InGameMessageTable.GetPropertyFromLanguage("ResOreGiveUp");
		lbl_collect.text = InGameMessageTable.GetPropertyFromLanguage("ResOreCollect");
	}

	public void Show(TownPredatoryInfo Info)
	{
		if(Info == null) return;

		m_Info = Info;
		// Resets every count to 0 so that material types missing from this info don't keep values
		// from a previous Show.
		for(int i = 0; i < _materielCount.Length; i++)
		{
			_materielCount[i].text = "0";
		}


		if( m_Info.materiels != null)
		{
			for(int i = 0; i < m_Info.materiels.Length; i++)
			{
				int type = Info.materiels[i].type;
				// Material types 1 to 6 map to label indices 0 to 5, so type 3 writes label 2;
				// other type values are skipped.
				if(type > 0 && type < 7)
				{
					_materielCount[type-1].text = Info.materiels[i].count.ToString();
				}
			}
		}
		
		time.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("OccupyTime"), GameUtil.GetTimeString(Info.time_seconds));
		Name.text = Info.nickname;
		Vip.text = "V"+Info.vip.ToString();
	}

	/// <summary>
	/// 가등록 취소
	/// </summary>
	public void On_GiveUp()
	{
		//가등록을 취소하시겠습니까?
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GiveUpOccupyTip"),
		                                  gameObject, "GiveUp", InGameSystemMessage.GetPropertyFromLanguage("Ok"));
	}
	
	/// <summary>
	/// Reached through the confirmation box opened in On_GiveUp.
	/// </summary>
	void GiveUp()
	{
		if(m_Info == null) return;

		C2SGiveup lPac = new C2SGiveup();
		lPac.target_uid = m_Info.target_uid;
		
		CPacket lSendPac = new CPacket();
		lSendPac.AddBsonPacket(lPac, PacketType.town_capture_cancle);
		ClientSocket.Instance.SendPacketWaitRequest(lSendPac);	
	}	

	/// <summary>
	/// 수거하기
	/// </summary>
	public void On_Collect()
	{
		if(m_Info == null) return;

		C2S_Collect lPac = new C2S_Collect();
		lPac.target_uid = m_Info.target_uid;
		
		CPacket lSendPac = new CPacket();
		lSendPac.AddBsonPacket(lPac, PacketType.town_capture_savepoint);
		ClientSocket.Instance.SendPacketWaitRequest(lSendPac);	
	}
}
