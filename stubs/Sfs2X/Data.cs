// Replacement for the SmartFoxServer 2X client library (Sfs2X): its typed data containers (SFSObject, SFSArray,
// SFSDataWrapper, SFSDataType) and their JSON form used on the wire to the stand-in game server:
// every value is {"<tag>": value} with tag one of null bool int long double utf bool[] int[] long[] double[] utf[]
// obj (a nested object) arr (a list of typed values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Sfs2X.Entities.Data
{
    public enum SFSDataType
    {
        NULL, BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING, BOOL_ARRAY, BYTE_ARRAY, SHORT_ARRAY,
        INT_ARRAY, LONG_ARRAY, FLOAT_ARRAY, DOUBLE_ARRAY, UTF_STRING_ARRAY, SFS_ARRAY, SFS_OBJECT
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(int type, object data) { Type = type; Data = data; }
        public SFSDataWrapper(SFSDataType type, object data) : this((int)type, data) { }
        public int Type { get; }
        public object Data { get; }

        // A value of the wrong type is converted when it is a number or string of another kind, else the default.
        internal T As<T>()
        {
            if (Data is T t) return t;
            if (Data is IConvertible && !typeof(T).IsArray && Type < (int)SFSDataType.BOOL_ARRAY)
                try { return (T)Convert.ChangeType(Data, typeof(T), CultureInfo.InvariantCulture); } catch { }
            return default;
        }
    }

    public interface ISFSObject
    {
        string ToJson();
    }

    /// <summary>
    /// This has fewer accessors than the library's SFSObject: GetSFSObject, PutSFSObject,
    /// GetSFSArray, PutLong and similar members of the real class do not exist here. ToJson also
    /// gives each value in the tagged wire form, such as {"n": {"int": 5}}, not as a plain JSON
    /// value.
    /// </summary>
    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> map = new Dictionary<string, SFSDataWrapper>();

        public string ToJson() => SFSJson.FromObject(this).ToJsonString();

        public bool ContainsKey(string key) => map.ContainsKey(key);
        public string[] GetKeys() => map.Keys.ToArray();
        public SFSDataWrapper GetData(string key) => map.TryGetValue(key, out var w) ? w : null;
        public void Put(string key, SFSDataWrapper val) => map[key] = val;
        private T Get<T>(string key) => map.TryGetValue(key, out var w) ? w.As<T>() : default;
        private void Put(string key, SFSDataType type, object val) => map[key] = new SFSDataWrapper(type, val);

        public bool GetBool(string key) => Get<bool>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public bool[] GetBoolArray(string key) => Get<bool[]>(key);
        public int[] GetIntArray(string key) => Get<int[]>(key);
        public double[] GetDoubleArray(string key) => Get<double[]>(key);
        public string[] GetUtfStringArray(string key) => Get<string[]>(key);

        public void PutBool(string key, bool val) => Put(key, SFSDataType.BOOL, val);
        public void PutInt(string key, int val) => Put(key, SFSDataType.INT, val);
        public void PutDouble(string key, double val) => Put(key, SFSDataType.DOUBLE, val);
        public void PutUtfString(string key, string val) => Put(key, SFSDataType.UTF_STRING, val);
        public void PutIntArray(string key, int[] val) => Put(key, SFSDataType.INT_ARRAY, val);
        public void PutDoubleArray(string key, double[] val) => Put(key, SFSDataType.DOUBLE_ARRAY, val);
        public void PutUtfStringArray(string key, string[] val) => Put(key, SFSDataType.UTF_STRING_ARRAY, val);
        public void PutSFSArray(string key, ISFSArray val) => Put(key, SFSDataType.SFS_ARRAY, val);

        // One "(type) key: value" line per entry; nested objects and arrays indented inside braces.
        public string GetDump()
        {
            var sb = new StringBuilder();
            SFSJson.Dump(sb, map.Select(p => (p.Key, p.Value)), "{", "}", "");
            return sb.ToString();
        }

        public override string ToString() => GetDump();
        internal IEnumerable<KeyValuePair<string, SFSDataWrapper>> Entries => map;
    }

    public interface ISFSArray : IEnumerable { }

    /// <summary>
    /// The library's SFSArray also has typed adders and getters such as AddInt and GetInt, and
    /// Size. This one can only Add a wrapper and enumerate the raw values.
    /// </summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> list = new List<SFSDataWrapper>();
        public void Add(SFSDataWrapper val) => list.Add(val);
        public IEnumerator GetEnumerator() => list.Select(w => w.Data).GetEnumerator();
        internal IEnumerable<SFSDataWrapper> Items => list;
    }

    // The typed JSON form of SFSObject/SFSArray values, and the dump text.
    internal static class SFSJson
    {
        private static readonly (string Tag, SFSDataType Type, Type Clr)[] Tags =
        {
            ("null", SFSDataType.NULL, null), ("bool", SFSDataType.BOOL, typeof(bool)), ("int", SFSDataType.INT, typeof(int)),
            ("long", SFSDataType.LONG, typeof(long)), ("double", SFSDataType.DOUBLE, typeof(double)),
            ("utf", SFSDataType.UTF_STRING, typeof(string)), ("bool[]", SFSDataType.BOOL_ARRAY, typeof(bool[])),
            ("int[]", SFSDataType.INT_ARRAY, typeof(int[])), ("long[]", SFSDataType.LONG_ARRAY, typeof(long[])),
            ("double[]", SFSDataType.DOUBLE_ARRAY, typeof(double[])), ("utf[]", SFSDataType.UTF_STRING_ARRAY, typeof(string[])),
            ("obj", SFSDataType.SFS_OBJECT, null), ("arr", SFSDataType.SFS_ARRAY, null),
        };

        public static JsonObject FromObject(SFSObject o)
        {
            var json = new JsonObject();
            foreach (var e in o.Entries) json[e.Key] = FromValue(e.Value);
            return json;
        }

        public static JsonObject FromValue(SFSDataWrapper w)
        {
            // BYTE, SHORT, FLOAT and their array types have no tag. A wrapper of any of these
            // throws NotSupportedException here, while the real library carries them.
            var tag = Tags.FirstOrDefault(t => (int)t.Type == w.Type).Tag ?? throw new NotSupportedException("SFS type " + w.Type);
            JsonNode inner = w.Data switch
            {
                null => null,
                SFSObject o => FromObject(o),
                SFSArray a => new JsonArray(a.Items.Select(v => (JsonNode)FromValue(v)).ToArray()),
                _ => JsonSerializer.SerializeToNode(w.Data, w.Data.GetType()),
            };
            return new JsonObject { [tag] = inner };
        }

        public static SFSObject ToObject(JsonObject json)
        {
            var o = new SFSObject();
            foreach (var p in json) o.Put(p.Key, ToValue(p.Value, p.Key));
            return o;
        }

        public static SFSDataWrapper ToValue(JsonNode node, string key)
        {
            if (!(node is JsonObject typed) || typed.Count != 1)
                throw new FormatException($"'{key}': a typed value {{\"<type>\": value}} was expected, got {node?.ToJsonString() ?? "null"}");
            var (tag, inner) = typed.First();
            var t = Tags.FirstOrDefault(x => x.Tag == tag);
            if (t.Tag == null) throw new FormatException($"'{key}': unknown type '{tag}'");
            object data = inner == null ? null
                : t.Type == SFSDataType.SFS_OBJECT ? ToObject(inner.AsObject())
                : t.Type == SFSDataType.SFS_ARRAY ? ToArray(inner.AsArray(), key)
                : t.Clr == null ? null : inner.Deserialize(t.Clr);
            return new SFSDataWrapper(t.Type, data);
        }

        private static SFSArray ToArray(JsonArray json, string key)
        {
            var a = new SFSArray();
            foreach (var item in json) a.Add(ToValue(item, key));
            return a;
        }

        public static void Dump(StringBuilder sb, IEnumerable<(string Key, SFSDataWrapper Value)> entries, string open, string close, string indent)
        {
            sb.Append(open).Append('\n');
            foreach (var (key, w) in entries)
            {
                sb.Append(indent).Append("    (").Append(((SFSDataType)w.Type).ToString().ToLowerInvariant()).Append(") ").Append(key).Append(": ");
                if (w.Data is SFSObject o) Dump(sb, o.Entries.Select(p => (p.Key, p.Value)), "{", "}", indent + "    ");
                else if (w.Data is SFSArray a) Dump(sb, a.Items.Select((v, i) => (i.ToString(), v)), "[", "]", indent + "    ");
                else if (w.Data is Array arr) sb.Append('[').Append(string.Join(", ", arr.Cast<object>().Select(Text))).Append(']');
                else sb.Append(Text(w.Data));
                sb.Append('\n');
            }
            sb.Append(indent).Append(close);
        }

        private static string Text(object v) => v == null ? "null" : v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
    }
}
