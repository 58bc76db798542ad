/*
 * Runs a guild boss battle from the server's start reply to its end reply. Awake registers the two
 * packet handlers. A successful start resets the battle data, starts the battle and loads the
 * "Scuffle" scene. LoadGuildPVPBattleComplete sets up cameras and the party, starts the timer, and
 * after one second creates the boss, whose intro coroutine returns the state to kPlaying. During
 * kPlaying, Update sends the end packet once every hero is dead, and LateUpdate handles click
 * input, the follow camera and forcing zero-HP characters dead. The end reply shows the win or
 * loss result screen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;

public class GuildPVPBattleManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake keeps this slot, but any later instance still registers its own
    /// packet handlers in Awake.
    /// </summary>
    public static GuildPVPBattleManager m_Instance;

    /// <summary>
    /// Camera pitch in degrees. _cameraX is the yaw, and _cameraZoom is the distance along the
    /// camera's local z, negative so the camera sits behind the player.
    /// </summary>
    float _cameraY = 40.0f;
    float _cameraX;
    float _cameraZoom = -10.0f;
    float _defaultCamera;
    GameObject _mainCameraObj;
    GameObject _bossCam;
    GameObject _moveTargetEffect;

    TranScriptTableData m_TranScriptData;

    GuildPVPState m_GuildPVPState;

    Character m_Boss;

    /// <summary>
    /// Holds whatever the Damage setter last stored. Send_Guild_PVP_End reports it, and ResetData
    /// zeroes it.
    /// </summary>
    int m_AllDamage;
    /// <summary>
    /// Boss HP taken from the start reply; SetBossPlus copies it onto the boss once the boss
    /// exists.
    /// </summary>
    int m_CurBossHp;

    public int GuildPVPTotalTime;
    public bool IsShowPVPTime;

    public bool IsAuto;

    public GuildPVPResultUI ResultUI;

    public List<Character> SummonHeroList = new List<Character>();


    public void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }

        // Keeps the starting zoom so LoadGuildPVPBattleComplete can restore it at the start of
        // each battle.
        _defaultCamera = _cameraZoom;

        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_Start, new EventHandler(Recv_Guild_PVP_Start));
        PacketManager.Instance.AddPacket(PacketType.Guild_PVP_End, new EventHandler(Recv_Guild_PVP_End));
    }

    public static GuildPVPBattleManager Instance
    {
        get
        {
            return m_Instance;
        }
    }
    public GuildPVPState GuildPVPState
    {
        get
        {
            return m_GuildPVPState;
        }
    }

    public int Damage
    {
        set
        {
            m_AllDamage = value;
        }
        get
        {
            return m_AllDamage;
        }
    }

    public void ResetData()
    {
        m_Boss = null;
        m_AllDamage = 0;
        GuildPVPTotalTime = 0;
        m_CurBossHp = 0;
        SummonHeroList.Clear();
    }

    /// <summary>
    /// The limit is the Note of the "PlunderMaxPeople" global table entry.
    /// </summary>
    public int GetMaxSummonHeroCount
    {
        get
        {
            return Table<GlobalTableData>.GetProperty("PlunderMaxPeople").Note;
        }
    }

    void Recv_Guild_PVP_Start(CPacket packet)
    {
        S2C_Guild_PVP_Start start = packet.GetBsonPacket<S2C_Guild_PVP_Start>();
        // Result 0 starts the battle. Codes 1 to 5 each show a localized message, and any other
        // code is shown as raw text.
        if (start.result == 0)
        {
            ResetData();
            HeroUIStateGuildPVP.Instance.Hide();
            StartAdventure();
            // This must come after ResetData, which zeroes m_CurBossHp.
            m_CurBossHp = start.CurBossHp;            
        }
        else if (start.result == 1)//主堡等级不满足，不能讨伐
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error7"));
        }
        else if (start.result == 2)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error8"));
        }
        else if (start.result == 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error6"));
        }
        else if (start.result == 4)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_Attaking"));
        }
        else if (start.result == 5)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_End"));
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox("Error Code : " + start.result.ToString());
        }
    }
    public void StartAdventure()
    {

        BattleManager.Instance.StartBattle(BattleTypeEnum.kGuildPvp);	//Sync
        AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kGuildPvp;

        m_Boss = null;

        // Stays kWaitLoading until LoadGuildPVPBattleComplete sets kPlaying, so Update does not
        // check for a wipe while the scene loads.
        m_GuildPVPState = GuildPVPState.kWaitLoading;
        LoadingUI.Instance._bQuestScene = true;
        LoadingUI.Instance.LoadSecene("Scuffle", LoadingUI.LoadingUIState.kGuildPvp);	
    }

    /// <summary>
    /// The scene's main camera is destroyed and replaced by the BattleMainCamera prefab, keeping
    /// the old background colour. The boss-intro camera and the move-point marker are created
    /// inactive.
    /// </summary>
    public void LoadGuildPVPBattleComplete()
    {
        _cameraZoom = _defaultCamera;

        GlobalTable.PreloadEffect();

        _mainCameraObj = Camera.main.gameObject;
        Color backgroundColor = Camera.main.backgroundColor;
        Destroy(_mainCameraObj);

        GameObject mainCameraPrefab = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");

        _mainCameraObj = (GameObject)GameObject.Instantiate(mainCameraPrefab, new Vector3(0, 0, 0), new Quaternion(0f, 0f, 0f, 0f));
        Camera.main.backgroundColor = backgroundColor;

        GameObject bossCamObj = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
        _bossCam = (GameObject)GameObject.Instantiate(bossCamObj, new Vector3(0, 0, 0), new Quaternion(0f, 0f, 0f, 0f));
        _bossCam.SetActive(false);

        GameObject targetEffect = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
        _moveTargetEffect = (GameObject)GameObject.Instantiate(targetEffect);
        _moveTargetEffect.SetActive(false);

        m_GuildPVPState = GuildPVPState.kPlaying;
        ConnectUI.Instance.Show();
        PlayerManager.Instance.CreateGuildPVPPlayerParty();
        AdvQuestUI.Instance.ShowQuestUIPanel();

        AdvQuestUI.Instance.ChangeHeroSlot(PlayerManager.Instance.CurPlayCharacterIdx);

        IsShowPVPTime = true;
        GuildPVPTotalTime = Table<GlobalTableData>.GetProperty("GuildBattle_SingleBattleTime").Note;
        // The boss comes from the quest of the defence the player chose in GuildPVPSelectUI.
        StartCoroutine(CreatePvpBoss(GuildPVPSelectUI.Instance.SelectDefendInfo.QuestID));
    }
    /// <summary>
    /// Waits one second, then loads the monster table file named by the transcript's Type and
    /// instantiates the boss prefab at the origin with the table's rotation. If the prefab fails to
    /// load, no boss is created, but the state still moves to kBossAppear.
    /// </summary>
    public IEnumerator CreatePvpBoss(int questID)
    {
        yield return new WaitForSeconds(1.0f);

        m_TranScriptData = Table<TranScriptTableData>.GetProperty(questID);
        if (m_TranScriptData != null)
        {
            int bossid = m_TranScriptData.BossID;
            int questtype = m_TranScriptData.Type;

            MonsterTable.Instance.ReadFile("MonsterTable_" + questtype);
            MonsterTableData monData = MonsterTable.GetProperty(bossid);
            m_Boss = null;

            MONSTER_TYPE monsterType = (MONSTER_TYPE)monData.MonsterType;

            string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
            GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);

            if (resObj != null)
            {
                GameObject chrObj = (GameObject)GameObject.Instantiate(resObj, Vector3.zero, m_TranScriptData.bossCreationRotate);

                MonsterCharacter mon = chrObj.AddComponent<MonsterCharacter>();

                mon._groupID = 0;
                mon._step = 0;

                mon.LoadMonster(bossid);
                mon.UID = 0;

                mon._bAuto = true;
                mon._isBoss = true;
                mon.IsGuildPVPMode = true;
                mon.ChangeState(CharacterStateType.eHide);

                // A zero vector in the table means the prefab's own scale is kept.
                if (m_TranScriptData.bossCreationScale != Vector3.zero)
                {
                    chrObj.transform.localScale = m_TranScriptData.bossCreationScale;
                }

                // Wall and tutorial objects are not registered with CharacterManager.
                if (monsterType != MONSTER_TYPE.kWallObject
                    && monsterType != MONSTER_TYPE.kTutorialObject)
                {
                        CharacterManager.Instance.AddCharacter(mon);
                }

                // m_Boss is set only when the monster's type is kBoss, and SetBossPlus then reads
                // it.
                if (mon._monsterType == MONSTER_TYPE.kBoss)
                {
                    m_Boss = mon;
                    m_Boss.CharacterAddEffect(EffectID.kBoss_mark, true);
                }

                SetBossPlus();

            }
            SetQuestState(GuildPVPState.kBossAppear);
        }
    }


    /// <summary>
    /// HP comes from the start reply and max HP from the chosen defence. Attack and defence gain
    /// the defence's plus value times a global table Note divided by 10000, and the result is
    /// truncated. Example: a plus of 10 with a Note of 5000 adds 5.
    /// </summary>
    public void SetBossPlus()
    {
        m_Boss._hp = m_CurBossHp;

        m_Boss._maxHp = GuildPVPSelectUI.Instance.SelectDefendInfo.AllHP;

        m_Boss._attack = (int)(m_Boss._attack + GuildPVPSelectUI.Instance.SelectDefendInfo.AttackPlus * Table<GlobalTableData>.GetProperty("GuildTranscrip_BattlePlusAttack").Note / 10000f);

        m_Boss._defence = (int)(m_Boss._defence + GuildPVPSelectUI.Instance.SelectDefendInfo.DefendPlus * Table<GlobalTableData>.GetProperty("GuildTranscrip_BattlePlusDefense").Note / 10000f);
    }

    /// <summary>
    /// kBossAppear starts the BossAppear coroutine by name. States without a case are only stored.
    /// </summary>
    public void SetQuestState(GuildPVPState state)
    {
        m_GuildPVPState = state;

        switch (m_GuildPVPState)
        {
            case GuildPVPState.kBossAppear:
                StartCoroutine("BossAppear");
                break;
            case GuildPVPState.kMonsterAppear:
                StartCoroutine("MonsterAppear");
                break;
        }
    }

    /// <summary>
    /// Plays the boss-death camera animation, then polls every 0.01 s until the boss is gone or
    /// inactive before switching back to the main camera.
    /// </summary>
    IEnumerator BossDeadCamPlay()
    {
        _bossCam.SetActive(true);
        _mainCameraObj.SetActive(false);
        Animation camAni = _bossCam.GetComponent<Animation>();
        camAni.Play("MiddleBoss_Die01");
        while (m_Boss != null && m_Boss.gameObject != null && m_Boss.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.01f);
        }
        _mainCameraObj.SetActive(true);
    }

    void SetSummonHeroDie()
    {
        for (int i = 0; i < SummonHeroList.Count; i++)
        {
            // Null entries are skipped.
            if (SummonHeroList[i] != null)
            {
                SummonHeroList[i].ChangeState(CharacterStateType.eDead);
            }
        }
    }

    /// <summary>
    /// Hides the battle UI and every character, then shows the intro panel with the quest's
    /// dialogue and the boss's name and icon. It plays the boss camera animation to its end,
    /// restores the characters and UI, and sets the state back to kPlaying.
    /// </summary>
    IEnumerator BossAppear()
    {
        AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
        AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
        AdvQuestUI.Instance.castleHero.gameObject.SetActive(false);
        AdvQuestUI.Instance.PlaceInfoHide();
        BossAppearUI.Instance.Show();

        QuestTableData tempdata = Table<QuestTableData>.GetProperty(m_TranScriptData.Type);
        if (tempdata != null)   //다이얼로그ID
        {
            BossAppearUI.Instance.SetBossString(tempdata.BossAppearDialogue);
        }

        MonsterCharacter bossCharacter = m_Boss as MonsterCharacter;
        if (bossCharacter != null)
        {
            BossAppearUI.Instance.SetBossName(bossCharacter.Data.Name);
            BossAppearUI.Instance.SetBossIcon(bossCharacter.Data.IconID);
            // The sound name is the icon ID with its first two characters removed.
            SoundManager.Instance.PlayHeroSound(bossCharacter.Data.IconID.Remove(0, 2));
        }
        CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eHide);

        if (m_Boss != null)
        {
            m_Boss.ChangeState(CharacterStateType.eShow);
            m_Boss.ChangeState(CharacterStateType.eWait);

            _mainCameraObj.SetActive(false);
            _bossCam.SetActive(true);

            // The camera is parented to the boss and zeroed locally, so the animation plays
            // relative to the boss wherever it stands.
            _bossCam.transform.parent = m_Boss.gameObject.transform;
            _bossCam.transform.localPosition = new Vector3(0, 0, 0);
            _bossCam.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);

            Animation camAni = _bossCam.GetComponent<Animation>();
            string aniName = "MiddleBoss_A";
            camAni.Play(aniName);
            m_Boss.PlayAnimation("appear");

            while (camAni.IsPlaying(aniName))
            {
                yield return new WaitForSeconds(0.01f);
            }
        }
        CharacterManager.Instance.SetAllCharacterPrevState();
        m_Boss._bossHpBar.Show();
        _bossCam.SetActive(false);
        _mainCameraObj.SetActive(true);
        CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);

        SetQuestState(GuildPVPState.kPlaying);

        AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
        AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
        AdvQuestUI.Instance.castleHero.gameObject.SetActive(true);
        AdvQuestUI.Instance.UpdateAutoPlayEffect();
        AdvQuestUI.Instance.ChangeHeroSlot(PlayerManager.Instance.CurPlayCharacterIdx);
        BossAppearUI.Instance.Hide();
    }

    /// <summary>
    /// Send_Guild_PVP_End sets kEnd, so this wipe check fires once per battle. The summoned heroes
    /// and a living friend hero are then killed too.
    /// </summary>
    void Update()
    {
        if (m_GuildPVPState == GuildPVPState.kPlaying)
        {
            if (PlayerManager.Instance.IsAllHeroDead() && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
            {
                Send_Guild_PVP_End();
                SetSummonHeroDie();

                if (PlayerManager.Instance.FriendHero != null && PlayerManager.Instance.FriendHero.IsDead == false)
                {
                    PlayerManager.Instance.FriendHero.ChangeState(CharacterStateType.eDead);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless the current battle is a guild PvP battle. A click is handled only when
    /// the player character is not using a skill, dead, stunned, knocked back, moving back or
    /// hidden.
    /// </summary>
    void LateUpdate()
    {
        if (BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kGuildPvp)
        {
            return;
        }

        if ((BattleManager.Instance) && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            if (Main.Instance.onLeftButtonDown == true)
            {
                {
                    Character playerCharacter = PlayerManager.Instance.GetPlayCharacter();
                    // Returning here also skips the camera update and the dead-character sweep for
                    // this frame.
                    if (playerCharacter == null)
                        return;

                    // 정지 혹은 공격중일때만 클릭 이벤트가 발생한다.
                    if (playerCharacter._currentState.StateType != CharacterStateType.eSkill &&
                        playerCharacter._currentState.StateType != CharacterStateType.eDead &&
                        playerCharacter._currentState.StateType != CharacterStateType.eStun &&
                        playerCharacter._currentState.StateType != CharacterStateType.eKnockBack &&
                        playerCharacter._currentState.StateType != CharacterStateType.eMoveBack &&
                        playerCharacter._currentState.StateType != CharacterStateType.eHide)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;
                        Physics.Raycast(ray, out hit);

                        if (hit.collider != null)
                        {
                            Character targetCharacter = hit.collider.GetComponent<Character>();
                            // In joystick mode a click only changes the target to an enemy and
                            // never moves the player. Hits at the exact origin or within 0.3 units
                            // of the player are ignored in both modes.
                            if (GameOptionsUI.Instance.IsJoystick == true)
                            {
                                if (hit.point != Vector3.zero &&
                                    Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit.point) > 0.3f)
                                {
                                    if (targetCharacter != null && targetCharacter._isEnemy == true)
                                    {
                                        if (PlayerManager.Instance.GetPlayCharacter()._target != targetCharacter)
                                        {
                                            PlayerManager.Instance.GetPlayCharacter()._target = targetCharacter;
                                        }

                                    }
                                }
                            }
                            else
                            {
                                if (hit.point != Vector3.zero && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit.point) > 0.3f)
                                {
                                    // A hit with no Character, such as the ground, moves the
                                    // player there, clears the target and shows the move marker. A
                                    // hit on an enemy targets it and attacks. Clicks on friendly
                                    // characters do nothing.
                                    if (targetCharacter == null)
                                    {
                                        PlayerManager.Instance.GetPlayCharacter().MoveToPoint(hit.point);
                                        PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);
                                        PlayerManager.Instance.GetPlayCharacter()._target = null;


                                        if (_moveTargetEffect)
                                        {
                                            _moveTargetEffect.SetActive(true);
                                            _moveTargetEffect.transform.position = hit.point;
                                        }
                                    }
                                    else if (targetCharacter != null && targetCharacter._isEnemy == true)
                                    {
                                        PlayerManager.Instance.GetPlayCharacter()._target = targetCharacter;
                                        PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eAttack);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 카메라의 Position과 Rotation 을 조정한다.
            {
                // 회전, target을 중심으로 좌표축이 회전한다.
                if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
                {
                    // Example: with a pitch of 40, a yaw of 0 and a zoom of -10, the offset (0,
                    // -0.5, -10) rotates to about (0, 6.05, -7.98). Adding 1 to y puts the camera
                    // about 7.05 above and 7.98 behind the player on z, looking down at 40
                    // degrees.
                    Quaternion rot = Quaternion.Euler(_cameraY, _cameraX, 0);
                    Vector3 pos = rot * new Vector3(0, -0.5f, _cameraZoom) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
                    pos.y += 1;
                    _mainCameraObj.transform.rotation = rot;
                    _mainCameraObj.transform.position = pos;
                }
            }
        }
        // Every frame of a guild PvP battle, any character at zero or less HP that is not yet dead
        // loses its target and is switched to dead.
        for (int i = 0; i < CharacterManager.Instance.GetCharacters().Count; i++)
        {
            if (CharacterManager.Instance.GetCharacters()[i]._hp <= 0 && CharacterManager.Instance.GetCharacters()[i]._currentState != null &&
                CharacterManager.Instance.GetCharacters()[i]._currentState.StateType != CharacterStateType.eDead &&
                CharacterManager.Instance.GetCharacters()[i] != null)
            {
                CharacterManager.Instance.GetCharacters()[i]._target = null;
                CharacterManager.Instance.GetCharacters()[i].ChangeState(CharacterStateType.eDead);
            }
        }
    }

    public void Recv_Guild_PVP_End(CPacket packet)
    {
        S2C_Guild_PVP_End info = packet.GetBsonPacket<S2C_Guild_PVP_End>();
        NativeDebug.LogError(" recv guild pvp end");
        // On result 0, either outcome zeroes the boss HP bar if a boss exists. Codes 1 and 2 show
        // messages, and other codes do nothing.
        if (info.result == 0)
        {
            BattleManager.Instance.EndBattle();
            if (info.IsQuestWin == false)
            {
                ShowGuildPVPFailUI();
            }
            else if (info.IsQuestWin == true)
            {
                ResultUI.Show(true);
            }
            if (m_Boss != null)
            {
                m_Boss._bossHpBar.SetZero();
            }
        }
        else if (info.result == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error7"));
        }
        else if (info.result == 2)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error6"));
        }
    }

    public void ShowGuildPVPFailUI()
    {
        CharacterManager.Instance.SetAllCharacterWaitFree();
        ResultUI.Show(false);
    }

    /// <summary>
    /// Negative input counts as 0. Example: 3725 gives "01:02:05" and 125 gives "02:05". Exactly
    /// 3600 takes the minutes branch and gives "60:00".
    /// </summary>
    public string QuestShowTime(int totalSec)
    {
        if (totalSec <= 0)
        {
            totalSec = 0;
        }
        string time = string.Empty;

        if (totalSec > 3600)
        {
            int hour = totalSec / 3600;
            int min = (totalSec - 3600 * hour) / 60;
            int sec = (totalSec - 3600 * hour) % 60;
            time = hour.ToString().PadLeft(2, '0') + ":" + min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
        }
        else
        {
            int min = totalSec / 60;
            int sec = (totalSec - 60 * min) % 60;
            time = min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
        }
        return time;
    }

    public void TimeEnd()
    {
        Send_Guild_PVP_End();
    }

    /// <summary>
    /// Frees all characters and sets kEnd before sending, which stops Update from sending again.
    /// The packet carries the accumulated damage and the selected boss type.
    /// </summary>
    public void Send_Guild_PVP_End()
    {
        CharacterManager.Instance.SetAllCharacterWaitFree();

        m_GuildPVPState = GuildPVPState.kEnd;

        CPacket packet = new CPacket();
        C2S_Guild_PVP_End info = new C2S_Guild_PVP_End();

        info.Damage = m_AllDamage;
        info.BossType = GuildPVPSelectUI.Instance.CurSelectBossType;

        packet.AddBsonPacket(info, PacketType.Guild_PVP_End);
        ClientSocket.Instance.SendPacketWaitRequest(packet);

        NativeDebug.LogError(" send guild pvp end");
        
    }
}
