// Stand-in for the game's SmartFoxServer 2X server and its web service, for local play and tests. It holds no game
// rules: it keeps zones, users and rooms, and answers extension requests, room joins and HTTP paths from a reply
// file (see ../../../shared/DESIGN.md, "Sfs2X replacement and the stand-in game server"). Loopback only.
// Wire format (shared with stubs/Sfs2X): one JSON object per line, {"a": action, ...}, typed values {"<type>": v}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class StandInServer
{
    private sealed class Client
    {
        public int Id, Uid; public TcpClient Tcp; public StreamWriter Out; public string User; public Zone Zone; public Room Room; public bool Closed;
    }
    private sealed class Zone { public string Name; public Dictionary<string, Client> Users = new(); public Dictionary<string, Room> Rooms = new(); }
    private sealed class Room { public int Id; public string Name; public List<Client> Members = new(); }

    private static readonly string[] Types = { "null", "bool", "int", "long", "double", "utf", "bool[]", "int[]", "long[]", "double[]", "utf[]", "obj", "arr" };
    private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

    private readonly JsonObject replies;
    private readonly object gate = new object();
    private readonly List<string> log = new List<string>();
    private readonly Dictionary<string, int> served = new Dictionary<string, int>();
    private readonly Dictionary<string, Zone> zones = new Dictionary<string, Zone>();
    private readonly HashSet<TcpClient> open = new HashSet<TcpClient>();
    private TcpListener sfs, http;
    private int nextClient, nextUser, nextRoom, nextGuest;

    // repliesJson: the reply file's text. Comments and trailing commas are allowed; a malformed file throws.
    public StandInServer(string repliesJson)
    {
        var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        replies = JsonNode.Parse(repliesJson, null, options) as JsonObject ?? throw new FormatException("reply file: a JSON object was expected");
        foreach (var (key, value) in replies.ToList())
            if (!key.StartsWith("http:") && Rounds(key, value) is var rounds && rounds != value) replies[key] = rounds;
    }

    public int SfsPort { get; private set; }
    public int HttpPort { get; private set; }
    public TextWriter Out { get; set; }                          // where log lines are also printed (Program: the console)
    public List<string> Log { get { lock (log) return new List<string>(log); } }

    // Listens on 127.0.0.1; a port of 0 picks a free one (see SfsPort, HttpPort).
    public void Start(int sfsPort = 0, int httpPort = 0)
    {
        sfs = new TcpListener(IPAddress.Loopback, sfsPort); sfs.Start(); SfsPort = ((IPEndPoint)sfs.LocalEndpoint).Port;
        http = new TcpListener(IPAddress.Loopback, httpPort); http.Start(); HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
        Thread(() => Accept(sfs, Serve));
        Thread(() => Accept(http, ServeHttp));
        Say($"listening: sfs 127.0.0.1:{SfsPort}, http 127.0.0.1:{HttpPort}");
    }

    public void Stop()
    {
        sfs?.Stop(); http?.Stop();
        lock (open) { foreach (var t in open) t.Close(); open.Clear(); }
    }

    private static void Thread(ThreadStart run) => new Thread(run) { IsBackground = true }.Start();

    private void Say(string line)
    {
        lock (log) { log.Add(line); Out?.WriteLine(line); }
    }

    private void Accept(TcpListener listener, Action<TcpClient> serve)
    {
        try
        {
            while (true)
            {
                var tcp = listener.AcceptTcpClient();
                lock (open) open.Add(tcp);
                Thread(() => { try { serve(tcp); } catch (Exception) { } finally { lock (open) open.Remove(tcp); tcp.Close(); } });
            }
        }
        catch (Exception) { } // stopped
    }

    // ---- SmartFox-like port ----

    private void Serve(TcpClient tcp)
    {
        var c = new Client { Tcp = tcp, Out = new StreamWriter(tcp.GetStream(), Utf8) { NewLine = "\n", AutoFlush = true } };
        lock (gate) c.Id = ++nextClient;
        Say($"#{c.Id} connected");
        try
        {
            var reader = new StreamReader(tcp.GetStream(), Utf8);
            for (string line; (line = reader.ReadLine()) != null;)
                lock (gate)
                {
                    if (c.Closed) continue;
                    Say($"recv #{c.Id} {c.User ?? "-"} {line}");
                    try { Handle(c, JsonNode.Parse(line).AsObject()); }
                    catch (Exception e) when (!(e is IOException)) { Say($"#{c.Id} bad request: {e.Message}"); }
                }
        }
        finally
        {
            lock (gate) Drop(c);
            Say($"#{c.Id} disconnected");
        }
    }

    private void Handle(Client c, JsonObject m)
    {
        switch ((string)m["a"])
        {
            case "login":
                if (c.User != null) { Send(c, Error("loginError", "Already logged in", 4)); break; }
                var zoneName = (string)m["zone"] ?? "";
                if (!zones.TryGetValue(zoneName, out var zone)) zones[zoneName] = zone = new Zone { Name = zoneName };
                var name = (string)m["user"];
                if (string.IsNullOrEmpty(name))
                    do name = "Guest" + ++nextGuest; while (zone.Users.ContainsKey(name));
                else if (zone.Users.ContainsKey(name)) { Send(c, Error("loginError", $"User name {name} is already logged in", 6)); break; }
                c.User = name; c.Uid = ++nextUser; c.Zone = zone; zone.Users[name] = c;
                Send(c, new JsonObject { ["a"] = "login", ["user"] = name, ["uid"] = c.Uid, ["zone"] = zone.Name, ["p"] = new JsonObject() });
                break;
            case "logout":
                if (c.User == null) { Say($"#{c.Id} not logged in: ignored"); break; }
                Drop(c, closing: false);
                Send(c, new JsonObject { ["a"] = "logout" });
                break;
            case "join":
                if (c.User == null) { Send(c, Error("joinError", "Not logged in", 1)); break; }
                Room room;
                if (m["id"] != null)
                {
                    room = c.Zone.Rooms.Values.FirstOrDefault(r => r.Id == (int)m["id"]);
                    if (room == null) { Send(c, Error("joinError", $"Room id {m["id"]} does not exist", 19)); break; }
                }
                else if (!c.Zone.Rooms.TryGetValue((string)m["room"] ?? "", out room))
                    c.Zone.Rooms[(string)m["room"] ?? ""] = room = new Room { Id = ++nextRoom, Name = (string)m["room"] ?? "" };
                if (c.Room == room) { Send(c, Error("joinError", $"Already in room {room.Name}", 21)); break; }
                LeaveRoom(c);
                room.Members.Add(c); c.Room = room;
                Send(c, new JsonObject { ["a"] = "join", ["room"] = room.Name, ["rid"] = room.Id });
                Answer("join:" + room.Name, c, new JsonObject { ["room"] = new JsonObject { ["utf"] = room.Name } });
                break;
            case "leave":
                if (c.Room == null || (m["id"] != null && (int)m["id"] != c.Room.Id)) Say($"#{c.Id} not in that room: ignored");
                else LeaveRoom(c);
                break;
            case "ext":
                if (c.User == null) Say($"#{c.Id} not logged in: extension request ignored");
                else Answer((string)m["cmd"], c, m["p"] as JsonObject);
                break;
            case "pub":
                if (c.Room == null) { Say($"#{c.Id} not in a room: public message ignored"); break; }
                foreach (var to in c.Room.Members.ToList())
                    Send(to, new JsonObject { ["a"] = "pub", ["user"] = c.User, ["uid"] = c.Uid, ["msg"] = (string)m["msg"], ["room"] = c.Room.Name, ["rid"] = c.Room.Id });
                break;
            default:
                Say($"#{c.Id} unknown request: ignored");
                break;
        }
    }

    private static JsonObject Error(string action, string message, int code) =>
        new JsonObject { ["a"] = action, ["msg"] = message, ["code"] = code };

    private void LeaveRoom(Client c)
    {
        var room = c.Room;
        if (room == null) return;
        foreach (var to in room.Members.ToList())
            Send(to, new JsonObject { ["a"] = "exit", ["user"] = c.User, ["uid"] = c.Uid, ["room"] = room.Name, ["rid"] = room.Id });
        room.Members.Remove(c); c.Room = null;
    }

    // Logs the user out (leaving its room); closing: no more messages to or from this connection.
    private void Drop(Client c, bool closing = true)
    {
        if (closing) c.Closed = true;
        if (c.User == null) return;
        LeaveRoom(c);
        c.Zone.Users.Remove(c.User); c.User = null; c.Zone = null;
    }

    private void Send(Client c, JsonObject message)
    {
        if (c.Closed) return;
        var line = message.ToJsonString();
        try { c.Out.WriteLine(line); } catch (Exception) { }
        Say($"send #{c.Id} {c.User ?? "-"} {line}");
    }

    // Sends the next round of the reply file's key to the sender (or its room, "to": "room").
    private void Answer(string key, Client c, JsonObject request)
    {
        if (!(replies[key] is JsonArray rounds) || rounds.Count == 0) { Say($"#{c.Id} no reply for '{key}'"); return; }
        served.TryGetValue(key, out var n); served[key] = n + 1;
        foreach (JsonObject msg in rounds[Math.Min(n, rounds.Count - 1)].AsArray())
        {
            var cmd = (string)msg["cmd"];
            var p = SubstituteAll(msg["params"]?.DeepClone() as JsonObject ?? new JsonObject(), c, request);
            if (cmd == "$disconnect")
            {
                var reason = (p["reason"] as JsonObject)?.First().Value?.ToString() ?? "unknown";
                var user = c.User;
                Send(c, new JsonObject { ["a"] = "bye", ["reason"] = reason });
                Drop(c);
                try { c.Tcp.Client.Shutdown(SocketShutdown.Send); } catch (Exception) { } // the client closes; Serve ends
                Say($"#{c.Id} {user ?? "-"} disconnected by the server: {reason}");
                return;
            }
            var toRoom = (string)msg["to"] == "room" && c.Room != null;
            foreach (var to in toRoom ? c.Room.Members.ToList() : new List<Client> { c })
            {
                var e = new JsonObject { ["a"] = "ext", ["cmd"] = cmd, ["p"] = p.DeepClone() };
                if (toRoom) { e["room"] = c.Room.Name; e["rid"] = c.Room.Id; }
                Send(to, e);
            }
        }
    }

    // "$name" stands for the request's parameter name (the whole typed value, so its type is kept), "$user" for the
    // sender's name; in typed arrays an element "$name" becomes the parameter's plain value. A join round's request is
    // {"room": room name}. A bare "$name" with no such parameter is sent as that text.
    private static JsonObject SubstituteAll(JsonObject values, Client c, JsonObject request)
    {
        foreach (var key in values.Select(p => p.Key).ToList()) values[key] = Substitute(values[key], c, request);
        return values;
    }

    private static JsonNode Substitute(JsonNode node, Client c, JsonObject request)
    {
        JsonNode Lookup(string s) =>
            s == "$user" ? new JsonObject { ["utf"] = c.User } : s.StartsWith("$") ? request?[s.Substring(1)]?.DeepClone() : null;
        if (node is JsonValue v && v.TryGetValue(out string text)) return Lookup(text) ?? new JsonObject { ["utf"] = text }; // unknown: kept as text
        if (!(node is JsonObject typed) || typed.Count != 1) return node;
        var (tag, inner) = typed.First();
        if (inner is JsonValue iv && iv.TryGetValue(out string s)) return Lookup(s) ?? node;
        if (tag == "obj" && inner is JsonObject o) SubstituteAll(o, c, request);
        if (inner is JsonArray a)
            for (int i = 0; i < a.Count; i++)
                if (tag == "arr") a[i] = Substitute(a[i], c, request);
                else if (a[i] is JsonValue e && e.TryGetValue(out string es) && Lookup(es) is JsonObject found)
                    a[i] = found.First().Value?.DeepClone();
        return node;
    }

    // A reply value: a list of rounds, each a list of messages {"cmd", "params"?, "to"?}; a plain list of messages
    // is one round. Checked here so a mistake shows when the server starts.
    private static JsonArray Rounds(string key, JsonNode value)
    {
        if (!(value is JsonArray rounds)) throw new FormatException($"reply '{key}': a list of rounds was expected");
        if (rounds.Count > 0 && rounds[0] is JsonObject) rounds = new JsonArray(rounds.DeepClone());
        foreach (var round in rounds)
            foreach (var msg in round as JsonArray ?? throw new FormatException($"reply '{key}': a round must be a list of messages"))
            {
                if (!(msg is JsonObject m) || !(m["cmd"] is JsonValue cmd) || !cmd.TryGetValue(out string _))
                    throw new FormatException($"reply '{key}': each message needs \"cmd\": {msg?.ToJsonString()}");
                if (m["params"] != null) CheckParams(key, m["params"]);
            }
        return rounds;
    }

    private static void CheckParams(string key, JsonNode node)
    {
        if (!(node is JsonObject o)) throw new FormatException($"reply '{key}': params must be an object");
        foreach (var (name, v) in o) CheckTyped($"{key}.{name}", v);
    }

    private static void CheckTyped(string where, JsonNode v)
    {
        if (v is JsonValue s && s.TryGetValue(out string text) && text.StartsWith("$")) return;
        if (!(v is JsonObject t) || t.Count != 1 || !Types.Contains(t.First().Key))
            throw new FormatException($"reply '{where}': a typed value {{\"<{string.Join("|", Types)}>\": value}} was expected, got {v?.ToJsonString() ?? "null"}");
        var (tag, inner) = t.First();
        if (tag == "obj") CheckParams(where, inner);
        if (tag == "arr") foreach (var e in inner as JsonArray ?? throw new FormatException($"reply '{where}': arr needs a list")) CheckTyped(where + "[]", e);
    }

    // ---- HTTP port: answers GET/POST for "http:<path>" keys; works as a proxy target (absolute-URI requests) ----

    private void ServeHttp(TcpClient tcp)
    {
        var s = new BufferedStream(tcp.GetStream());
        while (true)
        {
            var request = ReadLine(s);
            if (string.IsNullOrEmpty(request)) return;
            int length = 0; bool close = request.EndsWith("HTTP/1.0");
            for (string h; !string.IsNullOrEmpty(h = ReadLine(s));)
            {
                var colon = h.IndexOf(':');
                if (colon < 0) continue;
                var (name, value) = (h.Substring(0, colon).Trim().ToLowerInvariant(), h.Substring(colon + 1).Trim());
                if (name == "content-length") int.TryParse(value, out length);
                if (name == "connection") close = value.Equals("close", StringComparison.OrdinalIgnoreCase);
            }
            var body = new byte[length];
            for (int read = 0, got; read < length; read += got)
                if ((got = s.Read(body, read, length - read)) <= 0) return;

            var parts = request.Split(' ');
            var target = parts.Length > 1 ? parts[1] : "/";
            var path = Uri.TryCreate(target, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? uri.AbsolutePath : target.Split('?')[0];
            JsonNode reply;
            // The web service here serves nothing but "http:<path>" entries from the reply file;
            // any other path gets 404. GET, POST and the other methods get the same reply. The
            // query string is dropped, and a request body is only written to the log, never read.
            lock (gate) reply = parts[0] == "CONNECT" ? null : replies["http:" + path];
            var text = reply is JsonValue rv && rv.TryGetValue(out string str) ? str : reply?.ToJsonString();
            var status = text == null ? "404 Not Found" : "200 OK";
            var form = length > 0 ? " " + Utf8.GetString(body) : "";
            Say($"http {parts[0]} {target}{(form.Length > 300 ? form.Substring(0, 300) + "..." : form)} -> {status}{(text == null ? "" : " " + text)}");
            var content = Utf8.GetBytes(text ?? "not found");
            var type = reply is JsonValue ? "text/plain" : "application/json";
            var head = $"HTTP/1.1 {status}\r\nContent-Type: {type}; charset=utf-8\r\nContent-Length: {content.Length}\r\n" +
                       $"Connection: {(close ? "close" : "keep-alive")}\r\n\r\n";
            s.Write(Encoding.ASCII.GetBytes(head)); s.Write(content); s.Flush();
            if (close) return;
        }
    }

    private static string ReadLine(Stream s)
    {
        var sb = new StringBuilder();
        for (int b; (b = s.ReadByte()) >= 0;)
        {
            if (b == '\n') return sb.ToString().TrimEnd('\r');
            sb.Append((char)b);
        }
        return sb.Length > 0 ? sb.ToString() : null;
    }
}
