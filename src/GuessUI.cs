/*
 * Runs a dice guessing game that stakes items: the player picks one of four stake tiers, presses
 * Start, picks big or small, confirms, and after a five second countdown the guess is sent to the
 * server. The info reply kept in _guessInfo holds the play count that unlocks higher tiers, and
 * the start reply kept in _guessStart holds the outcome, from which dice faces are drawn to match.
 * _coinID and _coinCount carry the chosen tier and stake from the tab handlers to the prompts, the
 * request and the result text. SetUp switches the option buttons off and PlayResult.ResultEnd
 * turns them back on.
 */
using UnityEngine;
using System.Collections;
using System;


public class GuessUI : MonoBehaviour 
{
    public static GuessUI Instance;
	//判断当前处于哪个状态
	private enum GameState
	{
		/// <summary>
		/// PlayState (0) and RankState (1) index the State array of panels.
		/// </summary>
		None = -1,
		PlayState,
		RankState,
	}

    public UILabel LblGameCount;

    //小、中、大、特大
    public UIToggle[] Toggles;
    public UIButton[] Buttons;
    public UISprite[] SpriteDice;
    public UISprite[] SpriteCoin;
    public UILabel[] LblCoinCount;
    public GameObject[] State;

    //骰盅
    public GameObject DiceCup;

    public GameObject  ObjTouzhong;

    public GameObject  ObjStart;

    public UILabel LblCountDown;

    public UILabel LblResult;

    public GameObject ObjResult;

    public GameObject ObjResultWin;
    public GameObject ObjResultFail;
    public UILabel LblTooltipTopic;
    public UILabel LblTooltipContent;
    public UILabel LblWord;
    public GameObject[] ObjArrow;

    public UILabel LblDragonCoinCount;

    public Animation Ani;

    public GameObject ObjBao;

    public UILabel LblStart;
    public UILabel LblOk;
    public UILabel LblRuleContent;

    /// <summary>
    /// Tier id, 1 to 4, used as the row key into the DragonGuessSizeTableData table; starts at tier
    /// 1.
    /// </summary>
    private int _coinID = 1;
    private int _coinCount;
    /// <summary>
    /// Seconds left in the countdown; CountDown lowers it to 0, sends the guess and puts it back to
    /// 5.
    /// </summary>
    private int count = 5;
    /// <summary>
    /// 0 for small, 1 for big; sent as guessNum and used to pick the dice faces and the animation
    /// name.
    /// </summary>
    private int _playerChoose;
    private S2C_Guess_Info _guessInfo;
    private S2C_Guess_Start _guessStart;
    private GameObject _bao;

    public bool CanClick;

    public UIPanel PanelRule;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    void Start()
    {
        _coinCount = 1;
        PacketManager.Instance.AddPacket(PacketType.Guess_Info, new EventHandler(Recv_S2C_GuessInfo));
        PacketManager.Instance.AddPacket(PacketType.Guess_Start, new EventHandler(Recv_S2C_Guess));
        // The panel starts hidden once its handlers are registered; Show makes it visible.
        gameObject.SetActive(false);
        LblTooltipTopic.text = InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_RuleTips");
        LblTooltipContent.text = InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Rule");
        LblWord.text = InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_SayWord");
        LblStart.text = InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_PlayGame");
        LblOk.text = InGameMessageTable.GetPropertyFromLanguage("GuessConfirm");
        LblRuleContent.text = InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_RuleTips");
        HideRule();
    }

    public void Show()
    {
        // Inventory and game info are requested again each time the panel opens, and every die
        // starts on the six face.
        ItemInven.Instance.Send_C2S_Item_Inven(true);
        SoundManager.Instance.SetMusicOnOff(0); 
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kActivityUI);
        gameObject.SetActive(true);
        State[(int)GameState.PlayState].SetActive(true);
        Send_C2S_GuessInfo();
        for (int i = 0; i < SpriteDice.Length; i++)
        {
            SpriteDice[i].spriteName = "Guess_Dice_6";
        }
        Init();
    }

    private void SetUp()
    {
        LblWord.gameObject.SetActive(false);
        // Both option buttons stay off until PlayResult.ResultEnd enables them.
        Buttons[0].enabled = false;
        Buttons[1].enabled = false;
        
        // Each label shows the stake of table row i + 1, so label 0 shows tier 1.
        for (int i = 0; i < LblCoinCount.Length; i++)
        {
            DragonGuessSizeTableData data = Table<DragonGuessSizeTableData>.GetProperty(i + 1);
            LblCoinCount[i].text = data.Item_Count.ToString();
        }

        // Tiers unlock by play count against each row's Limit, checked from the highest down. For
        // example, with Limits 10 and 20 on rows 3 and 4, a count of 12 enables toggles 0 to 2 and
        // leaves toggle 3 off. Toggle 0 is enabled in every branch.
        if (_guessInfo.guessCount >= Table<DragonGuessSizeTableData>.GetProperty(4).Limit)
        {
            Toggles[3].enabled = true;
            Toggles[2].enabled = true;
            Toggles[1].enabled = true;
            Toggles[0].enabled = true;
        }
        else if (_guessInfo.guessCount >= Table<DragonGuessSizeTableData>.GetProperty(3).Limit)
        {
            Toggles[3].enabled = false;
            Toggles[2].enabled = true;
            Toggles[1].enabled = true;
            Toggles[0].enabled = true;
        }
        else if (_guessInfo.guessCount >= Table<DragonGuessSizeTableData>.GetProperty(2).Limit)
        {
            Toggles[3].enabled = false;
            Toggles[2].enabled = false;
            Toggles[1].enabled = true;
            Toggles[0].enabled = true;
        }
        else
        {
            Toggles[3].enabled = false;
            Toggles[2].enabled = false;
            Toggles[1].enabled = false;
            Toggles[0].enabled = true;
        }
    }

    public void Hide()
    {
        // Undoes Show: music back on, the lobby shown again and the top bar set to its lobby
        // state.
        SoundManager.Instance.SetMusicOnOff(1); 
        gameObject.SetActive(false);
        TownLobbyUI.Instance.Show(); 
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby); 
        
    }
    private void Init()
    {
        ObjResult.SetActive(false);
        ObjStart.SetActive(true);
        DiceCup.SetActive(false);
        ObjArrow[0].SetActive(false);
        ObjArrow[1].SetActive(false);
        // Each opening falls back to tier 1.
        OnClickTab1();
    }
    //开始游戏，选择积分
    public void OnClickStartGame()
    {
        // Blocks the start when the inventory holds fewer of the tier's item than its Item_Count,
        // naming the item in the message.
        if (ItemInven.Instance.GetItemCountByTableID(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID) 
			< Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_Count)
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_ItemError"), ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name));
            return;
        }
        // Hiding the start button marks the round as begun; the option handlers check this before
        // prompting.
        ObjStart.SetActive(false);
        LblWord.gameObject.SetActive(true);
        PlayAnimation();
    }

    //显示规则
    public void OnClickRule()
    {
        PanelRule.gameObject.SetActive(true);
    }
    //隐藏规则
    public void HideRule()
    {
        PanelRule.gameObject.SetActive(false);
    }
    //显示排行榜
    public void OnClickShowRankList()
    {
        State[(int)GameState.RankState].SetActive(true);
        State[(int)GameState.PlayState].SetActive(false);

    }
    //隐藏排行榜
    public void OnClikHideRankList()
    {
        State[(int)GameState.RankState].SetActive(false);
        State[(int)GameState.PlayState].SetActive(true);

    }
    public void OnClickBigOption()
    {
        //选择大
        _playerChoose = 1;
		Debug.Log("选择" + _playerChoose);
        if (ItemInven.Instance.GetItemCountByTableID(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID) < Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_Count)
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_ItemError"), ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name));
            return;
        }
        // Prompts only after Start was pressed (start button hidden); the confirm choice is wired
        // to ShowCount on this object.
        if (_coinCount > 0 && ObjStart.activeInHierarchy == false)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_PromptBig"), _coinCount, ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name)
			                                     , gameObject, "ShowCount", InGameMessageTable.GetPropertyFromLanguage("GuessConfirm"), gameObject, string.Empty, InGameMessageTable.GetPropertyFromLanguage("GuessCancel"));
        }
    }

    //选小
    public void OnClickSmallOption()
    {

        _playerChoose = 0;
		Debug.Log("选择" + _playerChoose);
        if (ItemInven.Instance.GetItemCountByTableID(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID) < 
		    Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_Count)
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_ItemError"), ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name));
            return;
        }
        if (_coinCount > 0 && ObjStart.activeInHierarchy == false)
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_PromptSmall"), _coinCount, ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name)
			                                     , gameObject, "ShowCount", InGameMessageTable.GetPropertyFromLanguage("GuessConfirm"), gameObject, string.Empty, InGameMessageTable.GetPropertyFromLanguage("GuessCancel"));
        }
    }

    public void OnClickTab1()
    {

        Toggles[0].value = true;
        // Tier 1 needs no play count check, unlike tabs 2 to 4.
        _coinCount = Table<DragonGuessSizeTableData>.GetProperty(1).Item_Count;
        _coinID = 1;
		Debug.Log("Tab");
    }
    public void OnClickTab2()
    {
        // Uses the play count from the last info reply; below the row's Limit the tier stays
        // unchanged and a message names the count needed.
        if (_guessInfo.guessCount >= Table<DragonGuessSizeTableData>.GetProperty(2).Limit)
        {
            _coinCount = Table<DragonGuessSizeTableData>.GetProperty(2).Item_Count;
            _coinID = 2;
			Debug.Log("Tab");
        }
        else
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Error"), Table<DragonGuessSizeTableData>.GetProperty(2).Limit));
        }
    }
    public void OnClickTab3()
    {
        if (_guessInfo.guessCount >= Table<DragonGuessSizeTableData>.GetProperty(3).Limit)
        {
            _coinCount = Table<DragonGuessSizeTableData>.GetProperty(3).Item_Count;
            _coinID = 3;
			Debug.Log("Tab");
        }
        else
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Error"),Table<DragonGuessSizeTableData>.GetProperty(3).Limit));
        }
    }
    public void OnClickTab4()
    {
        if (_guessInfo.guessCount >= Table<DragonGuessSizeTableData>.GetProperty(4).Limit)
        {
            _coinCount = Table<DragonGuessSizeTableData>.GetProperty(4).Item_Count;
            _coinID = 4;
			Debug.Log("Tab");
        }
        else
        {
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Error"), Table<DragonGuessSizeTableData>.GetProperty(4).Limit));
        }
    }
    //向服务器请求游戏开始
    private void Send_C2S_Guess()
    {
        CPacket packet = new CPacket();
        C2S_Guess_Start info = new C2S_Guess_Start();
        // Sends the chosen tier and side; the dice-init animation is started at once, without
        // waiting for the reply.
        info.coinID = _coinID;
        info.guessNum = _playerChoose;
        packet.AddBsonPacket(info, PacketType.Guess_Start);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
        StartCoroutine("PlayAni", "AniDiceInit");
    }
    public void Recv_S2C_Guess(CPacket packet)
    {

        // The reply is stored in the field before the null check because ShowDice and ShowResult
        // read it from there.
        _guessStart = packet.GetBsonPacket<S2C_Guess_Start>();
        if (_guessStart != null)
        {
            if (_guessStart.result == (int)PACKET_ERROR.BASE_NONE)
            {

                //显示骰子
                ShowDice();
                ShowResult();
				// Inventory and info are requested again so the balance, play count and unlocked
				// tiers reflect the finished round.
				ItemInven.Instance.Send_C2S_Item_Inven(true);
				Send_C2S_GuessInfo();
            }
            else
            {

            }
        }
        else
        {

        }
    }
    //请求游戏信息
    private void Send_C2S_GuessInfo()
    {
        CPacket packet = new CPacket();
        C2S_Guess_Info info = new C2S_Guess_Info();
        packet.AddBsonPacket(info, PacketType.Guess_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);

    }
    //接受游戏信息
    public void Recv_S2C_GuessInfo(CPacket packet)
    {
        _guessInfo = packet.GetBsonPacket<S2C_Guess_Info>();
        if (_guessInfo != null)
        {
            if (_guessInfo.result == (int)PACKET_ERROR.BASE_NONE)
            {
                LblGameCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_AllTime") + _guessInfo.guessCount.ToString());
                // The balance shown is for the current tier's item.
                LblDragonCoinCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_AllChip"), ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name, ItemInven.Instance.GetItemCountByTableID(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID));
                SetUp();
            }
            else
            {

            }
        }
        else
        {

        }
    }
    //播动画前的一些处理
    private void PlayAnimation()
    {
        // Shows the cup and hides the dice faces; PlayResult.ResultEnd makes them visible again.
        DiceCup.SetActive(true);
        SoundManager.Instance.PlaySound("Shake_Dice");
        for (int i = 0; i < SpriteDice.Length; i++)
        {
            SpriteDice[i].gameObject.SetActive(false);
        }
    }
    //显示结果
    public void ShowResult()
    {
        DiceCup.SetActive(false);
        Ani.Play("DiceBack");
        // The cup object is put back at the origin, turned -90 degrees about Y, ready for the next
        // round.
        ObjTouzhong.transform.position = Vector3.zero;
        ObjTouzhong.transform.localEulerAngles = new Vector3(0, -90, 0);
        ObjStart.SetActive(true);
        SetUp();
        ObjResult.SetActive(true);
        // guessResult 0 is shown as a loss and any other value as a win; both texts quote the
        // stake and the item name.
        if (_guessStart.guessResult == 0)
        {
            SoundManager.Instance.PlaySound("Guess_Fail");
            ObjResultFail.SetActive(true);
            ObjResultWin.SetActive(false);
			LblResult.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Lose"),_coinCount,ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name);
        }
        else
        {
            SoundManager.Instance.PlaySound("Guess_Win");
            ObjResultWin.SetActive(true);
            ObjResultFail.SetActive(false);
			LblResult.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Win"),_coinCount,ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(_coinID).Item_ID).Name);
        }
    }


    //显示骰子
    private void ShowDice()
    {
        // Only one cup copy exists at a time: the previous one is destroyed before a new child of
        // DiceCup is made from ObjBao.
        if (_bao != null)
        {
            Destroy(_bao);
        }
        GameObject go = NGUITools.AddChild(DiceCup, ObjBao);
        _bao = go;
        go.SetActive(true);
        int[] DicePoint = new int[3];
        // When the chosen side equals guessResult, high faces are drawn, otherwise low ones.
        // Range's integer upper bound is exclusive, so the first two faces are 3 to 5 and the
        // third is always 5, for totals of 11 to 15.
        if ((_playerChoose == 0 && _guessStart.guessResult == 0) || (_playerChoose == 1 && _guessStart.guessResult == 1))
        {
            DicePoint[0] = UnityEngine.Random.Range(3, 6);
            DicePoint[1] = UnityEngine.Random.Range(3, 6);
            DicePoint[2] = UnityEngine.Random.Range(5, 6);
        }
        else
        {
            // Each later face is capped so the running total stays small: a first face of 4 gives
            // Max 6 and a second face of 1 to 5; if that is 3, Max becomes 3 and the third face is
            // 1 or 2, for a total of at most 9.
            DicePoint[0] = UnityEngine.Random.Range(1, 6);
            int Max = 10 - DicePoint[0] > 6 ? 6 : 10 - DicePoint[0];
            DicePoint[1] = UnityEngine.Random.Range(1, Max);
            Max = 10 - DicePoint[0] - DicePoint[1] > 6 ? 6 : 10 - DicePoint[0] - DicePoint[1];
            DicePoint[2] = UnityEngine.Random.Range(1, Max);
        }
        // DicePoint is read by sprite index, so this loop expects at most three dice sprites.
        for (int i = 0; i < SpriteDice.Length; i++)
        {
            //设置骰子动画
            SpriteDice[i].spriteName = string.Format("Guess_Dice_{0}", DicePoint[i]);
        }
    }

    //选择之后播放动画
    public void ShowCount()
    {


        // The animation name joins side and tier, e.g. big on tier 2 plays AniDiceBig_2.
        StartCoroutine("PlayAni", string.Format("AniDice" + (_playerChoose > 0 ? "Big" : "Small") + "_" + _coinID));

        //不显示箭头
        ObjArrow[0].SetActive(false);
        ObjArrow[1].SetActive(false);
        LblCountDown.gameObject.SetActive(true);
        // The guess request is sent only when this countdown reaches zero.
        StartCoroutine(CountDown());
    }

    private IEnumerator PlayAni(string aniName)
    {
        // Waits 0.1 s so the animation starts a short moment after the call.
        yield return new WaitForSeconds(0.1f);
        Ani.Play(aniName);

    }

    //计时
    private IEnumerator CountDown()
    {

        // Ticks once a second: the label shows 4, 3, 2, 1, then at 0 it hides, the guess is sent
        // and count goes back to 5 for the next round.
        while (count > 0)
        {
            yield return new WaitForSeconds(1.0f);
            count--;
            if (count == 0)
            {
                LblCountDown.gameObject.SetActive(false);
                Send_C2S_Guess();
                count = 5;
                LblCountDown.text = count.ToString();
                break;
            }
            LblCountDown.text = count.ToString();
        }
    }
    public void HideResult()
    {
        // Closes the result overlay that ShowResult opened.
        ObjResult.SetActive(false);
    }
}
