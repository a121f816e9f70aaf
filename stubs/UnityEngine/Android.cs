// Stand-in for the Unity engine: Android JNI bridge, as a device with no other app installed.
using System;

namespace UnityEngine
{
    // currentActivity and getPackageManager answer objects; getLaunchIntentForPackage answers null (no such app);
    // startActivity with a null intent throws, as Android would.
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(_className + "." + fieldName);
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getLaunchIntentForPackage") return default(T);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(methodName);
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && (args == null || args.Length == 0 || args[0] == null))
            {
                throw new AndroidJavaException("java.lang.NullPointerException: startActivity with a null Intent");
            }
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
