/*
 * Shows the ranking window. Show hides the top bar and fills the list from
 * GhostTrainUIManager.rankInfos, and Hide brings the top bar back. Row objects are pooled in
 * rankItems by index and reused on each refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GhostTrainRankUI : MonoBehaviour
{
    public static GhostTrainRankUI Instance;

    public UILabel lbl_Title;
    public UILabel lbl_NoRank;
    public UILabel lbl_Rank;
    public UILabel lbl_Star;
    public UILabel lbl_Name; 
    
    public GameObject itemPrefeb;
    public UIGrid itemRoot;
    public List<GhostTrainRankItem> rankItems = new List<GhostTrainRankItem>();

	void Start ()
    {
        lbl_Title.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Rank_Title");
        lbl_NoRank.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Rank_Loser");
        
	}
	
	
	void Update ()
    {
	
	}

    public void Show()
    {
        gameObject.SetActive(true);
        TopInfoUI.Instance.Hide();
        UpdateRankList();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        TopInfoUI.Instance.Show();
    }

    public void OnClickCloseBtn()
    {
        Hide();
    }

    public void UpdateRankList()
    {
        lbl_Name.text = UserInfo.Instance.UserInfoData.nickname;

        // With no ranking data, the window shows the no-rank label and the player's own star total
        // from CurInfo.
        if (GhostTrainUIManager.Instance.rankInfos == null || GhostTrainUIManager.Instance.rankInfos.Length == 0)
        {
            lbl_NoRank.gameObject.SetActive(true);
            lbl_Rank.gameObject.SetActive(false);
            lbl_Star.text = string.Format("{0}", GhostTrainUIManager.Instance.CurInfo.totalStars);
        }
        else
        {
            lbl_NoRank.gameObject.SetActive(false);
            lbl_Rank.gameObject.SetActive(true);

            for (int i = 0; i < GhostTrainUIManager.Instance.rankInfos.Length; ++i)
            {
                if (GhostTrainUIManager.Instance.rankInfos[i] != null)
                {
                    // The player's own entry is found by comparing each uid with the account id,
                    // and it fills the rank and star header.
                    if (GhostTrainUIManager.Instance.rankInfos[i].uid == UserInfo.Instance.UserInfoData.kakaoid)
                    {
                        lbl_Rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Rank_Ranking"),GhostTrainUIManager.Instance.rankInfos[i].rank);
                        lbl_Star.text = string.Format("{0}", GhostTrainUIManager.Instance.rankInfos[i].totalStars);
                    }

                    // The pool grows only when index i has no row yet; existing rows are
                    // re-enabled and refilled instead.
                    if (rankItems.Count <= i)
                    {
                        GhostTrainRankItem item = NGUITools.AddChild(itemRoot.gameObject, itemPrefeb).GetComponent<GhostTrainRankItem>();
                        item.gameObject.name = "GhostTrainRankItem" + i;
                        item.Setup(GhostTrainUIManager.Instance.rankInfos[i]);
                        rankItems.Add(item);
                    }
                    else
                    {
                        rankItems[i].gameObject.SetActive(true);
                        rankItems[i].Setup(GhostTrainUIManager.Instance.rankInfos[i]);
                    }
                }
                else
                {
                    // A null entry hides the pooled row at its index, if one exists.
                    if (rankItems.Count > i)
                    {
                        rankItems[i].gameObject.SetActive(false);
                    }
                }
            }
            // Rows may have changed active state, so the grid is laid out again.
            itemRoot.Reposition();
        }
    }
}
