// Stand-in for the Unity engine (not Unity): the on-screen keyboard, which is the phone's. A plain
// holder of its text and of whether it is open; the host types on it by setting its text.
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }

        /// <summary>Stand-in only: the keyboard opened last, which the host types on.</summary>
        public static TouchScreenKeyboard LastOpened { get; private set; }

        public static TouchScreenKeyboard Open(string text)
        {
            return LastOpened = new TouchScreenKeyboard { text = text, active = true };
        }
    }
}
