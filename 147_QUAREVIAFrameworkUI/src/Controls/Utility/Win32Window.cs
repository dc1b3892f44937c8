using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// A native window handle as an <see cref="IWin32Window"/>, so that a form can be shown as
    /// owned by a window that is not a .NET control (e.g. a window of the host application).
    /// </summary>
    public class Win32Window : IWin32Window
    {
        private readonly IntPtr _handle;

        /// <summary>
        /// Wraps <paramref name="handle"/>.
        /// </summary>
        public Win32Window(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Gets the wrapped handle.
        /// </summary>
        public IntPtr Handle
        {
            get { return _handle; }
        }

        /// <summary>
        /// Returns the window of <paramref name="handle"/>: the .NET control itself when the handle
        /// belongs to one, a wrapper otherwise, and null for a zero handle.
        /// </summary>
        public static IWin32Window WrapWindow(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }

            Control control = Control.FromHandle(handle);
            return control != null ? control : new Win32Window(handle);
        }
    }
}
