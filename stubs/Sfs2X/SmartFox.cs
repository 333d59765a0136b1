// Replacement for the SmartFoxServer 2X client library (Sfs2X): the SmartFox client, its events, users, rooms
// and settings. It talks to the stand-in game server (stubs/GameServer) over TCP, one JSON object per line; a reader
// thread queues the server's messages as events and ProcessEvents() dispatches them on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary<string, object> args = null)
        {
            Type = type; Params = args ?? new Dictionary<string, object>();
        }
        public string Type { get; }
        public IDictionary<string, object> Params { get; }
        public override string ToString() => Type;
    }

    public class SFSEvent : BaseEvent
    {
        /// <summary>
        /// Only these ten event types exist here, while Sfs2X's SFSEvent defines many more, such as
        /// USER_ENTER_ROOM.
        /// </summary>
        public const string CONNECTION = "connection", CONNECTION_LOST = "connectionLost", LOGIN = "login",
            LOGIN_ERROR = "loginError", LOGOUT = "logout", ROOM_JOIN = "roomJoin", ROOM_JOIN_ERROR = "roomJoinError",
            USER_EXIT_ROOM = "userExitRoom", EXTENSION_RESPONSE = "extensionResponse", PUBLIC_MESSAGE = "publicMessage";
        public SFSEvent(string type, IDictionary<string, object> args = null) : base(type, args) { }
    }
}

namespace Sfs2X.Entities
{
    public class User
    {
        public User(int id, string name, bool isItMe = false) { Id = id; Name = name; IsItMe = isItMe; }
        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }
        public override string ToString() => $"[User: {Name}, Id: {Id}]";
    }

    /// <summary>
    /// A room here is only an id and a name, while Sfs2X's Room also carries its user list, room
    /// variables and capacity.
    /// </summary>
    public class Room
    {
        public Room(int id, string name) { Id = id; Name = name; }
        public int Id { get; }
        public string Name { get; }
        public override string ToString() => $"[Room: {Name}, Id: {Id}]";
    }
}

namespace Sfs2X.Entities.Managers
{
    /// <summary>
    /// Only GetUserList is offered here, while Sfs2X's IUserManager also has lookups such as
    /// GetUserByName and GetUserById.
    /// </summary>
    public interface IUserManager { List<User> GetUserList(); }

    // Holds this client's own user only (while logged in).
    public class SFSUserManager : IUserManager
    {
        internal User Me;
        /// <summary>
        /// Gives at most one user, whereas Sfs2X's list also holds the other users this client has
        /// met in joined rooms.
        /// </summary>
        public List<User> GetUserList() { var me = Me; return me == null ? new List<User>() : new List<User> { me }; }
    }
}

namespace Sfs2X.Util
{
    // The scripts import this namespace only.
    public class ConfigData { }
}

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }
}

namespace Sfs2X
{
    public class SmartFox
    {
        private sealed class Link { public TcpClient Tcp = new TcpClient(); public StreamWriter Out; public bool Manual; public string Bye; }

        private readonly object gate = new object();
        private readonly ConcurrentQueue<BaseEvent> queue = new ConcurrentQueue<BaseEvent>();
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly SFSUserManager users = new SFSUserManager();
        private Link link;

        public SmartFox() { }
        public bool IsConnected { get { lock (gate) return link?.Out != null; } }
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; set; }
        public IUserManager UserManager => users;

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            listeners.TryGetValue(eventType, out var d);
            listeners[eventType] = d + listener;
        }

        // Dispatches the queued events, in arrival order, on the calling thread.
        public void ProcessEvents()
        {
            while (queue.TryDequeue(out var evt))
                if (listeners.TryGetValue(evt.Type, out var d)) d?.Invoke(evt);
        }

        // Connects in the background; CONNECTION {"success": bool} follows.
        public void Connect(string host, int port)
        {
            var l = new Link();
            lock (gate) { if (link != null) return; link = l; }
            new Thread(() => Run(l, host, port)) { IsBackground = true, Name = "Sfs2X reader" }.Start();
        }

        // Closes the connection; CONNECTION_LOST {"reason": "manual"} follows.
        public void Disconnect()
        {
            Link l;
            lock (gate) { l = link; if (l == null) return; l.Manual = true; link = null; l.Out = null; ResetSession(); }
            l.Tcp.Close();
        }

        public void Send(IRequest request)
        {
            lock (gate)
            {
                if (!(request is BaseRequest r) || link?.Out == null) return;
                try { link.Out.WriteLine(r.Message.ToJsonString()); } catch (Exception) { } // the reader reports the loss
            }
        }

        private void Run(Link l, string host, int port)
        {
            try { l.Tcp.Connect(host, port); }
            catch (Exception)
            {
                lock (gate) if (link == l) link = null;
                l.Tcp.Dispose();
                Queue(SFSEvent.CONNECTION, "success", false);
                return;
            }
            var stream = l.Tcp.GetStream();
            lock (gate) { if (link == l) l.Out = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true }; }
            Queue(SFSEvent.CONNECTION, "success", true);
            try
            {
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    try { Receive(l, JsonNode.Parse(line).AsObject()); }
                    catch (Exception e) when (!(e is IOException)) { Console.Error.WriteLine("Sfs2X: bad server message: " + e.Message); }
                }
            }
            catch (Exception) { }
            lock (gate) { if (link == l) { link = null; ResetSession(); } }
            l.Tcp.Dispose();
            Queue(SFSEvent.CONNECTION_LOST, "reason", l.Manual ? "manual" : l.Bye ?? "unknown");
        }

        private void ResetSession() { MySelf = null; users.Me = null; LastJoinedRoom = null; }

        private void Receive(Link l, JsonObject m)
        {
            var a = (string)m["a"];
            if (a == "bye") { l.Bye = (string)m["reason"]; return; }
            lock (gate) if (link != l) return;
            switch (a)
            {
                case "login":
                    var me = new User((int)m["uid"], (string)m["user"], true);
                    MySelf = users.Me = me;
                    Queue(SFSEvent.LOGIN, "user", me, "data", Data(m));
                    break;
                case "logout":
                    ResetSession();
                    Queue(SFSEvent.LOGOUT);
                    break;
                case "join":
                    LastJoinedRoom = RoomOf(m);
                    Queue(SFSEvent.ROOM_JOIN, "room", LastJoinedRoom);
                    break;
                case "loginError":
                case "joinError":
                    Queue(a == "loginError" ? SFSEvent.LOGIN_ERROR : SFSEvent.ROOM_JOIN_ERROR,
                        "errorMessage", (string)m["msg"], "errorCode", (short)(int)m["code"]);
                    break;
                case "exit":
                    var user = UserOf(m); var room = RoomOf(m);
                    if (user.IsItMe && LastJoinedRoom?.Id == room.Id) LastJoinedRoom = null;
                    Queue(SFSEvent.USER_EXIT_ROOM, "user", user, "room", room);
                    break;
                case "ext":
                    Queue(SFSEvent.EXTENSION_RESPONSE, "cmd", (string)m["cmd"], "params", Data(m), "room", RoomOf(m));
                    break;
                case "pub":
                    Queue(SFSEvent.PUBLIC_MESSAGE, "sender", UserOf(m), "message", (string)m["msg"], "room", RoomOf(m));
                    break;
                default:
                    Console.Error.WriteLine("Sfs2X: unknown server message: " + m.ToJsonString());
                    break;
            }
        }

        private static SFSObject Data(JsonObject m) => m["p"] is JsonObject p ? SFSJson.ToObject(p) : new SFSObject();

        private User UserOf(JsonObject m)
        {
            var me = MySelf;
            int id = (int)m["uid"]; string name = (string)m["user"];
            return me != null && me.Id == id && me.Name == name ? me : new User(id, name, false);
        }

        private Room RoomOf(JsonObject m)
        {
            if (m["rid"] == null) return null;
            var last = LastJoinedRoom; int id = (int)m["rid"];
            return last != null && last.Id == id ? last : new Room(id, (string)m["room"]);
        }

        private void Queue(string type, params object[] kv)
        {
            var args = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2) args[(string)kv[i]] = kv[i + 1];
            queue.Enqueue(new SFSEvent(type, args));
        }
    }
}
