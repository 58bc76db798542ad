using UnityEngine;

/// <summary>
/// One row of the live score ranking in a transcript boss raid.
/// </summary>
public class TranscriptBossBattleRankSlotUI : MonoBehaviour
{
	public UILabel _label_Rank;
	public UILabel _label_Name;
	public UILabel _label_Score;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// index is the row, 0 for the best score.
	/// </summary>
	public void SetSlot(TranscriptHeroScore score, int index)
	{
		_label_Rank.text = (index + 1).ToString();
		_label_Name.text = score.name;
		_label_Score.text = score.score.ToString("#,##0");
	}
}
