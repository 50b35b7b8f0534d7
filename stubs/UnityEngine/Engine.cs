// A plain stand-in for the Unity engine: the running scene, the frame loop, time, input, screen and scenes.
namespace UnityEngine
{
    /// <summary>Host side: the running scene and the frame loop that Unity would run.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> scene = new();
        static readonly List<(float due, Action act)> later = new();

        /// <summary>Steps that many frames of 0.02 s, each with that many fixed steps.</summary>
        public static void Step(int frames = 1, int fixedSteps = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.time += Time.deltaTime;
                foreach (var b in Behaviours().Where(b => !b.started))
                {
                    b.started = true;
                    b.Send("Start");
                }
                for (int f = 0; f < fixedSteps; f++)
                {
                    Send("FixedUpdate");
                    Physics2D.Step();
                }
                Send("Update");
                foreach (var (due, act) in later.Where(l => l.due <= Time.time + 0.001f).ToList())
                {
                    later.Remove((due, act));
                    act();
                }
                Send("LateUpdate");
                Send("OnRenderObject");
                Input.down.Clear();
            }
        }

        /// <summary>Host side: an empty scene, at time 0, with no input and no build list.</summary>
        public static void Reset()
        {
            Clear();
            Time.time = 0;
            Input.axes.Clear();
            Input.down.Clear();
            SceneManagement.SceneManager.builds.Clear();
            SceneManagement.SceneManager.active = 0;
        }

        internal static void Clear()
        {
            scene.Clear();
            later.Clear();
            Physics2D.touching.Clear();
        }

        internal static void Later(float delay, Action act) => later.Add((Time.time + delay, act));

        internal static void Remove(GameObject obj)
        {
            scene.Remove(obj);
            foreach (var child in obj.transform.children) Remove(child.gameObject);
        }

        internal static bool Alive(GameObject obj) => obj.activeInHierarchy && scene.Contains(obj);

        static List<MonoBehaviour> Behaviours() =>
            scene.Where(Alive).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Send(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && Alive(b.gameObject)) b.Send(message);
        }

        internal static void Send(GameObject obj, string message, params object[] args)
        {
            foreach (var b in obj.components.OfType<MonoBehaviour>().ToList())
                if (b.started && Alive(obj)) b.Send(message, args);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s in this stub, unlike Unity, where deltaTime is the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get; } = 0.02f;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new();
        internal static readonly HashSet<string> down = new();

        /// <summary>
        /// Returns the held value as it is, like GetAxisRaw; Unity's GetAxis instead smooths
        /// keyboard input toward the target over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        /// <summary>Host side: holds an axis at a value until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Host side: the button goes down in the next frame only.</summary>
        public static void PressButton(string buttonName) => down.Add(buttonName);
    }

    public static class Screen
    {
        public static int width, height, preferredRefreshRate;
        public static bool fullScreen;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            (Screen.width, Screen.height, fullScreen, Screen.preferredRefreshRate) = (width, height, fullscreen, preferredRefreshRate);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Host side: what each build index holds, as Unity's build settings list it.</summary>
        public static readonly Dictionary<int, Action> builds = new();
        internal static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>
        /// Clears the scene and runs the build at once, so old objects get no further messages in
        /// the calling frame; Unity completes LoadScene only in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!builds.TryGetValue(sceneBuildIndex, out var build))
            {
                Console.Error.WriteLine($"Scene with build index {sceneBuildIndex} is not in the build list");
                return;
            }
            Engine.Clear();
            active = sceneBuildIndex;
            build();
        }
    }
}
