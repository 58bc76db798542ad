/*
 * Fills a fixed pool of six member rows inside an NGUI wrap-content scroll view with guild
 * members. AddMemberItem sets the first rows directly, hides the rest, and turns wrapping on only
 * when there are more members than rows. As the view scrolls, the wrap content calls
 * UpdateInviteGuildItem, which maps each recycled row to a member of SociatyInfo's current guild.
 */
using UnityEngine;

public class GuildQuestRankUI : MonoBehaviour
{
    private const int c_MaxGuildMemberItem = 6;
    #region UI Members
    public UIWrapContent WrapContent;
    public UIScrollView MemberScrollView;
    public GuildUIMemberItem[] MemberArray;
    #endregion


    #region public method

    private void Start()
    {
        // Hooks this class in so the wrap content can ask it to fill the rows it recycles.
        WrapContent.onInitializeItem = UpdateInviteGuildItem;
    }

    #endregion

    #region Private Method
    private void AddMemberItem(GuildMemberMessage[] members)
    {
        int i = 0;
        #region make item
        if (members != null)
        {
            if (members.Length == 0)
            {
                MemberScrollView.gameObject.SetActive(false);
                return;
            }
            MemberScrollView.gameObject.SetActive(true);
            WrapContent.enabled = true;
            for (; i < c_MaxGuildMemberItem && i < members.Length; i++)
            {
                MemberArray[i].SetItem(members[i]);
                MemberArray[i].gameObject.SetActive(true);
            }

            // With six or fewer members every member already has a row, so recycling is turned
            // off.
            if (members.Length <= c_MaxGuildMemberItem)
                WrapContent.enabled = false;

            // minIndex is negative because the list grows in the negative direction: 10 members
            // give -9, allowing real indices 0 down to -9.
            WrapContent.minIndex = -(members.Length - 1);
        }
        else
        {
            WrapContent.enabled = false;
        }

        for (; i < c_MaxGuildMemberItem; i++)
        {
            MemberArray[i].gameObject.SetActive(false);
        }
        #endregion
    }
    #endregion

    #region Event
    public void UpdateInviteGuildItem(GameObject temp, int index, int realindex)
    {
        // realindex arrives as zero or negative, matching minIndex, so its absolute value is the
        // member position.
        realindex = Mathf.Abs(realindex);

        if (SociatyInfo.Instance.GuildInfo == null)
        {
            NativeDebug.LogError("the sociaty ui with join is error");
            return;
        }

        // Past the last member, minIndex is clamped and the row is left untouched.
        if (realindex >= SociatyInfo.Instance.GuildInfo.GuildMembers.Length)
        {
            WrapContent.minIndex = -SociatyInfo.Instance.GuildInfo.GuildMembers.Length;
            return;
        }


        if (temp != null && index < c_MaxGuildMemberItem)
        {
            try
            {
                MemberArray[index].SetItem(SociatyInfo.Instance.GuildInfo.GuildMembers[realindex]);
            }
            catch
            {
                NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
            }
            
        }
    }

    #endregion
}
