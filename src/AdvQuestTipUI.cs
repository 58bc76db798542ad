/*
 * Shows one randomly picked row of FailedTipTable in whichever tip labels are assigned, puts a
 * localized caption on the button, and opens or closes a detail tip panel from button clicks.
 */
using UnityEngine;

public class AdvQuestTipUI : MonoBehaviour
{
	public UILabel _label_Tip_Number ;
	public UILabel _label_Tip_Title ;
	public UILabel _label_Tip_Description ;
	public UILabel _label_Tip_PositionInfo ;
	public UILabel _label_Tip_Button ;
	public DownloadSprite _downalodSprite_Tip_Image ;

	public AdvQuestDetailTipUI _Detail_Tip_Panel ;


	public void Show()
	{
		// The integer overload of Random.Range excludes its upper bound, so rand runs from 0 to
		// Length - 1, and the same row feeds every label below.
		int rand = Random.Range( 0, FailedTipTable.Instance.Table.Length);


		if( _label_Tip_Number != null)
		{
			// "D2" pads to at least two digits, so tip number 7 shows as "07".
			_label_Tip_Number.text = FailedTipTable.Instance.Table[rand].TipNumber.ToString( "D2" );
		}
		if( _label_Tip_Title != null)
		{
			_label_Tip_Title.text = FailedTipTable.Instance.Table[rand].Title;
		}
		if( _downalodSprite_Tip_Image != null)
		{
		}
		if( _label_Tip_Description != null)
		{
			_label_Tip_Description.text = FailedTipTable.Instance.Table[rand].Description;
		}
		if( _label_Tip_PositionInfo != null)
		{
			_label_Tip_PositionInfo.text = FailedTipTable.Instance.Table[rand].PositionInfo;
		}
		if( _label_Tip_Button != null)
		{
			_label_Tip_Button.text = InGameMessageTable.GetPropertyFromLanguage( "_label_AdvResultTip_OtherTip" );
		}
	}


	public void OnClickOtherTip()
	{
		if( _Detail_Tip_Panel != null )
		{
			_Detail_Tip_Panel.gameObject.SetActive( true );
			_Detail_Tip_Panel.Show();
		}
	}

	public void OnClickOtherTipClose()
	{
		if( _Detail_Tip_Panel != null )
		{
			_Detail_Tip_Panel.gameObject.SetActive( false );
		}
	}

}
