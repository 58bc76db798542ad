/*
 * Keeps one TCP connection to a battle server across scene loads and turns the incoming byte
 * stream into CPacket objects. A Connect* call stores the address, starts an asynchronous connect
 * and sets _waitConnect. OnConnect only sets flags, and it may run off the main thread. Update
 * reads those flags each frame on the main thread: it hides the connect UI, sends the arena apply
 * request or returns the player to the ready screen. While connected, Update polls RecvPacket,
 * which cuts length-prefixed packets out of recvBuffer for PacketManager. The guild-quest and
 * transcript-boss flags skip the arena-specific UI steps.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Net;
using System.Net.Sockets;


public class ArenaSocket : MonoBehaviour
{
    /// <summary>
    /// Size of both buffers and the largest accepted packet; a length prefix above it makes
    /// RecvPacket drop all buffered bytes and shut down.
    /// </summary>
    private const int MAX_PACKET_BUFFER_SIZE = 65535;

    /// <summary>
    /// Holds bytes received but not yet cut into packets; after each RecvPacket pass the unconsumed
    /// data starts at index 0 and _recvPos marks where it ends.
    /// </summary>
    private byte[] recvBuffer = new byte[MAX_PACKET_BUFFER_SIZE];
    /// <summary>
    /// Scratch area used only to move the leftover tail of a partial packet back to the front of
    /// recvBuffer.
    /// </summary>
    private byte[] tempBuffer = new byte[MAX_PACKET_BUFFER_SIZE];
    private Socket sock = null;
    /// <summary>
    /// Running total of packets handed to PacketManager; it is only ever incremented.
    /// </summary>
    public int count = 0;
    private int _recvPos = 0;

    /// <summary>
    /// Singleton slot; Awake destroys any later copy, so the first instance keeps it.
    /// </summary>
    public static ArenaSocket Instance = null;

    /// <summary>
    /// _bConnect turns true on a successful connect and gates receiving; _bConnecting is raised
    /// when a connect starts or the link drops, and Update reads it to find a lost link.
    /// </summary>
    private bool _bConnect = false;
    private bool _bConnecting = false;

    /// <summary>
    /// Reused across connects; Connect overwrites its address and port in place after the first
    /// use.
    /// </summary>
    private IPEndPoint _currenEndPoint;

    /// <summary>
    /// Disposed and recreated on every Connect, each time with OnConnect attached as its Completed
    /// handler.
    /// </summary>
    SocketAsyncEventArgs _socketAsyncEventArgs;

    /// <summary>
    /// Set by the matching Connect* method and cleared only by the matching Close*Socket method;
    /// while either is true, the arena disconnect message, apply request and return-to-ready steps
    /// are skipped.
    /// </summary>
    private bool b_IsGuildQuestMode = false;
    private bool b_IsTranscriptBossMode = false;
    

    /// <summary>
    /// Last requested address, which ReConnect uses again.
    /// </summary>
    private string _serverIP;
    private int _serverPort;

    private int _packetSequenceNumber = 0;

    /// <summary>
    /// A read returns the stored value and then increments it, so each read yields a new number;
    /// with 5 stored, a read returns 5 and leaves 6.
    /// </summary>
    public int PacketSequenceNumber
    {
        get { return _packetSequenceNumber++; }
        set { _packetSequenceNumber = value; }
    }

    /// <summary>
    /// Built once in Awake and sent unchanged by SendPing.
    /// </summary>
    CPacket _pingPacket = new CPacket();

    void Awake()
    {
        // A second copy destroys its own GameObject and returns before it touches Instance or
        // builds the ping packet.
        if (Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        C2S_Ping sendPacket = new C2S_Ping();

        _pingPacket.AddBsonPacket(sendPacket, PacketType.Ping);
    }

    void OnDestroy()
    {
        // Clears Instance only when this object owns it, so destroying a rejected duplicate leaves
        // the live singleton in place.
        if (Instance == this)
            Instance = null;
        // 끊어주기
        CloseSocket();
    }

    /// <summary>
    /// Claims the singleton slot only if it is empty when Start runs.
    /// </summary>
    IEnumerator Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        yield break;
    }

    /// <summary>
    /// Returns Socket.Connected, which reflects the last socket operation rather than a fresh
    /// check; returns false when no socket exists.
    /// </summary>
    public bool IsConnect()
    {
        if (sock == null)
            return false;

        return sock.Connected;
    }

    /// <summary>
    /// Sets guild-quest mode before connecting, so the flag is already in place when OnConnect or
    /// Update react to the result.
    /// </summary>
    public void ConnectGuildQuestServer(string ip, int port)
    {
        b_IsGuildQuestMode = true;
        _serverIP = ip;
        _serverPort = port;
        Connect(ip, port);
        _waitConnect = true;
        ConnectUI.Instance.Show();
    }

    public void ConnectTranscriptBossServer(string ip, int port)
    {
        b_IsTranscriptBossMode = true;
        _serverIP = ip;
        _serverPort = port;
        Connect(ip, port);
        _waitConnect = true;
        ConnectUI.Instance.Show();
    }

    /// <summary>
    /// Leaves both mode flags untouched, so a mode set earlier still skips the arena steps until
    /// its Close*Socket method runs.
    /// </summary>
    public void ConnectArenaServer(string ip, int port)
    {
        _serverIP = ip;
        _serverPort = port;
        Connect(ip, port);
        _waitConnect = true;
        ConnectUI.Instance.Show();
    }

    /// <summary>
    /// Each call closes any old socket and opens a new IPv4 TCP socket with new event args.
    /// IPAddress.Parse throws FormatException for text that is not an IP address, and that
    /// exception reaches the caller.
    /// </summary>
    private void Connect(string ip, int port)
    {
        _bConnect = false;
        _bConnecting = true;

        if (sock != null)
        {
            sock.Close();
            sock = null;
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }
        else
        {
            // 소켓 생성    
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        }

        if (sock != null)
        {
            if (_socketAsyncEventArgs != null)
            {
                _socketAsyncEventArgs.Dispose();
                _socketAsyncEventArgs = null;
            }

            if (_socketAsyncEventArgs == null)
            {
                _socketAsyncEventArgs = new SocketAsyncEventArgs();
                _socketAsyncEventArgs.Completed += OnConnect;
            }

            {
                // Created on the first connect; later connects change its address and port in
                // place.
                if (_currenEndPoint == null)
                    _currenEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
                else
                {
                    _currenEndPoint.Address = IPAddress.Parse(ip);
                    _currenEndPoint.Port = port;
                }
            }

            // 소켓과 IPEndPoint를 이벤트로 등록
            _socketAsyncEventArgs.RemoteEndPoint = _currenEndPoint;

            // 서버 비동기 접속 시도
            // A connect that completes at once raises no Completed event.
            if (!sock.ConnectAsync(_socketAsyncEventArgs))
                OnConnect(sock, _socketAsyncEventArgs);
        }
    }

    /// <summary>
    /// Completed handler, also called directly when ConnectAsync finishes at once. On success it
    /// only sets flags; on failure it raises _connectFailed, which Update handles.
    /// </summary>
    private void OnConnect(System.Object sender, SocketAsyncEventArgs e)
    {
        switch (e.LastOperation)
        {
            case SocketAsyncOperation.Connect:
                {
                    if (e.SocketError == SocketError.Success)
                    {
                        NativeDebug.LogError("ArenaServer Connected!!!");
                        _bConnect = true;
                        _bConnecting = false;
                    }
                    else
                    {
                        NativeDebug.LogError("ArenaServer OnConnect Error : " + e.SocketError);
                        _connectFailed = true;
                    }
                }
                break;
            // A completed Disconnect shows the arena disconnect message, except in the two special
            // modes, and passes this object and the name GoPvpArenaReady to the message box before
            // shutting down.
            case SocketAsyncOperation.Disconnect:

                if (b_IsGuildQuestMode == false && b_IsTranscriptBossMode == false)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TextPvpArenaDisConnect"), gameObject, "GoPvpArenaReady");
                }
                

                Shutdown();
                break;
            // Any other completed operation leads to Shutdown.
            default:
                Shutdown();
                break;
        }
    }

    /// <summary>
    /// Clears _bConnect so Update stops receiving, and leaves _bConnecting true, which Update reads
    /// as a lost link once _waitConnect is false.
    /// </summary>
    public void OnDisconnect()
    {
        NativeDebug.LogError("OnDisconnect");
        _bConnect = false;
        _bConnecting = false;
        _bConnecting = true;
    }

    private bool _waitConnect = false;
    /// <summary>
    /// Written by OnConnect, possibly off the main thread, and consumed once by Update; volatile
    /// makes each read see the latest write.
    /// </summary>
    private volatile bool _connectFailed = false;
    /// <summary>
    /// Each frame runs three steps in order: report a failed connect, finish a pending connect,
    /// then either receive packets or react to a lost link.
    /// </summary>
    void Update()
    {
        if (_connectFailed)
        {
            _connectFailed = false;
            string message = InGameMessageTable.GetPropertyFromLanguage("PvpServerBreakOff");
            MessageBoxUI.Instance.PushMessageBox(message);

            Shutdown();
        }
        // Pending connect done: hides the connect UI. In arena mode, if the battle has not
        // started, it shows the UI again while the apply-start request goes out.
        if (_waitConnect && _bConnect)
        {
            ConnectUI.Instance.Hide();
            _waitConnect = false;

            if (b_IsGuildQuestMode || b_IsTranscriptBossMode)
            {
            }
            else
            {
                if (PvpArenaManager.Instance && !PvpArenaManager.Instance._isPvpArenaStart)
                {
                    ConnectUI.Instance.Show();
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_ApplyStart();
                }
            }
        }

        if (_bConnect)
        {
            RecvPacket();
        }
        else
        {
            // Not connected, not already handled, and a connect was started or the link dropped.
            // Setting _waitConnect keeps this branch from running again until _waitConnect is
            // cleared.
            if (!_waitConnect && _bConnecting)
            {
                _waitConnect = true;
                ConnectUI.Instance.Hide();

                if (b_IsGuildQuestMode || b_IsTranscriptBossMode)
                {
                }
                else
                {
                    GoPvpArenaReady();
                }
            }
        }
    }

    /// <summary>
    /// Closes the response panel if it is active, sends the battle UI to the lobby and sets the
    /// manager to ready; the last two steps run only when those objects exist.
    /// </summary>
    private void GoPvpArenaReady()
    {
        if (PvpArenaResponUI.Instance.gameObject.activeSelf)
            PvpArenaResponUI.Instance.gameObject.SetActive(false);

        if (PvpArenaBattleUI.Instance != null)
        {
            PvpArenaBattleUI.Instance.GoLobby();
        }

        if (PvpArenaManager.Instance != null)
        {
            PvpArenaManager.Instance.setStateReady();
        }
    }

    private void GoGuildQuesetReady()
    {
    }

    /// <summary>
    /// Connects again to the stored address, always through the arena path.
    /// </summary>
    private void ReConnect()
    {
        ConnectArenaServer(_serverIP, _serverPort);
    }

    /// <summary>
    /// Starts an asynchronous send of pack.Size bytes from the packet buffer. An exception thrown
    /// by BeginSend itself leads to Shutdown. Nothing happens while no socket exists.
    /// </summary>
    public void SendPacket (CPacket pack)
    {
        if (sock != null)
        {
            try
            {
                NativeDebug.LogError("SendPacket:" + pack.getType());

                IAsyncResult iar = sock.BeginSend(pack.GetBuffer(), 0, pack.Size, 0, new AsyncCallback(SendComplete), null);
            }
            catch (Exception ex)
            {
                Shutdown();
                NativeDebug.LogError("Exception : " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Stamps the packet with a new number from ClientSocket's counter and passes it to
    /// PacketManager's wait list; this method does not write to this socket.
    /// </summary>
    public void SendPacketWaitRequest(CPacket pack)
    {
        pack.SetSequenceNumber(ClientSocket.Instance.PacketSequenceNumber);
        PacketManager.Instance.AddRecvWaitPacket(pack);
    }

    void OnApplicationQuit()
    {
        Shutdown();
    }

    /// <summary>
    /// Runs when the send finishes; any exception from EndSend, including one caused by a socket
    /// closed in the meantime, leads to Shutdown.
    /// </summary>
    private void SendComplete(IAsyncResult ar)
    {
        try
        {
            if (sock == null)
                return;

            sock.EndSend(ar);
        }
        catch (Exception ex)
        {
            NativeDebug.LogError("Send Exception: " + ex.Message);
            Shutdown();
        }
    }

    /// <summary>
    /// Unlike the Close*Socket methods, it ends in OnDisconnect, which leaves _bConnecting true so
    /// Update takes the lost-link path.
    /// </summary>
    public void Shutdown()
    {
        if (sock != null)
        {
            sock.Close();
            sock = null;
        }

        OnDisconnect();
    }

    /// <summary>
    /// Leaves all three connection flags false, so Update neither receives nor runs the lost-link
    /// path, and clears guild-quest mode.
    /// </summary>
    public void CloseGuildQuestSocket()
    {
        b_IsGuildQuestMode = false;

        if (sock != null)
        {
            sock.Close();
            sock = null;
        }

        _waitConnect = false;
        _bConnecting = false;
        _bConnect = false;
    }

    public void CloseTranscriptBossSocket()
    {
        b_IsTranscriptBossMode = false;

        if (sock != null)
        {
            sock.Close();
            sock = null;
        }

        _waitConnect = false;
        _bConnecting = false;
        _bConnect = false;
    }

    /// <summary>
    /// Same flag reset as the mode-specific closers, but both mode flags keep their values.
    /// </summary>
    public void CloseSocket()
    {
        if (sock != null)
        {
            sock.Close();
            sock = null;
        }

        _waitConnect = false;
        _bConnecting = false;
        _bConnect = false;
    }

    /// <summary>
    /// Reads only what is already available, so Receive does not block the frame. Each packet
    /// starts with a 4-byte length that counts the whole packet: with 10 bytes buffered and a first
    /// prefix of 6, one 6-byte packet is pushed; if the prefix at offset 6 says 8, the loop stops
    /// and 4 bytes move to the front to wait.
    /// </summary>
    private void RecvPacket()
    {
        if (!_bConnect)
            return;

        if (sock != null && sock.Connected && sock.Available > 0)
        {
            // Receive writes only into the free tail after _recvPos.
            int remainSize = MAX_PACKET_BUFFER_SIZE - _recvPos;

            int receiveBytes = 0;
            receiveBytes = sock.Receive(recvBuffer, _recvPos, remainSize, SocketFlags.None);

            if (receiveBytes > 0)
            {
                _recvPos += receiveBytes;
            }
            else
            {
                // A zero return means the peer closed the connection; it is only logged, and the
                // parsing below is skipped.
                NativeDebug.LogError("disconnect");
            }

            if (receiveBytes > 0)
            {
                int offset = 0;
                int packSize = BitConverter.ToInt32(recvBuffer, 0);
                
                // Stops on a prefix of 0, on an incomplete packet, or when the next prefix is not
                // positive.
                while (_recvPos >= offset + packSize && packSize > 0 && receiveBytes > 0)
                {
                    CPacket packet = new CPacket();
                    packet.SetBuffer(recvBuffer, offset, packSize);

                    PacketManager.Instance.PushPacket(packet);
                    offset += packSize;

                    count++;

                    // With no bytes left, packSize 0 ends the loop without reading past the data.
                    if (offset < _recvPos)
                        packSize = BitConverter.ToInt32(recvBuffer, offset);
                    else
                        packSize = 0;
                }

                // A negative or oversized prefix cannot be framed, so all buffered bytes are
                // discarded and the connection is closed.
                if (packSize < 0 || packSize > MAX_PACKET_BUFFER_SIZE)
                {
                    NativeDebug.LogError("Invalid packet size : " + packSize);
                    _recvPos = 0;
                    Array.Clear(recvBuffer, 0, MAX_PACKET_BUFFER_SIZE);
                    Shutdown();
                    return;
                }

                // 패킷 크기 갱신
                _recvPos -= offset;

                // 패킷 버퍼 비우기
                if (_recvPos > 0)
                {
                    // Moves the leftover tail to index 0 through tempBuffer, then zeroes the rest
                    // so later length reads past _recvPos see 0.
                    Array.Clear(tempBuffer, 0, MAX_PACKET_BUFFER_SIZE);
                    Array.Copy(recvBuffer, offset, tempBuffer, 0, _recvPos);
                    Array.Copy(tempBuffer, 0, recvBuffer, 0, _recvPos);
                    Array.Clear(recvBuffer, _recvPos, MAX_PACKET_BUFFER_SIZE - _recvPos);
                }
                else
                {
                    Array.Clear(recvBuffer, 0, MAX_PACKET_BUFFER_SIZE);
                    packSize = 0;
                }


            }
        }
        
    }

    /// <summary>
    /// Sends the cached ping every 10 seconds and exits once _bConnect is false at the top of a
    /// loop pass.
    /// </summary>
    IEnumerator SendPing()
    {
        while (_bConnect)
        {
            SendPacket(_pingPacket);
            yield return new WaitForSeconds(10.0f);
        }
    }
}
