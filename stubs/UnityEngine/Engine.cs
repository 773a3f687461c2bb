// Stand-in for the Unity player loop: life cycle messages by name, Instantiate's copy, scene loads,
// Invoke, coroutines and delayed messages. The start program drives it through the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float deltaTime = 1f / 60f;
        internal const string DontDestroyScene = "DontDestroyOnLoad";

        public static float time { get; private set; }
        public static string activeScene { get; private set; } = "Untitled";

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<string> loadedScenes = new HashSet<string>();
        internal static readonly List<(float at, MonoBehaviour owner, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static string sceneToLoad;
        internal static AsyncOperation asyncLoad;

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static List<(string target, string method, string arg)> messages = new List<(string, string, string)>();
        private static int holding;
        private static GameObject mouseTarget;

        public static void AddScene(string name, Action build)
        {
            builders[name] = build;
        }

        // A prefab lives outside every scene: no life cycle, no raycast hits.
        public static GameObject Prefab(GameObject go)
        {
            go.sceneName = null;
            return go;
        }

        public static void SetDataPath(string path)
        {
            Directory.CreateDirectory(path);
            Application.persistentDataPath = path;
        }

        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            Input.pressed = pressed;
        }

        public static void RunFrame()
        {
            time += deltaTime;
            Input.BeginFrame();
            if (Input.GetMouseButtonDown(0))
            {
                mouseTarget = HitUnderMouse();
                Send(mouseTarget, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && mouseTarget)
            {
                Send(mouseTarget, "OnMouseUp");
                if (HitUnderMouse() == mouseTarget)
                {
                    Send(mouseTarget, "OnMouseUpAsButton");
                }
                mouseTarget = null;
            }

            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour mb in live.Where(b => !b.started && Active(b)))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in live.Where(b => b.started && Active(b)))
            {
                Call(mb, "Update");
            }
            foreach (var co in coroutines.ToList())
            {
                if (!co.owner || !co.routine.MoveNext())
                {
                    coroutines.Remove(co);
                }
            }
            foreach (var due in invokes.Where(i => i.at <= time).ToList())
            {
                invokes.Remove(due);
                if (due.owner)
                {
                    Call(due.owner, due.method);
                }
            }
            DG.Tweening.DOTween.Step(deltaTime);

            var delivered = messages;
            messages = new List<(string, string, string)>();
            foreach (var m in delivered)
            {
                Send(objects.FirstOrDefault(go => go.name == m.target && go.SceneName != null), m.method, m.arg);
            }

            if (asyncLoad != null && asyncLoad.allowSceneActivation)
            {
                asyncLoad.isDone = true;
                sceneToLoad = asyncLoad.sceneName;
                asyncLoad = null;
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        // OnApplicationPause, as the player sends it when the app goes to or comes back from background.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Live())
            {
                Call(mb, "OnApplicationPause", paused);
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in Live())
            {
                Call(mb, "OnApplicationQuit");
            }
            Console.Out.Flush();
            Environment.Exit(0);
        }

        // As UnitySendMessage: the named object gets the message on the next frame.
        internal static void SendMessageNextFrame(string target, string method, string arg)
        {
            messages.Add((target, method, arg));
        }

        private static GameObject HitUnderMouse()
        {
            Camera camera = Camera.main;
            return camera ? Physics2D.Raycast(camera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).collider?.gameObject : null;
        }

        private static void Load(string scene)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && g.sceneName != null && g.sceneName != DontDestroyScene).ToList())
            {
                Destroy(go);
            }
            loadedScenes.Clear();
            loadedScenes.Add(scene);
            activeScene = scene;
            holding++;
            builders[scene]();
            holding--;
            WakePending();
        }

        // The objects that the player runs: in a loaded scene and active.
        internal static IEnumerable<GameObject> InScenes()
        {
            return objects.Where(go => go.SceneName != null && go.activeInHierarchy);
        }

        internal static List<MonoBehaviour> Live()
        {
            return InScenes()
                .SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(mb => mb.awoken && !mb.destroyed).ToList();
        }

        // Checked again at each call, since an earlier script may have destroyed or hidden it.
        private static bool Active(MonoBehaviour mb)
        {
            return mb && mb.gameObject.activeInHierarchy;
        }

        internal static void Created(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (holding > 0)
                {
                    pending.Add(mb);
                }
                else if (Active(mb) && mb.gameObject.SceneName != null)
                {
                    Wake(mb);
                }
            }
        }

        private static void WakePending()
        {
            List<MonoBehaviour> list = pending.ToList();
            pending.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (Active(mb) && !mb.awoken && mb.gameObject.SceneName != null)
                {
                    Wake(mb);
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            if (holding > 0 || go.SceneName == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.Children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Activated(child.gameObject);
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (Active(mb))
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.Children.ToList())
                {
                    Destroy(child.gameObject);
                }
                foreach (Component c in go.components)
                {
                    Kill(c);
                }
                go.destroyed = true;
                go.transform.SetParent(null, false);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(o is null))
            {
                o.destroyed = true;
            }
        }

        private static void Kill(Component c)
        {
            if (!c.destroyed && c is MonoBehaviour mb && mb.awoken)
            {
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        private static void Send(GameObject go, string method, params object[] args)
        {
            if (!go)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Call(mb, method, args);
            }
        }

        // Messages go by name, to private methods too, as Unity sends them; an exception is printed
        // and the frame goes on.
        internal static void Call(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method);
                }
                methods[(type, method)] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        // Instantiate: a fresh instance of every component, serialized fields copied, references into
        // the copied hierarchy pointed at the copies; the copy lands in the active scene, awake.
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            holding++;
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            holding--;
            copy.name = source.name + "(Clone)";
            copy.sceneName = activeScene;
            if (holding == 0)
            {
                WakePending();
            }
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
                ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            }
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component added = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = added;
                Created(added);
            }
            foreach (Transform child in source.transform.Children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference));
                    bool multiDimensional = f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1;
                    if ((f.IsPublic || marked) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !multiDimensional
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute)))
            {
                object newValue = Activator.CreateInstance(type, true);
                CopyFields(value, newValue, map);
                return newValue;
            }
            return value;
        }
    }
}
