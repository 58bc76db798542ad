/*
 * Fills one achievement notice slot from the achievement table row for a given id.
 */
using UnityEngine;

public class AchieveNoticeUISlot : MonoBehaviour 
{
	public UISprite _imgAchieveType;
	public UILabel _lblAchieveType;
	public UILabel _lblAchieveDetail;
	
	void Start() 
	{
		
	}

	public void Setup(int table_id)
	{
		// Does nothing unless the id is positive, AchievementUI exists to supply sprites, and all
		// three widgets are assigned. A missing table row also leaves the slot unchanged.
		if(0 < table_id && AchievementUI.Instance != null && _imgAchieveType != null && _lblAchieveType != null && _lblAchieveDetail != null)
		{
			var achieveTable = AchievementTable.GetProperty(table_id);
			if(achieveTable != null)
			{
				// Daily, weekly and continue types copy their sprite from AchievementUI and prefix
				// the label with their type text. The three event types share one prefix and keep
				// the current sprite, and any other value changes only the detail text.
				switch((AchievementUI.MissionTypeEnum)achieveTable.MissionType)
				{
				case AchievementUI.MissionTypeEnum.kDaily:
					_imgAchieveType.spriteName = AchievementUI.Instance._spriteDaily.spriteName;
					_lblAchieveType.text = string.Format("{0}{1}", 
	                  	InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotDaily"),
	                  	InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Achievement"));
					break;
				case AchievementUI.MissionTypeEnum.kWeekly:
					_imgAchieveType.spriteName = AchievementUI.Instance._spriteWeekly.spriteName;
					_lblAchieveType.text = string.Format("{0}{1}", 
				    InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotWeekly"),
				    InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Achievement"));
					break;
				case AchievementUI.MissionTypeEnum.kContinue:
					_imgAchieveType.spriteName = AchievementUI.Instance._spriteContinue.spriteName;
					_lblAchieveType.text = string.Format("{0}{1}", 
				    InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotContinue"),
				    InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Achievement"));
					break;
				case AchievementUI.MissionTypeEnum.kDailyEvent:
				case AchievementUI.MissionTypeEnum.kWeeklyEvent:
				case AchievementUI.MissionTypeEnum.kContinueEvent:
					_lblAchieveType.text = string.Format("{0}{1}", 
				    InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotEvent"),
				    InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Achievement"));
					break;
				}

				// The title is followed by "!!" wrapped in NGUI [c]...[-] markup.
				_lblAchieveDetail.text = string.Format("{0}[c]{1}[-]", achieveTable.Title, "!!");
			}
		}
	}
}
