/*
 * Shows the town battle history panel with three tabs: defence history, attack history and
 * occupied castles. A tab change sends the matching request through TownInfo and switches the
 * draggable camera's bounds and viewport between the history list and the occupation list.
 * UpdateUI rebuilds history slots from TownInfo.TownBattleHistory by destroying and instantiating
 * them. UpdatePredatory fills the occupation list from TownInfo.m_PredatoryOccupation and reuses
 * existing child rows. Show also starts a per-second countdown of the arena season that writes
 * back into the shared arena info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TownBattleDefenceListUI : MonoBehaviour {
    private const int MAXSLOT = 5;
    private const int slotHeight = 220;
    public static TownBattleDefenceListUI Instance;
    public UIDraggableCamera _draggableCamera;
    public UIViewport Viewport;
    public GameObject _listObj;
    public GameObject _listOccupation;
    public Transform RightBottom1;
    public Transform RightBottom2;
    public UISlider _timeSlider;
    public UILabel _label_end;
    public GameObject NewSign_OccupiedCastle;
    /// <summary>
    /// Set by UpdateUI to the full history length, and copied into _curOccupation by
    /// UpdatePredatory.
    /// </summary>
    int _listSize;
    int _curStartSlot;
    public GameObject _slotRes;
    public GameObject Predatory;
    S2C_Town_Battle_History _s2c_history;
    private S2CPredatoryOccupation PredatoryOccupation;

    public UIToggle[] _historyTab;
    public UILabel _staticLabel_EmptyHistory;

    public UILabel _txtInvenMaterial;
    public UILabel _txtHistoryDefense1;
    public UILabel _txtHistoryDefense2;
    public UILabel _txtHistoryAttack1;
    public UILabel _txtHistoryAttack2;

    /// <summary>
    /// Both lists start their first row at this y and step downward: 220 per history slot and 155
    /// per occupation row.
    /// </summary>
    int startY = -290;

    public List<TownBattleDefenceSlotUI> _list =
        new List<TownBattleDefenceSlotUI>();
    /// <summary>
    /// Occupation rows currently in use; UpdateUI deactivates them when the history list is
    /// rebuilt.
    /// </summary>
    List<Transform> m_List = new List<Transform>();

    /// <summary>
    /// HistoryTab values follow the toggle order shifted by one, because kNone takes value 0.
    /// </summary>
    HistoryTab curTable = HistoryTab.kDefence;
    enum HistoryTab {
        kNone,
        kDefence,
        kAttack,
        OccupiedCastle,
    }

    bool _isShowStep = false;




    int _curLastSlot = 5;
    int _curOccupation = 5;

    public GameObject Container;
    public UILabel lblOccupiedceiling;

    void Awake() {
        Instance = this;
    }

    void Start() {
        Localization();
    }

    /// <summary>
    /// Each label is set only when it exists and the localized text is not empty, so a missing key
    /// keeps the label's existing text.
    /// </summary>
    void Localization() {
        string localizedUI = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ReserveMaterial");

        if ( _txtInvenMaterial != null && !string.IsNullOrEmpty(localizedUI) ) {

            _txtInvenMaterial.text = localizedUI;
        }

        localizedUI = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Defence_History");

        if ( _txtHistoryDefense1 != null && _txtHistoryDefense2 != null && !string.IsNullOrEmpty(localizedUI) ) {

            _txtHistoryDefense1.text = localizedUI;
            _txtHistoryDefense2.text = localizedUI;
        }

        localizedUI = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownBattleWinRate");

        if ( _txtHistoryAttack1 != null && _txtHistoryAttack2 != null && !string.IsNullOrEmpty(localizedUI) ) {

            _txtHistoryAttack1.text = localizedUI;
            _txtHistoryAttack2.text = localizedUI;
        }
    }

    void Update() {

    }

    /// <summary>
    /// StartCoroutine needs an active object, hence the hierarchy check; stopping by name first
    /// keeps a single countdown running across repeated Show calls.
    /// </summary>
    public void Show() {
       
            _isShowStep = true;

            gameObject.SetActive(true);

            if (gameObject.activeInHierarchy)
            {
                StopCoroutine("UpdateSeasonEndTime");
                StartCoroutine("UpdateSeasonEndTime");
            }
    }

    /// <summary>
    /// Old history slots are destroyed rather than reused, and the occupation rows are hidden, so
    /// only the history list remains visible.
    /// </summary>
    public void UpdateUI() {

        ConnectUI.Instance.Hide();

        for (int i = 0; i < _list.Count; ++i) {

            Destroy(_list[i].gameObject);
        }
        for (int i = 0; i < m_List.Count; ++i)
        {

            m_List[i].gameObject.SetActive(false);
        }

        _list.Clear();
        _s2c_history = TownInfo.Instance.TownBattleHistory;
        if ( _s2c_history != null ) {

            _curStartSlot = 0;
            _curLastSlot = 0;


            // At most six slots are built: ten history entries give six slots, three entries give
            // three.
            int showSlotCount = 6;

            _listSize = _s2c_history.history_list.Length;

            if ( showSlotCount > _listSize) {
                showSlotCount = _listSize;
            }

            for ( int i = 0; i < showSlotCount; ++i ) {
                GameObject slotObj = NGUITools.AddChild(_listObj, _slotRes);

                TownBattleDefenceSlotUI slot = slotObj.GetComponent<TownBattleDefenceSlotUI>();
                slot.SetSlot(_s2c_history.history_list[i], _s2c_history.is_attack);
                _list.Add(slot);

                ++_curLastSlot;
            }

            for ( int i = 0; i < _list.Count; ++i ) {
                // Slot i goes to y = -290 - 220 * i, so the third slot (i = 2) sits at -730.
                _list[i].transform.localPosition = new Vector3(0, startY + (i * -220), 0);
            }

            // The camera goes back to the same fixed position each time the list is rebuilt.
            _draggableCamera.transform.localPosition = new Vector3(10000, 0, 0); ;

            // The empty message depends on whether the history is the attack or the defence list.
            if ( _s2c_history.history_list.Length == 0 ) {
                _staticLabel_EmptyHistory.gameObject.SetActive(true);

                if ( _s2c_history.is_attack ) {
                    _staticLabel_EmptyHistory.text = InGameMessageTable.GetPropertyFromLanguage("TownBattleEmptyHistory.Attack");
                }
                else {
                    _staticLabel_EmptyHistory.text = InGameMessageTable.GetPropertyFromLanguage("TownBattleEmptyHistory.Defence");
                }
            }
            else {
                _staticLabel_EmptyHistory.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Bubble sort, ascending by time_seconds, done in place: [30, 10, 20] becomes [10, 20, 30].
    /// The returned array is the same object that was passed in.
    /// </summary>
    private static TownPredatoryInfo[] GetSort(TownPredatoryInfo[] array)
    {
        for (int i = 0; i < array.Length - 1; i++)
        {
            for (int j = 0; j < array.Length - 1 - i; j++)
            {
                if (array[j].time_seconds > array[j + 1].time_seconds)
                {
                    TownPredatoryInfo t = array[j];
                    array[j] = array[j + 1];
                    array[j + 1] = t;
                }
            }
        }
        return array;
    }

    private static bool flag = true;
    /// <summary>
    /// Runs only while the occupied castle tab is selected, and stops early when the server sent no
    /// info array.
    /// </summary>
    public void UpdatePredatory()
    {
        if (curTable != HistoryTab.OccupiedCastle)
            return;

        PredatoryOccupation = TownInfo.Instance.m_PredatoryOccupation;

        if (PredatoryOccupation.PredatoryInfos == null)
            return;

        // The return value is ignored; this relies on GetSort reordering the shared array in
        // place.
        GetSort(PredatoryOccupation.PredatoryInfos);


        if (PredatoryOccupation.PredatoryInfos.Length <= 0)
        {
            _staticLabel_EmptyHistory.gameObject.SetActive(true);
            _staticLabel_EmptyHistory.text = InGameMessageTable.GetPropertyFromLanguage("NoOccupationOfCastleRecords");
        }
        else
        {
            _staticLabel_EmptyHistory.gameObject.SetActive(false);
            _staticLabel_EmptyHistory.text = string.Empty;
        }
            _curOccupation = _listSize;
            m_List.Clear();

        Transform trans = null;
        int index = -1;
        #region
        // Existing child rows are reused by index and new rows come from the Predatory prefab only
        // when the children run out.
        for (int i = 0; i < PredatoryOccupation.PredatoryInfos.Length; i++)
        {
            if (_listOccupation.transform.childCount <= i)
            {
                trans = NGUITools.AddChild(_listOccupation, Predatory).transform;
            }
            else 
            {
                trans = _listOccupation.transform.GetChild(i);
                trans.gameObject.SetActive(true);
            }
            m_List.Add(trans);
            index = i;
            PredatoryInfoItem info = trans.GetComponent<PredatoryInfoItem>();

            TownPredatoryInfo showData = PredatoryOccupation.PredatoryInfos.Length > i ? PredatoryOccupation.PredatoryInfos[i] : null;

            info.Show(showData);
        }

        for (int i = 0; i < m_List.Count; ++i)
        {
            m_List[i].localPosition = new Vector3(0, startY + (i * -155), 0);
        }

        _draggableCamera.transform.localPosition = new Vector3(10000, 0, 0);

        // Rows beyond the data are hidden: two infos with four children leave children 2 and 3
        // hidden, and with no infos index stays -1, so every child is hidden.
        for (int i = index + 1; i < _listOccupation.transform.childCount; i++)
        {    
            trans = _listOccupation.transform.GetChild(i);
            trans.gameObject.SetActive(false);
        }
        #endregion
    }

    public void Hide() {

        gameObject.SetActive(false);
    }



    /// <summary>
    /// Before each tab change the occupation container is hidden and the camera is pointed back at
    /// the history list.
    /// </summary>
    public void OnTabChanged() {


        Container.SetActive(false);

        Set_draggableCamera(false);

        for ( int i = 0; i < _historyTab.Length; ++i ) {
            // Only the toggle that fired and is now on is handled, so the toggle being switched
            // off does nothing; toggle index i maps to HistoryTab i + 1.
            if ( _historyTab[i] == UIToggle.current && _historyTab[i].value ) {

                curTable = (HistoryTab)(i + 1);

                switch ( curTable ) {
                    case HistoryTab.kAttack:

                        TownInfo.Instance.Send_C2S_Town_Battle_History(true);
                        break;

                    case HistoryTab.kDefence:

                        TownInfo.Instance.Send_C2S_Town_Battle_History(false);
                        break;

                    case HistoryTab.OccupiedCastle:
                        {
                            Set_draggableCamera();

                            // Unlike the history tabs, this tab sets up its camera bounds and
                            // container before the request goes out.
                            TownInfo.Instance.Send_C2S_Town_PredatoryOccupation();
                        }
                        break;
                }

                break;
            }
        }
    }

    /// <summary>
    /// True shows the occupation container, destroys any history slots and sets camera bounds and
    /// viewport corner for the occupation list; false sets them back to the history list and its
    /// corner.
    /// </summary>
    public void Set_draggableCamera(bool b = true) {
        if (b)
        {
                Container.SetActive(true);
            _curOccupation =0; 

            for (int i = 0; i < _list.Count; ++i)
            {
                Destroy(_list[i].gameObject);
            }

            _list.Clear();
            _draggableCamera.rootForBounds = _listOccupation.transform;
            Viewport.bottomRight = RightBottom2;

        }
        else
        {
            _draggableCamera.rootForBounds = _listObj.transform;
            Viewport.bottomRight = RightBottom1;
        }

    }

    /// <summary>
    /// Asks VipUI to request the VIP activity info.
    /// </summary>
    public void RechargeVip() {
        VipUI.Instance.Send_Activity_Info();
    }

    IEnumerator UpdateSeasonEndTime()
    {
        // The season is the arena's: its clock waits until an arena screen has loaded the arena info.
        while (PvpArenaManager.Instance._pvpArenaInfo == null)
        {
            yield return new WaitForSeconds(1f);
        }
        // Each pass counts down one second on the shared arena info itself, so other readers of
        // _pvpArenaInfo see the decremented values.
        do
        {

            if (PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds > 0)
            {
                // The slider shows the remaining time as a fraction: 302400 seconds left gives
                // 0.5.
                _timeSlider.value = PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds / 604800f;
                _label_end.text = string.Format("{0} {1}",GameUtil.GetTimeString(PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds),
                    InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaEndMsg"));
                PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds--;
                // When the counter reaches zero, fresh arena info is requested and this countdown
                // stops; Show must run again to restart it.
                if (PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds == 0)
                {
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
                    break;
                }
            }

            else if (PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds > 0)
            {
                // Before the next season the scale changes: 3600 seconds left gives 0.5.
                _timeSlider.value = PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds / 7200f;
                _label_end.text = string.Format("{0} {1}", GameUtil.GetTimeString(PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds),
                    InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaStartMsg"));
                PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds--;
                if (PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds == 0)
                {
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
                    break;
                }
            }
            yield return new WaitForSeconds(1f);
        }
        while (PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds > 0 || PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds > 0);
        yield break;
    }
}
