/*
 * Drives the mix state's stage panels and its one server request. Show enables the panel and opens
 * stage 0, SwitchStage enables exactly one stage object and has the HeroUIMix panel prepare it,
 * and Send_C2S_Hero_Mix sends the pair whose reply moves the flow to stage 2. Hide deactivates
 * every stage before the panel itself.
 */
using System;

/// <summary>
/// Hero mix (combine) state. Stage 0 picks the material hero, 1 confirms, 2 plays the mixing and 3
/// shows the result; each stage is set up by HeroUIMix. Hero_Mix is sent with the two uids and the
/// reply starts stage 2.
/// </summary>
public class HeroUIStateMix : HeroUIStateBase
{
    public static HeroUIStateMix Instance;
    public HeroUIManager _manager;
    public HeroUIMix _ui;
    public UnityEngine.GameObject[] _stages;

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
        // Without a manager and a panel the state stays hidden and no stage is opened.
        if (_manager != null && _ui != null)
        {
            base.Show();
            _ui.gameObject.SetActive(true);
            SwitchStage(0);
        }
    }

    public override void Hide()
    {
        // Hide does nothing unless the panel is showing, so a second call does not run base.Hide
        // again.
        if (_manager != null && _ui != null && _ui.gameObject.activeSelf)
        {
            base.Hide();
            CloseStage();
            _ui.gameObject.SetActive(false);
        }
    }

    public void SwitchStage(int stageNum)
    {
        // Out-of-range numbers such as -1 or _stages.Length are ignored and leave the current
        // stage showing.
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
                    // Unity's SendMessage calls SetupStage on the panel's components with the
                    // stage number boxed as a short; it runs on every switch, even when the stage
                    // object was already active.
                    _ui.SendMessage("SetupStage", s);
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
    }

    public void Send_C2S_Hero_Mix(int uidBase, int uidMaterial)
    {
        // Both uids must be heroes in the inventory; otherwise nothing is sent and no stage
        // changes.
        if (HeroInven.Instance.InfoLists.ContainsKey(uidBase) && HeroInven.Instance.InfoLists.ContainsKey(uidMaterial))
        {
            // The reply handler is registered once.
            if (PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Mix) == false)
            {
                PacketManager.Instance.AddPacket(PacketType.Hero_Mix, new EventHandler(Recv_S2C_Hero_Mix));
            }

            CPacket packet = new CPacket();
            C2S_Hero_Mix bson = new C2S_Hero_Mix();
            bson.uidBase = uidBase;
            bson.uidMaterial = uidMaterial;
            // The tutorial flag is false when there is no tutorial UI.
            bson.isTutorial = TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial();
            packet.AddBsonPacket(bson, PacketType.Hero_Mix);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
    }

    public void Recv_S2C_Hero_Mix(CPacket packet)
    {
        if (packet != null)
        {
            S2C_Hero_Mix result = packet.GetBsonPacket<S2C_Hero_Mix>();
            // The inventory itself changes through the server's hero_changed push.
            if (result != null && result.hero != null)
            {
                SwitchStage(2);
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroEquipMix_ServerError"));
            }
        }
    }
}
