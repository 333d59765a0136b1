// Replacement for SimpleJSON (namespace SimpleJSON): the same small reading API, parsing handed to System.Text.Json.
// A missing key or index, or text that is not JSON, gives an empty node: Value "" and AsInt 0; nothing throws.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new JSONNode(null);
            try { return new JSONNode(JsonNode.Parse(text)); }
            catch (JsonException) { return new JSONNode(null); }
        }
    }

    public class JSONNode
    {
        readonly JsonNode node;
        internal JSONNode(JsonNode node) { this.node = node; }

        public JSONNode this[string key] =>
            new JSONNode(node is JsonObject o && key != null && o.TryGetPropertyValue(key, out var v) ? v : null);

        public JSONNode this[int index] =>
            new JSONNode(node is JsonArray a && index >= 0 && index < a.Count ? a[index] : null);

        public string Value => node is JsonValue v
            ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString())
            : "";

        public int AsInt
        {
            get
            {
                string s = Value;
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (int)d;
                return 0;
            }
        }
    }
}
