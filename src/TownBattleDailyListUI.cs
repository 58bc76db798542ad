/*
 * Drives the daily town battle list panel: Show copies the shared TownInfo daily list into the
 * enemy slots and builds the two reward rows (the half reward and the all-clear reward) from the
 * player's grade table row. Server flags on TownInfo decide whether each reward button is enabled
 * and its effect is shown. A reward click sends a claim packet with a reward type, and the reply
 * handler registered in Start updates the shared flag and the button together. A refresh click
 * opens a confirmation box that calls SendReflesh by name on this object, with free VIP tickets
 * offered before the paid refresh.
 */
using UnityEngine;

public class TownBattleDailyListUI : MonoBehaviour {

    public static TownBattleDailyListUI Instance;

    public UILabel _staticLabel_Title;

    /// <summary>
    /// Show pairs these slots with daily_list by index, so daily_list must have at least as many
    /// entries as this array.
    /// </summary>
    public TownBattleDailyEnemmySlot[] _enemmySlot;

    public UIButton _button_GetHarfReward;
    public UIButton _button_GetAllClearReward;

    public UILabel[] _staticLabel_toolTip;

    public UILabel _label_Harf_Reward_WinCount;
    public UISprite _sprite_Harf_Reward_ItemIcon;
    public UILabel _label_Harf_Reward_ItemCount;
    public UILabel _staticLabel_GetHarfRward;
    public GameObject _obj_Harf_Fx;

    public GameObject _obj_All_Fx;

    public UILabel _label_All_Reward_WinCount;
    public UISprite _sprite_All_Reward_ItemIcon;
    public UISprite _sprite_All_Reward_HeroFragment;
    public UILabel _label_All_Reward_ItemCount;
    public UILabel _staticLabel_GetAllRward;

    public UILabel _staticLabel_Reflesh;

    public bool _isStartHide = false;

    public UIButton _refleshButton;

    public UIButton _vipRefleshButton;

    public UILabel _vipRefleshLabel;

    /// <summary>
    /// Hide deactivates the object here, so Start, and with it the reward packet registration,
    /// first runs when Show activates the panel.
    /// </summary>
    void Awake() {
        Instance = this;
        Hide();
    }

    void Start() {
        Localization();

        // Reward claim replies arrive through this handler, so claims only update the panel once
        // Start has run.
        PacketManager.Instance.AddPacket(PacketType.Town_Daily_Battle_Get_Reward, Recv_Town_Daily_Battle_Get_Reward);
    }

    void OnEnable() {
        // Runs on every activation, so the tutorial step is offered each time the panel is shown
        // while a tutorial is active.
        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial()) {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownBattleDailyListUI, gameObject);
        }
    }

    /// <summary>
    /// Needs at least three tooltip labels; Show calls this again at its end so the texts are set
    /// even before Start has run.
    /// </summary>
    void Localization() {
        _staticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage("_txtTownBattleInfoDailyList");
        _staticLabel_toolTip[0].text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_Daily_UITip_1");
        _staticLabel_toolTip[1].text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_Daily_UITip_2");
        _staticLabel_toolTip[2].text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_Daily_UITip_3");
    }


    public void Show() {
        gameObject.SetActive(true);

        int winCount = 0;

        for ( int i = 0; i < _enemmySlot.Length; ++i ) {
            _enemmySlot[i].SetInfo(TownInfo.Instance.TownDailyBattleList.daily_list[i]);

            if ( TownInfo.Instance.TownDailyBattleList.daily_list[i].isWin == 1 ) {
                ++winCount;
            }
        }

        // The grade table row supplies both reward tiers: WinCount_1, RewardID_1 and RewardCount_1
        // for the half reward, and the _2 fields for the all-clear reward.
        PlunderListTableData gradeTableData = Table<PlunderListTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id);

        _label_Harf_Reward_WinCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Harf_Reward_WinCount"), gradeTableData.WinCount_1);

        ItemTableData harfRewardItemData = ItemTable.GetProperty(gradeTableData.RewardID_1);

        // AtlasType picks which of the two item atlases holds the icon named by IconID.
        _sprite_Harf_Reward_ItemIcon.atlas = harfRewardItemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;

        _sprite_Harf_Reward_ItemIcon.spriteName = harfRewardItemData.IconID;

        _label_Harf_Reward_ItemCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Harf_Reward_ItemCount"), harfRewardItemData.Name, gradeTableData.RewardCount_1);

        _staticLabel_GetHarfRward.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_GetHarfRward");

        // The server flag is true while the half reward can be claimed; the reply handler sets it
        // false after a successful claim, so a later Show keeps the button disabled.
        _button_GetHarfReward.isEnabled = TownInfo.Instance.TownDailyBattleList.is_get_harf_reward;

        _obj_Harf_Fx.SetActive(TownInfo.Instance.TownDailyBattleList.is_get_harf_reward);

        _button_GetAllClearReward.isEnabled = TownInfo.Instance.TownDailyBattleList.is_get_all_clear_reward;

        _obj_All_Fx.SetActive(TownInfo.Instance.TownDailyBattleList.is_get_all_clear_reward);


        // The all-clear win count reuses the half reward's format key, filled with WinCount_2.
        _label_All_Reward_WinCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Harf_Reward_WinCount"), gradeTableData.WinCount_2);

        ItemTableData allRewardItemData = ItemTable.GetProperty(gradeTableData.RewardID_2);

        // The fragment overlay is hidden first so a hero fragment shown by an earlier Show does
        // not stay visible for a different reward.
        _sprite_All_Reward_HeroFragment.gameObject.SetActive(false);

        _sprite_All_Reward_ItemIcon.atlas = allRewardItemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;

        _sprite_All_Reward_ItemIcon.spriteName = allRewardItemData.IconID;

        if ( allRewardItemData.ItemType == ItemTypeEnum.kHeroFragment ) {

            _sprite_All_Reward_HeroFragment.gameObject.SetActive(true);

            // For hero fragments the first OptionPoint entry is looked up in HeroTable to get the
            // hero icon drawn over the item.
            _sprite_All_Reward_HeroFragment.spriteName = HeroTable.GetProperty(allRewardItemData.OptionPoint[0]).IconID;
        }

        _label_All_Reward_ItemCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Harf_Reward_ItemCount"), allRewardItemData.Name, gradeTableData.RewardCount_2);

        _staticLabel_GetAllRward.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_GetHarfRward");

        // The labels inside the effect objects are optional; both get the same claim text when
        // present.
        UILabel label = _obj_Harf_Fx.GetComponentInChildren<UILabel>();
        if (label != null) {
            label.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_GetHarfRward");
        }

        UILabel label2 = _obj_All_Fx.GetComponentInChildren<UILabel>();
        if (label2 != null) {
            label2.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_GetHarfRward");
        }

        // With at least one free VIP ticket only the VIP refresh button shows, with the ticket
        // count; otherwise the normal refresh button shows with its fixed prefix.
        if (TownInfo.Instance.TownDailyBattleList.vip_free_ticket > 0)
        {
            _refleshButton.gameObject.SetActive(false);
            _vipRefleshButton.gameObject.SetActive(true);
            _vipRefleshLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TBReflesh_VIP"),
                TownInfo.Instance.TownDailyBattleList.vip_free_ticket);
        }
        else
        {
            _refleshButton.gameObject.SetActive(true);
            _staticLabel_Reflesh.text = "x5   " + InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtBtnEnemyChange");
            _vipRefleshButton.gameObject.SetActive(false);
        }

        Localization();
    }

    /// <summary>
    /// Besides hiding, this clears _isStartHide and re-enables the town battle mode buttons when
    /// that UI exists.
    /// </summary>
    public void Hide() {
        gameObject.SetActive(false);
        _isStartHide = false;
        if (TownBattleModeUI.Instance != null)
        {
            TownBattleModeUI.Instance.SetButtons(true);
        }
    }

    /// <summary>
    /// Unlike Hide, this sets _isStartHide and leaves the mode UI buttons untouched.
    /// </summary>
    public void StartHide() {
        _isStartHide = true;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Three outcomes: with every battle won only an information box appears; with a free VIP
    /// ticket a free-refresh confirmation appears; otherwise the confirmation shows the cost from
    /// the PlunderListChange global row. Both confirmations call SendReflesh by its string name, so
    /// renaming it breaks them.
    /// </summary>
    public void RefleshClick() {
        if (IsAllClear()) {
            MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("TBDailyListAllClear"));
        }
        else if (TownInfo.Instance.TownDailyBattleList.vip_free_ticket > 0) {
            MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("RefreshOpponentFree"),
                    gameObject,
                    "SendReflesh",
                    InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok")
                    );
        }
        else {
            MessageBoxUI.Instance.PushMessageBox(
                    string.Format(InGameMessageTable.GetPropertyFromLanguage("TownDailyBattleListReflesh.Question"), Table<GlobalTableData>.GetProperty("PlunderListChange").Note),
                    gameObject,
                    "SendReflesh",
                    InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok")
                    );
        }
    }

    /// <summary>
    /// Returns true for an empty list, since no entry fails the isWin == 1 test.
    /// </summary>
    bool IsAllClear() {
        for (int i = 0; i < TownInfo.Instance.TownDailyBattleList.daily_list.Length; ++i) {

            if (TownInfo.Instance.TownDailyBattleList.daily_list[i].isWin != 1) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The refresh request carries no fields; the connecting overlay stays up while the request
    /// waits for its reply.
    /// </summary>
    void SendReflesh() {
        CPacket sendPacket = new CPacket();

        C2S_Town_Daily_Battle_List_Reflesh packet = new C2S_Town_Daily_Battle_List_Reflesh();

        sendPacket.AddBsonPacket(packet, PacketType.Town_Daily_Battle_List_Reflesh);

        ClientSocket.Instance.SendPacketWaitRequest(sendPacket);

        ConnectUI.Instance.Show();
    }



    /// <summary>
    /// Reward type 0 claims the half reward; the reply comes back in
    /// Recv_Town_Daily_Battle_Get_Reward.
    /// </summary>
    public void GetHarfRewardClick()
    {
        CPacket sendPacket = new CPacket();

        C2S_Town_Daily_Battle_Get_Reward sendData = new C2S_Town_Daily_Battle_Get_Reward();

        sendData.reward_type = 0;

        sendPacket.AddBsonPacket(sendData, PacketType.Town_Daily_Battle_Get_Reward);

        ClientSocket.Instance.SendPacketWaitRequest(sendPacket);

        ConnectUI.Instance.Show();
    }

    /// <summary>
    /// Reward type 1 claims the all-clear reward, through the same packet type as the half reward.
    /// </summary>
    public void GetAllRewardClick()
    {
        CPacket sendPacket = new CPacket();

        C2S_Town_Daily_Battle_Get_Reward sendData = new C2S_Town_Daily_Battle_Get_Reward();

        sendData.reward_type = 1;

        sendPacket.AddBsonPacket(sendData, PacketType.Town_Daily_Battle_Get_Reward);

        ClientSocket.Instance.SendPacketWaitRequest(sendPacket);

        ConnectUI.Instance.Show();
    }

    void Recv_Town_Daily_Battle_Get_Reward(CPacket packet)
    {
        // The overlay shown by the claim clicks is hidden first, whatever the result.
        ConnectUI.Instance.Hide();

        S2C_Town_Daily_Battle_Get_Reward recvData = packet.GetBsonPacket<S2C_Town_Daily_Battle_Get_Reward>();

        // Each success result clears only its own TownInfo flag, disables its button and hides its
        // effect; kAlreadyGetReward only shows a message, and any other code is shown raw in an
        // error box.
        switch ( (TownDailyBattleGetRewardResult)recvData.result ) {
            case TownDailyBattleGetRewardResult.kSuccess_Harf_Reward:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownDailyBattleGetRewardResult.kSuccess_Harf_Reward"));

                TownInfo.Instance.TownDailyBattleList.is_get_harf_reward = false;

                _button_GetHarfReward.isEnabled = TownInfo.Instance.TownDailyBattleList.is_get_harf_reward;

                _obj_Harf_Fx.SetActive(false);
                break;

            case TownDailyBattleGetRewardResult.kSuccess_AllClear_Reward:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownDailyBattleGetRewardResult.kSuccess_AllClear_Reward"));

                TownInfo.Instance.TownDailyBattleList.is_get_all_clear_reward = false;

                _button_GetAllClearReward.isEnabled = TownInfo.Instance.TownDailyBattleList.is_get_all_clear_reward;

                _obj_All_Fx.SetActive(false);
                break;

            case TownDailyBattleGetRewardResult.kAlreadyGetReward:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownDailyBattleGetRewardResult.kAlreadyGetReward"));
                break;

            default:
                MessageBoxUI.Instance.PushMessageBox(string.Format("Error[{0}]", recvData.result));
                break;
        }
    }
}
