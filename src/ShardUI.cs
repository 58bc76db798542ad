using UnityEngine;

/// <summary>
/// Shard panel of the adventure lobby. For the area of the current chapter it shows the boss shards
/// held and how many monster and boss summons are left today, and trades shards for a summon
/// (Shard_Get_Normal, Shard_Get_Boss). The account info reply refreshes it while it is open.
/// </summary>
public class ShardUI : MonoBehaviour
{
	public static ShardUI Instance;

	/// <summary>
	/// Summons are paid with the area's shards.
	/// </summary>
	private const int USE_SHARD = 0;

	public UISprite _shardIcon;
	public UILabel _labelShardCount;
	public UISprite _monsterIcon;
	public UILabel _labelMonsterCost;
	public UILabel _labelMonsterLeft;
	public UILabel _labelBossCost;
	public UILabel _labelBossLeft;
	public UILabel _labelToolTip;

	private int _areaIndex;
	private ShardTableData _shardData;
	private AreaBossShard _areaShard;

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	void Start()
	{
		PacketManager.Instance.AddPacket(PacketType.Shard_Get_Normal, new EventHandler(Recv_S2C_GetShardMonsterNormal));
		PacketManager.Instance.AddPacket(PacketType.Shard_Get_Boss, new EventHandler(Recv_S2C_GetShardMonsterBoss));
	}

	/// <summary>
	/// Reads the area of the chapter the quest stage panel starts at and refreshes the labels.
	/// </summary>
	public void Show()
	{
		if (QuestStagePanel.Instance == null || UserInfo.Instance == null)
		{
			return;
		}

		QuestListTableData area = QuestListTable.GetDataFromQuestId(QuestStagePanel.Instance.GetCurStartQuestIndex);
		if (area == null)
		{
			return;
		}

		_areaIndex = area.ID;
		_shardData = Table<ShardTableData>.TableList.Find(rhs => rhs.AreaType == _areaIndex);
		_areaShard = null;
		if (UserInfo.Instance.UserInfoData.areaBossShard != null)
		{
			_areaShard = System.Array.Find(UserInfo.Instance.UserInfoData.areaBossShard, rhs => rhs.areaIndex == _areaIndex);
		}

		int shardCount = (_areaShard != null) ? _areaShard.shardCount : 0;
		_labelShardCount.text = shardCount.ToString();

		if (_shardData != null)
		{
			int normalUsed = (_areaShard != null) ? _areaShard.getCountNormal : 0;
			int bossUsed = (_areaShard != null) ? _areaShard.getCountBoss : 0;

			_shardIcon.spriteName = _shardData.ShardIcon;
			_monsterIcon.spriteName = _shardData.MonsterIcon;
			_labelMonsterCost.text = _shardData.MonsterShardCount.ToString();
			_labelMonsterLeft.text = string.Format("{0}/{1}", Mathf.Max(0, _shardData.MonsterGetCount - normalUsed), _shardData.MonsterGetCount);
			_labelBossCost.text = _shardData.BossShardCount.ToString();
			_labelBossLeft.text = string.Format("{0}/{1}", Mathf.Max(0, _shardData.BossGetCount - bossUsed), _shardData.BossGetCount);
			_labelToolTip.text = _shardData.ToolTip;
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClickShardPanel()
	{
		gameObject.SetActive(true);
		Show();
	}

	public void OnClickGetNormal()
	{
		if (CanGet(_shardData != null ? _shardData.MonsterShardCount : 0, _shardData != null ? _shardData.MonsterGetCount : 0, _areaShard != null ? _areaShard.getCountNormal : 0))
		{
			CPacket packet = new CPacket();
			C2S_GetShardMonsterNormal bson = new C2S_GetShardMonsterNormal();
			bson.areaIndex = _areaIndex;
			bson.useType = USE_SHARD;
			packet.AddBsonPacket(bson, PacketType.Shard_Get_Normal);
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
	}

	public void OnClickGetBoss()
	{
		if (CanGet(_shardData != null ? _shardData.BossShardCount : 0, _shardData != null ? _shardData.BossGetCount : 0, _areaShard != null ? _areaShard.getCountBoss : 0))
		{
			CPacket packet = new CPacket();
			C2S_GetShardMonsterBoss bson = new C2S_GetShardMonsterBoss();
			bson.areaIndex = _areaIndex;
			bson.useType = USE_SHARD;
			packet.AddBsonPacket(bson, PacketType.Shard_Get_Boss);
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
	}

	/// <summary>
	/// A summon needs the area's row, enough shards and a summon left today.
	/// </summary>
	private bool CanGet(int cost, int maxCount, int usedCount)
	{
		if (_shardData == null)
		{
			return false;
		}
		if (_areaShard == null || _areaShard.shardCount < cost)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ItemNotEnough"));
			return false;
		}
		if (maxCount <= usedCount)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountOver"));
			return false;
		}
		return true;
	}

	public void Recv_S2C_GetShardMonsterNormal(CPacket packet)
	{
		S2C_GetShardMonsterNormal result = packet.GetBsonPacket<S2C_GetShardMonsterNormal>();
		if (result != null)
		{
			OnGetResult(result.result, result.heroId, result.getCount);
		}
	}

	public void Recv_S2C_GetShardMonsterBoss(CPacket packet)
	{
		S2C_GetShardMonsterBoss result = packet.GetBsonPacket<S2C_GetShardMonsterBoss>();
		if (result != null)
		{
			OnGetResult(result.result, result.heroId, result.getCount);
		}
	}

	private void OnGetResult(int result, int heroId, int getCount)
	{
		if (result == 0)
		{
			HeroTableData hero = HeroTable.GetProperty(heroId);
			if (hero != null && FightRatioUI.Instance != null)
			{
				FightRatioUI.Instance.SetItemInfo(string.Format("{0} x{1}", hero.Name, getCount));
			}
			// The shard counts come back with the account info, which calls Show again.
			UserInfo.Instance.SendUserInfo(false);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MaterialWrong"));
		}
	}
}
