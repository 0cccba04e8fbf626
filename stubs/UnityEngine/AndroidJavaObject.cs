// Stands in for UnityEngine.AndroidJavaObject, the bridge to the device's Java plugin. There is no
// Java side here: a call is recorded (Calls) and answers the type's default value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { Calls.Add(new KeyValuePair<string, object[]>(methodName, args)); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(methodName, args));
            return default(ReturnType);
        }
        public void Dispose() { }
    }
}
