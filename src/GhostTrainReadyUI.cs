/*
 * Drives the screen shown before a battle. It shows the player's current layer, top layer and star
 * total, a scrollable list of layer buttons, and the guard, rewards and pass conditions for the
 * selected layer. Show runs UpdateInfos, which fills the summary, builds or refreshes the buttons,
 * scrolls to the current layer and shows its details. ClickLayerBtns then switches the detail
 * panes to another layer. The reset and sweep buttons first check local conditions, then ask for
 * confirmation through a message box. That box calls EnsureReset or EnsureSweep by name, which
 * send the request through GhostTrainUIManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
  

public class GhostTrainReadyUI : MonoBehaviour
{
    public GameObject LayerBtnPrefeb;
    public UITable LayerBtnRoot;
    public UIPanel LayerBtnPanel;
    public UILabel staticLabel_Guard;
    public UILabel staticLabel_FirstReward;
    public UILabel staticLabel_PassReward;
    public UILabel staticLabel_PlayerInfo;
    public UILabel staticLabel_CurLayer;
    public UILabel staticLabel_TopLayer;
    public UILabel staticLabel_CollectStars;
    public UILabel staticLabel_ExplainText;
    public UILabel staticLabel_ResetLayer;
    public UILabel staticLabel_Sweep;
    public UILabel staticLabel_Shop;
    public UILabel staticLabel_Rank;
    public UILabel lbl_CurLayer;
    public UILabel lbl_TopLayer;
    public UILabel lbl_CollectStars;

    public UILabel staticLabel_StarCondition;
    public UILabel staticLabel_PassCondition;
    public UILabel lbl_StarCondition;
    public UILabel lbl_PassCondition;

    public GhostTrainGuard guard;
    public GhostTrainRewardList rewardList;
    public GameObject Obj_Condition;
    public GameObject Obj_Toptip;
    public UILabel lbl_Toptip;

    /// <summary>
    /// Pooled buttons in which index i holds floor i + 1; SetupLayerBtns creates them and reuses
    /// them on each refresh.
    /// </summary>
    private List<GhostTrainLayerBtn> layerBtns = new List<GhostTrainLayerBtn>();
    public UIViewport LayerViewport;
    /// <summary>
    /// Clip offset and panel position for floor 1; SetupLayerBtns shifts both from here by the same
    /// amount.
    /// </summary>
    Vector2 Start_Offset = new Vector2(0f, 19f);
    Vector3 Start_Position = new Vector3(0f, 0f, 0f);

    void Start()
    {
        Localization();
	}
    private void Localization()
    {
        staticLabel_Guard.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Guard");
        staticLabel_FirstReward.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_FirstReward");
        staticLabel_PassReward.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_ClearanceReward");
        staticLabel_PlayerInfo.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PeopleInformation");
        staticLabel_CurLayer.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_LayerNow");
        staticLabel_TopLayer.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_TopLayer");
        staticLabel_CollectStars.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_CollectStar");
        staticLabel_ExplainText.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Explain");
        staticLabel_ResetLayer.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_ResetLayer");
        staticLabel_Sweep.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep");
        staticLabel_Shop.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop");
        staticLabel_Rank.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_RankingList");
        staticLabel_StarCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PassCondition1");
        staticLabel_PassCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition");
    }

	void Update ()
    {
	
	}

    public void Show()
    {
        gameObject.SetActive(true);
        TopInfoUI.Instance.Show();
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGhostTrain);
        UpdateInfos();
        PvpModeUI.Instance.Hide();
    }

    public void UpdateInfos()
    {
        SetupInfos();
        SetupLayerBtns();
        // The detail panes start on the player's current layer.
        SetupLayerInfos(GhostTrainUIManager.Instance.CurLayerNum);
        TopInfoUI.Instance.UpdateGhostLabel();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetupInfos()
    {
        if (GhostTrainUIManager.Instance.CurInfo != null)
        {
            GhostTrainInfo info = GhostTrainUIManager.Instance.CurInfo;

            HeroPagodaTableData data = Table<HeroPagodaTableData>.GetProperty(GhostTrainUIManager.Instance.CurInfo.layerNum);
            lbl_CurLayer.text = data.Name;

            // A top layer of 0 means no layer has been reached yet, so a "nothing" text is shown
            // instead of a layer name.
            if (info.topLayer == 0)
            {
                lbl_TopLayer.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");
            }
            else
            {
                lbl_TopLayer.text = Table<HeroPagodaTableData>.GetProperty(info.topLayer).Name;
            }

            lbl_CollectStars.text = string.Format("{0}",info.totalStars);
        }
    }
  
    public void SetupLayerBtns()
    {
        // One button per floor, from 1 to the "GhostTrain_Max" global value. Missing buttons are
        // created and existing ones refreshed, so the list only grows.
        for (int i = 1; i <= Table<GlobalTableData>.GetProperty("GhostTrain_Max").Note; i++)
        {
            if (layerBtns.Count < i)
            {
                GhostTrainLayerBtn item = NGUITools.AddChild(LayerBtnRoot.gameObject, LayerBtnPrefeb).GetComponent<GhostTrainLayerBtn>();
                item.gameObject.name = "layerBtn" + i;
                layerBtns.Add(item);
                item.Setup(i);
            }
            else
            {
                layerBtns[i-1].Setup(i);
            }
        }

        // A current layer of -1 leaves the scroll where it is.
        if (GhostTrainUIManager.Instance.CurLayerNum == -1)
        {
            return;
        }

        int NGUILayerNumber = GhostTrainUIManager.Instance.CurLayerNum;
        // Caps the scroll target so the view never starts past floor Max - 9: with Max 50 and
        // current floor 45, it starts at 41.
        if (NGUILayerNumber > Table<GlobalTableData>.GetProperty("GhostTrain_Max").Note - 9)
            NGUILayerNumber = Table<GlobalTableData>.GetProperty("GhostTrain_Max").Note - 9;
        // Each floor moves the view 54 units. The clip offset rises and the panel drops by the
        // same amount, so the visible window slides down the list; floor 41 gives an offset of 19
        // + 2160 and a position of -2160.
        LayerBtnPanel.clipOffset = Start_Offset + new Vector2(0, (NGUILayerNumber - 1) * 54);
        LayerBtnPanel.transform.localPosition = Start_Position - new Vector3(0, (NGUILayerNumber - 1) * 54, 0);
        LayerBtnRoot.repositionNow = true;
    }

    public void ClickLayerBtns(int layerNum)
    {
        // Only the clicked floor's button keeps its selection marker.
        for (int i = 0; i < layerBtns.Count; i++)
        {
            layerBtns[i].SetupSelected(layerBtns[i].layerNum == layerNum);
        }
        SetupLayerInfos(layerNum);
    }

    public void SetupLayerInfos(int layerNum)
    {
        SetupGuardSlot(layerNum);
        SetupRewardList(layerNum);
        SetupPassCondition(layerNum);
    }

    public void SetupGuardSlot(int layerNum)
    {
        guard.Setup(layerNum);
    }

    public void SetupPassCondition(int layerNum)
    {
        // With every layer cleared, the condition box is swapped for the top tip.
        if (GhostTrainUIManager.Instance.CurInfo.hasCompleteALl == true)
        {
            Obj_Condition.SetActive(false);
            Obj_Toptip.SetActive(true);
            lbl_Toptip.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_TopText");
        }
        else
        {
            Obj_Condition.SetActive(true);
            Obj_Toptip.SetActive(false);

            HeroPagodaTableData data = Table<HeroPagodaTableData>.GetProperty(layerNum);
            // Lists the one-, two- and three-star conditions of the chosen layer.
            lbl_StarCondition.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PassCondition2"), data.OneStarCondition, data.TwoStarCondition, data.ThreeStarCondition);
            switch (data.ConditionType)
            {
                case 0: lbl_PassCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition1"); break;
                case 1: lbl_PassCondition.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition2"), data.ConditionDetails); break;
                case 2: lbl_PassCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition3"); break;
                // Uses the same integer division by 100 as the battle check, so 5000 shows 50.
                case 3: lbl_PassCondition.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition4"), data.ConditionDetails / 100); break;
            }
        }
    }

    public void SetupRewardList(int layerNum)
    {
        rewardList.Setup(layerNum);
    }

    #region OnClicks
    public void OnClickReset()
    {
        // Layer 1 is refused a reset with its own message.
        if (GhostTrainUIManager.Instance.CurLayerNum == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_ResetError1"));
            return;
        }

        if (GhostTrainUIManager.Instance.CurInfo.remainResetCount <= 0)
        {
            // With no resets left, the message names the grade that
            // VipTable.GetNextGhostTrainGrade returns for the player's VIP grade.
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_ResetError2"),VipTable.GetNextGhostTrainGrade(UserInfo.Instance.UserInfoData.vip)));
            return;
        }
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_ResetTips"), GhostTrainUIManager.Instance.CurInfo.remainResetCount), gameObject, "EnsureReset");
    }

    public void EnsureReset()
    {
        GhostTrainUIManager.Instance.Send_GhostTrain_Reset();
    }

    public void OnClickSweep()
    {
        // A sweep needs the VIP grade from "GhostTrain_Vip", a top layer of at least 10, and a
        // current layer below the top layer rounded down to a multiple of ten.
        if (UserInfo.Instance.UserInfoData.vip < Table<GlobalTableData>.GetProperty("GhostTrain_Vip").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep_VipError"), Table<GlobalTableData>.GetProperty("GhostTrain_Vip").Note));
        }
        else if (GhostTrainUIManager.Instance.CurInfo.topLayer < 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep_SoWeak"));
        }
        else if (GhostTrainUIManager.Instance.CurLayerNum >= GhostTrainUIManager.Instance.CurInfo.topLayer / 10 * 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep_Top"));
        }
        else
        {
            // The target is the top layer rounded down: top layer 27 gives 20, so a sweep is
            // offered only while the current layer is below 20.
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep_Tips"), GhostTrainUIManager.Instance.CurInfo.topLayer / 10 * 10), gameObject, "EnsureSweep");
        }
    }

    public void EnsureSweep()
    {
        GhostTrainUIManager.Instance.Send_GhostTrain_Sweep();
    }

    public void OnClickShop()
    {
        GhostTrainUIManager.Instance.ghostTrainShop.Show();
    }

    public void OnClickRankList()
    {
        // Only sends the rank request; this button does not open GhostTrainRankUI itself.
        GhostTrainUIManager.Instance.Send_GhostTrain_Rank();
    }

    #endregion
}
