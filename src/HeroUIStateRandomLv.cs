using System;

/// <summary>
/// Random level-up state, paid with gems. Stage 0 (HeroUIConst.StateRandLv.kBegin) shows the
/// hero's current stats, stage 1 (kEnd) the levels gained; each stage is set up by HeroUIRandomLv.
/// Hero_RandomLv is sent for the active hero, and isUpdate turns true when the reply is in
/// packetResult.
/// </summary>
public class HeroUIStateRandomLv : HeroUIStateBase
{
    public static HeroUIStateRandomLv Instance;
    public HeroUIManager _manager;
    public HeroUIRandomLv _ui;
    public UnityEngine.GameObject[] _stages;

    private short _stageNum = -1;

    private S2C_Hero_RandomLv _packetResult;

    public S2C_Hero_RandomLv packetResult { get { return _packetResult; } }

    public bool isUpdate = false;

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
        if (_manager != null && _ui != null)
        {
            base.Show();
            _ui.gameObject.SetActive(true);
            SwitchStage(0);
        }
    }

    public override void Hide()
    {
        if (_manager != null && _ui != null && _ui.gameObject.activeSelf)
        {
            base.Hide();
            CloseStage();
            _ui.gameObject.SetActive(false);
        }
    }

    public void SwitchStage(int stageNum)
    {
        // An index outside the stage array is ignored and leaves the current stage unchanged.
        if (-1 < stageNum && stageNum < _stages.Length)
        {
            for (short s = 0; s < _stages.Length; ++s)
            {
                if (s == stageNum)
                {
                    if (!_stages[s].activeSelf)
                    {
                        _stages[s].SetActive(true);
                    }
                    _stageNum = s;
                    _ui.SendMessage("SetupStage", _stageNum);
                }
                else if (_stages[s].activeSelf)
                {
                    _stages[s].SetActive(false);
                }
            }
        }
    }

    public void CloseStage()
    {
        for (short s = 0; s < _stages.Length; ++s)
        {
            if (_stages[s].activeSelf)
            {
                _stages[s].SetActive(false);
            }
        }
        _stageNum = -1;
    }

    public int GetStage()
    {
        return _stageNum;
    }

    public void Send_C2S_Hero_RandomLv(int uid)
    {
        if (HeroInven.Instance.InfoLists.ContainsKey(uid))
        {
            if (PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_RandomLv) == false)
            {
                PacketManager.Instance.AddPacket(PacketType.Hero_RandomLv, new EventHandler(Recv_S2C_Hero_RandomLv));
            }

            // Cleared until the reply arrives; HeroUIRandomLv waits on it.
            isUpdate = false;

            CPacket packet = new CPacket();
            C2S_Hero_RandomLv bson = new C2S_Hero_RandomLv();
            bson.uid = uid;
            packet.AddBsonPacket(bson, PacketType.Hero_RandomLv);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
    }

    public void Recv_S2C_Hero_RandomLv(CPacket packet)
    {
        if (packet != null)
        {
            // Reading the reply snapshots the active hero's level as levelBefore.
            _packetResult = packet.GetBsonPacket<S2C_Hero_RandomLv>();
            isUpdate = _packetResult != null;
        }
    }
}
