/*
 * Runs the raid lobby. TranscriptBossUI loads the quest rows of Type 2, expects eight, and shows
 * four at a time in BossSlots according to the difficulty tab. Clicking a boss slot checks the
 * account level, records the quest ID in both TranscriptBossUI and TranscriptBossInfo, then
 * requests the room list. SetInfo turns the stored reply into room slots, reusing slots already
 * created. Room slots and the create button check the team and the remaining tries before sending
 * join or create requests that wait for a reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TranscriptBossInfoSlotUI : MonoBehaviour
{
    public UILabel LabelName;
    public UILabel LabelLevel;
    public UISprite SpriteMonster;
    public UISprite SpriteSelect;
    public UISprite SpriteBackground;

    /// <summary>
    /// Quest row shown by this slot; after SetSlot(null) it is null, which disables clicks and the
    /// level tint.
    /// </summary>
    private QuestTableData m_Data;

    public void SetSlot(QuestTableData questData)
    {
        m_Data = questData;
        // A null row returns before the labels change, so the old text stays visible.
        if (m_Data == null)
            return;

        LabelName.text = m_Data.Name;
        LabelLevel.text = string.Format("LV{0}", m_Data.LevelLimit);
        SpriteMonster.spriteName = m_Data.QuestIcon;
        // The highlight is on when this row's ID is the currently selected quest.
        SetSelectSprite(TranscriptBossUI.Instance.GetQuestType == m_Data.ID);

        SetSlotLevelLimit();
    }

    public void SetSlotLevelLimit()
    {
        if (m_Data == null || SpriteBackground == null)
            return;
        // Below the level limit the background is dimmed to black at 0.53 alpha; otherwise it is
        // plain white.
        if (UserInfo.Instance.UserInfoData.accountInfo.level < m_Data.LevelLimit)
        {
            SpriteBackground.color = Color.black;
            SpriteBackground.alpha = 0.53f;
        }
        else
        {
            SpriteBackground.color = Color.white;
            SpriteBackground.alpha = 1f;
        }
    }

    public void OnClickSlot()
    {
        if (m_Data == null)
            return;

        // A locked quest only shows the level message, and the selection and room request are
        // skipped.
        if (UserInfo.Instance.UserInfoData.accountInfo.level < m_Data.LevelLimit)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossLevelLimit"), m_Data.LevelLimit));
            return;
        }


        // Order matters: SelectSlot stores the ID in TranscriptBossInfo.CurQuestID, which the
        // request then reads.
        SelectSlot();
        Send_Transcript_Room_Info();
    }

    public void Send_Transcript_Room_Info()
    {
        CPacket packet = new CPacket();

        C2S_Transcript_Room_Info data = new C2S_Transcript_Room_Info();
        data.QuestID = TranscriptBossInfo.Instance.CurQuestID;

        packet.AddBsonPacket<C2S_Transcript_Room_Info>(data, PacketType.Transcript_Room_Info);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void SetSelectSprite(bool isshow)
    {
        // An unselected slot uses 0.01 alpha rather than 0.
        SpriteSelect.alpha = isshow ? 1f : 0.01f;
    }

    private void SelectSlot()
    {
        // SetQuestType first clears the previously selected slot's highlight.
        TranscriptBossUI.Instance.SetQuestType(m_Data.ID);
        TranscriptBossUI.Instance.SetLabelFightNum(m_Data.FightNumber);
        SetSelectSprite(true);
    }
}

public class TranscriptBossRoomSlotUI : MonoBehaviour
{
    public UILabel LabelRoomNum;
    public UILabel LabelCurPeoNum;
    public UILabel LabelCurBossNum;
    public UILabel LabelStarNum;
    public UILabel LabelStaticJoin;
    public UISprite SpriteHero;

    /// <summary>
    /// Room data behind this slot; join requests read its quest ID, room ID and room index.
    /// </summary>
    private TranscriptBossRoomSlotInfo m_Info;

    void Start()
    {
        LabelStaticJoin.text = InGameMessageTable.GetPropertyFromLanguage("TranscriptBossRoomJoin");
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void SetSlot(TranscriptBossRoomSlotInfo slotInfo) // 대천사 레이드.
    {
        m_Info = slotInfo;
        // Null data hides the slot.
        if (m_Info == null)
        {
            Hide();
            return;
        }
        LabelCurPeoNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBoss_PeopleNow"), slotInfo.CurPeoNum);
        // Below 8 joined players, the second label shows the joined count. From 8 up it shows
        // remaining bosses against the quest's BossNum, so 5 joined shows the count and 8 shows
        // bosses.
        if (slotInfo.CurPeoJoinNum < 8)
        {
            LabelCurBossNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBoss_PeopleEnter"), slotInfo.CurPeoJoinNum);
        }
        else
        {
            LabelCurBossNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBoss_Boss Surplus"), slotInfo.CurBossNum, TranscriptBossUI.Instance.CurSelectQuestData.BossNum);
        }
        LabelRoomNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildRome"), slotInfo.RoomIdx);
        SpriteHero.spriteName = TranscriptBossUI.Instance.CurSelectQuestData.QuestIcon;
        Show();
    }

    private void Send_Transcript_Room_Join(bool isdiamond)
    {
        CPacket packet = new CPacket();

        C2S_Transcript_Room_Join data = new C2S_Transcript_Room_Join();
        data.QuestID = m_Info.QuestID;
        data.IsDiamond = isdiamond;
        data.RoomID = m_Info.RoomID;
        // The room ID and index are stored before sending; the battle screen's room label reads
        // CurRoomIdx.
        TranscriptBossInfo.Instance.CurRoomID = m_Info.RoomID;
        TranscriptBossInfo.Instance.CurRoomIdx = m_Info.RoomIdx;

        packet.AddBsonPacket<C2S_Transcript_Room_Join>(data, PacketType.Transcript_Room_Join);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void OnClickJoinBtn()
    {
		if(!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kTranscriptBoss))
		{
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage( "_valueHeroTranscriptBoss_CheckMember" ) );
			return;
		}

        // More than 8 current players leads to a diamond-join prompt (9 does, 8 does not). That
        // path returns before the remaining-tries check.
        if (m_Info.CurPeoNum > 8)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBoss_EnterRome"), this.gameObject, "SendJoinByDiamond");
            return;
        }
		// Zero or fewer remaining tries blocks a normal join.
		if (ChallengeDataInfo.Instance.ChallengeDataInfoInServer.TranscBossTime <= 0) {
			MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage ("TranscriptBossCountFlase"));
			return;
		}
        Send_Transcript_Room_Join(false);
    }

    public void SendJoinByDiamond()
    {
        Send_Transcript_Room_Join(true);
    }

}

public class TranscriptBossUI : MonoBehaviour
{
    public UILabel[] StaticLabels;

    public UILabel LabelFightNum;

    public TranscriptBossInfoSlotUI[] BossSlots;

    public UITable SlotParent;

    public Camera DragCamera;

    QuestTableData[] m_AllTranscriptData;

    List<TranscriptBossRoomSlotUI> m_SlotList = new List<TranscriptBossRoomSlotUI>();

    public TranscriptBossRoomSlotUI RoomSlot;

    /// <summary>
    /// Assigned in Start, so Instance is null until this object's Start has run.
    /// </summary>
    private static TranscriptBossUI m_Instance;

    public int SelectQuestType
    {
        get { return m_SelectQuestType; }
    }

    private int m_DiffcultyType;     //어려움의 타입 (0 == 일반, 1 == 조금 어려운, 한마디로 토벌과 대습격 의 구분점으로 이해 됨.
    private int m_SelectQuestType;   //선택한 퀘스트.


    public static TranscriptBossUI Instance
    {
        get
        {
            return m_Instance;
        }
    }


    /// <summary>
    /// Maps the quest ID's last digit to a row: ID 23 gives 3 − 1, which is index 2.
    /// </summary>
    public QuestTableData CurSelectQuestData
    {
        get
        {
            return m_AllTranscriptData[m_SelectQuestType % 10 - 1];
        }
    }

    void Start()
    {
        if ( m_Instance == null )
            m_Instance = this;


        // Data must load before Hide, which reads the first row.
        this.InitTranscriptData();

        Hide();


        this.Localization();
    }

    private void Localization(){

        // Needs at least four StaticLabels, filled in key order.
        string[] keyStrings = { "TranscriptBossRoomList" , "TranscriptBossPrimary" , "TranscriptBossAdvanced" , "TranscriptBossCreateRoom" };
        for( int i = 0 ; i < keyStrings.Length ; ++i )
        {
            StaticLabels[ i ].text = InGameMessageTable.GetPropertyFromLanguage( keyStrings[ i ] );
        }

    }


    public int GetQuestType
    {
        get { return m_SelectQuestType; }
    }
    public void SetQuestType(int selecttype)
    {
        // Finds the previous quest's slot as ID mod 4, with 0 mapped to slot 3. ID 6 gives 2,
        // which is slot 1; ID 8 gives 0, which is slot 3.
        BossSlots[(m_SelectQuestType % 4 == 0 ? 3 : m_SelectQuestType % 4 - 1)].SetSelectSprite(false);
        m_SelectQuestType = selecttype;

        TranscriptBossInfo.Instance.CurQuestID = selecttype;
    }
    public void SetLabelFightNum(int num)
    {
        LabelFightNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightNumber"), num);
    }

    public void InitTranscriptData()
    {
        // Rows of Type 2 in table order: the first four belong to the primary tab, the next four
        // to the senior tab.
        m_AllTranscriptData = Table<QuestTableData>.TableList.FindAll(rsh => rsh.Type == 2).ToArray();

        // Any count other than eight is logged, and slot setup is skipped.
        if (m_AllTranscriptData.Length != 8)
        {
            NativeDebug.LogError("transcript boss is errro " + m_AllTranscriptData.Length);
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            BossSlots[i].SetSlot(m_AllTranscriptData[i]);
        }

        m_DiffcultyType = 0;
        OnClickPrimaryTab();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTranscriptBoss);
        OnClickPrimaryTab();
        // Clicking the first slot runs its level check and room-list request.
        BossSlots[0].OnClickSlot();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);

		BossSlots[(m_SelectQuestType % 4 == 0 ? 3 : m_SelectQuestType % 4 - 1)].SetSelectSprite(false);
        // After its highlight is cleared, the selection resets to the first row's ID.
        m_SelectQuestType = m_AllTranscriptData[0].ID;

    }

    public void SetInfo()
    {
        // Moves the drag camera back to the origin before filling.
        ResetViewPos();
        int i = 0;
        // Existing slots are refilled first, extra rooms get new slots, and leftovers are hidden.
        // With 5 slots and 3 rooms, slots 0–2 are refilled and 3–4 hidden; with 7 rooms, two slots
        // are added.
        for (; i < TranscriptBossInfo.Instance.Transcript_Room_Info.Slots.Length ; i++)
        {
            if (i < m_SlotList.Count)
            {
                m_SlotList[i].SetSlot(TranscriptBossInfo.Instance.Transcript_Room_Info.Slots[i]);
            }
            else
            {
                AddSlot(TranscriptBossInfo.Instance.Transcript_Room_Info.Slots[i], i);
            }
        }
        for (; i < m_SlotList.Count; i++)
        {
            m_SlotList[i].Hide();
        }
    }

    public void ResetViewPos()
    {
        DragCamera.transform.localPosition = Vector3.zero;
    }

    private void AddSlot(TranscriptBossRoomSlotInfo info, int index)
    {
        // Instantiates a copy of the RoomSlot template under SlotParent and repositions the table
        // after each addition.
        TranscriptBossRoomSlotUI SlotTemp = NGUITools.AddChild(SlotParent.gameObject, RoomSlot.gameObject).GetComponent<TranscriptBossRoomSlotUI>();
        SlotTemp.SetSlot(info);
        m_SlotList.Add(SlotTemp);
        SlotParent.Reposition();
    }

    public void OnClickSeniorTab()
    {
        m_DiffcultyType = 1;
        RefreshUI();
    }

    public void OnClickPrimaryTab()
    {
        m_DiffcultyType = 0;
        RefreshUI();
    }

    public void RefreshUI()
    {
        // Tab 0 loads rows 0–3 and tab 1 loads rows 4–7, both into slots 0–3; row 6 on the senior
        // tab lands in slot 2.
        for (int i = m_DiffcultyType * 4; i < 4 + m_DiffcultyType * 4; i++)
        {
            BossSlots[i - m_DiffcultyType * 4].SetSlot(m_AllTranscriptData[i]);
        }
    }

    // 대(大)천사 레이드.
    public void Send_Transcript_Room_Create()
    {
        CPacket packet = new CPacket();

        C2S_Transcript_Room_Create data = new C2S_Transcript_Room_Create();
        data.QuestID = TranscriptBossInfo.Instance.CurQuestID;

        packet.AddBsonPacket<C2S_Transcript_Room_Create>(data, PacketType.Transcript_Room_Create);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void OnClickCreateRoomBtn()
    {
		// Same team and tries checks as a normal room join, with no diamond path.
		if(!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kTranscriptBoss))
		{
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage( "_valueHeroTranscriptBoss_CheckMember" ) );
			return;
		}
		if (ChallengeDataInfo.Instance.ChallengeDataInfoInServer.TranscBossTime <= 0) {
			MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage ("TranscriptBossCountFlase"));
			return;
		}
        Send_Transcript_Room_Create();
    }
}
