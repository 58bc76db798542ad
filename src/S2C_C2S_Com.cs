using System.Collections.Generic;

/// <summary>
/// LitJSON maps public fields by name, so these field names must match the JSON keys. Renaming a
/// field drops that value without any error.
/// </summary>
public class S2C_Player_ApplyState
{
    public int result;
}

public class C2S_Open_Guild_InviteUI
{
    //搜索
    public bool isSearch; //찾기
    //查找玩家
    public string searchName; //찾기
} 

public class S2C_Open_Guild_InviteUI
{
    //玩家
    public GuildMemberMessage[] player; //유저
}

//--------------------accept

public class C2S_Open_Guild_AcceptUI
{
}

public class S2C_Open_Guild_AcceptUI
{
    //玩家
    public GuildMemberMessage[] player; //유저
}



//--------------------invite player
public class C2S_InviteOrCancel_Player
{
    //邀请 OR 取消
    public bool isInvite; // 초대? 취소
    //目标玩家
    public string aimUID; //타겟플레이어
}

public class S2C_InviteOrCancel_Player
{
    public int result;
}


//---------------条件设定
public class C2S_Guild_Join_Condition
{
    //是否对玩家可见
    public bool isVisible;
    //主profile等级限制
    public int limitLevel;
    //主profile战斗等级限制
    public int limitTownBattleLevel;
    //主profile探险等级
    public int limitQuestLevel;
    //是否自动加入
    public bool isAuto;
}

public class S2C_Guild_Join_Condition
{
    public int result;
}

//---------------------------------------

public class C2S_Guild_NoticeUI
{

}

public class S2C_Guild_NoticeUI
{
    public int result;       //결과값
    public string notice;    //공지사항
    public string push;      //푸쉬 
    public int remaintime;   //남은시간
}

public class C2S_Guild_Send_Notice
{
    public string message;
}

public class S2C_Guild_Send_Notice
{
    public int result;
}

public class C2S_Guild_Send_Push
{
    public string message;
}

public class S2C_Guild_Send_Push
{
    public int result;
    public string message;
    public string senderId;
}



//------------------------------------

//解散
public class C2S_Guild_Dissolve
{

}

public class S2C_Guild_Dissolve
{
    public int result;
}

//------------------------------------聊天系统
//C2S
public class C2S_Guild_Chat_Send
{
    public int type;
    public string sendMsg;
}

//S2C
public class S2C_Guild_Chat_Recv
{
    public int type;
    public string userID;
    public string userName;
    public string recvChatMsg;
    //聊天对象
    public string target;
    public int vip;

	public int pvpGrade;
}
//聊天系统 END

//------------------------------------祭坛系统
//C2S
public class C2S_Guild_Atlar_Info
{
}

//S2C
public class S2C_Guild_Atlar_Info
{
    public int DonateMatrix;		// 祭坛捐赠矩阵
    public int[] BuffID;        // 祭坛BUFF_ID
    public int[] BuffExps;      // 祭坛BUFF经验
}
//祭坛系统 END

//------------------------------------商店系统
//C2S
public class C2S_Guild_ShopInfo
{


}

//S2C
public class S2C_Guild_ShopInfo
{
    public ShopOverrideData[] shopitems;
}

//C2S
public class C2S_Guild_Purchase
{
    public int id;
}

//S2C
public class S2C_Guild_Purchase
{
    public int result;
}

//商店系统 END

//------------------------------------等级系统
//C2S
public class C2S_Guild_Update_Level
{
    public int type;  // 0: Guild자체별, 1:블레싱
    public bool isGem; // 소비 유형. true: gem, false: 자원
}

//S2C
public class S2C_Guild_Update_Level
{
    public int result;
    public int cooltime;
}

//C2S
public class C2S_Guild_Update_Buff
{
    public int type;
    public int times;
}

//S2C
public class S2C_Guild_Update_Buff
{
    public int result;
}
//Buff系统END

//------------------------------------------收到同意通知
public class S2C_Guild_Player_ApplyRecv
{
    public bool isAccept;
    public string GuildID;
    public string GuildName;
}

/// <summary>
/// マジック試練管理者
/// </summary>
public class MagicTrialManager
{
    static MagicTrialManager _instance;

    //--------------------------------------- field
    //--------------------------------------- property

    /// <summary>
    /// get instance
    /// </summary>
    public static MagicTrialManager Instance { get { if (_instance == null) { _instance = new MagicTrialManager(); } return _instance; } }
    public int MaxTrialLevel; // 시련 최고 기록
    /// <summary>
    /// Starts at 1, so CurrentTrialTable looks for RoomID 1 until this is assigned.
    /// </summary>
    public int CurrentRoomId = 1; // 현재 방 id
    int _currentTrialLevel; // 현재 시련 레벨
    public int CurrentTrialLevel
    {
        get
        {
            // Zero means unset. The first read turns it into 1 and stores it, so this never
            // returns 0, and setting 0 only makes the next read return 1 again. Negative values
            // pass through unchanged.
            if (_currentTrialLevel == 0)
            {
                _currentTrialLevel = 1;
            }
            return _currentTrialLevel;
        }
        set
        {
            _currentTrialLevel = value;
        }
    }
    public int CurTrialQuestId
    {
        get
        {
            // The quest id is the level offset by 40000. Level 3 gives 40003, and an unset level
            // gives 40001.
            return 40000 + CurrentTrialLevel;
        }
    } // 현재 시련 퀘스트 아이디

    public int CurrentMonsterStep
    {
        get;
        set;
    }  // monster step

    public int LastTrialRoomId; // 마지막으로 도전한 방 번호
    List<int> _complishedRoomList; // 통과한 방 id 목록
    public List<int> ComplishedRoomList
    {
        get
        {
            // Never returns null. Assigning null only makes the next read create a new empty list.
            if (_complishedRoomList == null)
            {
                _complishedRoomList = new List<int>();
            }
            return _complishedRoomList;
        }
        set
        {
            _complishedRoomList = value;
        }
    }
    public int totalTime; // 클리어에 걸린 총 시간
    System.Collections.Hashtable _complishedRoomHash; // 통과 방 해시
    public System.Collections.Hashtable ComplishedRoomHash
    {
        get
        {
            // Follows the same lazy rule as the list. Hashtable keys and values are object, so
            // readers must cast them.
            if (_complishedRoomHash == null)
            {
                _complishedRoomHash = new System.Collections.Hashtable();
            }
            return _complishedRoomHash;
        }
        set
        {
            _complishedRoomHash = value;
        }
    }  // 통과한 방 해시
    public MagicTrialTableData CurrentTrialTable
    {
        get
        {
            // Array.Find returns null when no table row has this RoomID, so callers must check the
            // result before using it. The whole table is scanned again on every read.
            return System.Array.Find(Table<MagicTrialTableData>.DataList, rhs => rhs.RoomID == Instance.CurrentRoomId);
        }
    }// 현재 시련 테이블

    public MagicTrialTableData LastTrialTable
    {
        get
        {
            // LastTrialRoomId starts at 0, so until it is assigned this returns null unless a row
            // with RoomID 0 exists.
            return System.Array.Find(Table<MagicTrialTableData>.DataList, rhs => rhs.RoomID == Instance.LastTrialRoomId);
        }
    }// 직전 시련 테이블
} // end of class MagicTrialManager

// 시련 시작
// C2S
public class C2S_TrialStart
{
    public int trialIdx; // 시련 인덱스
    public int[] portion; // 특성 적용 수치
    public bool istutorial; // 튜토리얼 확인
}
// S2C
public class S2C_TrialStart
{
    public int result; // 결과값
    public int room; // 방 번호
    public int time; // 총 시간
}
// End of S2C_TrialStart

// 방 입장
// C2S
public class C2S_TrialEnter
{
    public int preroom;
    public int room; // 방 번호
}
// S2C
public class S2C_TrialEnter
{
    public int result; // 결과값
}
// End of S2C_TrialEnter

// 시련 종료
// C2S
public class C2S_TrialEnd
{
    public bool clear; // true: 종료, false: 게임오버
    public int getExp; // 현재 경험치
    public int getGold; // 현재 골드 값
    public int baseExp; // 기존 경험치
    public int baseGold; // 기본 골드 값

}
// S2C
public class S2C_TrialEnd
{
    public int result; // 결과값
    public TrialReward[] rewards; // 보상 배열
}
// End of S2C_TrialEnd

// 보상
public class TrialReward
{
    public int itemId; // 획득한 아이템 아이디
    public int itemCount; // 획득한 아이템 수량
    public int itemType; // 획득한 아이템 타입
}
