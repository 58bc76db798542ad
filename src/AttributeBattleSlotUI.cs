/*
 * Sets up one stage button in the attribute dungeon list. It shows the stars earned and, when
 * clicked, starts that stage through the quest and hero UI managers.
 */
using UnityEngine;

public class AttributeBattleSlotUI : MonoBehaviour
{
    public GameObject[] Obj_Star;

    private int _idx, _stage;

    public void Setup(int stage, int idx)
    {
        _stage = stage;
        _idx = idx;

        // The quest ID packs stage and slot, e.g. stage 2, slot 0 gives 82021. Stars light up to
        // the saved star level, or none if there is no record.
        int stageNum = 82000 + stage * 10 + _idx + 1;
        QuestInfo _questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(stageNum);

        for (int i = 0; i < Obj_Star.Length; i++)
        {
            if (_questInfo != null && _questInfo.starLevels > i)
            {
                Obj_Star[i].SetActive(true);
            }
            else
            {
                Obj_Star[i].SetActive(false);
            }
        }
    }

    public void OnClickStart()
    {
        AttributeBattleUI.Instance.Hide();
        HeroUIStateAdv.Instance.SetAdvIdx(this._idx);
        QuestManager.Instance.questType = QuestType.Attribute;
        QuestStagePanel.Instance.SetAttributeStage(_stage, 2);
        QuestManager.Instance.SetCurQuestID(_stage, _idx);
        QuestManager.Instance.SetCurQuestInfo();
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdv);

		PvpModeUI.Instance.Is_Attr = true;
    }
}
