/*
 * Shows the reward list for the current division. Show fetches the rows from the manager and sets
 * a title built from the division name. It then grows a pool of PvpTeamRewardListItem objects to
 * the number of rows, fills the first ones, hides the rest and resets the scroll. The back button
 * hides the list and shows the manager again.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDuelRewardList : MonoBehaviour {
    public UILabel Title;
    public UITable slot;
    public GameObject slotPrefeb;
    public UIViewport viewport;
    public SpringPosition _springPosition;
    public List<PvPRankRewardTableData> rewardDataList = new List<PvPRankRewardTableData>();
    public List<PvpTeamRewardListItem> rewardObjList = new List<PvpTeamRewardListItem>();

    // Use this for initialization
    void Start () {
        // Hides itself on start, so the panel stays closed until Show is called.
        viewport.sourceCamera = HeroDuelUIManager.Instance.GetComponent<UIStretch>().uiCamera;
        Hide();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    #region UI Functions
    public void OnClickBackButton() {
        Hide();
        HeroDuelUIManager.Instance.Show();
    }

    public void Show() {
        rewardDataList = HeroDuelUIManager.Instance.GetRewardData();
        // The division name key is HeroDuel_Division plus the division value + 1, so value 0 reads
        // HeroDuel_Division1.
        Title.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ RewardTitle"), InGameMessageTable.GetPropertyFromLanguage(string.Format("HeroDuel_Division{0}", (int)HeroDuelUIManager.Instance.cur_Division + 1)));
        gameObject.SetActive(true);
        TopInfoUI.Instance.Hide();

        // With null data, the pool and the scroll are left as they were.
        if (null != rewardDataList) {
            CreateSlotObject(rewardDataList.Count);
            SetupSlotObject();
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
    #endregion

    #region SetUp Function
    private void CreateSlotObject(int slotDataCnt) {
        if (0 < slotDataCnt && null != rewardDataList) {
            int listCount = rewardObjList.Count;

            if (listCount < slotDataCnt) {
                // Adds only the missing items; names count from 0 within each call.
                for (int i = 0; i < slotDataCnt - listCount; i++) {
                    PvpTeamRewardListItem slotObj = NGUITools.AddChild(slot.gameObject, slotPrefeb).GetComponent<PvpTeamRewardListItem>();
                    slotObj.gameObject.name = "PvpTeamRewardListItem" + i;

                    rewardObjList.Add(slotObj);
                }
            }
        }
    }

    private void SetupSlotObject() {
        if (null != rewardDataList && null != rewardObjList) {
            int dataCnt = rewardDataList.Count;
            int slotCnt = rewardObjList.Count;

            // Unlike the rank list, this needs at least one row, so with no rows the items keep
            // what they showed before; the reposition still runs.
            if (0 < dataCnt && 0 < slotCnt && dataCnt <= slotCnt) {
                for (int i = 0; i < slotCnt; i++) {
                    if (i < dataCnt) {
                        rewardObjList[i].gameObject.SetActive(true);
                        rewardObjList[i].SetHeroDuel(rewardDataList[i]);
                    }
                    else {
                        rewardObjList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        SlotReposition();
    }

    /// <summary>
    /// Lays out the table again, stops the spring motion and puts the viewport at a fixed start
    /// position.
    /// </summary>
    public void SlotReposition() {
        slot.repositionNow = true;
        _springPosition.enabled = false;
        viewport.transform.localPosition = new Vector3(20527.72f, -270.0741f, 0);
    }
    #endregion
}
