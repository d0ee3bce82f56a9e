// Stand-in for the Unity engine: scene loading, resources, frames, script messages and clicks.
// Engine is the host's side: it registers the scenes and prefabs, runs frames and delivers clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Engine.Load(name);
        }
    }

    public static class Resources
    {
        private static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A registered prefab, else Resources/path.png as a Sprite or .wav as an AudioClip,
        /// else null.
        /// </summary>
        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out var prefab))
            {
                return prefab;
            }
            var file = Path.Combine(folder, path);
            if (File.Exists(file + ".png"))
            {
                return new Sprite { name = Path.GetFileName(path) };
            }
            if (File.Exists(file + ".wav"))
            {
                var wav = File.ReadAllBytes(file + ".wav");
                float seconds = BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28);
                return new AudioClip { name = Path.GetFileName(path), length = seconds };
            }
            return null;
        }

        public static Object Load(string path, Type type)
        {
            var asset = Load(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Directory.GetFiles(Path.Combine(folder, path))
                .Select(f => Path.GetFileNameWithoutExtension(f))
                .OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load<T>(path + "/" + n))
                .Where(a => a != null)
                .ToArray();
        }
    }

    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // While a scene or prefab is being built, added scripts are not woken.
        internal static bool building;

        public static IEnumerable<GameObject> Scene => scene;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            var current = scene;
            scene = new List<GameObject>();
            building = true;
            prefabs[path] = build();
            building = false;
            scene = current;
        }

        internal static void Load(string name)
        {
            scene = new List<GameObject>();
            building = true;
            scenes[name]();
            building = false;
            foreach (var script in Scripts(scene))
            {
                Awake(script);
            }
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            // Unity calls Start just before a script's first Update; here every unstarted active
            // script is started at the top of the next Frame.
            foreach (var script in Scripts(scene).Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (var script in Scripts(scene).Where(s => s.started))
            {
                if (script.gameObject.activeInHierarchy)
                {
                    Send(script, "Update");
                }
            }
        }

        public static void Click(int x, int y)
        {
            // Unity sends OnMouseDown only to a script on an object with a Collider hit by a ray
            // from the mouse; here no collider is needed, and the first active script that defines
            // the method and whose rounded position equals the clicked cell gets it.
            var hit = Scripts(scene).FirstOrDefault(s => Method(s, "OnMouseDown") != null
                && (int)Math.Round(s.transform.position.x) == x && (int)Math.Round(s.transform.position.y) == y);
            if (hit != null)
            {
                Send(hit, "OnMouseDown");
            }
        }

        internal static List<MonoBehaviour> Scripts(IEnumerable<GameObject> objects)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Awake(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
        }

        private static void Send(MonoBehaviour script, string message)
        {
            // The return value is dropped, so a Start or Update written as an IEnumerator
            // coroutine never runs its body here, while Unity would start it as a coroutine.
            Method(script, message)?.Invoke(script, null);
        }

        private static MethodInfo Method(MonoBehaviour script, string message)
        {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[key] = method;
            }
            return method;
        }
    }
}
