/*
 * Hooks a form's window procedure to follow the Win32 move and size loop, raising events at its
 * start and end. During WM_MOVING and WM_SIZING, handlers may replace the proposed rectangle
 * before the default procedure sees it. The constructor attaches to the form's handle and follows
 * handle re-creation through HandleCreated and HandleDestroyed. During a move, the adapter keeps
 * its own rectangle, seeded when the loop begins and shifted by each change in the system's
 * proposal. This lets a handler's adjustment carry over from one WM_MOVING to the next.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Security.Permissions;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>Represents an adapter onto Windows Forms implementation of <see cref="System.Windows.Forms.Form" />.</summary>
	public class NativeWindowAdapter : NativeWindow, IResizableWindow, IWindowAdapter
	{
		#region RECT.
        
        /// <summary>
        /// Field order matches the Win32 RECT (left, top, right, bottom) that lParam points to for
        /// WM_MOVING and WM_SIZING; marshalling depends on this order.
        /// </summary>
        internal struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

            public RECT(Rectangle rect)
            {
                left = rect.Left;
                right = rect.Right;
                top = rect.Top;
                bottom = rect.Bottom;
            }

            public static RECT CreateFromIntPtr(IntPtr ptr)
			{
				return (RECT)Marshal.PtrToStructure(ptr, typeof(RECT));
			}

			public Rectangle ToRectangle()
			{
				// Win32 stores edges, not size, so width and height are differences: left 10 and
				// right 110 give width 100.
				return new Rectangle(left, top, right - left, bottom - top);
			}

			public void MarshalToIntPtr(IntPtr ptr)
			{
				// The target is the system's RECT, which holds only ints, so no old contents are
				// freed first.
				Marshal.StructureToPtr(this, ptr, false);
			}
		}
		#endregion
        /// <summary>Represents the event that occurs when a user starts moving or resizing a window.</summary>
        public event EventHandler BeginMovingOrResizing;
        /// <summary>Represents the event that occurs when a user is finished moving a window.</summary>
        public event EventHandler EndMovingOrResizing;
        /// <summary>Represents the event that occurs when the window is about to move.</summary>
        public event EventHandler<SuggestedBoundsEventArgs> Moving;
        /// <summary>Represents the event that occurs when the window is about to resize.</summary>
        public event EventHandler<ResizingEventArgs> Resizing;

        #region Private Fields.
        /// <summary>
        /// Translates the WMSZ code in WM_SIZING's wParam into edge flags; corner codes combine two
        /// flags.
        /// </summary>
        private static readonly Dictionary<int, WindowEdges> _edgeConversionDictionary;

        private Form _window;
        /// <summary>
        /// Location last written back to the system, used to measure how far the next proposal
        /// moved.
        /// </summary>
        private Point _lastPosition;
        /// <summary>
        /// Rectangle tracked during a move, reset from the form's bounds when each move or size
        /// loop begins.
        /// </summary>
        private Rectangle _currentBounds;

        private const int WM_SIZING = 0x0214;
        private const int WM_MOVING = 0x0216;
        private const int WM_ENTERSIZEMOVE = 0x0231;
        private const int WM_EXITSIZEMOVE = 0x0232;

        private const int WMSZ_LEFT = 1;
        private const int WMSZ_RIGHT = 2;
        private const int WMSZ_TOP = 3;
        private const int WMSZ_TOPLEFT = 4;
        private const int WMSZ_TOPRIGHT = 5;
        private const int WMSZ_BOTTOM = 6;
        private const int WMSZ_BOTTOMLEFT = 7;
        private const int WMSZ_BOTTOMRIGHT = 8;
        #endregion
		static NativeWindowAdapter()
		{
			_edgeConversionDictionary = new Dictionary<int, WindowEdges>();
			_edgeConversionDictionary.Add(WMSZ_LEFT, WindowEdges.Left);
			_edgeConversionDictionary.Add(WMSZ_RIGHT, WindowEdges.Right);
			_edgeConversionDictionary.Add(WMSZ_TOP, WindowEdges.Top);
			_edgeConversionDictionary.Add(WMSZ_TOPLEFT, WindowEdges.Left | WindowEdges.Top);
			_edgeConversionDictionary.Add(WMSZ_TOPRIGHT, WindowEdges.Right | WindowEdges.Top);
			_edgeConversionDictionary.Add(WMSZ_BOTTOM, WindowEdges.Bottom);
			_edgeConversionDictionary.Add(WMSZ_BOTTOMLEFT, WindowEdges.Left | WindowEdges.Bottom);
			_edgeConversionDictionary.Add(WMSZ_BOTTOMRIGHT, WindowEdges.Right | WindowEdges.Bottom);
		}

        /// <summary>Initializes a new instance of the <see cref="NativeWindowAdapter" /> class.</summary>
        /// <param name="window">The window.</param>
        public NativeWindowAdapter(System.Windows.Forms.Form window)
		{
            if (window == null)
                throw new ArgumentNullException("window");
			_window = window;
			// Reading Handle creates the handle if it does not yet exist, so the adapter is
			// attached from construction onward.
			AssignHandle(_window.Handle);
			_window.HandleCreated += processHandleCreated;
			_window.HandleDestroyed += processHandleDestroyed;
		}

        #region NativeWindow.
        /// <summary>Releases the handle associated with this window. Stops this NativeWindowAdapter from listening to window messages.</summary>
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		public override void ReleaseHandle()
		{
			// While the form is only re-creating its handle, the subscriptions stay so
			// processHandleCreated can attach to the new handle. Otherwise they are removed and
			// the form no longer refers to this adapter.
			if (!_window.RecreatingHandle)
			{
				_window.HandleCreated -= processHandleCreated;
				_window.HandleDestroyed -= processHandleDestroyed;
			}
			base.ReleaseHandle();
		}
		#endregion
        #region IWindowAdapter.Members.
        /// <summary>Releases the bound form.</summary>
        public void ReleaseWindow()
        {
            ReleaseHandle();
            _window = null;
        }
        #endregion
        #region IResziableWindow Members.
        /// <summary>Gets the window.</summary>
        public System.Windows.Forms.Form Window
        {
            get { return _window; }
        }
        #endregion

        /// <summary>Invokes the default window procedure associated with this window. To suppress movement, change m.Result to IntPtr(1).</summary>
        /// <param name="m">A Windows Message Object.</param>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		protected override void WndProc(ref Message m)
		{
			// Messages are handled before the base call so that a rewritten lParam reaches the
			// default procedure.
			switch (m.Msg)
			{
				case WM_ENTERSIZEMOVE:
					onEnterSizeMove();
					break;
				case WM_EXITSIZEMOVE:
					onExitSizeMove();
					break;
				case NativeWindowAdapter.WM_MOVING:
					onMoving(ref m);
					break;
				case NativeWindowAdapter.WM_SIZING:
					onSizing(ref m);
					break;
			}
			base.WndProc(ref m);
		}

		private void onEnterSizeMove()
		{
			_currentBounds = _window.Bounds;
			_lastPosition = _currentBounds.Location;
			if (BeginMovingOrResizing != null)
				BeginMovingOrResizing(_window, EventArgs.Empty);
		}

		private void onExitSizeMove()
		{
			if (EndMovingOrResizing != null)
				EndMovingOrResizing(_window, EventArgs.Empty);
		}

		private void onMoving(ref Message m)
		{
			Rectangle newRectangle = RECT.CreateFromIntPtr(m.LParam).ToRectangle();
			// The tracked rectangle is shifted by the difference between the proposal and the last
			// accepted position rather than replaced by the proposal. A snap applied earlier is
			// therefore kept while the mouse moves on.
			Point offset = MathUtilities.Subtract(newRectangle.Location, _lastPosition);
			_currentBounds.Offset(offset);
			var args = new SuggestedBoundsEventArgs(_currentBounds);
			if (Moving != null)
				Moving(_window, args);
			RECT rect = new RECT(args.Bounds);
			rect.MarshalToIntPtr(m.LParam);
			// After the handler's bounds are copied into the system's RECT, Result is set to 1
			// (TRUE), which tells Windows the message was processed.
			m.Result = new IntPtr(1);
			// The next offset is measured from where the window is actually going, not from the
			// system's proposal.
			_lastPosition = args.Bounds.Location;
		}

		private void onSizing(ref Message m)
		{
			WindowEdges edge = WindowEdges.None;
			// Codes missing from the dictionary leave the edge as None instead of failing.
			if (_edgeConversionDictionary.ContainsKey(m.WParam.ToInt32()))
				edge = _edgeConversionDictionary[m.WParam.ToInt32()];
			Rectangle newRectangle = RECT.CreateFromIntPtr(m.LParam).ToRectangle();
			var args = new ResizingEventArgs(edge, newRectangle);
			if (Resizing != null)
				Resizing(_window, args);
			// Rectangles compare by value, so the RECT is rewritten only when a handler actually
			// changed the bounds.
			if (args.Bounds != newRectangle)
			{
				RECT rect = new RECT(args.Bounds);
				rect.MarshalToIntPtr(m.LParam);
				m.Result = new IntPtr(1);
			}
		}

		private void processHandleDestroyed(object sender, System.EventArgs e)
		{
			// When the form's handle goes away, the adapter detaches from it; ReleaseHandle keeps
			// the subscriptions if the handle is being re-created.
			ReleaseHandle();
		}

		private void processHandleCreated(object sender, System.EventArgs e)
		{
			// Reattaches to the handle the form creates after a re-creation.
			AssignHandle(_window.Handle);
		}
	}
}
