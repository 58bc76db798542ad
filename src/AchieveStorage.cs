/*
 * Keeps the player's achievement list in a singleton, syncs it with the server and caches it in
 * PlayerPrefs between sessions. Each list request carries the last server update time.
 * Execute_Achieve_List handles the reply: it either replaces the list (SetList) or merges changes
 * into it (UpdateList), gets table rows for new ids from the local AchievementTable or from a
 * second server request, then saves through SaveData and refreshes the achievement UI picked by
 * _updateType. Failures in loading, saving or merging take one reset path: the update time is
 * zeroed and _isResetStorageData is set and mirrored to PlayerPrefs, so the next request starts
 * from time zero and its reply rebuilds the list. Reward claims, per-tab "new" badges and a
 * chained countdown for limited-time missions share the same list and keys. The keys are scoped to
 * the logged-in user only after SetUserAchieve runs, so it belongs before LoadData and SaveData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class AchieveStorage : MonoBehaviour
{
  /// <summary>
  /// The reason a list request was sent. Execute_Achieve_List branches on it to choose between
  /// rebuild, merge and save, and to pick which UI to refresh. kUnknown is the value before any
  /// request.
  /// </summary>
  public enum UpdateType
  {
    kUnknown = 0,
    kBegin,
    kNewSign,
    kButton,
    kReward,
  }

  /// <summary>
  /// PlayerPrefs key suffixes for the per-tab "last seen" times. LoadNewSignUpdateTime and
  /// SetUpdateTimeNewSign prefix them with the user id themselves, unlike the instance keys further
  /// down, which SetUserAchieve prefixes.
  /// </summary>
  const string KEY_DAILY = "_AchieveTabDailyUpdateTime";
  const string KEY_WEEK = "_AchieveTabWeekUpdateTime";
  const string KEY_CONTINUE = "_AchieveTabContinueUpdateTime";
  const string KEY_EVENT = "_AchieveTabEventUpdateTime";
  const string KEY_ACHIEVEMENT = "_AchieveTabAchievementUpdateTime";

  /// <summary>
  /// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
  /// </summary>
  public static AchieveStorage Instance;

  /// <summary>
  /// Set by Send_C2S_Achieve_List and read when the reply arrives, by Execute_Achieve_List and
  /// Execute_Achieve_List_Extend.
  /// </summary>
  public UpdateType _updateType = UpdateType.kUnknown;

  /// <summary>
  /// Snapshot of the list in stored-slot order: entry i matches PlayerPrefs key KEY_ID + i.
  /// SaveData refreshes it after writing. SaveData(AchieveInfo), UpdateList and
  /// Recv_S2C_Achieve_List look up slot indexes in it.
  /// </summary>
  AchieveInfo[] _infoDatas = null;
  /// <summary>
  /// Ids whose table rows are still needed. UpdateList fills it with unknown ids; SetList and
  /// UpdateList clear it first, and UpdateListData clears it after applying rows.
  /// </summary>
  List<int> _reqTableDataList = new List<int>();
  List<AchievementTableData> _extendDataList = null;
  /// <summary>
  /// Server update time of the held list, sent as update_time in each list request; zero marks the
  /// list as needing a full rebuild.
  /// </summary>
  long _updateTime = 0L;
  /// <summary>
  /// Last-seen server seconds per tab: 0 daily, 1 weekly, 2 continue, 3 shared by the three event
  /// types, 4 achievement.
  /// </summary>
  long[] _newSignUpdateTimes = new long[5];
  /// <summary>
  /// Working list of achievements that are shown and claimed. SetList replaces it, UpdateList
  /// merges into it and RemoveExpireList trims it.
  /// </summary>
  List<AchieveInfo> _infoList = null;
  public List<AchieveInfo> InfoList
  {
    get { return _infoList; }
  }

  /// <summary>
  /// Gates the limited-time mission refresh at the end of Recv_S2C_Achieve_List;
  /// Recv_S2C_Achieve_Reward sets it to true after refreshing that UI.
  /// </summary>
  public bool BisSendLimt = false;

  /// <summary>
  /// When true, each list reply with infos also goes through the button branch of
  /// Execute_Achieve_List, whatever _updateType is.
  /// </summary>
  public bool isTown;

  /// <summary>
  /// ToArray returns a new array on each call, so callers cannot change the pending id list through
  /// it.
  /// </summary>
  public int[] RequestTableDatas
  {
    get
    {
      return _reqTableDataList.ToArray();
    }
  }

  public long UpdateTime
  {
    get { return _updateTime; }
    // Negative values are clamped: -5 is stored as 0, which the rest of the class treats as the
    // reset state.
    set
    {
      if (value < 0)
      {
        _updateTime = 0L;
      }
      else
      {
        _updateTime = value;
      }
    }
  }

  /// <summary>
  /// Set once LoadData or SetList has produced a list; nothing in this class clears it.
  /// </summary>
  bool _isLoaded = false;
  public bool IsLoaded
  {
    get { return _isLoaded; }
  }

  bool _isUpdate = false;
  public bool IsUpdate
  {
    get { return _isUpdate; }
  }

  /// <summary>
  /// PlayerPrefs keys, each with the login user id prepended by SetUserAchieve. A slot key is
  /// KEY_ID followed by the slot index and holds "id,count,reward,update_time", with reward written
  /// as 0 or 1.
  /// </summary>
  string KEY_ID = "_AchieveID_";
  string KEY_NUM = "_AchieveNum";
  string KEY_UPTIME = "_AchieveUpdateTime";
  string KEY_COMPLETE = "_AchieveComplete";
  string KEY_EXTDATA = "_AchieveExtendData";
  string KEY_RSTDATA = "_AchieveResetData";
  string KEY_STARTTIME = "_StartTime";
  string KEY_LIMITID = "_LimitId";

  /// <summary>
  /// The latest list reply, kept after handling so its infos can be matched against the stored
  /// slots.
  /// </summary>
  public S2C_Achieve_List _prAchieveList = null;

  S2C_Achieve_Reward _prAchieveReward = null;
  /// <summary>
  /// Id of the claim in flight, remembered because the reward reply is handled against it.
  /// </summary>
  int _rewardId = 0;
  /// <summary>
  /// True once the five per-tab times are in _newSignUpdateTimes, so later checks skip reloading
  /// them.
  /// </summary>
  bool _isUpdateTimeNewSign = false;

  /// <summary>
  /// When set, the next list request sends update time zero, and the reply replaces the list
  /// through SetList instead of merging into it. LoadData restores this flag from KEY_RSTDATA.
  /// </summary>
  bool _isResetStorageData = false;

  /// <summary>
  /// Start of the current limited-time mission in server seconds, stored under the per-user key;
  /// reads 0 when never set. NextLimitMission measures elapsed time from it.
  /// </summary>
  public int startTime
  {
    get
    {
      if (PlayerPrefs.HasKey(KEY_STARTTIME))
      {
        return PlayerPrefs.GetInt(KEY_STARTTIME);
      }
      return 0;
    }
    set
    {
      PlayerPrefs.SetInt(KEY_STARTTIME, value);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// Id of the current limited-time mission. It reads -1 when never set, which
  /// Recv_S2C_Achieve_List treats as no countdown to start. The setter saves at once.
  /// </summary>
  public int limitId
  {
    get
    {
      if (PlayerPrefs.HasKey(KEY_LIMITID))
      {
        return PlayerPrefs.GetInt(KEY_LIMITID);
      }
      return -1;
    }
    set
    {
      PlayerPrefs.SetInt(KEY_LIMITID, value);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// Keeps a single instance: a duplicate removes its own GameObject rather than replacing
  /// Instance.
  /// </summary>
  void Awake()
  {
    if (Instance)
    {
      Destroy(gameObject);
    }
    else
    {
      Instance = this;
    }
  }

  // Use this for initialization
  void Start()
  {
    // packet process
    PacketManager.Instance.AddPacket(PacketType.Achieve_List, new EventHandler(Recv_S2C_Achieve_List));
    // Each reply type is routed to its handler; Achieve_list registers the list handler again.
    PacketManager.Instance.AddPacket(PacketType.Achieve_Reward, new EventHandler(Recv_S2C_Achieve_Reward));
    PacketManager.Instance.AddPacket(PacketType.Achieve_List_Extend, new EventHandler(Recv_S2C_Achieve_List_Extend));
  }

  public void Achieve_list()
  {
    // Registers the same list reply handler that Start registers.
    PacketManager.Instance.AddPacket(PacketType.Achieve_List, new EventHandler(Recv_S2C_Achieve_List));
  }

  public void SetUserAchieve()
  {
    //user achieve save
    if (ClientSocket.Instance != null
        && ClientSocket.Instance._loginResult != null
        && !string.IsNullOrEmpty(ClientSocket.Instance._loginResult.userID))
    {
      string loginid = ClientSocket.Instance._loginResult.userID;

      // Prefixing gives each user a separate cache on the same device; for user "u1", slot 0 is
      // stored under "u1_AchieveID_0".
      KEY_ID = loginid + KEY_ID;
      KEY_NUM = loginid + KEY_NUM;
      KEY_UPTIME = loginid + KEY_UPTIME;
      KEY_COMPLETE = loginid + KEY_COMPLETE;
      KEY_EXTDATA = loginid + KEY_EXTDATA;
      KEY_RSTDATA = loginid + KEY_RSTDATA;
      KEY_STARTTIME = loginid + KEY_STARTTIME;
      KEY_LIMITID = loginid + KEY_LIMITID;
    }
  }

  public void Send_C2S_Achieve_List(UpdateType updateType)
  {
    // Remembered for the reply handler, which has no other way to know why the list was requested.
    _updateType = updateType;

    // A pending reset sends time zero whatever time is held, so the reply is handled as a full
    // list that SetList rebuilds from.
    if (_isResetStorageData)
    {
      _updateTime = 0;
    }
    CPacket packet = new CPacket();
    C2S_Achieve_List pr_AchieveList = new C2S_Achieve_List();
    pr_AchieveList.update_time = _updateTime;
    packet.AddBsonPacket(pr_AchieveList, PacketType.Achieve_List);
    ClientSocket.Instance.SendPacketWaitRequest(packet);
  }

  void Recv_S2C_Achieve_List(CPacket packet)
  {
    if (packet != null)
    {
      _prAchieveList = packet.GetBsonPacket<S2C_Achieve_List>();
      
      for (int i = 0; i < _prAchieveList.infos.Length; i++)
      {
        // Each received entry gets its local table row; Array.Find gives null for ids missing from
        // the table.
        _prAchieveList.infos[i].Data = Array.Find(AchievementTable.Instance.Table, table => table.ID == _prAchieveList.infos[i].id);
      }
      // Handling runs before the slot writes below, so those writes see _infoDatas as left by any
      // SaveData call inside it.
      Execute_Achieve_List();

      // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved count the loop below does
      // nothing.
      int playerpref = PlayerPrefs.GetInt(KEY_NUM);
      // Walks the stored slots and rewrites those whose id appears in the reply with the received
      // count, reward and time.
      for (int i = 0; _infoDatas != null && i < playerpref && i < _infoDatas.Length; i++)
      {
        if (_prAchieveList != null)
        {
          foreach (AchieveInfo info in _prAchieveList.infos)
          {
            AchieveInfo infoitem = info;
            if (_infoDatas[i] != null && infoitem.id == _infoDatas[i].id)
            {
              _infoDatas[i].count = infoitem.count;
              int getIndex = 0;
              // FindIndex gives the first slot with this id, which is i unless the same id also
              // sits in an earlier slot.
              getIndex = Array.FindIndex(_infoDatas, infoaData => infoaData != null && infoaData.id == infoitem.id);
              PlayerPrefs.SetString(KEY_ID + getIndex.ToString(), string.Format("{0},{1},{2},{3}", infoitem.id, infoitem.count, Convert.ToInt32(infoitem.reward), infoitem.update_time));
            }
          }
        }
      }

      // A claimable limited-time mission turns on the lobby's limited-mission badge.
      if (LimitedTimeMissionUi.Instance != null && LimitedTimeMissionUi.Instance._info != null &&
          LimitedTimeMissionUi.Instance._info.reward)
      {
        if (TownLobbyUI.Instance != null)
        {
          TownLobbyUI.Instance.limlitNewsign.SetActive(true);
        }
      }
     
      // With a stored mission id, the countdown starts for the mission after it; -1 means no id
      // was stored.
      if (limitId != -1)
      {
        Instance.StartLimitCountDown(AchievementTable.GetNextLimitId(limitId));
      }

      // The limited-time list is refreshed only once a reward reply has set this flag.
      if (!BisSendLimt)
        return;
      if (LimitedTimeMissionUi.Instance.gameObject.activeInHierarchy)
      {
        LimitedTimeMissionUi.Instance.LimitedMissionList();

        LimitedTimeMissionUi.Instance.BisLimitedTimeMissionShow = false;
        BisSendLimt = true;
      }

    }
    else
    {
      Debug.Log("Empty Receive Packet");
    }
  }

  void Execute_Achieve_List()
  {
    // A reply without infos changes nothing, not even the update time.
    if (_prAchieveList != null && _prAchieveList.infos != null)
    {
      // Stored before branching, so a later save or request uses the server's time.
      _updateTime = _prAchieveList.update_time;
      PlayerPrefs.SetString(KEY_UPTIME, _updateTime.ToString());

      // First load: a reply with no entries leaves the list as it is; otherwise the list is
      // rebuilt and saved.
      if (_updateType == UpdateType.kBegin && 0 < _prAchieveList.infos.Length)
      {
        if (SetList(_prAchieveList))
        {
          if (0 < _reqTableDataList.Count)
          {
            Achieve_List_Extend(_reqTableDataList.ToArray());
          }
          else
          {
            Instance.SaveData();
          }
        }
      }

      // Badge check: a pending reset rebuilds the list from the full reply; otherwise the changes
      // are merged.
      if (_updateType == UpdateType.kNewSign)
      {
        if (_isResetStorageData)
        {
          _isResetStorageData = false;
          if (PlayerPrefs.HasKey(KEY_RSTDATA))
          {
            PlayerPrefs.SetInt(KEY_RSTDATA, 0);
            PlayerPrefs.Save();
          }

          if (SetList(_prAchieveList))
          {
            if (0 < _reqTableDataList.Count)
            {
              // After a rebuild, missing rows are requested from the server; after a merge below,
              // they are looked up in the local table.
              Send_C2S_Achieve_List_Extend(_reqTableDataList.ToArray());
            }
            else
            {
              Instance.SaveData();
            }
          }
        }
        else if (0 < _prAchieveList.infos.Length)
        {
          if (UpdateList(_prAchieveList))
          {
            // An entry with id 0 in the merged list marks the cache as broken, so the list is
            // reset and requested again with the same update type.
            if (_infoList.Exists(data => data.id == 0))
            {
              _updateTime = 0;
              _isResetStorageData = true;

              PlayerPrefs.SetInt(KEY_RSTDATA, 1);
              PlayerPrefs.Save();

              Send_C2S_Achieve_List(UpdateType.kNewSign);
            }
            else if (0 < _reqTableDataList.Count)
            {
              Achieve_List_Extend(_reqTableDataList.ToArray());
            }
          }
        }
      }

      // Handles opening the achievement window, and any reply while isTown is set: rebuild or
      // merge, then show the window; a reply with no entries just shows it. With isTown true this
      // block also runs after the kBegin and kNewSign blocks, and kReward replies take this branch
      // instead of the one below.
      if (_updateType == UpdateType.kButton || isTown)
      {
        if (0 < _prAchieveList.infos.Length)
        {
          if (_isResetStorageData)
          {
            _isResetStorageData = false;
            if (PlayerPrefs.HasKey(KEY_RSTDATA))
            {
              PlayerPrefs.SetInt(KEY_RSTDATA, 0);
              PlayerPrefs.Save();
            }

            if (SetList(_prAchieveList))
            {
              if (0 < _reqTableDataList.Count)
              {
                Send_C2S_Achieve_List_Extend(_reqTableDataList.ToArray());
              }
              else
              {
                // The window is shown only after the save, so it reads the list as stored.
                Instance.SaveData();

                if (AchievementUI.Instance != null)
                {
                  AchievementUI.Instance.Show();
                }
              }
            }
          }
          else
          {
            if (UpdateList(_prAchieveList))
            {
              if (_infoList.Exists(data => data.id == 0))
              {
                _updateTime = 0;
                _isResetStorageData = true;

                PlayerPrefs.SetInt(KEY_RSTDATA, 1);
                PlayerPrefs.Save();

                // The retry keeps kButton, so the window still opens once the full list arrives.
                Send_C2S_Achieve_List(UpdateType.kButton);
              }
              else if (0 < _reqTableDataList.Count)
              {
                Achieve_List_Extend(_reqTableDataList.ToArray());
              }
              else if (AchievementUI.Instance != null)
              {
                AchievementUI.Instance.Show();
              }
            }
          }
        }
        else if (AchievementUI.Instance != null)
        {
          AchievementUI.Instance.Show();
        }
      }
      else if (_updateType == UpdateType.kReward)
      {
        // After a claim: the same rebuild or merge, then the open window's item list and progress
        // are refreshed rather than reopened.
        if (0 < _prAchieveList.infos.Length)
        {
          if (_isResetStorageData)
          {
            _isResetStorageData = false;
            if (PlayerPrefs.HasKey(KEY_RSTDATA))
            {
              PlayerPrefs.SetInt(KEY_RSTDATA, 0);
              PlayerPrefs.Save();
            }

            if (SetList(_prAchieveList))
            {
              if (0 < _reqTableDataList.Count)
              {
                Send_C2S_Achieve_List_Extend(_reqTableDataList.ToArray());
              }
              else
              {
                Instance.SaveData();
                if (AchievementUI.Instance != null)
                {
                  AchievementUI.Instance.UpdateItemList();
                  AchievementUI.Instance.UpdateProgress();
                }
              }
            }
          }
          else
          {
            if (UpdateList(_prAchieveList))
            {
              if (_infoList.Exists(data => data.id == 0))
              {
                _updateTime = 0;
                _isResetStorageData = true;

                PlayerPrefs.SetInt(KEY_RSTDATA, 1);
                PlayerPrefs.Save();

                Send_C2S_Achieve_List(UpdateType.kReward);
              }
              else if (0 < _reqTableDataList.Count)
              {
                Achieve_List_Extend(_reqTableDataList.ToArray());
              }
              else if (AchievementUI.Instance != null)
              {
                AchievementUI.Instance.UpdateItemList();
                AchievementUI.Instance.UpdateProgress();
              }
            }
          }
        }
        else
        {
          if (AchievementUI.Instance != null)
          {
            AchievementUI.Instance.UpdateItemList();
            AchievementUI.Instance.UpdateProgress();
          }
        }
      }
    }
  }

  //C2S_Achieve_List_Extend
  public void Send_C2S_Achieve_List_Extend(int[] ids)
  {
    // Asks the server for the table rows of the given ids; Recv_S2C_Achieve_List_Extend handles
    // the reply.
    CPacket packet = new CPacket();
    C2S_Achieve_List_Extend pr_AchieveListExtend = new C2S_Achieve_List_Extend();
    pr_AchieveListExtend.ids = ids;
    packet.AddBsonPacket(pr_AchieveListExtend, PacketType.Achieve_List_Extend);
    ClientSocket.Instance.SendPacketWaitRequest(packet);
  }

  /// <summary>
  /// Rows for Execute_Achieve_List_Extend to apply. Achieve_List_Extend appends to it; a server
  /// reply replaces it.
  /// </summary>
  List<AchievementTableData> achievementList = new List<AchievementTableData>();
  /// <summary>
  /// Local counterpart of the server request: each id is looked up in AchievementTable. An id
  /// missing from the table adds a null, which UpdateListData skips.
  /// </summary>
  void Achieve_List_Extend(int[] ids)
  {
    for (int i = 0; i < ids.Length; i++)
    {
      AchievementTableData data = Array.Find(AchievementTable.Instance.Table, table => table.ID == ids[i]);
      achievementList.Add(data);
    }

    Execute_Achieve_List_Extend();
  }

  void Recv_S2C_Achieve_List_Extend(CPacket packet)
  {
    if (packet != null)
    {
      achievementList = new List<AchievementTableData>(packet.GetBsonPacket<S2C_Achieve_List_Extend>().datas);
      Execute_Achieve_List_Extend();
    }
    else
    {
      Debug.Log("Empty Receive Packet");
    }
  }

  void Execute_Achieve_List_Extend()
  {
    if (achievementList != null)
    {
      // Rows are attached, then the whole list is saved. A failure in either step resets the cache
      // and requests the list again as kBegin.
      if (UpdateListData(achievementList))
      {
        if (SaveData())
        {
          // Only kButton and kReward refresh UI here; other update types stop after saving.
          if (_updateType == UpdateType.kButton)
          {
            if (AchievementUI.Instance != null)
            {
              AchievementUI.Instance.Show();
            }
          }
          else if (_updateType == UpdateType.kReward)
          {
            if (AchievementUI.Instance != null)
            {
              AchievementUI.Instance.UpdateItemList();
              AchievementUI.Instance.UpdateProgress();
            }

            AchievementUI.Instance.UpdateItemList();
                
          }
        }
        else
        {
          _updateTime = 0;
          _isResetStorageData = true;

          PlayerPrefs.SetInt(KEY_RSTDATA, 1);
          PlayerPrefs.Save();

          Send_C2S_Achieve_List(UpdateType.kBegin);
        }
      }
      else
      {
        _updateTime = 0;
        _isResetStorageData = true;

        PlayerPrefs.SetInt(KEY_RSTDATA, 1);
        PlayerPrefs.Save();

        Send_C2S_Achieve_List(UpdateType.kBegin);
      }
    }
  }

  //==============================================================================================

  public void Send_C2S_Achieve_Reward(int id)
  {
    // Ids of 0 or below are ignored, so no request is sent and _rewardId keeps its last value.
    if (0 < id)
    {
      _isUpdate = false;

      CPacket packet = new CPacket();
      C2S_Achieve_Reward pr_AchieveReward = new C2S_Achieve_Reward();
      pr_AchieveReward.id = id;

      packet.AddBsonPacket(pr_AchieveReward, PacketType.Achieve_Reward);
      ClientSocket.Instance.SendPacketWaitRequest(packet);
      _rewardId = id;
    }
  }

  public void Recv_S2C_Achieve_Reward(CPacket packet)
  {
    if (packet != null)
    {
      _prAchieveReward = packet.GetBsonPacket<S2C_Achieve_Reward>();
      if (LimitedTimeMissionUi.Instance != null)
        LimitedTimeMissionUi.Instance.nextmission = packet.GetBsonPacket<S2C_Achieve_Reward>();
      Execute_Achieve_Reward(_rewardId);
    }
    else
    {
      Debug.Log("Empty Receive Packet");
    }

    //刷新临时任务RewardBtn
    if (LimitedTimeMissionUi.Instance != null && LimitedTimeMissionUi.Instance.gameObject.activeInHierarchy)
    {
      // While the limited-time window is open, a reward reply ends the current countdown and moves
      // the stored mission id on to the next one.
      if (_limitCountDownRoutine != null)
      {
        StopCoroutine(_limitCountDownRoutine);
      }
      limitId = AchievementTable.GetNextLimitId(limitId); //当前任务id
      // Reaching MaxLimitId ends the chain, so the window and its lobby button are hidden and the
      // button grid is laid out again.
      if (limitId == AchievementTable.MaxLimitId)
      {
        LimitedTimeMissionUi.Instance.Hide();
        TownLobbyUI.Instance.Button_LimitedTimeMission.gameObject.SetActive(false);
        TownLobbyUI.Instance.uiGride.Reposition();
      }
      LimitedTimeMissionUi.Instance.LimitedMissionList();

      LimitedTimeMissionUi.Instance.BisLimitedTimeMissionShow = false;
      // Lets the next list reply refresh the limited-time list too.
      BisSendLimt = true;
    }
  }

  void Execute_Achieve_Reward(int id)
  {
    string InGameMessage = string.Empty;

    // Every failure path shows a localized message box only when its text is found, and writes a
    // log line.
    if (_prAchieveReward != null && 0 < id)
    {
      // Judging by the messages each one shows, result 0 grants the reward, 1 means already
      // claimed, 2 means the condition is not met and 99 is a server error; any other code is
      // unknown.
      if (_prAchieveReward.result == 0)
      {
        AchieveInfo achieveinfo = Util_GetAchieveInfo(id);
        if (achieveinfo != null)
        {
          ItemTableData itemdata = null;

          string msgdetail = string.Empty;
          if (0 < achieveinfo.Data.AccountEXP)
          {
            msgdetail += string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueAchieveMsgBoxGetExp"), achieveinfo.Data.AccountEXP.ToString("N0"));
          }

          List<string> tempNameList = new List<string>();
          List<int> tempCountList = new List<int>();

          // Only items with a row in ItemTable are counted and shown.
          for (int i = 0; i < achieveinfo.Data.ItemID.Length; i++)
          {
            itemdata = ItemTable.GetProperty(achieveinfo.Data.ItemID[i]);
            if (itemdata != null)
            {
              // The claimed flag is cleared and the slot rewritten once per item. A failed write
              // only marks the cache for reset; the reward display still goes ahead.
              achieveinfo.reward = false;
              if (!SaveData(achieveinfo))
              {
                _updateTime = 0;
                _isResetStorageData = true;

                PlayerPrefs.SetInt(KEY_RSTDATA, 1);
                PlayerPrefs.Save();
              }

              // Both LevelType branches take the table count unchanged; level scaling comes from
              // MultipleNum.
              int itemNum = 0;
              // 给本人的物体数量
              if (achieveinfo.Data.LevelType == 0)
              {
                itemNum = achieveinfo.Data.ItemCount[i];
              }
              else
              {
                AccountLevelTableData valueIdx = Array.Find(Table<AccountLevelTableData>.DataList, rhs => rhs.Level == UserInfo.Instance.UserInfoData.accountInfo.level);
                itemNum = achieveinfo.Data.ItemCount[i];
              }
              int MultipleNum = 0;
              // 倍数
              if (achieveinfo.Data.LevelType == 1)
              {
                // LevelType 1 scales by the account level's AchievementRate: a count of 5 at rate
                // 3 shows 15 in the item popup, while msgdetail keeps 5.
                MultipleNum = AccountLevelTable.GetAccountLevelTableDataFromLevel(UserInfo.Instance.UserInfoData.accountInfo.level).AchievementRate;
              }
              else
              {
                MultipleNum = 1;
              }

              tempNameList.Add(itemdata.name);
              tempCountList.Add(itemNum * MultipleNum);

              msgdetail += ((0 < i) ? "," : string.Empty) + string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueAchieveMsgBoxGetItem"), itemdata.name, itemNum.ToString("N0"));
            }
          }

          if (tempNameList != null && tempCountList != null)
          {
            FightRatioItems.Instance.StartPlayItemsDes( tempNameList, tempCountList);
          }

          // 显示提示信息
          InGameMessage = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveMsgBoxTitle");
          // The lobby badge request and the list refetch start only when the title text is found;
          // otherwise an error box is shown.
          if (!string.IsNullOrEmpty(InGameMessage))
          {
            if (UserInfo.Instance != null && TownLobbyUI.Instance != null)
            {
              TownLobbyUI.Instance.Send_C2S_Lobby_NewSign();
            }

            // Stopping by name first leaves at most one refetch pending; Unity stops by name only
            // coroutines that were started by name, as the next line does.
            StopCoroutine("WaitAchieveReward");
            StartCoroutine("WaitAchieveReward");
          }
          else
          {
            InGameMessage = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveMsgBoxGetRewardError");
            if (!string.IsNullOrEmpty(InGameMessage))
            {
              MessageBoxUI.Instance.PushMessageBox(InGameMessage);
            }
            Debug.Log("[Error/Achievement] unknown InGameMessage");
          }
        }
        else
        {
          InGameMessage = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveMsgBoxGetRewardError");
          if (!string.IsNullOrEmpty(InGameMessage))
          {
            MessageBoxUI.Instance.PushMessageBox(InGameMessage);
          }
          Debug.Log("[Error/Achievement] No achieve info");
        }
      }
      else if (_prAchieveReward.result == 1)
      {
        AchieveInfo achieveinfo = Util_GetAchieveInfo(id);
        if (achieveinfo != null)
        {
          // The server reports the reward as already taken, so the local flag is brought in line
          // and saved.
          achieveinfo.reward = false;

          if (!SaveData(achieveinfo))
          {
            _updateTime = 0;
            _isResetStorageData = true;

            PlayerPrefs.SetInt(KEY_RSTDATA, 1);
            PlayerPrefs.Save();
          }

          InGameMessage = InGameMessageTable.GetPropertyFromLanguage("AchieveStorage_AlreadyGetReward");
          if (!string.IsNullOrEmpty(InGameMessage))
          {
            MessageBoxUI.Instance.PushMessageBox(InGameMessage);
          }

          AchievementUI.Instance.UpdateItemList();
        }
      }
      else if (_prAchieveReward.result == 2)
      {
        InGameMessage = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveMsgBoxNotEnoughGetReward");
        if (!string.IsNullOrEmpty(InGameMessage))
        {
          // The box's callback is ResetStorageData on this GameObject, named by a string, so
          // renaming that method breaks the reset after this box.
          MessageBoxUI.Instance.PushMessageBox(InGameMessage, gameObject, "ResetStorageData");
        }
      }
      else if (_prAchieveReward.result == 99)
      {
              
        InGameMessage = InGameMessageTable.GetPropertyFromLanguage("AchieveStorage_GetRewardError");
        if (!string.IsNullOrEmpty(InGameMessage))
                {
          MessageBoxUI.Instance.PushMessageBox(InGameMessage);
                }
        Debug.Log("[AchieveReward] Server error");
      }
      else
      {
        InGameMessage = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveMsgBoxGetRewardError");
        if (!string.IsNullOrEmpty(InGameMessage))
        {
          MessageBoxUI.Instance.PushMessageBox(InGameMessage);
        }
        Debug.Log("[AchieveReward] Unknown error");
      }
    }
    else
    {
      InGameMessage = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveMsgBoxGetRewardError");
      if (!string.IsNullOrEmpty(InGameMessage))
      {
        MessageBoxUI.Instance.PushMessageBox(InGameMessage);
      }
      Debug.Log("[AchieveReward] Unknown error/ server or client");
    }
  }

  IEnumerator WaitAchieveReward()
  {
    // Waiting one fixed update moves the list request past the current reward handling.
    yield return new WaitForFixedUpdate();
    Send_C2S_Achieve_List(UpdateType.kReward);
  }

  /// <summary>
  /// The OK of the box for a reward not yet reached: the stored list is dropped, so the next list
  /// request asks for the whole list.
  /// </summary>
  void ResetStorageData()
  {
    // Persisting the flag lets LoadData restore it, so the reset survives a restart.
    _updateTime = 0;
    _isResetStorageData = true;

    PlayerPrefs.SetInt(KEY_RSTDATA, 1);
    PlayerPrefs.Save();
  }

  // 设置开始时间
  public void SetStartTime(bool isNext)
  {
    if (!isNext)
    {return;}
    // Server seconds go under the same key that startTime reads, so NextLimitMission measures
    // elapsed time from this point.
    int time = (int)GameUtil.GetServerTimeToSeconds();
    PlayerPrefs.SetInt(KEY_STARTTIME, time);
    PlayerPrefs.Save();

  }

  //==============================================================================================
  // playerpref load
  public bool LoadData()
  {
    // The cache is used only when the count and time keys exist, the time parses to a positive
    // value and at least one slot is recorded; otherwise the reset at the end runs.
    if (PlayerPrefs.HasKey(KEY_NUM)
        && PlayerPrefs.HasKey(KEY_UPTIME))
    {
      string uptime = PlayerPrefs.GetString(KEY_UPTIME);
      if (!string.IsNullOrEmpty(uptime))
      {
        // TryParse writes 0 to _updateTime when parsing fails, and the next check rejects that.
        if (long.TryParse(uptime, out _updateTime))
        {
          if (0 < _updateTime)
          {
            int savedCount = PlayerPrefs.GetInt(KEY_NUM);
            if (0 < savedCount)
            {
              string id = string.Empty;
              string strdata = string.Empty;;
              int achieveid = 0;
              int achievecount = 0;
              int reward = 0;
              long updatetime = 0;

              _infoDatas = new AchieveInfo[savedCount];
              for (int i = 0; i < savedCount; i++)
              {
                id = KEY_ID + i.ToString();
                strdata = PlayerPrefs.GetString(id);
                if (!string.IsNullOrEmpty(strdata))
                {
                  // Each slot must hold exactly four comma-separated fields: "12,3,1,500" gives id
                  // 12, count 3, reward true and update_time 500.
                  string[] achievementData = strdata.Split(',');
                  if (achievementData.Length == 4)
                  {
                    achieveid = int.Parse(achievementData[0]);
                    achievecount = int.Parse(achievementData[1]);
                    reward = int.Parse(achievementData[2]);
                    updatetime = long.Parse(achievementData[3]);

                    // The id must be positive and the count not negative. A bad slot, a wrong
                    // field count or an empty slot discards the whole cache.
                    if (0 < achieveid && 0 <= achievecount)
                    {
                      _infoDatas[i] = new AchieveInfo();
                      _infoDatas[i].id = achieveid;
                      _infoDatas[i].count = achievecount;
                      _infoDatas[i].reward = Convert.ToBoolean(reward);
                      _infoDatas[i].update_time = updatetime;
                    }
                    else
                    {
                      // error reset
                      _updateTime = 0;
                      _isResetStorageData = true;

                      PlayerPrefs.SetInt(KEY_RSTDATA, 1);
                      PlayerPrefs.Save();

                      return false;
                    }
                  }
                  else
                  {
                    // error reset
                    _updateTime = 0;
                    _isResetStorageData = true;

                    PlayerPrefs.SetInt(KEY_RSTDATA, 1);
                    PlayerPrefs.Save();

                    return false;
                  }
                }
                else
                {
                  // error reset
                  _updateTime = 0;
                  _isResetStorageData = true;

                  PlayerPrefs.SetInt(KEY_RSTDATA, 1);
                  PlayerPrefs.Save();

                  return false;
                }
              }

              Util_LoadExtendData();

              _reqTableDataList.Clear();
              AchievementTableData data = null;
              // Rows are attached from the local table. Ids without a row keep Data null, and
              // RemoveExpireList drops those entries later in SaveData.
              for (int i = 0; i < _infoDatas.Length; i++)
              {
                if (_infoDatas[i] != null)
                {
                  data = AchievementTable.GetProperty(_infoDatas[i].id);
                  if (data != null)
                  {
                    _infoDatas[i].Data = data;
                  }
                }
              }

              if (_infoList != null)
              {
                _infoList.Clear();
                _infoList = null;
              }
              // The list starts as a copy of the slot array, so both hold the same entry objects
              // in slot order.
              _infoList = new List<AchieveInfo>(_infoDatas);

              if (0 < _reqTableDataList.Count)
              {
                Achieve_List_Extend(_reqTableDataList.ToArray());
              }
              else
              {
                // Tells the login sequence that the achievement step is done.
                if (LoginMain.Instance != null)
                {
                  LoginMain.Instance.OnRecvLoginInfo(LoginMain.LoginRecvInfoType.kAchieve);
                }
              }

              // Restores a reset left pending by an earlier session; a missing key leaves the flag
              // unchanged.
              if (PlayerPrefs.HasKey(KEY_RSTDATA))
              {
                int value = 0;
                value = PlayerPrefs.GetInt(KEY_RSTDATA);
                if (value == 1)
                {
                  _isResetStorageData = true;
                }
                else
                {
                  _isResetStorageData = false;
                }
              }

              _isLoaded = true;
              return true;
            }
          }
        }
      }
    }

    // error reset
    _updateTime = 0;
    _isResetStorageData = true;

    PlayerPrefs.SetInt(KEY_RSTDATA, 1);
    PlayerPrefs.Save();

    return false;
  }

  // playerpref save
  public bool SaveData()
  {
    bool bResult = false;

    // Expired and rowless entries are dropped first, so they are neither validated nor written.
    RemoveExpireList();

    if (_infoDatas == null)
    {
      _infoDatas = _infoList.ToArray();
    }

    // Saving needs a positive update time, a non-empty slot snapshot and every entry passing
    // CheckData. Otherwise the cache is marked for reset and nothing is written.
    if (_infoList != null && 0 < _updateTime && 0 < _infoDatas.Length && CheckData())
    {
      // Remove Overflow Data
      if (_infoList.Count < _infoDatas.Length)
      {
        // Slots past the new count are deleted: with 10 stored and 7 now, slots 7 to 9 are
        // removed.
        string id = string.Empty;
        for (int i = _infoList.Count; i < _infoDatas.Length; i++)
        {
          id = KEY_ID + i.ToString();
          if (PlayerPrefs.HasKey(id))
          {
            PlayerPrefs.DeleteKey(id);
          }
        }
      }

      string keyData = string.Empty;
      string strData = string.Empty;

      try
      {
        for (int i = 0; i < _infoList.Count; i++)
        {
          keyData = KEY_ID + i.ToString();
          strData = string.Format("{0},{1},{2},{3}", _infoList[i].id, _infoList[i].count, Convert.ToInt32(_infoList[i].reward), _infoList[i].update_time);
          PlayerPrefs.SetString(keyData, strData);
        }
      }
      catch
      {
        // A failed write stores update time "0" and clears _updateTime, so the block below is
        // skipped and the count key stays as it was.
        Debug.Log("Error save achieve datas to playerprefs.");
        _updateTime = 0;
        _isResetStorageData = true;

        PlayerPrefs.SetInt(KEY_RSTDATA, 1);
        PlayerPrefs.SetString(KEY_UPTIME, "0");
        PlayerPrefs.Save();
      }

      if (0 < _updateTime)
      {
        PlayerPrefs.SetInt(KEY_NUM, _infoList.Count);
        PlayerPrefs.SetString(KEY_UPTIME, _updateTime.ToString());
        PlayerPrefs.Save();
        // The snapshot now matches the written slots, which keeps slot lookups by index valid.
        _infoDatas = _infoList.ToArray();

        if (LoginMain.Instance != null)
        {
          LoginMain.Instance.OnRecvLoginInfo(LoginMain.LoginRecvInfoType.kAchieve);
        }
        bResult = true;
      }
    }
    else
    {
      _updateTime = 0;
      _isResetStorageData = true;

      PlayerPrefs.SetInt(KEY_RSTDATA, 1);
      PlayerPrefs.Save();

      Debug.Log("Can't save Achievement Data");
    }

    return bResult;
  }

  /// <summary>
  /// Rewrites one entry in its existing slot. It returns false when the entry is null, absent from
  /// the snapshot or its slot key is missing; callers then mark the cache for reset.
  /// </summary>
  bool SaveData(AchieveInfo achieveData)
  {
    bool bResult = false;

    if (achieveData != null)
    {
      int index = 0;
      index = Array.FindIndex(_infoDatas, infoData => infoData.id == achieveData.id);
      if (0 <= index)
      {
        if (PlayerPrefs.HasKey(KEY_ID + index.ToString()))
        {
          PlayerPrefs.SetString(KEY_ID + index.ToString(), string.Format("{0},{1},{2},{3}", achieveData.id, achieveData.count, Convert.ToInt32(achieveData.reward), achieveData.update_time));
          bResult = true;
        }
      }
    }
    return bResult;
  }

  /// <summary>
  /// Checks that each entry is non-null, has a positive id and a table row whose ID matches,
  /// stopping at the first failure. An empty list passes.
  /// </summary>
  bool CheckData()
  {
    bool bResult = true;

    AchieveInfo info = null;

    for (int i = 0; i < _infoList.Count; i++)
    {
      info = _infoList[i];
      if (info == null || info.Data == null || info.id <= 0 || info.id != info.Data.ID)
      {
        bResult = false;
        break;
      }
    }

    return bResult;
  }

  /// <summary>
  /// Replaces the working list with a full reply. It returns false and resets the cache when the
  /// reply has no entries or its update time is not positive.
  /// </summary>
  public bool SetList(S2C_Achieve_List recv_AchieveList)
  {
    bool bResult = false;

    if (_infoList != null)
    {
      _infoList.Clear();
      _infoList = null;
    }

    _reqTableDataList.Clear();
    Debug.Log(recv_AchieveList.infos.Length);
    if (recv_AchieveList != null && recv_AchieveList.infos != null && 0 < recv_AchieveList.infos.Length && 0 < recv_AchieveList.update_time)
    {
      // The list holds the reply's own entry objects.
      _infoList = new List<AchieveInfo>(recv_AchieveList.infos);
      _updateTime = recv_AchieveList.update_time;

      AchieveInfo info = null;
      AchievementTableData data = null;
      List<AchieveInfo> removeInfoDatas = new List<AchieveInfo>();

      for (int i = 0; i < _infoList.Count; i++)
      {
        info = _infoList[i];

        
                
        // Entries with an id of 0 or below, or a negative count, are removed after the loop. An
        // entry whose id has no table row stays, with Data as received.
        if (info != null && 0 < info.id && 0 <= info.count)
        {
          data = AchievementTable.GetProperty(info.id);
          if (data != null)
          {
            info.Data = data;
            info.status = 0;
          }
          else
          {
            NativeDebug.LogError("添加请求成就3333");
          }
        }
        else
        {
          removeInfoDatas.Add(info);
        }
      }

      // Removal waits until after the loop so indexes do not shift mid-walk.
      if (0 < removeInfoDatas.Count)
      {
        for (int i = 0; i < removeInfoDatas.Count; i++)
        {
          _infoList.Remove(removeInfoDatas[i]);
        }
      }

      _isLoaded = true;
      bResult = true;
    }
    else
    {
      // error reset
      _updateTime = 0;
      _isResetStorageData = true;

      PlayerPrefs.SetInt(KEY_RSTDATA, 1);
      PlayerPrefs.Save();
    }

    return bResult;
  }

  /// <summary>
  /// Merges a partial reply. Known entries are updated only when status is 1 or 3, and those whose
  /// count reaches ConditionCount are recorded as complete. Unknown ids are appended and queued for
  /// their table rows, whose apply saves the list.
  /// </summary>
  public bool UpdateList(S2C_Achieve_List recv_AchieveList)
  {
    bool bResult = false;

    _reqTableDataList.Clear();

    if (recv_AchieveList != null && recv_AchieveList.infos != null && 0 < recv_AchieveList.infos.Length && 0 < recv_AchieveList.update_time)
    {
      AchieveInfo[] recvInfos = recv_AchieveList.infos;

      AchieveInfo recvInfo = null;
      AchieveInfo oldInfo = null;
      List<int> completeIds = new List<int>();

      for (int i = 0; i < recvInfos.Length; i++)
      {
        recvInfo = recvInfos[i];
        oldInfo = _infoList.Find(data => data.id == recvInfo.id);

        if (recvInfo != null)
        {
          // Only an entry that already holds a table row is updated in place. An id not in the
          // list, or one present without a row, takes the else branch and is appended.
          if (oldInfo != null && oldInfo.Data != null)
          {
            // Other status values leave a known entry untouched.
            if (recvInfo.status == 1 || recvInfo.status == 3)
            {
              oldInfo.count = recvInfo.count;
              oldInfo.reward = recvInfo.reward;
              oldInfo.update_time = recvInfo.update_time;
              oldInfo.start_time = recvInfo.start_time;
              oldInfo.end_time = recvInfo.end_time;


              int getIndex = 0;
              // The snapshot index is the PlayerPrefs slot, and only an existing slot is
              // rewritten.
              getIndex = Array.FindIndex(_infoDatas, infoaData => infoaData.id == recvInfo.id);

              if (0 <= getIndex)
              {
                if (PlayerPrefs.HasKey(KEY_ID + getIndex.ToString()))
                {
                  PlayerPrefs.SetString(KEY_ID + getIndex.ToString(), string.Format("{0},{1},{2},{3}", recvInfo.id, recvInfo.count, Convert.ToInt32(recvInfo.reward), recvInfo.update_time));
                }
              }

              // Reaching the condition records the id: with ConditionCount 10, a count of 10 or 12
              // is complete and 9 is not.
              if (oldInfo.Data.ConditionCount <= recvInfo.count)
              {
                completeIds.Add(oldInfo.id);
              }
            }
          }
          else
          {
            _infoList.Add(recvInfo);
            // Queued so the caller can get its table row.
            _reqTableDataList.Add(recvInfo.id);
          }
        }
      }

      if (0 < completeIds.Count)
      {
        Util_AddCompleteList(completeIds.ToArray());
      }

      // One save covers all the slot writes above.
      PlayerPrefs.Save();

      // True for any non-empty reply with a positive time, even when nothing changed.
      bResult = true;
    }

    return bResult;
  }

  /// <summary>
  /// Attaches table rows to list entries by id. It returns true for any non-empty row list and
  /// false for a null or empty one.
  /// </summary>
  public bool UpdateListData(List<AchievementTableData> recv_AchieveListExtend)
  {
    bool bResult = false;

    if (recv_AchieveListExtend != null && recv_AchieveListExtend != null && 0 < recv_AchieveListExtend.Count)
    {
      AchieveInfo oldInfo = null;
      AchievementTableData infoData = null;
      List<int> completeIds = new List<int>();

      for (int i = 0; i < recv_AchieveListExtend.Count; i++)
      {
        infoData = recv_AchieveListExtend[i];

        if (infoData != null)
        {
          oldInfo = _infoList.Find(data => data.id == infoData.ID);
          if (oldInfo != null)
          {
            oldInfo.Data = infoData;
            completeIds.Add(oldInfo.id);
          }
        }
      }

      // When some rows matched no entry, entries with those ids are looked up again and removed.
      if (completeIds.Count < recv_AchieveListExtend.Count)
      {
        int recv_id = 0;
        for (int i = 0; i < recv_AchieveListExtend.Count; i++)
        {
          if (recv_AchieveListExtend[i] == null)
          {
            continue;
          }
          recv_id = recv_AchieveListExtend[i].ID;
          if (!completeIds.Exists(data => data == recv_id))
          {
            oldInfo = _infoList.Find(data => data.id == recv_id);
            _infoList.Remove(oldInfo);
          }
        }
      }

      Util_SaveExtendData(recv_AchieveListExtend.ToArray());

      // The pending id list is cleared because its rows have now been applied.
      _reqTableDataList.Clear();
      completeIds.Clear();

      bResult = true;
    }

    return bResult;
  }

  /// <summary>
  /// Drops entries without a table row and entries whose 12-character Edate lies before now; Edate
  /// values of any other length never expire an entry.
  /// </summary>
  public void RemoveExpireList()
  {
    DateTime BeginTime = new DateTime(1970, 1, 1, 0, 0, 0);
    DateTime Now = DateTime.UtcNow;

    List<int> removeIndex = new List<int>();
    string tt = string.Empty;

    for (int i = 0; i < _infoList.Count; i++)
    {
      if (_infoList[i].Data == null)
      {
        removeIndex.Add(i);
        continue;
      }
     
      tt = _infoList[i].Data.Edate;
      if (!string.IsNullOrEmpty(tt))
      {
        if (tt.Length == 12)
        {
          BeginTime = Util_ConvertStrToTime(tt);
          // The parsed time carries no zone and is compared with UtcNow, so Edate is read as UTC.
          if (BeginTime < Now)
          {
            removeIndex.Add(i);
          }
        }
      }
    }

    if (0 < removeIndex.Count)
    {
      // Indexes were collected in ascending order, so removing from the last one keeps the earlier
      // ones valid.
      for (int i = removeIndex.Count - 1; 0 <= i; i--)
      {
        _infoList.RemoveAt(removeIndex[i]);
      }
    }
  }

  /// <summary>
  /// Reads a 12-digit string as two digits each for year, month, day, hour, minute and second, with
  /// 20 put before the year: "AABBCCDDEEFF" becomes "20AA/BB/CC DD:EE:FF". Any other input returns
  /// the 1970 default.
  /// </summary>
  DateTime Util_ConvertStrToTime(string strTime)
  {
    DateTime rtnTime = new DateTime(1970, 1, 1, 0, 0, 0);

    if (!string.IsNullOrEmpty(strTime) && strTime.Length == 12)
    {
      string[] timerString = new string[6];
      string strBlox = "20{0}/{1}/{2} {3}:{4}:{5}";

      for (int i = 0; i < timerString.Length; i++)
      {
        timerString[i] = strTime.Substring(i * 2, 2);
      }

      strBlox = string.Format(strBlox, timerString[0], timerString[1], timerString[2], timerString[3], timerString[4], timerString[5]);

      // Invariant culture parses the slash and colon layout the same way whatever the device
      // locale.
      rtnTime = DateTime.Parse(strBlox, System.Globalization.CultureInfo.InvariantCulture);
    }

    return rtnTime;
  }

  /// <summary>
  /// Shows canTime, then counts down once a second; a start of 3 shows 3, 2, 1 and 0 over three
  /// seconds and then sets Binext.
  /// </summary>
  IEnumerator PlayTimeCountDown(int canTime)
  {
    LimitedTimeMissionUi.Instance.UpdataTime(canTime);
    while (canTime >= 0)
    {
      canTime--;
      yield return new WaitForSeconds(1);
      LimitedTimeMissionUi.Instance.UpdataTime(canTime);

      if (canTime <= 0 && canTime <= 0)
      {
        LimitedTimeMissionUi.Instance.Binext = true;
        yield break;
      }
    }
  }

  /// <summary>
  /// Appends the given ids to the stored comma-separated complete list: "4" plus 7 and 9 gives
  /// "4,7,9". Ids that are not positive or not in the list are skipped; duplicates are not filtered
  /// here.
  /// </summary>
  void Util_AddCompleteList(int[] ids)
  {
    if (_infoList != null && 0 < ids.Length)
    {
      string tempIds = string.Empty;

      if (PlayerPrefs.HasKey(KEY_COMPLETE))
      {
        tempIds = PlayerPrefs.GetString(KEY_COMPLETE);
      }

      for (int i = 0; i < ids.Length; i++)
      {
        if (0 < ids[i])
        {
          if (_infoList.Exists(data => data.id == ids[i]))
          {
            if (string.IsNullOrEmpty(tempIds))
            {
              tempIds = ids[i].ToString();
            }
            else
            {
              tempIds += string.Format(",{0}", ids[i]);
            }
          }
        }
      }

      // Written back even when nothing was added.
      PlayerPrefs.SetString(KEY_COMPLETE, tempIds);
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// Reads the complete list once: ids still in the list are returned without duplicates, and the
  /// stored string is cleared. "4,7,7,9" with 9 not in the list returns 4 and 7. When no id
  /// qualifies, null is returned and the string is kept.
  /// </summary>
  public int[] Util_GetCompleteList()
  {
    if (PlayerPrefs.HasKey(KEY_COMPLETE))
    {
      string idsCompleteString = string.Empty;
      idsCompleteString = PlayerPrefs.GetString(KEY_COMPLETE);
      if (!string.IsNullOrEmpty(idsCompleteString))
      {
        string[] ids = idsCompleteString.Split(',');
        if (0 < ids.Length)
        {
          List<int> completeIds = new List<int>();
          int completeId = 0;

          for (int i = 0; i < ids.Length; i++)
          {
            if (!string.IsNullOrEmpty(ids[i]))
            {
              completeId = int.Parse(ids[i]);
              if (_infoList.Exists(data => data.id == completeId) && !completeIds.Contains(completeId))
              {
                completeIds.Add(completeId);
              }
            }
          }
          if (0 < completeIds.Count)
          {
            PlayerPrefs.SetString(KEY_COMPLETE, string.Empty);
            PlayerPrefs.Save();

            return completeIds.ToArray();
          }
        }
      }
    }

    return null;
  }

  void Util_SaveExtendData(AchievementTableData[] extDatas)
  {

  }

  void Util_LoadExtendData()
  {

  }

  /// <summary>
  /// Returns the first list entry with the id, or null for an id of 0 or below, a missing list or
  /// no match.
  /// </summary>
  public AchieveInfo Util_GetAchieveInfo(int id)
  {
    if (0 < id && _infoList != null)
    {
      AchieveInfo achieveInfo = _infoList.Find(data => data.id == id);
      if (achieveInfo != null)
      {
        return achieveInfo;}
    }
    return null;
  }

  public void Show()
  {
    this.gameObject.SetActive(true);
  }

  public void Hide()
  {
    this.gameObject.SetActive(false);
  }

  /// <summary>
  /// Loads the five per-tab times, seeding any missing one with the current server time. It returns
  /// 0 when it cannot run (no list, no login, an empty user id or no server time), 1 when any key
  /// was seeded and 2 when all five were already stored.
  /// </summary>
  private int LoadNewSignUpdateTime()
  {
    int result = 0;
    if (_infoList != null && ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null)
    {
      string userId = ClientSocket.Instance._loginResult.userID;
      long nUpdateTime = GameUtil.GetServerTimeToSeconds();

      if (!string.IsNullOrEmpty(userId) && 0 < nUpdateTime)
      {
        result = 2;
        if (PlayerPrefs.HasKey(userId + KEY_DAILY))
        {
          _newSignUpdateTimes[0] = long.Parse(PlayerPrefs.GetString(userId + KEY_DAILY));
        }
        else
        {
          _newSignUpdateTimes[0] = nUpdateTime;
          PlayerPrefs.SetString(userId + KEY_DAILY, nUpdateTime.ToString());
          result = 1;
        }

        if (PlayerPrefs.HasKey(userId + KEY_WEEK))
        {
          _newSignUpdateTimes[1] = long.Parse(PlayerPrefs.GetString(userId + KEY_WEEK));
        }
        else
        {
          _newSignUpdateTimes[1] = nUpdateTime;
          PlayerPrefs.SetString(userId + KEY_WEEK, nUpdateTime.ToString());
          result = 1;
        }

        if (PlayerPrefs.HasKey(userId + KEY_CONTINUE))
        {
          _newSignUpdateTimes[2] = long.Parse(PlayerPrefs.GetString(userId + KEY_CONTINUE));
        }
        else
        {
          _newSignUpdateTimes[2] = nUpdateTime;
          PlayerPrefs.SetString(userId + KEY_CONTINUE, nUpdateTime.ToString());
          result = 1;
        }

        if (PlayerPrefs.HasKey(userId + KEY_EVENT))
        {
          _newSignUpdateTimes[3] = long.Parse(PlayerPrefs.GetString(userId + KEY_EVENT));
        }
        else
        {
          _newSignUpdateTimes[3] = nUpdateTime;
          PlayerPrefs.SetString(userId + KEY_EVENT, nUpdateTime.ToString());
          result = 1;
        }

        //누적 칭호 추가
        if (PlayerPrefs.HasKey(userId + KEY_ACHIEVEMENT))
        {
          _newSignUpdateTimes[4] = long.Parse(PlayerPrefs.GetString(userId + KEY_ACHIEVEMENT));
        }
        else
        {
          _newSignUpdateTimes[4] = nUpdateTime;
          PlayerPrefs.SetString(userId + KEY_ACHIEVEMENT, nUpdateTime.ToString());
          result = 1;
        }

        // Set for both 1 and 2, so later calls use the times in memory.
        _isUpdateTimeNewSign = true;

        if (result == 1)
        {
          PlayerPrefs.Save();
        }
      }
    }

    return result;
  }


  //새로운 보상 알림
  public int CheckNewSign()
  {
    // Returns 0 when the times are unavailable or no entry is claimable. It returns 2 when some
    // claimable entry has a row but none is newer than its tab's last-seen time, and 1 as soon as
    // one is newer.
    int result = 0;

    // On the first call a result of 1 means the times were just seeded, which skips the check
    // once; the flag is now set, so the next call runs it.
    if (_isUpdateTimeNewSign || 1 < LoadNewSignUpdateTime())
    {
      AchieveInfo info = null;

      for (int i = 0; i < _infoList.Count; i++)
      {
        info = _infoList[i];
        if (info == null)
        {
          continue;
        }

        if (!info.reward)
        {
          continue;
        }

        if (info.Data == null)
        {
          continue;
        }

        if (result == 0)
        {
          result = 2;
        }

        // A daily entry with update_time 150 against a last-seen time of 100 returns 1. Mission
        // types outside these cases still count toward 2.
        switch ((AchievementUI.MissionTypeEnum)info.Data.MissionType)
        {
          case AchievementUI.MissionTypeEnum.kDaily:
            if (0 < info.update_time && _newSignUpdateTimes[0] < info.update_time)
            {
              return 1;
            }
            break;

          case AchievementUI.MissionTypeEnum.kWeekly:
            if (0 < info.update_time && _newSignUpdateTimes[1] < info.update_time)
            {
              return 1;
            }
            break;

          case AchievementUI.MissionTypeEnum.kContinue:
            if (0 < info.update_time && _newSignUpdateTimes[2] < info.update_time)
            {
              return 1;
            }
            break;

          // 누적 칭호 추가
          case AchievementUI.MissionTypeEnum.kAchievement:
            if (0 < info.update_time && _newSignUpdateTimes[4] < info.update_time)
            {
              return 1;
            }
            break;

				case AchievementUI.MissionTypeEnum.kDailyEvent:
				case AchievementUI.MissionTypeEnum.kWeeklyEvent:
				case AchievementUI.MissionTypeEnum.kContinueEvent:
            if (0 < info.update_time && _newSignUpdateTimes[3] < info.update_time)
            {
              return 1;
            }
            break;
        }
      }
    }

    return result;
  }
  /// <summary>
  /// Returns the shared array itself, so a caller's changes alter the stored times; returns null
  /// when loading them fails.
  /// </summary>
  public long[] GetUpdateTimeNewSign()
  {
    if (_isUpdateTimeNewSign)
    {
      return _newSignUpdateTimes;
    }
    else if (0 < LoadNewSignUpdateTime())
    {
      return _newSignUpdateTimes;
    }

    return null;
  }

	/// <summary>
	/// Marks a tab as seen now, storing the server time in memory and under the per-user key. Other
	/// tab types change nothing, and the three event types share one time.
	/// </summary>
	public void SetUpdateTimeNewSign(int tabType)
	{
		if (ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null)
		{
			string userId = ClientSocket.Instance._loginResult.userID;
			long nUpdateTime = GameUtil.GetServerTimeToSeconds();

			switch ((AchievementUI.MissionTypeEnum)tabType)
			{
				case AchievementUI.MissionTypeEnum.kDaily:
					{
						_newSignUpdateTimes[0] = nUpdateTime;
						PlayerPrefs.SetString(userId + KEY_DAILY, nUpdateTime.ToString());
						PlayerPrefs.Save();
					}
					break;

				case AchievementUI.MissionTypeEnum.kWeekly:
					{
						_newSignUpdateTimes[1] = nUpdateTime;
						PlayerPrefs.SetString(userId + KEY_WEEK, nUpdateTime.ToString());
						PlayerPrefs.Save();
					}
					break;

				case AchievementUI.MissionTypeEnum.kContinue:
					{
						_newSignUpdateTimes[2] = nUpdateTime;
						PlayerPrefs.SetString(userId + KEY_CONTINUE, nUpdateTime.ToString());
						PlayerPrefs.Save();
					}
					break;

				//누적 칭호 추가
				case AchievementUI.MissionTypeEnum.kAchievement:
					{
						_newSignUpdateTimes[4] = nUpdateTime;
						PlayerPrefs.SetString(userId + KEY_ACHIEVEMENT, nUpdateTime.ToString());
						PlayerPrefs.Save();
					}
					break;

				case AchievementUI.MissionTypeEnum.kDailyEvent:
				case AchievementUI.MissionTypeEnum.kWeeklyEvent:
				case AchievementUI.MissionTypeEnum.kContinueEvent:
					{
						_newSignUpdateTimes[3] = nUpdateTime;
						PlayerPrefs.SetString(userId + KEY_EVENT, nUpdateTime.ToString());
						PlayerPrefs.Save();
					}
					break;
			}
		}
	}

  /// <summary>
  /// Keeps one countdown: a running one is stopped before the new one starts.
  /// </summary>
  public void StartLimitCountDown(int id)
  {
    if (_limitCountDownRoutine != null)
    {
      StopCoroutine(_limitCountDownRoutine);
    }
    _limitCountDownRoutine = StartCoroutine(NextLimitMission(id));
  }

  Coroutine _limitCountDownRoutine = null;

  /// <summary>
  /// Waits until the mission's duration has passed since startTime, checking once a second, then
  /// chains to the next mission or hides the limited-time UI. Here Edate is read as a whole number
  /// of seconds: startTime 1000 with Edate 600 ends the wait at server time 1600.
  /// </summary>
  IEnumerator NextLimitMission(int id)
  {
    int time = int.Parse(AchievementTable.GetProperty(id).Edate);
    //记录这一任务的开始时间和这一任务的时间进行比较
    //判断这一任务是否过期，如果过期则获取下一级任务
    //如果下一级任务为0，则关闭发动按钮
    int serverTime = (int)GameUtil.GetServerTimeToSeconds();
    while (serverTime - startTime < time)
    {
      // A claimable current mission ends the wait without chaining.
      if (LimitedTimeMissionUi.Instance._info != null && LimitedTimeMissionUi.Instance._info.reward)
      {
        yield break;
      }
      serverTime = (int)GameUtil.GetServerTimeToSeconds();
      yield return new WaitForSeconds(1);
    }

    // Chaining needs a stored start time and a mission id other than 0.
    if (serverTime - startTime >= time && Instance.startTime != 0 && Instance.limitId != 0)
    {
      // A next id of 0, or one at or above MaxLimitId, ends the chain and hides the window and its
      // button.
      if (AchievementTable.GetNextLimitId(Instance.limitId) < AchievementTable.MaxLimitId && AchievementTable.GetNextLimitId(Instance.limitId) != 0)
      {
        serverTime = (int)GameUtil.GetServerTimeToSeconds();
        int InfoTime = int.Parse(AchievementTable.GetNextLimitMission(Instance.limitId).Edate);
        // If the next mission's duration has already passed since the same startTime, nothing more
        // starts; otherwise its countdown starts, again measured from startTime.
        if (serverTime - Instance.startTime >= InfoTime)
          yield break;
        //下一级任务的开始时间
        StartLimitCountDown(AchievementTable.GetNextLimitId(limitId));
        yield break;
      }
      else
      {
        LimitedTimeMissionUi.Instance.Hide();
        TownLobbyUI.Instance.Button_LimitedTimeMission.gameObject.SetActive(false);
        TownLobbyUI.Instance.uiGride.Reposition();
      }
    }
  }
}
