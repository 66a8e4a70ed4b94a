// Stand-in for the phone's Android side, reached through the engine's Java bridge: not Android.
// The activity prints each call it gets; the ad service has nothing to show, so it never reports a
// reward video as available or finished (only a test's own call to AdManager's Java callbacks does);
// createDirectoryAndSaveFile writes the bitmap's PNG bytes to Gallery/<name>.png in the working
// folder; BitmapFactory.decodeByteArray gives a bitmap that holds the bytes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        byte[] bitmap;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new ArgumentException("no static field " + fieldName + " in " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.graphics.BitmapFactory" && methodName == "decodeByteArray")
            {
                var data = (byte[])args[0];
                return (T)(object)new AndroidJavaObject("android.graphics.Bitmap") { bitmap = data.Skip((int)args[1]).Take((int)args[2]).ToArray() };
            }
            throw new ArgumentException("no static method " + methodName + " in " + className);
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("android: " + methodName + "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject o ? o.className : a)) + ")");
            if (methodName == "createDirectoryAndSaveFile")
            {
                Directory.CreateDirectory("Gallery");
                File.WriteAllBytes(Path.Combine("Gallery", args[1] + ".png"), ((AndroidJavaObject)args[0]).bitmap);
            }
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
