/*
 * Drives the hero duel mode: the ready, reward list, battle and result UIs, and three
 * request/reply pairs with the server. Show sends heroduel_info. Its reply stores the division and
 * ranking list, hides the PvP mode window, switches the top bar and opens the ready screen. The
 * heroduel_start reply either hands the enemy info to the battle UI and loads the "Pvp_001" scene,
 * or shows an open-hours or insufficiency message. Send_HeroDuelEnd reports kill and death counts,
 * and its reply stops the battle UI and shows the result with the score. Reply handlers are
 * registered in Start, so replies reach this object only after Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class HeroDuelUIManager : MonoBehaviour
{
    public const int PlayerUid = 0;
    public const int EnemyUid = 1;

    public const string PvpTeamStartPosName = "PvpTeamStartPos";
    public const string PvpTeamStartPosEnemmyName = "PvpTeamStartPosEnemmy";


    public static HeroDuelUIManager Instance;

    public HeroDuelReadyUI heroDuelReady;
    public HeroDuelRewardList heroDuelRewardList;
    public HeroDuelBattleUI heroDuelBattle;
    public HeroDuelResultUI heroDuelResult;

    // 서버에서 전송해주는 랭킹 리스트
    private heroDuelInfo[] _rankList = new heroDuelInfo[10] {
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo(),
      new heroDuelInfo()
  };

    /// <summary>
    /// Six entries, exposed read-only through DivisionUnlockLevels. This class itself does not read
    /// them.
    /// </summary>
    private string[] _DivisionUnlockLevels = new string[] {
      "HeroDuelOpenLevel",
      "HeroDuelOpenLevel_5V5",
      "HeroDuelOpenLevel_7V7",
      "HeroDuelOpenLevel_9V9",
      "HeroDuelOpenLevel_11V11",
      "HeroDuelOpenLevel_13V13"
  };

    // 각 부대에 적용되는 보상 테이블 id
    private int[] _rewardBattleTypes = new int[]{
    11,
    12,
    13,
    14,
    15,
    16
  };

    public heroDuelInfo[] rankList { get { return _rankList; } set { _rankList = value; } }
    public string[] DivisionUnlockLevels { get { return _DivisionUnlockLevels; } }
    public int[] rewardBattleTypes { get { return _rewardBattleTypes; } }

    /// <summary>
    /// Stays kNone until a successful info reply arrives. While it is kNone, GetRewardData returns
    /// null.
    /// </summary>
    public DivisionType cur_Division = DivisionType.kNone;

    // Use this for initialization
    void Awake()
    {
        // Only the first instance is stored. A later one keeps running without replacing it.
        if (Instance == null)
        {
            Instance = this;
        }

        // The ready and reward list screens take this object's UIStretch camera, so they stretch
        // against the same camera.
        heroDuelReady.GetComponent<UIStretch>().uiCamera = GetComponent<UIStretch>().uiCamera;
        heroDuelRewardList.GetComponent<UIStretch>().uiCamera = GetComponent<UIStretch>().uiCamera;
    }

    public void Show()
    {
        ShowReadyUI();
    }

    public void Hide()
    {
        HideReadyUI();
    }

    // Duel Ready로 이동하기
    private void ShowReadyUI()
    {
        // Only the request is sent here. The ready window opens in Recv_HeroDuelInfo on a result
        // of 0.
        Send_HeroDuelInfo();
    }

    /// <summary>
    /// 히로듀에 준비창 숨김
    /// </summary>
    public void HideReadyUI()
    {
        heroDuelReady.Hide();
    }

    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.heroduel_info, Recv_HeroDuelInfo);
        PacketManager.Instance.AddPacket(PacketType.heroduel_start, Recv_HeroDuelStart);
        PacketManager.Instance.AddPacket(PacketType.heroduel_end, Recv_HeroDuelEnd);
    }

    // Update is called once per frame
    void Update()
    {

    }

    // 보상 리스트를 받아오기
    public List<PvPRankRewardTableData> GetRewardData()
    {
        if (cur_Division != DivisionType.kNone)
        {
            // The division's integer value indexes the six-entry array. A value of 2 selects
            // battle type 13.
            return PvPRankRewardTable.GetRankRewardListForBattle(_rewardBattleTypes[(int)cur_Division]);
        }
        else return null;    
    }

    public void StartBattle()
    {
        heroDuelBattle.Show();
    }

    #region heroduel_info
    public void Send_HeroDuelInfo()
    {
        CPacket send_packet = new CPacket();

        C2S_HeroDuelInfo c2s_packet = new C2S_HeroDuelInfo();

        send_packet.AddBsonPacket(c2s_packet, PacketType.heroduel_info);

        ClientSocket.Instance.SendPacketWaitRequest(send_packet);
    }

    public void Recv_HeroDuelInfo(CPacket packet)
    {
        if (packet != null)
        {
            S2C_HeroDuelInfo s2c_Packet = packet.GetBsonPacket<S2C_HeroDuelInfo>();
            // Only result 0 changes state. Other results leave the division and ranking untouched
            // and show nothing.
            if (s2c_Packet.result == 0)
            {
                cur_Division = (DivisionType)s2c_Packet.divisionType;
                // The server's array replaces the ten default entries as a whole.
                rankList = s2c_Packet.rankList;

                PvpModeUI.Instance.Hide(); // 진입시 pvp모드 창을 감춤
                TopInfoUI.Instance.Show(); // 탑 버튼 보여주기
                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroDuel);
                heroDuelReady.Show();
            }
        }
    }
    #endregion

    #region heroduel_start
    public void Send_HeroDuelStart()
    {
        CPacket send_packet = new CPacket();

        C2S_HeroDuelStart c2s_packet = new C2S_HeroDuelStart();

        send_packet.AddBsonPacket(c2s_packet, PacketType.heroduel_start);

        ClientSocket.Instance.SendPacketWaitRequest(send_packet);
    }

    public void Recv_HeroDuelStart(CPacket packet)
    {
        if (packet != null)
        {
            S2C_HeroDuelStart s2c_Packet = packet.GetBsonPacket<S2C_HeroDuelStart>();
            if (s2c_Packet.result == 0)
            {
                heroDuelReady.Hide();
              
                // The enemy info is stored on the battle UI before the scene loads, so it is in
                // place when the duel scene starts.
                heroDuelBattle.enemy_UserInfo = s2c_Packet.userInfo;
                
                LoadingUI.Instance.LoadSecene("Pvp_001", LoadingUI.LoadingUIState.kHeroDuel, string.Empty);
            }
            else if(s2c_Packet.result == 1)
            {
                // OpenTimeList is filled once and then reused. Each openTimes key's StringNote is
                // split on '|', and its first two pieces are added. The message reads six entries,
                // so at least three keys must be present.
                if (heroDuelReady.OpenTimeList.Count <= 0)
                {
                    for (int i = 0; i < heroDuelReady.openTimes.Length; i++)
                    {
                        string[] splitStr = null;
                        splitStr = Table<GlobalTableData>.GetProperty(heroDuelReady.openTimes[i]).StringNote.Split('|');
                        heroDuelReady.OpenTimeList.Add(splitStr[0]);
                        heroDuelReady.OpenTimeList.Add(splitStr[1]);
                    }
                }
				MessageBoxUI.Instance.PushMessageBox
					(
					string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_TimeOut")
					, heroDuelReady.OpenTimeList[0]
					, heroDuelReady.OpenTimeList[1]
					, heroDuelReady.OpenTimeList[2]
					, heroDuelReady.OpenTimeList[3]
					, heroDuelReady.OpenTimeList[4]
					, heroDuelReady.OpenTimeList[5]
					)
				);
            }
            else if (s2c_Packet.result == 2)
            {
                // Result 2 shows the insufficiency message. Any other non-zero result is ignored.
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Insufficiency"));
            }
        }
    } 
    #endregion

    #region heroduel_end
    public void Send_HeroDuelEnd(bool isAdvQuit = false)
    {
        CPacket send_packet = new CPacket();

        C2S_HeroDuelEnd c2s_packet = new C2S_HeroDuelEnd();

        c2s_packet.isAdvQuit = isAdvQuit;
        // Both counts are read from the battle UI's player info at the moment of sending.
        c2s_packet.kill_count = heroDuelBattle.player_UserInfo.killCount;
        c2s_packet.death_count = heroDuelBattle.player_UserInfo.deadCount;

        send_packet.AddBsonPacket(c2s_packet, PacketType.heroduel_end);

        ClientSocket.Instance.SendPacketWaitRequest(send_packet);
    }

    public void Recv_HeroDuelEnd(CPacket packet)
    {
        if (packet != null)
        {
            S2C_HeroDuelEnd s2c_Packet = packet.GetBsonPacket<S2C_HeroDuelEnd>();
            if (s2c_Packet.result == 0)
            {
                // Coroutines are stopped and isEnd is set before the result appears, so the battle
                // stops advancing behind the result window.
                heroDuelBattle.StopAllCoroutines();
                heroDuelBattle.isEnd = true;

                // The speed-up button is switched to its "off" animation and its effect is hidden.
                heroDuelBattle._speedUpButtonAnimation.Play("off");
                heroDuelBattle._speedUpButtonEffect.SetActive(false);

                heroDuelResult.SetData(
                    heroDuelBattle.player_UserInfo.killCount,
                    heroDuelBattle.player_UserInfo.deadCount,
                    s2c_Packet.get_score);
                heroDuelResult.Show();
            }
        }
    }
#endregion
}
