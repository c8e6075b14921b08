using UnityEngine;

namespace TORNETEC
{
	/// <summary>
	/// A key of an on-screen keyboard, typing one character on the remote desktop.
	/// </summary>
	public class FMRemoteDesktopVirtualKey : MonoBehaviour
	{
		public char Character = 'a';

		/// <summary>
		/// The key and then its modifiers for Character, e.g. A and LeftShift for 'A'; None for a
		/// character the table lacks.
		/// </summary>
		public KeyCode[] Action_RaycastHitKey(bool inputClicked)
		{
			KeyCode[] keyCodes;
			return FMRemoteDesktopPacket.RemoteKeyCode_Dictionary_ASCII.TryGetValue(Character, out keyCodes) ? keyCodes : new KeyCode[] { KeyCode.None };
		}
	}
}
