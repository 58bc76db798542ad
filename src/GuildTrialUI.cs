/*
 * Shows the guild trial stage map, keeping one instance as Instance and starting hidden. Show
 * activates it, refreshes every stage button, switches the top bar to the guild trial state and
 * spawns an AdvQuestUI when none exists.
 */
using UnityEngine;

public class GuildTrialUI : MonoBehaviour
{
    public UILabel[] StaticLabels;
    public UILabel[] _staticLabels;
    public GuildTrialStageButton[] EnemySlot;

    private static GuildTrialUI m_Instance;
    public static GuildTrialUI Instance { get { return m_Instance; } }
    void Awake()
    {
        // A second copy destroys its own GameObject, so Instance keeps pointing at the first.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        Hide();
    }
    // Use this for initialization
    void Start()
    {
        Localization();
    }

    void Localization()
    {
        string[] constText = new string[0];

        //통합코드작성
        for (int i = 0; i < _staticLabels.Length; ++i)
        {
            if (_staticLabels[i] != null && constText[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(constText[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
		OnRefershQuest();
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildTrial);

        if (AdvQuestUI.Instance == null)
        {
            var go = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            go.GetComponent<AdvQuestUI>().AddPacket();
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnRefershQuest()
    {
        for(int i = 0; i < EnemySlot.Length; i++ )
		{
            // Slots map in order to quest ids starting at 70001, so EnemySlot[2] shows trial
            // 70003.
            EnemySlot[i].SetStageInfo(70001 + i);
        }
    }
}
