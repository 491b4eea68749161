/*
 * Connects to a Pomelo server and drives one chat session through a chain of request callbacks.
 * Start calls Login_Quick, which opens a client to a fixed gate host and port. Once the handshake
 * completes, Entry enters the connector. From there each response handler sends the next request:
 * login, a user info query, a room join when the user is offline, and finally a broadcast text
 * message. The static client pc is the one connection all these calls share. Login instead asks
 * the gate for an entry server and reconnects there before calling Entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using Pomelo.DotNetClient;
using SimpleJson;
using System;

using Debug = UnityEngine.Debug;


/// <summary>
/// Pairs a user name with one line of dialog; the parameterless constructor leaves both properties
/// null.
/// </summary>
public class ChatRecord
{
    public ChatRecord()
    {

    }
    public ChatRecord(string userName, string userDialog)
    {
        this.name = userName;
        this.dialog = userDialog;
    }
    public string name { get; set; }
    public string dialog { get; set; }
}

public class LoginGUI : MonoBehaviour {

    /// <summary>
    /// Holds the reply to the connector enter request; being static, it is shared by every LoginGUI
    /// instance.
    /// </summary>
    public static JsonObject users = null;
    /// <summary>
    /// Every request in this class goes through this client; Login, ConnectGateServer, Login_Quick
    /// and OnQuery each replace it, so requests reach whichever server was connected last.
    /// </summary>
    public static PomeloClient pc = null;



	public bool canEntery;
	public bool canConnectTwo;
	public float mytime;
    void Start()
    {

        Login_Quick();
    }
    void Update()
    {

    }

    void OnApplicationQuit()
    {
        if (pc != null)
        {
            pc.disconnect();
        }
    }

	/// <summary>
	/// Two-hop path: after the gate handshake it calls gate.gateHandler.queryEntry with a fixed
	/// uid, and OnQuery moves the connection to the server named in the reply; Start uses the
	/// direct Login_Quick path instead.
	/// </summary>
	void Login(){
        string host = "172.16.10.119";
        int port = 3014; // 网关
        pc = new PomeloClient();

        pc.NetWorkStateChangedEvent += delegate(NetWorkState state)
        {
            Debug.Log(state);
            System.Console.WriteLine(state);
        };

        pc.initClient(host, port, () =>
        {

            Debug.Log("初始化客户端！！！！！！！");
            
            //同网关握手,连接到网关

            JsonObject user = new JsonObject();
            pc.connect(user, (data) => {
                JsonObject msgTwo = new JsonObject();
                msgTwo["uid"] = "12453";

            
                pc.request("gate.gateHandler.queryEntry", msgTwo, OnQuery);
            });
        });
	}
    /// <summary>
    /// Works like Login_Quick but with a caller-given host and port, entering the connector right
    /// after the handshake with no gate query.
    /// </summary>
    public void ConnectGateServer(string _host,int _port)
    {
        string host = _host;
        int port = _port; // 网关
        pc = new PomeloClient();

        pc.initClient(host, port, () =>
        {

            //同网关握手,连接到网关

            JsonObject user = new JsonObject();
            pc.connect(user, (data) => {
                Entry();
            });
        });
    }
    /// <summary>
    /// Entry runs only inside the connect callback, so the whole request chain waits for the
    /// handshake.
    /// </summary>
    public void Login_Quick()
    {
        string host = "172.16.10.119";
        int port = 3014; // 网关
        pc = new PomeloClient();
        pc.initClient(host, port, () =>
        {
            //同网关握手,连接到网关
            JsonObject user = new JsonObject();
            pc.connect(user, (data) => {
                Entry();
            });
        });
    }
    

    /// <summary>
    /// Only code 200 goes on, and the gate client is disconnected before the new one is made. The
    /// new client connects to the host and port in result.
    /// </summary>
    void OnQuery(JsonObject result)
    {
        Debug.Log(result);
        int code = Convert.ToInt32(result["code"]);
        if (code == 200)
        {
            pc.disconnect();
            string host = (string)result["host"];
            int port = Convert.ToInt32(result["port"]); // 连接TV服务器
            pc = new PomeloClient();
            Debug.Log(result);
            
            pc.initClient(host, port, () =>
            {

                //同网关握手,连接到网关

                JsonObject user = new JsonObject();
                pc.connect(user, (data) => {
                    Entry();

                });
            });

        }
    }

    void Entry()
    {
        
        JsonObject msgc = new JsonObject();
        msgc.Add("uuid", "12345789456588654756");
        
        //来自TV端UDID;来自手机端 输入的用户名或者UDID。
        if (pc != null)
        {
            // The response is kept in users before chat sends login, so login always follows a
            // completed enter.
            pc.request("connector.connectorHandler.enter", msgc, (data) =>
            {
                users = data;
                Debug.Log(data);
                chat("", "");
            });
        }

    }

    void OnQuery_re(JsonObject result)
    {
        Debug.Log(result);

    }

    /// <summary>
    /// Sends the login command with uid and pwd nested under data. All chat commands in this class
    /// use the chat.chatHandler.request route and are told apart by cmd.
    /// </summary>
    void chat(string target, string content)
    {

        JsonObject dataUser = new JsonObject();

        dataUser.Add("uid", "10000000001");

        dataUser.Add("pwd", "PASSWORD_PLACEHOLDER");

        JsonObject data = new JsonObject();

        data.Add("data", dataUser);

        data.Add("cmd", "login");

        pc.request("chat.chatHandler.request", data, OnQuery_r);


    }
    public void OnQuery_reTwo(JsonObject _result)
    {
        Debug.Log(_result);
        SendMessage();
    }
    public void SendMessage(string _message)
    {
        JsonObject dataMessage = new JsonObject();

        dataMessage.Add("cmd", "sendMessage");

        pc.request("chat.chatHandler.request", dataMessage, OnQuery_reTwo);
    }
    public void checkUserIsJoinRoom()
    {
        JsonObject dataFunc = new JsonObject();

        dataFunc.Add("cmd", "getUserInfo");
        
        JsonObject data = new JsonObject();

        data.Add("uid", "10000000002");

        dataFunc.Add("data", data);
        pc.request("chat.chatHandler.request", dataFunc, IsJoinRoom);

    }
    /// <summary>
    /// Reserializes the reply and reads isOnline through LitJson, where a JSON false prints as
    /// "False". Only that case calls JoinRoom; a true value ends the chain here.
    /// </summary>
    public void IsJoinRoom(JsonObject _result)
    {
        Debug.Log(_result);

        string resultString = _result.ToString();

        string returnData = JsonMapper.ToObject(resultString)["isOnline"].ToString();
        Debug.Log(returnData);
        if (returnData.Equals("False"))
        {
            JoinRoom();
        }
    }

    public void OnQuery_r(JsonObject _result)
    {
        Debug.Log(_result);
        checkUserIsJoinRoom();
    }
    /// <summary>
    /// Joins room 10044; its reply goes to OnQuery_reTwo, which sends the broadcast message.
    /// </summary>
    public void JoinRoom()
    {
        JsonObject data = new JsonObject();

        data.Add("rid", "10044");

        data.Add("source", "直接查找");

        JsonObject dataUser = new JsonObject();

        dataUser.Add("data", data);

        dataUser.Add("cmd", "joinRoom");

        pc.request("chat.chatHandler.request", dataUser, OnQuery_reTwo);
    }

    /// <summary>
    /// Sends text content to target "*", nesting content and type under message; OnQuery_reThree
    /// only logs the reply, which ends the chain.
    /// </summary>
    public void SendMessage()
    {
        JsonObject dataMessage = new JsonObject();

        dataMessage.Add("cmd", "sendMessage");

        JsonObject data = new JsonObject();

        data.Add("content", "手机发消息给TV");

        data.Add("type", "text");

        JsonObject dataUser = new JsonObject();
        dataUser.Add("target", "*");
        dataUser.Add("message", data);


        dataMessage.Add("data", dataUser);

        pc.request("chat.chatHandler.request", dataMessage, OnQuery_reThree);
    }

    public void OnQuery_reThree(JsonObject _result)
    {
        Debug.Log(_result);
    }
}
