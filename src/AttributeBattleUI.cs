/*
 * Shows the attribute dungeon screen for one day's group of four stages. Setup(int) turns a
 * weekday into a group index, positions four stage buttons from table coordinates, and sets the
 * stage names, title and background. Each button's AttributeBattleSlotUI starts its stage. Setup
 * saves the current quest type so that Hide can restore it.
 */
using UnityEngine;
using System;

public class AttributeBattleUI : MonoBehaviour
{
    public static AttributeBattleUI Instance;

    public GameObject[] Btns_Stage;
    public GameObject[] Lbls_Stage;
    public UILabel Lbl_StageName;
    public UISprite Sprite_StageMap;

    private int _stageCount = 0;
    private int[,] _buttonX;                // 버튼X좌표 저장
    private int[,] _buttonY;                // 버튼Y좌표 저장
    private QuestTableData[] _listData;     // 테이블 데이타

    private int _curIndex = 0;                // 현재페이지
    private QuestType _state;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;

        Hide();
    }

    void Start()
    {

    }

    public void Show()
    {
        gameObject.SetActive(true);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kAttributeBattleUI);
		TopInfoUI.Instance._preState = TopInfoUI.TopInfoUIState.kAttributeBattleUI;
    }

    /// <summary>
    /// Restores the quest type saved by Setup. Slot buttons call this before setting the attribute
    /// quest type themselves.
    /// </summary>
    public void Hide()
    {
        QuestManager.Instance.questType = _state;
		PvpModeUI.Instance.Is_Attr = false;
		gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes labels and slots for the group already in _curIndex, without moving buttons or
    /// changing the title and map.
    /// </summary>
    public void Setup()
    {
        _state = QuestManager.Instance.questType;

        _listData = Array.FindAll(Table<QuestTableData>.DataList, item => item.Type == CommonUIProperty.kQuestType.kAttributeType);

        _buttonX = new int[_listData.Length, 4];
        _buttonY = new int[_listData.Length, 4];

        int stage = 82000 + 10 * _curIndex + 1;

        for (int j = 0; j < 4; ++j)
        {

            Lbls_Stage[j].GetComponent<UILabel>().text = Table<QuestTableData>.GetProperty(stage + j).Name;

            Btns_Stage[j].GetComponent<AttributeBattleSlotUI>().Setup(_curIndex, j);
        }

    }

    /***************요일 넘어오는 방식***********/
    public void Setup(int DayNow)
    {
        // Day 0 maps to 7, so group indices run from 0 to 6; e.g. day 0 gives index 6 and first
        // stage 82061.
        if (DayNow == 0)
            DayNow = 7;

        _curIndex = DayNow - 1;

        _state = QuestManager.Instance.questType;

        _listData = Array.FindAll(Table<QuestTableData>.DataList, item => item.Type == CommonUIProperty.kQuestType.kAttributeType);

        _buttonX = new int[_listData.Length, 4];
        _buttonY = new int[_listData.Length, 4];

        int stage = 82000 + 10 * _curIndex + 1;

        // Builds one row of four button coordinates per group, read from quests 82000 + 10 × row +
        // 1 through + 4. The row count is the number of attribute quests divided by four.
        for (int i = 0; i < _listData.Length / 4; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                int tableIndex = 82000 + i * 10 + (j + 1);
                QuestTableData data = Table<QuestTableData>.GetProperty(tableIndex);
                _buttonX[i, j] = data.IconX;
                _buttonY[i, j] = data.IconY;
            }
        }

        // 버튼 액티브// 버튼 좌표 셋팅
        for (int j = 0; j < 4; ++j)
        {
            Btns_Stage[j].SetActive(true);
            // Each of the four buttons takes the coordinates of its slot in the current group's
            // row.
            Btns_Stage[j].transform.localPosition = new Vector3(_buttonX[_curIndex, j], _buttonY[_curIndex, j], 0);
            Lbls_Stage[j].SetActive(true);
            Lbls_Stage[j].GetComponent<UILabel>().text = Table<QuestTableData>.GetProperty(stage + j).Name;

            Btns_Stage[j].GetComponent<AttributeBattleSlotUI>().Setup(_curIndex, j);
        }

        //  기타 옵션들 셋팅.

        Lbl_StageName.text = Table<AttributeDungeonTableData>.GetProperty(stage).Name;
        // Like the title above, the background is looked up by the group's first stage ID.
        Sprite_StageMap.spriteName = QuestListTable.GetDataFromQuestId(stage).BackGround;

    }

    //  다음 버튼 누를때.
    public void OnClickNext()
    {
    }

    //  이전 버튼 누를때.
    public void OnClickPre()
    {
    }
}
