/*
 * Shows the revival panel during a guild quest battle, with a wait countdown value, a wait label
 * and a cash revival cost, and the cash button is forwarded to GuildQuestBattleManager. The panel
 * hides itself in Awake and opens only through Show.
 */
using UnityEngine;

/// <summary>
/// 副本角色复活 UI
/// </summary>
public class GuildQuestBattleResponUI : MonoBehaviour
{
	public static GuildQuestBattleResponUI Instance;
	
	public UILabel	_staticLabel_WaitRespon;
	public UILabel	_label_Respon_Time;
	
	public UILabel	_label_CashRespon_Cost;
	public UILabel	_label_CashRespon_Text;
	

	int		_responTime = 0;

    void Awake()
    {
		// Only the first instance is stored in Instance; any later instance still hides itself.
		if(Instance == null)
		{
			Instance = this;
		}
		
		Hide();
    }
	
	void Start()
    {
		if( _staticLabel_WaitRespon != null )
			_staticLabel_WaitRespon.text = InGameMessageTable.GetPropertyFromLanguage( "_staticLabel_WaitRespon" );
		if( _label_CashRespon_Text != null )
			_label_CashRespon_Text.text = InGameMessageTable.GetPropertyFromLanguage( "TextPvpArenaCashReverse" );
    }
	#region Utility
	
	public void Show()
	{
		AdvQuestUI.Instance.ResetSkillButton();
        
		gameObject.SetActive( true );
		
		// The seconds are the base revival time minus the VIP reduction, both stored in
		// hundredths: 1000 and 300 give 10 - 3 = 7, truncated toward zero.
		_responTime = (int)(GlobalTable.GetProperty("PvpArenaRevivalTime").Note / 100.0f - UserInfo.Instance.GetVipTableData().ArenaRevivalTime / 100.0f); 
		_label_Respon_Time.text	= string.Format("{0}", _responTime);
		_label_CashRespon_Cost.text = GlobalTable.GetProperty("GuildTranscriptResurgence").Note.ToString();
	}
	
	public void Hide()
	{
		gameObject.SetActive( false );
		// Hiding also stops any coroutines running on this component.
		StopAllCoroutines();
	}
	/// <summary>
	/// Raises the cash revirth click event.
	/// </summary>
	public void OnClickCashRevirth()
	{
		GuildQuestBattleManager.Instance.Send_Guild_Quest_UseCashRebirth();
	}
	#endregion
}
