/*
 * A single icon shows play-time progress toward the cumulative-online rewards. Start requests
 * activity info. Recv_Activity_Info keeps the cumulative-online entries, sets visibility from the
 * player's level and the first four states, and starts PlayTimeCountDown from the fourth entry's
 * param. The coroutine counts up each second to that entry's ConditionValue1, then swaps the time
 * label for Info. Recv_S2C_Activity_Info_Slot passes info slots to activityUICumOnline so they can
 * be paired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CumOnlineUi_Icon : MonoBehaviour
{
    public static CumOnlineUi_Icon Instance;
    public UILabel Lab_Time;
    public UILabel Info;

    public bool isClickCumOnlineIcon = false;
    int CurIndex = 0;

    public ActivityCumulativeOnlineui activityUICumOnline;
    public List<Activityinfo> _CumOnline_Info = new List<Activityinfo>();

    public Activityinfo CumOnlineInfo;

    private int index;

    public int time;

    private S2C_Activity_Info temp;

    // Use this for initialization
    void Start()
    {
        isClickCumOnlineIcon = true;

        ActivityInfo.Instance.Send_Activity_Info(true);

        Info.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");

        Info.gameObject.SetActive(false);
    }

    public void UpdataTime(int seconds)
    {
        Lab_Time.text = GameUtil.GetTimeString(seconds);
    }

    void Awake()
    {
        // A second instance destroys its own object, and the first remains Instance.
        if (Instance)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        Instance = this;
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void Recv_S2C_Activity_Info_Slot(CPacket packet)
    {
        S2C_Activity_Info_Slot msg = packet.GetBsonPacket<S2C_Activity_Info_Slot>();

        // Result 0 is success; Slots needs at least one element because its first entry is read.
        if (msg.result == 0)
        {

            ActivityUIConst.ActivityType curtype = Table<ActivityRewardTableData>.GetProperty(msg.Slots[0].ID).ActivityType;
            // Assigned before InitSenderActivity, which pairs these slots with the reward slots by
            // index.
            activityUICumOnline.m_InfoSlots = msg.Slots;
            activityUICumOnline.InitSenderActivity();

            System.DateTime datebegin = GameUtil.IntToDateTime(msg.Slots[0].BeginTime);
            System.DateTime dateEnd = GameUtil.IntToDateTime(msg.Slots[0].EndTime);
        }
        else
        {
            NativeDebug.LogError(" activity info slot error code :" + msg.result);
        }
    }

    public void Send_Activity_Info()
    {
        C2S_Activity_Info msg = new C2S_Activity_Info();
        CPacket packet = new CPacket();

        packet.AddBsonPacket(msg, PacketType.Activity_Info);

        ClientSocket.Instance.SendPacketWaitRequest(packet);

    }

    public void Recv_Activity_Info(CPacket packet)
    {
        temp = packet.GetBsonPacket<S2C_Activity_Info>();
        index = 0;

        _CumOnline_Info.Clear();

        // The code below reads entries 0 to 3, so at least four cumulative-online entries are
        // needed.
        for (int i = 0; i < temp.info.Length;i++ )
        {
            if (Table<ActivityRewardTableData>.GetProperty(temp.info[i].activity_id).ActivityType == ActivityUIConst.ActivityType.CumulativeOnline)
            {
                _CumOnline_Info.Add(temp.info[i]);
                index++;
            }
        }

        // Below the minimum level the icon hides. At or above it, the icon shows only if none of
        // the four entries has state 2; otherwise its visibility stays unchanged.
        if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("OnlineRewardMinLv").Note)
        {
            if (_CumOnline_Info[0].state != 2 && _CumOnline_Info[1].state != 2 && _CumOnline_Info[2].state != 2 && _CumOnline_Info[3].state != 2)
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        time = _CumOnline_Info[3].param;

        int CurtServerTime = (int)GameUtil.GetServerTimeToSeconds();
        int canTime = time;
        if (gameObject.activeInHierarchy)
        {
            // Stopping by name first keeps only one count running when info arrives again.
            this.StopCoroutine("PlayTimeCountDown");
            this.StartCoroutine("PlayTimeCountDown", canTime);
        }

        // Once all four rewards have state 2, the icon hides.
        if (_CumOnline_Info[0].state == 2 && _CumOnline_Info[1].state == 2 && _CumOnline_Info[2].state == 2 && _CumOnline_Info[3].state == 2)
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator PlayTimeCountDown(int canTime)
    {
        time = canTime;
        UpdataTime(time);

        // Example: starting at 3590 with ConditionValue1 3600, the label reaches 3600 after ten
        // seconds and the loop breaks.
        while (time <= Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1)
        {
            time = time + 1;
            yield return new WaitForSeconds(1);
            UpdataTime(time);
            if (time >= Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1)
            {
                break;
            }
            
        }

        // A start already past the threshold skips the loop and swaps the labels at once.
        if (time >= Table<ActivityRewardTableData>.GetProperty(_CumOnline_Info[3].activity_id).ConditionValue1)
        {
            Lab_Time.gameObject.SetActive(false);
            Info.gameObject.SetActive(true);
        }

    }
}
