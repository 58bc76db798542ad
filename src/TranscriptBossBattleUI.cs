/*
 * Drives the raid battle screen. Start registers handlers for score-update and gem-summon packets.
 * Each score update is kept in Transcript_Battle_UpdateScore and refreshes the boss, monster, wave
 * and room-point labels and the ten rank rows; ShowTranscriptBattleFinish later hands those cached
 * scores to the result panel. Hide drops the cache, so the next RefreshRankSlot starts a new one.
 * Party slot buttons switch the controlled hero through PlayerManager, reordering and
 * repositioning the slots, while the back button asks for confirmation before a cancel packet goes
 * out over the arena socket.
 */
using UnityEngine;
using System;

// 대천사 레이드 진행 화면.
public class TranscriptBossBattleUI : MonoBehaviour
{
    public UIPanel _questUIPanel;

    /// <summary>
    /// Heroes per town object; a town type's two heroes occupy consecutive entries of
    /// _battleHeroSlotUI.
    /// </summary>
    const int kMaxTownObjectHero = 2;

    public UILabel LabelTimeCount;
    public UILabel LabelRoomTitle;

    public UILabel LabelCurMonster;
    public UILabel LabelCurBoss;
    public UILabel LabelCurWave;
    public UILabel LabelCurRoomPoint;
    public UILabel LabelRoomName;

    public static TranscriptBossBattleUI Instance;

    /// <summary>
    /// Index of the enlarged party slot; SetPartyHeroSlotPosition leaves this slot's position
    /// untouched.
    /// </summary>
    private int _selectHeroIdx = 0;

    /// <summary>
    /// False requests one SetPartyHeroSlotPosition pass from Update; Show clears it after running
    /// its own pass.
    /// </summary>
    private bool _isHeroPartySlotPositionUpdate = false;

    public GameObject _positionBuffToolTip;
    public GameObject _prefabBuffToolTip;

    public BattleBuffToolTip _battleBuffToolTipUI;

    public BattleHeroSlotUI[] _battleHeroSlotUI;
    public GameObject castleHero;
    public int _heroSlotUseCount;
    public bool _waitUseHeroSlot;

    public SkillButton[] _skillButton;
    public SkillButton _accessorySkillButton;

    public UITable _partyHeroSlotTable;
    public PartyHeroSlot[] _partyHeroSlot;

    public TranscriptBossBattleRankSlotUI[] RankSlotUIs;

    public GameObject ObjQuitBtn;

    /// <summary>
    /// Last score packet received, or the one RefreshRankSlot built; null after Hide.
    /// </summary>
    public S2C_Transcript_Battle_UpdateScore Transcript_Battle_UpdateScore;
    
    void Awake()
    {
        // Only the first instance becomes Instance and hides itself.
        if (Instance == null)
        {
            Instance = this;
            Hide();
        }
    }

    void Start()
    {
        LabelTimeCount.gameObject.SetActive(false);

        PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_UpdateScore, new EventHandler(Recv_Transcript_Battle_UpdateScore));

        PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_UseGemSummon, new EventHandler(Recv_Transcript_Battle_UseGemSummon));
    }


    /// <summary>
    /// Sets the shared left-button flag only when a playable character exists.
    /// </summary>
    void OnTownBattleMouseDown()
    {
        if (Main.Instance != null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
        {
            Main.Instance.onLeftButtonDown = true;
        }        
    }

    public void RefreshRoomName()
    {
        if (TranscriptBossInfo.Instance.CurTranscriptData == null)
            return;

        LabelRoomTitle.text = TranscriptBossInfo.Instance.CurTranscriptData.RoomName;

        // The quit button shows only when the grade's last decimal digit is 7: grade 17 shows it,
        // grade 12 hides it.
        ObjQuitBtn.SetActive(TranscriptBossInfo.Instance.CurTranscriptData.Grade % 10 == 7);
    }

    public void RefreshRankSlot(TranscriptHeroScore[] scores)
    {
        // With no cached packet, one is created around these scores so ShowTranscriptBattleFinish
        // has data to read.
        if (Transcript_Battle_UpdateScore == null)
        {
            Transcript_Battle_UpdateScore = new S2C_Transcript_Battle_UpdateScore();
            Transcript_Battle_UpdateScore.UserScores = scores;
        }
        if (scores != null)
            Array.Sort(scores, (rsh, dest) => dest.score.CompareTo(rsh.score));
        int i = 0;
        if (scores != null)
        {
            int scorecount = scores.Length;

            // More than ten scores are logged, and the rows are left unchanged.
            if(scorecount > 10)
            {
                NativeDebug.LogError("the player > 10");
                return;
            }

            for (i = 0; i < scorecount; i++)
            {
                RankSlotUIs[i].Show();
                RankSlotUIs[i].SetSlot(scores[i], i);
            }
        }
        // i continues from the last filled row, so with three scores rows 3–9 are hidden, and null
        // scores hide all ten. RankSlotUIs needs at least ten entries.
        for ( ; i < 10; i++)
            RankSlotUIs[i].Hide();
    }

    public void RefreshBattleInfo(int bosscount, int moncount, int wave, int point)
    {
        LabelCurBoss.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCurBossCount"), bosscount);
        LabelCurMonster.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCurMonsCount"), moncount);
        LabelCurWave.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCurWaves"), wave);
        LabelCurRoomPoint.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCurRoomPoint"), point);
    }

    // Update is called once per frame
    void Update()
    {
        // Runs the slot position pass once on the first frame after Show, on top of the pass Show
        // runs directly.
        if (_isHeroPartySlotPositionUpdate == false)
        {
            _isHeroPartySlotPositionUpdate = true;
            SetPartyHeroSlotPosition();
        }
    }

    public void Show()
    {
        // Clears any pending left-button press before the screen appears.
        Main.Instance.onLeftButtonDown = false;

        this.gameObject.SetActive(true);
 
        SetPartyHeroSlotPosition();
        _isHeroPartySlotPositionUpdate = false;
        _heroSlotUseCount = 0;
        _waitUseHeroSlot = false;

        // The buff tooltip is instantiated on the first Show only; later calls reuse it and just
        // reapply the potion buff.
        if (_battleBuffToolTipUI == null)
        {
            if(_positionBuffToolTip != null && _prefabBuffToolTip != null)
            {
               GameObject objBuffTooltip = NGUITools.AddChild(_positionBuffToolTip, _prefabBuffToolTip);
                if (objBuffTooltip != null)
                {
                    _battleBuffToolTipUI = objBuffTooltip.GetComponent<BattleBuffToolTip>();
                }
            }
        }

        if (_battleBuffToolTipUI != null)
        {
            _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kTranscriptBoss);
        }
        
        // The room label combines the selected quest's name with the room index stored when the
        // room was joined.
        LabelRoomName.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossRoom"), TranscriptBossUI.Instance.CurSelectQuestData.Name, TranscriptBossInfo.Instance.CurRoomIdx);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);

        // Dropping the cache means the next RefreshRankSlot or score packet starts a fresh one.
        Transcript_Battle_UpdateScore = null;

    }

    public void OnSkill1()
    {
        PlayerManager.Instance.SingleUseSkill(1);
    }

    public void OnSkill2()
    {
        PlayerManager.Instance.SingleUseSkill(2);
    }

    public void OnSkill3()
    {
        PlayerManager.Instance.SingleUseSkill(3);
    }

    public void OnSkill4()
    {
        PlayerManager.Instance.SingleUseSkill(4);
    }

    public void OnAccessorySkillClick()
    {
        PlayerManager.Instance.UseSkillAccessorySkill();
    }
    public void GoBack()
    {
        Hide();
        TownInfo.Instance.LoadTownWithTranscriptBossLobby();
    }

    public void OnBackButtonClick()
    {
        {
            // The message box gets this object and the method name Send_Transcript_Battle_Cancel
            // as the confirm action.
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossQuit"), gameObject, "Send_Transcript_Battle_Cancel");
        }
    }

    public void SetTranscriptHeroSlot(int index, HeroInfo heroInfo)
    {
        _battleHeroSlotUI[index].SetHeroInfo(heroInfo, 0);
    }

    public void InitTranscriptBattleHeroSlot()
    {
        // No hero slots are assigned during the scenario tutorial.
        if (ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
            return;
        {
            // Walks town object types from kTree while the enum value is below 6, two heroes each.
            for (TownObjectTypeEnum type = TownObjectTypeEnum.kTree; (int)type < 6; ++type)
            {
                int[] heroIds = HeroInven.Instance.GetPlaceHerosFromTownObjectType(type);

                for (int index = 0; index < kMaxTownObjectHero; ++index)
                {
                    if (heroIds != null && heroIds[index] != 0)
                    {
                        HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heroIds[index]);
                        if (heroInfo != null)
                        {
                            // The slot index is (type value − 1) × 2 + index, so a type valued 3
                            // with index 1 fills slot 5. If the hero lookup fails, the slot keeps
                            // its previous content.
                            SetTranscriptHeroSlot(((int)type - 1) * kMaxTownObjectHero + index, heroInfo);
                        }
                    }
                    else
                    {
                        // A missing list or a zero hero ID clears the slot. A non-null list must
                        // hold at least two IDs.
                        SetTranscriptHeroSlot(((int)type - 1) * kMaxTownObjectHero + index, null);
                    }
                }
            }
        }
    }

    public void SetHeroSlotActive(int heroCount)
    {
        // The first heroCount slots are shown: with 3 heroes and 5 slots, slots 0–2 are on and 3–4
        // are off.
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (i < heroCount)
            {
                _partyHeroSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _partyHeroSlot[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetPartyHeroSlotPosition()
    {
        // Resets local Y to 0 for every slot except the selected one, which keeps its current
        // offset; X and Z are kept.
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (_selectHeroIdx != i)
            {
				_partyHeroSlot[i].gameObject.transform.localPosition = new Vector3(_partyHeroSlot[i].gameObject.transform.localPosition.x, 0, _partyHeroSlot[i].gameObject.transform.localPosition.z);
            }
        }
    }

    public void ChangeHeroSlot(int selectIdx)
    {
        _selectHeroIdx = selectIdx;

        // Inactive slots are skipped and keep their old names.
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (_partyHeroSlot[i].gameObject.activeSelf == false)
                continue;

            // The selected slot is renamed 0PartyHeroSlot and the others (i+1)PartyHeroSlot, so a
            // name-sorted table places the selected slot first. Selecting slot 2 of 3 gives slot 0
            // "1PartyHeroSlot", slot 1 "2PartyHeroSlot" and slot 2 "0PartyHeroSlot".
            if (selectIdx == i)
            {
                _partyHeroSlot[i].ScaleUp();
                _partyHeroSlot[i].name = string.Format("0PartyHeroSlot");
            }
            else
            {
                _partyHeroSlot[i].ScaleDown();
                _partyHeroSlot[i].name = string.Format("{0}PartyHeroSlot", 1+i);
            }
        }

        // The layout is redone and Y offsets reset before PlayerManager switches the controlled
        // hero.
        _partyHeroSlotTable.Reposition();
        SetPartyHeroSlotPosition();
        PlayerManager.Instance.TranscriptBossChangeCharacter(selectIdx);
    }

    public void SetPartyHeroSlot(HeroCharacter hero, int heroIdx)
    {
        _partyHeroSlot[heroIdx].SetHero(hero, heroIdx);
    }

    public void ShowTranscriptBattleFinish(int roomscore)
    {
        // Adds the room score to the first entry, which holds the top score once RefreshRankSlot
        // has sorted the array. Needs a cached packet with at least one score.
        Transcript_Battle_UpdateScore.UserScores[0].score += roomscore;
        TranscriptBossBattleResultUI.Instance.Show(Transcript_Battle_UpdateScore.UserScores);
    }

    public void Send_Transcript_Battle_Cancel()
    {
        CPacket packet = new CPacket();

        C2S_Transcript_Battle_Cancel data = new C2S_Transcript_Battle_Cancel();
        // Identifies the battle by the current arena and quest user IDs; the packet goes out on
        // the arena socket, not the lobby client socket.
        data.CurArenaID = TranscriptBossInfo.Instance.CurArenaID;
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;

        packet.AddBsonPacket<C2S_Transcript_Battle_Cancel>(data, PacketType.Transcript_Battle_Cancel);

        ArenaSocket.Instance.SendPacket(packet);
    }

    public void Recv_Transcript_Battle_UpdateScore(CPacket packet)
    {
        // The cache is replaced even when result is nonzero; only zero refreshes the labels and
        // rank rows.
        Transcript_Battle_UpdateScore = packet.GetBsonPacket<S2C_Transcript_Battle_UpdateScore>();

        if (Transcript_Battle_UpdateScore.result == 0)
        {
            RefreshBattleInfo(Transcript_Battle_UpdateScore.CurBossCount, Transcript_Battle_UpdateScore.CurMonsterCount, Transcript_Battle_UpdateScore.CurWaves, Transcript_Battle_UpdateScore.CurRoomPoint);
            RefreshRankSlot(Transcript_Battle_UpdateScore.UserScores);
        }
        else
        {
            NativeDebug.LogError("result error : " + Transcript_Battle_UpdateScore.result );
        }

    }

    public void ResetSkillButton()
    {
        // Null entries are skipped.
        for (int i = 0; i < _skillButton.Length; i++)
        {
            if (_skillButton[i] != null)
            {
                _skillButton[i].ResetCoolTime();
            }
        }

        if (_accessorySkillButton != null)
        {
            _accessorySkillButton.ResetCoolTime();
        }
    }

    public void SetQuestHeroSlotActive(int heroCount)
    {
        // Same rule as SetHeroSlotActive: the first heroCount slots are active.
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (i < heroCount)
            {
                _partyHeroSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _partyHeroSlot[i].gameObject.SetActive(false);
            }
        }
    }

    public void ResponUpdateHeroSlot()
    {
        // Fixed at 0, so slot 0 returns to normal scale and every other active slot is scaled
        // down. Unlike ChangeHeroSlot, nothing is renamed and no character switch happens.
        int _curSelectHero = 0;

        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (_partyHeroSlot[i].gameObject.activeSelf == false)
                continue;

            if (_curSelectHero == i)
            {
                _partyHeroSlot[i].ScaleNomal();
            }
            else
            {
                _partyHeroSlot[i].ScaleDown();
            }
        }

        _partyHeroSlotTable.Reposition();
    }

    private void Recv_Transcript_Battle_UseGemSummon(CPacket packet)
    {
        S2C_Transcript_Battle_UseGemSummon recvData = packet.GetBsonPacket<S2C_Transcript_Battle_UseGemSummon>();

        // Result 0 marks the first slot whose hero table ID matches as used. Results 1 and 2 show
        // the not-enough-gem and max-use messages, and other codes do nothing.
        if (recvData.result == 0)
        {
            for (int i = 0; i < _battleHeroSlotUI.Length; i++)
            {
                if (_battleHeroSlotUI[i]._info != null && _battleHeroSlotUI[i]._info.hero_table_id == recvData.hero_Id)
                {
                    _battleHeroSlotUI[i].UseHero();
                    break;
                }
            }
        }
        else if (recvData.result == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
        }
        else if (recvData.result == 2)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kMaxUse"));
        }
    }
}
