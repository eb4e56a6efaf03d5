using UnityEngine;

namespace Native
{
    public class AndroidKeyboard
    {
        /// <summary>The sub-class of Unity's main Android activity</summary>
        private AndroidJavaClass mainActivityClass;

        /// <summary>The current instance of Unity's main Android activity</summary>
        private AndroidJavaObject mainActivityObj;

        /// <summary>The mobiles native input method manager (can be any different type of input method)</summary>
        private AndroidJavaObject inputMethodManager;

        /// <summary>The window, where the keyboard is attached (resp. should be attached).</summary>
        private AndroidJavaObject currentFocus;

        /// <summary>The rectangle, which indicates the visible part of the window (resp. the attaching window)</summary>
        private AndroidJavaObject visibleRect;

        /// <summary>The screen height of the window</summary>
        private float screenHeight;

        /// <summary>Stores to result of the last check locally</summary>
        private bool isVisibleCached;

        /// <summary>The time counter for the last checking</summary>
        private float checkKeyboardCouter;

        /// <summary>Counts the checks, in which the keyboard wasn't visible</summary>
        private int openKeyboardCounter;


        public AndroidKeyboard(bool _openOnStart = true, string _mainActivity = "com.unity3d.player.UnityPlayer")
        {
            mainActivityClass = new AndroidJavaClass(_mainActivity);

            mainActivityObj = mainActivityClass.GetStatic<AndroidJavaObject>("currentActivity");

            inputMethodManager = mainActivityObj.Call<AndroidJavaObject>("getSystemService", "input_method");

            currentFocus = mainActivityObj.Call<AndroidJavaObject>("getCurrentFocus");

            using (var javaClass = new AndroidJavaClass("java.lang.Class"))
            using (var _class = javaClass.CallStatic<AndroidJavaObject>("forName", "android.graphics.Rect"))
            {
                // One Rect is reused and refilled by every check.
                visibleRect = _class.Call<AndroidJavaObject>("newInstance");
            }

            screenHeight = Screen.height;

            if (_openOnStart)
            {
                ToggleNativeKeyboard();
            }
        }


        /// <summary>Checks every => 0.1 seconds, if the visibility status of the keyboard has changed</summary>
        public void Update(float _deltaTime)
        {
            checkKeyboardCouter += _deltaTime;
            if (checkKeyboardCouter > 0.1f)
            {
                // Subtracting keeps the leftover time. A large delta, e.g. 0.35, still runs one
                // check and leaves 0.25, so the next call checks again.
                checkKeyboardCouter -= 0.1f;
                IsVisible();
            }
        }

        /// <summary>Checks the visibility status and toggles the keyboard, when it isn't visible</summary>
        public void KeepOpen(float _deltaTime)
        {
            // Shares the timer with Update, so calling both in one frame advances it twice.
            checkKeyboardCouter += _deltaTime;
            if (checkKeyboardCouter > 0.1f)
            {
                checkKeyboardCouter -= 0.1f;
                if (!IsVisible())
                {
                    openKeyboardCounter++;
                    // Reopens only after more than 7 hidden checks, about 0.8 seconds. A visible
                    // check resets the counter.
                    if (openKeyboardCounter > 7)
                    {
                        ToggleNativeKeyboard();
                        // Leaves the counter at 1, so while the keyboard stays hidden the next
                        // reopen needs 7 more hidden checks.
                        openKeyboardCounter -= 7;
                    }
                }
                else
                {
                    openKeyboardCounter = 0;
                }
            }
        }
        
        /// <summary>Toggles the visibility status of the native mobile keyboard</summary>
        public void ToggleNativeKeyboard()
        {
            // This toggles, so calling it while the keyboard shows hides it.
            inputMethodManager.Call("toggleSoftInput", 2, 0);
        }

        /// <summary>Checks, if the native mobile keyboard is visible</summary>
        public bool IsVisible()
        {
            currentFocus.Call("getWindowVisibleDisplayFrame", visibleRect);
            // Reads the height anew, as it changes when the device turns.
            screenHeight = Screen.height;
            // Keyboard counts as visible whenever the visible frame's bottom edge differs from the
            // screen height, e.g. bottom 1100 on a 1920-high screen means visible.
            isVisibleCached = visibleRect.Get<int>("bottom") != screenHeight;
            return isVisibleCached;
        }

        /// <summary>Returns the cached version of the current status</summary>
        public bool IsVisibleCached()
        {
            return isVisibleCached;
        }

        /// <summary>This class cleans everything it uses up, when it gets destroyed</summary>
        ~AndroidKeyboard()
        {
            mainActivityClass.Dispose();
            mainActivityObj.Dispose();
            inputMethodManager.Dispose();
            currentFocus.Dispose();
            visibleRect.Dispose();
        }
    }
}
