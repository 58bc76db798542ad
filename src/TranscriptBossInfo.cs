/*
 * Drives the client side of a boss instance. Awake registers packet handlers for room info, room
 * create and join, battle info, battle end and cancel. A successful create or join connects
 * ArenaSocket to the returned ip and port, then starts TranscriptBossBattleManager; known failure
 * codes show localized message boxes. The current quest, room, arena and user IDs live here and
 * feed the battle packets sent over ArenaSocket. Both the end and cancel handlers go through
 * CloseArenaSocket, which closes the connection and clears that state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TranscriptBossInfo : MonoBehaviour
{
    public Dictionary<int, Dictionary<int, Vector3>> m_AllArenaBornData = new Dictionary<int, Dictionary<int, Vector3>>();
    /// <summary>
    /// Returns the first component whose Awake ran; later components never replace it, though their
    /// Awake still registers handlers.
    /// </summary>
    public static TranscriptBossInfo Instance
    {
        get
        {
            return m_Instance;
        }
    }

    /// <summary>
    /// Compares the owner's login ID with this player's own login ID; both start at 0 and are reset
    /// to 0 by CloseArenaSocket, so it is also true then.
    /// </summary>
    public bool IsArenaOwner
    {
        get
        {
            return CurArenaOwnerID == CurQuestUserID;
        }
    }

    private static TranscriptBossInfo m_Instance;
    public int CurQuestID = 0;// 副本ID 就是怪物数据区分的数值
    public int CurRoomID = 0;// 副本房间ID
    public int CurArenaID = 0;//当前所在场景
    public int CurArenaOwnerID = 0;// 副本LOGIN UID
    public int CurQuestUserID = 0;// 自己的login id
    public int CurRoomIdx = 0;// roomidx
    public bool IsStartBattle = false;
    public bool IsTest = false;
    public TranscriptBossTableData CurTranscriptData;

    public S2C_Transcript_Room_Info Transcript_Room_Info;

    public S2C_Transcript_Battle_Info Transcript_Battle_Info;
    void Awake()
    {
        // Only the first instance becomes the singleton; the handler registrations below run for
        // every instance.
        if (m_Instance == null)
        {
            m_Instance = this;
        }

        //添加接收定义 
        PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_Info, Recv_Transcript_Battle_Info);

        // The room handlers cover the lobby list and the create and join replies that lead into a
        // battle.
        PacketManager.Instance.AddPacket(PacketType.Transcript_Room_Info, Recv_Transcript_Room_Info);
        PacketManager.Instance.AddPacket(PacketType.Transcript_Room_Create, Recv_Transcript_Room_Create);
        PacketManager.Instance.AddPacket(PacketType.Transcript_Room_Join, Recv_Transcript_Room_Join);

        //副本战斗
        PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_End, Recv_Transcript_Battle_End);

        // The cancel reply is handled like an early end: socket closed and a finish screen with
        // score 0.
        PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_Cancel, Recv_S2C_Transcript_Battle_Cancel);//中途退出
    }
    /// <summary>
    /// 副本总界面
    /// </summary>
    /// <param name="packet"></param>
    public void Recv_Transcript_Room_Info(CPacket packet)
    {
        // The reply is kept in a field, so the UI refreshed below can read it after sorting.
        Transcript_Room_Info = packet.GetBsonPacket<S2C_Transcript_Room_Info>();
        if(Transcript_Room_Info.result == 0)
        {
            // The comparator puts dest before rsh, so slots sort by RoomIdx in descending order:
            // indexes 1, 3, 2 become 3, 2, 1.
            Array.Sort(Transcript_Room_Info.Slots, delegate (TranscriptBossRoomSlotInfo rsh, TranscriptBossRoomSlotInfo dest)
            {
                return dest.RoomIdx.CompareTo(rsh.RoomIdx);
            });
            //总房间状态发送
            TranscriptBossUI.Instance.SetInfo();
        }
        else
        {
            NativeDebug.LogError("Transcript_Room_Info error code :" + Transcript_Room_Info.result);
        }
    }
    /// <summary> 创建房间发送 </summary>
    /// <param name="packet"></param>
    public void Recv_Transcript_Room_Create(CPacket packet)
    {
        S2C_Transcript_Room_Create data = packet.GetBsonPacket<S2C_Transcript_Room_Create>();
        // Code 0 is success; 1, 2 and 3 map to localized messages; any other code is only logged.
        if (data.result == 0)
        {
            //副本ID
            Instance.CurRoomID = data.RoomId;
            // 副本ROOMIDX
            Instance.CurRoomIdx = data.RoomIdx;
            // 连接竞技场
            ArenaSocket.Instance.ConnectTranscriptBossServer(data.ip, data.port);
            // The battle manager starts only after the connection request to the instance server.
            TranscriptBossBattleManager.Instance.StartTranscriptBoss();
        }
        else if (data.result == 1)//创建的房间数量不足
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCountFlase"));
        }
        else if (data.result == 2)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBoss_CreateRome"));
        }
        else if (data.result == 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossTimeFalse"));
        }
        else
        {
            NativeDebug.LogError("S2C_Transcript_Room_Create error code :" + data.result);
        }
    }
    /// <summary> 购买萌卡</summary>
    public void BuyGem()
    {
        // Does nothing when no shop UI exists.
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

    /// <summary> /// 进入房间发送</summary> /// <param name="packet"></param>
    public void Recv_Transcript_Room_Join(CPacket packet)
    {
        S2C_Transcript_Room_Join t = packet.GetBsonPacket<S2C_Transcript_Room_Join>();
        // Join reuses the create path on success but has its own codes: 1, 4 and 5 show messages,
        // others are logged.
        if (t.result == 0)
        {
            // 连接竞技场
            ArenaSocket.Instance.ConnectTranscriptBossServer(t.ip, t.port);
            TranscriptBossBattleManager.Instance.StartTranscriptBoss();
        }
        else if (t.result == 1)//进入的房间数量不足
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCountFlase"));
        }
        else if (t.result == 4)// gem不足
        {
            // Passes this object and the method name BuyGem to the message box, naming BuyGem
            // above as the target for this box.
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),gameObject,"BuyGem");
        }
        else if (t.result == 5)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossRoomPeopleMax"));
        }
        else
        {
            NativeDebug.LogError("S2C_Transcript_Room_Join error code :" + t.result);
        }
    }

    public void Recv_Transcript_Battle_End(CPacket packet)
    {
        S2C_Transcript_Battle_End data = packet.GetBsonPacket<S2C_Transcript_Battle_End>();
        // On success the finish screen gets the room score before the arena state is cleared.
        if (data.result == 0)
        {
            // 在M1上结束
            TranscriptBossBattleUI.Instance.ShowTranscriptBattleFinish(data.RoomScore);

            CloseArenaSocket();
        }
        else
        {
            NativeDebug.LogError("end error : " + data.result);
        }
    }

    public Vector3 GetBornPostion(int arenanum)
    {
        // Also replaces CurTranscriptData as a side effect; on an unknown ID it logs and returns
        // the zero vector.
        CurTranscriptData = TranscriptBossTable.GetTranscriptBossTableDataFromID(arenanum);
        if (CurTranscriptData == null)
        {
            NativeDebug.LogError("data is error :" + arenanum);
            return Vector3.zero;
        }
        // Only the first entry of CreationPos is used as the spawn point.
        return CurTranscriptData.CreationPos[0];
    }

    public Vector3 GetNextPostion(int doorid)
    {        
        // Starts from the table row of the current arena, not from CurTranscriptData.
        CurTranscriptData = TranscriptBossTable.GetTranscriptBossTableDataFromID(CurArenaID);

        if (CurTranscriptData == null)
        {
            NativeDebug.LogError("next pos is error");
            return Vector3.zero;
        }

        // A missing door key, a null row for the next arena or an empty CreationPos all end in the
        // catch and return the zero vector. CurArenaID is already updated if the failure comes
        // after its assignment.
        try
        {
            // The door ID picks the next arena number from the current row's map, and the current
            // arena moves to it.
            CurArenaID = CurTranscriptData.EnterArenaNumDic[doorid];
            CurTranscriptData = TranscriptBossTable.GetTranscriptBossTableDataFromID(CurArenaID);
            return CurTranscriptData.CreationPos[0];
        }
        catch
        {
            return Vector3.zero;            
        }
    }

    public void Send_Transcript_Battle_Info()
    {
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_Info data = new C2S_Transcript_Battle_Info();
        // The login ID comes from the main client socket, but the packet goes out over the arena
        // socket.
        data.LoginUID = ClientSocket.Instance._loginResult.userID;
        data.QuestID = CurQuestID;
        data.RoomID = CurRoomID;
        packet.AddBsonPacket<C2S_Transcript_Battle_Info>(data, PacketType.Transcript_Battle_Info);
        ArenaSocket.Instance.SendPacket(packet);
    }
    public void Send_Transcript_Battle_Start()
    {
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_Start data = new C2S_Transcript_Battle_Start();
        // Only the room ID is sent for the start request.
        data.RoomID = CurRoomID;
        packet.AddBsonPacket<C2S_Transcript_Battle_Start>(data, PacketType.Transcript_Battle_Start);
        ArenaSocket.Instance.SendPacket(packet);
    }

    public void Recv_Transcript_Battle_Info(CPacket packet)
    {
        Transcript_Battle_Info = packet.GetBsonPacket<S2C_Transcript_Battle_Info>();
        if(Transcript_Battle_Info.result == 0)
        {
            // Boss count, monster count, waves and room points go straight to the battle UI.
            TranscriptBossBattleUI.Instance.RefreshBattleInfo(Transcript_Battle_Info.CurBossCount, Transcript_Battle_Info.CurMonsterCount, Transcript_Battle_Info.CurWaves, Transcript_Battle_Info.CurRoomPoint);
            // Every info reply received while IsStartBattle is false sends a start request.
            if (!IsStartBattle)
            {
                Send_Transcript_Battle_Start();
            }
        }
        else
        {
            NativeDebug.LogError("battle info result :" + Transcript_Battle_Info.result);
        }
    }

    public void Recv_S2C_Transcript_Battle_Cancel(CPacket packet)
    {
        S2C_Transcript_Battle_Cancel data = packet.GetBsonPacket<S2C_Transcript_Battle_Cancel>();
        if(data.result == 0)
        {
            NativeDebug.LogError("cancel success");
            // The socket and state are cleared before the finish screen opens with score 0.
            CloseArenaSocket();
            TranscriptBossBattleUI.Instance.ShowTranscriptBattleFinish(0);
        }
        else
        {
            NativeDebug.LogError("cancel error result : " + data.result);
        }
    }

    public void CloseArenaSocket()
    {       
        // Order matters: the instance socket closes and the battle manager ends before the IDs it
        // may read are reset.
        ArenaSocket.Instance.CloseTranscriptBossSocket();
        TranscriptBossBattleManager.Instance.BattleEnd();
        
        CurQuestID = 0;
        CurRoomID = 0;
        CurArenaID=0;
        CurArenaOwnerID =0;
        CurQuestUserID =0;
        IsStartBattle = false;

        // Stops all characters, then the daily entry count held by ChallengeDataInfo is lowered by
        // one on each end or cancel.
        CharacterManager.Instance.SetAllStop();

        //记录每日进入进程
        ChallengeDataInfo.Instance.ChallengeDataInfoInServer.TranscBossTime--;
    }
}
