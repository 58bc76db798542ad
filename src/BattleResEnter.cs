using UnityEngine;

/// <summary>
/// Entry to the resource war: asks which mines the player holds (mines_query). The lobby asks
/// only to light the resource "new" marks, which show while a mine has held its gain for more
/// than an hour; entering the war opens the mine screen when the answer arrives.
/// </summary>
public class BattleResEnter : MonoBehaviour
{
	public static BattleResEnter Instance;

	public class C2S_BattleUserQuery
	{
	}

	public class S2C_BattleUserQuery
	{
		public int result;
		public MineInfo[] myMines;
	}

	/// <summary>
	/// A mine the player holds; GainTime is the seconds it has gathered since the last collection.
	/// </summary>
	public class MineInfo
	{
		public int GainTime;
	}

	/// <summary>
	/// Seconds of gathering after which a mine is marked as worth collecting.
	/// </summary>
	const int kGainMarkSeconds = 3600;

	bool _isShowRes;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		PacketManager.Instance.AddPacket(PacketType.mines_query, new EventHandler(Recv_S2C_BattleUserQuery));
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// isShowRes opens the resource war screen with the answer; otherwise only the marks change.
	/// </summary>
	public void Send_C2S_BattleUserQuery(bool isShowRes)
	{
		_isShowRes = isShowRes;

		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_BattleUserQuery(), PacketType.mines_query);
		if (isShowRes)
		{
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
		else
		{
			ClientSocket.Instance.SendPacket(packet);
		}
	}

	void Recv_S2C_BattleUserQuery(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_BattleUserQuery query = packet.GetBsonPacket<S2C_BattleUserQuery>();
		if (query.result != 0)
		{
			return;
		}

		bool isNewSign = false;
		if (query.myMines != null)
		{
			for (int i = 0; i < query.myMines.Length; i++)
			{
				if (query.myMines[i].GainTime > kGainMarkSeconds)
				{
					isNewSign = true;
					break;
				}
			}
		}

		if (TownLobbyUI.Instance != null)
		{
			TownLobbyUI.Instance.isResourceNewSign = isNewSign;
			TownLobbyUI.Instance.CheckTeamBattleNewSign(isNewSign);
		}
		if (PvpModeUI.Instance != null)
		{
			PvpModeUI.Instance.PvpResources_NewSign.SetActive(isNewSign);
		}

		if (_isShowRes)
		{
			_isShowRes = false;
			PvpTeamUI.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kPvpTeamResourcesReady);
		}
	}
}
