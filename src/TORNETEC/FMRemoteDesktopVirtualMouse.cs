using UnityEngine;

namespace TORNETEC
{
	/// <summary>
	/// An on-screen mouse button, clicking at the viewer's pointer.
	/// </summary>
	public class FMRemoteDesktopVirtualMouse : MonoBehaviour
	{
		/// <summary>
		/// 0 left, 1 right, 2 middle.
		/// </summary>
		[Range(0, 2)]
		public int MouseButton = 0;

		public int Action_RaycastVirtualMouse(bool inputPressed)
		{
			return MouseButton;
		}
	}
}
