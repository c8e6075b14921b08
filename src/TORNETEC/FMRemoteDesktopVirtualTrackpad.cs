using UnityEngine;

namespace TORNETEC
{
	/// <summary>
	/// A touch surface beside the viewer: a drag on it moves the remote pointer by the drag.
	/// </summary>
	public class FMRemoteDesktopVirtualTrackpad : MonoBehaviour
	{
		/// <summary>
		/// Remote desktop pixels moved by a drag across the whole trackpad.
		/// </summary>
		public float Sensitivity = 1000f;

		private Vector2 lastPoint;
		private Vector2 deltaPosition;
		public Vector2 GetDeltaPosition { get { return deltaPosition; } }

		/// <summary>
		/// A down (1) starts a drag at the hit UV; a hold (3) measures the move since the last point.
		/// </summary>
		public void SetRaycastPoint(Vector2 inputUV, int inputMouseEvent)
		{
			deltaPosition = inputMouseEvent == 3 ? (inputUV - lastPoint) * Sensitivity : Vector2.zero;
			lastPoint = inputUV;
		}
	}
}
