/*
 * Fills one row of the arena result ranking from a PAEndUserInfo and shows it. Show colors the row
 * by who it belongs to and swaps between a crown sprite and a rank label by placing. It then fills
 * the texts in one of two layouts: the full kill, death, score and battle-point layout, or a
 * shorter transcript layout that hides two labels and reuses the kill label as a heading. Hide
 * only deactivates the row, and a parent screen decides which rows get either call.
 */
using UnityEngine;

public class PvpArenaResultRankSlot : MonoBehaviour
{
	public UILabel _label_Rank;
	public UILabel _label_Nickname;
	public UILabel _label_KillCount;
	public UILabel _label_AssistCount;
	public UILabel _label_DeathCount;
	public UILabel _label_GetPoint;
	public UILabel _label_Battle_Point;

	public UISprite _sprite_Crown;

	// static
	public UILabel _static_Label_Kill;
	public UILabel _static_Label_Assist;
	public UILabel _static_Label_Death;
	public UILabel _static_Label_Point;
	public UILabel _static_Label_Battle_Point;

	/// <summary>
	/// The color test groups as (ready record exists and uid matches) or nickname matches, because
	/// &amp;&amp; binds tighter than ||. So a nickname match alone marks the row as the player's,
	/// even when the ready record is null. The player's highlight takes priority over the
	/// first-place white, so a player ranked 1 gets yellow-green.
	/// </summary>
	public void Show(PAEndUserInfo endInfo, bool istranscript = false)
	{
		// 유저정보와 엔드정보가 같을 경우 나의 랭크 정보
		if (PvpArenaManager.Instance._pvpArenaReady != null &&
			endInfo.user_uid == PvpArenaManager.Instance._pvpArenaReady.user_uid ||
			endInfo.nick_name.Equals(UserInfo.Instance.UserInfoData.nickname))
		{
			// 나일경우 yellow-green color #a9ff00
			_label_Nickname.color = new Color32(169, 255, 0, 255);
			_label_KillCount.color = new Color32(169, 255, 0, 255);
			_label_GetPoint.color = new Color32(169, 255, 0, 255);
			_label_AssistCount.color = new Color32(169, 255, 0, 255);
			_label_DeathCount.color = new Color32(169, 255, 0, 255);
			_label_Battle_Point.color = new Color32(169, 255, 0, 255);
		}
		else if (endInfo.rank == 1)
		{
			// 1등일 경우 white # ffffff
			_label_Nickname.color = new Color32(255, 255, 255, 255);
			_label_KillCount.color = new Color32(255, 255, 255, 255);
			_label_GetPoint.color = new Color32(255, 255, 255, 255);
			_label_AssistCount.color = new Color32(255, 255, 255, 255);
			_label_DeathCount.color = new Color32(255, 255, 255, 255);
			_label_Battle_Point.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			// 나머지는 grey # b4b4b4
			_label_Nickname.color = new Color32(180, 180, 180, 255);
			_label_KillCount.color = new Color32(180, 180, 180, 255);
			_label_GetPoint.color = new Color32(180, 180, 180, 255);
			_label_AssistCount.color = new Color32(180, 180, 180, 255);
			_label_DeathCount.color = new Color32(180, 180, 180, 255);
			_label_Battle_Point.color = new Color32(180, 180, 180, 255);
		}

		// 등수가 3등까지 왕관, 나머지는 숫자로 표시
		if (endInfo.rank <= 3)
		{
			// Any rank of 3 or below, including 0 or negatives, shows the crown and hides the rank
			// text label, which is still filled further down.
			_sprite_Crown.gameObject.SetActive(true);
			_label_Rank.gameObject.SetActive(false);
		}
		else
		{
			_sprite_Crown.gameObject.SetActive(false);
			_label_Rank.gameObject.SetActive(true);
		}

		if (istranscript)
		{
			_label_Battle_Point.gameObject.SetActive(false);
			_label_DeathCount.gameObject.SetActive(false);

			_label_KillCount.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_PointPlus");
			// In the transcript layout the kill label carries a localized heading instead of a
			// count, moved to local x 300 and sized 92 by 20.
			_label_KillCount.transform.localPosition = new Vector3(300, -2.5f, 0);
			_label_KillCount.SetDimensions(92, 20);
			_label_GetPoint.text = string.Format("{0}p", endInfo.get_score);
			_label_Rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaResultRank"), endInfo.rank);
			_label_Nickname.text = endInfo.nick_name;
		}
		else
		{
			_label_Rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaResultRank"), endInfo.rank);
			_label_Nickname.text = endInfo.nick_name;
			_label_KillCount.text = string.Format("{0}Kill", endInfo.kill_count);
			_label_DeathCount.text = string.Format("{0}Death", endInfo.death_count);
			_label_GetPoint.text = string.Format("{0}p", endInfo.get_score);

			_label_Battle_Point.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PvpArenaResult_label_Battle_Point"), endInfo.get_battle_point);
		}

		// The row is activated only after all its texts are set.
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
