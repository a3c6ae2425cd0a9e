// Stand-in for the Unity engine, which is not rebuilt here: only what the listener and the shop use.
using System;

namespace UnityEngine
{
    public class Object
    {
        // As in the engine, an object tests true while it exists.
        public static implicit operator bool(Object obj)
        {
            return obj is not null;
        }
    }

    public class MonoBehaviour : Object
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
