/*
 * Wraps one static Pomelo client for a chat server and builds the JSON requests sent over it.
 * ConnectConnectorServer creates the client, runs init and connect, and then Entry sends the enter
 * request. Chat commands all go to the "chat.chatHandler.request" route as a params object holding
 * a "cmd" name and a "data" object. A login reply sets off a chain: CallBack checks a user's
 * status, IsJoinRoom reads "isOnline", and JoinRoom sends the join request when that value is
 * "False". Every method apart from the connect ones uses PClient directly, so a connect must have
 * run first.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Pomelo.DotNetClient;
using PomeloModels;
using SimpleJson;
using LitJson;
public class PomeloToolFun
{

    /// <summary>
    /// Static, so every instance shares it, and each connect call replaces it.
    /// </summary>
    public static PomeloClient PClient=null;//pomelo客户端

    /// <summary>
    /// Connects to the gate first, then asks "gate.gateHandler.queryEntry" for a connector and
    /// passes that reply to CallFun.
    /// </summary>
    void ConnectGateServer(string _host,int _port,Action<JsonObject> CallFun=null)//连接网关
    {


        //创建一对一接收消息管理器,接收服务端主动通知客户端消息
        PClient = new PomeloClient();
        //接收服务器状态
        PClient.NetWorkStateChangedEvent += (state) =>
        {
            //处理服务器状态
            Debug.Log(state);

        };

        //创建客户端：服务器IP，端口
        PClient.initClient(_host, _port, () =>
        {
            Debug.Log("初始化客户端！！！！！！！");
            //用gate分配connector
            PClient.connect(null, data =>
            {
                JsonObject msg = new JsonObject();
                msg["uid"] = "test";
                PClient.request("gate.gateHandler.queryEntry", msg, CallFun);
            });

        });
    }


    /// <summary>
    /// Without _host or _port the connection goes to the fixed address and port 3014. CallBack gets
    /// the reply from Entry.
    /// </summary>
    public void ConnectConnectorServer(  string _host = null, string _port = null,Action<JsonObject> CallBack=null)//连接聊天服务器
    {
        _host = _host ?? "172.16.10.119";
        // A given port string goes through int.Parse, so non-numeric text throws before any client
        // is made.
        int port = _port == null ? 3014 : int.Parse(_port);
        //连接connector聊天服务器
        PClient = new PomeloClient();
        PClient.initClient(_host, port, () =>
        {
            JsonObject msg = new JsonObject();
            // Entry runs only inside the connect callback, so the enter request is sent after the
            // connection is up.
            PClient.connect(msg, data => {
                //连接connector成功
                Entry(CallBack);
            });
        });
     
    }

    /// <summary>
    /// Sends the enter request only when a client exists, and passes the reply to CallBack, when
    /// there is one.
    /// </summary>
    void Entry(Action<JsonObject> CallBack)
    {

        JsonObject msg = new JsonObject();
        msg.Add("uuid", "12345789456588654756");
        if(PClient != null)
        {
            PClient.request("connector.connectorHandler.enter", msg, data =>
            {
                Debug.Log(data);
                if (CallBack != null)
                {
                    CallBack.Invoke(data);
                }
            });
        }
        
      
    }

    public void LoginAccont(string userAccount,string pwd,Action<JsonObject> CallFun=null)//登录
    {
        Debug.Log("开始登陆账号");
        JsonObject _data = new JsonObject();
        _data.Add("uid", userAccount);
        _data.Add("pwd", pwd);
        JsonObject _params = new JsonObject();
        _params.Add("data", _data);
        _params.Add("cmd", "login");
        // The login reply goes to CallBack, which starts the room check.
        PClient.request("chat.chatHandler.request", _params, CallBack);

    }
    public void CallBack(JsonObject _result)
    {
        //测试是否已经在聊天室
        Debug.Log(_result);
        // The status check is sent for user id "2".
        checkUserIsJoinRoom("2");
    }
    public void checkUserIsJoinRoom(string userAccount, Action<JsonObject> CallFun = null)
    {
        JsonObject _params = new JsonObject();
        _params.Add("cmd", "getUserInfo");
        JsonObject _data = new JsonObject();
        _data.Add("uid", userAccount);
        _params.Add("data", _data);

        PClient.request("chat.chatHandler.request", _params, IsJoinRoom);
    }

    public void IsJoinRoom(JsonObject _result)
    {

        Debug.Log(_result);

        string _dataInfo = _result.ToString();

        JsonData jsonData = JsonMapper.ToObject(_dataInfo);
        // LitJson prints a boolean as "True" or "False". Only "False" leads to a join; any other
        // value counts as online and does nothing.
        string _isOnline = jsonData["isOnline"].ToString();

        Debug.Log(_isOnline);
        if (_isOnline.Equals("False"))
        {
            //==================没有在线的情况下================================
            Debug.Log("没有################");
            // The room name comes from the "room" key in PlayerPrefs.
            JoinRoom(PlayerPrefs.GetString("room"));
        }
        else
        {
            //在线的情况下
           
        }
      
    }

    public void JoinRoom(string _room, Action<JsonObject> CallFun = null)//加入聊天室
    {
        JsonObject _data = new JsonObject();
        _data.Add("rid", "10044");
        _data.Add("source", "直接查找");
        JsonObject _params = new JsonObject();
        _params.Add("data", _data);
        _params.Add("cmd", "joinRoom");
       
        // The request has the same cmd/data shape as login. The reply goes to CallFun, which may
        // be null.
        PClient.request("chat.chatHandler.request", _params, CallFun);


    }

    public void SendMessage(string _target, string _content, Action<JsonObject> CallFun = null)//发送消息
    {
        // Builds {cmd:"sendMessage", data:{target, message:{content, type:"text"}}}.
        JsonObject _params = new JsonObject();
        _params.Add("cmd", "sendMessage");
        JsonObject _message = new JsonObject();
        _message.Add("content", _content);
        _message.Add("type", "text");
        JsonObject _data = new JsonObject();
        _data.Add("target", _target);
        _data.Add("message", _message);
        _params.Add("data", _data);

        PClient.request("chat.chatHandler.request", _params, CallFun);
    }

    public void DisconService()//断开连接
    {
        PClient.disconnect();
    }
}
