// Stand-in for the rest of the Unity engine that the game calls: input, screen, camera, 2D physics,
// sprites, logging, application, player prefs, scene loading, events, UI and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so adding a component here brings no required component along,
        /// unlike Unity, which adds it.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed relative folder here, where Unity gives a per-platform data folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = ".";

        public static void OpenURL(string url)
        {
            // Only printed here; Unity opens the link in the browser.
            Console.WriteLine("[browser] open " + url);
        }

        // OnApplicationQuit goes to every script, then the program ends.
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    // Kept as key=value lines in a file in the data folder.
    public static class PlayerPrefs
    {
        private static string Path => System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Read()
        {
            return File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            // Each SetInt rewrites the whole file at once, where Unity keeps prefs in memory until
            // they are saved.
            File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen flag is ignored and the size changes at once, where Unity applies it
            // when the frame ends.
            Screen.width = width;
            Screen.height = height;
        }
    }

    // Mouse state as the start program sets it per frame; down and up hold for one frame.
    public static class Input
    {
        internal static bool pressed;
        private static bool held, down, up;

        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame()
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
        }

        /// <summary>
        /// Only button 0 ever reports here; Unity also tracks buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    // Orthographic: orthographicSize is half the height of the view in world units.
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first camera found in the scenes, where Unity takes the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.InScenes().Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        // A point cast: the first active box collider in a scene whose box, scaled with its
        // transform, holds the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored and the first box found wins, not the nearest along a ray
            // as in Unity.
            foreach (GameObject go in Engine.InScenes())
            {
                foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D>())
                {
                    Vector3 scale = box.transform.lossyScale;
                    Vector3 center = box.transform.position + Vector3.Scale(scale, box.offset);
                    if (Math.Abs(origin.x - center.x) * 2 <= Math.Abs(box.size.x * scale.x)
                        && Math.Abs(origin.y - center.y) * 2 <= Math.Abs(box.size.y * scale.y))
                    {
                        return new RaycastHit2D { collider = box };
                    }
                }
            }
            return new RaycastHit2D();
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }

        // Loading is done at once; with activation held back, progress waits at 0.9.
        public float progress => isDone ? 1f : 0.9f;
    }

    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            Console.WriteLine("[leaderboard] signed in");
            callback(true, "");
        }
    }

    // The leaderboard and sign-in service: a plain stand-in keeping the best score per board.
    public static class Social
    {
        private static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = Math.Max(score, best.TryGetValue(board, out long kept) ? kept : 0);
            Console.WriteLine($"[leaderboard] {board} reported {score}");
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboard] " + (best.Count == 0 ? "no scores" : string.Join(", ", best.Select(b => b.Key + ": " + b.Value))));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public bool isLoaded => Engine.loadedScenes.Contains(name);
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.asyncLoad = new AsyncOperation { sceneName = sceneName };
            return Engine.asyncLoad;
        }

        public static Scene GetSceneByName(string name)
        {
            // Any name gives a scene here, where Unity returns an invalid scene for one that is
            // not loaded.
            return new Scene { name = name };
        }

        public static Scene CreateScene(string name)
        {
            Engine.loadedScenes.Add(name);
            return new Scene { name = name };
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.sceneName = scene.name;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
    }
}

namespace UnityEngine.Tilemaps
{
}
