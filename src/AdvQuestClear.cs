/*
 * Runs the card-pick reward screen shown after a quest clear. Show fills a reward pool and starts
 * the Shuffle coroutine, which previews, flips and shuffles up to five cards. SelectBox then
 * handles each click: the free picks set by the star rating come first, and after that
 * OnGetSecondItem charges gems locally for each extra pick and reopens selection. OnOkButtonClick
 * ends the session and sends the summed gem cost to the server if any was spent. ShowWipeOut runs
 * the same flow without input, selecting boxes in order and confirming at once. All these steps
 * share the pick counts, the pool lists and _state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvQuestClear : MonoBehaviour
{
    /// <summary>
    /// Cards per clear. In Show, free and paid picks sum to this; in ShowWipeOut they sum to this
    /// times the wipe-out multiplier.
    /// </summary>
    private const int MaxItemBox = 5;
    private const string kCard_Ani_Idle = "card_idle";
    /// <summary>
    /// Clip names are a suffix with the card count in front, e.g. five remaining cards play
    /// "5card_shuffle".
    /// </summary>
    private const string kCard_Ani_Shuffle = "card_shuffle";
    private const string kCard_Ani_Appear = "card_appear";

    /// <summary>
    /// Flow: normalSelectWait lasts until all free picks are made, then normalSelected. Each paid
    /// pick enters moneySelectWait after OnGetSecondItem and moneySelected after the click.
    /// </summary>
    private enum AdvQuestClearState
    {
        normalSelectWait, normalSelected, moneySelectWait, moneySelected
    }

    public static AdvQuestClear Instance;
    /// <summary>
    /// Boxes used for a normal clear and by SelectBox when the wipe-out multiplier is 1; itemBox
    /// below serves a multiplier of 10.
    /// </summary>
    public QuestRandomBox[] _itemBox;
    public UILabel _selectLabel;
    public UIButton _secondItemGetButton;
    public UIButton _okButton;
    public QuestRandomBox[] itemBox = new QuestRandomBox[30];
    /// <summary>
    /// Count of pool entries already handed out; the next paid pick reads the pool at this index.
    /// </summary>
    public int _getItemCount;
    /// <summary>
    /// These three lists form one reward pool in parallel. The first normalPickTimes entries go to
    /// the free picks; the rest are paid rewards or are shown on unpicked cards.
    /// </summary>
    public List<int> _itemID = new List<int>();
    public List<int> _itemCount = new List<int>();
    public List<string> _itemType = new List<string>();
    public Animation _randomBoxAnimation;
    public UILabel getSecondItem;
    public UILabel confirm;
    /// <summary>
    /// Box indices clicked during free picking, kept without duplicates so a repeated click on one
    /// box does not count twice.
    /// </summary>
    private List<int> boxIndexes = new List<int>();    // 여러번 선택을 위함.
    /// <summary>
    /// Rewards actually granted this session, in pick order, parallel like the pool lists.
    /// </summary>
    public List<int> getItemIDList = new List<int>();
    public List<int> getItemCountList = new List<int>();
    public List<string> getItemTypeList = new List<string>();
    private int normalPickTimes;
    /// <summary>
    /// Paid picks still available; drops by one per paid pick and decides whether the second-pick
    /// button is offered.
    /// </summary>
    private int moneyPickTimes;
    /// <summary>
    /// Also selects the gem price tier in getRewardValue and sizes the index array sent in
    /// OnOkButtonClick.
    /// </summary>
    private int curMoneyPickTimes; // shoot 위해 비용 사용하여 get 한 카드 수.

    /// <summary>
    /// Gems deducted locally this session. A non-zero total makes OnOkButtonClick report it to the
    /// server instead of closing the screen.
    /// </summary>
    private int totalCost = 0;

    public UILabel TimeLabel;

    /// <summary>
    /// Enables the countdown auto-pick in Shuffle; cleared by OnGetSecondItem and set again by Hide
    /// and Awake.
    /// </summary>
    public bool isFirstPick;

    /// <summary>
    /// Cards still on the table. After the free picks finish, normalPickTimes is zeroed, so 2 free
    /// plus 3 paid gives 5 at first and 3 afterwards.
    /// </summary>
    public int RemainPickTimes
    {
        get
        {
            return this.normalPickTimes + this.moneyPickTimes;
        }
    }


    private AdvQuestClearState _state;


    /// <summary>
    /// Keeps the first instance as the singleton and hides it until Show; later copies destroy
    /// their GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            this.gameObject.SetActive(false);
        }
        else
        {
            Destroy(this.gameObject);
        }

        isFirstPick = true;
    }

    /// <summary>
    /// Unregisters the packet handler added in Start and clears Instance so a new screen can become
    /// the singleton.
    /// </summary>
    private void OnDestroy()
    {
        if (PacketManager.Instance != null)
        {
            PacketManager.Instance.RemovePacket(PacketType.Adv_PickCardCost);
        }

        Instance = null;
    }

    void Start()
    {
        // Routes the reply to the gem-cost packet sent by OnOkButtonClick to AdvQuestUI.
        PacketManager.Instance.AddPacket(PacketType.Adv_PickCardCost, new EventHandler(AdvQuestUI.Instance.S2C_AdvPickCardCost));

        if (getSecondItem != null)
        {
            // SelectBox later replaces this text with the gem price of the next paid pick.
            getSecondItem.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestUI_RewardAgain");
            getSecondItem.depth += 1;
        }

        if (confirm != null)
        {
            confirm.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestUI_RewardOK");
        }

        var t_child02 = this.transform.FindChild("GetSecondItemButton/Txt_RewardAgain_static");
        if (t_child02 != null)
        {
            t_child02.GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("JewelReward_Text");
        }
    }

    private void OnEnable()
    {
        // Hides the shard panel whenever this screen turns on, so the two are not shown together.
        if (AdvShardPanelUI.Instance.gameObject.activeSelf)
			AdvShardPanelUI.Instance.gameObject.SetActive (false);
    }

    /// <summary>
    /// Resets per-session state. Show and ShowWipeOut call it before filling the pool because the
    /// lists are only ever appended to. It leaves normalPickTimes and moneyPickTimes untouched, so
    /// callers can set them first.
    /// </summary>
    public void ItemClear()
    {
        _getItemCount = 0;
        this.curMoneyPickTimes = 0;
        this.totalCost = 0;

        this.boxIndexes.Clear();
        _itemType.Clear();
        _itemID.Clear();
        _itemCount.Clear();
        getItemTypeList.Clear();
        getItemIDList.Clear();
        getItemCountList.Clear();
    }

    public void ShowWipeOut(int[] itemID, int[] itemCount, string[] itemType)
    {
        _state = AdvQuestClearState.normalSelectWait;
        // Wipe-out scales the three-star free picks by the run count. If the table gives 2 and
        // there are 10 runs, that is 20 free picks, and paid picks fill the rest up to 5 per run
        // (30 here).
        normalPickTimes = Table<GlobalTableData>.GetProperty("3Star").Note * AdvWipeOut.Instance._wipeOutTime;
        this.moneyPickTimes = AdvQuestClear.MaxItemBox * AdvWipeOut.Instance._wipeOutTime - this.normalPickTimes;

        ItemClear();

        // The input arrays must hold at least RemainPickTimes entries.
        for (int i = 0; i < this.RemainPickTimes; ++i)
        {
            _itemID.Add(itemID[i]);
            _itemCount.Add(itemCount[i]);
            _itemType.Add(itemType[i]);
        }
        this.gameObject.SetActive(true);

        ButtonAllHide();
        // Buttons stay hidden and no click is needed; AutomaticSelectBox makes the picks.
        this.StartCoroutine("AutomaticSelectBox");
    }

    IEnumerator AutomaticSelectBox()
    {
        // Defers selection to the end of the frame in which the screen was activated.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < this.normalPickTimes; ++i)
        {
            // Selects the first normalPickTimes boxes in order. The last call reveals all cards
            // and zeroes normalPickTimes, which ends this loop.
            this.SelectBox(i);
        }
        // totalCost is zero after ItemClear, so this closes the screen and opens the result panel.
        this.OnOkButtonClick();

        // Resets the multiplier so later SelectBox calls use _itemBox again.
        AdvWipeOut.Instance._wipeOutTime = 1;

        TopInfoUI.Instance.Hide();
    }
    
	public void Show(RewardItems[] rewarditem)
	{
        _state = AdvQuestClearState.normalSelectWait;

        // Guild trial and normal clears keep their star rating in different result objects. Both
        // paths set the pick counts before the label reads normalPickTimes.
        if (QuestManager.Instance.IsGuildTrialMode)
        {
            this.InitGuildTrialCardPickTimes();
            _selectLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("StarCountReward_Tip"), AdvQuestUI.Instance.Guild_Trial_End.starRating, normalPickTimes);
        }
        else
        {
            this.InitCardPickTimes();
            _selectLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("StarCountReward_Tip"), AdvQuestUI.Instance._advClear.starRating, normalPickTimes);
        }

        this.ItemClear();

        // Fills the pool from the rewards, which must cover RemainPickTimes entries, and turns
        // each box face down.
        for (int i = 0; i < this.RemainPickTimes; ++i)
        {
            _itemID.Add(rewarditem[i].itemID);
            _itemCount.Add(rewarditem[i].itemCount);
            _itemType.Add(rewarditem[i].itemType);
            _itemBox[i].ShowRandomBox();
        }
        this.gameObject.SetActive(true);

        ButtonAllHide();
        // Buttons stay hidden until SelectBox finishes the free picks.
        this.StartCoroutine("Shuffle");
    }

    /// <summary>
    /// Maps a 1 to 3 star rating to its free pick count from the global table; any other rating
    /// leaves normalPickTimes from the previous session. Paid picks fill the rest of the five
    /// cards.
    /// </summary>
    private void InitCardPickTimes()
    {
        switch (AdvQuestUI.Instance._advClear.starRating)
        {
            case 1:
                this.normalPickTimes = Table<GlobalTableData>.GetProperty("1Star").Note;
                break;
            case 2:
                this.normalPickTimes = Table<GlobalTableData>.GetProperty("2Star").Note;
                break;
            case 3:
                this.normalPickTimes = Table<GlobalTableData>.GetProperty("3Star").Note;
                break;
        }
        this.moneyPickTimes = AdvQuestClear.MaxItemBox - this.normalPickTimes;
    }
    
	/// <summary>
	/// Previews the remaining cards face up, flips and shuffles them, then enables clicks. The
	/// preview reads the pool from _getItemCount on, but a card's preview position does not decide
	/// what it yields, because SelectBox assigns rewards from the pool by pick order.
	/// </summary>
	IEnumerator Shuffle()
	{
        for (int i = 0; i < this.RemainPickTimes; i++)
        {
            _itemBox[i].ShowRandomBoxItem(_itemID[this._getItemCount + i], _itemCount[this._getItemCount + i], _itemType[this._getItemCount + i]);
            _itemBox[i].SetVisibleSelectEffect(false);
            _itemBox[i].ButtonEnable(false);
        }
        _randomBoxAnimation.Play(string.Format("{0}{1}", this.RemainPickTimes, kCard_Ani_Appear));
        // Polls every 0.1 s until the clip ends, then holds the preview for one more second.
        while (_randomBoxAnimation.IsPlaying(string.Format("{0}{1}", this.RemainPickTimes, kCard_Ani_Appear)))
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1.0f);

        for (int i = 0; i < this.RemainPickTimes; i++)
        {
            _itemBox[i].ShowRandomBox();
        }

        // With the countdown option on, colliders are off during the first shuffle, so no card can
        // be clicked before the timer starts.
        if (this.isFirstPick && Table<GlobalTableData>.GetProperty("RaidDrawCountDown").StringNote == "1")
    	{
    		for (int i = 0;i < this._itemBox.Length;++i)
    		{
    			this._itemBox[i].GetComponent<BoxCollider>().enabled = false;
    		}
    	}
    	
    	_randomBoxAnimation.Play(string.Format("{0}{1}", this.RemainPickTimes, kCard_Ani_Shuffle));
        while (_randomBoxAnimation.IsPlaying(string.Format("{0}{1}", this.RemainPickTimes, kCard_Ani_Shuffle)))
		{
			yield return new WaitForSeconds(0.1f);
		}
        for (int i = 0; i < this.RemainPickTimes; i++)
		{
			_itemBox[i].ShowRandomBox();
			_itemBox[i].ButtonEnable(true);
		}
        if (_state == AdvQuestClearState.moneySelectWait)
        {
            _selectLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestClear_TitleLabel");
        }

        if (this.isFirstPick)
        {
        	if (Table<GlobalTableData>.GetProperty("RaidDrawCountDown").StringNote == "1")
        	{
        		for (int i = 0;i < this._itemBox.Length;++i)
        		{
        			if (!this._itemBox[i].GetComponent<BoxCollider>().enabled)
        			{
        				this._itemBox[i].GetComponent<BoxCollider>().enabled = true;
        			}
        		}
        		this.TimeLabel.gameObject.SetActive(true);
				// The countdown value lives only in the label text, which TimeCount parses back on
				// each tick.
				this.TimeLabel.text = Table<GlobalTableData>.GetProperty("RaidDrawCountDown").Note.ToString();
				
				// CancelInvoke first so a repeated Shuffle never runs two timers; TimeCount then
				// ticks every second, starting one second later.
				this.CancelInvoke("TimeCount");
				this.InvokeRepeating("TimeCount",1,1);
        	}
        	else
        	{
        		this.TimeLabel.gameObject.SetActive(false);
        	}
        }
        else
        {
            this.isFirstPick = false;
        }
	}
	
	/// <summary>
	/// Decrements the label each second and auto-picks instead of going below 1. A start value of
	/// 10 shows 9 down to 1 and picks on the tenth tick.
	/// </summary>
	private void TimeCount()
	{
		int t_count = int.Parse(this.TimeLabel.text);
		if (t_count > 1)
		{
			--t_count;
			this.TimeLabel.text = t_count.ToString();
		}
		else
		{
			this.TimeLabel.gameObject.SetActive(false);
			this.CancelInvoke("TimeCount");
			this.RandomPressCard();
		}
	}
	
	/// <summary>
	/// Clicks normalPickTimes random boxes through their own click handler. Each chosen index is
	/// removed from the candidate list, so this loop never clicks the same box twice.
	/// </summary>
	private void RandomPressCard()
	{
		List<int> t_count = new List<int>();
        for (int i = 0; i < this._itemBox.Length; i++)
        {
        	t_count.Add(i);
        }
        
        for (int i = 0;i < this.normalPickTimes;++i)
        {
        	var t_index = (int)(UnityEngine.Random.value * (t_count.Count - 1));
        	NativeDebug.LogError("Random Num = " + t_index);
        	NativeDebug.LogError("count[cur_idx]] " + t_count[t_index]);
        	this._itemBox[t_count[t_index]].OnRandomBoxClick();
        	t_count.Remove(t_count[t_index]);
        }
	}
	
	/// <summary>
	/// Re-arms the countdown for the next session.
	/// </summary>
	public void Hide()
	{
        this.gameObject.SetActive(false);
        this.isFirstPick = true;
	}

    /// <summary>
    /// After the free picks, both buttons sit side by side at y -280. After a paid pick, the
    /// second-pick button appears only while paid picks remain; otherwise OK moves to the centre.
    /// Both wait 0.3 s so the reveal is seen first.
    /// </summary>
    IEnumerator ShowButton()
    {
        if (_state == AdvQuestClearState.normalSelected)
        {
            _secondItemGetButton.gameObject.transform.localPosition = new Vector3(-150.0f, -280.0f, 0);
            _okButton.gameObject.transform.localPosition = new Vector3(150.0f, -280.0f, 0);

            ButtonAllHide();
            yield return new WaitForSeconds(0.3f);
            this._secondItemGetButton.gameObject.SetActive(true);
            this._okButton.gameObject.SetActive(true);
        }
        else if (_state == AdvQuestClearState.moneySelected)
        {
            this._okButton.gameObject.transform.localPosition = new Vector3(150.0f, -280.0f, 0);
            ButtonAllHide();
            yield return new WaitForSeconds(0.3f);
            this._okButton.gameObject.SetActive(true);
            if (this.moneyPickTimes > 0)
                this._secondItemGetButton.gameObject.SetActive(true);
            else
                this._okButton.gameObject.transform.localPosition = new Vector3(0.0f, -280.0f, 0);
        }
    }

    public void ButtonAllHide()
    {
        this._secondItemGetButton.gameObject.SetActive(false);
        this._okButton.gameObject.SetActive(false);
    }


    /// <summary>
    /// Free picking: picked boxes, in ascending box order, get pool entries 0 onward, and the rest
    /// get entries from normalPickTimes onward. With 2 free picks on boxes 3 and 1, box 1 gets
    /// pool[0] and box 3 gets pool[1], while boxes 0, 2 and 4 get pool[2] to pool[4]. Paid picking:
    /// the clicked box gets pool[_getItemCount] and the other remaining boxes get the following
    /// entries in box order.
    /// </summary>
    public void SelectBox(int boxIndex)
    {
        // 카드 선택시.
        if (this.boxIndexes != null)
        {
            if (this.boxIndexes.Contains(boxIndex) == false)
            {
                this.boxIndexes.Add(boxIndex);
            }
        }

        if (_state == AdvQuestClearState.normalSelectWait)
        {
            if (AdvWipeOut.Instance._wipeOutTime == 1)
                this._itemBox[boxIndex].SetVisibleSelectWithoutEffect(true);
            else if (AdvWipeOut.Instance._wipeOutTime == 10)
                this.itemBox[boxIndex].SetVisibleSelectWithoutEffect(true);

            // Only the last free pick reveals the cards and grants rewards; earlier clicks just
            // mark the box.
            if (this.boxIndexes.Count == this.normalPickTimes)
            {
                int t_index = 0;
                int t_index02 = 0;
                if (AdvWipeOut.Instance._wipeOutTime == 1)
                {
                    for (int i = 0; i < this._itemBox.Length; ++i)
                    {
                        if (this.boxIndexes.Contains(i))
                        {
                            this._itemBox[i].ShowRandomBoxItem(_itemID[t_index], _itemCount[t_index], _itemType[t_index]);
                            getItemIDList.Add(_itemID[t_index]);
                            getItemCountList.Add(_itemCount[t_index]);
                            getItemTypeList.Add(_itemType[t_index]);
                            ++t_index;
                        }
                        else
                        {
                            this._itemBox[i].ShowRandomBoxItem(_itemID[normalPickTimes + t_index02], _itemCount[normalPickTimes + t_index02], _itemType[normalPickTimes + t_index02]);
                            ++t_index02;
                        }
                    }

                    for (int i = 0; i < this.boxIndexes.Count; ++i)
                    {
                        this._itemBox[this.boxIndexes[i]].SetVisibleSelectEffect(true);
                    }
                }
                else if (AdvWipeOut.Instance._wipeOutTime == 10)
                {
                    for (int i = 0; i < this.itemBox.Length; ++i)
                    {
                        if (this.boxIndexes.Contains(i))
                        {
                            this.itemBox[i].ShowRandomBoxItem(_itemID[t_index], _itemCount[t_index], _itemType[t_index]);
                            getItemIDList.Add(_itemID[t_index]);
                            getItemCountList.Add(_itemCount[t_index]);
                            getItemTypeList.Add(_itemType[t_index]);
                            ++t_index;
                        }
                        else
                        {
                            this.itemBox[i].ShowRandomBoxItem(_itemID[normalPickTimes + t_index02], _itemCount[normalPickTimes + t_index02], _itemType[normalPickTimes + t_index02]);
                            ++t_index02;
                        }
                    }

                    for (int i = 0; i < this.boxIndexes.Count; ++i)
                    {
                        this.itemBox[this.boxIndexes[i]].SetVisibleSelectEffect(true);
                    }
                }

                
                _state = AdvQuestClearState.normalSelected;
				StartCoroutine("ShowButton");

                // Paid picks read the pool after the free rewards, and zeroing normalPickTimes
                // makes RemainPickTimes count only paid cards.
                _getItemCount = normalPickTimes;
                normalPickTimes = 0;
            }
            // The second-pick button label shows the gem price of the next paid pick.
            this.getSecondItem.text = this.getRewardValue().ToString();
        }
        else if (_state == AdvQuestClearState.moneySelectWait)
        {
            // e.g. with _getItemCount 2, three cards left and box 1 clicked: box 1 shows pool[2],
            // box 0 shows pool[3] and box 2 shows pool[4]; only pool[2] is granted.
            int rewardIndex = _getItemCount;
            _itemBox[boxIndex].ShowRandomBoxItem(_itemID[rewardIndex], _itemCount[rewardIndex], _itemType[rewardIndex]);
            ++rewardIndex;
            for (int l = 0; l < this.RemainPickTimes; l++)
            {
                if (l != boxIndex)
                {
                    _itemBox[l].ShowRandomBoxItem(_itemID[rewardIndex], _itemCount[rewardIndex], _itemType[rewardIndex]);
                    ++rewardIndex;
                }
            }
            getItemIDList.Add(_itemID[_getItemCount]);
            getItemCountList.Add(_itemCount[_getItemCount]);
            getItemTypeList.Add(_itemType[_getItemCount]);

            _itemBox[boxIndex].SetVisibleSelectEffect(true);
           
            _state = AdvQuestClearState.moneySelected;
            ++_getItemCount;
            // Raising curMoneyPickTimes moves the price to the next tier before the label update
            // below.
            ++this.curMoneyPickTimes;
            --this.moneyPickTimes;
            StartCoroutine("ShowButton");
            this.getSecondItem.text = this.getRewardValue().ToString();
        }
    }

    /// <summary>
    /// Gem price by paid picks made so far: 0 reads JewelReward1, up to 3 reading JewelReward4;
    /// four or more returns 0.
    /// </summary>
    private int getRewardValue()
    {
        int t_value = 0;
        switch (this.curMoneyPickTimes)
        {
            case 0:
                t_value = Table<GlobalTableData>.GetProperty("JewelReward1").Note;
                break;
            case 1:
                t_value = Table<GlobalTableData>.GetProperty("JewelReward2").Note;
                break;
            case 2:
                t_value = Table<GlobalTableData>.GetProperty("JewelReward3").Note;
                break;
            case 3:
                t_value = Table<GlobalTableData>.GetProperty("JewelReward4").Note;
                break;
        }
        return t_value;
    }

    //Gem 사용해서 2번째 아이템 선택하기.
    public void OnGetSecondItem()
    {
        // The timer label is hidden and isFirstPick cleared before the gem check, so both change
        // even when gems are short.
        this.isFirstPick = false;
        var t_value = this.getRewardValue();
        this.TimeLabel.gameObject.SetActive(false);
        
        if (UserInfo.Instance.UserInfoData.gem >= t_value)
        {
            _selectLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestClear_TitleLabel");
            // Deducted from local user data and summed into totalCost; the server learns the total
            // in OnOkButtonClick.
            UserInfo.Instance.UserInfoData.gem -= t_value;
            this.totalCost += t_value;
            this.ButtonAllHide();

            for (int i = 0; i < this._itemBox.Length; ++i)
            {
                _itemBox[i].Hide();
            }

            // With more than one paid card left the full shuffle runs. The last card is shown
            // alone, face down at the centre in box 0, which SelectBox then treats as the only
            // remaining box.
            if (moneyPickTimes > 1)
            {
                this.StartCoroutine("Shuffle");
            }
            else
            {
                this._itemBox[0].gameObject.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
                this._itemBox[0].ShowRandomBox();
                this._itemBox[0].ButtonEnable(true);
            }

            // Set after starting Shuffle, which still sees it because the coroutine yields at
            // least once before reading _state.
            _state = AdvQuestClearState.moneySelectWait;
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kAdvSecondGetItemNotEnoughRuby"));
        }
    }

    /// <summary>
    /// Without gem spending it closes the screen and shows the quest result; otherwise it only
    /// sends the cost packet and leaves the screen open.
    /// </summary>
    public void OnOkButtonClick()
    {
        QuestManager.Instance.isSuccess = true;
        if (this.totalCost > 0)
        {
            CPacket t_packet = new CPacket();
            var t_packet_data = new C2S_AdvPickCardCost();
            t_packet_data.cost = this.totalCost;
            t_packet_data.index = new int[this.curMoneyPickTimes];
            for (int i = 0; i < this.curMoneyPickTimes; ++i)
            {
                // index 값 : 카드에서 얻은 상품의 index 값 List를 index로 넣어줘야함.
                t_packet_data.index[i] = _getItemCount - this.curMoneyPickTimes + i;
            }
            t_packet.AddBsonPacket(t_packet_data, PacketType.Adv_PickCardCost);
            ClientSocket.Instance.SendPacketWaitRequest(t_packet);
        }
        else
        {
            this.Hide();
            AdvQuestUI.Instance.ShowQuestResultPanel();
        }
    }

    /// <summary>
    /// Opens the shard panel for the current stage only when the stage start data reports at least
    /// one shard drop.
    /// </summary>
    public void PrcGetShard()
    {
        if (QuestStagePanel.Instance.advStart.shardDropCount > 0)
        {
            AdvShardPanelUI.Instance.Show();
            AdvShardPanelUI.Instance.SetUiData(QuestStagePanel.Instance.GetStageIdx());
        }
        else
        {
            Debug.Log("no get Shard!!");
        }
    }


    /// <summary>
    /// Same mapping as InitCardPickTimes, but the star rating comes from the guild trial result.
    /// </summary>
    private void InitGuildTrialCardPickTimes()
    {
        switch (AdvQuestUI.Instance.Guild_Trial_End.starRating)
        {
            case 1:
                this.normalPickTimes = Table<GlobalTableData>.GetProperty("1Star").Note;
                break;
            case 2:
                this.normalPickTimes = Table<GlobalTableData>.GetProperty("2Star").Note;
                break;
            case 3:
                this.normalPickTimes = Table<GlobalTableData>.GetProperty("3Star").Note;
                break;
        }
        this.moneyPickTimes = AdvQuestClear.MaxItemBox - this.normalPickTimes;
    }
}
