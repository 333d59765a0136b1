// Stand-in for the Unity engine (UnityEngine): WWW/WWWForm over a real HttpClient (honouring HTTP_PROXY, also for
// loopback), JsonUtility over System.Text.Json (public and [SerializeField] fields only) and in-memory PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Values live only in this static dictionary, so they last as long as the process and nothing
    /// reaches disk, unlike Unity, which keeps PlayerPrefs in storage that outlasts the app.
    /// </summary>
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // The request starts in the constructor; isDone turns true when the response (or failure) is in. When the
    // host says offline, the request fails without touching the network.
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = CreateClient();
        readonly Task<(byte[] bytes, string error)> request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            request = Engine.Offline
                ? Task.FromResult((new byte[0], "Cannot resolve destination host"))
                : Fetch(url, form);
        }

        static HttpClient CreateClient()
        {
            var handler = new HttpClientHandler { UseProxy = true };
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
            if (!string.IsNullOrEmpty(proxy)) handler.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false };
            return new HttpClient(handler);
        }

        static async Task<(byte[], string)> Fetch(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = form is null
                    ? await http.GetAsync(url).ConfigureAwait(false)
                    : await http.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                return (new byte[0], e.InnerException?.Message ?? e.Message);
            }
        }

        public bool isDone => request.IsCompleted;
        public string error => isDone ? request.Result.error : null;
        public byte[] bytes => isDone ? request.Result.bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8);
                LoadImageIntoTexture(texture);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.Load(bytes);

        // Nothing native to free here.
        public void Dispose() { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } },
        };

        static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            // Only object contracts are rebuilt, and collections keep System.Text.Json's default
            // handling, so a Dictionary field is written and read here, unlike Unity's
            // JsonUtility, which does not serialize dictionaries.
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (Type t = info.Type; t is not null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        property.Get = f.GetValue;
                        property.Set = f.SetValue;
                        info.Properties.Add(property);
                    }
            if (info.CreateObject is null && !info.Type.IsAbstract) info.CreateObject = () => Activator.CreateInstance(info.Type, true);
        }

        public static string ToJson(object obj) => obj is null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
    }
}
