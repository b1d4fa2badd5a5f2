// Stand-in for Unity (not Unity's code): scene objects, components, the frame loop and the build
// settings, with only what the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's own part: the scenes registered by name, the open scene's objects and the frames.
    /// </summary>
    public static class Engine
    {
        private static readonly Dictionary<string, Action> buildSettings = new Dictionary<string, Action>();
        public static readonly List<GameObject> sceneObjects = new List<GameObject>();
        public static string activeScene;
        public static bool quitRequested;

        public static void AddScene(string name, Action build)
        {
            buildSettings[name] = build;
        }

        internal static bool Load(string name)
        {
            if (name == null || !buildSettings.TryGetValue(name, out Action build)) return false;
            sceneObjects.Clear();
            activeScene = name;
            build();
            return true;
        }

        /// <summary>
        /// One frame: Start on each active MonoBehaviour that has not started, then Update on each
        /// active one, and the audio sources advance.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<Component> components = sceneObjects.SelectMany(o => o.components).ToList();
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy) behaviour.StartOnce();
            }
            foreach (Component component in components)
            {
                if (component.gameObject.activeInHierarchy) component.Tick(deltaTime);
            }
        }
    }

    public class GameObject
    {
        public string name;
        public readonly GameObject parent;
        internal readonly List<Component> components = new List<Component>();
        private readonly List<GameObject> children = new List<GameObject>();

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            parent?.children.Add(this);
            Engine.sceneObjects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
        public IReadOnlyList<Component> allComponents => components;

        /// <summary>
        /// Only the flag is set in this stub. Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            return own != null ? own : children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual void Tick(float deltaTime) { }
    }

    /// <summary>
    /// Start and Update are found by name, private or public, as the engine does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        private bool started;

        internal void StartOnce()
        {
            if (started) return;
            started = true;
            Call("Start");
        }

        internal override void Tick(float deltaTime) => Call("Update");

        private void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// This stub only sets a flag that Program's loop checks, whereas Unity ends the player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // The scene is built at once in this stub, whereas Unity completes LoadScene on the
            // next frame.
            if (!Engine.Load(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded: it is not in the build settings");
            }
        }
    }
}
