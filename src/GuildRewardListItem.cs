/*
 * Fills one row of a rank-reward list: it shows the rank or rank range, then keeps a reusable pool
 * of GuildRewardItem slots under a UITable. Setup counts the non-zero reward ids and
 * CreateSlotObject grows the pool to that count. SetupSlotObject fills the first slots from the
 * stored reward arrays and hides the rest, and SlotReposition asks the table to lay them out
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildRewardListItem : MonoBehaviour
{
    /// <summary>
    /// Pool of spawned slots that only grows, so a row reused for fewer rewards keeps its extra
    /// slots hidden rather than destroyed.
    /// </summary>
    private List<GuildRewardItem> itemList = new List<GuildRewardItem>();

    public UILabel lbl_rank;					// rank text
	public UITable _slotRoot;	    			// slot parent
    public GameObject _slotPrefab;	    		// slot prefab object
    private int[]   rewardList;                 // reward item list
    private int[]   rewardNumList;               // reward item count list

    public UIScrollView panel;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Setup(PvPRankRewardTableData rewardData)
    {
        // Equal bounds show one number, e.g. 5, and bounds 4 and 10 show "4 ~ 10"; if MinRanking
        // is above MaxRanking the label keeps its previous text.
        if (rewardData.MinRanking == rewardData.MaxRanking)
        {
            lbl_rank.text = rewardData.MinRanking.ToString();
        }
        else if (rewardData.MinRanking < rewardData.MaxRanking)
        {
            lbl_rank.text = string.Format("{0} ~ {1}", rewardData.MinRanking, rewardData.MaxRanking);
        }

        rewardList = rewardData.RewardItems;
        rewardNumList = rewardData.RewardNums;

        // item 갯수 
        var dataCnt = 0;
        // Only non-zero ids are counted, e.g. {101, 205, 0} gives 2, and that count decides how
        // many slots are filled from the start of the arrays.
        for (int i = 0; i < rewardData.RewardItems.Length;i++ )
        {
            if(rewardData.RewardItems[i]!=0)
            {
                dataCnt++;
            }
        }

        CreateSlotObject(dataCnt);

    }

    // 소켓 오브젝트 생성
    private void CreateSlotObject(int slotDataCnt)
    {
        // With no rewards nothing is spawned, but SetupSlotObject still runs so the table is
        // repositioned.
        if (0 < slotDataCnt && rewardList != null)
        {
            var prefabItemCnt = itemList.Count;

            // 부족한 소켓 생성
            if (prefabItemCnt < slotDataCnt)
            {
                for (int idx = 0; idx < slotDataCnt - prefabItemCnt; idx++)
                {
                    var item = NGUITools.AddChild(_slotRoot.gameObject, _slotPrefab).GetComponent<GuildRewardItem>();
                    item.gameObject.name = "GuildRewardItem" + idx;
                    itemList.Add(item);
                }
            }
        }

        SetupSlotObject(slotDataCnt);
    }

    // Slot정보로 Slot Object 초기화
    private void SetupSlotObject(int slotDataCnt)
    {
        if (rewardList != null && itemList != null)
        {
            var slotObjCnt = itemList.Count;

            // 오브젝트/데이터에 한개이상 있을경우
            if (0 < slotDataCnt && 0 < slotObjCnt && slotDataCnt <= slotObjCnt)
            {
                // 소켓 정보로 오브젝트를 셋팅한다.
                for (int idx = 0; idx < slotObjCnt; idx++)
                {
                    if (idx < slotDataCnt)
                    {
                        itemList[idx].gameObject.SetActive(true);
                        // The scroll view goes to the slot only when the row has one or two
                        // rewards; with three or more, each slot gets null.
                        if (slotDataCnt <= 2)
                        {
                            itemList[idx].Setup(rewardList[idx], rewardNumList[idx], panel);
                        }
                        else
                        {
                            itemList[idx].Setup(rewardList[idx], rewardNumList[idx], null);
                        }
                    }
                    else
                    {
                        itemList[idx].gameObject.SetActive(false);
                    }

                }
            }
        }

        // 보여지는 소켓 Reposition
        SlotReposition();
    }

    public void SlotReposition()
    {
        _slotRoot.repositionNow = true;
    }
}
