using UnityEngine;

/// <summary>
/// Grade upgrade confirmation for a guardian: the next grade, the upgrade time and the gold or gem
/// cost. Upgrading starts the guardian's upgrade timer; closing goes back to the guardian's screen.
/// </summary>
public class GuardianUpgradeUI : MonoBehaviour
{
	public static GuardianUpgradeUI Instance;

	public UILabel _label_Name;
	public UILabel _label_NextName;
	public UILabel _label_UpgradeTime;
	public UILabel _label_Gold;
	public UILabel _label_Gem;

	GuardianInfo _info;

	void Awake()
	{
		Instance = this;
		PacketManager.Instance.AddPacket(PacketType.Guardian_Upgrade, Recv_S2C_Guardian_Upgrade);
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Show(GuardianInfo info)
	{
		_info = info;
		gameObject.SetActive(true);

		GuardianTableData next = Table<GuardianTableData>.GetProperty(info._tableData.UpGradeID);
		_label_Name.text = info._tableData.Name;
		_label_NextName.text = next != null ? next.Name : string.Empty;
		// UpTime is kept in hundredths of a second, as for town objects.
		_label_UpgradeTime.text = GameUtil.GetTimeString(info._tableData.UpTime / 100);
		_label_Gold.text = info._tableData.UpGoldCount.ToString("#,##0");
		_label_Gem.text = info._tableData.UpNeedJewelCount.ToString("#,##0");
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClickClose()
	{
		Hide();
		GuardianInfoUI.Instance.Show(_info);
	}

	public void OnClickUpgrade()
	{
		Send_C2S_Guardian_Upgrade(false);
	}

	public void OnClickUpgradeGem()
	{
		Send_C2S_Guardian_Upgrade(true);
	}

	void Send_C2S_Guardian_Upgrade(bool isUseGem)
	{
		C2S_Guardian_Upgrade body = new C2S_Guardian_Upgrade();
		body.table_id = _info.table_id;
		body.IsUseGem = isUseGem;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.Guardian_Upgrade);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_Guardian_Upgrade(CPacket packet)
	{
		S2C_Guardian_Upgrade data = packet.GetBsonPacket<S2C_Guardian_Upgrade>();
		GuardianUpgradeResult result = (GuardianUpgradeResult)data.result;
		if (result == GuardianUpgradeResult.kSuccess)
		{
			_info.is_upgrade = true;
			_info.upgrade_end_seconds = data.upgrade_end_seconds;
			UserInfo.Instance.SendUserInfo(false);
			OnClickClose();
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult." + result));
		}
	}
}
