using System.Collections;
using UnityEngine;

/// <summary>
/// Short pop-up showing the icon and amount of gathered event items.
/// </summary>
public class GetCollectItemUI : MonoBehaviour
{
    public static GetCollectItemUI Instance;

    public UISprite _sprite_ItemIcon;
    public UILabel _label_Count;
    public Animation _appearAnimation;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Show(EventGatherType eventType, int count)
    {
        GatherEventInfo info = UserInfo.Instance.GetGatherEventInfo(eventType);
        ItemTableData itemData = ItemTable.GetProperty(info.gather_item_table_id);

        _sprite_ItemIcon.atlas = ( itemData.AtlasType == true ) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
        _sprite_ItemIcon.spriteName = itemData.IconID;
        _label_Count.text = string.Format("X {0}", count.ToString("#,##0"));

        _appearAnimation.Play("appear");
        gameObject.SetActive(true);
        // Hide is started by name, once the pop-up is active, so it closes one second after
        // showing. Calling Show again before then starts a second timer.
        StartCoroutine("Hide");
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }
}
