// Stand-in for the Michsky Modern UI Pack's dropdown (not that package): holds the selected item.
using UnityEngine;

namespace Michsky.MUIP
{
    public class CustomDropdown : MonoBehaviour
    {
        public int selectedItemIndex;

        public void SetDropdownIndex(int itemIndex) { selectedItemIndex = itemIndex; }
    }
}
