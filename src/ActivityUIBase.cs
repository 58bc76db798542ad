/*
 * Base panel for one activity page. Each SetActivityInfo call adds one reward slot, created from
 * RewardPrefab under RewardParents and appended to RewardList. RefreshReward matches those slots
 * by activity id against ActivityInfo.Instance.CurActivityInfo, updates their button states, and
 * restarts the SortReward coroutine. Subclasses override SortReward to reposition the table and
 * rewrite notice text. Show always runs RefreshReward, so the server state is reapplied each time
 * the panel opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ActivityUIBase : MonoBehaviour {
    
    public UILabel[] StaticLabel;
    public UILabel NoticeLabel;
    public UILabel TitileLabel;
    public UITable RewardParents;
    public GameObject RewardPrefab;
    public ActivityUIConst.ActivityType CurActivityType;

    public List<ActivityUIRewardSlot> RewardList = new List<ActivityUIRewardSlot>();
    private List<ActivityUIRewardSlot> overTimeList = new List<ActivityUIRewardSlot>();

    protected int CurActivityID;
    protected bool  b_IsSender;

    public ActivityInfoSlot[] m_InfoSlots;
    public UIViewport viewport;

    public virtual void Start()
    {
        Localization();

        if(this.viewport != null)
        {
            // Makes the viewport render through the UI camera of ActivityInfo's UIStretch.
            this.viewport.sourceCamera = ActivityInfo.Instance.GetComponent<UIStretch>().uiCamera;
        }
    }

    public virtual void SetActivityInfo(string name, string reward, string notice, int activityid,int state, int issender)
    {
        // Only the first nonzero id passed is kept. Later calls add slots but leave CurActivityID
        // unchanged.
        if (CurActivityID == 0)
           CurActivityID = activityid;
        if (TitileLabel != null)
            TitileLabel.text = name;

        // Must be set before AddRewardSlot, which reads it to choose between SetSlot with text and
        // SetID alone.
        b_IsSender = issender == 1;

        AddRewardSlot(reward, activityid, state);
        ShowNotice(notice); 
    }

    public virtual void Localization()
    {
       
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        RefreshReward();
    }
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    #region Slot Action
    public virtual void ShowNotice(string text)
    {
        if(NoticeLabel != null)
            NoticeLabel.text = text;
    }

    public virtual void AddRewardSlot(string text, int activityid, int state)
    {
        if(RewardParents == null || RewardPrefab == null)
        {
            NativeDebug.LogError("reward Parent Or reward Prefab is null");
            return;
        }
        
        ActivityUIRewardSlot slot = 
                        NGUITools.AddChild(RewardParents.gameObject, RewardPrefab).GetComponent<ActivityUIRewardSlot>();

        if(slot != null)
        {
            if (!b_IsSender)
                slot.SetSlot(text, activityid);

            else
                slot.SetID(activityid);

            // The index passed is RewardList.Count before the Add, so it is the slot's 0-based
            // position.
            slot.SetBtnState(state, RewardList.Count);

            RewardList.Add(slot);
        }
        else
        {
            NativeDebug.LogError("ActivityUIRewardSlot is null");
        }
    }


    public bool IsExistActivity(int id)
    {
        for(int i = 0; i < RewardList.Count; ++i)
        {
            if(RewardList[i].ActivityID == id)
            {
                return true;
            }
        }
        return false;
    }

    public virtual System.Collections.IEnumerator SortReward()
    {
        yield return new WaitForEndOfFrame();
    }

    public void RefreshReward()
    {
        int isNextActivityID = 0;
        overTimeList.Clear();
        for (int i = 0; i < ActivityInfo.Instance.CurActivityInfo.info.Length; i++)
        {
            for (int j = 0; j < RewardList.Count; j++)
            {
                if (RewardList[j].ActivityID == ActivityInfo.Instance.CurActivityInfo.info[i].activity_id)
                {
                    // Here the index is the entry's position in the server info array, not in
                    // RewardList.
                    RewardList[j].SetBtnState(ActivityInfo.Instance.CurActivityInfo.info[i].state, i);
                    if (ActivityInfo.Instance.CurActivityInfo.info[i].state == 1
                        || ActivityInfo.Instance.CurActivityInfo.info[i].state == 2)
                    {
                        // After the loop this holds the id of the last info entry in state 1 or 2.
                        // Slots in state 2 are also collected in overTimeList.
                        isNextActivityID = ActivityInfo.Instance.CurActivityInfo.info[i].activity_id;
                        if (ActivityInfo.Instance.CurActivityInfo.info[i].state == 2)
                        {
                            overTimeList.Add(RewardList[j]);
                        }
                    }
                   
                }
            }           
        }

        // For VipSignReward only, slots with an id below that last id also join overTimeList, and
        // every collected slot gets SetLastOrderName.
        if(ActivityUIManager.Instance.CurActivityType == ActivityUIConst.ActivityType.VipSignReward
           && isNextActivityID != 0)
        {
            for (int i = 0; i < RewardList.Count; i++)
            {
                if (RewardList[i].ActivityID < isNextActivityID)
                {
                    overTimeList.Add(RewardList[i]);
                }
            }
            for (int i = 0; i < overTimeList.Count; i++)
            {
                overTimeList[i].SetLastOrderName(overTimeList[i].ActivityID);
            }
        }

            // Stopping by name only stops coroutines started by name, so the string form is kept
            // on both calls to prevent repeated refreshes from stacking sorts.
            StopCoroutine("SortReward");
            StartCoroutine("SortReward");

    }

    /// <summary>
    /// Pairs RewardList and m_InfoSlots by index, so both must have the same length. A mismatch
    /// logs and initialises nothing.
    /// </summary>
    public void InitSenderActivity()
    {
        int Conut = RewardList.Count;
        if (Conut != m_InfoSlots.Length)
        {
            NativeDebug.LogError("length isn't equal   length :"+ Conut + "  slot length  :" + m_InfoSlots.Length);
            return;
        }

        for (int i = 0; i < Conut; i++)
        {
            RewardList[i].InitSenderItem(m_InfoSlots[i]);
        }
    }

    #endregion
}
