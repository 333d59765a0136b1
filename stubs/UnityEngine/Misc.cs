// Stand-in for the Unity engine (UnityEngine): Application, device and input queries, Debug (to standard output),
// assets (textures, sprites, materials, audio with no sound), the Android bridge (no apps installed) and attributes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    // The client runs as the Android player.
    public enum RuntimePlatform { Android = 11 }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Application
    {
        static string dataPath;

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>
        /// Settable here and starting at "1.0"; in Unity this property is read-only and comes from
        /// the player settings.
        /// </summary>
        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string loadedLevelName => Engine.CurrentScene;

        public static NetworkReachability internetReachability =>
            Engine.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        // A fresh temporary folder for this process, removed when it exits.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath is null)
                {
                    dataPath = Directory.CreateTempSubdirectory("unity-persistent-").FullName;
                    AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                    {
                        try { Directory.Delete(dataPath, true); }
                        catch (IOException) { }
                    };
                }
                return dataPath;
            }
        }

        /// <summary>
        /// Only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        /// <summary>
        /// The callback runs synchronously, before this returns, with a fixed identifier and
        /// tracking reported as disabled; Unity calls it back later.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod("3f2504e0-4f89-41d3-9a0c-0305e82c3301", false, "");
            return true;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "5c1f0b9e2a7d4e83b6f4a1c9d2e7f305";
        public static string deviceName => "Stand-in Device";
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Vibrate");
    }

    // Keys the host pressed (Engine.PressKey) read as held and just pressed during the next frame.
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
        // The trace stops where the engine's own frames begin.
        public static void LogException(Exception exception) =>
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + string.Join(Environment.NewLine,
                (exception.StackTrace ?? "").Split(Environment.NewLine)
                    .TakeWhile(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_") && !l.Contains(" UnityEngine.Engine."))));
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    // Holds the downloaded bytes; a PNG's size is read from its header, nothing is decoded.
    public sealed class Texture2D : Texture
    {
        internal byte[] data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal void Load(byte[] bytes)
        {
            data = bytes;
            if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// All three arguments are ignored and the sprite holds no texture, rect or pivot, unlike
        /// Unity's Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true whenever a clip is set and stays true until Stop, as nothing tracks
        /// the clip's length; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip is not null;
        /// <summary>
        /// The delay is ignored and playback counts as started at once, whereas Unity waits that
        /// many seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() => isPlaying = false;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        /// <summary>
        /// The method, field and arguments are ignored: Java class and object results come back as
        /// new empty bridge objects and any other type as its default, where Unity would call into
        /// Java.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => Answer<T>();
        public T Get<T>(string fieldName) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public void Dispose() { }

        static T Answer<T>()
        {
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("");
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("");
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    // AddComponent adds the required components first when they are missing.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
            : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
    }
}
