/*
 * Message shapes for a draw feature, paired by name. Each C2S class holds what the client sends,
 * and its S2C partner holds the reply. The pairs cover listing draws, reading one draw's box
 * contents, drawing once or many times, and resetting. DrawInfo describes one listed draw, and
 * BoxInfo one box entry shared by the content and draw replies.
 */
using UnityEngine;


/// <summary>
/// Has no fields, so the list request is identified by its type alone.
/// </summary>
public class C2S_DrawList
{
}
public class S2C_DrawList
{
	public int serverTime;
	public DrawInfo[] info;
}
public class DrawInfo
{
	public int id;
	public string name;
	public int dropType;
	public int dropDetail;
	public int getType;
	public int location;
	public int oneDropItemId;
	public int oneDropItemCount;
	public int manyDropTimes;
	public int manyDropItemId;
	public int manyDropItemCount;
	public int beginTime;
	public int endTime;
	public string btnIcon;
	public string bgIcon;
	public int stageNum;
	public int resetSpend;
	public int surplusRatio;
}
public class C2S_DrawContent
{
	public int uid;
}
public class S2C_DrawContent
{
	public BoxInfo[] boxInfo;
	public int LastRewardItem;
	public int LastRewardHero;
	public int LastRewardCount;
}
public class BoxInfo
{
	public int type;
	public int itemId;
	public int itemNum;
	public int itemCount;
}
public class C2S_Draw_draw
{
	public int uid;
	public bool isMany;
}
public class S2C_Draw_draw
{
	public int result;
	public BoxInfo[] boxInfo;
}
public class C2S_DrawReset
{
	public int uid;
}
public class S2C_DrawReset
{
	public int result;
}
