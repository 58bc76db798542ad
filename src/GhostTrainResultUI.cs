/*
 * Shows the end-of-battle panel for a ghost train layer, using the server's end message. On a win
 * it plays the panel animation. It fills the time, star icons, win or lose banner and the layer's
 * special clear condition, which is read from the table row for the manager's current layer. On a
 * win with rewards, it fills the reward labels and icons and passes the item names and counts to
 * FightRatioItems. Confirming calls the manager's EndBattle and then hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostTrainResultUI : MonoBehaviour
{
    public UILabel lbl_Title;
    public UILabel Okbutton1;
    public UILabel Okbutton2;
    public UILabel InfoTitle;
    public UILabel[] RewardList;
    public GameObject obj_win;
    public GameObject obj_notwin;

    //Time
    public UILabel lbl_Time;
    public UILabel StaticLabel_Time;
    //ClearCondition
    public UILabel lbl_ClearCondition;
    public UILabel StaticLabel_ClearCondition;

    public GameObject[] Stars;

    public UISprite[] itemicon;

    // Use this for initialization
    void Start()
    {
        StaticLabel_Time.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Time");
        StaticLabel_ClearCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition");
        Okbutton1.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Sure");
        Okbutton2.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Sure");
        InfoTitle.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_EndClearReward");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public Animation animation;
    public void Show(bool isWin, int Time, S2C_GhostTrainEnd data)
    {
        if (isWin)
        {
            animation.Play("Ghostui");

        }
        else
        {
        }

        gameObject.SetActive(true);

        UpdateInfo(isWin, Time, data.starNum);

        // Reward i is written into RewardList[i] and itemicon[i], so both arrays need at least as
        // many entries as data.rewards; slots past the reward count are not touched here.
        if (isWin && data.rewards.Length > 0)
        {
            List<string> itemNames = new List<string>();
            List<int> itemCounts = new List<int>();
            for (int index = 0; index < data.rewards.Length; index++)
            {
                itemNames.Add(ItemTable.GetProperty(data.rewards[index].itemId).name);
                itemCounts.Add(data.rewards[index].itemCount);
                RewardList[index].text = string.Format("x{0}", data.rewards[index].itemCount);
                RewardList[index].gameObject.SetActive(true);

                ItemTableData curItemTableData = ItemTable.GetProperty(data.rewards[index].itemId);
                // Atlas 0 selects ItemAtlas and 1 selects ItemAtlasPlus; any other value leaves
                // the icon's previous atlas in place.
                if (curItemTableData.Atlas == 0)
                {
                    itemicon[index].atlas = LinkObjects.Instance.ItemAtlas;
                }
                else if (curItemTableData.Atlas == 1)
                {
                    itemicon[index].atlas = LinkObjects.Instance.ItemAtlasPlus;
                }

                itemicon[index].spriteName = ItemTable.GetProperty(data.rewards[index].itemId).IconID;
                itemicon[index].gameObject.SetActive(true);
            }
            // Names and counts are passed in matching order, one pair per reward.
            FightRatioItems.Instance.StartPlayItemsDes(itemNames, itemCounts);
        }
    }

    public void UpdateInfo(bool isWin, int Time, int Star)
    {
        SetCondition();
        SetWinOrNot(isWin);
        SetTimeAndStar(Time, Star);
    }

    public void SetTimeAndStar(int time, int star)
    {
        lbl_Time.text = string.Format("{0}s",time);

        for (int i = 0; i < Stars.Length; i++)
        {
            // A star is lit when its index is below the star count. For example, star 2 with three
            // stars lights indices 0 and 1; star 0 lights none.
            Stars[i].SetActive((i <= star - 1));
        }
    }

    public void SetWinOrNot(bool iswin)
    {
        // Both banners are set back to unit scale before one is activated, whatever scale they
        // were left at.
        obj_win.transform.localScale = new Vector3(1f, 1f, 1f);
        obj_win.SetActive(iswin);
        obj_notwin.transform.localScale = new Vector3(1f, 1f, 1f);
        obj_notwin.SetActive(!iswin);
    }

    public void SetCondition()
    {
        HeroPagodaTableData data = Table<HeroPagodaTableData>.GetProperty(GhostTrainUIManager.Instance.CurLayerNum);
        // A ConditionType outside 0 to 3 leaves the label's previous text.
        switch (data.ConditionType)
        {
            case 0://战斗力
                lbl_ClearCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition1");
                break;
            case 1://指定天赋
                lbl_ClearCondition.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition2"), data.ConditionDetails);
                break;
            case 2://无天赋
                lbl_ClearCondition.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition3");
                break;
            case 3://限时
                // Integer division: a ConditionDetails of 12050 shows 120.
                lbl_ClearCondition.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_SpecialCondition4"), data.ConditionDetails / 100);
                break;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickEnsureBtn()
    {
        // EndBattle runs before the panel is hidden.
        GhostTrainUIManager.Instance.EndBattle();
        Hide();
    }
}
