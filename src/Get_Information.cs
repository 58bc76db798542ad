/*
 * Shows the places an evolution material can be obtained. Start hides the panel, sets the
 * localized title and back-button text, and fills four source labels with quest names. The enter
 * and back handlers only show or hide the panel.
 */
using UnityEngine;

public class Get_Information : MonoBehaviour {
    public static Get_Information Instance;
    public UILabel _Label_Title;
    public UILabel _Label_Back_Button_Text;
    public UILabel _Label_From1;

    public UILabel _Label_From2;

    public UILabel _Label_From3;

    public UILabel _Label_From4;

    public UILabel _Label_From5;
    public GameObject _Obj_ItemInfoUi;
    public int itemid;

    public void Hide() {
        _Obj_ItemInfoUi.SetActive(false);
    }

    void Start() {
        _Obj_ItemInfoUi.SetActive(false);
        _Label_Back_Button_Text.text = InGameMessageTable.GetPropertyFromLanguage("Truntable_EveryDay_Quit");
        _Label_Title.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpStar_GetWay");

        // Each label treats the item's GetWay entry at index 0 to 3 as a quest key and shows that
        // quest's name, so GetWay needs at least four entries. The material id comes from
        // HeroUIStateEvolution and is read only here in Start, so selecting another material later
        // does not refresh these labels.
        _Label_From1.text = Table<QuestTableData>.GetProperty(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[0]).name;
        _Label_From2.text = Table<QuestTableData>.GetProperty(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[1]).name;
        _Label_From3.text = Table<QuestTableData>.GetProperty(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[2]).name;
        _Label_From4.text = Table<QuestTableData>.GetProperty(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[3]).name;
    }

    public void OnEnterButtonClick() {
        _Obj_ItemInfoUi.SetActive(true);
    }

    public void OnBackButtonClick() {
        _Obj_ItemInfoUi.SetActive(false);
    }

    void Update() {
    }
}
