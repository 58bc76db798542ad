/*
 * Runs the hero enchant ("UP") panel of the hero UI: it shows and hides the panel, keeps one stage
 * object active at a time and sends the enchant request to the server. Show opens stage 0, and
 * Hide closes every stage. Send_C2S_Hero_Enchant registers Recv_S2C_Hero_Enchant as the reply
 * handler and sets _isUpdata so that no second request is sent while one is pending. The reply
 * handler then refreshes the stage and the combat power displays.
 */
using System;

public class HeroUIStateUP : HeroUIStateBase
{
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject.
	/// </summary>
	public static HeroUIStateUP Instance;
	public HeroUIManager _manager;
	public HeroUIUP _ui;
	public HeroUIShare _share;
	public UnityEngine.GameObject _infoBar;

	/// <summary>
	/// Index of the active stage in _stages, or -1 when none is open.
	/// </summary>
	private short _stageNum;
	public UnityEngine.GameObject[] _stages;
	
	public S2C_Hero_Enchant packetResult
	{
		get
		{
			return _packetResult;
		}
	}

	private S2C_Hero_Enchant _packetResult;

	int _uidHeroCards;
	int[] _materialHeroCard;

	/// <summary>
	/// True from the moment a request is sent until the reply handling clears it.
	/// </summary>
	public bool _isUpdata = false;

	void Awake()
	{
		if (Instance != null)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		Instance = this;
	}
	
	public override void Show()
	{
		// The panel opens only if all three references are assigned; otherwise nothing happens.
		if (_manager != null && _ui != null && _share != null)
		{
			HeroUIInfo.Instance.ChangeToggleState(HeroUIConst.StateType.kStateUP);
			base.Show();
			_ui.gameObject.SetActive(true);
			HeroUIUP.Instance.checkState = true;
			HeroUIUP.Instance.IsShowcompoundItemUpPanel(false);
			SwitchStage(0);
		}
	}
	
	public override void Hide()
	{
		if (_manager != null && _ui.gameObject.activeSelf && _ui.gameObject.activeSelf)
		{
			base.Hide();
			CloseStage();
			TopInfoUI.Instance.Hide();
			HeroUIShareList.Instance.Hide();
			_ui.gameObject.SetActive(false);
		}
	}
	
	void StageUpdate()
	{
		_stageNum = -1;
	}
	
	public void SwitchStage(short stageNum)
	{
		// An index outside 0..Length-1 is ignored and leaves the current stage as it is.
		if (-1 < stageNum && stageNum < _stages.Length)
		{
			StageUpdate();
			for (short s = 0; s < _stages.Length; ++s)
			{
				if (s == stageNum)
				{
					if (!_stages[s].activeSelf)
					{
						_stages[s].SetActive(true);
						_stageNum = s;
						// SetupStage is sent even when the stage was already active, so the same
						// index still makes the UI set itself up again.
						_ui.SendMessage("SetupStage", _stageNum);
					}
					else
					{
						_stageNum = s;
						_ui.SendMessage("SetupStage", _stageNum);
					}
				}
				else if (_stages[s].activeSelf)
				{
					_stages[s].SetActive(false);
				}
			}
		}
	}
	
	// 스테이지를 닫는다
	public void CloseStage()
	{
		if (_manager != null)
		{
			if (_ui.gameObject.activeSelf)
			{
				int iLength = _stages.Length;
				for (short s = 0; s < iLength; ++s)
				{
					if (_stages[s].activeSelf)
					{
						_stages[s].SetActive(false);
					}
				}
				
				// -1 marks that no stage is open, which GetStage reports.
				_stageNum = -1;
			}
		}
	}
	
	public short GetStage()
	{
		return _stageNum;
	}
	
	public void Send_C2S_Hero_Enchant(int baseHero)
	{
		if (_isUpdata == true)
		{
			return;
		}
		
		if (HeroInven.Instance.InfoLists.ContainsKey(baseHero) == true)
		{
			if (PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Enchant) == false)
			{
				// The handler is added only once, however many requests are sent.
				PacketManager.Instance.AddPacket(PacketType.Hero_Enchant, new EventHandler(Recv_S2C_Hero_Enchant));
			}
			
			// Stores the hero's combat power before the enchant.
			FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.GetHeroInfo(baseHero));
			
			CPacket packet = new CPacket();
			C2S_Hero_Enchant bson = new C2S_Hero_Enchant();
			bson.uidBase = baseHero;
			packet.AddBsonPacket(bson, PacketType.Hero_Enchant);
			ClientSocket.Instance.SendPacket(packet);
			
			_isUpdata = true;
		}
	}
	
	public void Recv_S2C_Hero_Enchant(CPacket packet)
	{
		if (packet != null)
		{
			_packetResult = packet.GetBsonPacket<S2C_Hero_Enchant>();
			if (_packetResult != null && UserInfo.Instance != null)
			{
				// A nonzero error code is logged and nothing is refreshed: no sound, no stage
				// update and no combat power change. The pending flag is cleared here, since
				// only the combat power notice clears it after a success.
				if (packetResult.errorCode != 0)
				{
					NativeDebug.LogError("enchant errocode:" + packetResult.errorCode);
					_isUpdata = false;
					return;
				}
				
				// enchantHero may be null; the stage refresh and the combat power calls below
				// still run with it.
				HeroInfo enchantHero = HeroInven.Instance.GetHeroInfo(_packetResult.uidBase);
				
				if(enchantHero != null)
				{
					SoundManager.Instance.PlaySound("UIFX_Adv_RewardGet");
				}
				
				HeroUIUP.Instance.SetupStageNew();
				
				// 전투력
				FightRatioUI.Instance.SetHeroEnchantFightRatio(enchantHero);
				HeroUIInfo.Instance.SetupFightRatio(enchantHero);
			}
		}
	}
	
	// 레벨업 창을 보여준다
	public void ShowUpLevel()
	{
		_ui.gameObject.SetActive(true);
		HeroUIUP.Instance.SetupHeroUpgrade(0);
		HeroUIInfo.Instance.ChangeToggleState(HeroUIConst.StateType.kStateLevelUp);
	}
}
