/*
 * Holds the NGUI widget references for one achievement slot, assigned in the Inspector, which
 * AchievementUISlot's Setup and UpdateProgress fill in and show or hide.
 */
using UnityEngine;

public partial class AchievementUISlot : MonoBehaviour {
	/// <summary>
	/// Indexed by StageType, so element 1 is the reward stage and element 2 is the clear stage.
	/// </summary>
	public GameObject[] _stages;
	public UILabel _lblTitle;
	public UILabel _lblExplain;
	public UILabel _lblBarCount;
	public UILabel[] _lblRewardItem;
	public UISprite[] _imgRewardItem;
	public UISprite[] _IconEdge;
	public UISprite _imgAchiveBar;
	public UISprite _imgBG;
	public UIDragCamera _dragCamera;
	public UILabel _txtAchiveCount;
	public UILabel _lockLevel;
	public UIButton _btnReward;
	public UILabel _lblBtnReward;
	public UIButton _btnGoTo;
	public UILabel _lblGoto;
	public UILabel Label_AchieveSlotItem_Title;
	public GameObject _objBar;
}
