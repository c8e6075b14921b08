// Replacement for the uWindowCapture window-capture library (not the library itself): the windows and
// the cursor, read from the machine's desktop stand-in (Machine.Desktop).
using System.Runtime.CompilerServices;
using Machine;

namespace uWindowCapture
{
    public static class UwcManager
    {
        private static readonly ConditionalWeakTable<DesktopWindow, UwcWindow> windows = new ConditionalWeakTable<DesktopWindow, UwcWindow>();

        /// <summary>The topmost window under the cursor, or null.</summary>
        public static UwcWindow cursorWindow { get { return Find(Desktop.WindowAt(Desktop.CursorX, Desktop.CursorY)); } }

        /// <summary>The one UwcWindow of a desktop window, so that the same window compares equal.</summary>
        internal static UwcWindow Find(DesktopWindow desktop)
        {
            return desktop == null ? null : windows.GetValue(desktop, d => new UwcWindow(d));
        }
    }

    public static class Lib
    {
        /// <summary>The cursor in desktop pixels, from the top left.</summary>
        public static (int x, int y) GetCursorPosition() { return (Desktop.CursorX, Desktop.CursorY); }
    }
}
