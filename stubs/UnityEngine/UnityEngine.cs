// Stand-in for the Unity engine, which is not on this machine. It holds only the members the
// project's scripts use, so that they build and run outside Unity.
using System;
using LitJson;

namespace UnityEngine
{
    /// <summary>
    /// Base class of the scripts; Unity's lifecycle is not reproduced.
    /// </summary>
    public class MonoBehaviour
    {
    }

    /// <summary>
    /// Writes to standard error, warnings and errors told apart by their prefix.
    /// </summary>
    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }
    }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute
    {
    }
}

namespace AOT
{
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
