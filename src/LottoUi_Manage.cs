using UnityEngine;

/// <summary>
/// Asks the server for the lotto list of one kind and keeps the reply. isFromTown records that the
/// request came from the town lobby.
/// </summary>
public class LottoUi_Manage : MonoBehaviour
{
	public static LottoUi_Manage Instance;

	public bool isFromTown;

	public S2C_Lotto_List _lottoList;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		PacketManager.Instance.AddPacket(PacketType.lotto_list, Recv_S2C_Lotto_List);
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void SendLottoList(LottoType type)
	{
		C2S_Lotto_List body = new C2S_Lotto_List();
		body.type = (int)type;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.lotto_list);
		ClientSocket.Instance.SendPacket(packet);
	}

	private void Recv_S2C_Lotto_List(CPacket packet)
	{
		_lottoList = packet.GetBsonPacket<S2C_Lotto_List>();
		if (isFromTown && TownLobbyUI.Instance != null)
		{
			TownLobbyUI.Instance.lottoList = _lottoList;
		}
	}
}
