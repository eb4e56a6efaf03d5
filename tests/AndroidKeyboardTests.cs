using System;
using System.Runtime.CompilerServices;
using Native;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>One class, so the tests take the stand-in's static state in turn</summary>
    public class AndroidKeyboardTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this resets the shared static phone, including
        /// the screen height one test changes.
        /// </summary>
        public AndroidKeyboardTests()
        {
            Phone.KeyboardShown = false;
            Screen.height = 1920;
        }

        [Fact]
        public void OpensOnStartUnlessTold()
        {
            new AndroidKeyboard(_openOnStart: false);
            Assert.False(Phone.KeyboardShown);
            new AndroidKeyboard();
            Assert.True(Phone.KeyboardShown);
        }

        [Fact]
        public void TogglesTheKeyboard()
        {
            var keyboard = new AndroidKeyboard();
            keyboard.ToggleNativeKeyboard();
            Assert.False(Phone.KeyboardShown);
            keyboard.ToggleNativeKeyboard();
            Assert.True(Phone.KeyboardShown);
        }

        [Fact]
        public void ChecksVisibilityAndCachesIt()
        {
            var keyboard = new AndroidKeyboard();
            Assert.True(keyboard.IsVisible());
            Phone.KeyboardShown = false;
            // The cached value stays true until IsVisible asks the phone again.
            Assert.True(keyboard.IsVisibleCached());
            Assert.False(keyboard.IsVisible());
            Assert.False(keyboard.IsVisibleCached());
            Screen.height = 1080;
            Assert.False(keyboard.IsVisible());
        }

        [Fact]
        public void UpdateChecksOnceMoreThanATenthHasAddedUpAndKeepsTheLeftover()
        {
            var keyboard = new AndroidKeyboard();
            keyboard.Update(0.1f);
            Assert.False(keyboard.IsVisibleCached());
            // The first 0.1 is not more than a tenth and left the cache false; 0.35 in total is,
            // so this call checks.
            keyboard.Update(0.25f);
            Assert.True(keyboard.IsVisibleCached());
            Phone.KeyboardShown = false;
            // A zero step still checks, because the kept leftover is itself over a tenth.
            keyboard.Update(0f);
            Assert.False(keyboard.IsVisibleCached());
        }

        [Fact]
        public void KeepOpenReopensOnThe8thHiddenCheckAfterAVisibleOne()
        {
            var keyboard = new AndroidKeyboard();
            Assert.Equal(8, HiddenChecksUntilReopened(keyboard));
            Assert.Equal(8, HiddenChecksUntilReopened(keyboard));
        }

        [Fact]
        public void FinalizerDisposesTheJavaReferences()
        {
            // Finalizing earlier tests' garbage first keeps it from changing the count between
            // baseline and assertion.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            int live = Phone.LiveReferences;
            CreateKeyboard();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(live, Phone.LiveReferences);
        }

        /// <summary>Makes one visible check, hides the keyboard and counts the checks until it shows</summary>
        private static int HiddenChecksUntilReopened(AndroidKeyboard _keyboard)
        {
            _keyboard.KeepOpen(0.11f);
            Phone.KeyboardShown = false;
            int checks = 0;
            // Each 0.11 step is over a tenth, so each call makes one check; the cap of 20 ends the
            // loop if the keyboard never reopens.
            while (!Phone.KeyboardShown && checks < 20)
            {
                _keyboard.KeepOpen(0.11f);
                checks++;
            }
            return checks;
        }

        /// <summary>
        /// A separate non-inlined method leaves no reference in the test's frame, so the keyboard
        /// can be collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateKeyboard()
        {
            new AndroidKeyboard();
        }
    }
}
