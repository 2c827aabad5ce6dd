// Stand-in for the Unity engine: the Java bridge types. This player is a desktop one, so, as in Unity off
// Android, making a Java object fails.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new AndroidJavaException("AndroidJavaObject only works on Android: " + className); }
        public T Call<T>(string methodName, params object[] args) => throw new AndroidJavaException("not on Android");
        public void Call(string methodName, params object[] args) => throw new AndroidJavaException("not on Android");
        public T GetStatic<T>(string fieldName) => throw new AndroidJavaException("not on Android");
        public T CallStatic<T>(string methodName, params object[] args) => throw new AndroidJavaException("not on Android");
        public void CallStatic(string methodName, params object[] args) => throw new AndroidJavaException("not on Android");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
