using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// A GDI rectangular region handle that is deleted on Dispose.
    /// </summary>
    public class Win32Region : IDisposable
    {
        private IntPtr _handle;

        /// <summary>
        /// Creates the region of <paramref name="rectangle"/>.
        /// </summary>
        public Win32Region(Rectangle rectangle)
        {
            _handle = Win32.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
        }

        /// <summary>
        /// Gets the GDI handle of the region.
        /// </summary>
        public IntPtr Handle
        {
            get { return _handle; }
        }

        /// <summary>
        /// Deletes the GDI region.
        /// </summary>
        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                Win32.DeleteObject(_handle);
                _handle = IntPtr.Zero;
            }
        }
    }
}
