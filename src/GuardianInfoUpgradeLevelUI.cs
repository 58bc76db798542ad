/*
 * Shows a guardian's attack, defence and HP before and after gaining one level. Below the
 * GuardMaxLevel cap it shows "current->next" pairs; otherwise it shows only current values, with a
 * level derived from the castle grade. Awake registers the static Instance and hides the panel
 * until Show activates it and calls UpdateUI. The buttons either hand off to the grade-upgrade
 * panel or send upgrade packets for _info.table_id.
 */
using UnityEngine;


public class GuardianInfoUpgradeLevelUI : MonoBehaviour
{
	public static GuardianInfoUpgradeLevelUI	Instance;

	public UILabel					_label_Name;
	public UILabel					_label_Attack;
	public UILabel					_label_Level;
	public UILabel					_label_Defence;
	public UILabel					_label_HP;

	public UILabel					_staticLable_Attack;
	public UILabel					_staticLable_Level;
	public UILabel					_staticLable_Defence;
	public UILabel					_staticLable_HP;

	private GuardianInfo _info;
	/// <summary>
	/// This class only ever sets it to null, so the first branch of UpdateUI depends on the level
	/// cap alone.
	/// </summary>
	private GuardianInfo _otherGradeInfo;
	public GuardianInfo Info
	{
		get { return _info; }
	}

	private bool _bOpen = false;

	private void Awake()
	{
		Instance = this;
		this.gameObject.SetActive(false);
	}
	
	void Start()
	{
		Localization();
	}
	
	void Localization()
	{
		string message;
		message = InGameMessageTable.GetPropertyFromLanguage("Attack");
		if(_staticLable_Attack != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Attack.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Level");
		if(_staticLable_Level != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Level.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Defense");
		if(_staticLable_Defence != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Defence.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("HP");
		if(_staticLable_HP != null && string.IsNullOrEmpty(message) == false)
			_staticLable_HP.text = message;
	}

	/// <summary>
	/// The preview is cleared and _bOpen recomputed only after UpdateUI has drawn the panel.
	/// </summary>
	public void Show(GuardianInfo info)
	{
		_info = info;
		GuardianTableData nextTableInfo = Table<GuardianTableData>.GetProperty(info._tableData.UpGradeID);

		this.gameObject.SetActive(true);
		UpdateUI(nextTableInfo);

		if (TownInfo.Instance.GetCastleTownObjectInfo().tableData.Grade - _info._tableData.LevelCheck > 0)
			_bOpen = true;
		else
			_bOpen = false;

		_otherGradeInfo = null;
	}
	public void UpdateUI(GuardianTableData nextTableInfo)
	{
        // Level-up view, taken while the guardian is below the GuardMaxLevel cap.
        if (_otherGradeInfo == null && _info.level < Table<GlobalTableData>.GetProperty("GuardMaxLevel").Note)
        {
            if (TownInfo.Instance.GetCastleTownObjectInfo().tableData.Grade - _info._tableData.LevelCheck > 0)
                _bOpen = true;
            else
                _bOpen = false;

            _label_Name.text = _info._tableData.Name;
            _label_Attack.text = heroAttributeData(_info._tableData.Attack, _info.level).ToString("#,##0");
            _label_Defence.text = heroAttributeData(_info._tableData.Defence, _info.level).ToString("#,##0");
            // Reads, for example, "Lv4->Lv5" for a level-4 guardian.
            _label_Level.text = string.Format("Lv{0}->Lv{1}", _info.level, _info.level + 1);
            int attack = heroAttributeData(_info._tableData.Attack, _info.level);
            int defence = heroAttributeData(_info._tableData.Defence, _info.level);
            int hp = heroAttributeData(_info._tableData.HP, _info.level);
            // Next-level values use the same formula with level + 1. For example, an attack of
            // 5000 with a coefficient of 500 goes from 75 at level 10 to 77 at level 11.
            int attackN = heroAttributeData(_info._tableData.Attack, _info.level + 1);
            int defenceN = heroAttributeData(_info._tableData.Defence, _info.level + 1);
            int hpN = heroAttributeData(_info._tableData.HP, _info.level + 1);

            _label_Attack.text = attack.ToString("#,##0") + "->" + attackN.ToString("#,##0");
            _label_Defence.text = defence.ToString("#,##0") + "->" + defenceN.ToString("#,##0");
            _label_HP.text = hp.ToString("#,##0") + "->" + hpN.ToString("#,##0");
        }
        else
        {
            // At or above the cap, only current values are shown.
            if (TownInfo.Instance.GetCastleTownObjectInfo().tableData.Grade - _info._tableData.LevelCheck > 0)
                _bOpen = true;
            else
                _bOpen = false;

            _label_Name.text = _info._tableData.Name;
            _label_Attack.text = _info._tableData.Attack.ToString("#,##0");
            _label_Defence.text = _info._tableData.Defence.ToString("#,##0");
            int level = 1;
            // The shown level is the castle grade minus LevelCheck when that is positive, and
            // otherwise 1. For example, grade 8 and LevelCheck 3 give Lv5.
            if (_bOpen)
            {
                level = TownInfo.Instance.GetCastleTownObjectInfo().tableData.Grade - _info._tableData.LevelCheck;// 레벨 체크
            }

            _label_Level.text = string.Format("Lv{0}", level);

            int attack = heroAttributeData(_info._tableData.Attack, _info.level);
            int defence = heroAttributeData(_info._tableData.Defence, _info.level);
            int hp = heroAttributeData(_info._tableData.HP, _info.level);

            _label_Attack.text = attack.ToString("#,##0");
            _label_Defence.text = defence.ToString("#,##0");
            _label_HP.text = hp.ToString("#,##0");
        }
	}


	/// <summary>
	/// Same scaling as GuardianInfoUI: attrValue/100 × (1 + level × coefficient/10000), truncated.
	/// </summary>
	private int heroAttributeData(int attrValue, int level)
	{
		int increase = GlobalTable.GetNote("Level_Coefficient");

		return (int)((attrValue / 100.0f) * (1.0f + level * increase / 10000.0f));
	}

	/// <summary>
	/// Brings back the castle panel's model.
	/// </summary>
	public void Hide()
	{
		this.gameObject.SetActive(false);
		TownCastleInfoUI.Instance.ShowUICharacter();
	}
	/// <summary>
	/// An UpGradeID of 0 means no higher grade exists, so only a message is shown.
	/// </summary>
	public void UpgradeClick()
	{
		if (_info._tableData.UpGradeID == 0)
		{
			string msg = InGameMessageTable.GetPropertyFromLanguage("CantUpgradeGuardian_MaxGrade");
			MessageBoxUI.Instance.PushMessageBox(msg);
		}
		else
		{
			Hide();
			GuardianUpgradeUI.Instance.Show(_info);
		}
	}

	/// <summary>
	/// Sends the cancel request at once, without the confirm box GuardianInfoUI shows.
	/// </summary>
	public void UpgradeCancelClick()
	{
		CPacket send = new CPacket();
		C2S_Guardian_Upgrade_Cancel sendData = new C2S_Guardian_Upgrade_Cancel();
		sendData.table_id = _info.table_id;
		send.AddBsonPacket(sendData, PacketType.Guardian_Upgrade_Cancel);
		ClientSocket.Instance.SendPacketWaitRequest(send);
	}

	/// <summary>
	/// Sends the gem-paid immediate-finish request and waits for the reply.
	/// </summary>
	public void UpgradeImmediateClick()
	{
		CPacket send = new CPacket();
		C2S_Guardian_Upgrade_Immediate_Gem sendData = new C2S_Guardian_Upgrade_Immediate_Gem();
		sendData.table_id = _info.table_id;
		send.AddBsonPacket(sendData, PacketType.Guardian_Upgrade_Immediate_Gem);
		ClientSocket.Instance.SendPacketWaitRequest(send);

	}
	/// <summary>
	/// Sends the plain immediate-finish request for the displayed guardian.
	/// </summary>
	private void SendUpgradeImmediate()
	{
		CPacket send = new CPacket();
		C2S_Guardian_Upgrade_Immediate sendData = new C2S_Guardian_Upgrade_Immediate();
		sendData.table_id = _info.table_id;
		send.AddBsonPacket(sendData, PacketType.Guardian_Upgrade_Immediate);
		ClientSocket.Instance.SendPacketWaitRequest(send);
	}
}
