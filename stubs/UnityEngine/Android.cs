// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass / AndroidJavaObject): a device
// stand-in. The one activity call the scripts make, OpenGallery(objectName, methodName), picks the
// image file named by the PICKER_IMAGE setting and sends its path to that object's method, as the
// activity's UnitySendMessage would; with no such file the gallery is left without a choice.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            string path = Environment.GetEnvironmentVariable("PICKER_IMAGE");
            if (methodName != "OpenGallery" || string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            foreach (GameObject root in Engine.Roots)
            {
                GameObject target = Find(root.transform, (string)args[0]);
                if (target == null) continue;
                foreach (Component c in target.components)
                    if (c is MonoBehaviour mb && Engine.FindMethod(mb.GetType(), (string)args[1]) != null)
                        Engine.SendMessage(mb, (string)args[1], Path.GetFullPath(path));
                return;
            }
        }

        static GameObject Find(Transform t, string name)
        {
            if (t.gameObject.name == name) return t.gameObject;
            foreach (Transform child in t.children)
            {
                GameObject found = Find(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() { return new T(); }
    }
}
