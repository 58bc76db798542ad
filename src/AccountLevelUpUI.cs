/*
 * Shows a popup with the rewards for the account level just reached, then updates the town lobby
 * buttons and locks to match that level. Each time the popup is enabled, a coroutine waits until
 * the end of the frame. It then reads the current level from UserInfo, finds that level's row in
 * the account-level table, and fills the reward slots, the labels and the tutorial hook.
 * OnPressButtonAccount switches from the first view group to the second, sets up the message box
 * OK button, and resets the level-up markers that AccountUI keeps. Instance holds the first copy
 * to wake; any later copy destroys itself in Awake.
 */
using System.Collections;

using UnityEngine;

public class AccountLevelUpUI : MonoBehaviour {
	/// <summary>
	/// Set by the first copy in Awake; OnPressButtonAccount reads its view groups through this
	/// field, not through this.
	/// </summary>
	public static AccountLevelUpUI Instance;

	public UILabel label_level_before;
	public UILabel label_level_after;
	public UILabel label_Jewel;
	public UILabel label_Inven;
	public UILabel label_Etc;
	public UILabel label_Explean;
	public UILabel static_Label_Explain_Key;

	public GameObject obj_First_View;
	public GameObject obj_Second_View;

	public GameObject view_Group01;
	public GameObject view_Group02;

	public GameObject button;

	public GameObject reward_Item01;
	public GameObject reward_Item02;

	public UISprite image_Inven;
	public UILabel label_title;
	
	/// <summary>
	/// Local positions for reward_Item02: PosRewardFirst puts it in the top slot when no key reward
	/// is shown, and PosRewardSecond puts it below the key reward.
	/// </summary>
	private readonly Vector3 PosRewardSecond = new Vector3(0.0f, -7.0f, 0.0f);
	private readonly Vector3 PosRewardFirst = new Vector3(0.0f, 67.0f, 0.0f);
	
	void Awake() {
		if (Instance) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	public void OnEnable()
	{
        // Runs on every enable, so the popup is rebuilt from the current data each time it opens.
        StartCoroutine("AccountLevelUpView");
	}

    IEnumerator AccountLevelUpView()
	{
        yield return new WaitForEndOfFrame();

        if (UserInfo.Instance != null)
        {
            // Above level 20, only the first reward slot is shown; at level 20 or below, both are,
            // matching the inventory text that appears only through level 20. The key-count check
            // below can still hide slot 1.
            if (UserInfo.Instance.UserInfoData.accountInfo.level > 20)
            {
                if (reward_Item01 != null)
                    reward_Item01.gameObject.SetActive(true);
                if (reward_Item02 != null)
                    reward_Item02.gameObject.SetActive(false);
            }
            else
            {
                if (reward_Item01 != null)
                    reward_Item01.gameObject.SetActive(true);
                if (reward_Item02 != null)
                    reward_Item02.gameObject.SetActive(true);
            }
        }
		
        // Levels start at 1 but table rows start at 0, so level 5 reads DataList[4]. The level
        // must be between 1 and the row count.
        int getjewelCount = Table<AccountLevelTableData>.DataList[UserInfo.Instance.UserInfoData.accountInfo.level - 1].GetKeyCount;

		// When the key count is zero, slot 1 hides and slot 2 moves up to y=67; otherwise slot 2
		// sits at y=-7. reward_Item02 has no null check here, so it must be assigned.
		if(getjewelCount == 0)
		{
			if(reward_Item01 != null)
                reward_Item01.gameObject.SetActive(false);
            reward_Item02.transform.localPosition = this.PosRewardFirst;
		}
		else
		{
			if (label_Jewel != null)
				label_Jewel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Account_Text_Key"), getjewelCount);
            reward_Item02.transform.localPosition = this.PosRewardSecond;
		}

        if (label_Inven != null && UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && UserInfo.Instance.UserInfoData.accountInfo != null)
        {
            if (UserInfo.Instance.UserInfoData.accountInfo.level <= 20)
            {
                label_Inven.gameObject.SetActive(true);
                image_Inven.gameObject.SetActive(true);
                // The format receives the saved "BeforeInvenCount" preference (0 if it was never
                // saved) and the current heroInvenCount, for example 30 and 35. image_Inven is not
                // null-checked, so it must be assigned whenever label_Inven is.
                label_Inven.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Account_Text_Inven"), PlayerPrefs.GetInt("BeforeInvenCount", 0),
                                                 UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount);
            }
            else
            {
                label_Inven.gameObject.SetActive(false);
                image_Inven.gameObject.SetActive(false);
            }

            // This call comes after the label is formatted, so the before value shown is the one
            // stored before it runs.
            UserInfo.Instance.UserInfoData.accountInfo.UpdateInvenCountBefore();
        }
		
		if (label_Etc != null)
		{
			// At level 1 the label keeps its previous text; above level 1 it shows the tooltip of
			// the new level's row.
			if (UserInfo.Instance.UserInfoData.accountInfo.level > 1)
				label_Etc.text = Table<AccountLevelTableData>.DataList[UserInfo.Instance.UserInfoData.accountInfo.level - 1].ToolTip;
		}

		if(label_Explean != null)
		{
			label_Explean.text = InGameMessageTable.GetPropertyFromLanguage("Account_Text_Detail2");
		}

		if(static_Label_Explain_Key != null)
		{
            // The explanation text appears only when adv_play_point is greater than
            // GetAutoChargeMaxKey(); when it is equal or lower, the label is cleared.
            if (UserInfo.Instance.UserInfoData.adv_play_point > UserInfo.Instance.GetAutoChargeMaxKey())
            {
                static_Label_Explain_Key.text = InGameMessageTable.GetPropertyFromLanguage("static_Label_Explain_Key");
            }
            else
            {
                static_Label_Explain_Key.text = string.Empty;
            }
                
		}

		if(label_title != null)
		{
			label_title.text = InGameMessageTable.GetPropertyFromLanguage("Gate_get_award");
		}

		if (TutorialUI.Instance != null)
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAccountLevelUP, gameObject);
		}

		// The lobby is only updated in the kTownLobby state. Each check compares the level with a
		// GlobalTableData Note; for example, level 15 against a Note of 10 shows the button or
		// hides the lock.
		if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby)
		{
			// pvp, 듀얼, 도전 and 길드 button interactable
			if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note)
			{
				TownLobbyUI.Instance.button_pvp.SetActive(true);
			}
			else
			{
				TownLobbyUI.Instance.button_pvp.SetActive(false);
			}
			
			// 듀얼 대전 계정레벨 제한.
			if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note)
			{
				TownLobbyUI.Instance.button_lvduo.SetActive(false);
			}
			else
			{
				TownLobbyUI.Instance.button_lvduo.SetActive(false);
			}


			if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note)
				TownLobbyUI.Instance.button_guild.SetActive(true);
			else
				TownLobbyUI.Instance.button_guild.SetActive(false);
			
			// The arena-customs threshold controls _sprite_Lock, TeamMatchAccountLevel controls
			// the pvp lock, and TranscriptOpenLevel controls both the pvp button and
			// challengeLock.
			if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note)
				TownLobbyUI.Instance._sprite_Lock.gameObject.SetActive(false);
			else
				TownLobbyUI.Instance._sprite_Lock.gameObject.SetActive(true);

			if(UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TeamMatchAccountLevel").Note)
				TownLobbyUI.Instance._pvp_sprite_Lock.gameObject.SetActive(false);
			else
				TownLobbyUI.Instance._pvp_sprite_Lock.gameObject.SetActive(true);

			if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note)
				TownLobbyUI.Instance.challengeLock.gameObject.SetActive(false);
			else
				TownLobbyUI.Instance.challengeLock.gameObject.SetActive(true);

		}
	}

	/// <summary>
	/// Works through Instance, so it can be wired to a button on another object; it does nothing
	/// while the popup object is inactive.
	/// </summary>
	public void OnPressButtonAccount()
	{
		if(Instance.gameObject.activeSelf == true)
		{
			// The swap happens only while group 1 is showing, so a second press leaves group 2 as
			// it is.
			if(Instance.view_Group01.gameObject.activeSelf == true)
			{
				Instance.view_Group01.gameObject.SetActive(false);
				Instance.view_Group02.gameObject.SetActive(true);
			}

			// Moves the OK button to y=-132 while keeping its z value, relabels it, and points its
			// message target at the message box.
			MessageBoxUI.Instance._okButton.transform.localPosition = new Vector3(0f, -132f, MessageBoxUI.Instance._okButton.gameObject.transform.localPosition.z);
			MessageBoxUI.Instance._okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
			MessageBoxUI.Instance._okButtonMessage.target = MessageBoxUI.Instance.gameObject;
			NGUITools.SetActive(MessageBoxUI.Instance._okButton.gameObject, true);
			
			// Setting before and after to the same level clears the flag and makes
			// CheckAccountLevelUp's after-greater-than-before test fail until a new after level is
			// recorded.
			if ( AccountUI.Instance != null )
			{
				AccountUI.Instance._advBeforeLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
				AccountUI.Instance._advAfterLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
				AccountUI.Instance._isAccountLevelUp = false;
			}
		}
	}
}
