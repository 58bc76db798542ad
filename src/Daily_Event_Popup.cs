/*
 * A request sent with an integer reason for opening event popups, and a reply with a result and
 * the ids of the popups to show.
 */
using UnityEngine;


#region 이벤트 팝업 뜨기

public class C2S_Event_Popup
{
    public int popup_open_type; //0:로비 진입
}
public class S2C_Event_Popup
{
    public int result;
    public int[] popup_ids;
}

#endregion
