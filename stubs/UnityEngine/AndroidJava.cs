// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity is not here; see README):
// there is no Java here, so calls are written to the log and do nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject: new " + className);
        }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return default(T); }

        void Log(string methodName, object[] args)
        {
            Debug.Log("AndroidJava: " + className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
