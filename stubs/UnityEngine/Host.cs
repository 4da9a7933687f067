// Stand-in for the Unity engine's player loop and its static services (Time, Input, Screen, Random,
// LayerMask, Resources, PlayerPrefs, RenderSettings, SceneManager): a plain headless replacement
// written for this project, not Unity's own code. Host is the part the program that stands in for
// the engine's player calls: it runs frames, registers prefabs and scenes and presses keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Host
    {
        // A power of two, so that frame times add up exactly.
        public const float FrameTime = 1f / 64;

        internal class Invocation
        {
            public MonoBehaviour m_target;
            public string m_method;
            public float m_time;
            public float m_repeat;
            public bool m_cancelled;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_colliders = new List<Collider>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_sceneToLoad;

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            makePrefab(prefab);
            s_prefabs[path] = prefab;
        }

        // A prefab never runs: it leaves the scene and only its copies live.
        internal static void makePrefab(GameObject prefab)
        {
            markPrefab(prefab);
            s_objects.RemoveAll(o => o.m_isPrefab);
            s_behaviours.RemoveAll(b => b.gameObject.m_isPrefab);
            s_colliders.RemoveAll(c => c.gameObject.m_isPrefab);
        }

        static void markPrefab(GameObject go)
        {
            go.m_isPrefab = true;
            foreach (Transform child in go.transform.m_children)
            {
                markPrefab(child.gameObject);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        internal static void loadScene(string name)
        {
            s_sceneToLoad = name;
        }

        // The live components of a type, for the host to show what is on screen.
        public static List<T> Find<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed)
                {
                    found.AddRange(go.m_components.OfType<T>());
                }
            }
            return found;
        }

        // The key reads as pressed during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.s_keyDown = key;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            // Every frame advances by exactly FrameTime scaled by timeScale, unlike the engine,
            // where frame length varies with the device and its load.
            Time.deltaTime = FrameTime * Time.timeScale;
            Physics.step();
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_started && b.isRunning)
                {
                    b.m_started = true;
                    b.send("Start");
                }
            }
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_started && b.isRunning)
                {
                    b.send("Update");
                }
            }
            runInvokes(Time.deltaTime);
            DG.Tweening.DOTween.update(Time.deltaTime);
            flushDestroy();
            if (s_sceneToLoad != null)
            {
                Action build = s_scenes[s_sceneToLoad];
                s_sceneToLoad = null;
                clear();
                build();
            }
            Input.s_keyDown = null;
        }

        // Destroys every live object at once, as a scene change does; tests start from here too.
        public static void Reset()
        {
            clear();
            Time.timeScale = 1;
            s_sceneToLoad = null;
        }

        static void clear()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.m_parent is null)
                {
                    destroyNow(go);
                }
            }
            s_toDestroy.Clear();
            s_invokes.Clear();
            Physics.s_contacts.Clear();
            DG.Tweening.DOTween.clear();
            compact();
        }

        static void runInvokes(float dt)
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.m_cancelled || inv.m_target.m_destroyed)
                {
                    inv.m_cancelled = true;
                    continue;
                }
                inv.m_time -= dt;
                if (inv.m_time <= 0)
                {
                    if (inv.m_repeat >= 0)
                    {
                        inv.m_time += inv.m_repeat;
                    }
                    else
                    {
                        inv.m_cancelled = true;
                    }
                    inv.m_target.send(inv.m_method);
                }
            }
            s_invokes.RemoveAll(i => i.m_cancelled);
        }

        static void flushDestroy()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] list = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object obj in list)
                {
                    destroyNow(obj);
                }
            }
            compact();
        }

        static void compact()
        {
            s_objects.RemoveAll(o => o.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_colliders.RemoveAll(c => c.m_destroyed);
        }

        static void destroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                go.transform.m_parent?.m_children.Remove(go.transform);
                destroyTree(go, active);
            }
            else if (obj is Component comp)
            {
                comp.gameObject.m_components.Remove(comp);
                destroyComponent(comp, comp.gameObject.activeInHierarchy);
            }
        }

        static void destroyTree(GameObject go, bool active)
        {
            foreach (Component comp in go.m_components.ToArray())
            {
                destroyComponent(comp, active);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                destroyTree(child.gameObject, active && child.gameObject.m_active);
            }
            go.m_destroyed = true;
        }

        static void destroyComponent(Component comp, bool active)
        {
            if (comp is MonoBehaviour mb)
            {
                if (active && mb.enabled)
                {
                    mb.send("OnDisable");
                }
                mb.send("OnDestroy");
            }
            comp.m_destroyed = true;
        }

        internal static void register(Component comp)
        {
            if (comp is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
            }
            else if (comp is Collider col)
            {
                s_colliders.Add(col);
            }
        }

        // Sends OnEnable or OnDisable down the tree when an object's activity in the hierarchy changes.
        internal static void activeChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!go.m_isPrefab && was != now)
            {
                notify(go, now, true);
            }
        }

        static void notify(GameObject go, bool enable, bool top)
        {
            if (!top && !go.m_active)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && !mb.m_destroyed)
                {
                    mb.send(enable ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                notify(child.gameObject, enable, false);
            }
        }

        // A live copy: references inside the copied tree point at the copies, as in the engine.
        internal static GameObject clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = copyTree(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    copyFields(pair.Key, pair.Value, map);
                }
            }
            if (root.activeInHierarchy)
            {
                notify(root, true, true);
            }
            return root;
        }

        static GameObject copyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_active = src.m_active;
            Transform tr = go.transform;
            tr.localPosition = src.transform.localPosition;
            tr.localRotation = src.transform.localRotation;
            tr.localScale = src.transform.localScale;
            tr.m_parent = parent;
            parent?.m_children.Add(tr);
            map[src] = go;
            map[src.transform] = tr;
            for (int i = 1; i < src.m_components.Count; i++)
            {
                Component comp = (Component)Activator.CreateInstance(src.m_components[i].GetType());
                comp.m_gameObject = go;
                go.m_components.Add(comp);
                register(comp);
                map[src.m_components[i]] = comp;
            }
            foreach (Transform child in src.transform.m_children)
            {
                copyTree(child.gameObject, tr, map);
            }
            return go;
        }

        // Copies what the engine would serialize: a script's public fields and the stand-in's own
        // component settings, values and object references only.
        static void copyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For game scripts, private fields marked SerializeField are skipped here,
                    // whereas the engine copies them on Instantiate; readonly fields are copied by
                    // neither.
                    if ((!f.IsPublic && !engine) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    if (value is Object o)
                    {
                        f.SetValue(dst, map.TryGetValue(o, out Object copy) ? copy : o);
                    }
                    else if (f.FieldType.IsValueType || f.FieldType == typeof(string))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static KeyCode? s_keyDown;

        // The host sets it for the touch it delivers.
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => s_keyDown == key;
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        /// <summary>
        /// NextDouble never reaches 1, so this value runs from 0 up to but not including 1, unlike
        /// the engine's value, which can also be exactly 1.
        /// </summary>
        public static float value => (float)s_random.NextDouble();

        // An int from min up to but not including max.
        public static int Range(int min, int max) => s_random.Next(min, max);

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only these six built-in names are known, so a layer added in the project settings gives
        /// -1 here, unlike the engine, which returns its index. The blank entry at index 3 keeps
        /// Water at 4 and UI at 5.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(s_builtIn, layerName);
    }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_blanks = new Dictionary<(Type, string), Object>();

        // The prefab registered for the path, else a blank asset named after it.
        public static T Load<T>(string path) where T : Object
        {
            if (Host.s_prefabs.TryGetValue(path, out Object prefab) && prefab is T found)
            {
                return found;
            }
            // A path with no registered prefab of type T gives a blank asset, unlike the engine,
            // which returns null for a missing asset. The blank is cached per type and path, so
            // repeated loads return the same object.
            if (!s_blanks.TryGetValue((typeof(T), path), out Object blank))
            {
                if (typeof(T) == typeof(GameObject))
                {
                    GameObject go = new GameObject(path);
                    Host.makePrefab(go);
                    blank = go;
                }
                else
                {
                    blank = (Object)Activator.CreateInstance(typeof(T));
                    blank.name = path;
                }
                s_blanks[(typeof(T), path)] = blank;
            }
            return (T)blank;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "PlayerPrefs.json");

        // Where the values are kept between runs; tests point it elsewhere.
        public static string filePath
        {
            get { return s_path; }
            set
            {
                s_path = value;
                s_values = null;
            }
        }

        static Dictionary<string, string> values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(s_path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_path)) : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        /// <summary>
        /// Values reach the file only here and in DeleteAll, as JSON at filePath. The engine also
        /// writes them when the application quits and keeps them in the platform's own store.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_path)));
            File.WriteAllText(s_path, JsonSerializer.Serialize(values));
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame: the current scene's root objects go, then the scene
        // that the host registered under that name is built.
        public static void LoadSceneAsync(string sceneName)
        {
            // Returns nothing, unlike the engine's method, which returns an AsyncOperation. A name
            // never given to RegisterScene throws KeyNotFoundException later, in Frame.
            Host.loadScene(sceneName);
        }
    }
}

namespace UnityEngine.EventSystems
{
    // Only so that the namespace exists: ShopView imports it.
    public class EventSystem : MonoBehaviour
    {
    }
}
