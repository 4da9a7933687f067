// Stand-in for the app's Android side (UnityPlayer's currentActivity) reached through
// AndroidJavaClass/AndroidJavaObject: not Unity's bridge nor the app's Java code. It prints each call
// it gets and answers yes/no questions (ad ready, ad shown) from one switch.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // The one switch: whether an ad is ready. Tests may turn it off.
        public static bool adsReady = true;

        public AndroidJavaObject(string className)
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[android] " + methodName + "(" + string.Join(", ", args.Select(a => "" + a)) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return adsReady is T answer ? answer : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }
    }
}
