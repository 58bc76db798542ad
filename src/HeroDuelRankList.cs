/*
 * Shows the duel ranking as a scrolling list of HeroDuelrankItem objects. Setup copies the
 * manager's rankList and grows a pool of items under the table until it is at least as long as the
 * data. It then fills the first items, hides the rest and resets the scroll. Items are never
 * destroyed, so the pool only grows across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDuelRankList : MonoBehaviour {

    public UITable slot;
    public GameObject slotPrefeb;
    public UIViewport viewport;
    public SpringPosition _springPosition;
    /// <summary>
    /// Copy of the manager's ranking, rebuilt on each Setup; rankObjList holds the pooled items in
    /// display order.
    /// </summary>
    public List<heroDuelInfo> rankDataList = new List<heroDuelInfo>();
    public List<HeroDuelrankItem> rankObjList = new List<HeroDuelrankItem>();

    // Use this for initialization
    void Start () {
        viewport.sourceCamera = HeroDuelUIManager.Instance.GetComponent<UIStretch>().uiCamera;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    #region SetUp Function
    public void Setup() {
        rankDataList.Clear();
        for (int i = 0; i < HeroDuelUIManager.Instance.rankList.Length; i++) {
            rankDataList.Add(HeroDuelUIManager.Instance.rankList[i]);
        }
        CreateSlotObject(rankDataList.Count);
        SetupSlotObject();
    }

    /// <summary>
    /// Adds only the missing items: with 3 items and 5 entries, 2 are added. Names count from 0
    /// within each call, so items added in a later call repeat earlier names.
    /// </summary>
    private void CreateSlotObject(int slotDataCnt) {
        if (0 < slotDataCnt && null != rankDataList) {
            int listCount = rankObjList.Count;

            if (listCount < slotDataCnt) {
                for (int i = 0; i < slotDataCnt - listCount; i++) {
                    HeroDuelrankItem slotObj = NGUITools.AddChild(slot.gameObject, slotPrefeb).GetComponent<HeroDuelrankItem>();
                    slotObj.gameObject.name = "HeroDuelrankItem" + i;

                    rankObjList.Add(slotObj);
                }
            }
        }
    }

    private void SetupSlotObject() {
        if (null != rankDataList && null != rankObjList) {
            int dataCnt = rankDataList.Count;
            int slotCnt = rankObjList.Count;

            // When there is no data, every item is hidden, and the list is still
            // repositioned.
            if (0 < slotCnt && dataCnt <= slotCnt) {
                for (int i = 0; i < slotCnt; i++) {
                    if (i < dataCnt) {
                        rankObjList[i].gameObject.SetActive(true);
                        rankObjList[i].setup(rankDataList[i]);
                    }
                    else {
                        rankObjList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        SlotReposition();
    }

    /// <summary>
    /// Asks the table to lay out its children again, stops the spring motion and puts the viewport
    /// at a fixed start position.
    /// </summary>
    public void SlotReposition() {
        slot.repositionNow = true;
        _springPosition.enabled = false;
        viewport.transform.localPosition = new Vector3(14420.56f, -257.5827f, 0);
    }
    #endregion
}
