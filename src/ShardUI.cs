using UnityEngine;

/// <summary>
/// Shard panel of the adventure lobby. For the area of the current chapter it shows the boss shards
/// held and how many monster and boss summons are left today. The account info reply refreshes it
/// while it is open.
/// </summary>
public class ShardUI : MonoBehaviour
{
	public static ShardUI Instance;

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
}
