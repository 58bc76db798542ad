/*
 * Renders one town object entry in the town info list. SetInfo copies a TownObjectInfo into labels
 * and icons, renames the GameObject to the object's place index and, while building, runs a
 * coroutine that rewrites the countdown every second. Sub gates show a lock with their opening
 * level when the account is too low, and grade 1 sub gates show a buildable marker when not under
 * construction. OnClickButton hides the list and opens the castle, gate or object detail panel for
 * this type, or reopens the list with a message when the level is too low.
 */
using UnityEngine;
using System.Collections;

public class TownInfoObjectSlotUI : MonoBehaviour 
{
	public UILabel _label_Name;
	public UISprite _sprite_Icon;
	public UILabel _staticLabel_Upgrade;
	public UILabel _label_Upgrade_Time;
	public UILabel _label_Level;
	public UISprite _sprite_MakeItemIcon;
	public UILabel _label_MakeItemName;

	public GameObject _lockObj;
	public UILabel _label_OpenLevel;

	public GameObject _buildSprite;
	public UILabel _buildLebel;

	TownObjectInfo _info;

	void Start()
	{
		_staticLabel_Upgrade.text = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgrading");
        if( _buildLebel != null )
        {
            _buildLebel.text = InGameMessageTable.GetPropertyFromLanguage("Buildable");
        }
	}

	public void SetInfo(TownObjectInfo info)
	{
		_info = info;
		
		name = info.town_place_index.ToString();
		_label_Name.text = _info.tableData.Name;
		_sprite_Icon.spriteName = _info.tableData.IconID;

		_staticLabel_Upgrade.gameObject.SetActive(_info.is_building);
		_label_Upgrade_Time.gameObject.SetActive(_info.is_building);
		
		if (_info.is_building)
		{
			// Stopping before starting keeps repeated SetInfo calls from running two loops; the
			// string form is needed because StopCoroutine by name only stops coroutines that were
			// started by name.
			StopCoroutine("UpdateUpgradeTime");
			StartCoroutine("UpdateUpgradeTime");
		}

		_label_Level.text = string.Format("Lv{0}", _info.tableData.Grade);
		
		// Production icon and name are set only for production objects; otherwise they keep
		// whatever they showed before.
		if (_info.tableData.ProductionType)
		{
			_sprite_MakeItemIcon.spriteName = _info.tableData.ProductionIcon;
			_label_MakeItemName.text = _info.tableData.ProductionItem;
		}

		if( _info.IsSubGate() )
		{
			if( _info.tableData.AccountLevel > UserInfo.Instance.UserInfoData.accountInfo.level )
			{
				_lockObj.SetActive( true );
				if( _label_Level != null )
				{
					_label_Level.gameObject.SetActive( false );
				}
				_label_OpenLevel.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), _info.tableData.AccountLevel );
				
				if( _buildSprite != null )
				{
					_buildSprite.SetActive( false );
				}
			}
			else
			{
				if( _info.tableData.Grade == 1 )
				{
					if( _buildSprite != null )
					{
						_buildSprite.SetActive( !_info.is_building );
					}
				}
				else
				{
					if( _buildSprite != null )
					{
						_buildSprite.SetActive( false );
					}
				}
				if( _label_Level != null )
				{
					_label_Level.gameObject.SetActive( true );
				}
				_lockObj.SetActive( false );
			}
		}
		
		// A running build always hides the buildable marker, overriding the sub-gate branch above.
		if( _info.is_building )
		{
			if( _buildSprite != null )
			{
				_buildSprite.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Reads the remaining time each second without changing it; once it is zero or below the loop
	/// ends and both upgrade labels are hidden.
	/// </summary>
	IEnumerator UpdateUpgradeTime()
	{
		while (_info.build_end_time_seconds > 0)
		{
			_label_Upgrade_Time.text = GameUtil.GetTimeString(_info.build_end_time_seconds);
			yield return new WaitForSeconds(1f);
		}

		_staticLabel_Upgrade.gameObject.SetActive(false);
		_label_Upgrade_Time.gameObject.SetActive(false);
	}

	public void OnClickButton()
	{
		TownInfoUI.Instance.InDepthHide();

		// The detail panel receives the current TownInfo entry for this type rather than the
		// slot's stored copy.
		TownObjectInfo info =  TownInfo.Instance.GetTownObjectFromType(_info.tableData.TownObjectType);

		if (info != null)
		{
			if( _info.tableData.TownObjectType == TownObjectTypeEnum.kCastle )
			{
					TownCastleInfoUI.Instance.Show(info);
			}
			else if( _info.tableData.TownObjectType >= TownObjectTypeEnum.kGate1 && _info.tableData.TownObjectType <= TownObjectTypeEnum.kGate4 )
			{
				if( info.tableData.AccountLevel > UserInfo.Instance.UserInfoData.accountInfo.level )
				{
					TownInfoUI.Instance.gameObject.SetActive( true );
					MessageBoxUI.Instance.PushMessageBox( string.Format( InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), _info.tableData.AccountLevel) );
				}
				else
				{
					TownGateInfoUI.Instance.Show(info);
				}
			}
			else if( info.tableData.AccountLevel > UserInfo.Instance.UserInfoData.accountInfo.level )
			{
				TownInfoUI.Instance.gameObject.SetActive( true );
				MessageBoxUI.Instance.PushMessageBox( string.Format( InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), _info.tableData.AccountLevel) );
			}
			else
			{
				TownObjectInfoUI.Instance.Show(info);
			}
        }
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// On resume the countdown is restarted; if the build has already finished, the loop exits
		// at once and hides the labels.
		if( pauseStatus == false )
		{
			StopCoroutine("UpdateUpgradeTime");
			StartCoroutine("UpdateUpgradeTime");
		}
	}
}
