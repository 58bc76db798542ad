using UnityEngine;

/// <summary>
/// Shown while the player's party is down in a transcript boss raid: the waiting time and the
/// gem revival.
/// </summary>
public class TranscriptBossBattleResponUI : MonoBehaviour
{
	public static TranscriptBossBattleResponUI Instance;

	public UILabel _staticLabel_WaitRespon;
	public UILabel _label_Respon_Time;
	public UILabel _label_CashRespon_Text;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		Hide();
	}

	void Start()
	{
		if (_staticLabel_WaitRespon != null)
			_staticLabel_WaitRespon.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_WaitRespon");
		if (_label_CashRespon_Text != null)
			_label_CashRespon_Text.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpArenaCashReverse");
	}

	/// <summary>
	/// The waiting time is the arena's revival time less the VIP reduction, both in hundredths of
	/// a second.
	/// </summary>
	public void Show()
	{
		TranscriptBossBattleUI.Instance.ResetSkillButton();

		gameObject.SetActive(true);

		int responTime = (int)(GlobalTable.GetProperty("PvpArenaRevivalTime").Note / 100.0f - UserInfo.Instance.GetVipTableData().ArenaRevivalTime / 100.0f);
		_label_Respon_Time.text = string.Format("{0}", responTime);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		StopAllCoroutines();
	}

	public void OnClickCashRevirth()
	{
		TranscriptBossBattleManager.Instance.Send_Transcript_Battle_UserRebirth();
	}
}
