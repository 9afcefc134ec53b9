/*
 * Wraps a SocketIOController for the app. Init stores the controller and sets the static instance,
 * and Start then registers the connection, ping and registration handlers and connects, so Init
 * must run before Start. The isConnected flag follows the connect, open, error and close events,
 * and EmitEvent sends only while connected. Each server ping is answered with its decrypted
 * socketId encrypted again, and it restarts a timer that reports a disconnect to GlobalSystem if
 * no further ping arrives in time. RegisterSession sends the encrypted session and player ids
 * until the server confirms with register success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnitySocketIO;
using UnitySocketIO.Events;
using CasinoMiniJSON;

public class SocketManager : MonoBehaviour
{
    public static SocketManager instance;
    private SocketIOController socket;
    private bool isConnected;
    private bool isRegistered;
    /// <summary>
    /// Seconds allowed between pings before NoResponseFromServer runs. The setter is static and
    /// takes effect from the next ping onward.
    /// </summary>
    private static int pingTimeLimit = 5;
    public static int PingTimeLimit { set { pingTimeLimit = value;} }
    public bool IsConnected{ get { return isConnected; } }

    public void ConnectSocket()
    {
        if(!IsConnected)
        {
            socket.Connect();
        }
    }

    public void CloseSocket()
    {
        if(IsConnected)
        {
            socket.Close();
        }
    }

    private void Start()
    {
        RegisterEvent("connect", OnSocketConnected);
        // Both the connect event and the open event mark the socket as connected.
        RegisterEvent("open", OnSocketConnected);
        RegisterEvent("error", OnSocketError);
        RegisterEvent("close", OnSocketClosed);
        RegisterEvent("force close", OnSocketForceClose);
        RegisterEvent("tek", ReceivePing);
        RegisterEvent("ping", ReceivePing2);
        RegisterEvent("register success", RegisterSessionSuccess);
        socket.Connect();
    }

    public void Init(SocketIOController socket)
    {
        instance = this;
        this.socket = socket;
    }

    private void OnDestroy()
    {
        socket = null;       
    }

    private void OnSocketConnected(SocketIOEvent e)
    {
        Debug.Log("Socket is Connected : " + e.data);
        isConnected = true;
    }

    private void OnSocketError(SocketIOEvent e)
    {
        Debug.Log("Error socket Occured " + e.data);
        isConnected = false;
    }

    private void OnSocketClosed(SocketIOEvent e)
    {
        Debug.Log("Socket is Closed " + e.data);
        isConnected = false;
        // A registration belongs to the closed connection, so the next one registers again.
        isRegistered = false;

        // GlobalSystem.instance is tested with Unity's object truth check, so a missing or
        // destroyed instance is skipped.
        if (GlobalSystem.instance)
        {
            GlobalSystem.instance.DisconnectedFromServer();
        }
    }

    private void OnSocketForceClose(SocketIOEvent e)
    {
        Debug.Log("Force Closed");
        socket.Close();
    }

    public void ReceivePing(SocketIOEvent e)
    {
        Dictionary<string, object> listTemp = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        var socketID = GLXJSONUtility.GetString(listTemp, "socketId");
        Dictionary<string, string> myValue = new Dictionary<string, string>();
        myValue["socketId"] = AES.Encrypt(socketID);
        EmitEvent("tok", new JSONObject(myValue));
        // Cancelling before invoking keeps a single pending timeout, so the disconnect fires only
        // if pingTimeLimit seconds pass with no ping. No timeout is pending before the first ping
        // arrives.
        CancelInvoke("NoResponseFromServer");
        Invoke("NoResponseFromServer", pingTimeLimit);
    }

    /// <summary>
    /// Performs the same handshake as ReceivePing for the ping event, but answers with pong instead
    /// of tok.
    /// </summary>
    public void ReceivePing2(SocketIOEvent e)
    {
        Dictionary<string, object> listTemp = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        var socketID = GLXJSONUtility.GetString(listTemp, "socketId");
        Dictionary<string, string> myValue = new Dictionary<string, string>();
        myValue["socketId"] = AES.Encrypt(socketID);
        EmitEvent("pong", new JSONObject(myValue));
        CancelInvoke("NoResponseFromServer");
        Invoke("NoResponseFromServer", pingTimeLimit);
    }

    private void NoResponseFromServer()
    {
        Debug.Log("No response from server");
        GlobalSystem.instance.DisconnectedFromServer();
    }

    public void RegisterEvent(string eventName, Action<SocketIOEvent> eventCallback)
    {
        socket.On(eventName, eventCallback);
    }

    public void UnregisterEvent(string eventName, Action<SocketIOEvent> eventCallback)
    {
        socket.Off(eventName, eventCallback);
    }

    public void EmitEvent(string eventName, JSONObject data)
    {
        // Events emitted while disconnected are dropped, not queued.
        if(isConnected)
        {
            socket.Emit(eventName, data.ToString());
        }        
    }

    public void RegisterSession()
    {
        // isRegistered turns true only on register success, so calls made before the confirmation
        // emit again. While disconnected, EmitEvent sends nothing and the flag stays false.
        if (!isRegistered)
        {
            Dictionary<string, string> myValue = new Dictionary<string, string>();
            myValue["sessionId"] = AES.Encrypt(StaticData.sessionId);
            myValue["playerId"] = AES.Encrypt(StaticData.playerId.ToString());
            instance.EmitEvent("register", new JSONObject(myValue));
        }
    }

    private void RegisterSessionSuccess(SocketIOEvent e)
    {
        isRegistered = true; 
        Debug.Log("Socket registration success");
    }
}
