// A plain stand-in for Unity's engine and an Android phone, which these machines lack.
using System;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The phone's state, which the example or a test sets as the user would</summary>
    public static class Phone
    {
        /// <summary>Whether the soft keyboard is shown (the user can hide it with the back key)</summary>
        public static bool KeyboardShown;

        /// <summary>The soft keyboard's height</summary>
        public static int KeyboardHeight = 800;

        /// <summary>The Java references created and not yet disposed</summary>
        public static int LiveReferences;
    }

    /// <summary>The phone's screen</summary>
    public static class Screen
    {
        public static int height = 1920;
    }

    /// <summary>A reference to a Java object on the phone</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The Java class of the object</summary>
        private readonly string className;

        /// <summary>The bottom edge, when the object is a Rect</summary>
        private int bottom;

        internal AndroidJavaObject(string _className)
        {
            className = _className;
            Interlocked.Increment(ref Phone.LiveReferences);
        }

        public T Get<T>(string _field)
        {
            return (T)Invoke(_field, null);
        }

        public T Call<T>(string _method, params object[] _args)
        {
            return (T)Invoke(_method, _args);
        }

        public void Call(string _method, params object[] _args)
        {
            Invoke(_method, _args);
        }

        public void Dispose()
        {
            Interlocked.Decrement(ref Phone.LiveReferences);
        }

        /// <summary>Does what the phone does for a field (no _args) or a method</summary>
        private object Invoke(string _member, object[] _args)
        {
            string member = className + "." + _member;
            if (_args != null)
            {
                member += "(" + string.Join(",", _args.Select(_arg => _arg is AndroidJavaObject obj ? obj.className : _arg)) + ")";
            }
            switch (member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getSystemService(input_method)":
                    return new AndroidJavaObject("android.view.inputmethod.InputMethodManager");
                case "android.app.Activity.getCurrentFocus()":
                    return new AndroidJavaObject("android.view.View");
                case "java.lang.Class.forName(android.graphics.Rect)":
                    return new AndroidJavaObject("class android.graphics.Rect");
                case "class android.graphics.Rect.newInstance()":
                    return new AndroidJavaObject("android.graphics.Rect");
                case "android.view.inputmethod.InputMethodManager.toggleSoftInput(2,0)":
                    Phone.KeyboardShown = !Phone.KeyboardShown;
                    return null;
                case "android.view.View.getWindowVisibleDisplayFrame(android.graphics.Rect)":
                    ((AndroidJavaObject)_args[0]).bottom = Screen.height - (Phone.KeyboardShown ? Phone.KeyboardHeight : 0);
                    return null;
                case "android.graphics.Rect.bottom":
                    return bottom;
                default:
                    throw new InvalidOperationException("No such Java class or member: " + member);
            }
        }
    }

    /// <summary>A Java class on the phone, for its static members</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string _className) : base(_className)
        {
        }

        public T GetStatic<T>(string _field)
        {
            return Get<T>(_field);
        }

        public T CallStatic<T>(string _method, params object[] _args)
        {
            return Call<T>(_method, _args);
        }
    }
}
