/*
 * Drives a paged altar map for the guild war. Start clones ten altar slots from a template and
 * reads a battle end time. SetupList refreshes the slots from GuildWar's altar list and starts a
 * countdown that ticks once per second. Paging moves _pageIndex between 1 and 10, hides every slot
 * and slides Go_Obj one page width; only after the slide finishes does UpdateInfo show the slots
 * of the new page. Slot positions, page zones and the unoccupied count all come from
 * GuildAltarBattleTableData rows matched by altar Id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AltarList : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it pointing at the first.
    /// </summary>
    public static AltarList Instance;
    public UILabel StaticLabel_AltarCount;
    public UILabel StaticLabel_UnusedCount;
    public UILabel StaticLabel_RemainSeconds;
    public UILabel Lbl_AltarCount;
    public UILabel Lbl_UnusedCount;
    public UILabel Lbl_RemainSeconds;
    public UISprite Sprite_Bg;
    public AltarInfo Info_Altar;
    public GameObject Obj_List;
    public int RemainSeconds;

    /// <summary>
    /// Ten reusable slot objects shared by every page; slot k shows the k-th altar of whichever
    /// zone is current.
    /// </summary>
    private List<GameObject> _listAltarGO = new List<GameObject>();

    public GameObject Go_Obj;
    public GameObject Go_Next;
    public GameObject Go_Pre;
    /// <summary>
    /// Current page, which is also the zone number shown. It starts at 1 and the paging handlers
    /// keep it within 1 to 10.
    /// </summary>
    private int _pageIndex = 1;
    private int index;
    private string battleEndTime; 
    /// <summary>
    /// Filled once in Start from the global note. SetupList turns it and the server time into the
    /// second counts used by Count.
    /// </summary>
    private DateTime endTime = new DateTime();
    private DateTime nowTime = new DateTime();
    private int serveSeconds;
    private int endSeconds;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        StaticLabel_AltarCount.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_TitleInformation1");
        StaticLabel_UnusedCount.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_TitleInformation2");
        StaticLabel_RemainSeconds.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_UI_TitleInformation3");

        // Zone 1 rows supply the first slot positions, so this array needs at least ten entries or
        // the loop below indexes past its end.
        GuildAltarBattleTableData[] gatd = Array.FindAll(Table<GuildAltarBattleTableData>.DataList, item => item.Zone == 1);

        // The counter only advances when a clone is created, so a null result from AddChild makes
        // the loop try the same index again.
        while (index < 10)
        {
            GameObject go = NGUITools.AddChild(Obj_List, Info_Altar.gameObject);     
            if (go != null)
            {
                // Replacing the clone suffix with the index gives each slot a distinct name; the
                // fourth slot ends in 3, for example.
                go.name = go.name.Replace("(Clone)", index.ToString());
                _listAltarGO.Add(go);
                go.SetActive(true);
                _listAltarGO[index].SetActive(true);
                _listAltarGO[index].transform.localPosition = new Vector2(gatd[index].IconX, gatd[index].IconY);
                index++;
            }
        }
        battleEndTime = GlobalTable.GetNoteForName("NewGuildBattle_Begin");
        // Only the eight characters starting at offset 9 of the note are parsed, so the note must
        // hold a parsable time at that position.
        endTime = DateTime.Parse(battleEndTime.Substring(9, 8));

        // With _pageIndex at its starting value of 1, this hides Pre and shows Next.
        if (_pageIndex > 1)
        {
            Go_Pre.SetActive(true);
        }
        else
        {
            Go_Pre.SetActive(false);
        }

        if (_pageIndex < 10)
        {
            Go_Next.SetActive(true);
        }
        else
        {
            Go_Next.SetActive(false);
        }
    }

    void FixedUpdate()
    {

    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetupList(int count)
    {
        // The slots are refreshed first, so the list is current before the countdown starts.
        UpdateInfo();
        nowTime = GameUtil.GetServerTime();
        // Both times go through the same conversion, so endSeconds minus serveSeconds is the
        // remaining count that Count lowers once per second.
        serveSeconds = GameUtil.ConvertDateTimeInt(nowTime);
        endSeconds = GameUtil.ConvertDateTimeInt(endTime);
        
        // Stopping every coroutine on this component keeps a single Count ticking when SetupList
        // is called again. It also cancels a MoveBg that is still waiting, so that slide's closing
        // UpdateInfo does not run.
        StopAllCoroutines();
        StartCoroutine(Count());
    }

    IEnumerator Count()
    {
        // If the end time has already passed, the label shows 0 and the loop below never runs.
        if (endSeconds - serveSeconds <= 0)
        {
            Lbl_RemainSeconds.text = "0";
        }
        while (endSeconds - serveSeconds > 0)
        {
            // The server time is read once and then advanced here, one step per tick. Example: end
            // 3600 and server 3590 show 9 at once, then one less each second, ending at 0 when
            // serveSeconds reaches 3600.
            serveSeconds++;
            Lbl_RemainSeconds.text = GameUtil.GetTimeString(endSeconds - serveSeconds);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// After a one second delay, fills slot i from altar i with no page offset, then recounts the
    /// unoccupied altars.
    /// </summary>
    IEnumerator SetInfo()
    {
        yield return new WaitForSeconds(1);

        int count = 0;
        for (int i = 0; i < GuildWar.Instance.WarList.altars_list.Length; i++)
        {
            GuildAltarBattleTableData info = Table<GuildAltarBattleTableData>.GetProperty(GuildWar.Instance.WarList.altars_list[i].Id);
            if (info != null && _pageIndex == info.Zone)
            {
                _listAltarGO[i].GetComponent<AltarInfo>().Setup(GuildWar.Instance.WarList.altars_list[i]);
            }
            else
            {
                Debug.LogError("No found such altar");
            }
            // An altar counts as unoccupied when its guild id is null, empty or "-1". The count
            // covers every altar, not just those on the current page.
            if (string.IsNullOrEmpty(GuildWar.Instance.WarList.altars_list[i].occupatGuildId) || GuildWar.Instance.WarList.altars_list[i].occupatGuildId.Equals("-1"))
            {
                count++;
            }
        }
        Lbl_AltarCount.text = GuildWar.Instance.WarList.altars_list.Length.ToString();
        Lbl_UnusedCount.text = count.ToString();
    }

    /// <summary>
    /// 更新刷新数据
    /// </summary>
    public void UpdateInfo()
    {
        int count = 0;
        for (int i = 0; i < GuildWar.Instance.WarList.altars_list.Length; i++)
        {
            GuildAltarBattleTableData info = Table<GuildAltarBattleTableData>.GetProperty(GuildWar.Instance.WarList.altars_list[i].Id);
            // Altars map to slots by subtracting the page's first index, so on page 3 altar index
            // 25 goes to slot 5. The list must hold each zone's altars at indices (page-1)*10
            // through (page-1)*10+9, or the slot index falls outside 0 to 9.
            if (info != null && _pageIndex == info.Zone)
            {
                _listAltarGO[i - (_pageIndex - 1) * 10].SetActive(true);
                _listAltarGO[i - (_pageIndex - 1) * 10].transform.localPosition = new Vector2(info.IconX, info.IconY);
                _listAltarGO[i - (_pageIndex - 1) * 10].GetComponent<AltarInfo>().Setup(GuildWar.Instance.WarList.altars_list[i]);
            }
            else
            {
                // Reached for every altar on another page, as well as for an altar with no table
                // row.
                Debug.LogError("No found such altar");
            }
            if (string.IsNullOrEmpty(GuildWar.Instance.WarList.altars_list[i].occupatGuildId) || GuildWar.Instance.WarList.altars_list[i].occupatGuildId.Equals("-1"))
            {
                count++;
            }
        }
        Lbl_AltarCount.text = GuildWar.Instance.WarList.altars_list.Length.ToString();
        Lbl_UnusedCount.text = count.ToString();       
    }
    public void OnClickNext()
    {
        if (_pageIndex < 10)
        {
            Go_Pre.SetActive(true);

            // Moving from page 9 to page 10 reaches the last page, so Next is hidden before the
            // increment.
            if (_pageIndex == 9)
            {
                Go_Next.SetActive(false);
            }
            else
            {
                Go_Next.SetActive(true);
            }
            _pageIndex++;
            // The slots stay hidden during the slide; the UpdateInfo at the end of MoveBg shows
            // only those of the new page.
            for (int i = 0; i < _listAltarGO.Count; i++)
            {
                _listAltarGO[i].gameObject.SetActive(false);
            }  
            StartCoroutine(MoveBg());
        }     
        else
        {
            Go_Next.gameObject.SetActive(false);
        }
    }

    public void OnClickPre()
    {
        if (_pageIndex > 1)
        {
            Go_Next.SetActive(true);

            // Moving from page 2 to page 1 reaches the first page, so Pre is hidden.
            if (_pageIndex == 2)
            {
                Go_Pre.SetActive(false);
            }
            else
            {
                Go_Pre.SetActive(true);
            }
            _pageIndex--;       
            for (int i = 0; i < _listAltarGO.Count; i++)
            {
                _listAltarGO[i].gameObject.SetActive(false);
            }
            StartCoroutine(MoveBg());
        }
        else
        {
            Go_Pre.gameObject.SetActive(false);
        }
    }

    IEnumerator MoveBg()
    {
        yield return new WaitForSeconds(0.1f);
        TweenPosition tp = UITweener.Begin<TweenPosition>(Go_Obj.gameObject, 0.5f);
        tp.from = Go_Obj.gameObject.transform.localPosition;
        // Each page is 911 units wide and page 1 sits at x 0, so page 3 targets x -1822.
        tp.to = new Vector3((-_pageIndex+1) * 911, 0, 0);
        // The tween disables itself when it finishes, so polling it holds back UpdateInfo until
        // the slide ends.
        while (tp.enabled)
        {
            yield return new WaitForSeconds(0.01f);
        }
        UpdateInfo();
    }
    public void OnClickChat()
    {
        // When no chat UI exists, the player gets an in-preparation message instead.
        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.Show(ChattingUI.ShowType.kTopInfo);
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation"));
        }
    }
}
