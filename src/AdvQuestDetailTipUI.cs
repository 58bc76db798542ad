/*
 * Shows one failure tip at a time from FailedTipTable, where tip_Index picks the row and Show
 * copies its number, title, image, description and position text into the labels. ChangeTipNext
 * and ChangeTipPrev move the index by one within the table's bounds and call Show again. Show
 * hides the Prev or Next button at the first or last index, and the two change methods turn the
 * opposite button back on. OnDisable and LateUpdate let the panel deactivate itself after its
 * parent is disabled.
 */
using UnityEngine;

public class AdvQuestDetailTipUI : MonoBehaviour
{
    public UILabel _label_Tip_Number;
    public UILabel _label_Tip_Title;
    public DownloadSprite _label_Tip_Image;
    public UILabel _label_Tip_Description;
    public UILabel _label_Tip_PositionInfo;
    public GameObject _btn_Prev;
    public GameObject _btn_Next;

    // 출력 순번 : 0~
    private int tip_Index = 0;

    private bool deactivatePending = false;

    /// <summary>
    /// Marks itself for deactivation whenever a parent disables it, and deactivates itself in the
    /// next LateUpdate. That way a parent being hidden also leaves this panel inactive.
    /// </summary>
    void OnDisable()
    {
        if( gameObject.activeSelf == true ) deactivatePending = true;
    }

    void LateUpdate()
    {
        if( deactivatePending ) { deactivatePending = false; gameObject.SetActive( false ); }
    }

    public void Show()
    {
        // "D2" pads the tip number to two digits, so tip 3 shows as "03".
        if( _label_Tip_Number != null ) _label_Tip_Number.text = FailedTipTable.Instance.Table[ tip_Index ].TipNumber.ToString( "D2" );
        if( _label_Tip_Title != null ) _label_Tip_Title.text = FailedTipTable.Instance.Table[ tip_Index ].Title;
        if( _label_Tip_Image != null ) {
            // The image URL joins the login download base, the language CDN folder and the row's
            // Image name, under a "png" folder with a ".png" extension.
            string url = string.Format( "{0}/png/{1}/{2}.png", ClientSocket.Instance.clientLoginInfo.downloadURL, LanguageManager.GetCdnFolder(), FailedTipTable.Instance.Table[ tip_Index ].Image );
            _label_Tip_Image.SetTexture( url, new Vector2( 460, 190 ) );
            Debug.Log( "spriteName : " + FailedTipTable.Instance.Table[ tip_Index ].Image );
        }
        if( _label_Tip_Description != null ) _label_Tip_Description.text = FailedTipTable.Instance.Table[ tip_Index ].Description;
        if( _label_Tip_PositionInfo != null ) _label_Tip_PositionInfo.text = FailedTipTable.Instance.Table[ tip_Index ].PositionInfo;
        
        // Show only hides these buttons; the change methods turn them back on when the index moves
        // away from an end.
        if( tip_Index == 0 ) _btn_Prev.gameObject.SetActive( false );
        else if( tip_Index == FailedTipTable.Instance.Table.Length - 1 ) _btn_Next.gameObject.SetActive( false );

        // These children are looked up by path, so the prefab must contain each path for the
        // localized button labels to be set.
        transform.Find( "Button/IconLobby/labelLobby" ).GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage( "ThisIsMyHome" );
        transform.Find( "Button/IconShop/labelShop" ).GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage( "Shop" );
        transform.Find( "Button/IconHero/labelHero" ).GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage( "Text_Button_Lobby_Hero" );
    }
    public void Hide()
    {
        gameObject.SetActive( false );
    }

    public void ChangeTipNext()
    {
        // Last
        if( tip_Index < FailedTipTable.Instance.Table.Length - 1 ) {
            // 목록 번호 갱신후..
            ++tip_Index;
            // 갱신해 주고...
            Show();

            // 버튼 상태도 갱신 해준다.
            if( !_btn_Prev.gameObject.activeSelf ) _btn_Prev.gameObject.SetActive( true );
        }
    }
    public void ChangeTipPrev()
    {
        // First
        if( tip_Index > 0 ) {
            // 목록 번호 갱신후..
            --tip_Index;
            // 갱신해 주고...
            Show();

            // 버튼 상태도 갱신 해준다.
            if( !_btn_Next.gameObject.activeSelf ) _btn_Next.gameObject.SetActive( true );
        }
    }
}
