/*
 * Shows one reward type as a tab, with its icon, a name taken from the last reward in the list
 * that has a table entry, and a red dot if any reward in the list is claimable (state 1). Clicking
 * the tab asks ZM_GATUI to open that type.
 */
using System.Collections.Generic;
using UnityEngine;

public class zTabBtn : MonoBehaviour
{    
    public GameObject Red;
    public UISprite ActivityIcon;
    public UILabel Name;
    private int TypeId;

    public void GetTypeReward()
    {
        ZM_GATUI.Instance.SwitchList(TypeId);
    }

    public void Show(int TypeId, List<Reward> list)
    {
        Red.SetActive(false);
        this.TypeId = TypeId;
        // TabSpriteName must have an entry at index TypeId.
        ActivityIcon.spriteName = ActivityUIConst.TabSpriteName[TypeId];
        for (int i = 0; i < list.Count; i++)
        {
            FriendInvitationTableData rebate = FriendInvitationTable.GetFriendInvitation(list[i].activityID);
            if (rebate == null)
            {
                continue;
            }
            
            Name.text = rebate.name;
            if (list[i].state == 1)
            {
                Red.SetActive(true);
            }
        }
    }
}
