// Stands in for the Unity engine's player loop, input, time, saved settings and scene loading: a
// plain stand-in, not the real engine. Engine is the part the engine keeps to itself; the host
// program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        /// <summary>
        /// Builds scene n in place of the engine's scene files; the host program sets it.
        /// </summary>
        public static Action<int> build;
        public static int scene;
        public static bool quit;
        internal static int? next;

        public static void Load(int n)
        {
            objects.Clear();
            coroutines.Clear();
            next = null;
            scene = n;
            build(n);
        }

        /// <summary>
        /// One frame with these keys held: Start once and then Update for each enabled script on
        /// an active object, then each running coroutine resumed once, then a scene asked for by
        /// LoadScene.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.Hold(keys);
            List<IEnumerator> running = coroutines.ToList();
            foreach (GameObject o in objects.ToList())
            {
                foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>())
                {
                    if (!o.activeInHierarchy || !script.enabled) continue;
                    if (!script.started)
                    {
                        script.started = true;
                        Call(script, "Start");
                    }
                    Call(script, "Update");
                }
            }
            foreach (IEnumerator routine in running)
            {
                if (!routine.MoveNext()) coroutines.Remove(routine);
            }
            if (next != null) Load(next.Value);
        }

        private static void Call(MonoBehaviour script, string method)
        {
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public enum KeyCode { Space, E, LeftShift, Escape, LeftArrow, RightArrow }

    public static class Input
    {
        private static KeyCode[] held = { };
        private static float horizontal;

        internal static void Hold(KeyCode[] keys)
        {
            held = keys;
            // Eased toward its target by 3 units a second, as the engine's default axis is.
            float target = (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            float step = 3 * Time.deltaTime;
            horizontal = Math.Clamp(target, horizontal - step, horizontal + step);
        }

        public static bool anyKey => held.Length > 0;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Horizontal" ? horizontal : 0;
        }
    }

    public static class Time
    {
        public static float deltaTime = 1 / 60f;
    }

    public static class Application
    {
        /// <summary>
        /// The folder of the built program, which holds Texts/.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Kept in a file beside the built program, so the tests' are apart from the game's. 0 for a
    /// missing key.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string path => Path.Combine(Application.dataPath, "PlayerPrefs.txt");

        public static int GetInt(string key) => (int)Get(key);
        public static float GetFloat(string key) => Get(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        private static Dictionary<string, float> Read()
        {
            return File.Exists(path)
                ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
                : new Dictionary<string, float>();
        }

        private static float Get(string key)
        {
            return Read().GetValueOrDefault(key);
        }

        private static void Set(string key, float value)
        {
            Dictionary<string, float> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Scene n is built after the current frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.next = sceneBuildIndex;
        }
    }
}
