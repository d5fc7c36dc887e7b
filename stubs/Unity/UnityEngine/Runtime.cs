// Stand-in for the Unity engine: Application, Time, Debug, Resources, Screen, Input and the
// inspector attributes. Application.OpenURL prints the URL: there is no desktop to open it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        French
    }

    public static class Application
    {
        public static string dataPath = string.Empty;
        public static string streamingAssetsPath = string.Empty;
        public static string persistentDataPath = string.Empty;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static bool isQuitting;

        public static void Quit()
        {
            Debug.Log("Application.Quit()");
            isQuitting = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Time
    {
        private static double _last;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedTime
        {
            get { return time; }
        }
        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)Engine.Clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            double now = Engine.Clock.Elapsed.TotalSeconds;
            deltaTime = frameCount == 0 ? 0f : (float)(now - _last);
            _last = now;
            time = (float)now;
            frameCount++;
        }
    }

    public static class Debug
    {
        private static readonly object _lock = new object();

        private static void Write(string level, object message)
        {
            lock (_lock)
                Console.WriteLine(level + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message)
        {
            Write(string.Empty, message);
        }

        public static void Log(object message, Object context)
        {
            Write(string.Empty, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write("Exception: ", exception);
        }
    }

    /// <summary>Prefabs and art are not shipped: a load answers with a blank asset.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (path.StartsWith("Prefabs/"))
                return Load(path, typeof(GameObject));
            if (path.StartsWith("Materials/"))
                return Load(path, typeof(Material));
            return Load(path, typeof(Texture2D));
        }

        /// <summary>The scene's objects (or components) of that type, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go is T)
                    found.Add((T)(Object)go);
                foreach (Component c in go.components)
                    if (c is T && !c.destroyed)
                        found.Add((T)(Object)c);
            }
            return found.ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            Object asset;
            string key = type.Name + ":" + path;
            if (!_assets.TryGetValue(key, out asset) || asset == null)
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                if (type == typeof(GameObject))
                    asset = new GameObject(name, true);
                else if (type == typeof(Texture2D))
                    asset = new Texture2D(2, 2);
                else if (type == typeof(Sprite))
                    asset = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
                else
                    asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                _assets[key] = asset;
            }
            return asset;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition = Vector3.zero;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
