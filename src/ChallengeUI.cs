using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Challenge selection screen: one challengePanel per challenge, laid out in a row the drag camera
/// scrolls. A panel click stores the chosen challenge here and opens the hero-ready screen, whose
/// start button calls StartChallenge.
/// </summary>
public class ChallengeUI : MonoBehaviour
{
	public static ChallengeUI Instance;

	public GameObject _Object_ChallengeMonsters;
	public GameObject _Object_ChallengePanel;
	public UIDraggableCamera dragCamera;

	public List<challengePanel> _disableObj = new List<challengePanel>();

	/// <summary>
	/// Horizontal distance between two panels.
	/// </summary>
	const float kPanelDistance = 344f;

	int _curChallengeID;

	public int CurChallengeID
	{
		get { return _curChallengeID; }
		set { _curChallengeID = value; }
	}

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			Hide();
		}
	}

	/// <summary>
	/// Panels are built once; every Show refreshes their scores and locks from the latest server
	/// record.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		TopInfoUI.Instance.Show();

		if (_disableObj.Count == 0)
		{
			AddPanels();
		}

		for (int i = 0; i < _disableObj.Count; i++)
		{
			_disableObj[i].Show();
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void AddPanels()
	{
		int count = ChallengeDataInfo.Instance.ChallengeCount;
		for (int i = 0; i < count; i++)
		{
			QuestTableData quest = ChallengeDataInfo.Instance.getChallengeIDDataByIndex(i);
			if (quest == null)
			{
				continue;
			}

			GameObject panelObject = NGUITools.AddChild(_Object_ChallengeMonsters, _Object_ChallengePanel);
			challengePanel panel = panelObject.GetComponent<challengePanel>();
			panel.CurMonsterIndex = i;
			panel.UpdateInfo(quest.Name, quest.QuestIcon, i, dragCamera);
			panelObject.transform.localPosition = new Vector3(i * kPanelDistance, 0, 0);
			_disableObj.Add(panel);
		}
	}

	/// <summary>
	/// Starts the chosen challenge: the ready screen closes and ChallengeBattleManager loads the
	/// challenge's scene.
	/// </summary>
	public void StartChallenge()
	{
		TopInfoUI.Instance.Hide();
		if (HeroUIStateChallenge.Instance != null)
		{
			HeroUIStateChallenge.Instance.HideAfterPacket();
		}
		ChallengeBattleManager.Instance.StartAdventure(CurChallengeID);
	}
}
