// Stand-in for the Unity engine: the player loop, input, time, scene loading and the application, with the few calls a host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static Action<string> buildScene;
        public static bool quit;
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static string sceneToLoad;
        static readonly List<(GameObject target, string message, object argument)> queued = new List<(GameObject, string, object)>();

        public static void Click(GameObject target)
        {
            queued.Add((target, "OnMouseDown", null));
            Input.mouseDown = true;
        }

        public static void Contact(GameObject first, GameObject second)
        {
            queued.Add((first, "OnCollisionEnter2D", new Collision2D { gameObject = second }));
            queued.Add((second, "OnCollisionEnter2D", new Collision2D { gameObject = first }));
        }

        // Destroys every object not kept by DontDestroyOnLoad and asks the host to build the scene.
        public static void Load(string scene)
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList())
            {
                Remove(root);
            }
            buildScene(scene);
        }

        public static void Frame()
        {
            List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (var (target, message, argument) in queued)
            {
                foreach (Component component in target.components.ToList())
                {
                    Send(component, message, argument);
                }
            }
            queued.Clear();
            foreach (MonoBehaviour script in scripts)
            {
                Send(script, "Update");
            }
            foreach (var entry in routines.ToList())
            {
                try
                {
                    if (entry.owner.marked || entry.owner.gameObject.marked || !entry.routine.MoveNext())
                    {
                        routines.Remove(entry);
                    }
                }
                catch (Exception e)
                {
                    routines.Remove(entry);
                    Log(entry.owner, "coroutine", e);
                }
            }
            foreach (Object obj in doomed)
            {
                if (obj is GameObject gameObject)
                {
                    Remove(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
            }
            doomed.Clear();
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
            foreach (AudioSource source in objects.SelectMany(o => o.components).OfType<AudioSource>())
            {
                source.Advance(Time.deltaTime);
            }
            Input.NextFrame();
        }

        // Messages are found by name, private ones included; an exception is logged and the frame goes on.
        internal static void Send(Component component, string message, object argument = null)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Only destroyed objects are skipped. A disabled script still gets Start, Update and
            // other messages here, where Unity would not call Start or Update on it.
            if (method == null || component.marked || component.gameObject.marked)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Log(component, message, e.InnerException);
            }
        }

        static void Log(Component component, string message, Exception e)
        {
            Console.Error.WriteLine(component.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message);
        }

        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            gameObject.marked = true;
            gameObject.transform.SetParent(null);
            objects.Remove(gameObject);
            kept.Remove(gameObject);
        }
    }

    public enum KeyCode
    {
        Space,
        Escape,
        UpArrow,
        LeftArrow,
        RightArrow
    }

    // The host sets the input for the coming frame(s).
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static float scroll;
        internal static bool mouseDown;

        public static void Press(KeyCode key, int frames)
        {
            down.Add(key);
            held[key] = frames;
        }

        public static void Scroll(float amount)
        {
            scroll = amount;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.ContainsKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        /// <summary>
        /// Any other axis name reads 0 here, whereas Unity returns the configured axis or throws
        /// for an unknown name.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? scroll : 0f;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        internal static void NextFrame()
        {
            down.Clear();
            scroll = 0f;
            mouseDown = false;
            foreach (KeyCode key in held.Keys.ToList())
            {
                if (--held[key] <= 0)
                {
                    held.Remove(key);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s, so frame counts convert exactly to time. Unity's value follows each
        /// frame's real duration.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RhythmGame");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            // Unity's persistentDataPath has no setter. Here it can be redirected, and reading it
            // creates the folder.
            get { return Directory.CreateDirectory(dataPath).FullName; }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            // Only raises the flag that the host loop and the tests read, and frames run until the
            // host stops calling Frame. Unity closes the player.
            Player.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Player.sceneToLoad = sceneName;
        }
    }
}
