// Stand-in for the UnitySocketIO package: SocketIOController hands the connection on to the NuGet
// package SocketIOClient. It raises "open" and "connect" on connect, "close" on disconnect and
// "error" on an error; every handler runs on the frame loop (in Update), never on a network thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using SocketIOClient;
using UnityEngine;
using UnitySocketIO.Events;

namespace UnitySocketIO.SocketIO
{
    public class SocketIOSettings
    {
        public string url;
        public int port;
        public int reconnectTime;
        public int timeToDropAck;
        public int pingTimeout;
        public int pingInterval;
    }
}

namespace UnitySocketIO.Events
{
    public class SocketIOEvent
    {
        public string name;
        /// <summary>The event's payload: a string as sent, anything else as its JSON text.</summary>
        public string data;

        public SocketIOEvent(string name, string data)
        {
            this.name = name;
            this.data = data;
        }
    }
}

namespace UnitySocketIO
{
    public class SocketIOController : MonoBehaviour
    {
        public SocketIO.SocketIOSettings settings;

        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        readonly ConcurrentQueue<SocketIOEvent> received = new ConcurrentQueue<SocketIOEvent>();
        SocketIOClient.SocketIO client;
        Task sending = Task.CompletedTask;

        public void Init(SocketIO.SocketIOSettings settings)
        {
            this.settings = settings;
            client = new SocketIOClient.SocketIO(new Uri("http://" + settings.url + ":" + settings.port),
                new SocketIOOptions { Reconnection = false, ConnectionTimeout = TimeSpan.FromSeconds(10) });
            client.OnConnected += (s, e) => { Raise("open", null); Raise("connect", null); };
            client.OnDisconnected += (s, reason) => Raise("close", reason);
            client.OnError += (s, error) => Raise("error", error);
            client.OnAny((name, context) =>
            {
                JsonElement value = context.GetValue<JsonElement>(0);
                Raise(name, value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
                return Task.CompletedTask;
            });
        }

        void Raise(string name, string data) { received.Enqueue(new SocketIOEvent(name, data)); }

        public void Connect()
        {
            SocketIOClient.SocketIO c = client;
            Task.Run(async () =>
            {
                try { await c.ConnectAsync(); }
                catch (Exception e) { Raise("error", e.Message); }
            });
        }

        public void Close()
        {
            SocketIOClient.SocketIO c = client;
            Task.Run(async () =>
            {
                try { await c.DisconnectAsync(); }
                catch (Exception e) { Raise("error", e.Message); }
            });
        }

        public void On(string e, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(e)) handlers[e] = new List<Action<SocketIOEvent>>();
            handlers[e].Add(callback);
        }

        public void Off(string e, Action<SocketIOEvent> callback)
        {
            if (handlers.ContainsKey(e)) handlers[e].Remove(callback);
        }

        /// <summary>Sends the JSON text as the event's object.</summary>
        public void Emit(string e, string data)
        {
            SocketIOClient.SocketIO c = client;
            object payload = JsonDocument.Parse(data).RootElement.Clone();
            // One after another, in the order the scripts emit them.
            sending = sending.ContinueWith(async _ =>
            {
                try { await c.EmitAsync(e, new[] { payload }); }
                catch (Exception ex) { Raise("error", ex.Message); }
            }).Unwrap();
        }

        void Update()
        {
            while (received.TryDequeue(out SocketIOEvent e))
                if (handlers.TryGetValue(e.name, out List<Action<SocketIOEvent>> list))
                    foreach (Action<SocketIOEvent> callback in list.ToArray()) callback(e);
        }

        void OnDestroy() { client?.Dispose(); }
    }
}
