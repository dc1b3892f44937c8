/*
 * Keeps registered toasts in a doubly linked list in registration order and tracks the tail. When
 * a toast is removed, its successor moves into the freed position.
 */
using System;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public sealed class LocationManager
	{
		public static readonly LocationManager Instance = new LocationManager();

		public void Register(IMovingWindow node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (_lastWnd != null)
			{
				_lastWnd.Next = node;
				node.Previous = this._lastWnd;
			}

			// The monitor assigns the new window its size and grid cell here.
			LocationMonitor.AddNode(node);

			this._lastWnd = node;
		}

		public void Unregister(IMovingWindow node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (node.Previous != null)
			{
				node.Previous.Next = node.Next;
			}
			LocationMonitor.DeleteNode(node);

			if (node.Next != null)
			{
				// The successor takes the removed window's coordinates; Toast.MoveTo cascades
				// this, so each later toast takes its predecessor's slot.
				node.Next.MoveTo(node.Coordinates);
				node.Next.Previous = node.Previous;
			}
			else
			{
				this._lastWnd = node.Previous;
			}
		}

		private IMovingWindow _lastWnd;
	}
}
