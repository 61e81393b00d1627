// Stand-in for UnityGameFramework's Log and its UnityExtension helpers: log lines go to the console through
// UnityEngine.Debug; GetOrAddComponent and SetLocalScaleX as the framework has them (in namespace UnityEngine).
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Every call here reaches the console, unlike the framework's Log, whose methods are marked
    /// Conditional and are compiled out unless the matching log-level symbols are defined.
    /// </summary>
    public static class Log
    {
        public static void Debug(object message) { UnityEngine.Debug.Log(message); }
        public static void Debug(string format, params object[] args) { UnityEngine.Debug.Log(Format(format, args)); }
        public static void Info(object message) { UnityEngine.Debug.Log(message); }
        public static void Info(string format, params object[] args) { UnityEngine.Debug.Log(Format(format, args)); }
        public static void Warning(object message) { UnityEngine.Debug.LogWarning(message); }
        public static void Warning(string format, params object[] args) { UnityEngine.Debug.LogWarning(Format(format, args)); }
        public static void Error(object message) { UnityEngine.Debug.LogError(message); }
        public static void Error(string format, params object[] args) { UnityEngine.Debug.LogError(Format(format, args)); }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }

    /// <summary>The base of the framework's components on the launcher object.</summary>
    public abstract class GameFrameworkComponent : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public static class UnityExtension
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static Component GetOrAddComponent(this GameObject gameObject, System.Type type)
        {
            Component component = gameObject.GetComponent(type);
            return component != null ? component : gameObject.AddComponent(type);
        }

        public static void SetLocalScaleX(this Transform transform, float newValue)
        {
            Vector3 v = transform.localScale;
            v.x = newValue;
            transform.localScale = v;
        }
    }
}
