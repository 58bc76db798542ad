/*
 * Keeps sent request packets queued until a reply with the same sequence number arrives, and
 * re-sends the oldest one from a coroutine. Received packets are routed to a handler registered
 * either by enum type or by name. CPacket builds and parses the frame: a 4-byte total size, a
 * 4-byte sequence number, a length header with its high bit set, the encrypted payload, a one-byte
 * flag, and the packet name. Incoming bytes go through SetBuffer and then PushPacket, which clears
 * the matching wait entry before dispatching.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using LitJson;

using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

public class PacketManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy.
	/// </summary>
	private static PacketManager _instance;
	public static PacketManager Instance 
	{
		get { return PacketManager._instance; }
		set { PacketManager._instance = value; } 
	}

	/// <summary>
	/// PushPacket tries this table first, so a type that has a handler here never reaches
	/// _packetNameEvent.
	/// </summary>
	public Dictionary<PacketType, EventHandler> _packetEvent = new Dictionary<PacketType, EventHandler>();	
	/// <summary>
	/// Fallback handlers keyed by getSType. Packets routed here are never deferred during loading.
	/// </summary>
	public Dictionary<String, EventHandler> _packetNameEvent = new Dictionary<String, EventHandler>();
	
	/// <summary>
	/// Pending requests keyed by sequence number. _recvWaitPacketSeq holds their send order, and
	/// WaitPacketSend always sends its first entry, so the two must be changed together.
	/// </summary>
	public Dictionary<int, CPacket> _recvWaitPacket = new Dictionary<int, CPacket>();
    public List<int> _recvWaitPacketSeq = new List<int>();
    /// <summary>
    /// Packets with an enum handler that arrived while LoadingUI was loading; PushLoadingPacket
    /// replays them in arrival order.
    /// </summary>
    private List<CPacket> _loadingWaitPacket = new List<CPacket>();
    /// <summary>
    /// Set once WaitPacketSend has sent a packet, and AddRecvWaitPacket then starts no second
    /// coroutine. It is cleared only when the queue empties or StopWaitPacket runs.
    /// </summary>
    private bool _isWait = false;
    private int _retrySendCount = 0;
    void Awake()
    {
        if (PacketManager.Instance == null)
        {
            PacketManager.Instance = this;
        }
    }

    public void AddRecvWaitPacket( CPacket packet )
    {
        if (IsWaitPacket(packet) == false)
        {
            // A new Login drops every queued Login and goes to the front, so only the latest login
            // is re-sent, and it is sent before other requests. The index advances only when
            // nothing was removed, because a removal shifts the next entry into slot i.
            if ( packet.getType() == PacketType.Login )
            {
                for ( int i = 0; i < _recvWaitPacketSeq.Count; )
                {
                    CPacket _waitPacket = null;
                    if ( _recvWaitPacket.TryGetValue( _recvWaitPacketSeq[i], out _waitPacket ) )
                    {
                        if ( _waitPacket.getType() == PacketType.Login )
                        {
                            _recvWaitPacket.Remove( _recvWaitPacketSeq[i] );
                            _recvWaitPacketSeq.Remove( _recvWaitPacketSeq[i] );
                            continue;
                        }
                    }
                    i++;
                }
                _recvWaitPacketSeq.Insert( 0, packet._sequenceNumber );
            }
            else
            {
                _recvWaitPacketSeq.Add( packet._sequenceNumber );
            }
            // Dictionary.Add throws if this sequence number is already queued.
            _recvWaitPacket.Add( packet._sequenceNumber, packet );

            
                Debug.Log("recv wait packet add : " + packet.GetType() + " PacketType : " + packet.getType());

            if (_recvWaitPacket.Count > 0 && _isWait == false)
            {
                if (_recvWaitPacket.Count > 0 && _recvWaitPacketSeq.Count > 0 && ConnectUI.Instance != null)
                {
                    // packetmanager addrecvwait 를 통해서 등록. 
                    ConnectUI.Instance.Show();
                }

                // When not connected nothing starts here, and the queue waits until ReTrySendOK or
                // WaitPacketRestart starts the coroutine.
                if (ClientSocket.Instance._SocketState == ClientSocket.SocketState.CONNECT)
                {
                    StartCoroutine("WaitPacketSend");
                }
            }
        }
    }

    /// <summary>
    /// Linear scan of the queue; true if any pending request has this type.
    /// </summary>
    public bool IsWaitPacket( PacketType packetType )
    {
        for ( int cnt = 0; cnt < _recvWaitPacketSeq.Count; cnt++ )
        {
			if(_recvWaitPacket.ContainsKey(_recvWaitPacketSeq[cnt]))
			{
				if ( _recvWaitPacket[_recvWaitPacketSeq[cnt]].getType() == packetType )
				{
					return true;
				}
			}
        }

        return false;
    }

    /// <summary>
    /// Only User_Info is deduplicated: a second User_Info is dropped while one is queued. Every
    /// other type gets false here and is always queued.
    /// </summary>
    bool IsWaitPacket( CPacket packet )
    {
        if (packet.getType() == PacketType.User_Info)
        {
            for (int cnt = 0; cnt < _recvWaitPacketSeq.Count; cnt++)
            {
                if (_recvWaitPacket.ContainsKey(_recvWaitPacketSeq[cnt]) && _recvWaitPacket[_recvWaitPacketSeq[cnt]].getType() == PacketType.User_Info)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    void RemoveRecvWaitPacket( CPacket packet )
    {
        CPacket _waitPacket = null;
        if (_recvWaitPacket.TryGetValue(packet._sequenceNumber, out _waitPacket))
        {
            _retrySendCount = 0;
            _recvWaitPacketSeq.Remove(packet._sequenceNumber);           
            _recvWaitPacket.Remove(packet._sequenceNumber);
            // The busy indicator is turned off after each answer, even if more requests remain;
            // WaitPacketSend turns it on again when it sends the next one.
            ConnectUI.Instance.ShowConectUI(false);

                Debug.Log("recv wait packet remove : " + packet.GetType() + " PacketType : " + packet.getType());
        }

        // Checked even when the sequence number was not queued, so an unmatched reply on an empty
        // queue still resets the wait state.
        if (_recvWaitPacket.Count == 0 )
        {
            _isWait = false;
            ConnectUI.Instance.Hide();

            // A coroutine started by name can only be stopped by name, so every start and stop in
            // this class uses the string.
            StopCoroutine("WaitPacketSend");
        }

    }

    /// <summary>
    /// Stopping first keeps a single sender running.
    /// </summary>
    public void WaitPacketRestart()
    {
        StopCoroutine("WaitPacketSend");
        StartCoroutine("WaitPacketSend");
    }

    public void StopWaitPacket()
    {
        _isWait = false;
        StopCoroutine("WaitPacketSend");
    }

    IEnumerator WaitPacketSend()
    {
        
        while(_recvWaitPacket.Count > 0 && _recvWaitPacketSeq.Count > 0 )
        {         
            // While disconnected it yields one 0.1 s tick and then sends anyway.
            if (ClientSocket.Instance._SocketState != ClientSocket.SocketState.CONNECT)
            {
                yield return new WaitForSeconds(0.1f);
            }

            _isWait = true;

            CPacket _requestPacket = _recvWaitPacket[_recvWaitPacketSeq[0]];
            ClientSocket.Instance.SendPacket(_requestPacket);

            ConnectUI.Instance.ShowConectUI( true);
			
			
			// waitTime counts 0.1 s polls and reaches 100 after 99 waits, about 9.9 s. Outside the
			// in-game socket state the check never fires, and polling continues until the reply
			// removes the entry.
			int waitTime = 0;
            while( _recvWaitPacket.ContainsKey(_requestPacket._sequenceNumber) )
            {
				waitTime++;
				
				if(waitTime >= 100 && ClientSocket.Instance.IsClientSocketStateInGame())
				{
                    // Each answer zeroes _retrySendCount. Timeouts at counts 0 to 5 offer a resend
                    // (six prompts), and a timeout at count 6 asks for a restart instead.
                    if (_retrySendCount > 5 )
                    {                        
                        MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("NetworkErrorRestart"), PlatformHelper.Instance.gameObject, "RestartGame");
                        yield break;
                    }
                    else
                    {
                        // Passes this object and the name ReTrySendOK, the method below that
                        // resumes sending.
                        MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("PacketReSend"), gameObject, "ReTrySendOK");
                    }
					
					// Either branch ends the coroutine, leaving the request queued.
					yield break;
				}
           	
                yield return new WaitForSeconds( 0.1f );
            }		            
        }

        yield break;

    }

    /// <summary>
    /// When not connected, neither the coroutine nor the count changes.
    /// </summary>
    void ReTrySendOK()
    {
        if (ClientSocket.Instance._SocketState == ClientSocket.SocketState.CONNECT)
        {
            StartCoroutine("WaitPacketSend");

            _retrySendCount++;
        }
    }

    void OnDestroy()
    {
        _instance = null;

        _packetEvent.Clear();
        _packetNameEvent.Clear();

        _recvWaitPacket.Clear();
    }

	public static void Start()
	{
	}

    public void ClearHandler()
    {
        _packetEvent.Clear();
        _packetNameEvent.Clear();
    }

    /// <summary>
    /// One handler per type: registering again logs an error and replaces the old handler.
    /// </summary>
    public void AddPacket( PacketType packetType, EventHandler eventHandler )
    {
        if( _packetEvent.ContainsKey( packetType ) )
        {
			NativeDebug.LogError("add packet error : " + packetType); 
			
            _packetEvent.Remove( packetType );
        }

        EventHandler _addHandler = new EventHandler( eventHandler );	
        
		_packetEvent.Add( packetType, _addHandler );
    }

    public void RemovePacket( PacketType packetType )
    {
        if (_packetEvent.ContainsKey(packetType))
        {
            _packetEvent.Remove(packetType);
        }
    }

    /// <summary>
    /// Keys must equal getSType exactly; the dictionary uses default, case-sensitive string
    /// comparison.
    /// </summary>
    public void AddPacket( String packetType, EventHandler eventHandler )
    {
        if( _packetNameEvent.ContainsKey( packetType ) )
        {
			NativeDebug.LogError("add packet error : " + packetType);
			
            _packetNameEvent.Remove( packetType );
        }

        EventHandler _addHandler = new EventHandler( eventHandler );
        
		_packetNameEvent.Add( packetType, _addHandler );
    }

    public void RemovePacket(String packetType)
    {

        if (_packetNameEvent.ContainsKey(packetType))
        {
            _packetNameEvent.Remove(packetType);
        }
    }

    public void PushPacket( CPacket packet )
    {
        // A sequence number of 0 is not a reply to a queued request.
        if ( packet._sequenceNumber != 0 )
        {
            RemoveRecvWaitPacket( packet );
        }

        EventHandler eventHandler;
        if ( _packetEvent.TryGetValue( packet.getType(), out eventHandler ) )
        {
            // Deferred packets wait for PushLoadingPacket; string-keyed handlers below are called
            // at once even while loading.
            if (LoadingUI.Instance && LoadingUI.Instance.IsLoading)
            {
                _loadingWaitPacket.Add(packet);
            }
            else
            {
                eventHandler(packet);
            }


        }
        else if (_packetNameEvent.TryGetValue(packet.getSType(), out eventHandler))
        {
            eventHandler(packet);
        }
    }

    /// <summary>
    /// Handlers are looked up at replay time, so a packet whose handler was removed in the meantime
    /// is discarded.
    /// </summary>
    public void PushLoadingPacket()
    {
        while (_loadingWaitPacket.Count > 0)
        {
            CPacket packet = _loadingWaitPacket[0];
            EventHandler eventHandler;
            
            if (_packetEvent.TryGetValue(packet.getType(), out eventHandler))
            {
                Debug.Log("push packet : " + packet.getType() + " " + eventHandler);

                eventHandler(packet);
            }

            _loadingWaitPacket.RemoveAt(0);
        }
    }
}

public class CPacket
{
    /// <summary>
    /// Every instance allocates this whole buffer. Writing or copying past it makes
    /// Buffer.BlockCopy throw.
    /// </summary>
    const int MAX_PACKET_SIZE = 655350;
    /// <summary>
    /// Bytes 0-3 hold the total size and bytes 4-7 the sequence number; the length header starts at
    /// 8.
    /// </summary>
    const int PACKET_SEQUENCE_INDEX = 4;
    const int PACKET_START_INDEX = 8;

    int _size;
    int _writePos;
    int _readPos;
    byte[] _buffer = new byte[MAX_PACKET_SIZE];
    Encoding _encUtf8 = Encoding.UTF8;

    // Packet Wait 용
    public DateTime _firstSendTime;
    /// <summary>
    /// 0 means the packet is not tracked by the wait queue.
    /// </summary>
    public int _sequenceNumber = 0;
    
    PacketType _type = PacketType.None;
    string _stype;

    public CPacket()
    {
        // A size equal to the header length is what GetBsonPacket and GetBytes treat as an empty
        // packet.
        _size = PACKET_START_INDEX;

        _sequenceNumber = 0;
    }

    public String getSType()
    {
        // A set enum type (Ping is 0) wins; otherwise the raw string from SetType is returned.
        if (_type != PacketType.None)
            return _type.ToString();
        else
            return _stype;
    }

    public PacketType getType()
    {
        return _type;
    }

    public void SetType(string typeStr)
    {
        try
        {
            // Case-insensitive. Numeric strings also parse, and IsDefined rejects numbers that
            // have no member; unknown names throw and fall to the catch. On the string path _type
            // keeps its earlier value.
            PacketType packetType = (PacketType)Enum.Parse(typeof(PacketType), typeStr, true);
            if (Enum.IsDefined(typeof(PacketType), packetType))
            {
                _type = packetType;
            }
            else
            {
                _stype = typeStr;
            }
        }
        catch
        {
            _stype = typeStr;
        }
    }

    public void SetType(PacketType eType)
    {
        _type = eType;
    }

    /// <summary>
    /// After any write or SetBuffer this is the write position; a new packet reports 8.
    /// </summary>
    public int Size
    {
        get
        {
            return _writePos > 0 ? _writePos : _size;
        }
        set
        {
            _size = value;
        }
    }

    public byte[] GetBuffer()
    {
        return _buffer;
    }
 
    public void write( uint data )
    {
        // BitConverter uses host byte order.
        Buffer.BlockCopy( BitConverter.GetBytes( data ), 0, _buffer, _writePos, 4 );

        _writePos += 4;
    }

    public void write( byte data )
    {
        // Copies the first byte of the short, which is the low byte on little-endian hosts.
        Buffer.BlockCopy( BitConverter.GetBytes( ( short )data ), 0, _buffer, _writePos, 1 );

        _writePos += 1;
    }

    public void read( ref uint data )
    {
        data = BitConverter.ToUInt32( _buffer, _readPos );
        _readPos += 4;
    }

    public void AddBsonPacket<T>( T bsonPacket, PacketType packetID )
    {
        // Writing starts at 8, leaving bytes 0-7 for SetSize and SetSequenceNumber.
        _writePos = PACKET_START_INDEX;

        using (MemoryStream encodeStream = new MemoryStream())
        {
            using (BsonWriter bw = new BsonWriter(encodeStream))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(bw, bsonPacket);
            }

            byte[] encode = encodeStream.ToArray();
            byte[] encrypt = Encryptor.PEncrypt(encode);

            // The +1 counts the flag byte. Example: 20 encrypted bytes and the name "login" give
            // header 21 with the high bit set and a frame of 8+4+20+1+5 = 38 bytes.
            uint sizeBuf = (uint)encrypt.Length + 1;	//	packing type	
            sizeBuf |= 0x80000000;
            write(sizeBuf);

            write(encrypt, encrypt.Length);

            byte flg = 1;
            write(flg);

            encrypt = null;

            string packetName = packetID.ToString();
            packetName = packetName.ToLower();
            // The name has no length prefix or terminator; readers take everything after the flag
            // byte, so it must be written last.
            write(packetName);

            SetType(packetID);
            SetSize();

            encode = null;
        }
    }


    public T GetBsonPacket<T>() where T : class
    {
        if (_size == PACKET_START_INDEX)
        {
            return null;
        }

        T bsonPacket = null;

        // With header 21 (high bit masked off) len becomes 20, the ciphertext without the flag. A
        // header of 0 makes len underflow to uint.MaxValue, and the bound check below rejects it.
        uint len = BitConverter.ToUInt32(_buffer, PACKET_START_INDEX);
        len &= ~0x80000000;
        len--;

        // The ciphertext must fit in the bytes after offset 12; otherwise null is returned.
        if (len > (uint)Math.Max(0, _size - (PACKET_START_INDEX + 4)))
        {
            return null;
        }

        byte[] transferData = new byte[len];

        Buffer.BlockCopy(_buffer, PACKET_START_INDEX + 4, transferData, 0, (int)len);

        byte[] buffer = Encryptor.PDeCrypt(transferData);

        using (MemoryStream ms = new MemoryStream(buffer))
        {
            using (BsonReader reader = new BsonReader(ms))
            {
                
                JsonSerializer serializer = new JsonSerializer();
                bsonPacket = serializer.Deserialize<T>(reader);
            }
        }

        buffer = null;
        transferData = null;

        return bsonPacket;
    }
    /// <summary>
    /// Same frame checks as GetBsonPacket, but returns the decrypted bytes without deserializing
    /// them.
    /// </summary>
    public byte[] GetBytes()
    {
        if (_size == PACKET_START_INDEX)
        {
            return null;
        }

        uint len = BitConverter.ToUInt32(_buffer, PACKET_START_INDEX);
        len &= ~0x80000000;
        len--;

        if (len > (uint)Math.Max(0, _size - (PACKET_START_INDEX + 4)))
        {
            return null;
        }

        byte[] transferData = new byte[len];

        Buffer.BlockCopy(_buffer, PACKET_START_INDEX + 4, transferData, 0, (int)len);

        return Encryptor.PDeCrypt(transferData);
    }
 
    /// <summary>
    /// Same frame as AddBsonPacket with caller-supplied bytes. The string type becomes an enum
    /// value if it names one, otherwise it is kept as text.
    /// </summary>
    public void AddBytes(String packetID, byte[] bytes)
    {
        _writePos = PACKET_START_INDEX;

        byte[] encrypt = Encryptor.PEncrypt(bytes);

        uint sizeBuf = (uint)encrypt.Length + 1;	//	packing type	
        sizeBuf |= 0x80000000;
        write(sizeBuf);

        write(encrypt, encrypt.Length);

        byte flg = 1;
        write(flg);

        string packetName = packetID.ToString();
        packetName = packetName.ToLower();
        write(packetName);

        SetType(packetID);
        SetSize();        
    }

    /// <summary>
    /// Call after the last write, since it stores the current write position as the frame size at
    /// offset 0.
    /// </summary>
    public void SetSize()
    {
        Buffer.BlockCopy( BitConverter.GetBytes( _writePos ), 0, _buffer, 0, 4 );
        _size = _writePos;
    }

    /// <summary>
    /// Touches only bytes 4-7, so it can be called before or after the Add methods.
    /// </summary>
    public void SetSequenceNumber( int num )
    {
        _sequenceNumber = num;

        Buffer.BlockCopy( BitConverter.GetBytes( _sequenceNumber ), 0, _buffer, PACKET_SEQUENCE_INDEX, 4 );
    }

    public void write( string str )
    {
        str = Unicode2Utf8(str);

        byte[] buf = _encUtf8.GetBytes( str ); 
        Buffer.BlockCopy( buf, 0, _buffer, _writePos, buf.Length );
        _writePos += buf.Length;
    }

    public void read( ref string data, int size )
    {
        byte[] buf = new byte[size];
        Buffer.BlockCopy( _buffer, _readPos, buf, 0, size );

        data = Encoding.UTF8.GetString( buf );

        _readPos += size;
    }

    public void write( byte[] data, int size )
    {
        Buffer.BlockCopy( data, 0, _buffer, _writePos, size );
        _writePos += size;
    }

    /// <summary>
    /// data must already be allocated with at least size bytes.
    /// </summary>
    public void read( ref byte[] data, int size )
    {
        Buffer.BlockCopy( _buffer, _readPos, data, 0, size );
        _readPos += size;
    }

    public void read( ref int data )
    {
        data = BitConverter.ToInt32( _buffer, _readPos );
        _readPos += 4;
    }

    /// <summary>
    /// Example: for the 38-byte frame above, the sequence number is read from offset 4, nLength is
    /// 21, nStart becomes 33, and the 5 bytes "login" become the type.
    /// </summary>
    public void SetBuffer( byte[] data, int dataOffset, int size )
    {
        Buffer.BlockCopy( data, dataOffset, _buffer, 0, size );

        _size = size;
        _writePos = size;
        _readPos = PACKET_SEQUENCE_INDEX;

        read( ref _sequenceNumber );

        int nLength = BitConverter.ToInt32(_buffer, PACKET_START_INDEX);
        // Unlike GetBsonPacket, the flag byte is kept in nLength, so nStart lands just after it.
        nLength &= 0x7FFFFFFF;

        // Clamping keeps a corrupt header from pushing the name read past the received bytes.
        int maxLength = Math.Max(0, _size - (PACKET_START_INDEX + 0x04));
        if (nLength > maxLength)
        {
            nLength = maxLength;
        }

        int nStart = PACKET_START_INDEX + nLength;

        nStart += 0x04;

        int nLen = Math.Max(0, _size - nStart);

        string sType = string.Empty;

        _readPos = nStart;
        read( ref sType, nLen );

        SetType( sType );
    }

    string Unicode2Utf8(string str)
    {
        return str;
    }
    
}
