/*
 * Holds a click count and a click timer, both set back to zero by Reset.
 */
using UnityEngine;

namespace TORNETEC
{
    public class FMMouseClickTimer
    {
        public int ClickCount;
        public float ClickTimer;

        public void Reset()
        {
            ClickCount = 0;
            ClickTimer = 0;
        }
    }

}
