// Replacement for the SmartFoxServer 2X client library (Sfs2X): the requests a client sends. Each one is a JSON
// line {"a": action, ...} to the stand-in game server (stubs/GameServer).
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest { }

    public abstract class BaseRequest : IRequest
    {
        internal JsonObject Message { get; }
        protected BaseRequest(string action) { Message = new JsonObject { ["a"] = action }; }
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password = "", string zoneName = "") : base("login")
        {
            Message["user"] = userName ?? ""; Message["pass"] = password ?? ""; Message["zone"] = zoneName ?? "";
        }
    }

    public class LogoutRequest : BaseRequest { public LogoutRequest() : base("logout") { } }

    public class JoinRoomRequest : BaseRequest
    {
        // A number is a room id, anything else a room name (created by the server when missing).
        public JoinRoomRequest(object idOrName) : base("join")
        {
            if (idOrName is int id) Message["id"] = id; else Message["room"] = idOrName?.ToString() ?? "";
        }
    }

    public class LeaveRoomRequest : BaseRequest
    {
        public LeaveRoomRequest(Room room = null) : base("leave") { if (room != null) Message["id"] = room.Id; }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null) : base("ext")
        {
            Message["cmd"] = extCmd;
            Message["p"] = parameters != null ? JsonNode.Parse(parameters.ToJson()) : new JsonObject();
            if (room != null) Message["id"] = room.Id;
        }
    }

    public class PublicMessageRequest : BaseRequest
    {
        public PublicMessageRequest(string message) : base("pub") { Message["msg"] = message ?? ""; }
    }
}
