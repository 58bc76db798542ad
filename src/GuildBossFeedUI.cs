/*
 * Drives the guild boss feeding panel, which has six food slots, each with a feed-one button and a
 * feed-all button, and shows counts taken from the player's inventory. Show refreshes those counts
 * from ItemInven and activates the panel. Each numbered button callback stores a 1-based slot in
 * m_SelectFood and then calls a shared handler, which looks up the food and sends a feed request
 * through Send_Guild_Quest_Update_Boss. That request also records in m_ConsumeCount how many items
 * were sent. DecreaseFoodAfterRecv later uses those two fields to deduct the items, credit
 * contribution and update the selection mark, and Hide resets both fields to -1.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// 喂怪界面 ，物品是个数组
/// </summary>
public class GuildBossFeedUI : MonoBehaviour
{
    /// <summary>
    /// Item table ids of the foods, one per slot; index i matches FoodPortions[i] and the name
    /// label at StaticLabels[i + 13], and Start reads the first six entries.
    /// </summary>
    public int[] BossFoodID;

    /// <summary>
    /// 每一行对应一个按钮
    /// </summary>
    public UILabel[] StaticLabels;
    /// <summary>
    /// Start fills the first three of these with the buy tip texts.
    /// </summary>
    public UILabel[] StaticTipLabels;

    /// <summary>
    /// 用于设置个数和被选中状态下的效果，
    /// 二者都是由我这里直接设置相对来说很方便
    /// </summary>
	public HeroPortionCard[] FoodPortions;
    public HeroUIStateAdv.Portion[] Portion;

    //当前选中的是哪个food，记录一下
    private int m_SelectFood = -1;
    /// <summary>
    /// Number of items sent in the last feed request; it is set only when a packet is actually
    /// sent, and Hide puts it back to -1.
    /// </summary>
    private int m_ConsumeCount = -1;
    /// <summary>
    /// Transcript table id set through SetQuestID; Send_Guild_Quest_Update_Boss reads both its
    /// level and its ID, so it must be set before any feed button is used.
    /// </summary>
    private int m_CurQuestID = -1;

    void Start()
    {
		// The label layout used here is index 0 for the title, 1 to 6 for the feed-one buttons, 7
		// to 12 for the feed-all buttons and 13 to 18 for the food names, so StaticLabels needs at
		// least 19 entries and BossFoodID at least six.
		StaticLabels [0].text = InGameMessageTable.GetPropertyFromLanguage ("GuildTranscriptFeedBoss");
        string strtranscriptfood = InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptFeed");
        string strtranscriptfoodAll = InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptFeedAll");


        //文字为定的，只要一次获取完成即可
        for (int i = 1; i < 7; i++)
        {
            StaticLabels[i].text = strtranscriptfood;
        }
        for (int i = 7; i < 13; i++)
        {
            StaticLabels[i].text = strtranscriptfoodAll;
        }
        for (int i = 0; i < 6; i++)
        {
            StaticLabels[i + 13].text = ItemTable.GetProperty(BossFoodID[i]).Name;
        }
        //设置新加的静态提示信息
        string[] strTips = new string[]{"GuildBossFeedBuyTips1",
										"GuildBossFeedBuyTips2",
										"GuildBossFeedBuyTips3"};
        for (int i = 0; i < strTips.Length; i++)
        {
            StaticTipLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(strTips[i]);
        }
    }

    public void SetQuestID(int id)
    {
        m_CurQuestID = id;
    }

    public void Show()
    {
        // The top bar is switched to the feed-boss state before the counts are refreshed and the
        // panel is activated.
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildFeedBoss);

        //打开后更新数据
        UpdateItemInfo();
        gameObject.SetActive(true);
    }
    /// <summary>
    /// 更新对应包的数量
    /// 并且改变显示状态
    /// </summary>
    public void UpdateItemInfo()
    {
        // An empty id array only logs an error, and the cards keep whatever they showed before.
        if (BossFoodID.Length == 0)
        {
            NativeDebug.LogError("the boss food id is error");
        }
        else
        {
            //根据表里编号设置
            for (int i = 0; i < BossFoodID.Length; i++)
            {
                {
                    // FoodPortions must be at least as long as BossFoodID, because every id is
                    // written to the card with the same index.
                    FoodPortions[i].UpdateCard(BossFoodID[i], i);

                    // Only the first inventory entry with this table id supplies the count.
                    ItemInfo info = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == BossFoodID[i]);
                    //背包中没有那么设置个数为0
                    if (info != null)
                    {
                        FoodPortions[i].SetCount(info.stack_count);
                    }
                    else
                    {
                        FoodPortions[i].SetCount(0);
                    }
                }
            }
        }
    }

    public void Hide()
    {
        // Returns the top bar to the quest selection state.
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildQuestSelect);

        if (m_SelectFood != -1)
        {
            // m_SelectFood is 1-based, so a selection of 3 unmarks FoodPortions[2].
            FoodPortions[m_SelectFood-1].SelectCard(false);
        }
        m_SelectFood = -1;
		m_ConsumeCount = -1;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 判定对应位置的包数量是否为0
    /// 判定并显示
    /// </summary>
    void IsShowCheckSprite()
    {
        //检查选择掉包的个数
        if (FoodPortions[m_SelectFood - 1].Count <= 0)
        {
            // The selected slot has run out, so its mark is removed and no other card is marked.
            FoodPortions[m_SelectFood - 1].SelectCard(false);
        }
        else
        {
            // While stock remains, every card is cleared first so that only the selected one ends
            // up marked.
            for (int i = 0; i < FoodPortions.Length; i++)
            {
                FoodPortions[i].SelectCard(false);
            }
            FoodPortions[m_SelectFood - 1].SelectCard(true);
        }
    }

    #region 喂食按钮回调
    public void OnFeedBossBtnClick1()
    {
        // Each numbered callback below stores its 1-based slot before delegating; button 1 maps to
        // BossFoodID[0] and FoodPortions[0].
        m_SelectFood = 1;
        OnFeedBossBtnClick();
    }
    public void OnFeedBossBtnAllClick1()
    {
        m_SelectFood = 1;
        OnFeedBossBtnAllClick();
    }
    public void OnFeedBossBtnClick2()
    {
        m_SelectFood = 2;
        OnFeedBossBtnClick();
    }
    public void OnFeedBossBtnAllClick2()
    {
        m_SelectFood = 2;
        OnFeedBossBtnAllClick();
    }
    public void OnFeedBossBtnClick3()
    {
        m_SelectFood = 3;
        OnFeedBossBtnClick();
    }
    public void OnFeedBossBtnAllClick3()
    {
        m_SelectFood = 3;
        OnFeedBossBtnAllClick();
    }
    public void OnFeedBossBtnClick4()
    {
        m_SelectFood = 4;
        OnFeedBossBtnClick();
    }
    public void OnFeedBossBtnAllClick4()
    {
        m_SelectFood = 4;
        OnFeedBossBtnAllClick();
    }
    public void OnFeedBossBtnClick5()
    {
        m_SelectFood = 5;
        OnFeedBossBtnClick();
    }
    public void OnFeedBossBtnAllClick5()
    {
        m_SelectFood = 5;
        OnFeedBossBtnAllClick();
    }
    public void OnFeedBossBtnClick6()
    {
        m_SelectFood = 6;
        OnFeedBossBtnClick();
    }
    public void OnFeedBossBtnAllClick6()
    {
        m_SelectFood = 6;
        OnFeedBossBtnAllClick();
    }
    #endregion
    /// <summary>
    /// Feeds one item of the selected food. If the food is absent from the inventory, a message box
    /// points the player to the guild shop; if the count is zero, the method only logs and stops.
    /// </summary>
    public void OnFeedBossBtnClick()
    {
        NativeDebug.LogError("one");

        //家没元素，直接 return
		if (m_SelectFood == -1) 
        {
			return;
		}

		//根据 ID 查找对应食物 ， 没有物品则弹出提示购买界面
		ItemInfo info = ItemInven.Instance.ItemInvenData.item.Find (aInfo => aInfo.item_table_id == BossFoodID [m_SelectFood - 1]);

		if (info == null) 
        {
			NativeDebug.LogError("don't find boss food");
			// The message box receives this gameObject and the method name showGuildShop, together
			// with the OK label.
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildNotEnough"), gameObject, "showGuildShop", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
			return;
		}
        //对应的食物个数为 0
        if (info.stack_count <= 0)
        {
            NativeDebug.LogError("log the count zero");
            return;
        }

		// The item table id is sent as the food identifier, with a count of one.
		Send_Guild_Quest_Update_Boss (info.item_table_id , 1);
    }

    public void showGuildShop()
    {
		// Leaves the quest screens for the guild altar manager, selects its third toggle and opens
		// the shop tab, then sets the matching top bar state.
		GuildQuestSelectUI.Instance.gameObject.SetActive (false);
		GuildAtlarUIManager.Instance.gameObject.SetActive(true);
        HeroUIStateGuildQuest.Instance.FeedBossUI.gameObject.SetActive(false);
        GuildAtlarUIManager.Instance.Toggles[2].value = true;
        GuildAtlarUIManager.Instance.OnClickShowShopTabClick();

		TopInfoUI.Instance.ChangeState (TopInfoUI.TopInfoUIState.kGuildAtlarSwitch);
    }

    /// <summary>
    /// Runs the same checks as OnFeedBossBtnClick but sends the whole stack, so a stack of 7 is
    /// sent with Times set to 7.
    /// </summary>
    public void OnFeedBossBtnAllClick()
    {
        NativeDebug.LogError("all");

        //家没元素，直接 return
        if (m_SelectFood == -1)
        {
            return;
        }

        //根据 ID 查找对应食物 ， 没有物品则弹出提示购买界面
        ItemInfo info = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == BossFoodID[m_SelectFood - 1]);
        if (info == null)
        {
            NativeDebug.LogError("don't find boss food");
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildNotEnough"), gameObject, "showGuildShop", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
            return;
        }
        //包为 0
        if (info.stack_count <= 0)
        {
            NativeDebug.LogError("log the count zero");
            return;
        }

        Send_Guild_Quest_Update_Boss(info.item_table_id , info.stack_count);
    }

    public void DecreaseFoodAfterRecv()
    {
        // Depends on m_SelectFood and m_ConsumeCount still holding the values from the last
        // request, so it has to run before Hide resets them to -1.
        ItemInfo info = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == BossFoodID[m_SelectFood - 1]);
        if (info == null)
        {
            NativeDebug.LogError("don't find boss food");
            return;
        }

        // The local stack is reduced without fetching the inventory again; a negative result is
        // only logged and is still shown on the card.
        info.stack_count -= m_ConsumeCount;
        if (info.stack_count < 0)
        {
            NativeDebug.LogError("decrease food error");
        }
        FoodPortions[m_SelectFood - 1].SetCount(info.stack_count);

        // Contribution is the count times the food's first OptionPoint: feeding 5 items with
        // OptionPoint[0] of 20 gives 100, which is added to both the total and the current
        // contribution.
        int exp = m_ConsumeCount * info.tableData.OptionPoint[0];
        GuildUIWithJoin.Instance.OwnMember.Message.AppointSum += exp;//喂食 boss 贡献度总和
        GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint += exp;//实时贡献度 总和

        //动画请求
        FightRatioUI.Instance.PlayAniation(string.Format(InGameMessageTable.GetPropertyFromLanguage("AddBossExp2"), exp));

        //判断是否显示对勾
        IsShowCheckSprite();
    }

    /// <summary>
    /// 返回选择关卡界面
    /// </summary>
    public void OnHideFeedBossBtnClick()
    {
        NativeDebug.LogError("Hide feed  boss UI");
        Hide();
    }

    /// <summary>
    /// 发送喂食的协议
    /// </summary>
    /// <param name="foodUID">食物 UID</param>
    /// <param name="count">食用数</param>
    void Send_Guild_Quest_Update_Boss(int foodUID, int count)
    {
        // A player who is no longer in a guild gets an error box, and nothing is sent.
        if (SociatyInfo.Instance.IsInGuild == false)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        //一定要加这个限制，不然表里面的关卡超过多少之后，取 Incase 来重新构建的时候会出错
        else if (TranScriptTable.GetProperty(m_CurQuestID).Level >= GlobalTable.GetProperty("GuildBossLevelMax").Note)
        {
            // A quest whose level has reached the GuildBossLevelMax global value is refused with a
            // defeat message.
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBossFeedDefeat"));
            return;
        }
        else
        {
            CPacket packet = new CPacket();
            C2S_Guild_Quest_Update_Boss payload = new C2S_Guild_Quest_Update_Boss();
            // TableID comes from the transcript row of m_CurQuestID, while ItemUID gets whatever
            // id the caller passes, which here is the item table id.
            payload.TableID = TranScriptTable.GetProperty(m_CurQuestID).ID;

            payload.Times = count;
            payload.ItemUID = foodUID;
            // The count is recorded here rather than on click, so DecreaseFoodAfterRecv deducts
            // exactly the count that was sent.
            m_ConsumeCount = count;

            packet.AddBsonPacket(payload, PacketType.Guild_Quest_Update_Boss);

            // The inventory is left unchanged at this point; only DecreaseFoodAfterRecv deducts
            // the fed items.
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
    }
}
