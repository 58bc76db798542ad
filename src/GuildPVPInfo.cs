/*
 * Client-side state and packet handling for a guild-versus-guild battle mode. Start makes the
 * first instance the shared Instance and registers receive handlers with PacketManager. Each Send_
 * method builds a BSON packet and sends it through ClientSocket, and the matching Recv_ handler
 * either stores the reply or routes its result code to UI screens and message boxes. Schedule
 * checks read day lists and times of day from GlobalTableData. Two coroutines, started and stopped
 * by name, count down a per-target attack timer in m_LastTime and the whole battle window in
 * m_GuildPVPBattleLastTime; when either drops below zero, the attack is ended or the player is
 * prompted to leave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildPVPInfo : MonoBehaviour 
{
    /// <summary>
    /// Last rank reply. It is overwritten on every Guild_PVP_Rank reply, even when result is
    /// nonzero. Its TargetSlotInfo is replaced by the selected slot when a target selection
    /// succeeds, and it is read for the guild name when the attack timer runs out.
    /// </summary>
    public S2C_Guild_PVP_Rank PVPSlotInfos;
    public S2C_Guild_PVP_DefendHeroInfo Guild_PVP_DefendHeroInfo;
    /// <summary>
    /// Slot the player is trying to attack. It is read when the select-target reply arrives, so it
    /// has to be set before that request goes out; while it is null, a successful reply changes
    /// nothing.
    /// </summary>
    public GuildPVPSlotInfo CurSelectTargetSlot;
    /// <summary>
    /// Seconds left on the current target's attack timer, decremented once per second by
    /// CountDownGuildPVPTime.
    /// </summary>
    int m_LastTime;

    private static GuildPVPInfo m_Instance;

    /// <summary>
    /// Seconds left until the battle window's end time; it stays -1 until
    /// StartCountGuildPVPBattleTime computes it.
    /// </summary>
    private int m_GuildPVPBattleLastTime = -1;

    public static GuildPVPInfo Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Start()
    {
        if (null == m_Instance)
        {
            // Only the first instance becomes the shared Instance, but every instance still
            // registers its own handlers below.
            m_Instance = this;
        }

        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_Rank, new EventHandler(Recv_Guild_PVP_Rank));
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_Set_DefendHero, new EventHandler(Recv_Guild_PVP_Set_DefendHero));
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_DefendHeroInfo, new EventHandler(Recv_Guild_PVP_DefendHeroInfo));
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_SelectTarget, new EventHandler(Recv_S2C_Guild_PVP_SelectTarget));
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_Reward, new EventHandler(Recv_Guild_PVP_Reward));
        PacketManager.Instance.AddPacket(PacketType.guild_newwar_reward, new EventHandler(Recv_GuildNewWar_Reward));
    } 

    public Vector3 GetBornPos(int idx)
    {
        // The spawn layout comes from the transcript row for the defend entry currently selected
        // in GuildPVPSelectUI, so that selection must exist before this is called, and idx must be
        // within that row's BornCreationPos.
        TranScriptTableData transcript_data = Table<TranScriptTableData>.GetProperty(GuildPVPSelectUI.Instance.SelectDefendInfo.QuestID);

        if (null != transcript_data)
        {
            return transcript_data.BornCreationPos[idx];
        }

        NativeDebug.LogError("get born pos error");
        return Vector3.zero;
    }

    public bool IsShowPVPReady
    {
        get
        {
            // The ready window opens at the time in StringNote and lasts the number of seconds in
            // GuildBattle_ReadyTime. The start bound is excluded and the end bound included.
            DateTime begin_time = DateTime.Parse(Table<GlobalTableData>.GetProperty("GuildBattle_Ready").StringNote);
            // The day test is a substring match: the day number must appear as a digit in the
            // Note's text, so a Note of 135 matches days 1, 3 and 5.
            if (Table<GlobalTableData>.GetProperty("GuildBattle_Ready").Note.ToString().Contains(((int)GameUtil.GetDayOfWeek()).ToString()) 
                && GameUtil.GetServerTime() > begin_time
                && GameUtil.GetServerTime() <= begin_time.AddSeconds(Table<GlobalTableData>.GetProperty("GuildBattle_ReadyTime").Note))
            {
                return true;
            }
            return false;
        }
    }

    public bool IsShowPVPUI
    {
        get
        {
            // Same digit-in-Note day test as IsShowPVPReady, applied to the NewGuildBattle_Begin
            // row.
            if (!Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").Note.ToString().Contains(((int)GameUtil.GetDayOfWeek()).ToString()))
            {
                return false;
            }
            // StringNote holds a start and an end time of day separated by '|'.
            var time_strs = Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").StringNote.Split('|');
            DateTime now = GameUtil.GetServerTime();
            // Only the server clock's hour, minute and second are kept. DateTime.Parse gives a
            // time-only string the current date, as it does the two bounds, so the comparison is
            // by time of day. With bounds 20:00:00|21:00:00, a server time of 20:30:05 is inside,
            // while exactly 20:00:00 is not, since both checks are strict.
            string timestr = string.Format("{0}:{1}:{2}", now.Hour.ToString(), now.Minute.ToString(), now.Second.ToString());
            DateTime cur_date = DateTime.Parse(timestr);
            if(cur_date > DateTime.Parse(time_strs[0]) && cur_date < DateTime.Parse(time_strs[1]))
            {
                return true;
            }
            return false;
        }
    }

    public void Send_Guild_PVP_Rank(int startpos, int endpos)
    {
        C2S_Guild_PVP_Rank packet_data = new C2S_Guild_PVP_Rank();
        CPacket packet = new CPacket();
        packet_data.startpos = startpos;
        packet_data.endpos = endpos;

        packet.AddBsonPacket<C2S_Guild_PVP_Rank>(packet_data, PacketType.Guild_PVP_Rank);
        // The reply comes back through the handler registered for the same packet type in Start.
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_Guild_PVP_Rank(CPacket packet)
    {
        PVPSlotInfos = packet.GetBsonPacket<S2C_Guild_PVP_Rank>();

        // 0 is success. On any other result the stored reply is still kept, and the player is
        // shown the battle's days and hours instead.
        if (0 == PVPSlotInfos.result)
        {
            GuildPVPUI.Instance.IsRecvRank = true;
            if (!GuildPVPUI.Instance.gameObject.activeInHierarchy)
            {
                GuildPVPUI.Instance.Show();
            }
            GuildUIWithJoin.Instance.HideJoinObj();
        }
        else
        {
            string[] strs = Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").StringNote.Split('|');
            // The message is filled with the day list, with every '0' shown as '7', followed by
            // the start and end times from StringNote.
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_OutTime"), Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").Note.ToString().Replace("0","7"), strs[0], strs[1] ));
        }
    }

    private void Recv_Guild_PVP_Set_DefendHero(CPacket packet)
    {
        S2C_Guild_PVP_Set_DefendHero data = packet.GetBsonPacket<S2C_Guild_PVP_Set_DefendHero>();
        // Results 0 and 2 both re-request quest battle info and defend hero info, so the screens
        // pick up the server's current defenders. Results 1, 3 and 4 show a table message, and any
        // other code is shown raw.
        if (0 == data.result)
        {
            GuildQuestBattleInfo.Instance.Send_Guild_Quest_Battle_Info();
            GuildQuestSelectUI.Instance.Send_Guild_PVP_DefendHeroInfo();

            NativeDebug.LogError("success ");
        }
        else if (1 == data.result)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error7"));
            NativeDebug.LogError("guild error");
        }
        else if (2 == data.result)
        {
            GuildQuestBattleInfo.Instance.Send_Guild_Quest_Battle_Info();
            GuildQuestSelectUI.Instance.Send_Guild_PVP_DefendHeroInfo();
            NativeDebug.LogError("defend hero count limit");
        }
        else if (3 == data.result)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error4"));
        }
        else if (4 == data.result)
        {
            // GuildBattle_ReadyTime is in seconds, since it feeds AddSeconds in IsShowPVPReady, so
            // dividing by 60 puts minutes into the message; for example, 600 becomes 10.
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error5"), 
                (GlobalTable.GetNote("GuildBattle_ReadyTime") / 60)));
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox("Error Code : " + data.result);
        }
    }

    private void Recv_Guild_PVP_DefendHeroInfo(CPacket packet)
    {
        Guild_PVP_DefendHeroInfo = packet.GetBsonPacket<S2C_Guild_PVP_DefendHeroInfo>();
        // The monster list is refreshed only when the reply decodes to an object.
        if (Guild_PVP_DefendHeroInfo != null)
        {
            GuildQuestSelectUI.Instance.updateMonsters();
        }
    }

    private void Recv_S2C_Guild_PVP_SelectTarget(CPacket packet)
    {
        S2C_Guild_PVP_SelectTarget data = packet.GetBsonPacket<S2C_Guild_PVP_SelectTarget>();
        switch (data.result)
        {
            case 0:
                {
                    // A success only takes effect if a target slot was chosen before the request.
                    // That slot's attack time is reset to GuildBattle_Singletiem seconds and it
                    // becomes the rank reply's target, which the UI then shows as the attack slot.
                    if (Instance.CurSelectTargetSlot != null)
                    {
                        Instance.CurSelectTargetSlot.LastTime = Table<GlobalTableData>.GetProperty("GuildBattle_Singletiem").Note;
                        Instance.PVPSlotInfos.TargetSlotInfo = Instance.CurSelectTargetSlot;
                        GuildPVPUI.Instance.SetAttackSlot(Instance.CurSelectTargetSlot);
                        GuildPVPUI.Instance.RefreshUI();
                    }
                }
                break;
            case 1:
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error1"));
                }
                break;
            case 2:
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error2"));
                }
                break;
            case 3:
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error3"));
                }
                break;
            case 4:
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_End"));
                }
                break;
            default:
                {
                    // Codes without their own table message are shown as the raw number.
                    MessageBoxUI.Instance.PushMessageBox("Error Code : " + data.result);
                }
                break;
        }
    }

    public void GuildPVPBattleWinEnd()
    {
        GuildPVPUI.Instance.SetAttackSlot(null);
        // Stopping the attack countdown means no timeout message follows a win.
        this.StopCoroutine("CountDownGuildPVPTime");
    }

    public void GuildPVPStartCountTime()
    {
        m_LastTime = Table<GlobalTableData>.GetProperty("GuildBattle_Singletiem").Note;
        // A coroutine started by name can only be stopped by that same name. Stopping first
        // ensures only one loop decrements m_LastTime; two loops would count it down twice as
        // fast.
        this.StopCoroutine("CountDownGuildPVPTime");
        this.StartCoroutine("CountDownGuildPVPTime");
    }

    public void GuildPVPStartCountLastTime(int time)
    {
        // Resumes the attack timer from a given number of seconds instead of the full table value.
        m_LastTime = time;
        this.StopCoroutine("CountDownGuildPVPTime");
        this.StartCoroutine("CountDownGuildPVPTime");
    }

    IEnumerator CountDownGuildPVPTime()
    {
        // The loop runs while the counter is zero or more, so a start value of N ends after N + 1
        // one-second waits. For example, 3 counts down through 2, 1, 0 and -1, then ends.
        while (m_LastTime >= 0)
        {
            yield return new WaitForSeconds(1.0f);
            --m_LastTime;
        }

        // Reaching here means the attack time ran out, so the end-of-time handling and its message
        // run.
        GuildPVPEndTime();

        GuildPVPUI.Instance.SetAttackSlot(null);
    }

    public void GuildPVPEndTime()
    {
        // This can also be called directly, not only from the countdown, so it stops the timer
        // itself.
        this.StopCoroutine("CountDownGuildPVPTime");
        GuildPVPUI.Instance.SetAttackSlot(null);
        // The message uses GuildMessageTable row 18 with the current target's guild name, so
        // PVPSlotInfos and its TargetSlotInfo must already be set.
        string message = string.Format(Table<GuildMessageTableData>.GetProperty(18).Tip, GuildPVPInfo.Instance.PVPSlotInfos.TargetSlotInfo.GuildName);

        // Inside a guild PVP battle, the quest is moved to its end state, all characters are set
        // waiting, and the message box is given the battle manager's object and the method name
        // ShowGuildPVPFailUI. Anywhere else, only the message is shown.
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            GuildPVPBattleManager.Instance.SetQuestState(GuildPVPState.kEnd);
            CharacterManager.Instance.SetAllCharacterWaitFree();
            MessageBoxUI.Instance.PushMessageBox(message, GuildPVPBattleManager.Instance.gameObject, "ShowGuildPVPFailUI");
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(message);
        }
    }

    /// <summary>
    /// スロット勝利
    /// </summary>
    public void GuildPVPWin()
    {
        // Same teardown as GuildPVPBattleWinEnd, done in the opposite order.
        this.StopCoroutine("CountDownGuildPVPTime");
        GuildPVPUI.Instance.SetAttackSlot(null);
    }

    public void Send_GuildNewWar_Reward()
    {
        CPacket packet = new CPacket();
        C2S_GuildNewWar_Reward packet_data = new C2S_GuildNewWar_Reward();

        packet.AddBsonPacket<C2S_GuildNewWar_Reward>(packet_data, PacketType.guild_newwar_reward);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_GuildNewWar_Reward(CPacket packet)
    {
        S2C_GuildNewWar_Reward data = packet.GetBsonPacket<S2C_GuildNewWar_Reward>();
        // Only success is handled; other results show nothing.
        if (0 == data.result)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AllActivityButton_GetSucceed"));
            GuildUIRank.Instance.SetDisableRewardBtn();
        }
    }

    public void Send_Guild_PVP_Reward()
    {
        CPacket packet = new CPacket();
        C2S_Guild_PVP_Reward packet_data = new C2S_Guild_PVP_Reward();

        // C2S_Guild_PVP_Reward has no fields, so the packet type alone asks for the reward.
        packet.AddBsonPacket<C2S_Guild_PVP_Reward>(packet_data, PacketType.Guild_PVP_Reward);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_Guild_PVP_Reward(CPacket packet)
    {
        S2C_Guild_PVP_Reward data = packet.GetBsonPacket<S2C_Guild_PVP_Reward>();
        // 0 confirms the reward and disables the rank screen's reward button. 1 and 2 map to table
        // messages, and any other code is shown raw.
        if (0 == data.result)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AllActivityButton_GetSucceed"));
            GuildUIRank.Instance.SetDisableRewardBtn();
        }
        else if (1 == data.result)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
        }
        else if (2 == data.result)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error11"));
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox("Error Code : " + data.result);
        }
    }

    public void StartCountGuildPVPBattleTime()
    {
        string[] strs = Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").StringNote.Split('|');
 
        // The battle end is the second time of day in NewGuildBattle_Begin, parsed onto the
        // current date and subtracted from server time, with the seconds truncated to int. For an
        // end of 21:00:00 and a server time of 20:59:30, this gives 30, and the end message
        // appears after 31 one-second waits.
        DateTime utcend = DateTime.Parse(strs[1]);
        m_GuildPVPBattleLastTime = (int)(utcend - GameUtil.GetServerTime()).TotalSeconds ;

        // A negative value means today's end time has already passed, so no countdown starts.
        if (m_GuildPVPBattleLastTime < 0)
            return;

        this.StopCoroutine("CountDownGuildPVPBattleTime");
        this.StartCoroutine("CountDownGuildPVPBattleTime");
    }

    IEnumerator CountDownGuildPVPBattleTime()
    {
        while (m_GuildPVPBattleLastTime >= 0)
        {
            yield return new WaitForSeconds(1.0f);
            --m_GuildPVPBattleLastTime;
        }

        GuildPVPBattleEndTime();
    }

    void GuildPVPBattleEndTime()
    {
        // The message box is given this object and the method name OnBack.
        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_End"), gameObject, "OnBack");
    }

    void OnBack()
    {
        // Guild info is re-requested and the back action runs only while the guild war screen is
        // active.
        if (GuildWar.Instance.gameObject.activeInHierarchy)
        {
            SociatyInfo.Instance.Send_Guild_Info();
            GuildWar.Instance.OnClickBack();
        }
    }
}

/// <summary>
/// One guild's entry in the PVP ranking. LastTime is set to GuildBattle_Singletiem seconds when the
/// slot is selected as the target.
/// </summary>
public class GuildPVPSlotInfo
{
    public string GuildID;
    public int PVPRank;	                            //排名
    public string GuildName;
    public int HeroTableID;                         //発見英雄
    public int DefendNum;                           //守備人数
    public int Level;                               //守備レベル
    public int WinCount;                            //勝利回数
    public int LastTime;	                        //持続時間
    public int PvpScore;                            //個人スコア
    public int AttackScore;                         //攻撃スコア
    public int DefendScore;                         //守備スコア
    public int GuildState 
    {
        get
        {
            // Derived rather than stored: 1 once LastTime is zero or less, 0 while time remains.
            if (LastTime <= 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}

public class C2S_Guild_PVP_Rank
{
    public int startpos;	                //開始ランキング
    public int endpos;  //終了ランキング
}

public class S2C_Guild_PVP_Rank
{
	public int result;	                //0:成功,1:エラー,2:時間変更
    public GuildPVPSlotInfo[] GuildPVPSlots;
    /// <summary>
    /// Replaced on the client by CurSelectTargetSlot after a successful target selection.
    /// </summary>
    public GuildPVPSlotInfo TargetSlotInfo;
    public GuildPVPSlotInfo OwnSlotInfo;
}

public class C2S_Guild_PVP_SelectTarget
{
    public string TargetGuildID;	    //挑戦スロットのGuildID
}

public class S2C_Guild_PVP_SelectTarget
{
	public int result;                  //0:成功,1:エラー,2:ターゲット初期化,3:クエスト20分以内
}

public class C2S_Guild_PVP_TargetInfo
{
    public string TargetGuildID;	    //挑戦スロットのGuildID
}

public class S2C_Guild_PVP_TargetInfo
{
    public int result;	                //0成功,1:エラー
    //TranScriptTable,BossExp,AttPlus,DefPlus,HPPlus
    public Dictionary<int,int> Infos;   //FrostBossInfos info	  
}

public class C2S_Guild_PVP_EnemyDefendInfo
{
    public int BossType;	            //Boss Type Frost=0,Ash = 1,Blattiu = 2
}

public class S2C_Guild_PVP_EnemyDefendInfo
{
	public int result;	                //0:成功,1:エラー
    public int QuestID;                 //TranscripTableID
    public int CurHP;                   //現在体力
    public int AllHP;                   //最大体力
    public int AttackPlus;              //攻撃プラス
    public int DefendPlus;              //防御プラス
    public int HpPlus;                  //体力プラス
}

public class C2S_Guild_PVP_Start
{
    public int[] portion_uids;	        //指定した者のID
    public int BossType;	            //攻撃するBossType
}

public class S2C_Guild_PVP_Start
{
	public int result;                  //0:成功,1:エラー,2:同一チーム
    public int CurBossHp;               //現在Boss体力
}

public class C2S_Guild_PVP_Set_DefendHero
{
    public int BossType;	            //Boss Type
    public long end_time;
}

public class S2C_Guild_PVP_Set_DefendHero
{
	public int result;                  //0:成功,1:エラー,2:もう守る英雄,3:入場指定英雄ない,4:戦闘時間
}

public class C2S_Guild_PVP_End
{
    public int BossType;	            //Boss Type
    public int Damage;                  //ダメージ量
}

public class S2C_Guild_PVP_End
{
    public int result;                  //0:成功,1:エラー
    public bool IsQuestWin;             //クエスト
    public bool IsGuildWin;             //社会勝利有無
    public int LeftBossHp;              //既存体力
}

public class C2S_Guild_PVP_DefendHeroInfo
{ }

public class S2C_Guild_PVP_DefendHeroInfo
{
    /// <summary>
    /// Received into Guild_PVP_DefendHeroInfo, after which the quest select UI updates its
    /// monsters.
    /// </summary>
    public int[] DefendHeroCounts;
}

public class S2C_Guild_PVP_EndBattle
{
    public bool isGuildPVPEnd;  //社会戦終了
}

public class C2S_Guild_PVP_Reward
{}

public class S2C_Guild_PVP_Reward
{
    public int result;
}
