/*
 * Simulates three seconds of 60 fps frames: the user hides the soft keyboard at one second, each
 * frame calls KeepOpen with the frame time, and a line is printed whenever the cached visibility
 * changes.
 */
using System;
using Native;
using UnityEngine;

namespace Example
{
    /// <summary>Plays a Unity script's frames at 60 fps: keeps the keyboard open while the user hides it once</summary>
    public static class Program
    {
        public static void Main()
        {
            const float delta = 1f / 60;
            var keyboard = new AndroidKeyboard();
            bool visible = false;
            for (int frame = 1; frame <= 180; frame++)
            {
                if (frame == 60)
                {
                    Phone.KeyboardShown = false;
                    Console.WriteLine($"{frame * delta:0.00}s: the user hides the keyboard");
                }
                keyboard.KeepOpen(delta);
                // Comparing against the local copy prints only changes, not one line per frame.
                if (keyboard.IsVisibleCached() != visible)
                {
                    visible = !visible;
                    Console.WriteLine($"{frame * delta:0.00}s: keyboard {(visible ? "shown" : "hidden")}");
                }
            }
        }
    }
}
