/*
 * Runs the single activity panel: it builds one page and one tab per activity type from the
 * current activity list, switches which page is visible, and keeps the new-reward badges on tabs
 * and on the town lobby up to date. InitWindows passes each entry to AddActivityWindows. The first
 * entry of a type registers that type's page and tab, and later entries add reward rows to that
 * page. SwitchState tracks the open page in m_CurActiveUI and m_CurActivityType, which Hide
 * resets. Server-sent pages are filled when an Activity_Info_Slot reply arrives, then opened
 * through Show(type).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
///  ui 的显示里表，、
///  外部调用 的控制。
///  显示内容 的设置
/// </summary>
public class ActivityUIManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by the integer value of ActivityType, so the array order must follow the enum. Each
    /// page object must carry a component whose type name is ActivityUI followed by the enum name,
    /// because AddActivityWindows fetches it by that string.
    /// </summary>
    public GameObject[] UIGameObjects; // 所有活动页面
    /// <summary>
    /// Cloned under TabsParent once for each activity type that gets a page; the clone must carry
    /// an ActivityUITab component.
    /// </summary>
    public GameObject TabPrefab;  // tab页面
    public UITable TabsParent;
    public UIButton BackBtn;

    public bool isShowFirstPay = false;

    // 唯一实例
    private static ActivityUIManager m_Instance;

    /// <summary>
    /// Holds one page per activity type. Entries are only added, by AddActivityWindows after a
    /// ContainsKey check, so a type never appears twice.
    /// </summary>
    private Dictionary<ActivityUIConst.ActivityType, ActivityUIBase> m_ActivityDic 
        = new Dictionary<ActivityUIConst.ActivityType, ActivityUIBase>();

    /// <summary>
    /// The first type that received a tab, which InitWindows opens. If no type was accepted it
    /// stays None, and SwitchState then only logs and returns.
    /// </summary>
    private ActivityUIConst.ActivityType m_DefaultType = ActivityUIConst.ActivityType.None;

    private ActivityUIConst.ActivityType m_CurActivityType;

    private ActivityUIBase m_CurActiveUI;

    /// <summary>
    /// Keyed by each tab's TabType, which SetTabInfo sets to the same type used as the page key, so
    /// both dictionaries share keys for accepted types.
    /// </summary>
    private Dictionary<ActivityUIConst.ActivityType, ActivityUITab> m_TabDic 
        = new Dictionary<ActivityUIConst.ActivityType, ActivityUITab>();

    public  Dictionary<ActivityUIConst.ActivityType, ActivityUITab> TabDic
    {
        get
        {
            return m_TabDic;
        }
    }

    public static ActivityUIManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public ActivityUIConst.ActivityType CurActivityType
    {
        get
        {
            return m_CurActivityType;
        }
        set
        {
            m_CurActivityType = value;
        }
    }

    public ActivityUIBase CurActivityUIWindows
    {
        get
        {
            return m_CurActiveUI;
        }
    }

    public UILabel lbl_getKey;

    private void Awake()
    {
        // The first instance becomes the shared one; any later copy destroys its own GameObject.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }    
    }

    bool b_IsAppStore;
    private void Start()
    {
        Hide();

        // Exact, case-sensitive match on the table's note text; any other value, including "true",
        // leaves the flag false.
        b_IsAppStore = Table<GlobalTableData>.GetProperty("IsAppStore").StringNote.Equals("True");

        PacketManager.Instance.AddPacket(PacketType.Activity_Info_Slot, Recv_S2C_Activity_Info_Slot);

        lbl_getKey.text = InGameMessageTable.GetPropertyFromLanguage("ReceiveKey");
    }

    void Update()
    {
        // Update only runs while the panel is active, so Escape acts as the back button only when
        // the panel is open and no tutorial is showing.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(TutorialUI.Instance == null || !TutorialUI.Instance.gameObject.activeSelf)
            {
                BackButtonClick();
            }
        }
    }



    //显示
    public void Show()
    {
        BackBtn.gameObject.SetActive(true);

        gameObject.SetActive(true);
        TownLobbyUI.Instance.SetEffectsState(false);
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kActivityUI);
    }

    public void HideAllActivity()
    {
        foreach (ActivityUIBase item in m_ActivityDic.Values)
        {
            item.Hide();
        }
    }

    //关闭
    public void Hide()
    {
        if (m_CurActiveUI != null)
        {
            // Clearing the reference stops a later SwitchState from hiding a page that is already
            // closed.
            m_CurActiveUI.Hide();
            m_CurActiveUI = null;
        }

        //Get key UI
        ActivityUIGetKey.Instance.Hide();

        // With the type reset to None, a tab click for any type counts as a change in
        // ActivityUITab.TabClick.
        m_CurActivityType = ActivityUIConst.ActivityType.None;
        BackBtn.gameObject.SetActive(false);
        gameObject.SetActive(false);
        TownLobbyUI.Instance.SetEffectsState(true);
    }

    IEnumerator SortUI()
    {
        // Waiting for the end of the frame lets tabs created in this frame exist before the table
        // lays them out.
        yield return new WaitForEndOfFrame();

        TabsParent.Reposition();
    }


    /// <summary>
    /// 切换 页面
    /// </summary>
    /// <param name="activityType">ui的类型</param>
    public void SwitchState( ActivityUIConst.ActivityType activityType)
    {
        //如果 无任务活动
        if (activityType == ActivityUIConst.ActivityType.None)
        {
            NativeDebug.LogError("No Activity");
            return;
        }

        //如果无该类型的活动 retrun
        if (!m_ActivityDic.ContainsKey(activityType))
        {
            // Types that were filtered out or never listed have no page, so the request is ignored
            // and the current page stays open.
            return;
        }


        //切换相应的ui
        if (m_CurActiveUI != null && (m_CurActiveUI != m_ActivityDic[activityType]))
        {
            //关闭 原页面
            m_CurActiveUI.Hide();
        }
        
        // The old page is hidden above only when it differs. Choosing the open type again keeps
        // that page and calls Show on it once more.
        m_CurActiveUI = m_ActivityDic[activityType];

        // 更新现在类型
        m_CurActivityType = activityType;

        //显示 ui
        if (m_CurActiveUI != null)
        {
            m_CurActiveUI.Show();
        }

        
    }


    public void Show(ActivityUIConst.ActivityType activityType)
    {
        // Activating only when inactive keeps repeated calls from re-running the lobby and
        // TopInfoUI state changes.
        if(!gameObject.activeInHierarchy)
        {
            Show();
        }
        SwitchState(activityType);
    }

    /// <summary>
    /// 初始化窗口
    /// </summary>
    public void InitWindows()
    {
        Show();
        Activityinfo[] m_TempActiveInfo = new Activityinfo[ActivityInfo.Instance.CurActivityInfo.info.Length];
        for (int i = 0; i < ActivityInfo.Instance.CurActivityInfo.info.Length; i++)
        {
            m_TempActiveInfo[i] = ActivityInfo.Instance.CurActivityInfo.info[i];
        }
        // Entries are processed in server order, so the first accepted entry decides the type
        // opened below.
        for (int i = 0; i < ActivityInfo.Instance.CurActivityInfo.info.Length; i++)
        {
            AddActivityWindows(ActivityInfo.Instance.CurActivityInfo.info[i]);
        }
        if (isShowFirstPay)
        {
            Show(m_DefaultType);
        }
        else
        {
            Show(m_DefaultType);
        }
    }

    /// <summary>
    /// 添 加窗口
    /// 添加活动标签。 设置按钮器
    /// </summary>
    public void AddActivityWindows(Activityinfo activity)
    {
        //添加对应的 活动页面
        if (TabsParent == null)
        {
            return;
        }

        ActivityRewardTableData NewActivityTemp = Table<ActivityRewardTableData>.GetProperty(activity.activity_id);
        
        if(NewActivityTemp == null)
        {
            return;
        }
        // When the IsAppStore flag is set, WeeklyCard, YearlyCard, VipReward and VipSignReward
        // entries get no page.
        if(b_IsAppStore && IsAppStoreHideVip(NewActivityTemp.ActivityType))
        {
            return;
        }

        // VipBag and VipSignReward entries are skipped in every build, so this method never
        // creates pages or tabs for them.
        if(IsVipActivity(NewActivityTemp.ActivityType))
        {
            return;
        }

        //首先获取活动的类型
        if (!m_ActivityDic.ContainsKey(NewActivityTemp.ActivityType))
        {
            Debug.Log(NewActivityTemp.ActivityType);
            //创建一个
            if (UIGameObjects[(int)NewActivityTemp.ActivityType] != null)
            {
                // The component is found by name: type WeeklyCard looks up "ActivityUIWeeklyCard"
                // on the object at that type's index.
                ActivityUIBase newActivity =
                    (ActivityUIBase)UIGameObjects[(int)NewActivityTemp.ActivityType].GetComponent(
                    "ActivityUI" + NewActivityTemp.ActivityType);
                

                // Registered before it is configured, so later entries of the same type go to the
                // else branch and only add reward rows.
                m_ActivityDic.Add(NewActivityTemp.ActivityType, newActivity);

                // 设置活动的信息
                newActivity.SetActivityInfo(
                    NewActivityTemp.Name,
                    NewActivityTemp.ActivityDescription,
                    NewActivityTemp.ActivityNotice,
                    activity.activity_id,activity.state,
                    NewActivityTemp.ServeSend
                    );

                //创建页面
                ActivityUITab tempTab = NGUITools.AddChild(TabsParent.gameObject, TabPrefab).GetComponent<ActivityUITab>();

                // 设置类型
                tempTab.SetTabInfo(NewActivityTemp.ActivityType, NewActivityTemp.Name, NewActivityTemp.ServeSend);
                tempTab.Cornerinfo(activity.activity_id);

                // 添加
                m_TabDic.Add(tempTab.TabType, tempTab);

                tempTab.name = NewActivityTemp.ID.ToString();

                //设置默认
                if (m_DefaultType == ActivityUIConst.ActivityType.None)
                {
                    m_DefaultType = NewActivityTemp.ActivityType;
                }

            }
        }
        else
        {
            ActivityUIBase curActiveType;
            if (m_ActivityDic.TryGetValue(NewActivityTemp.ActivityType, out curActiveType))
            {
                // A reward row is added once per activity id, so a repeated id in the list does
                // not duplicate it.
                if (!curActiveType.IsExistActivity(activity.activity_id))
                {
                    curActiveType.AddRewardSlot(NewActivityTemp.ActivityDescription,
                        activity.activity_id,
                        activity.state);
                }
            }
        }

       
        // Stopping by name before restarting means several additions in one frame lead to a single
        // reposition at the end of that frame.
        StopCoroutine("SortUI");
        StartCoroutine("SortUI");
    }

    bool IsAppStoreHideVip(ActivityUIConst.ActivityType activitytype)
    {
        switch(activitytype)
        {
            case ActivityUIConst.ActivityType.WeeklyCard:
                return true;
            case ActivityUIConst.ActivityType.YearlyCard:
                    return true;
            case ActivityUIConst.ActivityType.VipReward:
                    return true;
            case ActivityUIConst.ActivityType.VipSignReward:
                return true;
            default : return false;
        }
    }

    bool IsVipActivity( ActivityUIConst.ActivityType activitytype)
    {
        // Returns true only for VipBag and VipSignReward, which AddActivityWindows never turns
        // into pages.
        switch(activitytype)
        {
            case ActivityUIConst.ActivityType.VipBag:
                return true;
            case ActivityUIConst.ActivityType.VipSignReward:
                return true;
            default : return false;
        }
        
    }

    public void BackButtonClick()
    {
        TopInfoUI.Instance.OnBackButtonClick();
    }

    public void RefreshCurWindows()
    {
        if (m_CurActiveUI != null)
        {
            m_CurActiveUI.RefreshReward();
        }
    }

    public void InitNewSign(S2C_Activity_Info activityInfo)
    {
        // Sets the lobby badge and the tab markers from the initial list. An entry counts when its
        // state is 1 and its type is not FirstAward, LongCumulativeRecharge, CumulativeOnline,
        // VipBag or VipSignReward.
        ActivityRewardTableData curActive = null;
        bool IsGrayNewSign = false;
        for (int i = 0; i < activityInfo.info.Length; i++ )
        {
            curActive = Table<ActivityRewardTableData>.GetProperty(activityInfo.info[i].activity_id);
            if(activityInfo.info[i].state == 1)
            {
                if(    curActive.ActivityType != ActivityUIConst.ActivityType.FirstAward
                    && curActive.ActivityType != ActivityUIConst.ActivityType.LongCumulativeRecharge
                    && curActive.ActivityType != ActivityUIConst.ActivityType.CumulativeOnline 
                    && curActive.ActivityType != ActivityUIConst.ActivityType.VipBag
                    && curActive.ActivityType != ActivityUIConst.ActivityType.VipSignReward)
                {
                    IsGrayNewSign = true;
                }
                    // A type that has no tab is skipped; tabs are only created for types
                    // passing AddActivityWindows.
                    if (m_TabDic.Count!=0
                    && curActive.ActivityType != ActivityUIConst.ActivityType.FirstAward
                    && curActive.ActivityType != ActivityUIConst.ActivityType.LongCumulativeRecharge
                    && curActive.ActivityType != ActivityUIConst.ActivityType.CumulativeOnline
                    && curActive.ActivityType != ActivityUIConst.ActivityType.VipBag
                    && curActive.ActivityType != ActivityUIConst.ActivityType.VipSignReward)
                    {
                        if (m_TabDic.ContainsKey(curActive.ActivityType))
                            m_TabDic[curActive.ActivityType].SetNewIcon(true);
                    }
                    else if(IsGrayNewSign)
                    {
                        // Stops once the badge is set and the current entry marks no tab. With no
                        // tabs at all, the first counting entry ends the loop.
                        break;
                    }
                
            }
        }
        TownLobbyUI.Instance.ShowActivityNewSign(IsGrayNewSign);
    }

    public void RefreshNewSign(S2C_Activity_Info newInfo)
    {
        ActivityRewardTableData curActive = null;
        bool IsGrayNewSign = false;
        // Entries are paired by index with the stored list, so a list of a different length is
        // ignored and no badge changes.
        if (newInfo.info.Length != ActivityInfo.Instance.CurActivityInfo.info.Length)
            return;
        for (int i = 0; i < ActivityInfo.Instance.CurActivityInfo.info.Length; i++)
        {            
            // The table row comes from the new entry, while the state checked next comes from the
            // stored entry at the same index, so both lists must keep the same order.
            curActive = Table<ActivityRewardTableData>.GetProperty(newInfo.info[i].activity_id);
            if (ActivityInfo.Instance.CurActivityInfo.info[i].state == 0 || ActivityInfo.Instance.CurActivityInfo.info[i].state == 1)
            {
                if (curActive == null)
                {
                    NativeDebug.LogError("activity id is error");
                    continue;
                }
                if (!m_TabDic.ContainsKey(curActive.ActivityType))
                    continue;
                // Markers are only turned on here; a tab that is already marked keeps its marker.
                if (newInfo.info[i].state == 1 && curActive != null)
                {
                    m_TabDic[curActive.ActivityType].SetNewIcon(true);
                    IsGrayNewSign = true;
                }
            }
            else if (ActivityInfo.Instance.CurActivityInfo.info[i].state == 1)
            {
                IsGrayNewSign = true;
            }
        }
        ActivityUIGetKey.Instance.RefreshKey();
        if (ActivityUIGetKey.Instance != null)
        {
            if (ActivityUIGetKey.Instance.IsNewSign())
                IsGrayNewSign = true;
        }
        TownLobbyUI.Instance.ShowActivityNewSign(IsGrayNewSign);
    }


    public void Recv_S2C_Activity_Info_Slot(CPacket packet)
    {
        // While the first-recharge screen is flagged, the slot reply belongs to that screen and
        // this panel does not change.
        if (FirstRechargeUI.Instance.isClickFirstRecharge)
        {
            FirstRechargeUI.Instance.Recv_S2C_Activity_Info_Slot(packet);
            return;
        }

        S2C_Activity_Info_Slot TempBson = packet.GetBsonPacket<S2C_Activity_Info_Slot>();
        if (TempBson.result == 0)
        {
            ActivityUIConst.ActivityType CurActive =
                Table<ActivityRewardTableData>.GetProperty(TempBson.Slots[0].ID).ActivityType;
            m_ActivityDic[CurActive].m_InfoSlots = TempBson.Slots;
            m_ActivityDic[CurActive].InitSenderActivity();
            
            System.DateTime beginTime = GameUtil.IntToDateTime(TempBson.Slots[0].BeginTime);
            System.DateTime endTime = GameUtil.IntToDateTime(TempBson.Slots[0].EndTime);
            // The page's notice label text serves as the format: {0} and {1} take the begin month
            // and day, {2} and {3} the end month and day.
            m_ActivityDic[CurActive].ShowNotice(string.Format(m_ActivityDic[CurActive].NoticeLabel.text, beginTime.Month, beginTime.Day, endTime.Month, endTime.Day));

            Instance.Show(CurActive);

        }
        else
        {
            NativeDebug.LogError(" activity info slot error code :" + TempBson.result);
        }
    }
}
