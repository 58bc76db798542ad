/*
 * Claims a chapter reward by sending the button's name, a slot number, as the step.
 */
using UnityEngine;

public class SendGetRewardMessage : UIButtonMessage {
	public GameObject InitChapter;
	public void GetReward(){
		InitChapter = GameObject.Find("ChapterWin");
		if(InitChapter!=null)
		{
			InitChapter.GetComponent<InitChapter>().Send_adv_clear_getreward(int.Parse(this.gameObject.name));
		}
		
	}
}
