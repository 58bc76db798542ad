/*
 * Ranking popup for the guild war. CreateListItem destroys the rows made last time, creates one
 * row per RankInfo under Go_List from the Go_ListItem template, stacks them vertically, fills each
 * through GuildRankListItem and then shows the panel. Start hides the panel and OnClickBack hides
 * it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarRankListUI : MonoBehaviour
{
    public static WarRankListUI Instance;
    public GameObject Go_ListItem;
    public GameObject Go_List;
    public UILabel StaticLbl_Topic;

    List<GameObject> _listItem = new List<GameObject>();

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    void Start()
    {
        gameObject.SetActive(false);
        StaticLbl_Topic.text = InGameMessageTable.GetPropertyFromLanguage("GuildRanking_TopTips");
    }

    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 生成排名List
    /// </summary>
    public void CreateListItem(RankInfo[] itemList)
    {
        // An empty array clears the old rows and still shows an empty panel.
        int count = itemList.Length;
        foreach (GameObject go in _listItem)
        {
            Destroy(go);
        }
        _listItem.Clear();
        for (int i = 0; i < count; i++)
        {
            GameObject go = NGUITools.AddChild(Go_List, Go_ListItem);

            if (go != null)
            {
                // The clone suffix is replaced by the row index, so a template named X becomes X0,
                // X1 and so on.
                go.name = go.name.Replace("(Clone)", i.ToString());
                // Rows step down 110 units from y = 150: row 0 at 150, row 1 at 40, row 2 at -70.
                go.transform.localPosition = new Vector3(0f, 150 - i * 110, 0f);
                _listItem.Add(go);
                // The template must carry a GuildRankListItem component.
                go.GetComponent<GuildRankListItem>().Setup(itemList[i].guildName, itemList[i].beliefs, itemList[i].rank);
            }
        }
        Show();
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
