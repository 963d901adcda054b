// Stand-in for the Unity engine: objects, components, input, time and logging; no renderer, no physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Component =>
            GameObject.scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

        // Nothing native is held here, so there is nothing to release.
        public static void Destroy(Object obj) { }

        /// <summary>
        /// Unlike Unity, which copies the original's Transform and children, the clone gets a fresh
        /// Transform at the origin with identity rotation and no children; the other components are
        /// shallow copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                copy.Add((Component)component.MemberwiseClone());
            }
            parent.children.Add(copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        // The loaded scene: every GameObject made, in the order made.
        public static readonly List<GameObject> scene = new List<GameObject>();

        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        // Calls the named method, private or not, on each script of this object, as the engine does.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script defines is skipped silently, whereas Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (var script in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(script, value == null ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T[] GetComponentsInChildren<T>() where T : Component =>
            gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
    }

    public class MonoBehaviour : Component
    {
    }

    public enum Space { World }

    // Positions and rotations are kept in world space; children only make the hierarchy.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public readonly List<Transform> children = new List<Transform>();

        public void Translate(Vector3 translation, Space relativeTo) => position += translation;

        public void Rotate(Vector3 eulers, Space relativeTo) => rotation = Quaternion.Euler(eulers) * rotation;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class Material : Object
    {
    }

    public class Collider : Component
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public byte[] data;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    public class ParticleSystem : Component
    {
        Vector3 velocity;

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { system = this };

        // No particles are simulated, so there is nothing to stop.
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
        }

        // A copy that writes through to its system, as the engine's modules do.
        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem system;

            public float x { get => system.velocity.x; set => system.velocity.x = value; }
            public float y { get => system.velocity.y; set => system.velocity.y = value; }
            public float z { get => system.velocity.z; set => system.velocity.z = value; }
        }
    }

    public class AsyncOperation
    {
        internal Task task;

        public bool isDone => task.IsCompleted;
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0 }

    // Set by the player each frame.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitCalled;

        public static void Quit() => quitCalled = true;
    }
}
