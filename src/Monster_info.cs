/*
 * Shows and hides a monster-information panel, filling its three labels from InGameMessageTable at
 * Start and hiding it at the same time. Opening the panel hides TopInfoUI and closing it shows
 * TopInfoUI again, so only one of the two is visible at a time; the Escape key closes the panel
 * through the same path.
 */
using UnityEngine;

public class Monster_info : MonoBehaviour {


    public static Monster_info Instance;

    public GameObject _Ui_MonsterInfo;                  //Ui 전체
    public GameObject _Button_Enter_MonsterInfo;        //몬스터 설명서 입장버튼
    public GameObject _Button_Exit_MonterInfo;          //몬스터 설명서 퇴장버튼

    public UILabel _Label_Exit_MonterInfo;              //돌아가기 라벨
    public UILabel _Label_MonsterInfo_Title;            //몬스터 설명서 라벨
    public UILabel _Label_MonsterInfo;                  //몬스터 설명서 라벨

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while TutorialUI exists and is active, so the tutorial keeps the
            // input.
            if (TutorialUI.Instance == null || !TutorialUI.Instance.gameObject.activeSelf)
            {
                if (_Ui_MonsterInfo.activeSelf)
                    ExitMonsterClick();  
            }
        }
    }


    public void LabelText()
    {
        _Label_Exit_MonterInfo.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");                    //돌아가기   좌측 라벨
        _Label_MonsterInfo.text = InGameMessageTable.GetPropertyFromLanguage("Attribute_Tip");
        _Label_MonsterInfo_Title.text = InGameMessageTable.GetPropertyFromLanguage("Attribute_Explain");
    }


    public void Show()
    {
        _Ui_MonsterInfo.SetActive(true);
    }

    public void Hide()
    {
        _Ui_MonsterInfo.SetActive(false);
    }

    public void EnterMonsterClick()
    {
        Show();
        TopInfoUI.Instance.Hide();
    }

    public void ExitMonsterClick()
    {
        Hide();
        TopInfoUI.Instance.Show();
    }

    void Start()
    {
        // Hides first so the panel starts closed whatever its scene state.
        Hide();
        LabelText();
    }
	
}
