using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 클라이언트에서 서버로 환경 변수 요청하고 받는 매니저
/// </summary>
public class ServerEnvManager : MonoBehaviour
{
    // static fields
    public static ServerEnvManager Instance;

    // 사용자 코드에서 만든 환경변수 최대한 중복되지 않게 주의해서 수정할 것!
    // enum명과 서버(db의 config collection)에서 사용하는 이름이 대소문자 가리지 않고 일치해야 함!
    // 변수 추가, 수정하면 반드시 서버의 ENV_ID_VALUE_MAP의 값도 수정할 것!
    public enum ServerEnvEnum
    {
        kUnknown,
        a_coupon,
        i_coupon,
    };

    // instance fields
    // 서버로부터 받을 값별로 (packetSend후 recv가 오면 이벤트 실행) 다른 이벤트 실행을 하기 위함.
    // 중첩 될 sendPacket은 자기 다음 순서를 기다려야 함.
    public Dictionary<ServerEnvEnum, EventDelegate> _requestEnvList = new Dictionary<ServerEnvEnum, EventDelegate>();

    /// <summary>
    /// 시작 awake에서 싱글톤 할당
    /// </summary>
    void Awake()
    {
        // Duplicates destroy their own object, but DontDestroyOnLoad still runs on the object
        // being destroyed.
        if (Instance == null) //check to see if a version of this object already exists
        {
            Instance = this; //Set the singleton to this object
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.Get_Env, Recv_S2C_GetEnv);
    }

    // del : 서버에 환경변수 요청 패킷보낼 때 같이 실행될 이벤트
    public void GetServerEnv(ServerEnvEnum envType, EventDelegate del)
    {
        // Only one callback is held per key; a new request replaces a pending one for the same
        // key.
        if (envType != ServerEnvEnum.kUnknown && del != null)
        {
            if (_requestEnvList.ContainsKey(envType))
                _requestEnvList[envType] = del;
            else
                _requestEnvList.Add(envType, del);

            Send_C2S_GetEnv(envType);
        }
        else
        {
            Debug.Log("[Error/GetEnv]Send Data Null");
        }
    }

    private void Send_C2S_GetEnv(ServerEnvEnum envType)
    {
        CPacket packet = new CPacket();
        C2S_GetEnv data = new C2S_GetEnv();
        data.name = envType.ToString();
        packet.AddBsonPacket<C2S_GetEnv>(data, PacketType.Get_Env);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_S2C_GetEnv(CPacket packet)
    {
        if (packet != null)
        {
            S2C_GetEnv data = packet.GetBsonPacket<S2C_GetEnv>();

            if (data != null)
            {
                if (string.IsNullOrEmpty(data.name))
                    return;

                // Case-insensitive parse, so server names must match enum names ignoring case; an
                // unknown name throws.
                ServerEnvEnum env = (ServerEnvEnum)System.Enum.Parse(typeof(ServerEnvEnum ), data.name, true);
                int result = data.result;
                

                if (result != 0)
                {
                }
                else
                {
                    if (_requestEnvList.ContainsKey(env))
                    {
                        // The callback must have at least one parameter; the config value is
                        // written into the first one before it runs.
                        _requestEnvList[env].parameters[0].value = data.value;
                        _requestEnvList[env].Execute();
                    }
                }

                // The entry is dropped whatever the result, so a failed reply clears the pending
                // callback without running it.
                _requestEnvList.Remove(env);
            }
        }
    }
}
