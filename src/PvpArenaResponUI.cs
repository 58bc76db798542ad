/*
 * Counts down the arena revival delay on screen and then asks PvpArenaManager to revive the
 * player; a paid revival can be sent instead. The countdown coroutine stops on hide and on app
 * pause. On resume it restarts with the paused time removed.
 */
using UnityEngine;
using System.Collections;

public class PvpArenaResponUI : MonoBehaviour {

    public static PvpArenaResponUI Instance;

    public UILabel _staticLabel_WaitRespon;

    public UILabel _label_Respon_Time;
    public UILabel _label_CashRespon_Cost;
    public UILabel _label_CashRespon_Text;
    int _responTime;
    float pauseTime;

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
        {
            _staticLabel_WaitRespon.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_WaitRespon");
        }
        if( _label_CashRespon_Text != null)
        {
            _label_CashRespon_Text.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpArenaCashReverse");
        }
    }

    public void Show()
    {
        PvpArenaBattleUI.Instance.ResetSkillButton();

        gameObject.SetActive(true);
        // Seconds are the table revival time / 100 minus the VIP reduction / 100, truncated; 1000
        // and 250 give 10 − 2.5 = 7.5, shown as 7.
        _responTime = (int)((Table<GlobalTableData>.GetProperty("PvpArenaRevivalTime").Note)/100.0f - (UserInfo.Instance.GetVipTableData().ArenaRevivalTime/100.0f));
        _label_Respon_Time.text = string.Format("{0}", _responTime);
        _label_CashRespon_Cost.text = Table<GlobalTableData>.GetProperty("PvpArenaResurrectJewelCount").Note.ToString();
        StartCoroutine("WaitRespon");
    }

    IEnumerator WaitRespon()
    { 
        // The loop stops at 1, so a start of 7 shows 6 down to 1 and revives after 6 seconds; a
        // start of 1 or less revives at once.
        while( _responTime > 1 )
        {
            yield return new WaitForSeconds(1.0f);
            _responTime --;
            _label_Respon_Time.text = string.Format("{0}", _responTime);
        }
        _label_Respon_Time.text = string.Format("{0}", _responTime);
        PvpArenaManager.Instance.PlayerRespon();
        yield return new WaitForEndOfFrame();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    public void OnClickCashRevirth()
    {
        PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_UserCashRebirth();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            pauseTime = Time.realtimeSinceStartup;

            StopCoroutine("WaitRespon");
        }
        if (!pauseStatus)
        {
            // Only whole paused seconds are subtracted; if the delay ran out, the restarted
            // coroutine revives immediately.
            _responTime -= (int)(Time.realtimeSinceStartup - pauseTime);

            if (_responTime < 0)  _responTime = 0;

            StartCoroutine("WaitRespon");
        }
    }
}
