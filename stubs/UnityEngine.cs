// Plain stand-in of the Unity engine: only what the game's scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class GameObject
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        private readonly List<Component> components = new List<Component>();

        /// <summary>
        /// The name is ignored here, unlike Unity, which keeps it as the object's name.
        /// </summary>
        public GameObject(string name)
        {
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // Calls the method of that name, private ones included, on each component, as the engine does.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components)
            {
                // A component lacking the method is skipped silently, whereas Unity's SendMessage
                // logs an error by default when nothing receives it.
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component
    {
        public GameObject gameObject;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private readonly Dictionary<string, Timer> invokes = new Dictionary<string, Timer>();

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            lock (invokes)
            {
                // The timer calls the method on a thread-pool thread, not on the main thread as
                // Unity does.
                invokes[methodName] = new Timer(_ => method.Invoke(this, null), null, TimeSpan.FromSeconds(time), TimeSpan.FromSeconds(repeatRate));
            }
        }

        public void CancelInvoke(string methodName)
        {
            lock (invokes)
            {
                if (invokes.Remove(methodName, out Timer timer))
                {
                    timer.Dispose();
                }
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    public class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.GetValueOrDefault(name);
        }
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Set by the host in place of the player's devices.
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static float GetAxis(string axisName)
        {
            // An unset axis gives 0 here, unlike Unity, which throws for an axis missing from its
            // input settings.
            return axes.GetValueOrDefault(axisName);
        }
    }

    public static class Application
    {
        public static string unityVersion = "stand-in";
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class DisallowMultipleComponentAttribute : Attribute
    {
    }
}

namespace UnityEngine.UIElements
{
}

namespace UnityEngine.Windows
{
}
